/*
 * Loads the YY war table into mWar, keyed by MID, and regroups the rows into mWarIDAy with the
 * nesting TFileWar uses. Runs of equal Kind form a kind, runs of equal MWN inside it form a main
 * war, and each main war holds its MID values. Finish builds both after one frame. Free drops the
 * grouping and clears Self.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TFileYYWar
{
    public static TFileYYWar Self;
    public TSortMgr<TFileYYWarDataC> mWar;
    public TFileWarKind[] mWarIDAy;
    public TFileYYWar()
    {

    }

    public static IEnumerator Init()
    {
        yield return true;

        if (Self != null)
            yield break;
        Self = new TFileYYWar();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SangoGemYYWarC, Self.Finish));
    }

    public static IEnumerator Free()
    {
        yield return true;
        Self.mWarIDAy = null;
        Self = null;
    }

    IEnumerator Finish(UnityEngine.Object[] iBundle)
    {
        yield return true;
        var aDataAy = Extension.XmlToData<TFileYYWarDataC[]>(iBundle, "SangoGemYYWarC");
        GAssetDLoad.FreeBundle(CBundle.SangoGemYYWarC);
        mWar = new TSortMgr<TFileYYWarDataC>();

        foreach (var aData in aDataAy)
        {
            // A repeated MID makes Add return -1, which is only logged; the row still takes part
            // in the grouping below.
            if (mWar.Add(aData.MID, aData) == -1)
                Debug.Log("TFileWar ID " + aData.MID + " repeat");
        }

        mWarIDAy = AnalysisWarKind(aDataAy);
        aDataAy = null;
    }

    TFileWarKind[] AnalysisWarKind(TFileYYWarDataC[] iDataAy)
    {

        List<TFileWarKind> aDataList = new List<TFileWarKind>();

        // AnalysisMainWar leaves i on the last row it consumed, so i++ begins the next kind. Only
        // adjacent rows join, so grouping depends on row order.
        for (int i = 0; i < iDataAy.Length; i++)
        {
            var aMain = AnalysisMainWar(ref i, iDataAy);
            var aFileWarKind = new TFileWarKind(aMain);
            aDataList.Add(aFileWarKind);
        }
        return aDataList.ToArray();
    }

    /// <summary>
    /// Stops at the first row whose Kind differs, setting iNowIdx to the row before it, or to the
    /// last index when the array ends.
    /// </summary>
    TFileMainWarDataC[] AnalysisMainWar(ref int iNowIdx, TFileYYWarDataC[] iDataAy)
    {
        List<TFileMainWarDataC> aDataList = new List<TFileMainWarDataC>();
        var aWarKind = iDataAy[iNowIdx].Kind;
        for (int i = iNowIdx; i < iDataAy.Length; i++)
        {
            if (aWarKind == iDataAy[i].Kind)
            {
                int[] aSecondWarAy = AnalysisSceondWar(ref i, iDataAy);
                var aFileMainWarDataC = new TFileMainWarDataC(aSecondWarAy);
                aDataList.Add(aFileMainWarDataC);
            }
            else
            {
                iNowIdx = i - 1;
                return aDataList.ToArray();
            }
        }
        iNowIdx = iDataAy.Length - 1;
        return aDataList.ToArray();
    }

    /// <summary>
    /// Gathers MIDs while Kind and MWN both match the starting row. For rows (Kind, MWN) of (1,1),
    /// (1,1), (1,2) starting at row 0, it returns two MIDs and leaves iNowIdx at 1.
    /// </summary>
    int[] AnalysisSceondWar(ref int iNowIdx, TFileYYWarDataC[] iDataAy)
    {
        List<int> aDataList = new List<int>();
        var aKind = iDataAy[iNowIdx].Kind;
        var aWID = iDataAy[iNowIdx].MWN;
        for (int i = iNowIdx; i < iDataAy.Length; i++)
        {
            if ((aKind == iDataAy[i].Kind) && (aWID == iDataAy[i].MWN))
            {
                aDataList.Add(iDataAy[i].MID);
            }
            else
            {
                iNowIdx = i - 1;
                return aDataList.ToArray();
            }
        }
        iNowIdx = iDataAy.Length - 1;

        return aDataList.ToArray();
    }

    public TFileYYWarDataC FindWar(int iID)
    {
        return mWar.FindData(iID);
    }
}
