/*
 * Supplies repeatable random integers from a seed table loaded out of an asset bundle, except in
 * SiegePvE mode, which uses UnityEngine.Random instead. Init must finish before any draw, because
 * only LoadSeedFile fills the table. SetRandSeed then fixes the page, stride and start index that
 * each Range call advances. When Puzzle.IsFileLog is set, each draw is also logged to mStrList.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class GRandSeed
{
    const int C_MaxPage = 5;
    const int C_MaxCount = 10000;
    static int mPage;
    static int mRange;
    static int mValueIdx;

    static TFileRandSeedType mSeedValue;
    public static List<string> mStrList = new List<string>();

    public static IEnumerator Init()
    {
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.RandSeedC, LoadSeedFile));
    }
    public static IEnumerator LoadSeedFile(Object[] iBundle)
    {
        yield return null;
        mSeedValue = iBundle.XmlToData<TFileRandSeedType>("RandSeedC");
        GAssetDLoad.FreeBundle(CBundle.RandSeedC);
    }

    /// <summary>
    /// Reads the table entry at the current index, then moves the caller's index on by iRange,
    /// wrapping at C_MaxCount. For example, index 9998 with range 5 reads entry 9998 and leaves the
    /// index at 3. A bad page or a negative index returns -1 without moving the index.
    /// </summary>
    public static int Get_RandSeedValue(int iPage, int iRange, ref int iValueIDX)
    {
        if (iPage < 0 || iPage >= C_MaxPage)
        {
            return -1;
        }
        if (iValueIDX < 0)
        {
            return -1;
        }
        if (iValueIDX >= C_MaxCount)
        {
            iValueIDX = iValueIDX % C_MaxCount;
        }
        int Ret = mSeedValue.NumAy[iPage].NumAy[iValueIDX];
        if (Puzzle.IsFileLog)
        {
            mStrList.Add(string.Format("{0} {1} {2}", Ret, iPage, iValueIDX));
        }
        iValueIDX = iValueIDX + iRange;

        if (iValueIDX >= C_MaxCount)
        {
            iValueIDX = iValueIDX % C_MaxCount;
        }

        return Ret;
    }

    public static void SetRandSeed(int iPage, int iRange, int iValueIdx)
    {
        mPage = iPage;
        mRange = iRange;
        mValueIdx = iValueIdx;

        // The log is cleared on every reseed, so it holds only the draws made since the last
        // SetRandSeed.
        mStrList.Clear();
        mStrList.Add("Random Table");
        if (Puzzle.IsFileLog)
        {
            mStrList.Add(string.Format("Start:{0} {1} {2}", mPage, mRange, mValueIdx));
        }
    }

    public static int Range(int iMin, int iMax)
    {
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
        {
            return Random.Range(iMin, iMax);
        }
        else
        {
            // Equal bounds return iMin. Otherwise a table value of 25 with bounds 3 and 7 gives 3
            // + 25 % 4 = 4, so for non-negative table values the result lies in iMin..iMax-1.
            int Ret = (iMax == iMin) ? iMin : iMin + Mathf.FloorToInt(Get_RandSeedValue(mPage, mRange, ref mValueIdx) % (iMax - iMin));
            if (Puzzle.IsFileLog)
            {
                mStrList.Add(Ret.ToString());
            }
            return Ret;
        }
    }
}
