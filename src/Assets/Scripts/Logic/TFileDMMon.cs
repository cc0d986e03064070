/*
 * Loads monster records from the DMMon bundle into mDMMon, keyed by ID, behind the static Self.
 * Init starts the load, Finish builds the table, and Free clears Self.
 */
using System.Collections;
using UnityEngine;

public class TFileDMMon
{
	public static TFileDMMon Self;

	public TSortMgr<TFileDMMonsterDataC> mDMMon;

	public TFileDMMon()
	{
		Self = this;
	}

	public static IEnumerator Init()
	{
		yield return true;
		if (Self != null)
		{
			yield break;
		}
		// Self is assigned before the bundle loads, so a second Init during the load returns at
		// once while mDMMon is still null.
		Self = new TFileDMMon();
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.DMMon, Self.Finish));
	}

	public static IEnumerator Free()
	{
		yield return true;
		Self = null;
	}

	private IEnumerator Finish(Object[] iBundle)
	{
		yield return true;
		TFileDMMonsterDataC[] aDataAy = Extension.XmlToData<TFileDMMonsterDataC[]>(iBundle, "SangoGemDMMonsterC");
		GAssetDLoad.FreeBundle(CBundle.DMMon);
		mDMMon = new TSortMgr<TFileDMMonsterDataC>();
		foreach (TFileDMMonsterDataC aM in aDataAy)
		{
			if (mDMMon.Add(aM.ID, aM) == -1)
			{
				Debug.Log("TFileDMMonsterDataC ID " + aM.ID + " repeat");
			}
		}
	}
}
