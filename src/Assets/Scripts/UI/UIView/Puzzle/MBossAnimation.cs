using UnityEngine;
using System.Collections;

// 魔王登場: 在魔王畫面上載入魔王(與武器)並播放挑釁動作
public class MBossAnimation : MonoBehaviour
{
	private static MBossAnimation Self;

	public static IEnumerator Init(int iMID, int iWID)
	{
		yield return true;
		if (Self == null)
		{
			Self = new GameObject("BossAnimation").AddComponent<MBossAnimation>();
			Self.transform.parent = Puzzle.Self.mBossPlane.transform;
			Self.transform.localPosition = new Vector3(0f, -450f, -400f);
			Self.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
			Self.transform.localScale = new Vector3(500f, 500f, 500f);
		}
		SangoAvatar aBoss = Extension.GetOrAdd<SangoAvatar>(Self.gameObject);
		yield return Self.StartCoroutine(aBoss.SetNPCID(iMID, true));
		yield return Self.StartCoroutine(aBoss.SetWeapon((ushort)iWID));
		yield return Self.StartCoroutine(aBoss.PlayAnim(eSangoAnim.Provoke));
		yield return new WaitForSeconds(Puzzle.Self.mBossFovTime);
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
