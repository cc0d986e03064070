/*
 * Holds the current player's game state in static fields and gives the rest of the game one place
 * to read and change it. mPlayer is the saved record. Soldiers live in ItemAy and equipment in
 * EItemAy. A team is an array of 1-based indexes into ItemAy, and a soldier's EquipAy holds
 * 1-based indexes into EItemAy; a zero in either means an empty slot. Mutators write mPlayer, then
 * recompute the cached counts and capacities, set the changed flags, and refresh the main UI when
 * it exists. The static constructor runs Reset so the lists exist from first use; mPlayer's arrays
 * exist only once a setup method or other code fills them.
 */
using System;
using UnityEngine;

public static class GManData
{
    /// <summary>
    /// The player's saved record. Nearly every method here reads or writes its arrays directly, so
    /// they must be filled before those methods run.
    /// </summary>
    public static TBaseType mPlayer;
    public static TFMonsterInfoData mHelpFriendSoldier;
    /// <summary>
    /// Cached count of soldier slots with a nonzero ID, capped at CSystem.sItemLimit.
    /// SetNowItemCount recomputes it after every change to ItemAy.
    /// </summary>
    public static int mNowItemNum;
    /// <summary>
    /// Cached soldier capacity: MaxBoxNum plus the bought boxes, capped at CSystem.sItemLimit.
    /// SetMaxItemNum recomputes it.
    /// </summary>
    public static int mMaxItemNum;
    /// <summary>
    /// Cached count of equipment slots with a nonzero ID, capped at CSystem.sEItemLimit and kept
    /// current by SetNowEItemCount.
    /// </summary>
    public static int mNowEItemNum;
    /// <summary>
    /// Cached equipment capacity: MaxEBoxNum plus the bought boxes, capped at CSystem.sEItemLimit.
    /// </summary>
    public static int mMaxEItemNum;
    public static System.Collections.Generic.List<TFMonsterInfoData> mFriendData;
    /// <summary>
    /// Pairs each friend's ManID with an index byte. AddFriend keeps one entry per ManID, and
    /// DeleteFriend zeroes an entry instead of removing it.
    /// </summary>
    public static System.Collections.Generic.List<TFriendIndex> mFriendIndex;
    public static System.Collections.Generic.List<TFriendPVPTeamInfoData> mPVPFriendData;
    public static System.Collections.Generic.List<TAskFriendBaseData> mFriendAskData;
    public static System.Collections.Generic.List<TFMonsterInfoData> mStrangerData;
    public static TDateTime mSeverTime;
    /// <summary>
    /// Set to true by every method that changes ItemAy; this file never clears it except in
    /// SetNewbieTeachData.
    /// </summary>
    public static bool mItemDataChanged;
    /// <summary>
    /// Set to true by every method that changes EItemAy.
    /// </summary>
    public static bool mEItemDataChanged;
    /// <summary>
    /// Soldier ID placed in ItemAy slot 0 by both setup methods. Its value 1, 5 or 9 picks which
    /// starter branch runs; any other value leaves slots 1 to 5 unset.
    /// </summary>
    public static ushort mFirstSoldierID;
    /// <summary>
    /// Bitmask over collection numbers: bit MCN-1 is set once a soldier with that monster entry has
    /// been seen. Reset sizes it to 305 bytes.
    /// </summary>
    public static byte[] mSeeSCollectAy;
    /// <summary>
    /// Bitmask over collection numbers for soldiers that have been owned. It is laid out like
    /// mSeeSCollectAy and counted by SCollectNum.
    /// </summary>
    public static byte[] mHaveSCollectAy;
    public static bool mIsStoredValue;
    /// <summary>
    /// Set to true when a collection bit is newly set, and by Reset.
    /// </summary>
    public static bool mIsSoldierAyRefresh;
    public static byte mPVPCDTime;
    public static byte mChallengeNum;
    public static uint mPVPAwardTime;
    public static uint mPVPAwardDeadline;
    public static byte mPVPAwardRank;
    public static System.Collections.Generic.List<TGiftType> mGiftList;
    public static bool mIsGift;
    public static byte mActivityGiftTime;
    public static byte mDBID;
    public static bool bIsPVPFight;
    public static bool bRecieveMsg;
    public static int mPVPKind;
    public static int mPVPActiveRank;
    /// <summary>
    /// Runs Reset first so every list and collection array exists, then sets the fields Reset
    /// leaves alone. Calling Reset again later therefore keeps mDBID, the PVP kind and the ranks.
    /// </summary>
    static GManData()
    {
        GManData.Reset();
        GManData.mDBID = 1;
        GManData.bRecieveMsg = false;
        GManData.mPVPKind = 0;
        GManData.mPVPAwardRank = 0;
        GManData.mPVPActiveRank = 0;
    }

    /// <summary>
    /// Returns the shared state to its empty start. It replaces every list with a new one, zeroes
    /// mPlayer, and allocates fresh 305-byte collection bitmasks. After it runs, mPlayer's arrays
    /// are null until they are filled again.
    /// </summary>
    public static void Reset()
    {
        GManData.mIsGift = false;
        GManData.mPlayer = default(TBaseType);
        GManData.mFriendData = new System.Collections.Generic.List<TFMonsterInfoData>();
        GManData.mFriendIndex = new System.Collections.Generic.List<TFriendIndex>();
        GManData.mFriendAskData = new System.Collections.Generic.List<TAskFriendBaseData>();
        GManData.mStrangerData = new System.Collections.Generic.List<TFMonsterInfoData>();
        GManData.mStrangerData = new System.Collections.Generic.List<TFMonsterInfoData>();
        GManData.mPVPFriendData = new System.Collections.Generic.List<TFriendPVPTeamInfoData>();
        GManData.mGiftList = new System.Collections.Generic.List<TGiftType>();
        GManData.mFirstSoldierID = 1;
        GManData.mSeeSCollectAy = new byte[305];
        GManData.mHaveSCollectAy = new byte[305];
        GManData.mSeverTime = default(TDateTime);
        GManData.mIsSoldierAyRefresh = true;
        GManData.mActivityGiftTime = 1;
    }

    /// <summary>
    /// Looks up a soldier by serial. It scans ItemAy for the first entry whose NumStack equals
    /// iSerial and returns that struct. A serial of 0, or no match, gives a new TSaveItem(true)
    /// instead of throwing.
    /// </summary>
    public static TSaveItem GetItem(uint iSerial)
    {
        if (0u == iSerial)
        {
            return new TSaveItem(true);
        }

        for (int i = 0; i < GManData.mPlayer.ItemAy.Length; i++)
        {
            if (GManData.mPlayer.ItemAy[i].NumStack == iSerial)
            {
                return GManData.mPlayer.ItemAy[i];
            }
        }

        return new TSaveItem(true);
    }

    /// <summary>
    /// Resolves slot iIdx of team iTeamCnt to a soldier. A team slot holds a 1-based ItemAy index,
    /// and the method returns the item whose NumStack matches the one at that index. Out-of-range
    /// team or slot indexes, an empty slot (0), or an index past ItemAy all give a new
    /// TSaveItem(true).
    /// </summary>
    public static TSaveItem GetTeam(int iTeamCnt, int iIdx)
    {
        if (iTeamCnt >= GManData.mPlayer.TeamDataAy.Length)
        {
            return new TSaveItem(true);
        }

        if (iIdx >= GManData.mPlayer.TeamDataAy[iTeamCnt].DataAy.Length)
        {
            return new TSaveItem(true);
        }

        // The slot value is 1-based, so 0 is empty. For example, with 211 items a value of 212
        // maps to index 211, which is rejected here.
        if (GManData.mPlayer.TeamDataAy[iTeamCnt].DataAy[iIdx] <= 0 || GManData.mPlayer.TeamDataAy[iTeamCnt].DataAy[iIdx] - 1 >= GManData.mPlayer.ItemAy.Length)
        {
            return new TSaveItem(true);
        }

        // The lookup goes through GetItem by NumStack, not by position, so if two items shared a
        // NumStack the first one in ItemAy would be returned.
        return GManData.GetItem(GManData.mPlayer.ItemAy[GManData.mPlayer.TeamDataAy[iTeamCnt].DataAy[iIdx] - 1].NumStack);
    }

    /// <summary>
    /// Builds a fresh level-1 starter account. It sets box limits, five teams, 211 soldier slots
    /// and 311 equipment slots, and gives five starter soldiers and nine equipment pieces chosen by
    /// mFirstSoldierID. It ends by recomputing the cached counts and capacities from the new
    /// arrays.
    /// </summary>
    public static void SetNewbieTeachData()
    {
        GManData.mPlayer.MaxBoxNum = 20;
        GManData.mPlayer.MaxEBoxNum = 20;
        // Team 0 lists soldiers 1 to 5 and team 1 starts with soldier 6; teams 2 to 4 start with
        // soldier 1.
        GManData.mPlayer.TeamDataAy = new TTeamDataType2[5];
        GManData.mPlayer.TeamDataAy[0] = default(TTeamDataType2);
        GManData.mPlayer.TeamDataAy[0].DataAy = new byte[5];
        GManData.mPlayer.TeamDataAy[0].DataAy[0] = 1;
        GManData.mPlayer.TeamDataAy[0].DataAy[1] = 2;
        GManData.mPlayer.TeamDataAy[0].DataAy[2] = 3;
        GManData.mPlayer.TeamDataAy[0].DataAy[3] = 4;
        GManData.mPlayer.TeamDataAy[0].DataAy[4] = 5;
        GManData.mPlayer.TeamDataAy[1] = default(TTeamDataType2);
        GManData.mPlayer.TeamDataAy[1].DataAy = new byte[5];
        GManData.mPlayer.TeamDataAy[1].DataAy[0] = 6;
        GManData.mPlayer.TeamDataAy[2] = default(TTeamDataType2);
        GManData.mPlayer.TeamDataAy[2].DataAy = new byte[5];
        GManData.mPlayer.TeamDataAy[2].DataAy[0] = 1;
        GManData.mPlayer.TeamDataAy[3] = default(TTeamDataType2);
        GManData.mPlayer.TeamDataAy[3].DataAy = new byte[5];
        GManData.mPlayer.TeamDataAy[3].DataAy[0] = 1;
        GManData.mPlayer.TeamDataAy[4] = default(TTeamDataType2);
        GManData.mPlayer.TeamDataAy[4].DataAy = new byte[5];
        GManData.mPlayer.TeamDataAy[4].DataAy[0] = 1;
        // This loop replaces the arrays for teams 1 to 4. After it, each of those teams holds only
        // member 1, so team 1's earlier value of 6 does not survive.
        for (int i = 1; i < 5; i++)
        {
            GManData.mPlayer.TeamDataAy[i].DataAy = new byte[5];
            GManData.mPlayer.TeamDataAy[i].DataAy[0] = 1;
        }

        // Each slot is filled explicitly below because the element type is a struct. ItemAy gets
        // new TSaveItem(true) and EItemAy gets default values, so every ID starts at 0 and the
        // counters see the slots as empty.
        GManData.mPlayer.ItemAy = new TSaveItem[211];
        GManData.mPlayer.EItemAy = new TSaveEItem[311];
        for (int j = 0; j < GManData.mPlayer.ItemAy.Length; j++)
        {
            GManData.mPlayer.ItemAy[j] = new TSaveItem(true);
        }

        for (int k = 0; k < GManData.mPlayer.EItemAy.Length; k++)
        {
            GManData.mPlayer.EItemAy[k] = default(TSaveEItem);
        }

        GManData.mPlayer.PvPTeam = new byte[5];
        GManData.mPlayer.PvPTeam[0] = 1;
        GManData.mPlayer.DBattleTeam = new byte[10];
        GManData.mPlayer.DBattleTeam[0] = 1;
        // Slot 0 always holds the chosen first soldier at level 1. The branches below fill slots 1
        // to 5 and set the mark bits for that choice.
        GManData.mPlayer.ItemAy[0].ID = GManData.mFirstSoldierID;
        GManData.mPlayer.ItemAy[0].Lv = 1;
        if (GManData.mFirstSoldierID == 1)
        {
            GManData.mPlayer.ItemAy[1].ID = 238;
            GManData.mPlayer.ItemAy[1].Lv = 1;
            GManData.mPlayer.ItemAy[2].ID = 238;
            GManData.mPlayer.ItemAy[2].Lv = 1;
            GManData.mPlayer.ItemAy[3].ID = 238;
            GManData.mPlayer.ItemAy[3].Lv = 1;
            GManData.mPlayer.ItemAy[4].ID = 238;
            GManData.mPlayer.ItemAy[4].Lv = 1;
            GManData.mPlayer.ItemAy[5].ID = 239;
            GManData.mPlayer.ItemAy[5].Lv = 1;
            GManData.mPlayer.EItemAy[0].ID = 2215;
            GManData.mPlayer.EItemAy[0].Mark = 2;
            // EquipAy values are 1-based EItemAy indexes, so 4 equips EItemAy[3]. RemoveItem and
            // GetWeapon rely on this convention.
            GManData.mPlayer.ItemAy[1].EquipAy[0] = 4;
            GManData.mPlayer.ItemAy[2].EquipAy[0] = 7;
            GManData.mPlayer.ItemAy[3].EquipAy[0] = 5;
            GManData.mPlayer.ItemAy[4].EquipAy[0] = 9;
            // GMark.Is with a ref target and true sets the given bit. Here bit 0 is set on the
            // Mark of the equipment pieces this branch equips.
            GMark.Is(ref GManData.mPlayer.EItemAy[2].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[5].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[3].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[7].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[8].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.GameMark, 4, true);
        }
        else if (GManData.mFirstSoldierID == 5)
        {
            GManData.mPlayer.ItemAy[1].ID = 235;
            GManData.mPlayer.ItemAy[1].Lv = 1;
            GManData.mPlayer.ItemAy[2].ID = 235;
            GManData.mPlayer.ItemAy[2].Lv = 1;
            GManData.mPlayer.ItemAy[3].ID = 235;
            GManData.mPlayer.ItemAy[3].Lv = 1;
            GManData.mPlayer.ItemAy[4].ID = 235;
            GManData.mPlayer.ItemAy[4].Lv = 1;
            GManData.mPlayer.ItemAy[5].ID = 236;
            GManData.mPlayer.ItemAy[5].Lv = 1;
            GManData.mPlayer.EItemAy[0].ID = 2416;
            GManData.mPlayer.EItemAy[0].Mark = 2;
            GManData.mPlayer.ItemAy[1].EquipAy[0] = 8;
            GManData.mPlayer.ItemAy[2].EquipAy[0] = 6;
            GManData.mPlayer.ItemAy[3].EquipAy[0] = 5;
            GManData.mPlayer.ItemAy[4].EquipAy[0] = 9;
            GMark.Is(ref GManData.mPlayer.EItemAy[6].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[4].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[3].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[7].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[8].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.GameMark, 3, true);
        }
        else if (GManData.mFirstSoldierID == 9)
        {
            GManData.mPlayer.ItemAy[1].ID = 232;
            GManData.mPlayer.ItemAy[1].Lv = 1;
            GManData.mPlayer.ItemAy[2].ID = 232;
            GManData.mPlayer.ItemAy[2].Lv = 1;
            GManData.mPlayer.ItemAy[3].ID = 232;
            GManData.mPlayer.ItemAy[3].Lv = 1;
            GManData.mPlayer.ItemAy[4].ID = 232;
            GManData.mPlayer.ItemAy[4].Lv = 1;
            GManData.mPlayer.ItemAy[5].ID = 233;
            GManData.mPlayer.ItemAy[5].Lv = 1;
            GManData.mPlayer.EItemAy[0].ID = 2419;
            GManData.mPlayer.EItemAy[0].Mark = 2;
            GManData.mPlayer.ItemAy[1].EquipAy[0] = 3;
            GManData.mPlayer.ItemAy[2].EquipAy[0] = 2;
            GManData.mPlayer.ItemAy[3].EquipAy[0] = 5;
            GManData.mPlayer.ItemAy[4].EquipAy[0] = 9;
            GMark.Is(ref GManData.mPlayer.EItemAy[1].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[0].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[3].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[7].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[8].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.GameMark, 2, true);
        }

        // EItemAy slots 1 to 8 get the same IDs whichever branch ran. Slot 0 was set inside the
        // branch.
        GManData.mPlayer.EItemAy[1].ID = 2002;
        GManData.mPlayer.EItemAy[2].ID = 2201;
        GManData.mPlayer.EItemAy[3].ID = 2402;
        GManData.mPlayer.EItemAy[4].ID = 2602;
        GManData.mPlayer.EItemAy[5].ID = 2801;
        GManData.mPlayer.EItemAy[6].ID = 3001;
        GManData.mPlayer.EItemAy[7].ID = 3203;
        GManData.mPlayer.EItemAy[8].ID = 3402;
        GManData.mPlayer.EXP = 0u;
        GManData.mPlayer.LV = 1;
        GManData.mPlayer.LeadPower = 21;
        GManData.mPlayer.Money = 0;
        GManData.mPlayer.KeepData.Diamond = 0u;
        GManData.mPlayer.Energy = 120;
        GManData.mPlayer.MaxEnergy = 120;
        GManData.mPlayer.NFID = 101;
        GManData.mPlayer.NPID = 40001;
        GManData.mPlayer.MtarialAy = new byte[5];
        // The capacities are computed before the counts. Every cached value must be rebuilt here
        // because the arrays were just replaced.
        GManData.SetMaxItemNum();
        GManData.SetNowItemCount();
        GManData.SetMaxEItemNum();
        GManData.SetNowEItemCount();
        GManData.mItemDataChanged = false;
        GManData.mEItemDataChanged = true;
    }

    /// <summary>
    /// Builds the level-3 starter account. It marks GameMark bit 1 and resets the war kind, and
    /// asks for control switch 4 unless mIsStoredValue is set. It then rebuilds the same team and
    /// slot layout as SetNewbieTeachData, with extra EMK and FWP bits, one edict and a level-3
    /// leader.
    /// </summary>
    public static void SetBeginnerData()
    {
        // The bit is set only if it is not already set. The result is the same either way, since
        // setting a set bit leaves it set.
        if (!GMark.Is(GManData.mPlayer.GameMark, 1))
        {
            GMark.Is(ref GManData.mPlayer.GameMark, 1, true);
        }

        TFileWar.sNowWarKind = 0;
        if (!GManData.mIsStoredValue)
        {
            GMsgCommon.Send_ControlSwitch_Msg(4);
        }

        GManData.mPlayer.MaxBoxNum = 20;
        GManData.mPlayer.MaxEBoxNum = 20;
        GManData.mPlayer.TeamDataAy = new TTeamDataType2[5];
        GManData.mPlayer.TeamDataAy[0] = default(TTeamDataType2);
        GManData.mPlayer.TeamDataAy[0].DataAy = new byte[5];
        GManData.mPlayer.TeamDataAy[0].DataAy[0] = 1;
        GManData.mPlayer.TeamDataAy[0].DataAy[1] = 2;
        GManData.mPlayer.TeamDataAy[0].DataAy[2] = 3;
        GManData.mPlayer.TeamDataAy[0].DataAy[3] = 4;
        GManData.mPlayer.TeamDataAy[0].DataAy[4] = 5;
        GManData.mPlayer.TeamDataAy[1] = default(TTeamDataType2);
        GManData.mPlayer.TeamDataAy[1].DataAy = new byte[5];
        GManData.mPlayer.TeamDataAy[1].DataAy[0] = 6;
        GManData.mPlayer.TeamDataAy[2] = default(TTeamDataType2);
        GManData.mPlayer.TeamDataAy[2].DataAy = new byte[5];
        GManData.mPlayer.TeamDataAy[2].DataAy[0] = 1;
        GManData.mPlayer.TeamDataAy[3] = default(TTeamDataType2);
        GManData.mPlayer.TeamDataAy[3].DataAy = new byte[5];
        GManData.mPlayer.TeamDataAy[3].DataAy[0] = 1;
        GManData.mPlayer.TeamDataAy[4] = default(TTeamDataType2);
        GManData.mPlayer.TeamDataAy[4].DataAy = new byte[5];
        GManData.mPlayer.TeamDataAy[4].DataAy[0] = 1;
        for (int i = 1; i < 5; i++)
        {
            GManData.mPlayer.TeamDataAy[i].DataAy = new byte[5];
            GManData.mPlayer.TeamDataAy[i].DataAy[0] = 1;
        }

        GManData.mPlayer.ItemAy = new TSaveItem[211];
        GManData.mPlayer.EItemAy = new TSaveEItem[311];
        for (int j = 0; j < GManData.mPlayer.ItemAy.Length; j++)
        {
            GManData.mPlayer.ItemAy[j] = new TSaveItem(true);
        }

        for (int k = 0; k < GManData.mPlayer.EItemAy.Length; k++)
        {
            GManData.mPlayer.EItemAy[k] = default(TSaveEItem);
        }

        GManData.mPlayer.PvPTeam = new byte[5];
        GManData.mPlayer.PvPTeam[0] = 1;
        GManData.mPlayer.DBattleTeam = new byte[10];
        GManData.mPlayer.DBattleTeam[0] = 1;
        GManData.mPlayer.ItemAy[0].ID = GManData.mFirstSoldierID;
        // Unlike SetNewbieTeachData, the first soldier starts at level 3 here and also equips
        // EItemAy[0] through EquipAy[0] = 1.
        GManData.mPlayer.ItemAy[0].Lv = 3;
        if (GManData.mFirstSoldierID == 1)
        {
            GMark.Is(ref GManData.mPlayer.ItemAy[0].EMK, 0, true);
            GMark.Is(ref GManData.mPlayer.ItemAy[0].EMK, 1, true);
            GMark.Is(ref GManData.mPlayer.ItemAy[0].FWP, 1, true);
            GManData.mPlayer.ItemAy[1].ID = 238;
            GManData.mPlayer.ItemAy[1].Lv = 1;
            GManData.mPlayer.ItemAy[2].ID = 238;
            GManData.mPlayer.ItemAy[2].Lv = 1;
            GManData.mPlayer.ItemAy[3].ID = 238;
            GManData.mPlayer.ItemAy[3].Lv = 1;
            GManData.mPlayer.ItemAy[4].ID = 238;
            GManData.mPlayer.ItemAy[4].Lv = 1;
            GManData.mPlayer.ItemAy[5].ID = 239;
            GManData.mPlayer.ItemAy[5].Lv = 1;
            GManData.mPlayer.EItemAy[0].ID = 2215;
            GMark.Is(ref GManData.mPlayer.EItemAy[0].Mark, 1, true);
            GManData.mPlayer.ItemAy[0].EquipAy[0] = 1;
            GManData.mPlayer.ItemAy[1].EquipAy[0] = 4;
            GMark.Is(ref GManData.mPlayer.ItemAy[1].FWP, 2, true);
            GMark.Is(ref GManData.mPlayer.ItemAy[1].EMK, 2, true);
            GManData.mPlayer.ItemAy[2].EquipAy[0] = 7;
            GMark.Is(ref GManData.mPlayer.ItemAy[2].FWP, 5, true);
            GMark.Is(ref GManData.mPlayer.ItemAy[2].EMK, 5, true);
            GManData.mPlayer.ItemAy[3].EquipAy[0] = 5;
            GMark.Is(ref GManData.mPlayer.ItemAy[3].FWP, 3, true);
            GMark.Is(ref GManData.mPlayer.ItemAy[3].EMK, 3, true);
            GManData.mPlayer.ItemAy[4].EquipAy[0] = 9;
            GMark.Is(ref GManData.mPlayer.ItemAy[4].FWP, 7, true);
            GMark.Is(ref GManData.mPlayer.ItemAy[4].EMK, 7, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[2].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[5].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[3].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[7].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[8].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.GameMark, 4, true);
        }
        else if (GManData.mFirstSoldierID == 5)
        {
            GMark.Is(ref GManData.mPlayer.ItemAy[0].EMK, 4, true);
            GMark.Is(ref GManData.mPlayer.ItemAy[0].EMK, 2, true);
            GMark.Is(ref GManData.mPlayer.ItemAy[0].FWP, 2, true);
            GManData.mPlayer.ItemAy[1].ID = 235;
            GManData.mPlayer.ItemAy[1].Lv = 1;
            GManData.mPlayer.ItemAy[2].ID = 235;
            GManData.mPlayer.ItemAy[2].Lv = 1;
            GManData.mPlayer.ItemAy[3].ID = 235;
            GManData.mPlayer.ItemAy[3].Lv = 1;
            GManData.mPlayer.ItemAy[4].ID = 235;
            GManData.mPlayer.ItemAy[4].Lv = 1;
            GManData.mPlayer.ItemAy[5].ID = 236;
            GManData.mPlayer.ItemAy[5].Lv = 1;
            GManData.mPlayer.EItemAy[0].ID = 2416;
            GMark.Is(ref GManData.mPlayer.EItemAy[0].Mark, 1, true);
            GManData.mPlayer.ItemAy[0].EquipAy[0] = 1;
            GManData.mPlayer.ItemAy[1].EquipAy[0] = 8;
            GMark.Is(ref GManData.mPlayer.ItemAy[1].FWP, 6, true);
            GMark.Is(ref GManData.mPlayer.ItemAy[1].EMK, 6, true);
            GManData.mPlayer.ItemAy[2].EquipAy[0] = 6;
            GMark.Is(ref GManData.mPlayer.ItemAy[2].FWP, 4, true);
            GMark.Is(ref GManData.mPlayer.ItemAy[2].EMK, 4, true);
            GManData.mPlayer.ItemAy[3].EquipAy[0] = 5;
            GMark.Is(ref GManData.mPlayer.ItemAy[3].FWP, 3, true);
            GMark.Is(ref GManData.mPlayer.ItemAy[3].EMK, 3, true);
            GManData.mPlayer.ItemAy[4].EquipAy[0] = 9;
            GMark.Is(ref GManData.mPlayer.ItemAy[4].FWP, 7, true);
            GMark.Is(ref GManData.mPlayer.ItemAy[4].EMK, 7, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[6].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[4].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[3].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[7].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[8].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.GameMark, 3, true);
        }
        else if (GManData.mFirstSoldierID == 9)
        {
            GMark.Is(ref GManData.mPlayer.ItemAy[0].EMK, 7, true);
            GMark.Is(ref GManData.mPlayer.ItemAy[0].EMK, 2, true);
            GMark.Is(ref GManData.mPlayer.ItemAy[0].FWP, 2, true);
            GManData.mPlayer.ItemAy[1].ID = 232;
            GManData.mPlayer.ItemAy[1].Lv = 1;
            GManData.mPlayer.ItemAy[2].ID = 232;
            GManData.mPlayer.ItemAy[2].Lv = 1;
            GManData.mPlayer.ItemAy[3].ID = 232;
            GManData.mPlayer.ItemAy[3].Lv = 1;
            GManData.mPlayer.ItemAy[4].ID = 232;
            GManData.mPlayer.ItemAy[4].Lv = 1;
            GManData.mPlayer.ItemAy[5].ID = 233;
            GManData.mPlayer.ItemAy[5].Lv = 1;
            GManData.mPlayer.EItemAy[0].ID = 2419;
            GMark.Is(ref GManData.mPlayer.EItemAy[0].Mark, 1, true);
            GManData.mPlayer.ItemAy[0].EquipAy[0] = 1;
            GManData.mPlayer.ItemAy[1].EquipAy[0] = 3;
            GMark.Is(ref GManData.mPlayer.ItemAy[1].FWP, 1, true);
            GMark.Is(ref GManData.mPlayer.ItemAy[1].EMK, 1, true);
            GManData.mPlayer.ItemAy[2].EquipAy[0] = 2;
            GMark.Is(ref GManData.mPlayer.ItemAy[2].FWP, 0, true);
            GMark.Is(ref GManData.mPlayer.ItemAy[2].EMK, 0, true);
            GManData.mPlayer.ItemAy[3].EquipAy[0] = 5;
            GMark.Is(ref GManData.mPlayer.ItemAy[3].FWP, 3, true);
            GMark.Is(ref GManData.mPlayer.ItemAy[3].EMK, 3, true);
            GManData.mPlayer.ItemAy[4].EquipAy[0] = 9;
            GMark.Is(ref GManData.mPlayer.ItemAy[4].FWP, 7, true);
            GMark.Is(ref GManData.mPlayer.ItemAy[4].EMK, 7, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[1].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[0].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[3].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[7].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.EItemAy[8].Mark, 0, true);
            GMark.Is(ref GManData.mPlayer.GameMark, 2, true);
        }

        // Slot 6 is cleared explicitly: its ID and level are set to 0 and bit 0 of EMK and FWP is
        // cleared.
        GManData.mPlayer.ItemAy[6].ID = 0;
        GManData.mPlayer.ItemAy[6].Lv = 0;
        GMark.Is(ref GManData.mPlayer.ItemAy[6].EMK, 0, false);
        GMark.Is(ref GManData.mPlayer.ItemAy[6].FWP, 0, false);
        GManData.mPlayer.EItemAy[1].ID = 2002;
        GManData.mPlayer.EItemAy[2].ID = 2201;
        GManData.mPlayer.EItemAy[3].ID = 2402;
        GManData.mPlayer.EItemAy[4].ID = 2602;
        GManData.mPlayer.EItemAy[5].ID = 2801;
        GManData.mPlayer.EItemAy[6].ID = 3001;
        GManData.mPlayer.EItemAy[7].ID = 3203;
        GManData.mPlayer.EItemAy[8].ID = 3402;
        // For each of the first five soldiers, this finds its equipped piece through the 1-based
        // EquipAy[0], looks up that piece's table row, and sets bit AKind-1 in both EMK and FWP.
        // For example, a piece with AKind 3 sets bit 2. It needs EquipAy[0] to be nonzero for all
        // five, which the branches above provide when mFirstSoldierID is 1, 5 or 9.
        for (int i = 0; i < 5; i++)
        {
            int aEquipIdx = GManData.mPlayer.ItemAy[i].EquipAy[0] - 1;
            TFileEquipDataC tFileEquipDataC = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[aEquipIdx].ID);
            GMark.Is(ref GManData.mPlayer.ItemAy[i].EMK, tFileEquipDataC.AKind - 1, true);
            GMark.Is(ref GManData.mPlayer.ItemAy[i].FWP, tFileEquipDataC.AKind - 1, true);
        }

        GManData.mPlayer.EXP = 0u;
        GManData.mPlayer.LeadPower = 23;
        GManData.mPlayer.LV = 3;
        GManData.mPlayer.FShip = 0u;
        GManData.mPlayer.Money = 0;
        GManData.mPlayer.KeepData.Diamond = 0u;
        GManData.mPlayer.Energy = 120;
        GManData.mPlayer.MaxEnergy = 120;
        GManData.mPlayer.NFID = 101;
        GManData.mPlayer.NPID = 40001;
        GManData.mPlayer.MtarialAy = new byte[5];
        // Only this setup grants an edict, and it sets no value for mItemDataChanged.
        GManData.mPlayer.Edicts = 1;
        GManData.SetMaxItemNum();
        GManData.SetNowItemCount();
        GManData.SetMaxEItemNum();
        GManData.SetNowEItemCount();
        GManData.mEItemDataChanged = true;
    }

    /// <summary>
    /// Counts soldier slots with a nonzero ID across the whole of ItemAy, including slots added by
    /// AddItem's resize, then caps the total at CSystem.sItemLimit. For example, 215 filled slots
    /// with a limit of 200 gives 200.
    /// </summary>
    public static void SetNowItemCount()
    {
        GManData.mNowItemNum = 0;
        int aCount = GManData.mPlayer.ItemAy.Length;
        for (int i = 0; i < aCount; i++)
        {
            if (GManData.mPlayer.ItemAy[i].ID > 0)
            {
                GManData.mNowItemNum++;
            }
        }

        if (CSystem.sItemLimit < GManData.mNowItemNum)
        {
            GManData.mNowItemNum = CSystem.sItemLimit;
        }
    }

    /// <summary>
    /// Counts equipment slots with a nonzero ID and caps the result at CSystem.sEItemLimit, the
    /// same way as SetNowItemCount.
    /// </summary>
    public static void SetNowEItemCount()
    {
        GManData.mNowEItemNum = 0;
        int aCount = GManData.mPlayer.EItemAy.Length;
        for (int i = 0; i < aCount; i++)
        {
            if (GManData.mPlayer.EItemAy[i].ID > 0)
            {
                GManData.mNowEItemNum++;
            }
        }

        if (CSystem.sEItemLimit < GManData.mNowEItemNum)
        {
            GManData.mNowEItemNum = CSystem.sEItemLimit;
        }
    }

    /// <summary>
    /// Capacity is the base box count plus bought boxes. For example, 20 + 15 = 35, capped at
    /// CSystem.sEItemLimit.
    /// </summary>
    public static void SetMaxEItemNum()
    {
        GManData.mMaxEItemNum = GManData.mPlayer.MaxEBoxNum + GManData.mPlayer.KeepData.BuyEBoxNum;
        if (CSystem.sEItemLimit < GManData.mMaxEItemNum)
        {
            GManData.mMaxEItemNum = CSystem.sEItemLimit;
        }
    }

    /// <summary>
    /// Same rule for soldiers: MaxBoxNum plus BuyBoxNum, capped at CSystem.sItemLimit.
    /// </summary>
    public static void SetMaxItemNum()
    {
        GManData.mMaxItemNum = GManData.mPlayer.MaxBoxNum + GManData.mPlayer.KeepData.BuyBoxNum;
        if (CSystem.sItemLimit < GManData.mMaxItemNum)
        {
            GManData.mMaxItemNum = CSystem.sItemLimit;
        }
    }

    /// <summary>
    /// Adds experience and raises the level as many times as the total allows. It starts at the
    /// table row for the current level, and while the row's EXP requirement is at or below the
    /// running total, it subtracts it and calls SetLv. The leftover is stored in the first row
    /// whose requirement is higher. For example, EXP 50 plus 100 against a need of 120 levels up
    /// and leaves 30; a next need of 200 keeps 30.
    /// </summary>
    public static void SetExp(int iAddExp)
    {
        // Players already above the last table row's level gain nothing; the added experience is
        // dropped.
        if (GManData.mPlayer.LV > TPlayerStateAddData.Self.mData.Items(TPlayerStateAddData.Self.mData.Count - 1).LV)
        {
            return;
        }

        int count = TPlayerStateAddData.Self.mData.Count;
        int aStartIdx = TPlayerStateAddData.Self.mData.SerchListIndex((int)GManData.mPlayer.LV);
        int aNeedExp = 0;
        // The total is computed in int, so a negative iAddExp lowers it. If the total stays below
        // the first requirement, it is written back directly.
        int aExp = (int)GManData.mPlayer.EXP + iAddExp;
        for (int i = aStartIdx; i < count; i++)
        {
            aNeedExp = (int)TPlayerStateAddData.Self.mData.Items(i).EXP;
            if (aNeedExp > aExp)
            {
                GManData.mPlayer.EXP = (uint)aExp;
                if (TMainUIManger.Self != null)
                {
                    TMainUIManger.Self.mUI.PlayerDataInit();
                }

                break;
            }

            aExp -= aNeedExp;
            // If the loop passes every remaining row without reaching a larger requirement, it
            // ends without writing EXP, and the player keeps the levels gained.
            GManData.SetLv((int)(GManData.mPlayer.LV + 1));
        }
    }

    /// <summary>
    /// Applies the table gains for level iLV on top of the current values: lead power, energy,
    /// friend cap and both box limits. It then stores the level and rebuilds the cached capacities
    /// and counts, because the box limits just changed.
    /// </summary>
    private static void SetLv(int iLV)
    {
        TFilePlayerStatusAddC data = TPlayerStateAddData.Self.GetData(iLV);
        GManData.mPlayer.LeadPower += data.LPG;
        // POG and FRG are cast to byte before they are added, so only their low 8 bits count.
        GManData.mPlayer.Energy += (byte)data.POG;
        GManData.mPlayer.MaxFNum += (byte)data.FRG;
        GManData.mPlayer.MaxBoxNum += data.SLG;
        GManData.mPlayer.MaxEBoxNum += data.EQG;
        GManData.mPlayer.LV = (ushort)iLV;
        GManData.SetMaxItemNum();
        GManData.SetNowItemCount();
        GManData.SetMaxEItemNum();
        GManData.SetNowEItemCount();
        if (TMainUIManger.Self != null)
        {
            TMainUIManger.Self.mUI.PlayerDataInit();
        }
    }

    /// <summary>
    /// Adds money with a signed int, so a negative amount spends. The UI is refreshed only while
    /// the main UI manager exists.
    /// </summary>
    public static void SetMoney(int iAddMoney)
    {
        GManData.mPlayer.Money += iAddMoney;
        if (TMainUIManger.Self != null)
        {
            TMainUIManger.Self.mUI.PlayerDataInit();
        }
    }

    /// <summary>
    /// Places the piece in the first slot whose ID is 0. If no slot is free, it grows EItemAy by
    /// one and appends the piece. Either way the count is rebuilt and the change flag set.
    /// </summary>
    public static void AddEItem(TSaveEItem iItem)
    {
        for (int i = 0; i < GManData.mPlayer.EItemAy.Length; i++)
        {
            if (0 == GManData.mPlayer.EItemAy[i].ID)
            {
                GManData.mPlayer.EItemAy[i] = iItem;
                GManData.SetNowEItemCount();
                GManData.mEItemDataChanged = true;
                return;
            }
        }

        Array.Resize<TSaveEItem>(ref GManData.mPlayer.EItemAy, GManData.mPlayer.EItemAy.Length + 1);
        GManData.mPlayer.EItemAy[GManData.mPlayer.EItemAy.Length - 1] = iItem;
        GManData.SetNowEItemCount();
        GManData.mEItemDataChanged = true;
    }

    /// <summary>
    /// Frees a slot by zeroing its ID only; the rest of the struct stays, and the slot's position
    /// is unchanged, so other 1-based EquipAy references keep pointing at the same indexes.
    /// </summary>
    public static void RemoveEItem(int iIdx)
    {
        GManData.mPlayer.EItemAy[iIdx].ID = 0;
        GManData.SetNowEItemCount();
        GManData.mEItemDataChanged = true;
    }

    /// <summary>
    /// Writes into an existing slot. An index below 0 or past the end is ignored silently, and the
    /// array is never grown.
    /// </summary>
    public static void SetEItem(int iIdx, TSaveEItem iItem)
    {
        if (iIdx < 0)
        {
            return;
        }

        if (iIdx > GManData.mPlayer.EItemAy.Length - 1)
        {
            return;
        }

        GManData.mPlayer.EItemAy[iIdx] = iItem;
        GManData.SetNowEItemCount();
        GManData.mEItemDataChanged = true;
    }

    /// <summary>
    /// Reuses the first slot with ID 0 and, on that path, records the soldier in both collection
    /// bitmasks. When every slot is taken, ItemAy grows by one and the soldier is appended without
    /// touching the collection bits.
    /// </summary>
    public static void AddItem(TSaveItem iItem)
    {
        for (int i = 0; i < GManData.mPlayer.ItemAy.Length; i++)
        {
            if (0 == GManData.mPlayer.ItemAy[i].ID)
            {
                GManData.mPlayer.ItemAy[i] = iItem;
                GManData.SetNowItemCount();
                GManData.mItemDataChanged = true;
                GManData.AddSeeSCollect((int)iItem.ID);
                GManData.AddHaveSCollect((int)iItem.ID);
                return;
            }
        }

        Array.Resize<TSaveItem>(ref GManData.mPlayer.ItemAy, GManData.mPlayer.ItemAy.Length + 1);
        GManData.mPlayer.ItemAy[GManData.mPlayer.ItemAy.Length - 1] = iItem;
        GManData.SetNowItemCount();
        GManData.mItemDataChanged = true;
    }

    /// <summary>
    /// Empties a soldier slot by zeroing its ID, then clears bit 0 of the Mark on each equipment
    /// piece listed in its EquipAy. EquipAy values are 1-based, so a 4 clears the bit on
    /// EItemAy[3]. EquipAy itself is left as it was.
    /// </summary>
    public static void RemoveItem(int iIdx)
    {
        GManData.mPlayer.ItemAy[iIdx].ID = 0;
        GManData.SetNowItemCount();
        GManData.mItemDataChanged = true;
        for (int i = 0; i < GManData.mPlayer.ItemAy[iIdx].EquipAy.Length; i++)
        {
            if (0 != GManData.mPlayer.ItemAy[iIdx].EquipAy[i])
            {
                GMark.Is(ref GManData.mPlayer.EItemAy[(int)(GManData.mPlayer.ItemAy[iIdx].EquipAy[i] - 1)].Mark, 0, false);
            }
        }
    }

    /// <summary>
    /// Overwrites a soldier slot in range, marks the soldier as seen and owned in the collections,
    /// then recounts. Out-of-range indexes are ignored.
    /// </summary>
    public static void SetItem(int iIdx, TSaveItem iItem)
    {
        if (iIdx < 0)
        {
            return;
        }

        if (iIdx > GManData.mPlayer.ItemAy.Length - 1)
        {
            return;
        }

        GManData.mPlayer.ItemAy[iIdx] = iItem;
        GManData.AddSeeSCollect((int)iItem.ID);
        GManData.AddHaveSCollect((int)iItem.ID);
        GManData.SetNowItemCount();
        GManData.mItemDataChanged = true;
    }

    /// <summary>
    /// Keeps one entry per ManID. An existing friend has its data replaced and its index entry
    /// rewritten with iIndex, and NowFNum stays the same. A new friend is appended to both lists
    /// and NowFNum goes up by one.
    /// </summary>
    public static void AddFriend(TFMonsterInfoData iData, byte iIndex)
    {
        for (int i = 0; i < GManData.mFriendData.Count; i++)
        {
            TFMonsterInfoData friendData = GManData.mFriendData[i];
            if (friendData.Friend.ManID == iData.Friend.ManID)
            {
                GManData.mFriendData[i] = iData;
                for (int j = 0; j < GManData.mFriendIndex.Count; j++)
                {
                    if (GManData.mFriendIndex[j].ManID == iData.Friend.ManID)
                    {
                        TFriendIndex item;
                        item.ManID = iData.Friend.ManID;
                        item.Index = iIndex;
                        GManData.mFriendIndex[j] = item;
                    }
                }

                return;
            }
        }

        GManData.mFriendData.Add(iData);
        GManData.mPlayer.NowFNum += 1;
        TFriendIndex item2;
        item2.ManID = iData.Friend.ManID;
        item2.Index = iIndex;
        GManData.mFriendIndex.Add(item2);
    }

    /// <summary>
    /// Replaces the entry with the same ManID, or appends the data if none matches.
    /// </summary>
    public static void AddPVPFriend(TFriendPVPTeamInfoData iData)
    {
        for (int i = GManData.mPVPFriendData.Count, j = 0; j < i; j++)
        {
            TFriendPVPTeamInfoData pvpFriendData = GManData.mPVPFriendData[j];
            if (pvpFriendData.Friend.ManID == iData.Friend.ManID)
            {
                GManData.mPVPFriendData[j] = iData;
                return;
            }
        }

        GManData.mPVPFriendData.Add(iData);
    }

    /// <summary>
    /// Removes the first friend with a matching ManID, lowers NowFNum, and zeroes every matching
    /// index entry (ManID and Index both 0) rather than removing it, so mFriendIndex keeps its
    /// length. With no match, it only writes a log line.
    /// </summary>
    public static void DeleteFriend(TFMonsterInfoData iData)
    {
        {
            int i = 0;
            while (i < GManData.mFriendData.Count)
            {
                TFMonsterInfoData friendData = GManData.mFriendData[i];
                if (friendData.Friend.ManID == iData.Friend.ManID)
                {
                    GManData.mFriendData.RemoveAt(i);
                    GManData.mPlayer.NowFNum -= 1;
                    for (int j = 0; j < GManData.mFriendIndex.Count; j++)
                    {
                        if (GManData.mFriendIndex[j].ManID == iData.Friend.ManID)
                        {
                            TFriendIndex item;
                            item.ManID = 0u;
                            item.Index = 0;
                            GManData.mFriendIndex[j] = item;
                        }
                    }

                    return;
                }
                else
                {
                    i++;
                }
            }
        }

        UnityEngine.Debug.Log("無此好有資料可珊:MANID:" + iData.Friend.ManID);
    }

    /// <summary>
    /// Replaces the request with the same ManID or appends a new one. In both cases the UI is given
    /// the list's current count.
    /// </summary>
    public static void AddAskFriend(TAskFriendBaseData iData)
    {
        for (int i = GManData.mFriendAskData.Count, j = 0; j < i; j++)
        {
            if (GManData.mFriendAskData[j].ManID == iData.ManID)
            {
                GManData.mFriendAskData[j] = iData;
                if (TMainUIManger.Self != null)
                {
                    TMainUIManger.Self.mUI.SetFriendNum(GManData.mFriendAskData.Count);
                }

                return;
            }
        }

        GManData.mFriendAskData.Add(iData);
        if (TMainUIManger.Self != null)
        {
            TMainUIManger.Self.mUI.SetFriendNum(GManData.mFriendAskData.Count);
        }
    }

    /// <summary>
    /// Removes the first request with a matching ManID. The UI count is refreshed whether or not a
    /// request was found, and a miss also writes a log line.
    /// </summary>
    public static void DeleteAskFriend(TAskFriendBaseData iData)
    {
        // The loop bound is taken once before the loop, which is safe here only because the method
        // returns right after RemoveAt.
        for (int i = GManData.mFriendAskData.Count, j = 0; j < i; j++)
        {
            if (GManData.mFriendAskData[j].ManID == iData.ManID)
            {
                GManData.mFriendAskData.RemoveAt(j);
                if (TMainUIManger.Self != null)
                {
                    TMainUIManger.Self.mUI.SetFriendNum(GManData.mFriendAskData.Count);
                }

                return;
            }
        }

        if (TMainUIManger.Self != null)
        {
            TMainUIManger.Self.mUI.SetFriendNum(GManData.mFriendAskData.Count);
        }

        UnityEngine.Debug.Log("無此好有資料可珊:MANID:" + iData.ManID);
    }

    /// <summary>
    /// Replaces the team at iIndex with a TTeamDataType2 built from iData's member array. The index
    /// is not checked against TeamDataAy.
    /// </summary>
    public static void ChangeTeamContent(TTeamDataType2 iData, int iIndex)
    {
        GManData.mPlayer.TeamDataAy[iIndex] = new TTeamDataType2(iData.DataAy);
    }

    /// <summary>
    /// Selects the fight team, which GetLeaderID and GetLeaderWeaponID read, then asks the
    /// team-build and war-confirm screens to reload if they are open.
    /// </summary>
    public static void ChangeTeam(int iIndex)
    {
        GManData.mPlayer.FightTeamIDX = (byte)iIndex;
        if (TTeamBuildManager.Self != null)
        {
            TTeamBuildManager.Self.mUI.ResetData();
        }

        if (TWarConfirmManager.Self != null)
        {
            TWarConfirmManager.Self.mUI.ResetData();
        }
    }

    public static void AddDimond(int aCount)
    {
        // The amount is cast to uint before it is added, so a negative count wraps instead of
        // clamping at zero.
        GManData.mPlayer.KeepData.Diamond += (uint)aCount;
        if (TMainUIManger.Self != null)
        {
            TMainUIManger.Self.mUI.PlayerDataInit();
        }
    }

    /// <summary>
    /// Same effect as AddDimond: the bonus goes into the same Diamond total.
    /// </summary>
    public static void AddBonusDimond(int aCount)
    {
        GManData.mPlayer.KeepData.Diamond += (uint)aCount;
        if (TMainUIManger.Self != null)
        {
            TMainUIManger.Self.mUI.PlayerDataInit();
        }
    }

    public static void AddMoney(int aCount)
    {
        GManData.mPlayer.Money += aCount;
        if (TMainUIManger.Self != null)
        {
            TMainUIManger.Self.mUI.PlayerDataInit();
        }
    }

    /// <summary>
    /// Adds to SMoney and refreshes both the main player data and the other-counters panel.
    /// </summary>
    public static void AddSilver(int aCount)
    {
        GManData.mPlayer.SMoney += aCount;
        if (TMainUIManger.Self != null)
        {
            TMainUIManger.Self.mUI.PlayerDataInit();
            TMainUIManger.Self.mUI.SetOtherNum(true);
        }
    }

    public static void AddReputation(int aCount)
    {
        GManData.mPlayer.Reputation += (uint)aCount;
    }

    /// <summary>
    /// The amount is cast to byte and added, then the result is capped at CSystem.sEnergyLimit.
    /// </summary>
    public static void AddMaxEnergy(int aCount)
    {
        GManData.mPlayer.MaxEnergy += (byte)aCount;
        if (GManData.mPlayer.MaxEnergy > CSystem.sEnergyLimit)
        {
            GManData.mPlayer.MaxEnergy = CSystem.sEnergyLimit;
        }
    }

    /// <summary>
    /// Adds to the edict count and refreshes the other-counters panel. AddGBrand also feeds this
    /// method.
    /// </summary>
    public static void AddEdicts(int aCount)
    {
        GManData.mPlayer.Edicts += (ushort)aCount;
        if (TMainUIManger.Self != null)
        {
            TMainUIManger.Self.mUI.SetOtherNum(true);
        }
    }

    /// <summary>
    /// Every 10 brands convert into one edict and the rest is kept. For example, 7 + 5 = 12 gives 1
    /// edict and leaves 2. The add is done in byte, so a running total past 255 wraps before the
    /// division.
    /// </summary>
    public static void AddGBrand(int aCount)
    {
        int aEdicts = 0;
        GManData.mPlayer.GBrand += (byte)aCount;
        if (GManData.mPlayer.GBrand >= 10)
        {
            aEdicts = GManData.mPlayer.GBrand / 10;
            GManData.mPlayer.GBrand = (byte)(GManData.mPlayer.GBrand % 10);
            GManData.AddEdicts(aEdicts);
        }
    }

    /// <summary>
    /// Adds with a ushort cast and no cap or UI refresh.
    /// </summary>
    public static void AddLeadPower(int aCount)
    {
        GManData.mPlayer.LeadPower += (ushort)aCount;
    }

    public static void AddMaxFNum(int aCount)
    {
        GManData.mPlayer.MaxFNum += (byte)aCount;
    }

    /// <summary>
    /// Adds friendship points as uint and refreshes the other-counters panel.
    /// </summary>
    public static void AddFShip(int aCount)
    {
        GManData.mPlayer.FShip += (uint)aCount;
        if (TMainUIManger.Self != null)
        {
            TMainUIManger.Self.mUI.SetOtherNum(true);
        }
    }

    /// <summary>
    /// Returns the stored Index plus one, so that 0 can mean no entry for this ManID. An Index of 0
    /// therefore comes back as 1.
    /// </summary>
    public static int FindFriendIdx(uint iManID)
    {
        for (int i = 0; i < GManData.mFriendIndex.Count; i++)
        {
            if (GManData.mFriendIndex[i].ManID == iManID)
            {
                return GManData.mFriendIndex[i].Index + 1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Takes member 0 of the current fight team, which is a 1-based ItemAy index, and returns that
    /// soldier's ID. It expects that slot to be filled.
    /// </summary>
    public static ushort GetLeaderID()
    {
        byte[] dataAy = GManData.mPlayer.TeamDataAy[(int)GManData.mPlayer.FightTeamIDX].DataAy;
        return GManData.mPlayer.ItemAy[(int)(dataAy[0] - 1)].ID;
    }

    /// <summary>
    /// Follows the leader's EquipAy[0] to its piece and returns the piece's ID. It returns 0 when
    /// the leader has no piece equipped.
    /// </summary>
    public static ushort GetLeaderWeaponID()
    {
        byte[] dataAy = GManData.mPlayer.TeamDataAy[(int)GManData.mPlayer.FightTeamIDX].DataAy;
        ushort aWeaponIdx = GManData.mPlayer.ItemAy[(int)(dataAy[0] - 1)].EquipAy[0];
        if (aWeaponIdx == 0)
        {
            return 0;
        }

        return GManData.mPlayer.EItemAy[(int)(aWeaponIdx - 1)].ID;
    }

    /// <summary>
    /// Same lookup as GetLeaderWeaponID for any soldier index; 0 means nothing is equipped.
    /// </summary>
    public static ushort GetWeaponID(int iItemIdx)
    {
        ushort aWeaponIdx = GManData.mPlayer.ItemAy[iItemIdx].EquipAy[0];
        if (aWeaponIdx == 0)
        {
            return 0;
        }

        return GManData.mPlayer.EItemAy[(int)(aWeaponIdx - 1)].ID;
    }

    /// <summary>
    /// Treats iItemIdx as a 1-based EItemAy index, the form stored in EquipAy. Index 0 gives an
    /// empty default piece.
    /// </summary>
    public static TSaveEItem GetItem(int iItemIdx)
    {
        if (iItemIdx == 0)
        {
            return default(TSaveEItem);
        }

        return GManData.mPlayer.EItemAy[iItemIdx - 1];
    }

    /// <summary>
    /// Returns the piece equipped in EquipAy[0] of the given soldier. The soldier is passed by
    /// value, so it need not be in ItemAy.
    /// </summary>
    public static TSaveEItem GetWeapon(TSaveItem iItem)
    {
        ushort aWeaponIdx = iItem.EquipAy[0];
        if (aWeaponIdx == 0)
        {
            return default(TSaveEItem);
        }

        return GManData.mPlayer.EItemAy[(int)(aWeaponIdx - 1)];
    }

    /// <summary>
    /// Adds each count to the material at the same position. The position is passed as a byte, so
    /// entries past 255 would map to wrapped positions.
    /// </summary>
    public static void AddMtarial(byte[] iMtarialAy)
    {
        int aCount = iMtarialAy.Length;
        for (int i = 0; i < aCount; i++)
        {
            GManData.AddMtarial((byte)i, (int)iMtarialAy[i]);
        }
    }

    /// <summary>
    /// Ignores a material index past MtarialAy and caps each material at 255. For example, 250 + 10
    /// stores 255.
    /// </summary>
    public static void AddMtarial(byte iMtarialIdx, int iCount)
    {
        if (GManData.mPlayer.MtarialAy.Length <= (int)iMtarialIdx)
        {
            return;
        }

        if ((int)(GManData.mPlayer.MtarialAy[(int)iMtarialIdx]) + iCount > 255)
        {
            GManData.mPlayer.MtarialAy[(int)iMtarialIdx] = 255;
        }
        else
        {
            GManData.mPlayer.MtarialAy[(int)iMtarialIdx] += (byte)iCount;
        }
    }

    /// <summary>
    /// Subtracts position by position over the shorter of the two arrays. A material that would go
    /// below zero is set to 0 instead; for example, 3 minus 5 stores 0.
    /// </summary>
    public static void DelMtarial(byte[] iMtarialAy)
    {
        int aCount = Mathf.Min(iMtarialAy.Length, GManData.mPlayer.MtarialAy.Length);
        for (int i = 0; i < aCount; i++)
        {
            if (GManData.mPlayer.MtarialAy[i] < iMtarialAy[i])
            {
                GManData.mPlayer.MtarialAy[i] = 0;
            }
            else
            {
                GManData.mPlayer.MtarialAy[i] -= iMtarialAy[i];
            }
        }
    }

    /// <summary>
    /// Caps the UGEAy entry at 255 the same way AddMtarial does, but checks no bounds, so an index
    /// past UGEAy throws.
    /// </summary>
    public static void AddEngeryItem(byte iMtarialIdx, int iCount)
    {
        if ((int)(GManData.mPlayer.UGEAy[(int)iMtarialIdx]) + iCount > 255)
        {
            GManData.mPlayer.UGEAy[(int)iMtarialIdx] = 255;
        }
        else
        {
            GManData.mPlayer.UGEAy[(int)iMtarialIdx] += (byte)iCount;
        }
    }

    /// <summary>
    /// The amount is cast to ushort and added with no cap against MaxEnergy.
    /// </summary>
    public static void AddEnergy(int aCount)
    {
        GManData.mPlayer.Energy += (ushort)aCount;
        if (TMainUIManger.Self != null)
        {
            TMainUIManger.Self.mUI.PlayerDataInit();
        }
    }

    /// <summary>
    /// Maps the lifetime AddDia total to a VIP tier by fixed thresholds. Below 60 is tier 0 and 60
    /// to 499 is tier 1, rising through 500, 1000, 2000, 5000, 10000, 20000, 50000 and 100000. At
    /// 500000 and above the tier is 10. For example, an AddDia of 1200 gives tier 3.
    /// </summary>
    public static void SetVIP()
    {
        uint addDia = GManData.mPlayer.KeepData.AddDia;
        if (addDia < 60u)
        {
            GManData.mPlayer.KeepData.VIP = 0;
        }
        else if (addDia >= 60u && addDia < 500u)
        {
            GManData.mPlayer.KeepData.VIP = 1;
        }
        else if (addDia >= 500u && addDia < 1000u)
        {
            GManData.mPlayer.KeepData.VIP = 2;
        }
        else if (addDia >= 1000u && addDia < 2000u)
        {
            GManData.mPlayer.KeepData.VIP = 3;
        }
        else if (addDia >= 2000u && addDia < 5000u)
        {
            GManData.mPlayer.KeepData.VIP = 4;
        }
        else if (addDia >= 5000u && addDia < 10000u)
        {
            GManData.mPlayer.KeepData.VIP = 5;
        }
        else if (addDia >= 10000u && addDia < 20000u)
        {
            GManData.mPlayer.KeepData.VIP = 6;
        }
        else if (addDia >= 20000u && addDia < 50000u)
        {
            GManData.mPlayer.KeepData.VIP = 7;
        }
        else if (addDia >= 50000u && addDia < 100000u)
        {
            GManData.mPlayer.KeepData.VIP = 8;
        }
        else if (addDia >= 100000u && addDia < 500000u)
        {
            GManData.mPlayer.KeepData.VIP = 9;
        }
        else if (addDia >= 500000u)
        {
            GManData.mPlayer.KeepData.VIP = 10;
        }
    }

    /// <summary>
    /// Removes strangers who are already friends. For each friend, it removes at most the first
    /// stranger with the same ManID, then breaks; the break also avoids reading past the index it
    /// just removed.
    /// </summary>
    public static void CheckStrangerData()
    {
        for (int i = 0; i < GManData.mFriendData.Count; i++)
        {
            for (int j = 0; j < GManData.mStrangerData.Count; j++)
            {
                TFMonsterInfoData stranger = GManData.mStrangerData[j];
                uint strangerManID = stranger.Friend.ManID;
                TFMonsterInfoData friend = GManData.mFriendData[i];
                if (strangerManID == friend.Friend.ManID)
                {
                    GManData.mStrangerData.RemoveAt(j);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Counts how many of bit positions 0 to 7 GMark.Is reports as set. For example, a mark with
    /// three set bits returns 3.
    /// </summary>
    public static int GetStrengthLv(byte iMark)
    {
        int aLv = 0;
        for (int i = 0; i < 8; i++)
        {
            if (GMark.Is(iMark, i))
            {
                aLv++;
            }
        }

        return aLv;
    }

    /// <summary>
    /// The divisions are done in int before the float casts, so attack counts double, heal counts
    /// 10/3 with the remainder dropped, and HP counts once. For example, attack 100, heal 50 and HP
    /// 300 give 200 + 166 + 300 = 666.
    /// </summary>
    public static int GetFightPower(int iAtk, int iHeal, int iHP)
    {
        return (int)((float)(iAtk * 10 / 5) + (float)(iHeal * 10 / 3) + iHP * 10 / 10);
    }

    /// <summary>
    /// Sums HP, heal and attack over every entry with a nonzero ID. Each stat comes from
    /// Puzzle.CalcStats with the monster table row, the entry's level and its Mark. Equipment adds
    /// its AValue by slot: EDataAy[0] adds to attack, [1] to HP and [2] to heal, each only when
    /// that slot's ID is nonzero. The three totals then go through GetFightPower.
    /// </summary>
    public static int GetTeamFightPower(TFMonsterData[] iDataAy)
    {
        int aHP = 0;
        int aHeal = 0;
        int aAtk = 0;
        for (int i = 0; i < iDataAy.Length; i++)
        {
            if (iDataAy[i].ID != 0)
            {
                TFileMonsterDataC tFileMonsterDataC = TFileMonster.Self.mMonster.FindData(iDataAy[i].ID);
                aHP += Puzzle.CalcStats((int)tFileMonsterDataC.HP, (int)tFileMonsterDataC.MHP, tFileMonsterDataC.HPM, (int)iDataAy[i].LV, (int)tFileMonsterDataC.MLV, iDataAy[i].Mark);
                if (iDataAy[i].EDataAy[1].ID != 0)
                {
                    TFileEquipDataC tFileEquipDataC = TEquip.Self.mData.FindData(iDataAy[i].EDataAy[1].ID);
                    aHP += tFileEquipDataC.AValue;
                }

                aHeal += Puzzle.CalcStats((int)tFileMonsterDataC.REB, (int)tFileMonsterDataC.MRE, tFileMonsterDataC.REM, (int)iDataAy[i].LV, (int)tFileMonsterDataC.MLV, iDataAy[i].Mark);
                if (iDataAy[i].EDataAy[2].ID != 0)
                {
                    TFileEquipDataC tFileEquipDataC2 = TEquip.Self.mData.FindData(iDataAy[i].EDataAy[2].ID);
                    aHeal += tFileEquipDataC2.AValue;
                }

                int aSoldierAtk = Puzzle.CalcStats((int)tFileMonsterDataC.ATB, (int)tFileMonsterDataC.MAT, tFileMonsterDataC.ATM, (int)iDataAy[i].LV, (int)tFileMonsterDataC.MLV, iDataAy[i].Mark);
                aAtk += aSoldierAtk;
                if (iDataAy[i].EDataAy[0].ID != 0)
                {
                    TFileEquipDataC tFileEquipDataC3 = TEquip.Self.mData.FindData(iDataAy[i].EDataAy[0].ID);
                    aAtk += tFileEquipDataC3.AValue;
                }
            }
        }

        return GManData.GetFightPower(aAtk, aHeal, aHP);
    }

    /// <summary>
    /// Counts how many thresholds in sFightRangeAy the power meets, stopping at the first one it
    /// misses, and returns the label at that count. So sEvaluateAy needs one more entry than
    /// sFightRangeAy. For example, thresholds {100, 200} and a power of 150 return sEvaluateAy[1].
    /// </summary>
    public static string GetEvaluate(int iFightPower)
    {
        int aEvaluateIdx = 0;
        for (int i = 0; i < CSystem.sFightRangeAy.Length; i++)
        {
            if (iFightPower >= CSystem.sFightRangeAy[i])
            {
                aEvaluateIdx++;
            }
            else
            {
                break;
            }
        }

        return CSystem.sEvaluateAy[aEvaluateIdx];
    }

    /// <summary>
    /// Sets the seen bit for the soldier's collection number, MCN-1. It raises mIsSoldierAyRefresh
    /// only when the bit was not already set, so repeat calls do not trigger a refresh. ID 0 is
    /// ignored.
    /// </summary>
    public static void AddSeeSCollect(int iID)
    {
        if (iID == 0)
        {
            return;
        }

        TFileMonsterDataC tFileMonsterDataC = TFileMonster.Self.mMonster.FindData(iID);
        if (!GManData.IsSeeSCollect(iID))
        {
            GManData.mIsSoldierAyRefresh = true;
        }

        GMark.Is(ref GManData.mSeeSCollectAy, tFileMonsterDataC.MCN - 1, true);
    }

    /// <summary>
    /// Same as AddSeeSCollect for the owned bitmask.
    /// </summary>
    public static void AddHaveSCollect(int iID)
    {
        if (iID == 0)
        {
            return;
        }

        TFileMonsterDataC tFileMonsterDataC = TFileMonster.Self.mMonster.FindData(iID);
        if (!GManData.IsHaveSCollect(iID))
        {
            GManData.mIsSoldierAyRefresh = true;
        }

        GMark.Is(ref GManData.mHaveSCollectAy, tFileMonsterDataC.MCN - 1, true);
    }

    /// <summary>
    /// Reads the seen bit for the soldier's table entry. ID 0 is reported as not seen without a
    /// lookup.
    /// </summary>
    public static bool IsSeeSCollect(int iID)
    {
        if (iID == 0)
        {
            return false;
        }

        TFileMonsterDataC tFileMonsterDataC = TFileMonster.Self.mMonster.FindData(iID);
        return GMark.Is(GManData.mSeeSCollectAy, tFileMonsterDataC.MCN - 1);
    }

    /// <summary>
    /// Counts owned bits at indexes 0 to 304, which covers collection numbers 1 to 305.
    /// </summary>
    public static int SCollectNum()
    {
        int aCount = 0;
        for (int i = 0; i < 305; i++)
        {
            if (GMark.Is(GManData.mHaveSCollectAy, i))
            {
                aCount++;
            }
        }

        return aCount;
    }

    /// <summary>
    /// Reads the owned bit for the soldier's table entry. ID 0 returns false.
    /// </summary>
    public static bool IsHaveSCollect(int iID)
    {
        if (iID == 0)
        {
            return false;
        }

        TFileMonsterDataC tFileMonsterDataC = TFileMonster.Self.mMonster.FindData(iID);
        return GMark.Is(GManData.mHaveSCollectAy, tFileMonsterDataC.MCN - 1);
    }

    /// <summary>
    /// The price rises by 20 for every 30 bought equipment boxes, because /5 then /6 is integer
    /// division by 30. For example, 0 to 29 bought costs 20 and 30 to 59 costs 40.
    /// </summary>
    public static int ELatticeNeedDimand()
    {
        return (int)(((GManData.mPlayer.KeepData.BuyEBoxNum / 5) / 6) + 1) * 20;
    }

    /// <summary>
    /// The price rises by 30 for every 20 bought soldier boxes, because /5 then /4 is division by
    /// 20. For example, 0 to 19 bought costs 30 and 20 to 39 costs 60.
    /// </summary>
    public static int SLatticeNeedDimand()
    {
        return (int)(((GManData.mPlayer.KeepData.BuyBoxNum / 5) / 4) + 1) * 30;
    }

    /// <summary>
    /// Capacity is rebuilt right after the purchase so mMaxEItemNum reflects it at once.
    /// </summary>
    public static void AddKeepDataEBox(ushort iCount)
    {
        GManData.mPlayer.KeepData.BuyEBoxNum += (ushort)iCount;
        GManData.SetMaxEItemNum();
    }

    /// <summary>
    /// Same for soldier boxes through SetMaxItemNum.
    /// </summary>
    public static void AddKeepDataBox(ushort iCount)
    {
        GManData.mPlayer.KeepData.BuyBoxNum += (ushort)iCount;
        GManData.SetMaxItemNum();
    }

    public static void AddBuyEnergerCount(byte iCount)
    {
        GManData.mPlayer.BEC += (byte)iCount;
    }

    /// <summary>
    /// Daily energy-purchase limit by VIP tier: tier 0 gives 1, 1 to 3 give 4, 4 to 5 give 10, 6 to
    /// 7 give 20, and tier 8 and above give 40.
    /// </summary>
    public static byte BuyEnergeLimitCount()
    {
        if (GManData.mPlayer.KeepData.VIP == 0)
        {
            return 1;
        }

        if (GManData.mPlayer.KeepData.VIP > 0 && GManData.mPlayer.KeepData.VIP < 4)
        {
            return 4;
        }

        if (GManData.mPlayer.KeepData.VIP > 3 && GManData.mPlayer.KeepData.VIP < 6)
        {
            return 10;
        }

        if (GManData.mPlayer.KeepData.VIP > 5 && GManData.mPlayer.KeepData.VIP < 8)
        {
            return 20;
        }

        return 40;
    }

    /// <summary>
    /// Price of the next energy purchase from today's count BEC: 0 to 3 cost 40, 4 to 9 cost 80, 10
    /// to 19 cost 120, 20 to 29 cost 160, and 30 or more cost 200.
    /// </summary>
    public static int BuyEnergyNeedDiamond()
    {
        if (GManData.mPlayer.BEC < 4)
        {
            return 40;
        }

        if (GManData.mPlayer.BEC > 3 && GManData.mPlayer.BEC < 10)
        {
            return 80;
        }

        if (GManData.mPlayer.BEC > 9 && GManData.mPlayer.BEC < 20)
        {
            return 120;
        }

        if (GManData.mPlayer.BEC > 19 && GManData.mPlayer.BEC < 30)
        {
            return 160;
        }

        return 200;
    }

    /// <summary>
    /// Checks the tiers in order and returns the first that matches both the use count and the
    /// minimum VIP. For example, a count of 0 costs 10, and a count of 1 costs 20 at VIP 1 or
    /// above. A count that no allowed tier covers returns 0, such as a count of 1 at VIP 0 or a
    /// count of 30 or more.
    /// </summary>
    public static int BuyYYHelpNeedDimond()
    {
        if (GManData.mPlayer.YHSPNum < 1 && GManData.mPlayer.KeepData.VIP >= 0)
        {
            return 10;
        }

        if (GManData.mPlayer.YHSPNum < 2 && GManData.mPlayer.KeepData.VIP >= 1)
        {
            return 20;
        }

        if (GManData.mPlayer.YHSPNum >= 2 && GManData.mPlayer.YHSPNum < 3 && GManData.mPlayer.KeepData.VIP >= 2)
        {
            return 40;
        }

        if (GManData.mPlayer.YHSPNum >= 3 && GManData.mPlayer.YHSPNum < 5 && GManData.mPlayer.KeepData.VIP >= 3)
        {
            return 40;
        }

        if (GManData.mPlayer.YHSPNum >= 5 && GManData.mPlayer.YHSPNum < 10 && GManData.mPlayer.KeepData.VIP >= 4)
        {
            return 80;
        }

        if (GManData.mPlayer.YHSPNum >= 10 && GManData.mPlayer.YHSPNum < 15 && GManData.mPlayer.KeepData.VIP >= 5)
        {
            return 120;
        }

        if (GManData.mPlayer.YHSPNum >= 15 && GManData.mPlayer.YHSPNum < 20 && GManData.mPlayer.KeepData.VIP >= 6)
        {
            return 160;
        }

        if (GManData.mPlayer.YHSPNum >= 20 && GManData.mPlayer.YHSPNum < 25 && GManData.mPlayer.KeepData.VIP >= 7)
        {
            return 200;
        }

        if (GManData.mPlayer.YHSPNum >= 25 && GManData.mPlayer.YHSPNum < 30 && GManData.mPlayer.KeepData.VIP >= 8)
        {
            return 240;
        }

        return 0;
    }

    /// <summary>
    /// The first reset is free. A later reset costs more at each step and needs a minimum VIP; for
    /// example, the second reset (NPNum 1) needs VIP 2 and costs 30. Returns -1 when the count is
    /// past what the player's VIP allows, which callers can treat as not allowed.
    /// </summary>
    public static int PVPResetNeedDimond()
    {
        if (GManData.mPlayer.NPNum == 0)
        {
            return 0;
        }

        if (GManData.mPlayer.NPNum == 1 && GManData.mPlayer.KeepData.VIP >= 2)
        {
            return 30;
        }

        if (GManData.mPlayer.NPNum == 2 && GManData.mPlayer.KeepData.VIP >= 3)
        {
            return 50;
        }

        if (GManData.mPlayer.NPNum == 3 && GManData.mPlayer.KeepData.VIP >= 5)
        {
            return 80;
        }

        if (GManData.mPlayer.NPNum == 4 && GManData.mPlayer.KeepData.VIP >= 6)
        {
            return 120;
        }

        if (GManData.mPlayer.NPNum == 5 && GManData.mPlayer.KeepData.VIP >= 7)
        {
            return 170;
        }

        if (GManData.mPlayer.NPNum == 6 && GManData.mPlayer.KeepData.VIP >= 8)
        {
            return 230;
        }

        return -1;
    }

    /// <summary>
    /// Number of allowed resets by VIP, matching the tiers in PVPResetNeedDimond. For example, VIP
    /// 0 or 1 allows 1 and VIP 5 allows 4. Every VIP value is covered by a branch above the final
    /// return.
    /// </summary>
    public static int PVPResetCount()
    {
        if (GManData.mPlayer.KeepData.VIP < 2)
        {
            return 1;
        }

        if (GManData.mPlayer.KeepData.VIP >= 2 && GManData.mPlayer.KeepData.VIP < 3)
        {
            return 2;
        }

        if (GManData.mPlayer.KeepData.VIP >= 3 && GManData.mPlayer.KeepData.VIP < 5)
        {
            return 3;
        }

        if (GManData.mPlayer.KeepData.VIP >= 5 && GManData.mPlayer.KeepData.VIP < 6)
        {
            return 4;
        }

        if (GManData.mPlayer.KeepData.VIP >= 6 && GManData.mPlayer.KeepData.VIP < 7)
        {
            return 5;
        }

        if (GManData.mPlayer.KeepData.VIP >= 7 && GManData.mPlayer.KeepData.VIP < 8)
        {
            return 6;
        }

        if (GManData.mPlayer.KeepData.VIP >= 8)
        {
            return 7;
        }

        return 0;
    }

    public static void AddYHSPNum()
    {
        GManData.mPlayer.YHSPNum += 1;
    }

    /// <summary>
    /// Clears the daily counters, including energy purchases, PVP resets and help purchases. The
    /// two box marks are set to 255, all bits set, and the challenge count is zeroed.
    /// PushMapTBoxMark must already hold at least two entries.
    /// </summary>
    public static void Reset4ClockData()
    {
        GManData.mPlayer.BEC = 0;
        GManData.mPlayer.NPNum = 0;
        GManData.mPlayer.SPNum = 0;
        GManData.mPlayer.HPNum = 0;
        GManData.mPlayer.YHSPNum = 0;
        GManData.mPlayer.RFCTN = 0;
        GManData.mPlayer.PushMapTBoxMark[0] = 255;
        GManData.mPlayer.PushMapTBoxMark[1] = 255;
        GManData.mChallengeNum = 0;
        GManData.mPlayer.BPVPCHNum = 0;
    }

    public static void Reset12ClockData()
    {
        GManData.mPlayer.DFNum = 0;
    }

    /// <summary>
    /// Turns an ID into a lowercase hex code after subtracting CSystem.sConstCode. For example,
    /// sConstCode + 255 becomes "ff". The cast to long keeps the unsigned value positive in the
    /// conversion.
    /// </summary>
    public static string IDtoEntertainCode(uint iMainID)
    {
        iMainID -= CSystem.sConstCode;
        return Convert.ToString((long)iMainID, 16);
    }

    /// <summary>
    /// Reverses IDtoEntertainCode: it parses the code as hex and adds CSystem.sConstCode back, so
    /// "ff" gives sConstCode + 255. Text that is not valid hex, or too long for Convert.ToInt32,
    /// returns 0 from the catch. ToLower runs before the try, so a null code throws.
    /// </summary>
    public static uint EntertainCodetoID(string iCode)
    {
        iCode = iCode.ToLower();
        int aID;
        try
        {
            aID = Convert.ToInt32(iCode, 16);
        }
        catch
        {
            return 0u;
        }

        aID += (int)CSystem.sConstCode;
        return (uint)aID;
    }

    /// <summary>
    /// Rounds the remaining cooldown up to whole minutes, one diamond per minute. For example, 61
    /// seconds gives 1 minute plus 1 second, which rounds to 2; 120 seconds gives 2. A fraction
    /// under one second is not rounded up, because the remainder is truncated to int.
    /// </summary>
    public static int GetPVPCDNeedDiamond()
    {
        int aMinutes = (int)(TPVPTime.mCDSecond / 60f);
        int aSeconds = (int)(TPVPTime.mCDSecond % 60f);
        if (aSeconds > 0)
        {
            aMinutes++;
        }

        return aMinutes;
    }

    public static int GetBuyPVPChallengeNumDia()
    {
        return 30;
    }

    /// <summary>
    /// Converts the player's cooldown minutes to seconds for the puzzle constants. For example, 5
    /// becomes 300.
    /// </summary>
    public static void SetVipClearStageCD()
    {
        PuzzleConst.ClearStageSec = (int)GManData.mPlayer.VipClearStageCD * 60;
    }
}
