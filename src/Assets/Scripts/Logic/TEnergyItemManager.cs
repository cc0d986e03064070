/*
 * Loads energy item records from the SangoGemEnergyItem bundle into a table keyed by Index,
 * reachable through the static Self, and reports each item's ReplyCount on request.
 */
using System.Collections;
using UnityEngine;

public class TEnergyItemManager
{
	public static TEnergyItemManager Self;

	private TSortMgr<TEnergyItemData> mData;

	private TEnergyItemManager()
	{
		// Building the table here lets GetReplyCount run before Finish replaces the table with the
		// loaded one.
		mData = new TSortMgr<TEnergyItemData>();
	}

	public static IEnumerator Init()
	{
		if (Self == null)
		{
			Self = new TEnergyItemManager();
			yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SangoGemEnergyItem, Self.Finish));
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
		TEnergyItemData[] aDataAy = Extension.XmlToData<TEnergyItemData[]>(iBundle, "SangoGemEnergyItem");
		GAssetDLoad.FreeBundle(CBundle.SangoGemEnergyItem);
		mData = new TSortMgr<TEnergyItemData>();
		foreach (TEnergyItemData anAY in aDataAy)
		{
			if (mData.Add(anAY.Index, anAY) == -1)
			{
				Debug.Log("TEnergyItemData Index " + anAY.Index + " repeat");
			}
		}
	}

	public int GetReplyCount(int iIndex)
	{
		// An Index that is missing from the table yields 0.
		if (mData.IsHave(iIndex))
		{
			return mData.FindData(iIndex).ReplyCount;
		}
		return 0;
	}
}
