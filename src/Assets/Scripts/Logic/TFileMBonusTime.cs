/*
 * Loads mission bonus time records from the SangoGemMBonusTimeC bundle into mData, keyed by MID,
 * behind the static Self. Only Init sets Self, and this class has no Free and nothing that clears
 * it.
 */
using System.Collections;
using UnityEngine;

public class TFileMBonusTime
{
	public static TFileMBonusTime Self;

	public TSortMgr<TFileMissonBonusTimeC> mData;

	public static IEnumerator Init()
	{
		yield return true;
		if (Self != null)
		{
			yield break;
		}
		Self = new TFileMBonusTime();
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SangoGemMBonusTimeC, Self.Finish));
	}

	private IEnumerator Finish(Object[] iBundle)
	{
		yield return true;
		TFileMissonBonusTimeC[] aDataAy = Extension.XmlToData<TFileMissonBonusTimeC[]>(iBundle, "SangoGemMBonusTimeC");
		GAssetDLoad.FreeBundle(CBundle.SangoGemMBonusTimeC);
		mData = new TSortMgr<TFileMissonBonusTimeC>();
		foreach (TFileMissonBonusTimeC aData in aDataAy)
		{
			// Records are keyed by their MID field here, not by an ID.
			if (mData.Add(aData.MID, aData) == -1)
			{
				Debug.Log("TFileSkill ID " + aData.MID + " repeat");
			}
		}
		aDataAy = null;
	}
}
