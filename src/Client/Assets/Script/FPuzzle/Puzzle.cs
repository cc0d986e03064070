/*
 * Runs the turn phases of the PvP and SiegePvE battle modes: enemy attacks, hero and monster
 * skills, heal distribution, floor changes with a room swap, help-pet substitution, store revive,
 * and the defeat and victory endings. Most coroutines first set mSiegePvEState or mPvPState,
 * chosen by MMapChanSys.Self.mMode, to a busy value and set the next phase when they finish, so
 * whatever polls those fields moves the battle on. Before changing phase they wait on per-unit
 * flags such as mIsPlaying, mUpdateBlooding, mShock and the pet move queue. DoStartPvP wires each
 * side's enemy and friend arrays, loads the two leader avatars, then starts PvPPoolInit.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Puzzle : MonoBehaviour
{
    #region Puzzle 每次觸發
    /// <summary>敵方攻擊</summary>
    public IEnumerator DoPvPUpAtk()
    {
        // In any mode other than SiegePvE or PvP the coroutine only logs and ends, leaving both
        // state fields unchanged.
        switch (MMapChanSys.Self.mMode)
        {
            case ePuzzleMode.SiegePvE: mSiegePvEState = eSiegePvEState.UpAtk; break;
            case ePuzzleMode.PvP: mPvPState = ePvPState.UpAtk; break;
            default:
                Debug.Log("DoPvPUpAtk Error");
                yield break;
        }
        bool aFound = false;
        // A new array of seven flags is allocated on each attack, so flags from the previous
        // attack do not carry over.
        mAlyPlayElementSound = new bool[7];

        // An enemy attacks when it has a new hit or a new sub-hit, and AtkPet runs once for each
        // such enemy.
        for (int i = 0; i < mEnemyNum; i++)
        {
            if (((PuzzlePvPEnemy)mEnemy[i]).mNewHit != 0 ||
                ((PuzzlePvPEnemy)mEnemy[i]).mNewSubHit != 0 )
            {
                ((PuzzlePvPEnemy)mEnemy[i]).AtkPet();
                aFound = true;
            }
        }
        // Batches are handed out only to enemies whose mNewHit is nonzero, so an enemy with only a
        // sub-hit gets no batch here.
        int aMaxBatch = SetUpAtkBatch();
        
        if (aFound)
        {
            // Random.Range with int bounds excludes the upper bound, so any index of the animation
            // list can be picked; the list is expected to be non-empty.
            eSangoAnim[] aAnimAy = mPvPUpLeader.GetAllAtkAnimAry();
            eSangoAnim aAnim = aAnimAy[UnityEngine.Random.Range(0, aAnimAy.Length)];
            StartCoroutine(mPvPUpLeader.PlayAnim(aAnim));
        }

        if (aFound)
        {
            for (int i = 0; i < mEnemyNum; i++)
            {
                // PlayAtkEmeny is started for every enemy, not only for the ones that attacked.
                StartCoroutine(((PuzzlePvPEnemy)mEnemy[i]).PlayAtkEmeny());
            }
        }

        if (aFound)
        {
            // The hero leader's hit reaction runs alongside the attack animations, and none of
            // these three is awaited.
            StartCoroutine(mPvPBtnLeader.PlayAnim(eSangoAnim.Hited));
        }

        // Enemies are checked in order, and the loop waits frame by frame until each clears
        // mIsPlaying, so the phase changes only after every attack animation has ended.
        for (int i = 0; i < mEnemyNum; i++)
        {          
            while (((PuzzlePvPEnemy)mEnemy[i]).mIsPlaying)
            {
                yield return false;// 等候攻击动作完成
            }
        }
        
        // SiegePvE next fills vacant pet slots, while PvP goes straight to the all-kill check.
        switch (MMapChanSys.Self.mMode)
        {
            case ePuzzleMode.SiegePvE: mSiegePvEState = eSiegePvEState.FillVacantPet; break;
            case ePuzzleMode.PvP: mPvPState = ePvPState.UpAllKill; break;
        }
        yield break;
    }
    /// <summary>有攻擊到的敵方開始攻擊，其他敵方依照開始攻擊的順序攻擊</summary>
    public int SetUpAtkBatch()
    {//1 ~ Max
        //AtkBatch 輪次
		int aBatch = 1;
		// The first unbatched enemy with a new hit opens a batch, and every later unbatched hit
		// enemy with the same AtkIdx joins it. Example: hit enemies 0, 1 and 2 with AtkIdx 3, 5
		// and 3 get batches 1, 2 and 1, and the method returns 2.
		for (int i = 0; i < mEnemyNum; i++)
		{
			if (((PuzzlePvPEnemy)mEnemy[i]).mNewHit != 0 &&
				((PuzzlePvPEnemy)mEnemy[i]).mAtkData.AtkBatch == 0)
			{
				((PuzzlePvPEnemy)mEnemy[i]).mAtkData.AtkBatch = (byte)aBatch;
				int aTargetIdx = ((PuzzlePvPEnemy)mEnemy[i]).mAtkData.AtkIdx;
				for (int j = i + 1; j < mEnemyNum; j++)
				{
					if (((PuzzlePvPEnemy)mEnemy[j]).mNewHit != 0 &&
						((PuzzlePvPEnemy)mEnemy[j]).mAtkData.AtkBatch == 0 &&
						((PuzzlePvPEnemy)mEnemy[j]).mAtkData.AtkIdx == aTargetIdx)
					{
						((PuzzlePvPEnemy)mEnemy[j]).mAtkData.AtkBatch = (byte)aBatch;
					}
				}
				aBatch++;
			}
		}

		// aBatch is one past the last batch used, so this is the batch count, and it is 0 when no
		// enemy qualifies. Enemies whose AtkBatch is already nonzero are skipped and keep their
		// value.
		return aBatch - 1;
	}

    /// <summary> 英雄技能 </summary>
    public IEnumerator BtnSkill()
    {
        switch (MMapChanSys.Self.mMode)
        {
            case ePuzzleMode.SiegePvE: mSiegePvEState = eSiegePvEState.UsingSkill; break;
            case ePuzzleMode.PvP:      mPvPState = ePvPState.UsingSkill;  break;
        }
        // Each pet's skill coroutine is awaited in turn, so skills resolve one after another and
        // never overlap.
        for (int i = 0; i < this.mPetBtn.Length; i++)
        {
            yield return StartCoroutine(mPetBtn[i].UsePvPSkill());
        }
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
        {
            // If every enemy is dead, the next floor starts after a 1.5 second pause and is not
            // awaited; otherwise control returns to the hero decision phase.
            if (IsEnemyAllKill())
            {
                yield return new WaitForSeconds(1.5f);
                StartCoroutine(GoNextPvPStage());
            }
            else
            {
                mSiegePvEState = eSiegePvEState.BtnDetermine;
            }
        }

        if (MMapChanSys.Self.mMode == ePuzzleMode.PvP)
        {
            // In PvP, killing every enemy ends the match with the victory sequence.
            if (IsEnemyAllKill())
            {
                StartCoroutine(DoPvPShowVictory());
            }
            else
            {
                mPvPState = ePvPState.BtnDetermine;
            }
        }
    }

    /// <summary>怪物技能</summary>
    public IEnumerator UpSkill()
    {    
        switch (MMapChanSys.Self.mMode)
        { 
            case ePuzzleMode.SiegePvE: mSiegePvEState = eSiegePvEState.UsingSkill; break;
            case ePuzzleMode.PvP:      mPvPState = ePvPState.UsingSkill;           break;
        }
        // Monster skills are awaited one by one, in array order.
        foreach (PuzzleEnemy aE in mEnemy )
        {
            yield return StartCoroutine(aE.UsePvPSkill());
        }
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
        {
            // If every pet is dead, the state becomes none and no next phase is set; in PvP the
            // state stays at UsingSkill.
            if (IsPetAllKill())
                mSiegePvEState = eSiegePvEState.none;
            else
                mSiegePvEState = eSiegePvEState.UpDetermine;
        }

        if (MMapChanSys.Self.mMode == ePuzzleMode.PvP)
        {
            if (IsPetAllKill())
            {
                yield break;
            }
            else
            {
                mPvPState = ePvPState.UpDetermine;
            }
        }
    }
    /// <summary>優先回復人數少的一方負責回復，一回復給最要保護的資源男</summary>
    private TAtkData GetPvPHealEleData(PuzzleHum[] iHum, sAddEleData iEleCnt)
    {
        int i;
        int aHealTotal = 0;
        TAtkData aData = new TAtkData(false);

        // Only living members add their mHeal to the pool.
        foreach (PuzzleHum aHum in iHum)
        {
            if (aHum.mHp > 0)
            {
                aHealTotal += aHum.mHeal;
            }
        }
        int aSurHeal; //沒分配出去的mHeal
        // GetPvPAtk turns the summed heal and the element counts into the amount actually shared
        // out.
        aSurHeal = PuzzleHum.GetPvPAtk(aHealTotal, iEleCnt);
        int aWho;
        for (i = 0; i < iHum.Length; i++)
        {
            // The target is asked of iHum[0] on every pass, and -1 ends distribution. The loop
            // makes at most iHum.Length passes.
            aWho = iHum[0].GetHealTacticIdx();
            if (aWho == -1)
            {
                break;
            }
            // Healing is capped at the target's missing HP. Example: with a pool of 300 and a
            // target at 800 of 1000, 200 is healed and 100 stays in the pool.
            int aHealHp = Mathf.Min(aSurHeal, iHum[aWho].mMaxHp - iHum[aWho].mHp);
            // A target at 0 HP is only logged; the heal is still applied to it.
            if (iHum[aWho].mHp == 0)
            {
                Debug.Log("Heal Who Error !");
            }
            iHum[aWho].mHp += aHealHp;
            if (IsFileLog)
            {
                string aBtnUp;
                List<string> aVt = new List<string>();
                // The log label tells the sides apart: the pet side is written as Btn and the
                // enemy side as Up.
                if (iHum[0] is PuzzlePvPPet)
                {
                    aBtnUp = "Btn";
                }
                else
                {
                    aBtnUp = "Up";
                }
                aVt.Add(aBtnUp + " Heal:" + aHealHp + " to" + aBtnUp + aWho + " Hp:" + iHum[aWho].mHp);
                AddFileLog(aVt.ToArray());
            }
            // AtkAfter records the amount healed per member index for the caller.
            aData.AtkAfter[aWho] = aHealHp;
            aSurHeal -= aHealHp;
            // Distribution stops once the pool is spent. A full-HP target heals 0 and the loop
            // goes on.
            if (aSurHeal <= 0)
            {
                break;
            }
        }
        return aData;
    }
    #endregion

    private void BtnStageInit()
    {
        foreach (PuzzlePvPPet aP in mPetBtn)
        {
            aP.StageInit();
        }
        // Help pets are reset only in SiegePvE.
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
        {
            foreach (PuzzlePvPPet aH in mHelpPetBtn)
            {
                aH.StageInit();
            }
        }
    }

    private void UpStageInit()
    {
        foreach (PuzzlePvPEnemy aE in mEnemy)
        {
            aE.StageInit();
        }
    }
    /// <summary>
    /// Every element is cast to PuzzlePvPPet, and the cast throws if an element is of another type.
    /// </summary>
    public void PvPBtnRoundInit()
    {
        foreach (PuzzlePetBtn aP in mPetBtn)
        {
            ((PuzzlePvPPet)aP).RoundInit();
        }
    }
    /// <summary>
    /// Every enemy is cast to PuzzlePvPEnemy for its per-round reset.
    /// </summary>
    public void PvPUpRoundInit()
    {
        foreach (PuzzleEnemy aE in mEnemy)
        {
            ((PuzzlePvPEnemy)aE).RoundInit();
        }
    }
    /// <summary> 把魔王殺掉才會觸發此項 </summary>
    IEnumerator GoNextPvPStage()
    {        
        // Setting the state to none first keeps the state poller idle while the floor changes;
        // blood-bar updates must finish before the transition goes on.
        mSiegePvEState = eSiegePvEState.none;
        StageInit();
        foreach (PuzzleEnemy aE in mEnemy)
        {
            while (aE.mUpdateBlooding)
            {
                yield return false;
            }
        }
        mSiegePvEState = eSiegePvEState.GoNextStage;
        yield return Resources.UnloadUnusedAssets();
        //鏡頭移動
        yield return StartCoroutine(Set3DCameraFovStoF(60f, PuzzleConst.PvPChgFloorFovTime));
        // The round moves forward first, and reaching mStageLen means every floor is cleared.
        // Example: with mStageLen 5, leaving round 4 gives 5, which shows victory and loads no new
        // room.
        PuzzleStage.Self.mRound++;
        if (PuzzleStage.Self.mRound >= PuzzleStage.Self.mStageLen)
        {
            StartCoroutine(DoPvPShowVictory());
            yield break;
        }
        // Any room left over from an earlier transition is destroyed before a new one is made.
        if (mNewRoom != null)
        {
            DestroyImmediate(mNewRoom);
            mNewRoom = null;
        }
		string aPrefabName = string.Empty;
        mRoomOpenAnim = string.Empty;
        // A standalone build picks one of two fixed prefabs at random, because Range(0, 2) returns
        // 0 or 1. Other builds take the room name from the siege stage or the PvP data.
        if (CSystem.sStandaloneFlag)
        {
            switch (UnityEngine.Random.Range(0, 2))
            {
                case 0: aPrefabName = "Fmt1"; break;
                case 1: aPrefabName = "Fmt4"; break;
            }
        }
        else if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
        {
            aPrefabName = PuzzleStage.Self.GetSiegePvERoom();
        }
        else if (MMapChanSys.Self.mMode == ePuzzleMode.PvP)
        {
            aPrefabName = mPvP.GetPvPRoom();
        }
		yield return StartCoroutine(PuzzleConst.LoadRoom(aPrefabName));
        // If the named room's bundle did not load, the default room is loaded in its place.
        if (PuzzleConst.mBundleRoom == null)
        {
			Debug.Log(aPrefabName + " is not have bundle");
            yield return StartCoroutine(PuzzleConst.LoadRoom(PuzzleConst.DefRoomName));
        }

        // The new room keeps the bundle's z and sits 1.64 above RoomOrigPos, so it can slide down
        // into view.
        Vector3 aRoomPos = PuzzleConst.mBundleRoom.transform.position;
        float aZ = aRoomPos.z;

        mNewRoom = Instantiate(PuzzleConst.mBundleRoom) as GameObject;
        mNewRoom.transform.position = PuzzleConst.RoomOrigPos + new Vector3(0, 1.64f, aZ);

        // Both rooms are parented under a temporary object below mUI, and that object is stepped,
        // one position per frame, along FunMono.Line toward 1.64 down.
        GameObject MoveObj = new GameObject();
        MoveObj.transform.parent = mUI.transform;
        MoveObj.transform.position = Vector3.zero;

        mNewRoom.transform.parent = MoveObj.transform;
        mRoom.transform.parent = MoveObj.transform;
        foreach (Vector3 lPos in FunMono.Line(Vector3.zero, new Vector3(0, -1.64f, 0), 2.0f))
        {
            MoveObj.transform.position = lPos;
            yield return true;
        }
        //make Old Room 2 New Room
        GameObject aTmpRoom = mRoom;
        mRoom = mNewRoom;
        mRoom.transform.parent = null;
        mNewRoom = aTmpRoom;
        mNewRoom.transform.parent = null;
        //drop Old Room
        if (mNewRoom != null)
        {
            DestroyImmediate(mNewRoom);
            mNewRoom = null;
        }
        Destroy(MoveObj);

        // StageInit tells the state poller to set up the new floor.
        mSiegePvEState = eSiegePvEState.StageInit;
    }
    private int FindNextFormationIdx()
    {
        int i;
        int lIdx = mPvPFormationIdx;

        // This is a circular search that starts after mPvPFormationIdx and checks the current slot
        // last. Example: with 5 pets and current slot 3, the order is 4, 0, 1, 2, 3. It returns -1
        // if no pet is alive.
        for (i = 0; i < this.mPetBtn.Length; i++)
        {
            lIdx++;
            if (lIdx >= this.mPetBtn.Length)
            {
                lIdx = 0;
            }
            if (mPetBtn[lIdx].mHp > 0)
            {
                return lIdx;
            }
        }
		return -1;
    }
    private void StartPvP(GameObject go, bool aPress)
    {
        // The handler acts only on release, when aPress is false.
        if (aPress)
        {
            return;
        }
        // A dead leader pet at slot 0 shows a message box instead of starting the battle.
        if (mPetBtn[0].mHp == 0)
        {
            MInfoBox.Self.ShowBox(TUITextManager.Self.GetUIText(200112), string.Empty, TUITextManager.Self.GetUIText(200014), null);
        }
        else
        {
            StartCoroutine(DoStartPvP());
        }
    }
    public IEnumerator DoStartPvP()
    {
        // Enemy and friend references are wired before anything else, so units target the right
        // arrays.
        UpdateEnemyFriend();
        BtnStageInit();
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
        {
            foreach (PuzzlePetBtn aP in mHelpPetBtn)
            {
                aP.gameObject.SetActive(false);
            }
            mStartPvPBtn.SetActive(false);
        }
        UpdateSpeedBtn();
        mSpeedBtn.SetActive(true);
        // Leader avatars and the enemy weapon are preloaded before they are assigned to the leader
        // models.
        yield return StartCoroutine(SangoAvatar.PreLoadNpcID(mPetBtn[0].mNpcID));
        yield return StartCoroutine(SangoAvatar.PreLoadNpcID(mEnemy[mPvPEnemyLeaderIdx].mNpcID));
        yield return StartCoroutine(SangoAvatar.PreLoadWeapon(mEnemy[mPvPEnemyLeaderIdx].mWeapon.ID));
        mPvPBtnLeader.gameObject.SetActive(true);
        mPvPUpLeader.gameObject.SetActive(true);
        yield return StartCoroutine(mPvPBtnLeader.SetNPCID(mPetBtn[0].mNpcID, mPetBtn[0].mFlashCard));
        yield return StartCoroutine(mPvPBtnLeader.SetWeapon(mPetBtn[0].mWeapon.ID));
        if (mPetBtn[0].mFlashCard) { mPvPBtnLeader.SetBossParticleVisible(true); }
        yield return StartCoroutine(mPvPUpLeader.SetNPCID(mEnemy[mPvPEnemyLeaderIdx].mNpcID, false));
        yield return StartCoroutine(mPvPUpLeader.SetWeapon(mEnemy[mPvPEnemyLeaderIdx].mWeapon.ID));
        yield return StartCoroutine(mPvPBtnLeader.PlayAnim(eSangoAnim.Ready));
        yield return StartCoroutine(mPvPUpLeader.PlayAnim(eSangoAnim.Ready));
        // The log file is deleted at the start, so it only holds this battle's entries.
        if (IsFileLog && File.Exists("FileLog.txt"))
        {
            File.Delete("FileLog.txt");
        }
        FileTeamLog();
        // The pool setup is started but not awaited.
        StartCoroutine(PvPPoolInit());
    }
    private void FileTeamLog()
    {
        if (!IsFileLog)
        {
            return;
        }
        List<string> aVt = new List<string>();
        aVt.Add("UpTeam");
        AddFileLog(aVt.ToArray());
        // Only occupied slots, with mNpcID above 0, are logged under each team header.
        for (int i = 0; i < mEnemy.Length; i++)
        {
            if (mEnemy[i].mNpcID > 0)
            {
                mEnemy[i].FileHumLog();
            }
        }
        aVt.Clear();
        aVt.Add("BtnTeam");
        AddFileLog(aVt.ToArray());
        for (int i = 0; i < mPetBtn.Length; i++)
        {
            if (mPetBtn[i].mNpcID > 0)
            {
                mPetBtn[i].FileHumLog();
            }
        }
        aVt.Clear();
        aVt = null;
    }

    public void FileTeamHpLog()
    {
        if (!IsFileLog)
        {
            return;
        }
        List<string> aVt = new List<string>();
        aVt.Add("UpTeamHp");
        string aS = string.Empty;
        for (int i = 0; i < mEnemy.Length; i++)
        {
            if (mEnemy[i].mNpcID > 0)
            {
                // Each team's HP goes on one line. Example: slots 0 and 2 occupied give "Hp0:120
                // Hp2:80 ".
                aS = aS + "Hp" + i + ":" + mEnemy[i].mHp + " ";
            }
        }
        aVt.Add(aS);
        aVt.Add("BtnTeamHp");
        aS = string.Empty;
        for (int i = 0; i < mPetBtn.Length; i++)
        {
            if (mPetBtn[i].mNpcID > 0)
            {
                aS = aS + "Hp" + i + ":" + mPetBtn[i].mHp + " ";
            }
        }
        aVt.Add(aS);
        AddFileLog(aVt.ToArray());
        aVt.Clear();
        aVt = null;
    }
    private void UpdateEnemyFriend()
    {
        // Enemies oppose the pet array and are allied with one another.
        foreach (PuzzleEnemy aE in mEnemy)
        {
            aE.mEnemy = mPetBtn;
            aE.mFriend = mEnemy;
        }
        foreach (PuzzlePetBtn aP in mPetBtn)
        {
            aP.mEnemy = mEnemy;
            // In PvE a pet's allies are mPvEPlayer; in other modes they are the pet array itself.
            if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
            {
                aP.mFriend = mPvEPlayer;
            }
            else
            {
                aP.mFriend = mPetBtn;
            }
        }
    }
    /// <summary>如果已經是第五層，才會觸發的事件</summary>
    public void ShowStartPvPBtn()
    {
        // mRound equal to mStageLen - 1 means the last floor is being entered, so its music
        // starts.
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE && mStage.mRound == (mStage.mStageLen-1))//目前第五層
        {
			mMusic.StartCoroutine(mMusic.PlayBackFormBundle("BgSound/bgm_15"));
        }
        
        this.mStartPvPBtn.SetActive(true);
        mSpeedBtn.SetActive(false);
        // The time scale is reset to normal while the speed button is hidden.
        Time.timeScale = 1.0f;
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
        {
            foreach (PuzzlePetBtn aP in mHelpPetBtn)
            {
                aP.gameObject.SetActive(true);
            }
        }
        // The button needs a TweenScale component, which pulses it between 1 and 1.1 scale with a
        // 0.7 second ping-pong.
        TweenScale aTween = mStartPvPBtn.GetComponent<TweenScale>();
        aTween.style = UITweener.Style.PingPong;
        aTween.duration = 0.7f;
        aTween.from = Vector3.one;
        aTween.to = new Vector3(1.1f, 1.1f, 1f);
        aTween.enabled = true;
        aTween.Play(false);
    }
    /// <summary>英雄撒嬌動作的撥放，與贏得獎勵的撥放</summary>
    public IEnumerator DoPvPDrop()
    {    
        mSiegePvEState = eSiegePvEState.none;
        StartCoroutine(mPvPBtnLeader.PlayAnim(eSangoAnim.Cheer));
        StartCoroutine(mPvPUpLeader.PlayAnim(eSangoAnim.Die));
        bool aFound = false;
        // The drop waits until every enemy's blood-bar update has finished.
        for (int i = 0; i < mEnemyNum; i ++)
        {          
            while (mEnemy[i].mUpdateBlooding)
            {
                yield return true;
            }
        }
        // Standalone builds skip the reward drop and the wait that follows it.
        if (!CSystem.sStandaloneFlag)
        {
            aFound = DoConnectPvPDrop();
        }

        if (aFound)
        {
            yield return new WaitForSeconds(PuzzleEnemy.GetDropTime);
        }

        mPvPBtnLeader.Clear();
        mPvPUpLeader.Clear();

        // The next floor is started without being awaited, after both leader models are cleared.
        StartCoroutine(GoNextPvPStage());
    }
    /// <summary>重要</summary>
    bool DoConnectPvPDrop()
    {
        bool aResult = true;
        int aBonus = 1;
        int i;

        // A Bonus of 1 doubles each treasure payout. Example: mTreasureMoney 50 gives 100.
        if (GMsgWar.mSiegeWarData.Bonus == 1)
        {
            aBonus += 1;
        }
        for ( i = 0; i < mEnemyNum; i++)
        {
            // The war data is indexed by the current round and the enemy index; bit 0 of MK grants
            // treasure money and bit 1 grants a token.
            if (GMark.Is(GMsgWar.mSiegeWarData.DataAy[PuzzleStage.Self.mRound].DataAy[i].MK, 0))
            {
                StartCoroutine(mEnemy[i].TreasureGet(mEnemy[i].mTreasureMoney * aBonus));
                mMoney += mEnemy[i].mTreasureMoney * aBonus;
            }
            if (GMark.Is(GMsgWar.mSiegeWarData.DataAy[PuzzleStage.Self.mRound].DataAy[i].MK, 1))
            {
                StartCoroutine(mEnemy[i].TokenGet());
            }
        }
        // The money animation runs for the drop time, and the method returns true in every case.
        StartCoroutine(DoMoneyMove(PuzzleEnemy.GetDropTime));

        return aResult;
    }
    #region 援助寵物 與 Store復活
    private int GetPvPPetInWarNum()
    {
        int aNum = 0;
		// A slot counts as in the fight only when it holds an NPC and has nonzero HP.
		for (int i = 0; i < mPetBtn.Length; i++)
		{
			if (mPetBtn[i].mNpcID != 0 &&
				mPetBtn[i].mHp != 0)
			{
				aNum++;
			}
		}
		return aNum;
	}
    private int GetPvPHelpPetNum()
    {
        int aNum = 0;
        for (int i = 0; i < mHelpPetBtn.Length; i++)
        {
            if (mHelpPetBtn[i].mNpcID != 0 &&
                mHelpPetBtn[i].mHp != 0)
            {
                aNum++;
            }
        }
        return aNum;
    }
    private int GetPvPAllPetNum()
    {
        int aNum = 0;
        // Main pets and help pets are counted with the same rule and added together.
        for (int i = 0; i < mPetBtn.Length; i++)
        {
            if (mPetBtn[i].mNpcID != 0 &&
                mPetBtn[i].mHp != 0)
            {
                aNum++;
            }
        }
        for (int i = 0; i < mHelpPetBtn.Length; i++)
        {
            if (mHelpPetBtn[i].mNpcID != 0 &&
                mHelpPetBtn[i].mHp != 0)
            {
                aNum++;
            }
        }
        return aNum;
    }
    private int FindHelpPetIdx(int iNeedHelpPetIdx, bool[] iIsChg)
    {
        int lIdx = -1;
        // An index past the end of either array returns -1.
        if (iNeedHelpPetIdx > mPetBtn.GetUpperBound(0))
        {
            return lIdx;
        }
        if (iNeedHelpPetIdx > mHelpPetBtn.GetUpperBound(0))
        {
            return lIdx;
        }
        // The help pet at the same index is preferred; otherwise the first usable help pet not yet
        // used is taken. Example: if slot 2 is empty and help pet 2 is dead, the first live unused
        // help pet is chosen.
        if (mHelpPetBtn[iNeedHelpPetIdx].mNpcID != 0 &&
            mHelpPetBtn[iNeedHelpPetIdx].mHp != 0 &&
            iIsChg[iNeedHelpPetIdx] == false)
        {
            return iNeedHelpPetIdx;
        }

        for (int i = 0; i < mHelpPetBtn.Length; i++)
        {
            if (mHelpPetBtn[i].mNpcID != 0 &&
                mHelpPetBtn[i].mHp != 0 &&
                iIsChg[i] == false)
            {
                return i;
            }
        }
        return lIdx;
    }
    /// 援助寵物
    IEnumerator FillVacantPet()
    {
        mSiegePvEState = eSiegePvEState.FillingVacantPet;
        bool aCheck = true;
        int aNum = GetPvPPetInWarNum();
        // Nothing happens when every main slot is filled or when no help pet is alive.
        if (aNum == mPetBtn.Length)
        {
            aCheck = false;
        }
        if (GetPvPHelpPetNum() == 0)
        {
            aCheck = false;
        }
        if (!aCheck)
        {
            mSiegePvEState = eSiegePvEState.UpAllKill;
            yield break;
        }
        // The fill waits until no main pet is in its shock state.
        foreach (PuzzlePetBtn aP in mPetBtn)
        {
            while (aP.mShock)
            {
                yield return null;
            }
        }
        bool[] aIsChg = new bool[mHelpPetBtn.Length];
        int aHelpPetIdx = -1;
        bool aFound = false;

        // Each empty or dead main slot gets a help pet, and the loop stops at the first slot that
        // can't be filled.
        for (int i = 0; i < mPetBtn.Length; i++)
        {
            if (mPetBtn[i].mNpcID == 0 ||
                mPetBtn[i].mHp == 0)
            {
                aHelpPetIdx = FindHelpPetIdx(i, aIsChg);
                if (aHelpPetIdx == -1)
                {
                    break;
                }
                else
                {
                    aFound = true;
                    aIsChg[aHelpPetIdx] = true;
                    mHelpPetBtn[aHelpPetIdx].gameObject.SetActive(true);
                    // AddPetMoveData queues a move from the help pet to the main slot, and aIsChg
                    // keeps one help pet from filling two slots.
                    Self. AddPetMoveData((byte)mPetBtn[i].mIndex, (byte)mHelpPetBtn[aHelpPetIdx].mIndex);
                }
            }
        }
        if (aFound)
        {
            // The queue is drained once its start and end match, and then the swaps have finished.
            while ((mPetMoveEnd != mPetMoveStart))
            {
                yield return null;
            }
            yield return new WaitForSeconds(PuzzleConst.ChangeElementTime);
            // After the swaps, the enemy and friend arrays are wired again and the help-pet row is
            // hidden.
            UpdateEnemyFriend();
            foreach (PuzzlePetBtn aHelp in mHelpPetBtn)
            {
                aHelp.gameObject.SetActive(false);
            }
        }
        mSiegePvEState = eSiegePvEState.UpAllKill;
    }
    private int FindOrigIdx(int iOrigIdx)
    {
        // Main slots keep their own index, and help pets are returned with 5 added. Example: help
        // pet 1 gives 6.
        for (int i = 0; i < mPetBtn.Length; i++)
        {
            if (((PuzzlePvPPet)mPetBtn[i]).mOrigIdx == iOrigIdx)
            {
                return i;
            }
        }
        for (int i = 0; i < mHelpPetBtn.Length; i++)
        {
            if (((PuzzlePvPPet)mHelpPetBtn[i]).mOrigIdx == iOrigIdx)
            {
                return i + 5;
            }
        }
        return -1;
    }
    /// <summary>英雄死亡後按下重生鈕</summary>
    public void StoreRevive()
    {
        int aIdx = FindOrigIdx(mStoreReviveIdx);
        if (aIdx == -1)
        {
            Debug.Log("Revive OrigIdx Error");
            return;
        }
        // The first three revives, when the count is 0 to 2, cost Money. Later revives cost
        // diamonds, and the balance drops to 0 when the cost is not below it.
        if (mPvPReviveCnt < 3)
        {
            GManData.mPlayer.Money -= Self.mStoreReviveCost;
        }
        else
        {
            if (Self.mStoreReviveCost < GManData.mPlayer.KeepData.Diamond)
            {
                GManData.mPlayer.KeepData.Diamond = GManData.mPlayer.KeepData.Diamond - (uint)Self.mStoreReviveCost;
            }
            else
            {
                GManData.mPlayer.KeepData.Diamond = 0;
            }
        }
        
        // An index above 4 is a help pet, so 5 is subtracted to undo the offset from FindOrigIdx.
        if (aIdx > 4)
        {
            StartCoroutine(((PuzzlePvPPet)mHelpPetBtn[aIdx - 5]).Revive());
        }
        else
        {
            StartCoroutine(((PuzzlePvPPet)mPetBtn[aIdx]).Revive());
        }
        mPvPReviveCnt++;
        // The revive count rises with each use, and the index is reset to 255.
        mStoreReviveIdx = 255;
    }
    #endregion
    /// <summary> 英雄死亡 </summary>
    public IEnumerator DoPvPShowDead()
    {
        // Setting the state to none keeps the state poller idle while the defeat animation plays.
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE )

            mSiegePvEState = eSiegePvEState.none;
        else if (MMapChanSys.Self.mMode == ePuzzleMode.PvP)
            mPvPState = ePvPState.none;

        StartCoroutine(mPvPUpLeader.PlayAnim(eSangoAnim.Cheer));
        StartCoroutine(mPvPBtnLeader.PlayAnim(eSangoAnim.Die));
        yield return StartCoroutine(MGameOverAnim.Init());
        yield return StartCoroutine(MGameOverAnim.Free());
        yield return Resources.UnloadUnusedAssets();

        // Quit is set only after the game-over animation and the asset unload have both finished.
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE )
            mSiegePvEState = eSiegePvEState.Quit;
        else if (MMapChanSys.Self.mMode == ePuzzleMode.PvP)
            mPvPState = ePvPState.Quit;
    }

    /// <summary> 英雄贏了 </summary>
    public IEnumerator DoPvPShowVictory()
    {
        // ShowEnding keeps the state poller busy while the clear animation plays.
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
            mSiegePvEState = eSiegePvEState.ShowEnding;
        else if (MMapChanSys.Self.mMode == ePuzzleMode.PvP)
            mPvPState = ePvPState.ShowEnding;

        // The leaders celebrate or die only in PvP, since a cleared siege has already cleared its
        // leader models in DoPvPDrop.
        if (MMapChanSys.Self.mMode == ePuzzleMode.PvP)
        {
            StartCoroutine(mPvPBtnLeader.PlayAnim(eSangoAnim.Cheer));
            StartCoroutine(mPvPUpLeader.PlayAnim(eSangoAnim.Die));
        }
        
        yield return StartCoroutine(MClearMission.Init());
        yield return StartCoroutine(MClearMission.Free());
        yield return Resources.UnloadUnusedAssets();

        // Complete is set only after the clear-mission animation has finished.
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE )
            mSiegePvEState = eSiegePvEState.Complete;
        else if (MMapChanSys.Self.mMode == ePuzzleMode.PvP)
            mPvPState = ePvPState.Complete;
    }
}
