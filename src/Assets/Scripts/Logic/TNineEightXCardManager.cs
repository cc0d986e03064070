/*
 * Holds card records from the SangoGemNineEightXCard bundle, keyed by Index, behind the static
 * Self, and answers point and jewel-count queries for a card. Init creates the instance and waits
 * for the load, and Finish parses and indexes the records. Both getters return 0 for an Index that
 * is not in the table.
 */
using System.Collections;
using UnityEngine;

public class TNineEightXCardManager
{
	public static TNineEightXCardManager Self;

	private TSortMgr<TNineEightXCardData> mData;

	/// <summary>
	/// The table is built here, so queries made before Finish runs meet an empty table rather than
	/// a null field.
	/// </summary>
	private TNineEightXCardManager()
	{
		mData = new TSortMgr<TNineEightXCardData>();
	}

	public static IEnumerator Init()
	{
		if (Self == null)
		{
			Self = new TNineEightXCardManager();
			yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SangoGemNineEightXCard, Self.Finish));
		}
	}

	public static IEnumerator Free()
	{
		yield return true;
		Self = null;
	}

	private IEnumerator Finish(Object[] iBundle)
	{
		yield return true;
		TNineEightXCardData[] aDataAy = Extension.XmlToData<TNineEightXCardData[]>(iBundle, "SangoGemNineEightXCard");
		GAssetDLoad.FreeBundle(CBundle.SangoGemNineEightXCard);
		mData = new TSortMgr<TNineEightXCardData>();
		foreach (TNineEightXCardData anAY in aDataAy)
		{
			if (mData.Add(anAY.Index, anAY) == -1)
			{
				Debug.Log("TNineEightXCardData Index " + anAY.Index + " repeat");
			}
		}
	}

	public int GetCardPoint(int iIndex)
	{
		if (mData.IsHave(iIndex))
		{
			return mData.FindData(iIndex).Point;
		}
		return 0;
	}

	public int GetJewelCount(int iIndex)
	{
		int num = 0;
		if (mData.IsHave(iIndex))
		{
			// AndroidDebug and AndroidTW read JewelCountTW, AndroidHK reads JewelCountHK, and any
			// other store value falls back to the TW count.
			switch (CSystem.AndroidCash)
			{
			case eStoreVersion.AndroidDebug:
			case eStoreVersion.AndroidTW:
			{
				TNineEightXCardData tNineEightXCardData = mData.FindData(iIndex);
				num = tNineEightXCardData.JewelCountTW;
				break;
			}
			case eStoreVersion.AndroidHK:
			{
				TNineEightXCardData tNineEightXCardData = mData.FindData(iIndex);
				num = tNineEightXCardData.JewelCountHK;
				break;
			}
			default:
				num = mData.FindData(iIndex).JewelCountTW;
				break;
			}
			return num;
		}
		return 0;
	}

	public int GetDataLength()
	{
		return mData.Count;
	}
}
