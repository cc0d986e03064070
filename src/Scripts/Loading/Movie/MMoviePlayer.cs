/*
 * Offers the coroutines and callbacks of a movie player, but every coroutine ends at once and
 * InitMovie and OnStartPlaying do nothing. The only state that changes is mIsFinished, which
 * OnFinish and Skip set to true, so callers poll it to continue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MMoviePlayer : MonoBehaviour {
	public static bool mPlayed = false;
	public static MMoviePlayer Self;                 // Instance of movie player.

	public bool mIsFinished = false;	// 影片播放完畢 = true
	public bool mNeedPlay = false;	// 需要播影片 = true
	public bool mNeedSound = false; // true:此關會有語音
	public string mMovieName;

	#region 初始化
	public IEnumerator InitBefore() {
		yield break;
	}

	public IEnumerator InitAfter() {
		yield break;
	}

	public void InitMovie() {
	}



	public IEnumerator Play() {
		yield break;
	}

	#region Event
	public void OnStartPlaying() {
	}

	public void OnFinish() {
		mIsFinished = true;
	}
	#endregion

	public IEnumerator Free() {
		yield break;
	}

	public void Skip() {
		mIsFinished = true;
	}
	#endregion
	/// <summary>
	/// With CSystem.sDebugFlag set, draws a Skip button on each GUI pass that marks the movie
	/// finished.
	/// </summary>
	private void OnGUI() {
		if(CSystem.sDebugFlag) {
			if(GUI.Button(new Rect(220, 10, 50, 30), "Skip")) {
				Skip();
			}
		}
	}
}
