/*
 * Runs the per-frame battle flow for the puzzle scene. Update picks a handler from
 * MMapChanSys.Self.mMode: the PvE state machine on mState, the siege PvE state machine on
 * mSiegePvEState, or mPvP.Update. Each state step either sets the next state itself or starts a
 * coroutine that moves the state on later, so idle states simply wait. Round-end passive effects
 * (heal, leader and friend attacks on all enemies, poison) run in a fixed order before the kill
 * check. A debug OnGUI panel, chat opening, file logging and fight-speed selection share the same
 * fields.
 */
using System.Collections;
using System;
using System.IO;
using UnityEngine;

public partial class Puzzle : MonoBehaviour
{
	/// <summary>
	/// Draws nothing unless DefineCenter.sDebugMode is set. The size tools show while mSetSizeGUIOn
	/// is set; the other controls show only while mDebugGUI is set, and pressing SetSize clears
	/// mDebugGUI, which hides them from the next GUI pass on.
	/// </summary>
	private void OnGUI()
	{
		if(!DefineCenter.sDebugMode)
			return;
		if(mSetSizeGUIOn)
		{
			GUI.Label(new Rect(220, 10,50,30), "ID: ");
			mIDStr = GUI.TextField(new Rect(270, 10,50,30), mIDStr);
			GUI.Label(new Rect(220, 40,50,30), "Scale: ");
			mScaleStr = GUI.TextField(new Rect(270, 40,50,30), mScaleStr);
			GUI.Label(new Rect(220, 70,50,30), "Star: ");
			mRankStr = GUI.TextField(new Rect(270, 70,50,30), mRankStr);
			GUI.Label(new Rect(320, 10,50,30), "Refer: ");
			mReferStr = GUI.TextField(new Rect(370, 10,50,30), mReferStr);
			GUI.Label(new Rect(320, 40,50,30), "Anim: ");
			mAnimStr = GUI.TextField(new Rect(370, 40,50,30), mAnimStr);
			
			if(GUI.Button(new Rect(220, 110, 70, 30), "SetSize"))
			{
				MGameSys.DoStartCoroutine( UpdateSize() );
				mDebugGUI = false;
			}
		}
		if(!mDebugGUI)
			return;
			
		// Both boxes hold raw text that is parsed with ToFloat only when the button is pressed;
		// the button label shows the live Time values.
		mFixTime = GUI.TextField(new Rect(100, 150,50,50), mFixTime);
		mMaximumDeltaTime = GUI.TextField(new Rect(150, 150,50,50), mMaximumDeltaTime);
		if(GUI.Button(new Rect(200,150,200,50), "fixed:"+Time.fixedDeltaTime+",maximum:"+Time.maximumDeltaTime))
		{
			Time.fixedDeltaTime = mFixTime.ToFloat();
			Time.maximumDeltaTime = mMaximumDeltaTime.ToFloat();
		}

		if(MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
		{
			// Siege All Kill only zeroes HP and starts no attack; Finish jumps to Complete, so the
			// bonus request goes out on the next Update.
			if(GUI.Button(new Rect(160, 10, 50, 30), "All Kill"))
			{
				for(int i=0;i<PuzzleConst.MaxEmeny;i++)
				{
					mEnemy[i].mHp = 0;
				}
			}
			if(GUI.Button(new Rect(160, 40, 50, 30), "Finish"))
			{
				mSiegePvEState = eSiegePvEState.Complete;
			}
		}
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			// Any speed other than Fast becomes Fast, so the button only ever cycles between these
			// two values.
			if(GUI.Button(new Rect(100, 10, 50, 30), mPuzzleSpeed.ToString()))
			{
				if(mPuzzleSpeed == ePuzzleSpeed.Fast)
					mPuzzleSpeed = ePuzzleSpeed.Normal;
				else
					mPuzzleSpeed = ePuzzleSpeed.Fast;
			}
			if(GUI.Button(new Rect(100, 40, 50, 30), "AutoTest:" + mIsPvEAutoPlay.ToString()))
				mIsPvEAutoPlay = !mIsPvEAutoPlay;
			if(GUI.Button(new Rect(160, 10, 50, 30), "All Kill"))
			{
				// Outside WaitDrag this returns from OnGUI itself, so the weather, friends and CD
				// controls are not drawn in that pass.
				if(mState != eState.WaitDrag)
					return;
				for(int i=0;i<PuzzleConst.MaxEmeny;i++)
				{
					mEnemy[i].mHp = 0;
				}
				// DoAtk then runs against enemies whose HP is already zero, letting the normal
				// attack path finish the stage.
				StartCoroutine( DoAtk());
			} 
			// Prize makes the PvE handler request the war bonus, or build local data during the
			// tutorial.
			if(GUI.Button(new Rect(160, 40, 50, 30), "Stage Finish"))
			{
				mState = eState.Prize;
			}
		}
		if(GUI.Button(new Rect(160, 70, 50, 30), "weather"))
		{
			// Each manager's GUI is toggled only when that manager reports its UI is available.
			if(TCameraColorMgr.Self.GetCameraColorUI())
				TCameraColorMgr.Self.SwitchGUI();
			if(TParticleMgr.Self.GetParticleUI())
				TParticleMgr.Self.SwitchGUI();
		}
		
		#region FriendsNum
		if(GUI.Button(new Rect(420, 70, 50, 30), "AddFriendsNum"))
		{
			// Convert.ToInt32 throws on non-numeric text, and the byte cast wraps, so "300" stores
			// 44.
			GManData.mPlayer.NowFNum = (byte)Convert.ToInt32(mFreinds);
		}
		mFreinds = GUI.TextField(new Rect(370, 70, 50, 30), mFreinds);
		#endregion FriendsNum
		
		#region CD
		if(GUI.Button(new Rect(420, 100, 50, 30), "CD"))
		{
			// The two digits encode pet index and rounds: "23" sets mPetBtn[2].mSkillRound to 3.
			byte aCd = (byte)Convert.ToInt32(mCD);
			Self.mPetBtn[aCd/10].mSkillRound = (byte)(aCd%10);
		}
		mCD = GUI.TextField(new Rect(370, 100, 50, 30), mCD);
		#endregion CD
	}
		
	/// <summary>
	/// Sizes three test enemies. Enemy 0 gets mIDStr at star rank mRankStr times mScaleStr, enemy 1
	/// gets the same ID at level entry 7 times mScaleStr, and enemy 2 gets the mReferStr ID at
	/// entry 0 with no extra factor. An NPC is reloaded only when its ID differs, and the yield
	/// waits for the load so mBodyType is ready before it is read.
	/// </summary>
	IEnumerator UpdateSize()
	{		
		// Rank is 1-based: "3" reads NPCLevelInfo[2], and "0" gives index -1 and throws.
		int aRank = Convert.ToInt32(mRankStr);
		TSaveItem aItem = new TSaveItem(true);
		aItem.ID = Convert.ToUInt16(mIDStr);
		aItem.Lv = 1;
		
		float aScale = 1f;
		if(mEnemy[0].mNpcID != aItem.ID)
			yield return MGameSys.DoStartCoroutine( mEnemy[0].SetNPCID(aItem) ); // for dynamic load role size and can set tester only
		// LB and LG read LSacle, MB, MG and SC read MScale; any other body type keeps a factor of
		// 1.
		switch(mEnemy[0].mAvatar.mBodyType)
		{
		case "LB":
		case "LG":
			aScale = (float)PuzzleConst.NPCLevelInfo[aRank - 1].LSacle;
			break;
		case "MB":
		case "MG":
		case "SC":
			aScale = (float)PuzzleConst.NPCLevelInfo[aRank - 1].MScale;
			break;
		}
		// Scaling from mOrigScale, not the current localScale, keeps repeated presses from
		// compounding. With rank 3 and scale "1.5" on an LB body, the result is
		// NPCLevelInfo[2].LSacle * 1.5 * mOrigScale.
		Vector3 aOrigScale = mEnemy[0].mAvatar.mAvatar.mOrigScale;
		aScale *= Convert.ToSingle(mScaleStr);
		mEnemy[0].mAvatar.oRole.transform.localScale = aScale * aOrigScale;
		
		aScale = 1f;
		if(mEnemy[1].mNpcID != aItem.ID)
			yield return MGameSys.DoStartCoroutine( mEnemy[1].SetNPCID(aItem) ); // for dynamic load role size and can set tester only
		switch(mEnemy[1].mAvatar.mBodyType)
		{
		case "LB":
		case "LG":
			aScale = (float)PuzzleConst.NPCLevelInfo[7].LSacle;
			break;
		case "MB":
		case "MG":
		case "SC":
			aScale = (float)PuzzleConst.NPCLevelInfo[7].MScale;
			break;
		}
		aOrigScale = mEnemy[1].mAvatar.mAvatar.mOrigScale;
		aScale *= Convert.ToSingle(mScaleStr);
		mEnemy[1].mAvatar.oRole.transform.localScale = aScale * aOrigScale;
		// Places enemy 1 half a unit to the right of enemy 0 and turns it toward the 3D camera;
		// Update2DPos runs after the move so its 2D anchor matches.
		mEnemy[1].transform.localPosition = mEnemy[0].transform.localPosition + new Vector3(0.5f, 0, 0);
		mEnemy[1].transform.LookAt(Self.m3DCamera.transform.position);
		mEnemy[1].Update2DPos();
		
		aScale = 1f;
		// The same TSaveItem is reused, so only the ID changes and Lv stays 1.
		aItem.ID = Convert.ToUInt16(mReferStr);
		if(mEnemy[2].mNpcID != aItem.ID)
			yield return MGameSys.DoStartCoroutine( mEnemy[2].SetNPCID(aItem) ); // for dynamic load role size and can set tester only
		switch(mEnemy[2].mAvatar.mBodyType)
		{
		case "LB":
		case "LG":
			aScale = (float)PuzzleConst.NPCLevelInfo[0].LSacle;
			break;
		case "MB":
		case "MG":
		case "SC":
			aScale = (float)PuzzleConst.NPCLevelInfo[0].MScale;
			break;
		}
		aOrigScale = mEnemy[2].mAvatar.mAvatar.mOrigScale;
		// The reference enemy skips the mScaleStr factor so it stays at its base size for
		// comparison.
		mEnemy[2].mAvatar.oRole.transform.localScale = aScale * aOrigScale;
		mEnemy[2].transform.localPosition = mEnemy[0].transform.localPosition + new Vector3(1, 0, 0);
		mEnemy[2].transform.LookAt(Self.m3DCamera.transform.position);
		mEnemy[2].Update2DPos();
	}
	
	/// <summary>
	/// Acts only in PvE, and starts the drop sequence once every enemy is dead.
	/// </summary>
	public void DetermineAllKill()
	{
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			if(IsEnemyAllKill())
				StartCoroutine( DoDrop());
		}
	}

	public void RoundFinish()
	{
		foreach(PuzzlePetBtn aBtn in mPetBtn)
			aBtn.RoundFinish();
	}

	/// <summary>
	/// Runs the end-of-round passives in order: heal, leader attack, friend attack, then poison.
	/// Each attack is awaited so they do not overlap. Setting RoundFinish at the end lets the PvE
	/// handler call RoundFinish and then check for all kills.
	/// </summary>
	public IEnumerator PlayPassiveSkill()
	{
		mState = eState.PassiveSkill;
		DoPassiveHp();
		yield return StartCoroutine(DoPassiveRoundAtkFormLeader());
		yield return StartCoroutine(DoPassiveRoundAtkFormFriend());
		DoPoisonDecHp();
		mState = eState.RoundFinish;
	}

	public void DoPassiveHp()
	{
		// Passive effects fire only after a combo of at least 2, or during auto play.
		if(mCombo > 1 || mPvEAutoPlaying)
		{
			if(mPvEPlayer[0].mPassive[2] > 0) //每回合回血
			{
				mPvEPlayer[0].mHp += (int)mPvEPlayer[0].mPassive[2];
				// The heal is capped at mMaxHp, so 50 healing at 980/1000 leaves 1000.
				mPvEPlayer[0].mHp = Mathf.Min(mPvEPlayer[0].mHp, mPvEPlayer[0].mMaxHp);
				mPvEPlayer[0].mHeartLight.Emit();
				Self.mPvEPlayer[0].mRequestUpdateBlood = true;
				// The first pet button stands for the leader and the last for the friend;
				// whichever owns the passive bounces.
				if(mPvEPlayer[0].mLeaderPassive[2])
					StartCoroutine( mPetBtn[0].UpBtn(mJumpHitTime) );
				
				if(mPvEPlayer[0].mFriendPassive[2])
					StartCoroutine( mPetBtn[mPetBtn.Length - 1].UpBtn(mJumpHitTime) );
			}
		}
	}
	
	public IEnumerator DoPassiveRoundAtkFormLeader()
	{
		// Uses the same combo-or-auto gate as the heal.
		if(mCombo < 2 && !mPvEAutoPlaying)
			yield break;
		if(mPvEPlayer[0].mPassive[113] <= 0)
			yield break;
		
		int aAtk = Mathf.FloorToInt(mPvEPlayer[0].mPassive[113]);
		// Auto play cuts damage to a rounded third: 10 gives floor(3.83) = 3, and 14 gives
		// floor(5.17) = 5.
		if(aAtk > 0 && mPvEAutoPlaying)
			aAtk = Mathf.FloorToInt(aAtk / 3f + 0.5f);
		// A fresh TAtkData with AllAtk set makes every entry of this button's mEnemy take the hit;
		// it carries no element.
		mPetBtn[0].mAtkData = new TAtkData(false);
		mPetBtn[0].mAtkData.AllAtk = true;
		
		for(int i=0; i<mPetBtn[0].mEnemy.Length; i++)
		{
			mPetBtn[0].AtkHum(aAtk, ePuzzleElement.None, mPetBtn[0].mEnemy[i], ref mPetBtn[0].mAtkData, true, false);
			mPetBtn[0].mEnemy[i].mRequestUpdateBlood = true;
		}
		// Waiting for the playback here is what keeps the friend attack from starting while the
		// leader's attack is still showing.
		yield return StartCoroutine(mPetBtn[0].PlayAtkEmeny());
	}
	
	public IEnumerator DoPassiveRoundAtkFormFriend()
	{
		if(mCombo < 2 && !mPvEAutoPlaying)
			yield break;
		if(mPvEPlayer[0].mPassive[114] <= 0)
			yield break;
		
		int aAtk = Mathf.FloorToInt(mPvEPlayer[0].mPassive[114]);
		if(aAtk > 0 && mPvEAutoPlaying)
			aAtk = Mathf.FloorToInt(aAtk / 3f + 0.5f);
		// Mirrors the leader attack using the last pet button and passive slot 114.
		mPetBtn[mPetBtn.Length - 1].mAtkData = new TAtkData(false);
		mPetBtn[mPetBtn.Length - 1].mAtkData.AllAtk = true;
		
		for(int i=0; i<mPetBtn[mPetBtn.Length - 1].mEnemy.Length; i++)
		{
			mPetBtn[mPetBtn.Length - 1].AtkHum(aAtk, ePuzzleElement.None, mPetBtn[mPetBtn.Length - 1].mEnemy[i], ref mPetBtn[mPetBtn.Length - 1].mAtkData, true, false);
			mPetBtn[mPetBtn.Length - 1].mEnemy[i].mRequestUpdateBlood = true;
		}
		yield return StartCoroutine(mPetBtn[mPetBtn.Length - 1].PlayAtkEmeny());
	}

	/// <summary>
	/// Poison hits only living enemies with a nonzero mBuff[144]. The damage is rounded half up
	/// (2.5 gives 3) and HP is floored at 0. The number shows through the first pet button's hit
	/// slot for that enemy index, starting and ending at the same point.
	/// </summary>
	public void DoPoisonDecHp()
	{
		for(int i=0; i<Self.mEnemy.Length; i++)
		{
			if(Self.mEnemy[i].mHp > 0 && Self.mEnemy[i].mBuff[144] != 0)
			{
				int aAtk = Mathf.FloorToInt(Self.mEnemy[i].mBuff[144] + 0.5f);
				Self.mEnemy[i].mHp = Mathf.Max(0, Self.mEnemy[i].mHp - aAtk);
				Self.mPetBtn[0].mEmenyHit[i].mElement = ePuzzleElement.None;
				StartCoroutine( Self.mPetBtn[0].mEmenyHit[i].PlayHitNum(Self.mEnemy[i].m2DPos.transform.position, Self.mEnemy[i].m2DPos.transform.position, aAtk, aAtk, ePuzzleEleRelation.None, 0.3f));
				Self.mEnemy[i].mRequestUpdateBlood = true;
			}
		}		
	}
	
	/// <summary>
	/// Turns on the upper colliders and enters Drag; LeaveDropState only turns them off and leaves
	/// mState as it is.
	/// </summary>
	public void GoDropState()
	{
		foreach(PuzzleCollider aCollider in mUpCollider)
			aCollider.gameObject.SetActive(true);
		mState = eState.Drag;
	}
	
	public void LeaveDropState()
	{
		foreach(PuzzleCollider aCollider in mUpCollider)
			aCollider.gameObject.SetActive(false);
	}

	/// <summary>
	/// Dispatches each frame by mode when the map system exists.
	/// </summary>
	private void Update()
	{
		if(MMapChanSys.Self != null)
		{
			switch(MMapChanSys.Self.mMode)
			{
			case ePuzzleMode.PvE:
				UpdatePvEState();
				break;
			case ePuzzleMode.SiegePvE:
				UpdateSiegePvEState();
				break;
			case ePuzzleMode.PvP:
				mPvP.Update();
				break;
			}
		}
		// ClearStageSec counts down in every mode and may end just below zero: 0.01 minus a 0.016
		// frame leaves -0.006, and counting then stops.
		if(PuzzleConst.ClearStageSec > 0)
			PuzzleConst.ClearStageSec -= Time.deltaTime;
	}
	
	/// <summary>
	/// Each case does one frame's step. States such as none, Downing and Attack only wait for a
	/// running coroutine to set mState.
	/// </summary>
	private void UpdatePvEState()
	{
		if(MMapChanSys.Self.mMode != ePuzzleMode.PvE)
			return;
		
		switch(mState)
		{
		case eState.none:
			break;
		case eState.AllStageInit:
			// VipBuyClearStage is used once: it is cleared and the stage goes straight to the
			// ending.
			if(PuzzleConst.VipBuyClearStage)
			{
				PuzzleConst.VipBuyClearStage = false;
				StartCoroutine(DoShowEnding());
			}
			else
			{
				Self.SetFightSpeed(0);
				StartCoroutine(PvEAllStageInit());
			}
			break;
		case eState.WaitSelectAuto:
			// Stays in WaitSelectAuto until an auto-clear stage is set, which forces auto play on.
			if(PuzzleConst.PvEAutoClearStage != 0)
			{
				mIsPvEAutoPlay = true;
				Self.DoAutoAtk(null);
			}
			break;
		case eState.StageInit:
			StartCoroutine(DoWalk());
			// The target selection is reset, and the saved PvE speed is applied only under auto
			// play.
			mTargetIdx = -1;
			if(mTarget != null)
				mTarget.SetActive(false);
			if(mIsPvEAutoPlay)
				SetFightSpeed(mAllFightSpeed.PvEFightSpeedIdx);
			break;
		case eState.StageLoad:
			StageInit();
			StartCoroutine( mStage.LoadStage() );
			// Setting none stops the load from restarting every frame; LoadStage drives the next
			// state.
			mState = eState.none;
			break;
		case eState.RoundInit:
			RoundInit();
			// GameMark bit 1 unset means the tutorial is not finished. WarStepTmp values 0 to 5
			// choose the guide step, and any other value leaves mStep as it was.
			if (!GMark.Is(GManData.mPlayer.GameMark, 1) )
			{
				if (MNewUserGuide.Self.WarStepTmp == 0)
				{
					MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.War_Step_1;
				}
				else if (MNewUserGuide.Self.WarStepTmp == 1)
				{
					MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.War_Step_4;
				}
				else if (MNewUserGuide.Self.WarStepTmp == 2)
				{
					MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.War_Step_6;
				}
				else if (MNewUserGuide.Self.WarStepTmp == 3)
				{
					MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.War_Step_Run2_1;
				}
				else if (MNewUserGuide.Self.WarStepTmp == 4)
				{
					MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.War_Step_Run2_3;
				}
				else if (MNewUserGuide.Self.WarStepTmp == 5)
				{
					MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.War_Step_Run2_5;
				}	
			}
			mState = eState.WaitDrag;
			mFlickerTime = PuzzleConst.GetEleFlickerTime();
			break;
		case eState.AutoSkill:
			// The && chain calls UseSkill(false) only for buttons that already pass the cheaper
			// checks. At most one skill fires per frame, the first eligible in button order, and
			// the state stays AutoSkill so the next frame can try again. When none can fire, the
			// round moves to BeforeDetermine.
			bool aIsUse = false;
			for(int i=0; i<mPetBtn.Length; i++)
			{
				if(mPetBtn[i].mNpcID != 0 && mPetBtn[i].mHp > 0 && mPetBtn[i].mSkill != 0 && mPetBtn[i].mSkillAct && mPetBtn[i].UseSkill(false))
				{
					mPetBtn[i].DoUseSkill();
					aIsUse = true;
					break;
				}
			}
			if(!aIsUse)
				mState = eState.BeforeDetermine;
			break;
		case eState.AfterSkill:
			// After a skill, a full kill wins over any further skills or input.
			if(IsEnemyAllKill())
				StartCoroutine( DoDrop());
			else if(mIsPvEAutoPlay)
				mState = eState.AutoSkill;
			else
				mState = eState.WaitDrag;
			break;
		case eState.WaitDrag:
			// Auto play hides the target, marks the round as auto-playing and hands control to
			// AutoSkill.
			if(mIsPvEAutoPlay)
			{
				if(mTarget != null)
					mTarget.SetActive(false);
				mTargetIdx = -1;
				mPvEAutoPlaying = true;
				StartCoroutine( SetAutoFightingPlaneVisible(true) );
				mState = eState.AutoSkill;
			}
			else
			{
				if(!mIsHeroHistory && !mAutoFightBtn.gameObject.activeSelf)
					mAutoFightBtn.gameObject.SetActive(true);

				StartCoroutine( SetAutoFightingPlaneVisible(false) );
				mPvEAutoPlaying = false;
				
				mFlickerTime -= Time.deltaTime;
				
				// mBuff[178] is a move timer that runs only while nonzero. Once it drops below
				// zero, for example 0.01 minus a 0.016 frame, it is zeroed and the round is forced
				// to resolve.
				if(Self.mPvEPlayer[0].mBuff[178] != 0)
					Self.mPvEPlayer[0].mBuff[178] -= Time.deltaTime;
				
				if(Self.mPvEPlayer[0].mBuff[178] < 0)
				{
					Self.mPvEPlayer[0].mBuff[178] = 0;
					Self.mState = eState.BeforeDetermine;
				}
					
				// Elements flicker as a hint each time GetEleFlickerTime seconds pass with no
				// move.
				if(mFlickerTime <= 0)
				{
					mFlickerTime = PuzzleConst.GetEleFlickerTime();
					StartCoroutine(FlickerEle());
				}
			}
			break;
		case eState.Drag:
			if(Self.mPvEPlayer[0].mBuff[178] != 0)
				Self.mPvEPlayer[0].mBuff[178] -= Time.deltaTime;
			
			if(Self.mPvEPlayer[0].mBuff[178] < 0)
			{
				// When time runs out mid-drag, the dragged element's sprite goes back to opaque
				// white, and the drag and cursor are cleared before forcing resolution.
				UISprite aPic = Self.mEleSprite[Self.mIndexMap[PuzzleEleBtn.mDragElement.mRange.mCol, PuzzleEleBtn.mDragElement.mRange.mRow]].mPic;
				aPic.color = new Color(1, 1, 1, 1);
				PuzzleEleBtn.mDragElement = null;
				PuzzleCursor.Clear();
				Self.mPvEPlayer[0].mBuff[178] = 0;
				Self.mState = eState.BeforeDetermine;
			}
			break;
		case eState.BeforeDetermine:
			// Waits while elements are still moving, then resets the first-pass flag and all
			// colour-clear attack rates before matching.
			if(mIsMoveEle)
				break;
			mFirstDetermine = true;
			mClear3ColorAtkRate = false;
			mClear4ColorAtkRate = false;
			mClear5ColorAtkRate = false;
			Array.Clear(mClearColorAtkRate, 0, mClearColorAtkRate.Length);
			if(mPvEAutoPlaying)
				mState = eState.AutoDetermine;
			else
				mState = eState.Determine;
			break;
		case eState.Determine:
			if(!GMark.Is( GManData.mPlayer.GameMark, 1 ))
			{
				MNewUserGuide.Self.HideTeachUI();
			}
			
			// set player attack
			DetermineLine();
			// An unchanged combo count means this pass found no new match.
			if(mCombo == mOldCombo) // when combo skill, do enemy ark after combo skill
			{
				if(mFirstDetermine)
					StartCoroutine(DoEnemyArk());
				else
					StartCoroutine(DoComboDouble());
			}
			else
			{
				// A new combo clears mFirstDetermine and starts the dispel animation, which brings
				// the flow back here for another pass.
				mFirstDetermine = false;
				mState = eState.DisPei;
				StartCoroutine(Dispel());
			}
			break;
		case eState.Down:
			// Removes cleared elements, refills the cursor elements, then animates the fall; the
			// animation moves mState on.
			DownElement();
			AddElement(); // update cursor elements
			StartCoroutine(DoDownElement());
			break;
		case eState.Downing:
			break;
		case eState.Attack:
			break;
		case eState.RoundFinish:
			// Finishing a round always leads to the kill check, which drops loot or starts the
			// next round.
			RoundFinish();
			mState = eState.AllKill;
			break;
		case eState.AllKill:
			if(IsEnemyAllKill())
				StartCoroutine( DoDrop());
			else
				mState = eState.RoundInit;
			break;
		case eState.StageFinish:
			// Ends the run after the last stage, or walks to the next one.
			if(mStage.IsFinish())
			{
				StartCoroutine(DoShowEnding());
			}
			else
			{
				mState = eState.StageInit;
			}
			break;
		case eState.Prize:
			// During the tutorial a fixed bonus is built locally, with WID 9001 and 16 EXP up to
			// step 3, or 9002 and 30 EXP after that, and the game returns to the lobby. Otherwise
			// the bonus is requested from the server.
			if (!GMark.Is( GManData.mPlayer.GameMark, 1 ))
			{
				GMsgWar.mIsGetBonus = true;
				TMissonResultSave aBonusData = new TMissonResultSave();
				aBonusData.ITAy = new TMissonResultItem[10];
				
				if (MNewUserGuide.Self.WarStepTmp <= 3)
				{
					aBonusData.WID = 9001;
					aBonusData.EXP = 16;
					aBonusData.MN = 0;
				}
				else
				{
					aBonusData.WID = 9002;
					aBonusData.EXP = 30;
					aBonusData.MN = 0;
				}
				
				GMsgWar.mBonusData = aBonusData;
				MNewUserGuide.Self.bShowWhenSecondWarUI = false;
	    		MGameSys.DoStartCoroutine(MMapChanSys.Self.ToLobby());
			}
			else
			{
				GMsgWar.Send_GetWarBonus_Msg(TFileWar.sNowWarID);
			}

			// Setting none makes sure the bonus is requested only once.
			mState = eState.none;
			if(PuzzleConst.PvEAutoClearStage != 0)
			{
				// Auto-clear stops when the next run's energy cost can't be paid or the item bags
				// are over their limit. On Saturday and Sunday, server time, the cost is halved
				// with integer division, so 15 becomes 7.
				DayOfWeek aDayWeek = GManData.mSeverTime.DotNETDateTime.DayOfWeek;
				ushort aUseEnergy = TFileWar.Self.mWar.FindData(PuzzleConst.PvEAutoClearStage).ENG;
				if(aDayWeek == DayOfWeek.Saturday || aDayWeek == DayOfWeek.Sunday) //if holiday,characters earn two times and cost half ub
				{
					if((aUseEnergy / 2) > GManData.mPlayer.Energy)
						PuzzleConst.PvEAutoClearStage = 0;
				}
				else
				{
					if(aUseEnergy > GManData.mPlayer.Energy)
						PuzzleConst.PvEAutoClearStage = 0;
				}
				if(GManData.mNowItemNum > GManData.mMaxItemNum)
						PuzzleConst.PvEAutoClearStage = 0;
				
				if(GManData.mNowEItemNum > GManData.mMaxEItemNum)
						PuzzleConst.PvEAutoClearStage = 0;
			}
			break;
		case eState.AutoDetermine:
			// Setting none first means the auto pass and its dispel start only once.
			mState = eState.none;
			PvEAutoDetermine();
			StartCoroutine(PvEAutoDispel());
			break;
		case eState.Quit:
		    // In standalone mode the game goes straight to the lobby. A finished tutorial also
		    // returns to the lobby unless already there. An unfinished tutorial instead marks bit
		    // 1 and sends the teach-finished message without a lobby call.
		    if(CSystem.sStandaloneFlag)
			{
				MGameSys.DoStartCoroutine(MMapChanSys.Self.ToLobby());
			}
			else
			{
				if(!GMark.Is( GManData.mPlayer.GameMark, 1 ))
				{
					if(MMapChanSys.Self.mScene != EScene.Lobby)
					{
						GMark.Is(ref GManData.mPlayer.GameMark, 1, true);
						GMsgCommon.Send_NewPlayerTeachFin_Msg();
					}
				}
				else
				{
					if(MMapChanSys.Self.mScene != EScene.Lobby)
						MGameSys.Self.StartCoroutine(MMapChanSys.Self.ToLobby());
				}
			}
			
			mState = eState.none;
			break;
		}
	}
	
	/// <summary>
	/// Siege rounds alternate between the bottom-button side (Btn states) and the upper side (Up
	/// states). Each side goes through skill, determine, dispel and drop, then the kill checks
	/// decide whether the fight ends or the pool refills.
	/// </summary>
	private void UpdateSiegePvEState()
	{
		if(MMapChanSys.Self.mMode != ePuzzleMode.SiegePvE)
			return;
		
		switch(mSiegePvEState)
		{
		case eSiegePvEState.StageInit:
			Self.SetFightSpeed(0);
			StartCoroutine(PvPStageInit());
			break;
		case eSiegePvEState.RoundInit:
			PvPUpRoundInit();
			PvPBtnRoundInit();
			ShowStartPvPBtn();
			// Auto siege starts the fight right away. The one-shot SiegePvEAutoWithFriend flag
			// skips straight to Complete; otherwise the round waits in Prepare at the saved PvP
			// speed.
			if(PuzzleConst.SiegePvEAuto)
				StartCoroutine( DoStartPvP());
			if(PuzzleConst.SiegePvEAutoWithFriend)
			{
				mSiegePvEState = eSiegePvEState.Complete;
				PuzzleConst.SiegePvEAutoWithFriend = false;
			}
			else
			{
				mSiegePvEState = eSiegePvEState.Prepare;
				SetFightSpeed(mAllFightSpeed.PvPFightSpeedIdx);
			}
			break;
		case eSiegePvEState.BtnSkill:
			// Enemies take their defend pose before the bottom side's skills play.
			foreach(PuzzlePvPEnemy aEnemy in mEnemy)
			{
				if(aEnemy != null)
					aEnemy.DoDef();
			}
			StartCoroutine(BtnSkill());
			break;
		case eSiegePvEState.BtnDetermine:
			PvPBtnRoundInit();
		    // true selects the bottom side, and the Up states pass false for the upper side.
		    DeterminePvP(true);
			mSiegePvEState = eSiegePvEState.BtnDisPei;
			StartCoroutine(PvPDispei(true));
			break;
		case eSiegePvEState.BtnDown:
			PvPDownElement();
			AddPvPBtnEle();
			StartCoroutine(DoPvPDownElement(true));
			break;
		case eSiegePvEState.BtnAllKill:
			// Enemies are checked after the bottom side's turn, and pets after the upper side's
			// turn.
			if(IsEnemyAllKill())
				StartCoroutine( DoPvPDrop());
			else
			{
				mSiegePvEState = eSiegePvEState.UpSkill;
			}
			break;
		case eSiegePvEState.UpSkill:
			foreach(PuzzlePvPEnemy aEnemy in mEnemy)
			{
				if(aEnemy != null)
					aEnemy.DoReady();
			}
			StartCoroutine(UpSkill());
			break;
		case eSiegePvEState.UpDetermine:
			PvPUpRoundInit();
		    DeterminePvP(false);
			mSiegePvEState = eSiegePvEState.UpDisPei;
			StartCoroutine(PvPDispei(false));
			break;
		case eSiegePvEState.UpDown:
			PvPDownElement();
			AddPvPUpEle();
			StartCoroutine(DoPvPDownElement(false));
			break;
		case eSiegePvEState.FillVacantPet:
			StartCoroutine(FillVacantPet());
			break;
		case eSiegePvEState.UpAllKill:
			if(IsPetAllKill())
				StartCoroutine( DoPvPShowDead());
			else
			{
				mSiegePvEState = eSiegePvEState.IsAllEleEpy;
			}
			break;
		case eSiegePvEState.IsAllEleEpy:
			// An empty board refills the element pool before the next bottom turn; otherwise the
			// loop returns to BtnSkill.
			if(IsAllEleEmpty())
			{
				StartCoroutine(PvPPoolInit());
			}
			else
			{
				mSiegePvEState = eSiegePvEState.BtnSkill;
			}
			break;
		case eSiegePvEState.Quit:
			if(CSystem.sStandaloneFlag)
			{
				MGameSys.DoStartCoroutine(MMapChanSys.Self.ToLobby());
			}
			else
			{
				if(MMapChanSys.Self.mScene != EScene.Lobby)
					MGameSys.Self.StartCoroutine(MMapChanSys.Self.ToLobby());
			}
			mSiegePvEState = eSiegePvEState.none;
			break;
		case eSiegePvEState.Complete:
			// Siege bonuses are requested with the player's NPID, and none stops a second request.
			if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
				GMsgWar.Send_GetWarBonus_Msg(TFileWar.sNowWarID);
			else if(MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
				GMsgWar.Send_GetWarBonus_Msg(GManData.mPlayer.NPID);
			mSiegePvEState = eSiegePvEState.none;
			break;
		}
	}
	
	/// <summary>
	/// Setting none keeps the state machine idle during the one-second pause before the pool
	/// refill.
	/// </summary>
	IEnumerator WaitToPoolInit()
	{
		mSiegePvEState = eSiegePvEState.none;
		yield return new WaitForSeconds(1);
		StartCoroutine(PvPPoolInit());
	}

	/// <summary>
	/// Does nothing unless IsFileLog is set. Each line is appended to FileLog.txt, relative to the
	/// working directory; StreamWriter with append true creates the file if it is missing.
	/// </summary>
	public static void AddFileLog(string[] aStrAy)
	{
		if(!IsFileLog)
			return;
		
        using (StreamWriter writer = new StreamWriter("FileLog.txt", true))
		{        
			foreach(string aStr in aStrAy)
				writer.WriteLine(aStr);

			writer.Close();
		}
	}

	void OpenChatEvent()
	{
		MGameSys.Self.mChatRoot.SetActive(true);
		MGameSys.Self.SetInfoBox();
		
		// The chat UI is built on first use and reused after that.
		if(TChatMgr.Self == null)
			MGameSys.DoStartCoroutine(BuildChatUI());
		else
			OpenChatUI();
	}
	
	IEnumerator BuildChatUI()
	{
		// The connection indicator stays open for as long as TChatMgr.Init runs.
		TConnectManager.Self.Open(true, 1);
		yield return MGameSys.DoStartCoroutine( TChatMgr.Init() );		
		TConnectManager.Self.Open(false, 1);
		OpenChatUI();
	}
	
	void OpenChatUI()
	{
		TChatMgr.Self.mChatUI.gameObject.SetActive(true);
		TChatMgr.Self.mChatUI.LookNewMsg();
	}
	
	public void CheckNewMsg()
	{
		// New messages make the icon pulse red in ping-pong; otherwise it tweens to white and its
		// colour is set back to mOriColor.
		if(MChatUI.HaveNewMsg())
		{
			mChatIcon.GetComponent<TweenColor>().enabled = true;
			TweenColor.Begin(mChatIcon.gameObject, 0.8f, Color.red);
			mChatIcon.GetComponent<TweenColor>().style = UITweener.Style.PingPong;
		}
		else
		{
			TweenColor.Begin(mChatIcon.gameObject, 0.8f, Color.white);
			mChatIcon.color = mOriColor;
		}		
	}

	public void SetFightSpeed(byte iSpeedIdx)
	{		
		// Returning early when the index is unchanged avoids refreshing the speed button for
		// nothing.
		if(mSpeedBtnIdx == iSpeedIdx)
			return;
		mSpeedBtnIdx = iSpeedIdx;
		UpdateSpeedBtn();
	}
}
