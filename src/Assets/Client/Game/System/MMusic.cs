using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 音樂音效管理(掛在攝影機上): 記錄目前的背景音樂與播放中的音效
/// </summary>
public class MMusic : MonoBehaviour
{
	public static MMusic Self;
	public string mAudioBaseName;                   // 單音源檔名的前綴
	public bool mPlayMusic = true;                  // 背景音樂開關
	public bool mPlayEffect = true;                 // 音效開關
	public string mBackName;                        // 目前的背景音樂
	public bool mIsBackPlaying;                     // 背景音樂播放中
	public List<string> mEffectList = new List<string>();   // 播放中的音效
	private Dictionary<string, AudioClip> mAudioAy = new Dictionary<string, AudioClip>();

	void Awake()
	{
		Self = this;
	}

	// 加入單音源, 名稱去掉前綴
	public void AddAudio(TAudioDataType[] iDataAy)
	{
		foreach (TAudioDataType aData in iDataAy)
		{
			string aName = aData.Name.StartsWith(mAudioBaseName) ? aData.Name.Substring(mAudioBaseName.Length) : aData.Name;
			mAudioAy[aName] = aData.Audio;
		}
	}

	// 由Bundle讀入背景音樂並播放
	public IEnumerator PlayBackFormBundle(string iName)
	{
		yield return Resources.Load(iName, typeof(AudioClip));
		mBackName = iName;
		PlayBack();
	}

	public void PlayBack()
	{
		mIsBackPlaying = mPlayMusic && mBackName != null;
	}

	public void StopBack()
	{
		mIsBackPlaying = false;
	}

	// 由StreamingAssets讀入音效並播放
	public IEnumerator PlayEffFormStream(string iName)
	{
		return PlayEffFormStream(iName, 1f);
	}
	public IEnumerator PlayEffFormStream(string iName, float iVolume)
	{
		if (!mPlayEffect || iVolume <= 0f) yield break;
		mEffectList.Add(iName);
		yield return null;
		mEffectList.Remove(iName);
	}

	public void StopEff()
	{
		mEffectList.Clear();
	}

	public void ClearAllEffect()
	{
		StopEff();
	}

	public void StopAllSound()
	{
		StopBack();
		StopEff();
	}
}
