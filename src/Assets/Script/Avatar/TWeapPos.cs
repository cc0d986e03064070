using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 武器掛點資料表(依名稱)
/// </summary>
public class TWeapPos
{
	public static TWeapPos Self;

	public Dictionary<string, TWeapPosData> mWeapPos = new Dictionary<string, TWeapPosData>();

	public static IEnumerator Init()
	{
		yield return true;
		if (Self != null)
			yield break;
		Self = new TWeapPos();
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.WeapPos, Self.Finish));
	}

	private IEnumerator Finish(Object[] iBundle)
	{
		yield return true;
		TWeapPosData[] aDataAy = Extension.XmlToData<TWeapPosData[]>(iBundle, "WeapPos");
		GAssetDLoad.FreeBundle(CBundle.WeapPos);
		foreach (TWeapPosData aData in aDataAy)
		{
			mWeapPos[aData.Name] = aData;
		}
	}
}
