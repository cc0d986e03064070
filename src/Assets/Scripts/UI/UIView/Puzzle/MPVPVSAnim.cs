using UnityEngine;
using System.Collections;

// PvP/攻城開場的VS動畫: 雙方名字由兩側滑入
public class MPVPVSAnim : MonoBehaviour
{
	public static MPVPVSAnim Self;

	public static IEnumerator Init()
	{
		yield return true;
		if (Self != null)
			yield break;
		Self = GBuild.BuildPrefab<MPVPVSAnim>("Puzzle/PVPVS", "PVPVS");
		MGameSys.Self.Anchor2D.AddChild(Self.gameObject);
		Self.LocalScale(Vector3.one);
	}

	public static IEnumerator Free()
	{
		yield return true;
		if (Self == null)
			yield break;
		Destroy(Self.gameObject);
		Self = null;
	}

	public IEnumerator Play(string iLeftName, string iRightName)
	{
		UILabel aLeft = this.GetComponent<UILabel>("LeftName");
		UILabel aRight = this.GetComponent<UILabel>("RightName");
		aLeft.text = iLeftName;
		aRight.text = iRightName;
		Vector3 aLeftPos = aLeft.transform.localPosition;
		Vector3 aRightPos = aRight.transform.localPosition;
		foreach (float aX in FunMono.Line(-640f, 0f, 0.5f))
		{
			aLeft.transform.localPosition = aLeftPos + new Vector3(aX, 0f, 0f);
			aRight.transform.localPosition = aRightPos - new Vector3(aX, 0f, 0f);
			yield return null;
		}
		yield return new WaitForSeconds(1.5f);
	}
}
