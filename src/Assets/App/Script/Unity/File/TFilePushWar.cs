/*
 * Holds push-map war records in mData, keyed by ID, once the SangoGemPushMapWarC bundle is loaded.
 * Init starts the load only while Self is null. Finish waits one frame, parses the asset, frees
 * the bundle and indexes each record. TFileWar.SpecilClearance reads this table to move the
 * player's NPID forward.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TFilePushWar
{
    public static TFilePushWar Self;
    public TSortMgr<TFilePushMapWarC> mData;

    public TFilePushWar()
    {
    }

    public static IEnumerator Init()
    {
        yield return true;

        if (Self != null)
            yield break;
        Self = new TFilePushWar();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SangoGemPushMapWarC, Self.Finish));
    }

    public static IEnumerator Free()
    {
        yield return true;

        if (Self == null)
            yield break;
        Self = null;
    }
    IEnumerator Finish(UnityEngine.Object[] iBundle)
    {
        yield return true;
        var aDataAy = Extension.XmlToData<TFilePushMapWarC[]>(iBundle, "SangoGemPushMapWarC");
        GAssetDLoad.FreeBundle(CBundle.SangoGemPushMapWarC);
        mData = new TSortMgr<TFilePushMapWarC>();
        foreach (var aData in aDataAy)
        {
            // A -1 result means the ID was already present, and only a log line records it.
            if (mData.Add(aData.ID, aData) == -1)
                Debug.Log("TMonsterHistoryData ID " + aData.ID + " repeat");
        }
        aDataAy = null;
    }
}
