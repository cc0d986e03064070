/*
 * Loads push-map monster records from the SangoGemDPushMapMonsterC bundle into mData, keyed by ID.
 * Init creates the instance and loads only while Self is null. Finish waits a frame, parses the
 * XML asset, frees the bundle and indexes each record. Free clears Self.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TPushMapMonster
{
    #region static
    public static TPushMapMonster Self;
    #endregion


    public TSortMgr<TFileDMPushMapMonsterC> mData;

    public TPushMapMonster()
    {
        Self = this;
    }

    public static IEnumerator Init()
    {
        yield return true;

        if (Self != null)
            yield break;
        Self = new TPushMapMonster();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SangoGemDPushMapMonsterC, Self.Finish));
    }

    public static IEnumerator Free()
    {
        yield return true;
        Self = null;
    }
    IEnumerator Finish(UnityEngine.Object[] iBundle)
    {
        yield return true;
        var aDataAry = Extension.XmlToData<TFileDMPushMapMonsterC[]>(iBundle, "SangoGemDPushMapMonsterC");
        GAssetDLoad.FreeBundle(CBundle.SangoGemDPushMapMonsterC);
        mData = new TSortMgr<TFileDMPushMapMonsterC>();
        foreach (var aM in aDataAry)
        {
            // Add returns -1 for an ID already stored, and that case is only logged.
            if (mData.Add(aM.ID, aM) == -1)
                Debug.Log("TFileDMPushMapMonsterC ID " + aM.ID + " repeat");
        }
    }
}
