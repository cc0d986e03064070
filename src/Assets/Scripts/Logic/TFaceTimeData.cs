/*
 * Loads face time records from the FaceTime bundle into mData, keyed by ID, behind the static
 * Self. Init starts the load, and Finish builds the table and logs any ID that appears twice.
 */
using System.Collections;
using UnityEngine;

public class TFaceTimeData
{
	public static TFaceTimeData Self;

	public TSortMgr<TFaceTime> mData;

	public TFaceTimeData()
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
		Self = new TFaceTimeData();
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.FaceTime, Self.Finish));
	}

	public static IEnumerator Free()
	{
		yield return true;
		Self = null;
	}

	private IEnumerator Finish(Object[] iBundle)
	{
		yield return true;
		TFaceTime[] aDataAy = Extension.XmlToData<TFaceTime[]>(iBundle, "SangoGemFaceTime");
		GAssetDLoad.FreeBundle(CBundle.FaceTime);
		mData = new TSortMgr<TFaceTime>();
		foreach (TFaceTime aM in aDataAy)
		{
			// A -1 result from Add marks a repeated ID. It is logged and the loop goes on with the
			// next record.
			if (mData.Add(aM.ID, aM) == -1)
			{
				Debug.Log("TFaceTime ID " + aM.ID + " repeat");
			}
		}
	}
}
