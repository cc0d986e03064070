/*
 * Loads player status-add rows into mData, keyed by LV, so GetData takes a level. Init loads only
 * while Self is null. The callback parses after one frame, frees the SangoGemPStatusAddC bundle
 * and indexes each row. Free only clears Self.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TPlayerStateAddData
{
    public static TPlayerStateAddData Self;
    public TSortMgr<TFilePlayerStatusAddC> mData;
    
    public TPlayerStateAddData()
    {
        Self = this;
    }

    public static IEnumerator Init()
    {
        yield return true;

        if (Self != null)
            yield break;
        Self = new TPlayerStateAddData(); 
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SangoGemPStatusAddC, Self.FinishPlotTalk));
    }

    public static IEnumerator Free()
    {
        yield return true;
        Self = null;
    }

    IEnumerator FinishPlotTalk(UnityEngine.Object[] iBundle)
    {
        yield return true;
        var aDataAy = Extension.XmlToData<TFilePlayerStatusAddC[]>(iBundle, "SangoGemPStatusAddC");
        GAssetDLoad.FreeBundle(CBundle.SangoGemPStatusAddC);
        mData = new TSortMgr<TFilePlayerStatusAddC>();
        foreach (var aM in aDataAy)
        {
            // A repeated LV makes Add return -1, and the logged number is that LV.
            if (mData.Add(aM.LV, aM) == -1)
                Debug.Log("TFileMonsterDataC ID " + aM.LV + " repeat");
        }
    }

    public TFilePlayerStatusAddC GetData(int iID)
    {
        return mData.FindData(iID);
    }
}
