/*
 * Loads bonus prize records from the SangoGemBonusPrizeC bundle into mData, keyed by ID, and
 * exposes them through the static Self.
 */
using System.Collections;
using UnityEngine;

public class TFileBonus
{
	public static TFileBonus Self;

	public TSortMgr<TFileBonusPrizeDataC> mData;

	public TFileBonus()
	{
		Self = this;
	}

	public static IEnumerator Init()
	{
		// The coroutine yields once before the Self check, so even a call that finds an existing
		// instance yields before returning.
		yield return true;
		if (Self != null)
		{
			yield break;
		}
		Self = new TFileBonus();
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SangoGemBonusPrizeC, Self.Finish));
	}

	public static IEnumerator Free()
	{
		yield return true;
		Self = null;
	}

	private IEnumerator Finish(Object[] iBundle)
	{
		yield return true;
		TFileBonusPrizeDataC[] aDataAy = Extension.XmlToData<TFileBonusPrizeDataC[]>(iBundle, "SangoGemBonusPrizeC");
		// The bundle is released as soon as it has been parsed into the array.
		GAssetDLoad.FreeBundle(CBundle.SangoGemBonusPrizeC);
		mData = new TSortMgr<TFileBonusPrizeDataC>();
		foreach (TFileBonusPrizeDataC aM in aDataAy)
		{
			if (mData.Add(aM.ID, aM) == -1)
			{
				Debug.Log("TFileBonusPrizeDataC ID " + aM.ID + " repeat");
			}
		}
	}
}
