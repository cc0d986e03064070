/*
 * Loads one plot, chosen by ID, from the bundle named Plot plus that ID, and keeps it in mNowPlot.
 * Init ignores its ID when Self already exists, so loading a different plot needs Free first.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


public class TPlotFile
{
    public static TPlotFile Self;
    public TPlot    mNowPlot;
    public TPlotFile()
    {
        Self = this;
    }

    int mNowID;
    public static IEnumerator Init(int iID)
    {
        yield return true;

        if (Self != null)
            yield break; 
        Self = new TPlotFile(); 
        // mNowID must be set before the load starts, because FinishPlot reads it through Self. It
        // names both the asset and the bundle to free, which is released by building an equal
        // BundleInfoType.
        Self.mNowID = iID;
        var aBundleInfo = new BundleInfoType("Plot" + iID, 1);

        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(aBundleInfo, Self.FinishPlot));
    }

    public static IEnumerator Free()
    {
        yield return true;
        Self = null;
    }

    IEnumerator FinishPlot(Object[] iBundle)
    {
        yield return true;
        mNowPlot = Extension.XmlToData<TPlot>(iBundle, "Plot" + Self.mNowID,   typeof(TStep), typeof(System.Collections.Generic.List<TSceneSolder>), typeof(TTalkSolder), typeof(System.Collections.Generic.List<TStep>), typeof(TPlot));
        var aBundleInfo = new BundleInfoType("Plot" + Self.mNowID, 1);
        GAssetDLoad.FreeBundle(aBundleInfo);
    }

    public TPlot GetPlot()
    {
        return mNowPlot;
    }
}
