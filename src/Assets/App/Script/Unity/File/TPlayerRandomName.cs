/*
 * Loads random-name rows into mDataAy and counts the rows that supply a first part and a second
 * part. The constructor starts with an empty array, so mDataAy is set before loading.
 * FinishBundleData does not free the bundle. Free frees the RandomName bundle unless Self is null.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TPlayerRandomName
{
    public static TPlayerRandomName Self;
    public TRandomNameData[] mDataAy;
    public ushort mFirstIndex;
    public ushort mSecondIndex;

    public TPlayerRandomName()
    {
        Self = this;
        this.mDataAy = new TRandomNameData[0];
    }

    public static IEnumerator Init()
    {
        yield return true;

        if (Self != null)
            yield break;

        Self = new TPlayerRandomName();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.RandomName, Self.FinishBundleData));
    }


    public static IEnumerator Free()
    {
        if (Self == null)
            yield break;
        yield return true;
        GAssetDLoad.FreeBundle(CBundle.RandomName);
        Self = null;
    }

    IEnumerator FinishBundleData(UnityEngine.Object[] iBundle)
    {
        yield return true;
        mDataAy = Extension.XmlToData<TRandomNameData[]>(iBundle, "SangoGemRandomName");
        // mFirstIndex counts rows whose FirstStr differs from string.Empty, and mSecondIndex
        // counts rows whose SecondStr is not null. Both start at 0.
        for (int i = 0; i < mDataAy.Length; i++)
        {
            if (mDataAy[i].FirstStr != string.Empty) mFirstIndex++;
            if (mDataAy[i].SecondStr != null) mSecondIndex++;
        }

    }
}
