using UnityEngine;
using System.Collections;

// 戰敗動畫: 兩段戰敗字樣(依語言的材質)依序放大出現
public class MGameOverAnim : MonoBehaviour
{
	private static MGameOverAnim Self;

	public static IEnumerator Init()
	{
		yield return true;
		if (Self == null)
		{
			Self = GBuild.BuildPrefab<MGameOverAnim>("Puzzle/GameOver", "GameOver");
			MGameSys.Self.Anchor2D.AddChild(Self.gameObject);
			Self.LocalScale(Vector3.one);
		}
		yield return Self.StartCoroutine(Self.Play());
	}

	public static IEnumerator Free()
	{
		yield return true;
		if (Self == null)
			yield break;
		Destroy(Self.gameObject);
		Self = null;
	}

	private IEnumerator Play()
	{
		Transform[] aWordAy = { this.FindChild("Word1"), this.FindChild("Word2") };
		Material[] aMatAy = { Puzzle.Self.mGameOver_1, Puzzle.Self.mGameOver_2 };
		for (int i = 0; i < aWordAy.Length; i++)
		{
			aWordAy[i].renderer.material = aMatAy[i];
			Vector3 aScale = aWordAy[i].localScale;
			foreach (Vector3 aS in FunMono.Line(Vector3.zero, aScale, 0.3f))
			{
				aWordAy[i].localScale = aS;
				yield return null;
			}
		}
		yield return new WaitForSeconds(1.5f);
	}
}
