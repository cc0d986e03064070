using UnityEngine;
using System.Collections;

// 過關動畫: 任務完成字樣放大出現後停留
public class MClearMission : MonoBehaviour
{
	private static MClearMission Self;

	public static IEnumerator Init()
	{
		yield return true;
		if (Self == null)
		{
			Self = GBuild.BuildPrefab<MClearMission>("Puzzle/ClearMission", "ClearMission");
			MGameSys.Self.Anchor2D.AddChild(Self.gameObject);
		}
		foreach (Vector3 aS in FunMono.Line(Vector3.zero, Vector3.one, 0.3f))
		{
			Self.transform.localScale = aS;
			yield return null;
		}
		yield return new WaitForSeconds(1.5f);
	}

	public static IEnumerator Free()
	{
		yield return true;
		if (Self == null)
			yield break;
		Destroy(Self.gameObject);
		Self = null;
	}
}
