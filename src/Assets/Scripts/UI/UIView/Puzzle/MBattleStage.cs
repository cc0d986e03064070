using UnityEngine;
using System.Collections;

// PvE走位時顯示的關卡進度 (第幾關/共幾關)
public class MBattleStage : MonoBehaviour
{
	public static MBattleStage Self;
	private UILabel mNum;

	public static IEnumerator Init()
	{
		yield return true;
		if (Self != null)
			yield break;
		Self = GBuild.BuildPrefab<MBattleStage>("Puzzle/BattleStage", "BattleStage");
		MGameSys.Self.Anchor2D.AddChild(Self.gameObject);
		Self.LocalScale(Vector3.one);
		Self.mNum = Self.GetComponent<UILabel>("Num");
		Self.gameObject.SetActive(false);
	}

	public static IEnumerator Free()
	{
		yield return true;
		if (Self == null)
			yield break;
		Destroy(Self.gameObject);
		Self = null;
	}

	public void Play(int iRound, int iLen)
	{
		mNum.text = iRound + "/" + iLen;
		gameObject.SetActive(true);
	}

	public void Stop()
	{
		gameObject.SetActive(false);
	}
}
