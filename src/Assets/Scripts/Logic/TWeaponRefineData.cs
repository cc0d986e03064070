using System.Collections;
using UnityEngine;

/// <summary>
/// 武器強化資料表(依強化等級) 與分解取得的材料
/// </summary>
public class TWeaponRefineData
{
	public static TWeaponRefineData Self;

	public TSortMgr<TWeaponRefineStatusAdd> mWeaponRefineData;

	// 分解取得[星級-1, 材料] (材料0為金幣, 1~4為晶石)
	public static int[,] C_WeaponDecomposeGet = new int[,] {
		{ 100, 1, 0, 0, 0 },
		{ 300, 2, 1, 0, 0 },
		{ 600, 3, 2, 1, 0 },
		{ 1000, 4, 3, 2, 1 },
		{ 1500, 5, 4, 3, 2 },
		{ 2100, 6, 5, 4, 3 },
	};
	// 閃亮裝備分解取得[星級-1, 材料]
	public static int[,] C_WeaponDecomposeGet_Flash = new int[,] {
		{ 200, 2, 0, 0, 0 },
		{ 600, 4, 2, 0, 0 },
		{ 1200, 6, 4, 2, 0 },
		{ 2000, 8, 6, 4, 2 },
		{ 3000, 10, 8, 6, 4 },
		{ 4200, 12, 10, 8, 6 },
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
