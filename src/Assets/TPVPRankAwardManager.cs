/*
 * Loads the PVP rank award table from its bundle into a sorted store keyed by rank and answers
 * per-rank reward lookups. Init creates the instance once and Finish fills the store. Until then,
 * and for any rank not in the table, every getter returns 0.
 */
using UnityEngine;
using System.Collections;

public class TPVPRankAwardManager
{
    public static TPVPRankAwardManager Self;

    TSortMgr<TPVPRankAwardData> mData;

    /// <summary>
    /// The empty store lets the getters be called before Finish has run.
    /// </summary>
    TPVPRankAwardManager()
    {
        mData = new TSortMgr<TPVPRankAwardData>();
    }

    public static IEnumerator Init()
    {
        if (Self != null) yield break;
        Self = new TPVPRankAwardManager();

        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(
            CBundle.SangoGemPVPRankAward, Self.Finish));
    }

    public static IEnumerator Free()
    {
        yield return true;
        Self = null;
    }

    IEnumerator Finish(Object[] iBundle)
    {
        yield return true;

        TPVPRankAwardData[] aDataAy = iBundle.XmlToData<TPVPRankAwardData[]>("SangoGemPVPRankAward");

        // The bundle is released right after parsing, so Free only has to clear Self.
        GAssetDLoad.FreeBundle(CBundle.SangoGemPVPRankAward);

        mData = new TSortMgr<TPVPRankAwardData>();

        foreach (TPVPRankAwardData aF in aDataAy)
        {
            // Add returning -1 marks a rank that is already present. The duplicate is logged and
            // the loop moves on to the next record.
            if (mData.Add(aF.Rank, aF) == -1)
            {
                Debug.Log("TPVPRankAwardData Rank " + aF.Rank + " repeat");
            }
        }
    }

    public int GetMoney(int iRank)
    {
        if (mData.IsHave(iRank))
        {
            return mData.FindData(iRank).Money;
        }
        return 0;
    }

    public int GetSMoney(int iRank)
    {
        if (mData.IsHave(iRank))
        {
            return mData.FindData(iRank).SMoney;
        }
        return 0;
    }

    public int GetReputation(int iRank)
    {
        if (mData.IsHave(iRank))
        {
            return mData.FindData(iRank).Reputation;
        }
        return 0;
    }

    public int GetGBrand(int iRank)
    {
        if (mData.IsHave(iRank))
        {
            return mData.FindData(iRank).GBrand;
        }
        return 0;
    }

    public int GetActiveReputation(int iRank)
    {
        if (mData.IsHave(iRank))
        {
            return mData.FindData(iRank).ActiveReputation;
        }
        return 0;
    }

    public int GetActiveGBrand(int iRank)
    {
        if (mData.IsHave(iRank))
        {
            return mData.FindData(iRank).ActiveGBrand;
        }
        return 0;
    }
}
