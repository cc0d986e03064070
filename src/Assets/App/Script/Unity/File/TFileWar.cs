/*
 * Loads the normal war table into mWar, keyed by ID, and regroups the same rows into mWarIDAy,
 * nested as kind, then main war, then second-war IDs. After loading, ResetData clears the special
 * indices and SetData locates the player's NFID within kind 0. Clearance moves NFID along each
 * war's NID and calls SetData again. SpecilClearance moves NPID using TFilePushWar, which must
 * already be loaded.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One war kind: its main wars, in file order.
/// </summary>
public struct TFileWarKind
{
    public TFileMainWarDataC[] War;
    public TFileWarKind(TFileMainWarDataC[] iWar)
    {
        War = iWar;
    }
}

/// <summary>
/// One main war: the IDs of its second wars, in file order.
/// </summary>
public struct TFileMainWarDataC
{
    public int[] SecondWarAy;
    public TFileMainWarDataC(int[] iSecondWarAy)
    {
        SecondWarAy = iSecondWarAy;
    }
}
public class TFileWar
{
    public static TFileWar Self;
    public static int sNowWarID;
    public static int sNowSpecilWarID;
    public static int sSpecilWarLevel;
    public static int sNowWarKind;
    public TSortMgr<TFileWarDataC> mWar;
    //main idx
    public int mMainWarIdx;
    public int mSecondWarIdx;
    //special idx
    public int mSpecilMainWarIdx;
    public int mSpecilSecondWarIdx;
    public TFileWarKind[] mWarIDAy;
    public TFileWar()
    {

    }

    public static IEnumerator Init()
    {
        yield return true;

        if (Self != null)
            yield break;
        Self = new TFileWar();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.NormalWar, Self.Finish));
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
        var aDataAy = Extension.XmlToData<TFileWarDataC[]>(iBundle, "SangoGemNormalWarC");
        GAssetDLoad.FreeBundle(CBundle.NormalWar);
        mWar = new TSortMgr<TFileWarDataC>();
        foreach (var aData in aDataAy)
        {
            if (mWar.Add(aData.ID, aData) == -1)
                Debug.Log("TFileWar ID " + aData.ID + " repeat");
        }
        mWarIDAy = AnalysisWarKind(aDataAy);
        aDataAy = null;
        ResetData();
        SetData();
    }

    public void Clearance()
    {
        // IDs of 20000 and above are looked up in TFileMBonusTime instead. That record's UseIDX,
        // counted from 1, selects a BPSAy slot, and the slot's Count rises only if the slot still
        // holds this war.
        if (sNowWarID >= 20000)
        {
            var aData = TFileMBonusTime.Self.mData.FindData(sNowWarID);
            if (GManData.mPlayer.BPSAy[aData.UseIDX-1].WID != sNowWarID)
                return;
            GManData.mPlayer.BPSAy[aData.UseIDX-1].Count++;
            return;
        }
        //判斷目前是否為最後一關,讓他不能再往下
        int aIDEnd = mWarIDAy[0].War[mWarIDAy[0].War.Length-1].SecondWarAy[mWarIDAy[0].War[mWarIDAy[0].War.Length-1].SecondWarAy.Length - 1];

        // aIDEnd is the last second-war ID of the last main war of kind 0. NFID moves to the
        // record's NID only when the cleared war is the player's current NFID and is not that
        // final ID, so clearing an earlier war changes nothing.
        if (sNowWarID != GManData.mPlayer.NFID || sNowWarID == aIDEnd) 
            return;
        GManData.mPlayer.NFID = (ushort)mWar.FindData(GManData.mPlayer.NFID).NID;


        SetData();
    }

    public void SpecilClearance()
    {
       
        // The next push war comes from NPID's NID, and NPID moves there only when that next record
        // has Kind 2. If the resulting NPID is 0, it is set to 40001.
        var aWarID =(ushort)TFilePushWar.Self.mData.FindData(GManData.mPlayer.NPID).NID;
        var aPushMapWarC = TFilePushWar.Self.mData.FindData(aWarID);

        if (aPushMapWarC.Kind != 2)
            return;
        GManData.mPlayer.NPID = (ushort)TFilePushWar.Self.mData.FindData(GManData.mPlayer.NPID).NID;

        if (GManData.mPlayer.NPID == 0)
            GManData.mPlayer.NPID = 40001;
    }

    /// <summary>
    /// Splits the rows into kinds. The helpers take i by ref and leave it on the last row they
    /// used, so the loop's i++ starts the next group. Take rows as (WKD, WID, ID): (1,1,101),
    /// (1,1,102), (1,2,103), (2,1,201). Starting from row 0, the first pass collects 101 and 102
    /// and leaves i at 1. The next pass collects 103. WKD 2 then ends the kind with i at 2. The
    /// result is [[101,102],[103]] and [[201]]. Only adjacent rows group, so row order matters.
    /// </summary>
    TFileWarKind[] AnalysisWarKind(TFileWarDataC[] iDataAy)
    {

        List<TFileWarKind> aDataList = new List<TFileWarKind>();

        for (int i = 0; i < iDataAy.Length; i++)
        {
            var aMain = AnalysisMainWar(ref i, iDataAy);
            var aFileWarKind = new TFileWarKind(aMain);
            aDataList.Add(aFileWarKind);
        }
        return aDataList.ToArray();
    }

    /// <summary>
    /// Gathers main wars while WKD matches the starting row. At the first other WKD it sets iNowIdx
    /// to the row before it, and at the end of the array it sets iNowIdx to the last index.
    /// AnalysisSceondWar does the same, matching on both WKD and WID.
    /// </summary>
    TFileMainWarDataC[] AnalysisMainWar(ref int iNowIdx, TFileWarDataC[] iDataAy)
    {
        List<TFileMainWarDataC> aDataList = new List<TFileMainWarDataC>();
        var aWarKind = iDataAy[iNowIdx].WKD;
        for (int i = iNowIdx; i < iDataAy.Length; i++)
        {
            if (aWarKind == iDataAy[i].WKD)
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

    int[] AnalysisSceondWar(ref int iNowIdx, TFileWarDataC[] iDataAy)
    {
        List<int> aDataList = new List<int>();
        var aKind = iDataAy[iNowIdx].WKD;
        var aWID = iDataAy[iNowIdx].WID;
        for (int i = iNowIdx; i < iDataAy.Length; i++)
        {
            if ((aKind == iDataAy[i].WKD) && (aWID == iDataAy[i].WID))
            {
                aDataList.Add(iDataAy[i].ID);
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

    public TFileWarDataC FindWar(int iID)
    {
        return mWar.FindData(iID);
    }

	/// <summary>
	/// Zeroes the special-war indices and sNowWarKind, and leaves mMainWarIdx and mSecondWarIdx
	/// alone. It does nothing before Self exists.
	/// </summary>
	public static void ResetData()
	{
		if(Self == null)
			return;
		// 特殊關卡
		Self.mSpecilMainWarIdx = 0;
		Self.mSpecilSecondWarIdx = 0;
		// 初始化正常關卡種類
		sNowWarKind = 0;
	}


    /// <summary>
    /// Scans kind 0 for the player's NFID and stores its main and second positions on Self. If NFID
    /// is absent, both fall back to 0 and a log line names the ID.
    /// </summary>
    public void SetData()
    {
        for (int i = 0; i < mWarIDAy[0].War.Length; i++)
        {
            for (int j = 0; j < mWarIDAy[0].War[i].SecondWarAy.Length; j++)
            {
                if (mWarIDAy[0].War[i].SecondWarAy[j] == GManData.mPlayer.NFID)
                {
                    Self.mMainWarIdx = i;
                    Self.mSecondWarIdx = j;
                    return;
                }
            }
        }
        Self.mMainWarIdx = 0;
        Self.mSecondWarIdx = 0;

        Debug.Log("沒有此關ID:"+GManData.mPlayer.NFID+"串檔資料");
    }
}
