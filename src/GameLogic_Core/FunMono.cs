using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 補間: 每次取值經過一幀的時間, 最後一個值為終點 (在協程裡 foreach 並每次 yield)
/// </summary>
public static class FunMono
{
	// 0到1的進度, 每幀一個
	static IEnumerable<float> Steps(float iTime)
	{
		float aPass = 0f;
		do
		{
			aPass += Time.deltaTime;
			yield return iTime > 0f ? Mathf.Clamp01(aPass / iTime) : 1f;
		} while (aPass < iTime);
	}

	public static IEnumerable<float> Line(float iSour, float iDest, float iTime)
	{
		foreach (float aT in Steps(iTime)) yield return Mathf.Lerp(iSour, iDest, aT);
	}
	public static IEnumerable<int> Line(int iSour, int iDest, float iTime)
	{
		foreach (float aT in Steps(iTime)) yield return Mathf.RoundToInt(Mathf.Lerp(iSour, iDest, aT));
	}
	public static IEnumerable<Vector3> Line(Vector3 iSour, Vector3 iDest, float iTime)
	{
		foreach (float aT in Steps(iTime)) yield return Vector3.Lerp(iSour, iDest, aT);
	}
	public static IEnumerable<Color> Line(Color iSour, Color iDest, float iTime)
	{
		foreach (float aT in Steps(iTime)) yield return Color.Lerp(iSour, iDest, aT);
	}

	// 角度(度)由iSour到iDest, 回傳其正弦值
	public static IEnumerable<float> Sin(float iSour, float iDest, float iTime)
	{
		foreach (float aT in Steps(iTime)) yield return Mathf.Sin(Mathf.Lerp(iSour, iDest, aT) * Mathf.Deg2Rad);
	}

	// 直線移動並往上跳起iHigh
	public static IEnumerable<Vector3> SinY(Vector3 iSour, Vector3 iDest, float iHigh, float iTime)
	{
		foreach (float aT in Steps(iTime)) yield return Vector3.Lerp(iSour, iDest, aT) + new Vector3(0f, iHigh * Mathf.Sin(aT * Mathf.PI), 0f);
	}

	// 以兩點中心為圓心, 在XY平面上走半圓
	public static IEnumerable<Vector3> SemiCircle(Vector3 iSour, Vector3 iDest, float iTime)
	{
		Vector3 aCenter = (iSour + iDest) * 0.5f;
		Vector3 aRadius = iSour - aCenter;
		Vector3 aSide = new Vector3(-aRadius.y, aRadius.x, 0f);
		foreach (float aT in Steps(iTime))
			yield return aCenter + aRadius * Mathf.Cos(aT * Mathf.PI) + aSide * Mathf.Sin(aT * Mathf.PI);
	}

	public static IEnumerable<Vector3> Bezier(Vector3 iSour, Vector3 iCurve, Vector3 iDest, float iTime)
	{
		foreach (float aT in Steps(iTime)) yield return Extension.QuBezier(iSour, iDest, iCurve, aT);
	}
}
