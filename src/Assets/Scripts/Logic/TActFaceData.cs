/*
 * Loads face records from the ActFace bundle into mData, keyed by ID, and exposes them through the
 * static Self. Init starts the load, Finish fills the table, and Free clears Self.
 */
using System.Collections;
using UnityEngine;

public class TActFaceData
{
	public static TActFaceData Self;

	public TSortMgr<TActFace> mData;

	public TActFaceData()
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
		// Self is set before the load starts, so mData stays null until Finish runs.
		Self = new TActFaceData();
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.ActFace, Self.Finish));
	}

	public static IEnumerator Free()
	{
		yield return true;
		Self = null;
	}

	private IEnumerator Finish(Object[] iBundle)
	{
		yield return true;
		TActFace[] aDataAy = Extension.XmlToData<TActFace[]>(iBundle, "SangoGemActFace");
		GAssetDLoad.FreeBundle(CBundle.ActFace);
		mData = new TSortMgr<TActFace>();
		foreach (TActFace aM in aDataAy)
		{
			if (mData.Add(aM.ID, aM) == -1)
			{
				Debug.Log("TActFace ID " + aM.ID + " repeat");
			}
		}
	}
}
