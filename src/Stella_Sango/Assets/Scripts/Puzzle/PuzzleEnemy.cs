/*
 * Drives one enemy unit on the puzzle battle screen. Awake builds its avatar holder, health bar,
 * round counter, crystals, treasure chest, catch bag and element arrows once, and the SetNPCID
 * overloads fill in stats from save or table data before BuildAvatar shows the unit. SubRound
 * counts mRemainRound down each round. Attack must run before PlayAttack, because PlayAttack shows
 * the damage that Attack stored in mAtkData.AtkAfter[0], and PlayAttack only proceeds once the
 * countdown is zero. GoDie plays the death and then the drop (chest or catch bag), which
 * TreasureGet, TokenGet or GetNpc later collect. A 2D anchor, m2DPos, follows the 3D body by
 * projecting it through both cameras.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PuzzleEnemy : PuzzleHum {

	/// <summary>
	/// Length in seconds of the round-number shrink in RoundAnim; FlashCD also uses it as the base
	/// span of one colour pulse.
	/// </summary>
	private const float ScaleAnimTime = 0.3f;
	/// <summary>
	/// Resting scale of the round-number label; RoundAnim starts at twice this and shrinks back to
	/// it.
	/// </summary>
	private Vector3 OrigRoundSacle = new Vector3(25, 35,1);
	private byte _mRemainRound;
	/// <summary>
	/// Countdown of rounds until this enemy attacks. Every assignment, even of the same value,
	/// rewrites the label and restarts RoundAnim. This only happens when the label exists, which is
	/// PvE mode only.
	/// </summary>
	public byte mRemainRound {
		get {return _mRemainRound;}
		set {
			_mRemainRound = value;
			if(mRemainRoundText != null) {
				mRemainRoundText.text = value.ToString();
				StartCoroutine(RoundAnim());
			}
		}
	}
	/// <summary>
	/// Value the countdown is reset to after each attack; the SetNPCID overloads choose it.
	/// </summary>
	public byte EachRoundAtk = 0;
	/// <summary>
	/// True while TokenBorn, TokenGet or GetNpc is moving a drop, so callers can wait for the
	/// animation.
	/// </summary>
	public bool mIsAnim = false;
	private Vector3 TokenOrigPos = Vector3.zero;
	private Vector3 TokenHighPos = new Vector3(0,100,0);
	private Vector3 CatchBagOrigPos = new Vector3(0,40,0);
	private Vector3 TreasureStart = new Vector3(0,80,-50);
	private Vector3 TreasureEnd = new Vector3(0,155,-50);
	private float TokenBornTime = 0.5f;
	/// <summary>
	/// Static, so one value sets the flight time of collected drops for every enemy.
	/// </summary>
	public static float GetDropTime = 0.5f;
	public int mTreasureMoney = 0;
	public int mMoney = 0;
	public ushort mTokenID = 0;
	public bool IsDieNotFinish = false;
	public		bool mAlyPlayHit = false;//自身回合是否播過hit的動作

	public SangoAvatar mAvatar = null;
	public GameObject m2DPos = null; // 不帶鏡頭移動的一切UnityGUI
	public UIFilledSprite mBloodSprite = null;
	public UISprite mBloodBackSprite = null;
	public GameObject[] mCrystal = null;
	public byte mCrystalIdx = 3;
	private GameObject mCatchBag = null;
	public GameObject mTreasure = null;
	public UILabel mTreasureText = null;
	public UILabel mRemainRoundText = null;
	public GameObject mRoundLabel = null;
	private BoxCollider mCollider = null;
	private GameObject mDropWeapon = null;
	private UISprite UpArrow = null;
	private UISprite DownArrow = null;

	/// <summary>
	/// Builds every child object once; the SetNPCID overloads and BuildAvatar later fill and reveal
	/// them. PvE-only parts (round label, catch bag, collider, arrows) stay null in other modes,
	/// and methods that use them depend on that mode.
	/// </summary>
	protected virtual void Awake () {
		mAvatar = this.AddComponent<SangoAvatar>();

		transform.parent = Puzzle.Self.mWall.transform;
		// The body lives under the wall with a tiny scale, which is why the child props below use
		// scales such as 80 or 100.
		transform.localScale = new Vector3(0.004f,0.004f,0.004f);
		transform.localPosition = mEmptyPos;

		// 2DPos
		m2DPos = new GameObject();
		m2DPos.name = "Enemy2DPos";
		m2DPos.transform.parent = Puzzle.Self.mUI.FindChild("Emeny");
		m2DPos.transform.localScale = Vector3.one;
		
		Object aBloodPrefab = Resources.Load("Puzzle/MonsterBlood") as GameObject;
		GameObject aBld = Object.Instantiate(aBloodPrefab) as GameObject;
		mBlood = aBld.GetComponent<UISlider>();
		mBloodSprite = aBld.GetComponentInChildren<UIFilledSprite>();
		mBloodBackSprite = aBld.GetComponentInChildren<UISprite>();
		aBld.transform.parent = m2DPos.transform;
		aBld.transform.localPosition = new Vector3(0,-12,-80);
		aBld.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
		// The health bar starts hidden; BuildAvatar shows it once a monster is loaded.
		aBld.SetActive(false);
		
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE) {
			Object aRoundPrefab = Resources.Load("Puzzle/RoundLabel") as GameObject;
			mRoundLabel = Object.Instantiate(aRoundPrefab) as GameObject;
			mRoundLabel.transform.parent = m2DPos.transform;
			mRoundLabel.transform.localPosition = PuzzleConst.EnemyRoundPos;
			mRoundLabel.transform.localScale = Vector3.one;
			mRemainRoundText = mRoundLabel.FindChild("Num").GetComponent<UILabel>();
			mRoundLabel.SetActive(false);
		}

		// Crystal
		mCrystal = new GameObject[12];
		mCrystalIdx = 3;
		for(int i = 1; i <= 5; i++) {
			Object aCrystalPrefab = Resources.Load("Puzzle/Crystal_0" + System.Convert.ToString(i)) as GameObject;
			mCrystal[i] = Object.Instantiate(aCrystalPrefab) as GameObject;
			mCrystal[i].transform.parent = transform;
			mCrystal[i].transform.localPosition = TokenOrigPos;
			mCrystal[i].transform.localRotation = Quaternion.Euler(new Vector3(270,0,0));
			mCrystal[i].SetActive(false);
		}
		Object aCoinPrefab = Resources.Load("Puzzle/Diamond") as GameObject;
		mCrystal[11] = Object.Instantiate(aCoinPrefab) as GameObject;
		mCrystal[11].transform.parent = transform;
		mCrystal[11].transform.localPosition = TokenOrigPos;
		mCrystal[11].transform.localRotation = Quaternion.Euler(new Vector3(270,0,0));
		mCrystal[11].SetActive(false);
		
		// Catch Bag
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE) {
			Object aBagPrefab = Resources.Load("Puzzle/catch bag") as GameObject;
			mCatchBag = Object.Instantiate(aBagPrefab) as GameObject;
			mCatchBag.transform.parent = transform;
			mCatchBag.transform.localPosition = CatchBagOrigPos;
			mCatchBag.transform.localEulerAngles = Vector3.zero;
			mCatchBag.transform.localScale = new Vector3(80,80,80);
			mCatchBag.SetActive(false);
		}
		
		// Treasure
		Object aTreasurPrefab = Resources.Load("Puzzle/Treasure BOX") as GameObject;
		mTreasure = Object.Instantiate(aTreasurPrefab) as GameObject;
		mTreasure.transform.parent = transform;
		mTreasure.transform.localPosition = Vector3.zero;
		mTreasure.transform.localEulerAngles = Vector3.zero;
		mTreasure.transform.localScale = new Vector3(100,100,100);
		mTreasure.SetActive(false);

		Object aTreaText = Resources.Load("Puzzle/Treasure Num") as GameObject;
		GameObject TreaTex = Object.Instantiate(aTreaText) as GameObject;
		TreaTex.transform.parent = transform;
		TreaTex.transform.localPosition = Vector3.zero;
		// Turned 180 degrees about Y so the text reads correctly from the camera side of the body.
		TreaTex.transform.localEulerAngles = new Vector3(0f,180f,0f);
		TreaTex.transform.localScale = new Vector3(35,50,1);
		TreaTex.SetActive(false);
		mTreasureText = TreaTex.GetComponent<UILabel>();
		
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE) {
			// Created as a solid collider here; BuildAvatar switches it to a trigger while a
			// monster is shown, and Clear and DoDieButDoNotClear switch it back.
			mCollider = this.AddComponent<BoxCollider>();
			mCollider.center = new Vector3(0,100,0);
			mCollider.size = new Vector3(100,200,100);
			mCollider.isTrigger = false;
		}

		// Arrow
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE) {
			Object aArrowPrefab = Resources.Load("Puzzle/Arrow") as GameObject;
			UpArrow = (Object.Instantiate(aArrowPrefab) as GameObject).GetComponent<UISprite>();
			UpArrow.gameObject.name = "UpArrow";
			UpArrow.spriteName = "ArrowUp";
			UpArrow.transform.parent = m2DPos.transform;
			UpArrow.transform.localScale = new Vector3(30,30,1);
			// The up arrow ping-pongs between y 32 and 39 every 0.5 s, while the down arrow below
			// moves from 32 to 25, so each bobs in the direction it points.
			TweenPosition aTween = UpArrow.gameObject.AddComponent<TweenPosition>();
			aTween.style = UITweener.Style.PingPong;
			aTween.duration = 0.5f;
			aTween.from = new Vector3(15,32,0);
			aTween.to = new Vector3(15,39,0);
			UpArrow.gameObject.SetActive(false);

			aArrowPrefab = Resources.Load("Puzzle/Arrow") as GameObject;
			DownArrow = (Object.Instantiate(aArrowPrefab) as GameObject).GetComponent<UISprite>();
			DownArrow.gameObject.name = "DownArrow";
			DownArrow.spriteName = "ArrowDown";
			DownArrow.transform.parent = m2DPos.transform;
			DownArrow.transform.localScale = new Vector3(30,30,1);
			aTween = DownArrow.gameObject.AddComponent<TweenPosition>();
			aTween.style = UITweener.Style.PingPong;
			aTween.duration = 0.5f;
			aTween.from = new Vector3(-15,32,0);
			aTween.to = new Vector3(-15,25,0);
			DownArrow.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the up arrow when Puzzle.GetRelation gives Generation for the incoming element against
	/// this enemy's, and the down arrow for Inhibition; any other relation shows neither. The
	/// arrows exist only in PvE mode, and an empty slot (mNpcID 0) never gets one.
	/// </summary>
	public void SetEleArrow(ePuzzleElement iEle) {
		if(mNpcID == 0) return;
		switch(Puzzle.GetRelation(iEle, mElement)) {
		case ePuzzleEleRelation.Generation:
			UpArrow.gameObject.SetActive(true);
			break;
		case ePuzzleEleRelation.Inhibition:
			DownArrow.gameObject.SetActive(true);
			break;
		}
	}

	public void DisappearEleArrow() {
		UpArrow.gameObject.SetActive(false);
		DownArrow.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Press handler that toggles this enemy as the player's chosen target. It acts only on
	/// press-down, only in the WaitDrag state, and only while the enemy is alive.
	/// </summary>
	void OnPress(bool aPress) {
		if(!aPress) return;
		if(Puzzle.Self.mState != Puzzle.eState.WaitDrag) return;
		if(mHp == 0) return;

		//新人教學
		if(!GMark.Is(GManData.mPlayer.GameMark,1)){
			if(TNewbieTeachMgr.Self.mUI.mStep 
			   != MNewbieTeachUI.TeachStringAyStep.War_Step_3)
				return;
			if(mIndex != 1
			   || Puzzle.Self.mTargetIdx == mIndex)
				return;
		}
		
		// Pressing the current target again clears it: mTargetIdx -1 means no target.
		if(Puzzle.Self.mTargetIdx == mIndex) {
			Puzzle.Self.mTargetIdx = -1;
			Puzzle.Self.mTarget.SetActive(false);
			return;
		}
		
		PlayTouch();
		Puzzle.Self.mTargetIdx = mIndex;
		Puzzle.Self.mTarget.transform.parent = m2DPos.transform;
		Puzzle.Self.mTarget.transform.localPosition = new Vector3(0,65,0);
		Puzzle.Self.mTarget.transform.localScale = new Vector3(100,100,0);
		// Turning the marker off and on forces it active again even if it was already showing, so
		// Unity runs its OnEnable handlers again under the new parent.
		Puzzle.Self.mTarget.SetActive(false);
		Puzzle.Self.mTarget.SetActive(true);

		if(!GMark.Is(GManData.mPlayer.GameMark,1)){
			MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.War_Step_5;
		}
	}
	
	/// <summary>
	/// Lowers the countdown by one and picks a stance. At 1 the enemy walks forward for 0.4 s and
	/// plays Ready. In the last stage round it plays Def, otherwise Idle. A countdown already at 0
	/// stays 0 and nothing animates.
	/// </summary>
	public IEnumerator SubRound() {
		if(mRemainRound <= 0) {
			mRemainRound = 0;
			yield break;
		}
		mRemainRound--;
		if(mRemainRound == 1) {
			yield return (StartCoroutine(
				Walk(transform.position + new Vector3(0,0,PuzzleStage.Self.GetWalkForward()), 0.4f)));
			PlayReady();
		} else if(Puzzle.Self.mStage.mRound == Puzzle.Self.mStage.mStageLen - 1) 
			PlayDef();
		else 
			PlayIdle();
		yield break;
	}
	
	/// <summary>
	/// Computes the damage this attack deals to mPvEPlayer[0] and applies it to that player's HP at
	/// once; PlayAttack only shows the result. Each reduction step multiplies by 1 minus a fraction
	/// capped at 1 and rounds half up. For example, mAtk 100 with a 0.2 element reduction gives 80;
	/// a camp reduction of 0.25 then gives 60. Any step that actually reduces sets the leader or
	/// friend jump flags that PlayAttack reads.
	/// </summary>
	public void Attack() {
		TFileMonsterDataC aMonsterData = TFileMonster.Self.mMonster.FindData(mAvatar.mNPCID);
		// In PvE the last stage round is the boss round; there, in new-war or auto-play mode, the
		// attack uses the close-up special sequence in PlayAttack.
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE
		&& Puzzle.Self.mStage.mRound == Puzzle.Self.mStage.mStageLen - 1) {
			if(Puzzle.Self.mIsNewWar || Puzzle.Self.mIsPvEAutoPlay) {
				mAtkData.IsSpAtk = true;
			}
		}

		mAtkData.AtkIdx = 0;
		mAtkData.AtkAfter[0] = mAtk;
		float aPer = 0;
		// Read before any damage is applied, so the last-stand check below uses the HP the player
		// had before this hit.
		bool aIsAlmostDead = Puzzle.Self.mPvEPlayer[0].IsAlmostDeadPassive(Puzzle.Self.mPvEPlayer[0].mHp);
		// 找出傷害的最高PER
		float aReduceHitPerMax = Puzzle.Self.mPvEPlayer[0].GetPvEReduceHitPer(mElement);
		aPer = 1f - Mathf.Min(1f, aReduceHitPerMax);
		if(aPer != 1f) {//觸發技能
			Puzzle.Self.mIsAskLeaderJump |= Puzzle.Self.mPvEPlayer[0].IsLeaderReduceHitPer(mElement);
			Puzzle.Self.mIsAskFriendJump |= Puzzle.Self.mPvEPlayer[0].IsFriendReduceHitPer(mElement);
		}
		mAtkData.AtkAfter[0] = Mathf.FloorToInt(mAtkData.AtkAfter[0] * aPer + 0.5f);
		
		aReduceHitPerMax = Puzzle.Self.mPvEPlayer[0].GetCampReduceHitPer(mCamp);
		aPer = 1f - Mathf.Min(1f, aReduceHitPerMax);
		if(aPer != 1f) {//觸發技能
			Puzzle.Self.mIsAskLeaderJump |= Puzzle.Self.mPvEPlayer[0].IsLeaderCampReduceHitPer(mCamp);
			Puzzle.Self.mIsAskFriendJump |= Puzzle.Self.mPvEPlayer[0].IsFriendCampReduceHitPer(mCamp);
		}
		mAtkData.AtkAfter[0] = Mathf.FloorToInt(mAtkData.AtkAfter[0] * aPer + 0.5f);
		
		aReduceHitPerMax = Puzzle.Self.mPvEPlayer[0].GetKindReduceHitPer(mKind);
		aPer = 1f - Mathf.Min(1f, aReduceHitPerMax);
		if(aPer != 1f) {//觸發技能
			Puzzle.Self.mIsAskLeaderJump |= Puzzle.Self.mPvEPlayer[0].IsLeaderKindReduceHitPer(mKind);
			Puzzle.Self.mIsAskFriendJump |= Puzzle.Self.mPvEPlayer[0].IsFriendKindReduceHitPer(mKind);
		}
		mAtkData.AtkAfter[0] = Mathf.FloorToInt(mAtkData.AtkAfter[0] * aPer + 0.5f);
		
		aPer = 1f - Mathf.Min(1f, Puzzle.Self.mPvEPlayer[0].mBuff[111]);
		mAtkData.AtkAfter[0] = Mathf.FloorToInt(mAtkData.AtkAfter[0] * aPer + 0.5f);
		
		// mBuff[137] is subtracted as a flat amount after rounding, for example 60 - 10 = 50. It
		// floors at 0 when the damage is not greater than it.
		aPer = Puzzle.Self.mPvEPlayer[0].mBuff[137];
		if(mAtkData.AtkAfter[0] > aPer) {
			mAtkData.AtkAfter[0] -= Mathf.FloorToInt(aPer + 0.5f);
		} else {
			mAtkData.AtkAfter[0] = 0;
		}
		
		aPer = 1f - Mathf.Min(1f, Puzzle.Self.mPvEPlayer[0].mPassive[111]);
		if(aPer != 1f) {
			Puzzle.Self.mIsAskLeaderJump |= Puzzle.Self.mPvEPlayer[0].mLeaderPassive[111];
			Puzzle.Self.mIsAskFriendJump |= Puzzle.Self.mPvEPlayer[0].mFriendPassive[111];
		}
		mAtkData.AtkAfter[0] = Mathf.FloorToInt(mAtkData.AtkAfter[0] * aPer + 0.5f);

		// The reduction from passive 112 applies only while the player is at full HP.
		if(Puzzle.Self.mPvEPlayer[0].mHp == Puzzle.Self.mPvEPlayer[0].mMaxHp) {
			aPer = 1f - Mathf.Min(1f, Puzzle.Self.mPvEPlayer[0].mPassive[112]);
			if(aPer != 1f) {
				Puzzle.Self.mIsAskLeaderJump |= Puzzle.Self.mPvEPlayer[0].mLeaderPassive[112];
				Puzzle.Self.mIsAskFriendJump |= Puzzle.Self.mPvEPlayer[0].mFriendPassive[112];
			}
			mAtkData.AtkAfter[0] = Mathf.FloorToInt(mAtkData.AtkAfter[0] * aPer + 0.5f);
		}
		
		Puzzle.Self.mPvEPlayer[0].mHp -= mAtkData.AtkAfter[0];
		// Receives the raw damage before HP is clamped below.
		Puzzle.Self.mPvEPlayer[0].RandomFightBack(mIndex, mAtkData.AtkAfter[0]);
		
		// Exactly 0 HP falls through to the else branch, so BeHitRndRecover still runs when the
		// hit leaves the player at exactly 0.
		if(Puzzle.Self.mPvEPlayer[0].mHp < 0) {
			Puzzle.Self.mPvEPlayer[0].mHp = 0;
		} else {
			Puzzle.Self.mPvEPlayer[0].BeHitRndRecover();
		}

		// If the player was flagged almost dead before the hit and now has 0 HP, HP is set back to
		// 1 and the passive 142 flags are raised.
		if(Puzzle.Self.mPvEPlayer[0].mHp == 0 && aIsAlmostDead) {
			Puzzle.Self.mIsAskLeaderJump |= Puzzle.Self.mPvEPlayer[0].mLeaderPassive[142];
			Puzzle.Self.mIsAskFriendJump |= Puzzle.Self.mPvEPlayer[0].mFriendPassive[142];
			Puzzle.Self.mPvEPlayer[0].mHp = 1;
		}
	}
	
	/// <summary>
	/// Plays the attack whose damage Attack already applied. It returns at once unless the
	/// countdown is 0, then resets the countdown to EachRoundAtk. The bolt starts 0.17 above the 2D
	/// anchor, the same offset mPosition uses, and ends at the player's health bar at the same
	/// depth.
	/// </summary>
	public IEnumerator PlayAttack() {
		if(mRemainRound > 0) yield break;
		mRemainRound = EachRoundAtk;
		Vector3 aSour = m2DPos.transform.position + new Vector3(0,0,-0.1f);
		aSour = new Vector3(aSour.x,aSour.y + 0.17f,aSour.z);
		Vector3 aDest = Puzzle.Self.mPvEPlayer[0].BloodPos();
		aDest = new Vector3(aDest.x, aDest.y, aSour.z);
		    
		Puzzle.Self.mAtkLight[mIndex].mElement = mElement;
		
		TFileMonsterDataC aMonsterData = TFileMonster.Self.mMonster.FindData(mAvatar.mNPCID);
		eSangoAnim aAnim = eSangoAnim.Atk1;
		// Outside the boss round, SC bodies may use every attack animation and other bodies only
		// the normal ones. In the boss round every body draws from the full set.
		if(Puzzle.Self.mStage.mRound != Puzzle.Self.mStage.mStageLen - 1) {
			eSangoAnim[] aAtkAnim = mAvatar.GetNormalAtkAnimAry();
			switch(mAvatar.mBodyType) {
			case "LB":
			case "LG":
			case "MB":
			case "MG":
				aAtkAnim = mAvatar.GetNormalAtkAnimAry();
				break;
			case "SC":
				aAtkAnim = mAvatar.GetAllAtkAnimAry();
				break;
			}
			aAnim = aAtkAnim[Random.Range(0, aAtkAnim.Length)];
		} 
		
		if(Puzzle.Self.mStage.mRound == Puzzle.Self.mStage.mStageLen - 1) {
			eSangoAnim[] aAtkAnim = mAvatar.GetAllAtkAnimAry();
			aAnim = aAtkAnim[Random.Range(0, aAtkAnim.Length)];
		}
		
		//攻擊動作
		float aSpeed = 1f;
		if(MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE) {
			aSpeed = 1f;
			StartCoroutine(mAvatar.PlayAnim(aAnim,0,aSpeed));
		} else {
			// The camera position is saved so it can be restored after the boss close-up, which
			// reparents the camera under this enemy.
			Vector3 aOldPos = Puzzle.Self.m3DCamera.transform.position;
			if(mAtkData.IsSpAtk) {
				yield return StartCoroutine(
					Puzzle.Self.PlayChgPlane(new Vector3(670f,0f,0f), new Vector3(0f,0f,0f), 0.15f));
				Puzzle.Self.mUI.gameObject.SetActive(false);
				Puzzle.Self.m3DCamera.transform.parent = this.transform;
				TFileWarDataC aData = TFileWar.Self.mWar.FindData(TFileWar.sNowWarID);
				Puzzle.Self.m3DCamera.transform.localPosition = PuzzleConst.WarCameraControl[(int)aData.Fov].BossPos;
				Puzzle.Self.m3DCamera.transform.localEulerAngles = PuzzleConst.mBossAtkCameraRot;
				// Full-screen viewport for the close-up; it is reset to PuzzleConst.WalkViewPort
				// afterwards.
				Puzzle.Self.m3DCamera.rect = new Rect(0, 0, 1, 1);
				
				mAvatar.SetBossParticleVisible(true);
				yield return StartCoroutine(Puzzle.Self.ChgPlaneFade(false,0.5f));
				Puzzle.Self.m2DCamera.gameObject.SetActive(false);
				// Here the close-up waits for the whole attack animation, while the other branches
				// start the animation and go straight on to the bolt.
				yield return StartCoroutine(mAvatar.PlayAnim(aAnim,0,aSpeed));
				mAvatar.SetBossParticleVisible(false);
				
				Puzzle.Self.m2DCamera.gameObject.SetActive(true);
				yield return StartCoroutine(
					Puzzle.Self.PlayChgPlane(new Vector3(670f,0f,0f), new Vector3(0f,0f,0f), 0.15f));
				Puzzle.Self.m3DCamera.transform.parent = null;
				Puzzle.Self.m3DCamera.transform.localPosition = aOldPos;
				Puzzle.Self.m3DCamera.transform.localEulerAngles = PuzzleConst.WalkRot;
				Puzzle.Self.m3DCamera.rect = PuzzleConst.WalkViewPort;
				Puzzle.Self.mUI.gameObject.SetActive(true);
				// Update2DPos does nothing while the camera has a parent, so it is called here,
				// after the camera is detached, to re-anchor the UI.
				Update2DPos();
				yield return StartCoroutine(Puzzle.Self.ChgPlaneFade(false,0.5f));
			} else {
				if(!Puzzle.Self.mIsPvEAutoPlay) {
					// Manual PvE plays the normal attack at double speed; auto-play keeps speed 1.
					aSpeed = 2f;
				}
				StartCoroutine(mAvatar.PlayAnim(aAnim,0,aSpeed));
			}	
		}
		
		//發射子彈
		yield return StartCoroutine(Puzzle.Self.mAtkLight[mIndex].DoJumpMove(aSour,aDest,Puzzle.Self.mAtkLightTime));
		StartCoroutine(Puzzle.Self.mPvEPlayer[0].SetBloodDeltaText(-mAtkData.AtkAfter[0]));
		StartCoroutine(Puzzle.Self.mMusic.PlayEffFormStream("Under_attack.mp3"));
		StartCoroutine(Puzzle.Self.mPvEPlayer[0].DoShockBlood());
		// Picks the hit panel from the player's remaining HP in tenths: 450 of 1000 gives 4. Full
		// HP gives 10, which is capped at 9.
		int iKind = Mathf.Min((int)((float)Puzzle.Self.mPvEPlayer[0].mHp * 10 / Puzzle.Self.mPvEPlayer[0].mMaxHp), 9);
		StartCoroutine(Puzzle.Self.HitedPanelAppear(0, Puzzle.Self.mJumpHitTime, iKind));
		Puzzle.Self.mPvEPlayer[0].mRequestUpdateBlood = true;
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE) {
			if(Puzzle.Self.mIsAskLeaderJump){
				StartCoroutine(Puzzle.Self.mPetBtn[0].UpBtn(Puzzle.mBloodMoveTime));
			}
			if(Puzzle.Self.mIsAskFriendJump){
				StartCoroutine(
					Puzzle.Self.mPetBtn[Puzzle.Self.mPetBtn.Length - 1].UpBtn(Puzzle.mBloodMoveTime));
			}	
			// In PvE the jump back waits until the health bar and any pet buttons have moved.
			yield return new WaitForSeconds(Puzzle.mBloodMoveTime + 0.5f);
		}
		// Jumps back to the slot position, only 0.05 high, over 1 second.
		StartCoroutine(JumpBack(GetOrigPos(),0.05f,1f));
		
	}
	
	/// <summary>
	/// Starts the label at twice OrigRoundSacle and shrinks it by OrigRoundSacle per ScaleAnimTime
	/// seconds. The last line snaps it exactly to the rest scale, because frame steps rarely land
	/// on 0.3 s.
	/// </summary>
	public IEnumerator RoundAnim() {
		mRemainRoundText.transform.localScale = OrigRoundSacle * 2;
		Vector3 aSacleV = -OrigRoundSacle / ScaleAnimTime;
		float aTime = 0;
		
		yield return (true);
		while(aTime < ScaleAnimTime) {
			aTime += Time.deltaTime;
			mRemainRoundText.transform.localScale += aSacleV * Time.deltaTime;
			yield return (true);
		}
		mRemainRoundText.transform.localScale = OrigRoundSacle;
	}
	
	/// <summary>
	/// Pulses the countdown label between white and red by moving the green and blue channels
	/// together, for as long as mNpcID is non-zero. Each half pulse is ScaleAnimTime times the
	/// remaining rounds, capped at 5: with 3 rounds left that is 0.9, and 5 or more gives 1.5, so
	/// the pulse speeds up as the attack nears.
	/// </summary>
	public IEnumerator FlashCD() {
		if(mRemainRoundText == null) {
			yield break;
		}
		float aTime = ScaleAnimTime;
		Color aColor = new Color(1,1,1,1);
		while(mNpcID != 0) {
			foreach(float aSin in FunMono.Sin(0, 90, aTime * Mathf.Min(mRemainRound, 5))) {
				aColor.g = aSin;
				aColor.b = aSin;
				mRemainRoundText.color = aColor;
				yield return (true);
			}
			foreach(float aSin in FunMono.Sin(90, 0, aTime * Mathf.Min(mRemainRound, 5))) {
				aColor.g = aSin;
				aColor.b = aSin;
				mRemainRoundText.color = aColor;
				yield return (true);
			}
		}
	}

	/// <summary>
	/// Runs the death sequence, then the mode's drop. A Hited animation in progress gets one more
	/// frame. Die speed depends on mode: PvE auto-play uses 0.8 in the boss round and 1 otherwise,
	/// manual PvE uses 1 for the boss and 2 otherwise, and every other mode uses 1.
	/// </summary>
	public override IEnumerator GoDie() {
		if(mRoundLabel != null) {
			mRoundLabel.SetActive(false);
		}
		
		//等待hit播完
		if(mAvatar.IsPlaying(eSangoAnim.Hited)) yield return (true);

		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE) {
			if(Puzzle.Self.mIsPvEAutoPlay) {
				if(Puzzle.Self.mStage.mRound == Puzzle.Self.mStage.mStageLen - 1) {
					mAvatar.StopAnim();
					yield return StartCoroutine(mAvatar.CoPlayAnimSpeed(eSangoAnim.Die, 0.8f));
				} else {
					mAvatar.StopAnim();
					yield return StartCoroutine(mAvatar.CoPlayAnimSpeed(eSangoAnim.Die, 1f));
				}
			} else {
				if(Puzzle.Self.mStage.mRound == Puzzle.Self.mStage.mStageLen - 1) {
					mAvatar.StopAnim();
					yield return StartCoroutine(mAvatar.CoPlayAnimSpeed(eSangoAnim.Die, 1f));
				} else {
					mAvatar.StopAnim();
					yield return StartCoroutine(mAvatar.CoPlayAnimSpeed(eSangoAnim.Die, 2f));
				}
			}
		} else {
			mAvatar.StopAnim();
			yield return StartCoroutine(mAvatar.CoPlayAnimSpeed(eSangoAnim.Die, 1f));
		}

		// The shrink is not awaited, so it overlaps with the UI teardown and drop below.
		StartCoroutine(DieScale(2));
		
		// 消失
		DoDieButDoNotClear();
		UpdatePos();
		if(Puzzle.Self.mTargetIdx == mIndex) Puzzle.Self.mTargetIdx = -1;
		
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE) {
			if(CSystem.sStandaloneFlag) {
				yield return StartCoroutine(DoDisConnectPvEDrop());
			} else {
				yield return StartCoroutine(DoConnectPvEDrop());
			}
		}
		if(MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE) {
			if(!CSystem.sStandaloneFlag) {
				// SiegePvE requires this component to be a PuzzlePvPEnemy; the cast throws
				// otherwise.
				yield return StartCoroutine(((PuzzlePvPEnemy)this).DoConnectPvPDrop());
			}
		}
	}
	/// <summary>
	/// Shrinks the body and its shadow to 80% over iTime seconds, stopping early if the role object
	/// goes away.
	/// </summary>
	private IEnumerator DieScale(float iTime) {
		if(mAvatar.oRole == null) yield break;
		Vector3 aSour = mAvatar.oRole.transform.localScale;
		Vector3 aDest = aSour * 0.8f;
		foreach(Vector3 aScale in FunMono.Line(aSour, aDest, iTime)) {
			if(mAvatar.oRole == null) break;
			mAvatar.oRole.transform.localScale = aScale;
			mAvatar.mShadow.transform.localScale = aScale;
			yield return null;
		}
	}

	/// <summary>
	/// Answers the same mode and connection question that GoDie uses to pick its drop routine,
	/// without playing anything.
	/// </summary>
	private bool IsDrop() {
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE) {
			if(CSystem.sStandaloneFlag) {
				return IsDisConnectPvEDrop();
			} else {
				return IsConnectPvEDrop();
			}
		}
		if(MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE) {
			if(!CSystem.sStandaloneFlag) {
				return ((PuzzlePvPEnemy)this).IsConnectPvPDrop();
			}
		}
		return false;
	}
	#region 單機的Drop
	private bool IsDisConnectPvEDrop() {
		return (PuzzleStage.Self.mStage.DataAy[PuzzleStage.Self.mRound][mIndex].Drop != 0);
	}
	/// <summary>
	/// The standalone stage table codes the drop: 2 captures the NPC into the bag, 1 shows a closed
	/// chest, and anything else parks the enemy at mEmptyPos.
	/// </summary>
	private IEnumerator DoDisConnectPvEDrop() {
		switch(PuzzleStage.Self.mStage.DataAy[PuzzleStage.Self.mRound][mIndex].Drop) {
		case 2:
			yield return StartCoroutine(CatchNpc());
			break;
		case 1:
			mTreasure.SetActive(true);
			mTreasure.animation.Play("Treasure BOX CLOSE",PlayMode.StopSameLayer);
			break;
		default:
			transform.localPosition = mEmptyPos;
			break;
		}
		yield break;
	}
	#endregion
	#region 有連線的Drop
	private bool IsConnectPvEDrop() {
		return (GMsgWar.mData.DataAy[PuzzleStage.Self.mRound].DataAy[mIndex].MK != 0);
	}
	/// <summary>
	/// Online drop marks come from the war message for this round and slot. Mark 0 shows the chest
	/// and mark 1 runs the capture, so one enemy can do both.
	/// </summary>
	private IEnumerator DoConnectPvEDrop() {
		if(GMark.Is(GMsgWar.mData.DataAy[PuzzleStage.Self.mRound].DataAy[mIndex].MK,0)) {
			TreasureAppear();
		} 
		if(GMark.Is(GMsgWar.mData.DataAy[PuzzleStage.Self.mRound].DataAy[mIndex].MK,1)) {
			yield return StartCoroutine(CatchNpc());
		}
	}
	#endregion
	/// <summary>
	/// Shows the crystal for a token index and bounces it: 1 to slot 3, 2 to 5, 3 to 1, 4 to 2, 5
	/// to 4 and 11 to 11. The half sine from 0 to 180 degrees raises it to TokenHighPos and brings
	/// it back down over TokenBornTime.
	/// </summary>
	public IEnumerator TokenBorn(byte iIndex) {
		switch(iIndex) {
		case 1:
			mCrystalIdx = 3;
			break;
		case 2:
			mCrystalIdx = 5;
			break;
		case 3:
			mCrystalIdx = 1;
			break;
		case 4:
			mCrystalIdx = 2;
			break;
		case 5:
			mCrystalIdx = 4;
			break;
		case 11:
			mCrystalIdx = 11;
			break;
		default:
			yield return null;
			break;
		}
		mIsAnim = true;
		mCrystal[mCrystalIdx].transform.localPosition = TokenOrigPos;
		mCrystal[mCrystalIdx].SetActive(true);
		Puzzle.Self.mGamePanel.Refresh();
		yield return null;
		float aHigh = TokenHighPos.y - TokenOrigPos.y;
		foreach(float aSin in FunMono.Sin(0, 180, TokenBornTime)) {
			mCrystal[mCrystalIdx].transform.localPosition = TokenOrigPos + new Vector3(0, aHigh * aSin, 0);
			yield return null;
		}
		mIsAnim = false;
	}
	
	/// <summary>
	/// Flies the current crystal to the token counter and adds one token. The counter lives on the
	/// 2D camera, so its position goes through screen space into the 3D camera at the crystal's
	/// depth.
	/// </summary>
	public IEnumerator TokenGet() {
		mIsAnim = true;
		mCrystal[mCrystalIdx].transform.localPosition = TokenOrigPos;
		yield return (true);
		Vector3 aSour = mCrystal[mCrystalIdx].transform.position + new Vector3(0f,0f,-0.1f);
		Vector3 aDest = Puzzle.Self.mTokenNumText.gameObject.transform.position;

		aDest = Puzzle.Self.m2DCamera.WorldToScreenPoint(aDest);
		aDest = Puzzle.Self.m3DCamera.ScreenToWorldPoint(new Vector3(aDest.x,aDest.y,Vector3.Distance(Puzzle.Self.m3DCamera.transform.position,aSour)));
		
		//取銅錢貝茲曲線點
		Vector3 aCurvePos = new Vector3(aSour.x,Mathf.Max(aSour.y,aDest.y),aSour.z);

		float aTime = 0;
		
		yield return (false);
		while(aTime < GetDropTime) {
			aTime += Time.deltaTime;
			mCrystal[mCrystalIdx].transform.position = Extension.QuBezier(aSour, aDest, aCurvePos, aTime / GetDropTime);
			yield return (false);
		}
		mCrystal[mCrystalIdx].transform.position = aDest;
		mCrystal[mCrystalIdx].SetActive(false);
		// Parks the whole enemy at mEmptyPos once the drop is collected.
		transform.localPosition = mEmptyPos;
		Puzzle.Self.mTokenNum++;
		mIsAnim = false;
	}
	
	/// <summary>
	/// Capture drop: lowers the bag from y 100 to CatchBagOrigPos over TokenBornTime, then clears
	/// the enemy under it, waits for the bag's idle animation and switches to the tune-on clip. The
	/// bag exists only in PvE mode.
	/// </summary>
	public IEnumerator CatchNpc() {
		Puzzle.Self.mCatchBagLight.transform.parent = transform;
		Puzzle.Self.mCatchBagLight.transform.localPosition = Vector3.zero;
		Puzzle.Self.mCatchBagLight.transform.localScale = Vector3.one * 2;
		Puzzle.Self.mCatchBagLight.SetActive(true);
		StartCoroutine(Puzzle.Self.mMusic.PlayEffFormStream("Get_NPC.wav"));
		
		// 垂下
		mCatchBag.transform.localPosition = new Vector3(0,100,0);
		mCatchBag.transform.localEulerAngles = Vector3.zero;
		mCatchBag.SetActive(true);
		mCatchBag.animation.Play("catch idle");
		foreach(Vector3 aPos in FunMono.Line(new Vector3(0,100,0), CatchBagOrigPos, TokenBornTime)) {
			mCatchBag.transform.localPosition = aPos;
			yield return null;
		}
		Clear();
		// 發光
		while(mCatchBag.animation.IsPlaying("catch idle")) yield return null;
		Puzzle.Self.mCatchBagLight.SetActive(false);
		mCatchBag.transform.localEulerAngles = Vector3.zero;
		mCatchBag.animation.Play("catch tune on");
	}
	
	/// <summary>
	/// Same arc flight as TokenGet, using the bag; it also adds one to mTokenNum but leaves the
	/// enemy's position as it is.
	/// </summary>
	public IEnumerator GetNpc() {
		mIsAnim = true;
		mCatchBag.transform.localPosition = CatchBagOrigPos;
		yield return (true);
		Vector3 aSour = mCatchBag.transform.position;
		Vector3 aDest = Puzzle.Self.mTokenNumText.gameObject.transform.position;
		
		aDest = Puzzle.Self.m2DCamera.WorldToScreenPoint(aDest);
		aDest = Puzzle.Self.m3DCamera.ScreenToWorldPoint(new Vector3(aDest.x,aDest.y,Vector3.Distance(Puzzle.Self.m3DCamera.transform.position,aSour)));
		
		//取銅錢貝茲曲線點
		Vector3 aCurvePos = new Vector3(aSour.x,Mathf.Max(aSour.y,aDest.y),aSour.z);
		float aTime = 0;
		
		yield return (false);
		while(aTime < GetDropTime) {
			aTime += Time.deltaTime;
			mCatchBag.transform.position = Extension.QuBezier(aSour, aDest, aCurvePos, aTime / GetDropTime);
			yield return (false);
		}
		mCatchBag.transform.position = aDest;
		mCatchBag.gameObject.SetActive(false);
		Puzzle.Self.mTokenNum++;
		mIsAnim = false;
	}
	
	private void TreasureAppear() {
		mTreasure.SetActive(true);
		mTreasure.animation.Play("Treasure BOX CLOSE",PlayMode.StopSameLayer);
	}

	/// <summary>
	/// Opens the chest, counts the money label up over ScaleAnimTime and, meanwhile, floats it from
	/// TreasureStart to TreasureEnd over GetDropTime. It then hides both and parks the enemy.
	/// </summary>
	public IEnumerator TreasureGet(int aMoney) {
		float aTime = GetDropTime;
		mTreasure.SetActive(true);
		mTreasureText.gameObject.SetActive(true);
		mTreasure.animation.Play("Treasure BOX OPEN",PlayMode.StopSameLayer);
		
		StartCoroutine(TreasureMove(aMoney,ScaleAnimTime));
		
		foreach(Vector3 aPos in FunMono.Line(TreasureStart, TreasureEnd, aTime)) {
			mTreasureText.transform.localPosition = aPos;
			yield return (true);
		}

		mTreasure.SetActive(false);
		mTreasureText.gameObject.SetActive(false);
		transform.localPosition = mEmptyPos;
	}
	/// <summary>
	/// Rewrites the label with each integer FunMono.Line yields from 0 to aMoney, shown with a plus
	/// sign.
	/// </summary>
	public IEnumerator TreasureMove(int aMoney,float aTime) {
		foreach(int aM in FunMono.Line(0,aMoney,aTime)) {
			mTreasureText.text = ("+" + aM.ToString());
			yield return (true);
		}
	}
	
	/// <summary>
	/// Moves the body in a straight line while turning it to face the camera and keeping the 2D
	/// anchor on it each frame, then returns to Idle.
	/// </summary>
	public IEnumerator Walk(Vector3 aDest,float aTime) {
		Vector3 aSour = transform.position;
		StartCoroutine(mAvatar.PlayAnim(eSangoAnim.Walk));
		
		foreach(Vector3 aPos in FunMono.Line(aSour, aDest, aTime)) {
			transform.position = aPos;
			FaceCamera();
			Update2DPos();
			yield return (true);
		}
		StartCoroutine(mAvatar.PlayAnim(eSangoAnim.Idle));
	}
	
	/// <summary>
	/// Arcs the body from its current position to aDest over aTime, with FunMono.SinY supplying the
	/// height. It stops if the puzzle has been torn down mid-jump.
	/// </summary>
	public IEnumerator JumpBack(Vector3 aDest,float aHigh,float aTime) {
		Vector3 aSour = transform.position;
		StartCoroutine(mAvatar.PlayAnimTime(eSangoAnim.Jump,aTime));
		foreach(Vector3 aPos in FunMono.SinY(aSour, aDest, aHigh, aTime)) {
			if(Puzzle.Self == null) yield break;
			transform.position = aPos;
			FaceCamera();
			Update2DPos();
			yield return (true);
		}
		PlayIdle();
	}
	
	public void CloseAllEleLight() {
	}
	
	/// <summary>
	/// Below 20% HP (for example 150 of 1000) the Weak pose replaces Ready. At exactly 0 HP the
	/// check fails and Ready plays.
	/// </summary>
	public void PlayReady() {
		if(mHp != 0 && (float)mHp / (float)mMaxHp < 0.2f) {
			StartCoroutine(mAvatar.PlayAnim(eSangoAnim.Weak));
			return;
		}
		StartCoroutine(mAvatar.PlayAnim(eSangoAnim.Ready)); 
		return;
    }
	
	public void PlayIdle() {
		if(mHp != 0 && (float)mHp / (float)mMaxHp < 0.2f) {
			StartCoroutine(mAvatar.PlayAnim(eSangoAnim.Weak));
			return;
		}
		StartCoroutine(mAvatar.PlayAnim(eSangoAnim.Idle)); 
    }
	
	/// <summary>
	/// SC bodies play Idle in place of Def.
	/// </summary>
	public void PlayDef() {
		if(mHp != 0 && (float)mHp / (float)mMaxHp < 0.2f) {
			StartCoroutine(mAvatar.PlayAnim(eSangoAnim.Weak));
			return;
		}
		if(mAvatar.mBodyType == "SC") {
			StartCoroutine(mAvatar.PlayAnim(eSangoAnim.Idle)); 
		} else {
			StartCoroutine(mAvatar.PlayAnim(eSangoAnim.Def)); 
		}
	}
	
	/// <summary>
	/// Plays a touch reaction by body type. With int arguments Random.Range excludes its upper
	/// bound, so the B lists use every entry, while the G lists, bounded by Length - 1, pick only
	/// their first three weak or first four normal entries. Other body types, or 0 HP for MB, LB,
	/// MG and LG, play nothing.
	/// </summary>
	public void PlayTouch() {
		//全能bodytype播玩家抓動作
		if(mAvatar.mBodyType == "SC") {
			StartCoroutine(mAvatar.PlayAnim(eSangoAnim.Playertouch));
			return;
		}
		//中甲男＆雙劍男＆弓男＆杖男＆女藥水男＆弩男＆輕弓男＆奶男＆弓塔不播三種動作
		if(mAvatar.mBodyType == "MB" || mAvatar.mBodyType == "LB") {
			if(mHp != 0) {
				if((float)mHp / (float)mMaxHp < 0.2f) {
					int aIdx = Random.Range(0,mAnimBWeekTouchAy.Length);
					StartCoroutine(mAvatar.PlayAnim(mAnimBWeekTouchAy[aIdx]));
					return;
				}
				int aIdx2 = Random.Range(0,mAnimBTouchAy.Length);
				StartCoroutine(mAvatar.PlayAnim(mAnimBTouchAy[aIdx2]));
				return;
			}
		}
		//鐮刀＆大斧＆長鎚不播兩種動作
		if(mAvatar.mBodyType == "MG" || mAvatar.mBodyType == "LG") {
			if(mHp != 0) {
				if((float)mHp / (float)mMaxHp < 0.2f) {
					int aIdx = Random.Range(0,mAnimGWeekTouchAy.Length - 1);
					StartCoroutine(mAvatar.PlayAnim(mAnimGWeekTouchAy[aIdx]));
					return;
				}
				int aIdx2 = Random.Range(0,mAnimGTouchAy.Length - 1);
				StartCoroutine(mAvatar.PlayAnim(mAnimGTouchAy[aIdx2]));
				return;
			}
		}
	}

	private eSangoAnim[] mAnimGWeekTouchAy = {
				eSangoAnim.Dizzy,
				eSangoAnim.Fear,
				eSangoAnim.Cry,
				eSangoAnim.Dull,
				};
	private eSangoAnim[] mAnimGTouchAy = {
				eSangoAnim.Kiss,
				eSangoAnim.Shy,
				eSangoAnim.Cheer,
				eSangoAnim.Pride,
				eSangoAnim.Smile,
				};
	private eSangoAnim[] mAnimBWeekTouchAy = {
				eSangoAnim.Dull,
				eSangoAnim.Fear,
				eSangoAnim.Orz,
				eSangoAnim.Dodge,
				};
	private eSangoAnim[] mAnimBTouchAy = {
				eSangoAnim.Angry,
				eSangoAnim.Provoke,
				eSangoAnim.Surprise,
				eSangoAnim.Salute,
				};
	
	
	/// <summary>
	/// Loads from a save item; ID 0 leaves the slot untouched. In PvE the countdown is 2 to 5 in
	/// the boss round and 6 to 11 otherwise, since the int upper bound is exclusive. Stats come
	/// from base.SetNPCID before the avatar is built.
	/// </summary>
	public virtual IEnumerator SetNPCID(TSaveItem aItem) {
		if(aItem.ID == 0) {
			yield break;
		}
		gameObject.SetActive(true);
		
		base.SetNPCID(aItem);
		m2DPos.SetActive(true);
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE) {
			if(Puzzle.Self.mStage.mRound == Puzzle.Self.mStage.mStageLen - 1) {
				EachRoundAtk = (byte)Random.Range(2,6);
			} else {
				EachRoundAtk = (byte)Random.Range(6,12);
			}
		}
		mRemainRound = EachRoundAtk;
		yield return (StartCoroutine(BuildAvatar(aItem.ID)));
	}
	public IEnumerator PreLoadNpcID(TFileMMonDataC aData) {
		yield return StartCoroutine(SangoAvatar.PreLoadNpcID(aData.MID));
		yield return StartCoroutine(SangoAvatar.PreLoadWeapon(aData.WID));
	}
	public IEnumerator PreLoadNpcID(TFileDMonsterDataC aData) {
		yield return StartCoroutine(SangoAvatar.PreLoadNpcID(aData.MID));
		yield return StartCoroutine(SangoAvatar.PreLoadWeapon(aData.WID));
	}
	
	/// <summary>
	/// aPower is a percentage: 150 scales ATK 200 to 300 and HP 1000 to 1500, each floored. The
	/// first countdown is ATR itself, and later ones are drawn from 2 to ATR. When ATR is 1 or less
	/// the range collapses and gives 2.
	/// </summary>
	public virtual IEnumerator SetNPCID(TFileMMonDataC aData,ushort aPower) {
		if(aData.MID == 0) {
			yield break;
		}
		gameObject.SetActive(true);
		
		float aPowerScale = aPower / 100f;
		TFileMonsterDataC aMonsterData = TFileMonster.Self.mMonster.FindData(aData.MID);
		mElement = (ePuzzleElement)aMonsterData.EME;
		
		EachRoundAtk = (byte)Random.Range(2,Mathf.Max(2,aData.ATR + 1));
		mRemainRound = aData.ATR;
		
		mNpcID = aData.MID;
		mAtk = Mathf.FloorToInt(aData.ATK * aPowerScale);
		mMaxHp = Mathf.FloorToInt(aData.HP * aPowerScale);
		mHp = mMaxHp;
		mDef = Mathf.FloorToInt(aData.DEF * aPowerScale);

		mTreasureMoney = aData.BMN;
		mMoney = aData.MN;
		mTokenID = aData.IID;
		yield return StartCoroutine(BuildAvatar(aData.MID));
		yield return StartCoroutine(mAvatar.SetWeapon(aData.WID));
	}
	
	/// <summary>
	/// Uses table stats as they are: the first countdown comes from FAT and later ones from ATR.
	/// </summary>
	public virtual IEnumerator SetNPCID(TFileDMonsterDataC aData) {
		if(aData.MID == 0) {
			yield break;
		}
		gameObject.SetActive(true);
		TFileMonsterDataC aMonsterData = TFileMonster.Self.mMonster.FindData(aData.MID);
		mElement = (ePuzzleElement)aMonsterData.EME;
		
		EachRoundAtk = aData.ATR;
		mRemainRound = aData.FAT;
		
		mNpcID = aData.MID;
		mAtk = aData.ATK;
		mMaxHp = aData.HP;
		mHp = mMaxHp;
		mDef = aData.DEF;
		
		mTreasureMoney = aData.BMN;
		mMoney = aData.MN;
		mTokenID = aData.IID;
		yield return StartCoroutine(BuildAvatar(aData.MID));
		yield return StartCoroutine(mAvatar.SetWeapon(aData.WID));
	}
	
	public virtual IEnumerator SetNPCID(TFileDPushMapMonsterC iData) {
		
		yield return null;
	}

	/// <summary>
	/// Loads the avatar model, then shows the unit unless the monster table has no entry for iID.
	/// In that case the bar and label stay hidden. Bosses get the boss health bar; others get a bar
	/// width that depends on the enemy count.
	/// </summary>
	public IEnumerator BuildAvatar(int iID) {
		mBloodSprite.spriteName = PuzzleHum.mBloodColor[(byte)mElement];
		
		if(QualitySettings.GetQualityLevel() == 0) {
			yield return StartCoroutine(mAvatar.SetNPCID(iID));
		} else {
			yield return StartCoroutine(mAvatar.SetNPCID(iID));
		}
		TFileMonsterDataC aMonsterData = TFileMonster.Self.mMonster.FindData(iID);
		if(aMonsterData.ID == 0) {
			yield break;
		}
		
		UpdatePos();
		// Projects the body into the 2D camera at depth 0.2 so the bar and label start over it;
		// Update2DPos later uses 0.1.
		Vector3 aPos = Puzzle.Self.m3DCamera.WorldToScreenPoint(transform.position);
		m2DPos.transform.position = Puzzle.Self.m2DCamera.ScreenToWorldPoint(new Vector3(aPos.x,aPos.y,0.2f));
		m2DPos.SetActive(true);
		mAvatar.oRole.SetActive(true);
		mBlood.gameObject.SetActive(true);
		if(mRoundLabel != null) {
			mRoundLabel.SetActive(true);
		}
		if(mCollider != null) {
			mCollider.isTrigger = true;
		}
		
		// At the lowest quality level every child under the weapon is hidden.
		if(QualitySettings.GetQualityLevel() == 0 && mAvatar.mWeapon != null) {
			int aNum = mAvatar.mWeapon.transform.GetChildCount();
			for(int i = 0; i < aNum; i++) {
				mAvatar.mWeapon.transform.GetChild(i).gameObject.SetActive(false);
			}
		}

		PlayIdle();
		StartCoroutine(FlashCD());
		mRequestUpdateBlood = true;
		if(Puzzle.Self.mStage.mRound == Puzzle.Self.mStage.mStageLen - 1) {
			SetBossBloodScale();
		} else {
			SetBloodScale();
		}
	}
	
	private void SetBloodScale() {
		mBlood.transform.localScale = 
			new Vector3(0.5f * PuzzleConst.BloodScale[Puzzle.Self.mEnemyNum],0.5f,0.5f);
	}
	
	private void SetBossBloodScale() {
		string aBossGaugeName = string.Empty;
		// Chooses the boss bar fill sprite from the element's numeric value; 0 gets the empty
		// sprite.
		switch((byte)mElement) {
		case 0:
			aBossGaugeName = "MonsterBlood_Boss_Empty";
			break;
		case 1:
			aBossGaugeName = "MonsterBlood_Boss_Filled_4";
			break;
		case 2:
			aBossGaugeName = "MonsterBlood_Boss_Filled_1";
			break;
		case 3:
			aBossGaugeName = "MonsterBlood_Boss_Filled_2";
			break;
		case 4:
			aBossGaugeName = "MonsterBlood_Boss_Filled_5";
			break;
		case 5:
			aBossGaugeName = "MonsterBlood_Boss_Filled_3";
			break;
		}
		mBloodSprite.spriteName = aBossGaugeName;
		mBlood.transform.localScale = 
			new Vector3(0.5f * PuzzleConst.BossBloodScale[Puzzle.Self.mEnemyNum],0.5f,0.5f);
		mBloodBackSprite.spriteName = "MonsterBlood_Boss_Empty";
	}
	
	public IEnumerator BuildNpcBoss() {
		TFileMonsterDataC aMonsterData = TFileMonster.Self.mMonster.FindData(mNpcID);
		mAvatar.BuildBossParticle(aMonsterData);
		
		yield return null;
	}
	
	/// <summary>
	/// An empty slot is left alone. Otherwise the avatar is cleared and the object stays active,
	/// with its UI hidden and the collider back to solid.
	/// </summary>
	public override void Clear() {
		if(mNpcID == 0) return;
		
		base.Clear();
		gameObject.SetActive(true);
		mAvatar.Clear();
		StopCoroutine("FlashCD");
		
		m2DPos.SetActive(false);
		if(mCollider != null) {
			mCollider.isTrigger = false;
		}
	}

	public void DoDieButDoNotClear() {
		StopCoroutine("FlashCD");
		m2DPos.SetActive(false);
		if(mCollider != null) {
			mCollider.isTrigger = false;
		}
	}

	public override void RoundInit() {
		base.RoundInit();
		mAlyPlayHit = false;
	}

	/// <summary>
	/// Resets rewards and the drop token, clears any monster, then parks the enemy at mEmptyPos for
	/// the next stage.
	/// </summary>
	public override void StageInit() {
		base.StageInit();
		mTreasureMoney = 0;
		mMoney = 0;
		mTokenID = 0;
		Clear();
		transform.localPosition = mEmptyPos;
	}

	/// <summary>
	/// Moves the shared light for that element onto this enemy's 2D anchor and fires it; Water is
	/// placed higher, at y 231 against 90.
	/// </summary>
	public void SetEleEmit(ePuzzleElement aEle) {
		ParticalController aDestEle = Puzzle.Self.mEleLight[(byte)aEle];
		aDestEle.transform.parent = m2DPos.transform;
		if(aEle == ePuzzleElement.Water) {
			aDestEle.transform.localPosition = new Vector3(0f,231f,-50f);
		} else {
			aDestEle.transform.localPosition = new Vector3(0f,90f,-50f);
		}
		aDestEle.transform.localScale = Vector3.one;
		aDestEle.Emit();
	}
	public Vector3 GetOrigPos() {
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE) {
			return GetPvEOrigPos();
		}
		return GetPvPOrigPos();
	}
	/// <summary>
	/// Lays the enemies out along the step from the first slot to the second, in the 3D camera's
	/// local space. Integer 5 / n sets the spacing: one enemy stands at 2 steps, two at 1 and 3,
	/// three at 1 to 3, four at 0.5 to 3.5 and five at 0 to 4. With mBigPosition, counts 2 to 5 use
	/// a tighter start and spacing.
	/// </summary>
	private Vector3 GetPvEOrigPos() {
		Vector3 eachVec = PuzzleConst.SecondEnemyPos - PuzzleConst.FirstEnemyPos ;
		Vector3 aPos;
		if(Puzzle.Self.mEnemyNum == 1) {
			aPos = PuzzleConst.FirstEnemyPos + eachVec * 2;
		} else {
			float aVecPos;
			if (Puzzle.Self.mEnemyNum == 2) {
				aVecPos = 1.0f;
			} else {
				aVecPos = 2.0f - (Puzzle.Self.mEnemyNum / 2.0f - 0.5f);
			}
			Vector3 aLerpPos = (float)(5 / Puzzle.Self.mEnemyNum) * eachVec;
			Vector3 aStartPos = PuzzleConst.FirstEnemyPos + aVecPos * eachVec;
			
			if(PuzzleStage.Self.mBigPosition && Puzzle.Self.mEnemyNum == 2) {
				//2ps的角色往右太遠 幫他往左移......起始位置要改 ps.因為有流動機制這是break game code 但為了遊戲性純粹就這樣做了  
				aStartPos = PuzzleConst.FirstEnemyPos + eachVec * 1.2f;
				aLerpPos = 1.5f * eachVec;
			}
			
			if(PuzzleStage.Self.mBigPosition && Puzzle.Self.mEnemyNum == 3) {
				aStartPos = PuzzleConst.FirstEnemyPos + eachVec * 0.5f;
				aLerpPos = 1.5f * eachVec;
			}
			
			if(PuzzleStage.Self.mBigPosition && Puzzle.Self.mEnemyNum == 4) {
				aStartPos = PuzzleConst.FirstEnemyPos + eachVec * 0.2f;
				aLerpPos = 1.2f * eachVec;
			}
			
			if(PuzzleStage.Self.mBigPosition && Puzzle.Self.mEnemyNum == 5) {
				aStartPos = PuzzleConst.FirstEnemyPos - eachVec * 0.4f;
				aLerpPos = 1.2f * eachVec;
			}

			aPos = aStartPos + aLerpPos * mIndex;
		}
		return Puzzle.Self.m3DCamera.transform.TransformPoint(aPos);
	}
	private Vector3 GetPvPOrigPos() {
		// Centres the row by shifting it half of the unused slots, then places each index one
		// PvPEnemyRowLen apart.
		Vector3 origPos = (PuzzleConst.MaxEmeny - Puzzle.Self.mEnemyNum) * 0.5f * PuzzleConst.PvPEnemyRowLen;
		Vector3 newPos = PuzzleConst.PvPEnemyOrigPos + origPos + mIndex * PuzzleConst.PvPEnemyRowLen;
		return newPos;
	}

	public override Vector3 mPosition() {
		return m2DPos.transform.position + new Vector3(0f,0.17f,0f);
	}


	/// <summary>
	/// Turns toward the camera, then keeps only the Y rotation so the body stays upright.
	/// </summary>
	private void FaceCamera() {
		transform.LookAt(Puzzle.Self.m3DCamera.transform.position);
		transform.eulerAngles = new Vector3(0,transform.eulerAngles.y,0);
	}
	
	public void UpdatePos() {
		if(Puzzle.Self == null) return;
		if(mNpcID == 0) return;

		transform.position = GetOrigPos();
		FaceCamera();
		Update2DPos();
	}
	
	/// <summary>
	/// Skipped while the camera is parented, as in the boss close-up, so the UI keeps its last
	/// screen position; otherwise the body is projected into the 2D camera at depth 0.1.
	/// </summary>
	public void Update2DPos() {
		if(Puzzle.Self.m3DCamera.transform.parent != null) return;
		Vector3 aScreenPos = Puzzle.Self.m3DCamera.WorldToScreenPoint(
			transform.position + new Vector3(0,0,0) );
		m2DPos.transform.position = Puzzle.Self.m2DCamera.ScreenToWorldPoint(new Vector3(aScreenPos.x,aScreenPos.y,0.1f));
	}
}
