/*
 * Loads emotion strings from the FaceEmotionStr bundle into a table keyed by ID. FindStr picks one
 * string by record, body type code and face type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TFacceEmotionStrData
{
	public static TFacceEmotionStrData Self;

	public TSortMgr<TFaceEmotionStr> mData;

	public TFacceEmotionStrData()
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
		Self = new TFacceEmotionStrData();
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.FaceEmotionStr, Self.Finish));
	}

	public static IEnumerator Free()
	{
		yield return true;
		Self = null;
	}

	private IEnumerator Finish(Object[] iBundle)
	{
		yield return true;
		TFaceEmotionStr[] aDataAy = Extension.XmlToData<TFaceEmotionStr[]>(iBundle, "SangoGemFaceEmotionStr");
		GAssetDLoad.FreeBundle(CBundle.FaceEmotionStr);
		mData = new TSortMgr<TFaceEmotionStr>();
		foreach (TFaceEmotionStr aM in aDataAy)
		{
			if (mData.Add(aM.ID, aM) == -1)
			{
				Debug.Log("FaceEmotionStr ID " + aM.ID + " repeat");
			}
		}
	}

	public string FindStr(int iID, string iBodyType, int iFaceType)
	{
		TFaceEmotionStr tFaceEmotionStr = mData.FindData(iID);
		try
		{
			switch (iBodyType)
			{
			case "LB":
				return tFaceEmotionStr.LB[iFaceType - 1];
			case "MB":
				return tFaceEmotionStr.MB[iFaceType - 1];
			case "LG":
				return tFaceEmotionStr.LG[iFaceType - 1];
			case "MG":
				return tFaceEmotionStr.MG[iFaceType - 1];
			default:
				return string.Empty;
			}
		}
		catch
		{
			// Failures inside the switch, such as a face type outside its array, end here and give
			// an empty string. The FindData call above sits outside the try.
			Debug.Log("iBodyType range error:" + iFaceType);
			return string.Empty;
		}
	}
}
