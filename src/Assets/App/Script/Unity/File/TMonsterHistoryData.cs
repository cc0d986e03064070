/*
 * Loads monster history entries from the History bundle into mHistory, keyed by LoadID, and
 * returns an entry's Chinese text. Init loads only while Self is null. Finish parses after one
 * frame, frees the bundle and indexes each entry.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TMonsterHistoryData
{
    public static TMonsterHistoryData Self;
    public TSortMgr<TMonsterHistory> mHistory;
	
    public TMonsterHistoryData()
    {

    }

    public static IEnumerator Init()
    {
        yield return true;


        if (Self != null)
            yield break;
        Self = new TMonsterHistoryData();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.History, Self.Finish));
    }

    IEnumerator Finish(UnityEngine.Object[] iBundle)
    {
        yield return true;
        var aDataAy = Extension.XmlToData<TMonsterHistory[]>(iBundle, "SangoGemMonsterHistory");
        GAssetDLoad.FreeBundle(CBundle.History);
        mHistory = new TSortMgr<TMonsterHistory>();
        foreach (var aData in aDataAy)
        {
            // Entries that share a LoadID make Add return -1, and they are only logged.
            if (mHistory.Add(aData.LoadID, aData) == -1)
                Debug.Log("TMonsterHistoryData ID " + aData.LoadID + " repeat");
        }
        aDataAy = null;
    }

    public string FindHistory(int iID)
    {
        return mHistory.FindData(iID).Chinese;
    }
}
