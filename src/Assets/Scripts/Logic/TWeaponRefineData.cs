using System.Collections;
using UnityEngine;

/// <summary>
/// 武器強化資料表(依強化等級) 與分解取得的材料
/// </summary>
public class TWeaponRefineData
{
	public static TWeaponRefineData Self;

	public TSortMgr<TWeaponRefineStatusAdd> mWeaponRefineData;

	// 分解取得[星級-1, 材料] (材料0~4為五種晶石)
	public static int[,] C_WeaponDecomposeGet = new int[,] {
		{ 2, 1, 0, 0, 0 },
		{ 3, 2, 1, 0, 0 },
		{ 4, 3, 2, 1, 0 },
		{ 5, 4, 3, 2, 1 },
		{ 6, 5, 4, 3, 2 },
		{ 7, 6, 5, 4, 3 },
	};
	// 閃亮裝備分解取得[星級-1, 材料]
	public static int[,] C_WeaponDecomposeGet_Flash = new int[,] {
		{ 4, 2, 0, 0, 0 },
		{ 6, 4, 2, 0, 0 },
		{ 8, 6, 4, 2, 0 },
		{ 10, 8, 6, 4, 2 },
		{ 12, 10, 8, 6, 4 },
		{ 14, 12, 10, 8, 6 },
	};

	public static IEnumerator InitInstance()
	{
		yield return true;
		if (Self != null)
			yield break;
		Self = new TWeaponRefineData();
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.WeaponRefineData, Self.Finish));
	}

	private IEnumerator Finish(Object[] iBundle)
	{
		yield return true;
		TWeaponRefineStatusAdd[] aDataAy = Extension.XmlToData<TWeaponRefineStatusAdd[]>(iBundle, "SangoGemWeaponRefineStatusAddC");
		GAssetDLoad.FreeBundle(CBundle.WeaponRefineData);
		mWeaponRefineData = new TSortMgr<TWeaponRefineStatusAdd>();
		foreach (TWeaponRefineStatusAdd aData in aDataAy)
		{
			if (mWeaponRefineData.Add(aData.LV, aData) == -1)
				Debug.Log("TWeaponRefineStatusAdd LV " + aData.LV + " repeat");
		}
	}
}
