/*
 * Drives PvP battles through a per-frame state machine on the shared Puzzle instance. LoadHum
 * fills pets and enemies from GMsgWar's teams. GetPvPRoom counts enemies, picks the leader and
 * returns the stage data. Update calls Puzzle routines for each mPvPState, loops player turn,
 * enemy turn and pool refill, and finishes in Quit or Complete by logging and returning to the
 * lobby. SkipPvPFight moves straight to Complete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PuzzlePvP
{
    /// <summary>
    /// Countdown in seconds before the skip button appears. Update shows the button when it falls
    /// from above 0 to 0 or less.
    /// </summary>
    float mSkipWaitVisibleSec = 0;

    /// <summary>
    /// Cached at construction, so this object must be created after Puzzle.Self is set.
    /// </summary>
    Puzzle mPuzzle;
    public PuzzlePvP()
    {
        mPuzzle = Puzzle.Self;
    }

    /// <summary>
    /// Loads team members one at a time, waiting for each SetNPCID to finish. Pets and enemies must
    /// be the PvP subclasses, and each team array must be at least as long as its slots.
    /// </summary>
    public IEnumerator LoadHum()
    {
        if (GMsgWar.mPlayerTeam != null)
        {
            for (int i = 0; i < mPuzzle.mPetBtn.Length; ++i)
            {
                // Pet slot i takes entry i of the player team.
                yield return mPuzzle.StartCoroutine(((PuzzlePvPPet)mPuzzle.mPetBtn[i]).SetNPCID(GMsgWar.mPlayerTeam[i]));
            }
        }

        if (GMsgWar.mEnemyTeam != null)
        {

            for (int i = 0; i < mPuzzle.mEnemy.Length; ++i)
            {
                // Enemy slot i takes entry i of the enemy team.
                yield return mPuzzle.StartCoroutine(((PuzzlePvPEnemy)mPuzzle.mEnemy[i]).SetNPCID(GMsgWar.mEnemyTeam[i]));
            }
        }
    }

    /// <summary>
    /// Sets mEnemyNum and the enemy leader index, stores the leader's FMT for the stage and returns
    /// the BDT string of the matching FMT record.
    /// </summary>
    public string GetPvPRoom()
    {
        // Counts only entries with a nonzero ID, so empty slots do not count.
        mPuzzle.mEnemyNum = 0;
        for (int i = 0; i < GMsgWar.mEnemyTeam.Length; ++i)
        {
            if (GMsgWar.mEnemyTeam[i].ID != 0)
            {
                mPuzzle.mEnemyNum++;
            }
        }

        mPuzzle.mPvPEnemyLeaderIdx = 0;
        // Outside SiegePvE, or with no enemies, the leader stays at index 0.
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE && mPuzzle.mEnemyNum != 0)
        {
            // Picks the middle enemy. Five enemies give floor(3.0) - 1 = 2, four give floor(2.5) -
            // 1 = 1, and one gives 0.
            mPuzzle.mPvPEnemyLeaderIdx = Mathf.FloorToInt(mPuzzle.mEnemyNum / 2.0f + 0.5f);
            if (mPuzzle.mPvPEnemyLeaderIdx > 0)
            {
                mPuzzle.mPvPEnemyLeaderIdx--;
            }
        }

        // The leader's monster record supplies the stage format.
        TFileMonsterDataC aMonsterData = TFileMonster.Self.mMonster.FindData(GMsgWar.mEnemyTeam[mPuzzle.mPvPEnemyLeaderIdx].ID);
        PuzzleStage.Self.mPvPFmt = aMonsterData.FMT;
        // The format record lives at FMTConst + FMT in the same monster table.
        return (string)TFileMonster.Self.mMonster.FindData(PuzzleConst.FMTConst + aMonsterData.FMT).BDT;
    }

    /// <summary>
    /// Runs once per frame and is ignored outside PvP mode. Each case acts on the current
    /// mPvPState.
    /// </summary>
    public void Update()
    {
        if (MMapChanSys.Self.mMode != ePuzzleMode.PvP)
        {
            return;
        }

        // Cases such as StageInit, BtnSkill and UpSkill only start work and do not change
        // mPvPState here.
        switch (mPuzzle.mPvPState)
        {
            // Fight speed is zeroed while the stage sets up, and the skip button is shown right
            // away.
            case Puzzle.ePvPState.StageInit:
                Puzzle.Self.SetFightSpeed(0);
                mPuzzle.StartCoroutine(mPuzzle.PvPStageInit());
                mSkipWaitVisibleSec = 0.0f;
                Puzzle.Self.mBtn_Skip.gameObject.SetActive(true);
                break;
            // Resets both sides for the round, starts the PvP opening and moves to Prepare in the
            // same frame, so this case runs only once.
            case Puzzle.ePvPState.RoundInit:
                
                mPuzzle.PvPUpRoundInit();
                mPuzzle.PvPBtnRoundInit();
                mPuzzle.StartCoroutine(mPuzzle.DoStartPvP());
                
                mPuzzle.mPvPState = Puzzle.ePvPState.Prepare;
                Puzzle.Self.SetFightSpeed(Puzzle.Self.mAllFightSpeed.PvPFightSpeedIdx);
                // In debug PvP test runs with a valid rank range, speed 4 overrides the configured
                // PvP speed.
                if (DefineCenter.sDebugMode
                    && DefineCenter.sIsPvPTest
                    && 0 != MMainUI.mPvPTestRankBegin
                    && 0 != MMainUI.mPvPTestRankEnd
                    && 0 != MMainUI.mPvPTestRankNow
                    && MMainUI.mPvPTestRankBegin != MMainUI.mPvPTestRankEnd)
                {
                    Puzzle.Self.SetFightSpeed(4);
                }
                break;
            // The player's turn. It logs team HP, has each enemy call DoDef, then starts BtnSkill.
            case Puzzle.ePvPState.BtnSkill:
                mPuzzle.FileTeamHpLog();
                foreach (PuzzleEnemy aEnemy in mPuzzle.mEnemy)
                {
                    ((PuzzlePvPEnemy)aEnemy).DoDef();
                }
                mPuzzle.StartCoroutine(mPuzzle.BtnSkill());
                break;
            // Resolves the player side, with true meaning the Btn side, and sets BtnDisPei before
            // starting the dispel coroutine.
            case Puzzle.ePvPState.BtnDetermine:
                mPuzzle.PvPBtnRoundInit();
                mPuzzle.DeterminePvP(true);
                mPuzzle.mPvPState = Puzzle.ePvPState.BtnDisPei;
                mPuzzle.StartCoroutine(mPuzzle.PvPDispei(true));
                break;
            // Drops elements and adds new player-side ones.
            case Puzzle.ePvPState.BtnDown:
                mPuzzle.PvPDownElement();
                mPuzzle.AddPvPBtnEle();
                mPuzzle.StartCoroutine(mPuzzle.DoPvPDownElement(true));
                break;
            // Ends in victory if every enemy is dead. Otherwise it hands over to the enemy turn.
            case Puzzle.ePvPState.BtnAllKill:
                if (mPuzzle.IsEnemyAllKill())
                {
                    mPuzzle.StartCoroutine(mPuzzle.DoPvPShowVictory());
                }
                else
                {
                    mPuzzle.mPvPState = Puzzle.ePvPState.UpSkill;
                }
                break;
            // The enemy turn. Each enemy calls DoReady before UpSkill starts.
            case Puzzle.ePvPState.UpSkill:
                foreach (PuzzleEnemy aEnemy in mPuzzle.mEnemy)
                {
                    ((PuzzlePvPEnemy)aEnemy).DoReady();
                }
                mPuzzle.StartCoroutine(mPuzzle.UpSkill());
                break;
            // Mirror of BtnDetermine for the enemy side, passing false.
            case Puzzle.ePvPState.UpDetermine:
                mPuzzle.PvPUpRoundInit();
                mPuzzle.DeterminePvP(false);
                mPuzzle.mPvPState = Puzzle.ePvPState.UpDisPei;
                mPuzzle.StartCoroutine(mPuzzle.PvPDispei(false));
                break;
            case Puzzle.ePvPState.UpDown:
                mPuzzle.PvPDownElement();
                mPuzzle.AddPvPUpEle();
                mPuzzle.StartCoroutine(mPuzzle.DoPvPDownElement(false));
                break;
            // Ends in defeat if every pet is dead.
            case Puzzle.ePvPState.UpAllKill:
                if (mPuzzle.IsPetAllKill())
                {
                    mPuzzle.StartCoroutine(mPuzzle.DoPvPShowDead());
                }
                else
                {
                    mPuzzle.mPvPState = Puzzle.ePvPState.IsAllEleEpy;
                }
                break;
            // Refills the pool when it is empty. Otherwise it goes back to BtnSkill, which closes
            // the turn loop.
            case Puzzle.ePvPState.IsAllEleEpy:
                if (mPuzzle.IsAllEleEmpty())
                {
                    mPuzzle.StartCoroutine(mPuzzle.PvPPoolInit());
                }
                else
                {
                    mPuzzle.mPvPState = Puzzle.ePvPState.BtnSkill;
                }
                break;
            // Reports the loss, writes the HP log and the random seed log, then leaves for the
            // lobby. Setting none stops this case from running again.
            case Puzzle.ePvPState.Quit:
                Debug.Log("Server Result:" + GMsgWar.mPvPResult);
                Debug.Log("Client Result:fail");
                AddPvPTestCLog();
                mPuzzle.FileTeamHpLog();
                Puzzle.AddFileLog(GRandSeed.mStrList.ToArray());
                MGameSys.DoStartCoroutine(MMapChanSys.Self.ToLobby());
                mPuzzle.mPvPState = Puzzle.ePvPState.none;
                break;
            // Same as Quit, but it reports success. It is also reached through SkipPvPFight.
            case Puzzle.ePvPState.Complete:
                mPuzzle.FileTeamHpLog();
                Puzzle.AddFileLog(GRandSeed.mStrList.ToArray());
                Debug.Log("Server Result:" + GMsgWar.mPvPResult);
                Debug.Log("Client Result:Success");
                AddPvPTestCLog();
                MGameSys.DoStartCoroutine(MMapChanSys.Self.ToLobby());
                mPuzzle.mPvPState = Puzzle.ePvPState.none;
                break;
        }

        // This timer only counts down after something sets it above 0.
        if (mSkipWaitVisibleSec > 0.0f)
        {
            mSkipWaitVisibleSec -= Time.deltaTime;
            if (mSkipWaitVisibleSec <= 0.0f)
            {
                Puzzle.Self.mBtn_Skip.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Records a win or loss for the current rank during debug PvP test runs, then steps the rank
    /// down by one.
    /// </summary>
    static void AddPvPTestCLog()
    {
        if (false == DefineCenter.sDebugMode)
        {
            return;
        }

        if (false == DefineCenter.sIsPvPTest)
        {
            return;
        }

        int aHp = 0;
        // The result comes from the total HP of occupied pet slots, which are those with a nonzero
        // mNpcID.
        for (int aPetIdx = 0; aPetIdx < PuzzleConst.MaxPet; aPetIdx++)
        {
            if (((PuzzlePvPPet)Puzzle.Self.mPetBtn[aPetIdx]).mNpcID != 0)
            {
                aHp += ((PuzzlePvPPet)Puzzle.Self.mPetBtn[aPetIdx]).mHp;
            }
        }

        List<string> aCLogList = new List<string>();
        // Any HP left counts as a win. Example: rank 50 logs "50Win".
        if (0 != aHp)
        {
	        aCLogList.Add(MMainUI.mPvPTestRankNow.ToString() + "Win");
	        MMainUI.AddPvPTestCLog(aCLogList.ToArray());
	        // If the result differs from mPvPTestWin, the rank jumps to mPvPTestRankEnd before the
	        // decrement.
	        if (false == MMainUI.mPvPTestWin)
	        {
	            MMainUI.mPvPTestRankNow = MMainUI.mPvPTestRankEnd;
	        }
        }
        else
        {
            aCLogList.Add(MMainUI.mPvPTestRankNow.ToString() + "Lose");
            MMainUI.AddPvPTestCLog(aCLogList.ToArray());
            if (MMainUI.mPvPTestWin)
            {
                MMainUI.mPvPTestRankNow = MMainUI.mPvPTestRankEnd;
            }
        }
        // Example: a win at 50 with mPvPTestWin true leaves 49. A loss in that setup leaves
        // RankEnd - 1.
        MMainUI.mPvPTestRankNow--;
    }

    /// <summary>
    /// Skips ahead to the finish. Update then logs the result and returns to the lobby on its next
    /// call.
    /// </summary>
    public void SkipPvPFight()
    {
        if (null == this)
        {
            return;
        }
        if (MMapChanSys.Self.mMode != ePuzzleMode.PvP)
        {
            return;
        }
        // Depends on enum order. States at or before StageInit, such as none, are left alone.
        if (mPuzzle.mPvPState <= Puzzle.ePvPState.StageInit)
        {
            return;
        }

        // Update handles Complete the next time it runs.
        mPuzzle.mPvPState = Puzzle.ePvPState.Complete;
    }
}
