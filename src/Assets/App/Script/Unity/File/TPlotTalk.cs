/*
 * Loads plot dialogue lines from the PlotTalk bundle into mPlotTalk, keyed by ID, and GetWord
 * returns a line's Chinese text. Init loads only while Self is null. FinishPlotTalk parses after
 * one frame, frees the bundle and indexes each line. Free clears Self.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TPlotTalk
{
    public static TPlotTalk Self;
    public TSortMgr<TPlotTalkData> mPlotTalk;

    public TPlotTalk()
    {
        Self = this;
    }

    public static IEnumerator Init()
    {
        yield return true;

        if (Self != null)
            yield break;
        Self = new TPlotTalk(); 
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.PlotTalk, Self.FinishPlotTalk));
    }

    public static IEnumerator Free()
    {
        yield return true;
        Self = null;
    }

    IEnumerator FinishPlotTalk(UnityEngine.Object[] iBundle)
    {
        yield return true;
        var aPlotTalkAy = Extension.XmlToData<TPlotTalkData[]>(iBundle, "SangoGemPlotTalk");
        GAssetDLoad.FreeBundle(CBundle.PlotTalk);
        mPlotTalk = new TSortMgr<TPlotTalkData>();
        foreach (var aM in aPlotTalkAy)
        {
            // A repeated ID makes Add return -1, and only a log line follows.
            if (mPlotTalk.Add(aM.ID, aM) == -1)
                Debug.Log("TFileMonsterDataC ID " + aM.ID + " repeat");
        }
    }

    public string GetWord(int iID)
    {
        return mPlotTalk.FindData(iID).Chinese;
    }
}
