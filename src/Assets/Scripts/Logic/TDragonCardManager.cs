/*
 * Holds dragon card records from the SangoGemDragonCard bundle, keyed by Index, behind the static
 * Self, and answers point and jewel-count queries for a card. Init creates the instance and waits
 * for the load, and Finish parses and indexes the records. Both getters return 0 for an Index that
 * is not in the table.
 */
using System.Collections;
using UnityEngine;

public class TDragonCardManager
{
	public static TDragonCardManager Self;

	private TSortMgr<TDragonCardData> mData;

	/// <summary>
	/// The table is built here, so queries made before Finish runs meet an empty table rather than
	/// a null field.
	/// </summary>
	private TDragonCardManager()
	{
		mData = new TSortMgr<TDragonCardData>();
	}

	public static IEnumerator Init()
	{
		if (Self == null)
		{
			Self = new TDragonCardManager();
			// Init does not yield when Self already exists, so a second call ends at once.
			yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SangoGemDragonCard, Self.Finish));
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
		TDragonCardData[] aDataAy = Extension.XmlToData<TDragonCardData[]>(iBundle, "SangoGemDragonCard");
		GAssetDLoad.FreeBundle(CBundle.SangoGemDragonCard);
		mData = new TSortMgr<TDragonCardData>();
		foreach (TDragonCardData anAY in aDataAy)
		{
			if (mData.Add(anAY.Index, anAY) == -1)
			{
				Debug.Log("TDragonCardData Index " + anAY.Index + " repeat");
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
				TDragonCardData tDragonCardData = mData.FindData(iIndex);
				num = tDragonCardData.JewelCountTW;
				break;
			}
			case eStoreVersion.AndroidHK:
			{
				TDragonCardData tDragonCardData = mData.FindData(iIndex);
				num = tDragonCardData.JewelCountHK;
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
