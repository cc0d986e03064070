/*
 * Builds and loads the enemy rounds of a puzzle battle. In standalone mode it uses the `mStage`
 * rows that `StageInit` fills from the built-in NPC tables; otherwise it reads the server's war
 * data in `GMsgWar`. `mRound` is the shared cursor: `IsFinish` advances it, and each load
 * coroutine places the current round's enemies into the matching `Puzzle.Self.mEnemy` slots,
 * builds a boss on the last round and sets the camera view. `mStageLen` gives the round count that
 * all of these compare against. `LoadStage` finishes by moving `Puzzle` into its `RoundInit`
 * state.
 */
using System.Collections;
using UnityEngine;

public class PuzzleStage : MonoBehaviour
{
    /// <summary>
    /// Singleton handle, assigned in `Awake`.
    /// </summary>
    public static PuzzleStage Self;

    /// <summary>
    /// Zero-based index of the current round, compared against `mStageLen - 1` to spot the final
    /// round.
    /// </summary>
    public int mRound;
    /// <summary>
    /// Standalone stage data: one row per round and one entry per enemy slot, filled by
    /// `StageInit`.
    /// </summary>
    public TMsgIntoOKData mStage;
    /// <summary>
    /// Recomputed as the OR of `IsBigNpcPos` over the current round's enemies.
    /// </summary>
    public bool mBigPosition;
    public int mPvPFmt;
    public byte mPvPFmtLv;
    /// <summary>
    /// Standalone NPC tables: each inner array is one round, and each value is the NPC ID for that
    /// enemy slot. `StageInit` picks a table by war ID.
    /// </summary>
    public int[][] cStageNpcID = new int[][]
    {
        new int[]{120},
        new int[]{20302, 20302},
        new int[]{20022},
    };
    public int[][] cStageNpcID2 = new int[][]
    {
        new int[]{20301, 20301},
        new int[]{20508, 20301},
        new int[]{20026, 20010},
    };
    public int[][] cStageNpcID3 = new int[][]
    {
        new int[]{20301, 20301},
        new int[]{20513},
        new int[]{20509, 20513},
        new int[]{20031, 20625},
    };
    public int[][] cStageNpcID4 = new int[][]
    {
        new int[]{20303, 20303},
        new int[]{20304, 20304},
        new int[]{20015, 20019},
    };
    public int[][] cStageNpcID5 = new int[][]
    {
        new int[]{20201, 20574, 20201},
        new int[]{20505, 20605},
        new int[]{20035, 20039},
        new int[]{20008},
    };
    public int[][] cStageNpcID6 = new int[][]
    {
        new int[]{20102, 20572, 20102},
        new int[]{20572, 20517},
        new int[]{20501, 20621},
        new int[]{20631},
        new int[]{20004},
    };

    /// <summary>
    /// Round count. In standalone mode it is the number of rows in `mStage`; otherwise it is taken
    /// from the active war data for the current mode.
    /// </summary>
    public int mStageLen
    {
        get
        {
            if (CSystem.sStandaloneFlag)
                return mStage.DataAy.GetLength(0);
            switch (MMapChanSys.Self.mMode)
            {
                // Counts leading rounds that hold at least one nonzero ID and stops at the first
                // all-zero round. For rounds {5,0}, {0,0}, {7} the count is 1.
                case ePuzzleMode.PvE:
                    int i;
                    for (i = 0; i < GMsgWar.mData.DataAy.Length; i++)
                    {
                        bool b = false;
                        for (int j = 0; j < GMsgWar.mData.DataAy[i].DataAy.Length; j++)
                        {
                            if (GMsgWar.mData.DataAy[i].DataAy[j].ID != 0)
                            {
                                b = true;
                                break;
                            }
                        }
                        if (!b)
                            break;
                    }
                    return i;
                case ePuzzleMode.SiegePvE:
                    {
                    for (i = 0; i < GMsgWar.mSiegeWarData.DataAy.Length; i++)
                    {
                        bool b = false;
                        for (int j = 0; j < GMsgWar.mSiegeWarData.DataAy[i].DataAy.Length; j++)
                        {
                            if (GMsgWar.mSiegeWarData.DataAy[i].DataAy[j].ID != 0)
                            {
                                b = true;
                                break;
                            }
                        }
                        if (!b)
                            break;
                    }
                    return i;
                    }
            }
            // Modes other than `PvE` and `SiegePvE` report zero rounds.
            return 0;
        }
    }

    void Awake()
    {
        Self = this;
        gameObject.name = GetType().ToString();
        // Parents this object under `Puzzle`, so `Puzzle.Self` must already exist when this
        // component wakes.
        transform.parent = Puzzle.Self.gameObject.transform;
        mStage = new TMsgIntoOKData();
    }

    public void StageInit()
    {
        // Restarts at the first round and puts the camera back at the room's original position.
        mRound = 0;

        Puzzle.Self.m3DCamera.transform.position = Puzzle.Self.mRoomOrigPos;

        Debug.Log(TFileWar.sNowWarID + "stage");
        int[][] tNpcID;
        // War IDs without a table of their own fall back to the first table.
        switch (TFileWar.sNowWarID)
        {
            case 101: tNpcID = cStageNpcID; break;
            case 102: tNpcID = cStageNpcID2; break;
            case 103: tNpcID = cStageNpcID3; break;
            case 201: tNpcID = cStageNpcID4; break;
            case 202: tNpcID = cStageNpcID5; break;
            case 203: tNpcID = cStageNpcID6; break;
            default: tNpcID = cStageNpcID; break;
        }
        mStage.DataAy = new TMsgIntoPackData[tNpcID.Length][];
        for (int i = 0; i < tNpcID.Length; i++)
        {
            mStage.DataAy[i] = new TMsgIntoPackData[tNpcID[i].Length];
            for (int j = 0; j < tNpcID[i].Length; j++)
            {
                // Each enemy slot's ID comes from the table, so a row's length sets how many
                // enemies that round has.
                mStage.DataAy[i][j].ID = (ushort)tNpcID[i][j];
            }
            // Marks one random slot with drop type 2, then marks another random slot with drop
            // type 1 and an equipment ID from 1000 to 1999. If both picks land on the same slot,
            // type 1 overwrites type 2. For a row of 2, each pick is slot 0 or 1.
            mStage.DataAy[i][Random.Range(0, tNpcID[i].Length)].Drop = 2;
            int index = Random.Range(0, tNpcID[i].Length);
            mStage.DataAy[i][index].Drop = 1;  // DID装备
            mStage.DataAy[i][index].DID = Random.Range(1000, 2000);
        }
    }

	/// <summary>
	/// Advances the round unless the last one is done. With `mStageLen` 3, calls at rounds 0 and 1
	/// return false and step to 1 and 2; the call at round 2 returns true.
	/// </summary>
	public bool IsFinish()
	{
		if (mRound >= mStageLen - 1)
			return true;
		mRound ++;
		return false;
	}

	/// <summary>
	/// The state changes to `RoundInit` only after the chosen load coroutine has finished.
	/// </summary>
	public IEnumerator LoadStage()
	{
		if (CSystem.sStandaloneFlag)
		{
			yield return StartCoroutine(LoadStageWhenDisConnect());
		}
		else
		{
			yield return StartCoroutine(LoadStageWhenConnect());
		}
		Puzzle.Self.mState = Puzzle.eState.RoundInit;
	}

    /// <summary>
    /// Preloads every round's models ahead of time. The enemy slot index equals the array index
    /// `j`, so empty slots are skipped without shifting later enemies.
    /// </summary>
    public IEnumerator PreLoadStageWhenConnect()
    {
        int aLen = mStageLen;
        for (int i = 0; i < aLen; i++)
        {
            // When mark bit 0 is clear, a round lists single monsters directly. When it is set,
            // its first ID names a monster group whose members fill the slots.
            if (!GMark.Is(GMsgWar.mData.DataAy[i].MK, 0))
            {
                for (int j = 0; j < GMsgWar.mData.DataAy[i].DataAy.Length; j++)
                {
                    if (GMsgWar.mData.DataAy[i].DataAy[j].ID != 0)
                    {
                        TFileMMonDataC aMonData = TFileMMos.Self.mMMon.FindData(GMsgWar.mData.DataAy[i].DataAy[j].ID);
                        yield return StartCoroutine(Puzzle.Self.mEnemy[j].PreLoadNpcID(aMonData));
                    }
                }
            }
            else
            {
                TFileDMMonsterDataC aDMMonData = TFileDMMon.Self.mDMMon.FindData(GMsgWar.mData.DataAy[i].DataAy[0].ID);
                for (int j = 0; j < aDMMonData.MDataAy.Length; j++)
                {
                    if (aDMMonData.MDataAy[j].MID != 0)
                    {
                        yield return StartCoroutine(Puzzle.Self.mEnemy[j].PreLoadNpcID(aDMMonData.MDataAy[j]));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts all enemies before loading any of them, because the camera field-of-view step needs
    /// the final `mEnemyNum`.
    /// </summary>
    IEnumerator LoadStageWhenConnect()
	{
		Puzzle.Self.mEnemyNum = 0;
		mBigPosition = false;
		if (!GMark.Is(GMsgWar.mData.DataAy[mRound].MK, 0))
		{
            ushort aPower = 0;
            // War IDs from 30000 up read their power from the `TFileYYWar` table; lower IDs read
            // it from `TFileWar`.
            if (TFileWar.sNowWarID >= 30000)
            {
                TFileYYWarDataC aWarData = TFileYYWar.Self.mWar.FindData(TFileWar.sNowWarID);
                aPower = aWarData.Power;
            }
            else
            {
                TFileWarDataC aWarData = TFileWar.Self.mWar.FindData(TFileWar.sNowWarID);
                aPower = aWarData.Power;
            }
			for (int j = 0; j < GMsgWar.mData.DataAy[mRound].DataAy.Length; j++)
			{
				if (GMsgWar.mData.DataAy[mRound].DataAy[j].ID != 0)
				{
					Puzzle.Self.mEnemyNum++;
					TFileMMonDataC aMonData = TFileMMos.Self.mMMon.FindData(GMsgWar.mData.DataAy[mRound].DataAy[j].ID);
                    mBigPosition |= IsBigNpcPos(aMonData.MID);
				}
			}
			for (int j = 0; j < GMsgWar.mData.DataAy[mRound].DataAy.Length; j++)
			{
				if (GMsgWar.mData.DataAy[mRound].DataAy[j].ID != 0)
				{
					TFileMMonDataC aMonData = TFileMMos.Self.mMMon.FindData(GMsgWar.mData.DataAy[mRound].DataAy[j].ID);
					yield return StartCoroutine(Puzzle.Self.mEnemy[j].SetNPCID(aMonData, aPower));
					GManData.AddSeeSCollect(aMonData.MID);
				}
			}
 			// The mob view is chosen by enemy count through `MobFov[mEnemyNum - 1]`, so one enemy
 			// uses its first entry.
 			yield return StartCoroutine(Puzzle.Self.Set3DCameraFovFtoS(PuzzleConst.WarCameraControl[(int)PuzzleConst.MobFov[Puzzle.Self.mEnemyNum - 1]].fov, Puzzle.Self.mModFovTime));
		}
		else
		{
			TFileDMMonsterDataC aDMMonData = TFileDMMon.Self.mDMMon.FindData(GMsgWar.mData.DataAy[mRound].DataAy[0].ID);
			for (int j = 0; j < aDMMonData.MDataAy.Length; j++)
			{
				if (aDMMonData.MDataAy[j].MID != 0)
				{
					Puzzle.Self.mEnemyNum++;
					mBigPosition |= IsBigNpcPos(aDMMonData.MDataAy[j].MID);
				}
			}
			for (int j = 0; j < aDMMonData.MDataAy.Length; j++)
			{
				if (aDMMonData.MDataAy[j].MID != 0)
				{
                    yield return StartCoroutine(Puzzle.Self.mEnemy[j].SetNPCID(aDMMonData.MDataAy[j]));
                    GManData.AddSeeSCollect(aDMMonData.MDataAy[j].MID);
                    // Only on the final round is each loaded group member also built as a boss.
                    if (mRound == mStageLen - 1)
						yield return StartCoroutine(Puzzle.Self.mEnemy[j].BuildNpcBoss());
				}
			}
            // For war IDs from 30000 up, view entry 0 is used.
            byte aFov = 0;
            if (TFileWar.sNowWarID < 30000)
            {
                TFileWarDataC aData = TFileWar.Self.mWar.FindData(TFileWar.sNowWarID);
                aFov = aData.Fov;
            }
			yield return StartCoroutine(Puzzle.Self.Set3DCameraFovFtoS(PuzzleConst.WarCameraControl[aFov].fov, Puzzle.Self.mBossFovTime));
		}
    }
    
    // 攻防视口控制
    public float GetWalkForward()
    {
        // Rounds before the last step forward by the enemy-count view. The final round uses the
        // view set in the war table, matching the boss view chosen in `LoadStageWhenConnect`.
        if (mRound != (mStageLen - 1))
            return PuzzleConst.WarCameraControl[(int)PuzzleConst.MobFov[Puzzle.Self.mEnemyNum - 1]].WalkForward;
        // 根据war表决定是否BOSS指定视角
        byte aFov = 0;
        if (TFileWar.sNowWarID >= 30000)
            aFov = TFileYYWar.Self.mWar.FindData(TFileWar.sNowWarID).Fov;
        else
            aFov = TFileWar.Self.mWar.FindData(TFileWar.sNowWarID).Fov;
        return PuzzleConst.WarCameraControl[aFov].WalkForward;
    }

	IEnumerator LoadStageWhenDisConnect()
	{
		// In standalone mode every slot in the row is filled, so the enemy count is the row
		// length.
		Puzzle.Self.mEnemyNum = mStage.DataAy[mRound].Length;

        mBigPosition = false;
		for (int i = 0; i < mStage.DataAy[mRound].Length; i++)
		{
			TSaveItem aItem = new TSaveItem(true);

			aItem.ID = mStage.DataAy[mRound][i].ID;
			aItem.Lv = 1;
            mBigPosition |= IsBigNpcPos(aItem.ID);
            yield return StartCoroutine(Puzzle.Self.mEnemy[i].SetNPCID(aItem));
            GManData.AddSeeSCollect(aItem.ID);
		}
		// On the last row, every enemy in it is built as a boss.
		if (mRound == mStage.DataAy.GetLength(0) - 1)
		{
			for (int i = 0; i < mStage.DataAy[mRound].Length; i++)
				yield return StartCoroutine(Puzzle.Self.mEnemy[i].BuildNpcBoss());
		}
	}

    public void LoadPvPStage()
    {
        if (CSystem.sStandaloneFlag)
            LoadPvPStageWhenDisConnect();
        else
            StartCoroutine(LoadPvPStageWhenConnent());
    }

    IEnumerator LoadPvPStageWhenConnent()
    {
        // Passing the last round ends the siege run instead of loading.
        if (mRound == mStageLen)
        {
            Puzzle.Self.mSiegePvEState = Puzzle.eSiegePvEState.Quit;
            yield break;
        }
        int i;
        Puzzle.Self.mEnemyNum = 0;
        // The round's first ID selects a push-map monster group; zero `MID` slots are empty.
        TFileDMPushMapMonsterC aPushData = TPushMapMonster.Self.mData.FindData(GMsgWar.mSiegeWarData.DataAy[mRound].DataAy[0].ID);
        for (i = 0; i < aPushData.MDataAy.Length; i++)
        {
            if (aPushData.MDataAy[i].MID != 0)
            {
                Puzzle.Self.mEnemyNum++;
                mBigPosition |= IsBigNpcPos(aPushData.MDataAy[i].MID);
            }
        }
        if (Puzzle.Self.mEnemyNum != 0)
        {
            // Picks the middle enemy as leader: floor(n/2 + 0.5) - 1. For n = 3 this gives 1, for
            // n = 4 it gives 1, and for n = 1 it gives 0.
            Puzzle.Self.mPvPEnemyLeaderIdx = Mathf.FloorToInt(Puzzle.Self.mEnemyNum / 2.0f + 0.5f);
            if (Puzzle.Self.mPvPEnemyLeaderIdx > 0)
                Puzzle.Self.mPvPEnemyLeaderIdx--;
        }
        for (i = 0; i < aPushData.MDataAy.Length; i++)
        {
            if (aPushData.MDataAy[i].MID != 0)
            {
                yield return StartCoroutine(Puzzle.Self.mEnemy[i].SetNPCID(aPushData.MDataAy[i]));
                GManData.AddSeeSCollect(aPushData.MDataAy[i].MID);
                if (mRound == mStageLen - 1)
                    yield return StartCoroutine(Puzzle.Self.mEnemy[i].BuildNpcBoss());
            }
        }
        if (Puzzle.Self.mEnemyNum != 0)
        {
            // The PvP view is chosen by enemy count, and only when at least one enemy exists.
            yield return StartCoroutine(Puzzle.Self.Set3DCameraFovFtoS(PuzzleConst.PvPFov[Puzzle.Self.mEnemyNum - 1], PuzzleConst.PvPFovTime));
        }
    }

    void LoadPvPStageWhenDisConnect()
    {
        // Wraps the round back to the first PvP lineup once the built-in list is exhausted.
        if (mRound >= PuzzleConst.PvPNpcAy.Length)
            mRound = 0;
        Puzzle.Self.mEnemyNum = 5;
        Puzzle.Self.mEnemyNum = PuzzleConst.PvPNpcAy[mRound].Length;

        for (int i = 0; i < PuzzleConst.PvPNpcAy[mRound].Length; i++)
        {
            TSaveItem aItem = new TSaveItem(true);

            aItem.ID = (ushort)PuzzleConst.PvPNpcAy[mRound][i];
            aItem.Lv = 1;
            // The loads are started but not awaited, so this method returns before the models are
            // ready.
            StartCoroutine(Puzzle.Self.mEnemy[i].SetNPCID(aItem));
            GManData.AddSeeSCollect(aItem.ID);
        }
        if (mRound >= PuzzleConst.PvPNpcAy.Length)
            mRound = 0;
    }

    /// <summary>
    /// Recounts the current siege round's enemies and picks the same middle leader as
    /// `LoadPvPStageWhenConnent`. It stores the formation ID and level found at that position in
    /// `MDataAy`.
    /// </summary>
    public string GetSiegePvERoom()
    {
        int i;
        TFileDMPushMapMonsterC aPushData = TPushMapMonster.Self.mData.FindData(GMsgWar.mSiegeWarData.DataAy[mRound].DataAy[0].ID);
        Puzzle.Self.mEnemyNum = 0;
        for (i = 0; i < aPushData.MDataAy.Length; i++)
        {
            if (aPushData.MDataAy[i].MID != 0)
            {
                Puzzle.Self.mEnemyNum++;
            }
        }
        Puzzle.Self.mPvPEnemyLeaderIdx = 0;
        if (Puzzle.Self.mEnemyNum != 0)
        {
            Puzzle.Self.mPvPEnemyLeaderIdx = Mathf.FloorToInt(Puzzle.Self.mEnemyNum / 2.0f + 0.5f);
            if (Puzzle.Self.mPvPEnemyLeaderIdx > 0)
                Puzzle.Self.mPvPEnemyLeaderIdx--;
        }
        mPvPFmt = aPushData.MDataAy[Puzzle.Self.mPvPEnemyLeaderIdx].FMT;
        mPvPFmtLv = aPushData.MDataAy[Puzzle.Self.mPvPEnemyLeaderIdx].FLV;
        // Returns the `BDT` field of the monster record whose ID is `FMTConst` plus the leader's
        // formation value.
        return TFileMonster.Self.mMonster.FindData(PuzzleConst.FMTConst + aPushData.MDataAy[Puzzle.Self.mPvPEnemyLeaderIdx].FMT).BDT;
    }

    private bool IsBigNpcPos(int iNpcID)
    {
        return true;
    }
}
