/*
 * Drives one pet button on the PvP puzzle board. Awake builds a hidden card bar with skill and HP
 * sliders, an HP text and a heal label, and each SetNPCID overload shows the bar once a non-zero
 * ID is set. Touch handlers share the static mDragPet with Puzzle.Self.mSiegePvEState: a press in
 * Prepare starts a drag, and OnDrop on another pet records a swap and returns to Prepare. Pressing
 * a dead pet runs the revive flow: ShowAskReviveMsg asks, DoRevive sends the request, and Revive
 * restores HP. Round hooks reset the shake and refresh the skill cooldown display.
 */
using UnityEngine;
using System.Collections;

public class PuzzlePvPPet : PuzzlePetBtn {

	/// <summary>
	/// Shared by every instance, so only one pet can be dragged at a time; it is null whenever no
	/// drag is in progress.
	/// </summary>
	public static PuzzlePvPPet mDragPet = null;
	public byte mOrigIdx;

	private UISlider mSkillCD;
	private GameObject mCardBar;


	protected override void Awake() {
		base.Awake();

		// 進度條初始值
		GameObject aR = Resources.Load( "Puzzle/CardBar" ) as GameObject;
		// Instantiated as a child so it moves with the button; it stays inactive until a pet with
		// a non-zero ID is assigned.
		mCardBar = Instantiate(aR) as GameObject;
		mCardBar.transform.parent = this.transform;
		mCardBar.transform.localPosition = new Vector3(-9,4,-50) ;
		mCardBar.transform.localScale = new Vector3(1,1,1) ;
		mSkillCD = mCardBar.FindChild("PowerBar").GetComponent<UISlider>();		
		mSkillCD.sliderValue = 0;
		mBlood = mCardBar.FindChild("CardBloodBar").GetComponent<UISlider>();
		mBloodSprite = mCardBar.FindChild("CardBloodBar").GetComponentInChildren<UIFilledSprite>();
		mBlood.sliderValue = 0;

		aR = Resources.Load( "Puzzle/NGUILabel" ) as GameObject;
		GameObject obj = Instantiate(aR) as GameObject;
		mBloodDelta = obj.GetComponent<UILabel>();
		obj.transform.parent = this.gameObject.transform;
		obj.transform.localPosition = new Vector3(-5, -59, -100.5f);
		obj.transform.localScale = new Vector3(30, 40, 1);
		mBloodDelta.color = new Color(0,1,0,1f);
		mBloodDelta.gameObject.SetActive(false);

		
		// The HP text is parented under CardBloodBar, so it is hidden and shown together with the
		// card bar.
		mNowHpStr = GBuild.GetBuildPrefab<TextMesh> ("TextMesh/Text", "Name");
		mNowHpStr.characterSize = 0.05f;
		mNowHpStr.fontSize = 8;
		TDynamicTextManager.Self.AddFont(mNowHpStr);
		mNowHpStr.transform.localScale = new Vector3(1,1,1);
		mNowHpStr.transform.parent = mCardBar.FindChild("CardBloodBar");
		mNowHpStr.transform.localPosition = new Vector3(48,1f,-1f);
		mNowHpStr.anchor = TextAnchor.MiddleCenter;
		mNowHpStr.gameObject.name = "mNowHpStr";
		mNowHpStr.gameObject.SetActive(false);


		mNowHpStr.text = "0";
		mCardBar.SetActive(false);

		mShock = false;

	}


	public override IEnumerator SetNPCID(TSaveItem aItem) {



		yield return StartCoroutine(base.SetNPCID(aItem));
		if(aItem.ID != 0) {
			mCardBar.SetActive(true);
			mNowHpStr.gameObject.SetActive(true);
		}

		// The HP redraw is only requested while the object is active in the hierarchy.
		if(gameObject.activeInHierarchy) {
			mRequestUpdateBlood = true;
		}
	}

	public override IEnumerator SetNPCID(TFMonsterData aItem) {



		yield return StartCoroutine(base.SetNPCID(aItem));
		if(aItem.ID != 0) {
			mCardBar.SetActive(true);
			mNowHpStr.gameObject.SetActive(true);
		}
		

		if(gameObject.activeInHierarchy) {
			mRequestUpdateBlood = true;
		}
	}
	
	public IEnumerator SetNPCID(TPushFightHum iItem) {
		base.SetNPCID(iItem);

		// The picture is fully loaded before AfterSetNpcIDProcess runs and before the bar is
		// shown.
		yield return StartCoroutine(TSoldierPicManager.Self.SetMonterPic(gameObject, (int)iItem.ID, true, false, 0, mWeapon.ID, iItem.FWP, iItem.EMK, iItem.Mark));
		AfterSetNpcIDProcess();


		if(iItem.ID != 0) {
			mCardBar.SetActive(true);
			mNowHpStr.gameObject.SetActive(true);
		}
		

		if(gameObject.activeInHierarchy) {
			mRequestUpdateBlood = true;
		}
	}

	/// <summary>
	/// Looks up the cost by how many revives have been used in this match, e.g. a count of 3 gives
	/// 10. Both branches use the same lookup, so a count above 9 would run past the end of the
	/// 10-entry table.
	/// </summary>
	public int GetReviveCost() {
		int aCost;
		ushort[] aVipCost = new ushort[] {
			 1000, 
			 2000, 
			 3000, 
			  10,  
			  20, 
			  20, 
			  40, 
			  40, 
			  80,
			 120
		};

		if(Puzzle.Self.mPvPReviveCnt < 3) {
			aCost = aVipCost[Puzzle.Self.mPvPReviveCnt];
		} else {
			aCost = aVipCost[Puzzle.Self.mPvPReviveCnt];
		}

		return aCost;
		
	}

	/// <summary>
	/// aNeedVip is indexed by the revive count (0..9), and aReviveCnt by the player's VIP level
	/// (0..10).
	/// </summary>
	public void ShowAskReviveMsg() {
		byte[] aNeedVip = new byte[] {
			0, 0, 0,
			2, 5, 5,
			6, 6, 7,
			7
		};
		byte[] aReviveCnt = new byte[] {
			3, 3, 4,
			4, 4, 6,
			8,10,10,
			10,10
		};


		string aStr2;
		// Once 10 revives are used, only the refusal text is shown, which also keeps the index
		// inside aNeedVip.
		if(Puzzle.Self.mPvPReviveCnt > 9) {
			aStr2 = TUITextManager.Self.GetUIText(200352);
			MInfoBox.Self.ShowMessage(aStr2, string.Empty, null);
			return;
		} 

		int aVip = aNeedVip[Puzzle.Self.mPvPReviveCnt];
		if(GManData.mPlayer.KeepData.VIP < aVip) {
			aStr2 = TUITextManager.Self.GetUIText(200352);
			MInfoBox.Self.ShowMessage(aStr2, string.Empty, null);
			return;
		}
		
		// For example, VIP 0 with one revive used gives 3 - 1 = 2 revives left at a cost of 2000.
		int aRestReviveCnt = aReviveCnt[GManData.mPlayer.KeepData.VIP] - Puzzle.Self.mPvPReviveCnt;




		string aStr;
		// From the fourth revive on, the prompt uses text 200119 instead of 200118.
		if(Puzzle.Self.mPvPReviveCnt > 2) {
			aStr = string.Format(TUITextManager.Self.GetUIText(200119), aRestReviveCnt, GetReviveCost());
		} else {
			aStr = string.Format(TUITextManager.Self.GetUIText(200118), aRestReviveCnt, GetReviveCost());
		}
		
		MInfoBox.Self.ShowBox( 
			aStr, 
			string.Empty, 
			TUITextManager.Self.GetUIText(200014), 
			DoRevive);		
	}

	/// <summary>
	/// Stores the index and cost on Puzzle before sending, so the reply can be matched to this pet
	/// and charged.
	/// </summary>
	public void DoRevive() {
		Puzzle.Self.mStoreReviveIdx = mOrigIdx;
		Puzzle.Self.mStoreReviveCost = GetReviveCost();
		GMsgStore.Send_Revive_Msg(mOrigIdx);	
	}	

	public IEnumerator Revive() {

		// 避免出現複數英雄時,沒任何動畫播放
		Puzzle.Self.mClearP[5].gameObject.transform.position = transform.position; 
		Puzzle.Self.mClearP[5].Emit();

		mIsDied = false;
		mHp = mMaxHp;
		mRequestUpdateBlood = true;
		// Fades the pet and frame from half alpha back to full over 0.3 seconds, the reverse of
		// GoDie.
		foreach(Color aColor in FunMono.Line(new Color(1,1,1,0.5f), new Color(1,1,1,1), 0.3f)) {
			mPetPic.color = aColor;
			mFramePic.color = aColor;
			
			yield return null;
		}

	}
	
	public override void OnPress (GameObject go, bool aPress)
	{
		switch(Puzzle.Self.mSiegePvEState) {
			case Puzzle.eSiegePvEState.Prepare:
			case Puzzle.eSiegePvEState.DragPet:
				// A press on a dead pet asks to revive it instead of starting a drag.
				if(aPress && mHp == 0) {
					ShowAskReviveMsg();
				} else {
					if(aPress) {
						// A new drag only starts from Prepare.
						if(Puzzle.Self.mSiegePvEState != Puzzle.eSiegePvEState.Prepare) return;

						mDragPet = this;
						Puzzle.Self.mSiegePvEState = Puzzle.eSiegePvEState.DragPet;
						UpdateNpcCursor();
					} else {
						// A release only ends a drag that is active.
						if(Puzzle.Self.mSiegePvEState != Puzzle.eSiegePvEState.DragPet) return;
						mDragPet = null;
						UpdateNpcCursor();
						Puzzle.Self.mSiegePvEState = Puzzle.eSiegePvEState.Prepare;
					}
				}
				break;
			default:
				// 大絕招的時候不會顯示InfoBox
				if(!mSkillAct) {
					if(aPress) {
						if(!MInfoBox.Self.gameObject.active) {
							// 打開InfoBox
							ShowHint();
						}
					} else {
						// 關閉InfoBox
						MInfoBox.Self.CloseInfoBox();
					}
				}
				break;	
		}

		
	}

	public override void OnDrop (GameObject go, GameObject go2) {
		if(Puzzle.Self.mSiegePvEState != Puzzle.eSiegePvEState.DragPet) return;

		if(mDragPet != null && mDragPet != this) {
			// No move is recorded if the pet in slot 0 would be swapped with a dead pet, whichever
			// of the two was dragged.
			if(!(mIndex == 0 && mDragPet.mHp == 0)) {
				if(!(mDragPet.mIndex == 0 && mHp == 0)) {
					Puzzle.Self.AddPetMoveData((byte)mDragPet.mIndex, (byte)mIndex);
				}
			}
		} 
		
		// The drag state is cleared even when no move was recorded, so the board always returns to
		// Prepare.
		mDragPet = null;
		UpdateNpcCursor();
		Puzzle.Self.mSiegePvEState = Puzzle.eSiegePvEState.Prepare;
	}


	private void UpdateNpcCursor() {
		if(mDragPet == null) {
			PuzzleNpcCursor.Clear();
		} else {
			StartCoroutine(PuzzleNpcCursor.Set((int)mDragPet.mNpcID));
			
		}
	}

	public override void StageInit() {
		// Resets the skill countdown before base setup, so base code sees a full count.
		mSkillRound = mEachSkillRound;
		base.StageInit();

	}

	public override void RoundInit(){ 
		base.RoundInit();
		mShock = false;
		UpdateSkillCD();
		
	}


	public override void RoundFinish () { 
	}

	public override bool AddMainEle(ePuzzleElement iEle) {
		bool aRet = base.AddMainEle(iEle);

		
		// 因特效會影響, 則修改大小計算方式
		mHitBlood.gameObject.transform.localScale = PuzzleConst.HitNumScale;

		// A pet with no sub attack plays the plain jump hit, and one with a sub attack plays the
		// main-hit variant.
		if(aRet) {
			if(mSubAtk == 0) {
				StartCoroutine(PlayJumpHit(PuzzleHum.GetPvPAtk(mAtk, mAddMainEle)));
			} else {
				StartCoroutine(MainJumpHit(PuzzleHum.GetPvPAtk(mAtk, mAddMainEle)));
			}
		}

		return aRet;
	}

	public override bool AddSubEle(ePuzzleElement iEle) {
		// Returns false without calling base when mSubAtk is 0, so such pets never collect sub
		// elements.
		if(mSubAtk == 0) {
			// 不減血寵物
			return false;
		}
		bool aRet = base.AddSubEle(iEle);

		// 因特效會影響, 則修改大小計算方式
		mSubHitBlood.gameObject.transform.localScale = PuzzleConst.SubHitScale;

		if(aRet) {
			StartCoroutine(SubJumpHit(PuzzleHum.GetPvPAtk(mSubAtk, mAddSubEle)));
		}

		return aRet;
	}

	public IEnumerator PlayHeal(int aHeal) {
		StartCoroutine(SetBloodDeltaText(aHeal));
		mRequestUpdateBlood = true;
		yield return new WaitForSeconds(Puzzle.mBloodMoveTime); 	
	}
	
	public override IEnumerator GoDie () {
		
		yield return new WaitForSeconds(1f);
		foreach(Color aColor in FunMono.Line(new Color(1,1,1,1), new Color(1,1,1,0.5f), 0.3f)) {
			mPetPic.color = aColor;
			mFramePic.color = aColor;
			
			yield return null;
		}
	}


	
	public void DoShock() {
		// The guard stops a second shake coroutine from starting while one is running.
		if(mShock) return;
		StartCoroutine(DoShockAnim());
	}
	private IEnumerator DoShockAnim() {
		mShock = true;
		Vector3 aPos = transform.localPosition;
		// Shakes every 0.02 seconds until mShock is cleared, for example by RoundInit, then puts
		// the button back at its saved position.
		while(mShock) {
			yield return new WaitForSeconds(0.02f);
			transform.localPosition = aPos + new Vector3(Random.Range(-5f, 5f), Random.Range(-5f, 5f), 0);
		}
		transform.localPosition = aPos;
	}
	public override IEnumerator UsePvPSkill() {
		// An empty slot (mNpcID 0) does nothing.
		if(mNpcID == 0) yield break;
		mSkillAct = false;
		StartCoroutine(MoveBtnOrig());
		yield return StartCoroutine(base.UsePvPSkill());
		UpdateSkillCD();
	}

	public void UpdateSkillCD() {
		if(mEachSkillRound == 0) {
			mSkillCD.sliderValue = 0;
			return;
		}

		// When one round is left on the countdown, the button fades and moves up.
		if(mSkillRound-1 == 0) {
			StartCoroutine(FadeBtn());
			StartCoroutine(MoveBtnUp());
		}
	}

	// 根據自己的位置,回傳當原始位置應該在哪
	public override Vector3 GetOrigPos() {
		// Buttons sit in rows of five, 125 apart across and 130 apart down; for example mIndex 7
		// is column 2, row 1, giving (-7, -15, -70).
		return new Vector3(-257, 115, -70) + new Vector3(125, 0, 0) * ( mIndex % 5 ) + new Vector3(0, -130, 0) * Mathf.FloorToInt( mIndex / 5.0f );
	}

}
