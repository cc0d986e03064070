/*
 * Loads card rows into mData, keyed by Index, and reports each row's point value and jewel count.
 * The private constructor already creates an empty table, so lookups made before loading find
 * nothing and return 0. Finish replaces that table with the parsed rows. Init checks Self without
 * first waiting a frame.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class TMyCardManager
{
    #region  Static
    public static TMyCardManager Self;
    #endregion



    #region Data
    private TSortMgr<TMyCardData> mData;
    #endregion



    private TMyCardManager()
    {
        mData = new TSortMgr<TMyCardData>();
    }

    public static IEnumerator Init()
    { 

        if (Self != null)
            yield break;
        Self = new TMyCardManager();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SangoGemMyCard, Self.Finish));
    }

    public static IEnumerator Free()
    {
        yield return true;
        Self = null;
    }

    IEnumerator Finish(UnityEngine.Object[] iBundle)
    {
        yield return true;
        var aDataAy = Extension.XmlToData<TMyCardData[]>(iBundle, "SangoGemMyCard");
        GAssetDLoad.FreeBundle(CBundle.SangoGemMyCard);
        mData = new TSortMgr<TMyCardData>();
        foreach (var aF in aDataAy)
        {
            if (mData.Add(aF.Index,aF) == -1)
                Debug.Log("TMyCardData Index " + aF.Index + " repeat");
        }
    }

    public int GetCardPoint(int iIndex)
    {
        // A missing index yields 0 instead of a lookup.
        if(mData.IsHave(iIndex))
        return mData.FindData(iIndex).Point;
        return 0;
    }

    public int GetJewelCount(int iIndex)
    {
        int aCount = 0;
        if(mData.IsHave(iIndex))
        {
            // CSystem.AndroidCash picks the column. AndroidDebug and AndroidTW read JewelCountTW,
            // AndroidHK reads JewelCountHK, and any other store version falls back to
            // JewelCountTW.
            switch(CSystem.AndroidCash)
            {
                case eStoreVersion.AndroidDebug:
                case eStoreVersion.AndroidTW:
                    TMyCardData aCardData = mData.FindData(iIndex);
                    aCount = aCardData.JewelCountTW;
                    break;
                case eStoreVersion.AndroidHK:
                    TMyCardData aCardDataHK = mData.FindData(iIndex);
                    aCount = aCardDataHK.JewelCountHK;
                    break;
                default:
                    aCount =  mData.FindData(iIndex).JewelCountTW;
                    break;
            }
            return aCount;
        }
        return 0;
    }

    /// <summary>
    /// Returns the number of entries held in mData, which is 0 before loading finishes.
    /// </summary>
    public int GetDataLength()
    {
        return mData.Count;
    }
}
