/*
 * Runs one party card button in the puzzle battle. Awake builds its two floating damage labels and
 * per-enemy pools of hit numbers and attack lights. SetNPCID then binds a character and wires
 * input through AfterSetNpcIDProcess. During a turn, AddEleNum, AddCombo and JumpAtkPassive count
 * the shown totals up through mNewHit and mNewSubHit. AtkEmeny then fixes the final damage and
 * writes each target index into mAtkData and mSubAtkData, which PlayAtkEmeny and PlaySubAtkEmeny
 * read to fly lights, show numbers and trigger enemy reactions. Most cross-object state goes
 * through the Puzzle.Self singleton.
 */
using UnityEngine;
using System.Collections;

public class PuzzlePetBtn : PuzzleHum
{		
	/// <summary>
	/// True while PlayAtkEmeny runs; SkillAtkAnim waits on it before it checks for kills.
	/// </summary>
	public	bool			mIsPlaying = false;

	/// <summary>
	/// True while PlaySubAtkEmeny runs, mirroring mIsPlaying for the secondary attack.
	/// </summary>
	public	bool			mIsSubPlaying = false;
	
	/// <summary>
	/// Backing value of the main running total; set it through mNewHit so the label stays in step.
	/// </summary>
	int						_mNewHit = 0;
	/// <summary>
	/// The setter mirrors every value onto the mHitBlood label and hides the label at zero, so it
	/// must not be assigned before Awake has created that label.
	/// </summary>
	public int				mNewHit
	{
		get { return _mNewHit; }
		set
		{
			_mNewHit	=	value;
					
			if (value == 0)
			{
				mHitBlood.gameObject.SetActive(false);
			}
			else
			{
				mHitBlood.text 	= value.ToString();
				
				mHitBlood.gameObject.SetActive(true);	
			}
		}	
	}
	
	/// <summary>
	/// Backing value for the secondary total, driven through mNewSubHit in the same way.
	/// </summary>
	int						_mNewSubHit = 0;
	public int				mNewSubHit
	{
		get { return _mNewSubHit; }
		set
		{
			_mNewSubHit	=	value;
					
			if (value == 0)
			{
				mSubHitBlood.gameObject.SetActive(false);
			}
			else
			{
				mSubHitBlood.text 	= value.ToString();			
				mSubHitBlood.gameObject.SetActive(true);
			}
		}	
	}
	
	
	/// <summary>
	/// Set when FadeBtn starts and cleared by DoUseSkill. While it is set, FadeBtn keeps pulsing
	/// and OnPress sends a release to the skill confirmation instead of the hint box.
	/// </summary>
	public	bool				mSkillAct	=	false;
	
	/// <summary>
	/// Filled from the SoldierFrame/Soldier child in AfterSetNpcIDProcess and null until then,
	/// which is why StageInit checks it.
	/// </summary>
	public	UISprite			mPetPic;
	
	protected	UISprite		mFramePic;
	
	/// <summary>
	/// The BlackBg sprite; hidden after setup and shown only while FadeBtn pulses its alpha.
	/// </summary>
	UISprite					mBackGround;

	protected	UILabel				mHitBlood;
	protected	UILabel				mSubHitBlood;
	
	/// <summary>
	/// One light per enemy slot, indexed like Puzzle.Self.mEnemy; the main and secondary attacks
	/// use separate arrays so both can fly at once.
	/// </summary>
	PuzzleAtkLight[]			mMainHitLight;
	PuzzleAtkLight[]			mSubHitLight;
	
	/// <summary>
	/// Creates every child object this button animates, reparents the button under the UI "Card"
	/// node and resets its totals. Each pool is indexed by enemy slot or continuous-hit step,
	/// matching how PlayAtkEmeny addresses it.
	/// </summary>
	protected virtual void Awake()
	{
		// hit num
        GameObject aObject = Resources.Load("Puzzle/HitNum") as GameObject; 		
		
		// The main damage label sits at MainHitPos; PlayJumpHit and MainJumpHit move it between
		// positions later.
		GameObject aLabel = Instantiate(aObject) as GameObject;		
		mHitBlood	=	aLabel.GetComponent<UILabel>();
		aLabel.name = "JumpHum";
		aLabel.transform.parent = this.transform;
		aLabel.transform.localPosition	=	PuzzleConst.MainHitPos;
		aLabel.transform.localScale		=	PuzzleConst.MainHitScale;
		
		aLabel = Instantiate(aObject) as GameObject;		
		mSubHitBlood	=	aLabel.GetComponent<UILabel>();
		aLabel.name = "JumpSubHum";
		aLabel.transform.parent = this.transform;
		aLabel.transform.localPosition 	=	PuzzleConst.SubHitPos;
		aLabel.transform.localScale		=	PuzzleConst.SubHitScale;
		
		// One hit-number object per enemy slot, so a hit on every enemy can show all its numbers
		// at once.
		mEmenyHit					=	new PuzzleHitNum[PuzzleConst.MaxEmeny];
		
		aObject = Resources.Load("Puzzle/HitNum") as GameObject; 
		
		for (int i = 0; i < PuzzleConst.MaxEmeny; i++)
		{
			aLabel = Instantiate(aObject) as GameObject;
			mEmenyHit[i] =	aLabel.GetComponent<PuzzleHitNum>();
			mEmenyHit[i].transform.parent = this.transform;
			mEmenyHit[i].transform.localScale = new Vector3(30.0f, 30.0f, 0.0f);
		}
		
		mSubHit						=	new PuzzleHitNum[PuzzleConst.MaxEmeny];
		
		for (int i = 0; i < PuzzleConst.MaxEmeny; i++)
		{
			aLabel = Instantiate(aObject) as GameObject;
			mSubHit[i] =	aLabel.GetComponent<PuzzleHitNum>();
			mSubHit[i].transform.parent = this.transform;
			mSubHit[i].transform.localScale = new Vector3(30.0f, 30.0f, 0.0f);
		}

		// Atk Light
		
		aObject = Resources.Load("Puzzle/AtkLight") as GameObject;
		mMainHitLight				=	new PuzzleAtkLight[PuzzleConst.MaxEmeny];
		
		for (int i = 0; i < PuzzleConst.MaxEmeny; i++)
		{
			GameObject aLight = Instantiate(aObject) as GameObject;
			
			aLight.name = "mMainHitLight" + i;
			
			// The light behaviour is added at runtime onto the instantiated prefab, not fetched
			// from it.
			mMainHitLight[i]	=	aLight.AddComponent<PuzzleAtkLight>();
			aLight.transform.parent = this.transform;
			aLight.transform.localScale = new Vector3(100.0f, 100.0f, 0.0f);
		}
		
		aObject = Resources.Load("Puzzle/AtkLight") as GameObject;
		mSubHitLight				=	new PuzzleAtkLight[PuzzleConst.MaxEmeny];
		
		for (int i = 0; i < PuzzleConst.MaxEmeny; i++)
		{
			GameObject aLight = Instantiate(aObject) as GameObject;			
			aLight.name = "mSubHitLight" + i;					
			mSubHitLight[i] =	aLight.AddComponent<PuzzleAtkLight>();
			aLight.transform.parent = this.transform;
			aLight.transform.localScale = new Vector3(100.0f, 100.0f, 0.0f);
		}

		// connect atk num		

		mContinueAtkNum = new PuzzleHitNum[PuzzleConst.MaxContinueAtkArray];

		aObject = Resources.Load("Puzzle/HitNum") as GameObject; 
		
		// Pool for a continuous attack that is split into several numbers, one object per split
		// step j in PlayAtkEmeny.
		for (int i = 0; i < PuzzleConst.MaxContinueAtkArray; i++)
		{
			GameObject aContinueLabel = Instantiate(aObject) as GameObject;
												
			aContinueLabel.name = "mContinueAtkNum" + i;
			mContinueAtkNum[i] =	aContinueLabel.GetComponent<PuzzleHitNum>();
			mContinueAtkNum[i].transform.parent = this.transform;
			mContinueAtkNum[i].transform.localScale = new Vector3(30.0f, 30.0f, 0.0f);
		}
		
		// sub connect atk num		
		
		mContinueAtkSubNum = new PuzzleHitNum[PuzzleConst.MaxContinueAtkArray];
		
		aObject = Resources.Load("Puzzle/HitNum") as GameObject; 
		
		for (int i = 0; i < PuzzleConst.MaxContinueAtkArray; i++)
		{
			GameObject aContinueLabel = Instantiate(aObject) as GameObject;
			
			aContinueLabel.name = "mContinueAtkSubNum" + i;
			mContinueAtkSubNum[i] =	aContinueLabel.GetComponent<PuzzleHitNum>();
			mContinueAtkSubNum[i].transform.parent = this.transform;
			mContinueAtkSubNum[i].transform.localScale = new Vector3(30.0f, 30.0f, 0.0f);
		}
		
		// The button reparents itself under the UI "Card" node with an identity local transform;
		// UpdatePos or MoveCorrectPos later puts it at its slot.
		this.transform.parent = Puzzle.Self.mUI.FindChild("Card").gameObject.transform;
		this.transform.localPosition 	= Vector3.zero;
		this.transform.localScale 		= Vector3.one;
		this.transform.localEulerAngles = Vector3.zero;
		
		// Placeholder attack value until SetNPCID assigns the real character.
		mAtk			=	100;
		
		// Going through the setters hides both labels from the start.
		mNewHit 					=	0;
		mNewSubHit 					=	0;
	}
	
	/// <summary>
	/// With hp left, the pet and frame are restored to opaque white; a button at zero hp keeps
	/// whatever tint it already had.
	/// </summary>
	public override void StageInit()
	{
		if (mPetPic != null && mHp != 0)
		{
			mPetPic.color 	= 	new Color(1, 1, 1, 1);
		}
		
		if (mFramePic != null && mHp != 0)
		{
			mFramePic.color	= 	new Color(1, 1, 1, 1);
		}
		
		base.StageInit();
	}
		
	/// <summary>
	/// Zeroing both totals after the base reset also hides both damage labels for the new round.
	/// </summary>
	public override void RoundInit()
	{
		base.RoundInit();
		
		mNewHit 	= 	0;
		mNewSubHit 	= 	0;
	}
	
	/// <summary>
	/// Counts down the skill cooldown only for an occupied slot (mNpcID not 0), and only when the
	/// combo passed 1 or PvE auto-play is on. The count stops at 0. When it reaches 0 and the skill
	/// is not yet active, the button starts pulsing and lifts. For example, mSkillRound 1 becomes 0
	/// and triggers this; on later rounds mSkillAct is already true, so the effect is not started
	/// twice.
	/// </summary>
	public virtual void RoundFinish()
	{	
		if (mNpcID == 0)	return;
	
		if (Puzzle.Self.mCombo > 1 || Puzzle.Self.mPvEAutoPlaying)
		{
			if (mSkill != 0)
			{
				if (mSkillRound > 0)
				{
					mSkillRound--;
				}
				
				if (mSkillRound == 0 && mSkillAct == false)
				{
					MGameSys.DoStartCoroutine(FadeBtn());				
					MGameSys.DoStartCoroutine(MoveBtnUp());
				}
			}
		}
	}
	
	/// <summary>
	/// In PvE an empty save item (ID 0) hides the button and ends here. Other modes continue even
	/// with ID 0. AfterSetNpcIDProcess runs only after the SetMonterPic coroutine has completed,
	/// because it looks up children under this object.
	/// </summary>
	public virtual IEnumerator SetNPCID(TSaveItem aItem)
	{	
		if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			this.gameObject.SetActive(aItem.ID != 0);
		
			if (aItem.ID == 0)	yield break;
		}
		
		base.SetNPCID(aItem);		
		
		yield return StartCoroutine(
				TSoldierPicManager.Self.SetMonterPic(
						this.gameObject, 
						(int)(aItem.ID), 
						true, 
						false, 
						0,
						mWeapon.ID, 
						aItem.FWP, 
						aItem.EMK,
						aItem.Mark
						)
				);	

		AfterSetNpcIDProcess();
	}
	
	/// <summary>
	/// Same flow as the TSaveItem overload, taking its fields from monster data instead.
	/// </summary>
	public virtual IEnumerator SetNPCID(TFMonsterData iItem)
	{
		if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{		
			this.gameObject.SetActive(iItem.ID != 0);
		
			if (iItem.ID == 0)	yield break;		
		}
		base.SetNPCID(iItem);		
		
		yield return StartCoroutine(
				TSoldierPicManager.Self.SetMonterPic(
						this.gameObject, 
						iItem.ID, 
						true, 
						false, 
						0,
						mWeapon.ID, 
						iItem.FWP, 
						iItem.EMK,
						iItem.Mark)
				);		
		
		AfterSetNpcIDProcess();
	}
	
	/// <summary>
	/// Applies the element colours and elements to both labels and to every hit-number pool. When a
	/// SoldierFrame child exists, it also wires press and drop input, adds a hit collider and
	/// caches the sprites. Without that child, the sprite fields keep their earlier values.
	/// </summary>
	public void	AfterSetNpcIDProcess()
	{				
		// EleColor is indexed by the element enum's integer value, so each element must have an
		// entry.
		mHitBlood.color = PuzzleConst.EleColor[(int)mElement];
		
		for (int i = 0; i < mEmenyHit.Length; i++)
			mEmenyHit[i].mElement 	= mElement;

		mSubHitBlood.color = PuzzleConst.EleColor[(int)mSubElement];
		
		for (int i = 0; i < mSubHit.Length; i++)
			mSubHit[i].mElement		= mSubElement;
		
		for (int i = 0; i < PuzzleConst.MaxContinueAtkArray; i++)
			mContinueAtkNum[i].mElement	= mElement;
		
		for (int i = 0; i < PuzzleConst.MaxContinueAtkArray; i++)
			mContinueAtkSubNum[i].mElement	= mSubElement;
		
		{
			Transform aTransform = transform.FindChild("SoldierFrame");
			
			if (aTransform != null)
			{						
				aTransform.localScale		=	Vector3.one;
				UIEventListener anUIList 	= 	aTransform.gameObject.AddComponent<UIEventListener>();
				anUIList.onPress 			= 	OnPress;
				anUIList.onDrop				= 	OnDrop;
			
				BoxCollider anCollider 		= 	aTransform.AddComponent<BoxCollider>();
				// The collider size is in the frame's local units, and its offset moves it in
				// front of the sprites along z.
				anCollider.center			=	new Vector3(-10.0f, 5.0f, -55.0f);
				anCollider.size				=	new Vector3(110.0f, 110.0f, 0.0f);
			
				mPetPic 					=	aTransform.FindChild("Soldier").GetComponent<UISprite>();
				mFramePic 					=	aTransform.FindChild("Frame").GetComponent<UISprite>();
				mBackGround					=	aTransform.FindChild("BlackBg").GetComponent<UISprite>();
				// BlackBg stays hidden until FadeBtn shows it for a ready skill.
				mBackGround.gameObject.SetActive(false);
			}
		}	
	}
		
	/// <summary>
	/// Pulses the BlackBg alpha from 1 to 0 and back, 0.7 s each way, until mSkillAct is cleared or
	/// hp reaches zero. The condition is checked only between full cycles, so after DoUseSkill a
	/// pulse can run up to about 1.4 s more before the background is hidden.
	/// </summary>
	public	IEnumerator		FadeBtn()
	{		
		mSkillAct = true;

		mBackGround.gameObject.SetActive(true);
		
		while (mSkillAct && mHp != 0)
		{	
			foreach(Color aColor in FunMono.Line(new Color(1,1,1,1), new Color(1,1,1,0), 0.7f))
			{
				mBackGround.color = aColor;										
				yield return null;
			}
			
			foreach(Color aColor in FunMono.Line(new Color(1,1,1,0), new Color(1,1,1,1), 0.7f))
			{
				mBackGround.color = aColor;
				yield return null;
			}
		}
		
		mBackGround.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Lifts the button 10 units above its slot over 0.7 s, starting from wherever it is now, so
	/// the raised state marks a ready skill.
	/// </summary>
	public	IEnumerator		MoveBtnUp()
	{
        Vector3 aDest	=	GetOrigPos() + new Vector3(0.0f, 10.0f, 0.0f);
		Vector3 aSour	=	transform.localPosition;
		
		foreach(Vector3 aPos in FunMono.Line(aSour, aDest, 0.7f))
		{
			transform.localPosition	= 	aPos;										
			yield return null;
		}
	}
	
	/// <summary>
	/// Returns the button to its slot over 0.7 s; DoUseSkill uses it to undo MoveBtnUp.
	/// </summary>
	public	IEnumerator		MoveBtnOrig()
	{
        Vector3 aDest	=	GetOrigPos();
		Vector3 aSour	=	transform.localPosition;
		
		foreach(Vector3 aPos in FunMono.Line(aSour, aDest, 0.7f))
		{
			transform.localPosition	= 	aPos;										
			yield return null;
		}
	}
		
	/// <summary>
	/// Feeds FunMono.SinY positions around the slot to the button each frame, with 20 as the third
	/// argument. WeaponEffect picks this or DownBtn by weapon type.
	/// </summary>
	public	IEnumerator		UpBtn(float aTime)
	{
		Vector3 aOrigPos = GetOrigPos();
		
		foreach (Vector3 aPos in FunMono.SinY(aOrigPos, aOrigPos, 20.0f, aTime))
		{
			transform.localPosition = aPos;
			yield return null;
		}
	}
	
	/// <summary>
	/// Same as UpBtn, but with -10 as the third argument.
	/// </summary>
	public	IEnumerator		DownBtn(float aTime)
	{
		Vector3 aOrigPos = GetOrigPos();
	
		foreach (Vector3 aPos in FunMono.SinY(aOrigPos, aOrigPos, -10.0f, aTime))
		{
			transform.localPosition = aPos;
			yield return null;
		}
	}
	
	/// <summary>
	/// Rotates the button around z. For the first two thirds of aTime it slerps from +20 to -20
	/// degrees; the last third slerps from -20 back to zero using 1-aV. With aTime 0.3 that is a
	/// 0.2 s swing and a 0.1 s return.
	/// </summary>
	public	IEnumerator		ShakeBtn(float aTime)
	{
		Vector3 aSPos = new Vector3(0.0f, 0.0f, 20.0f);
		Vector3 aEPos = new Vector3(0.0f, 0.0f, -20.0f);
		
		foreach(float aV in FunMono.Sin(0, 90, aTime*2.0f/3.0f))
		{					
			transform.localRotation	= Quaternion.Slerp(Quaternion.Euler(aSPos), Quaternion.Euler(aEPos), aV);
			yield return null;
		}
		
		foreach(float aV in FunMono.Sin(90, 0, aTime/3.0f))
		{						
			transform.localRotation	= Quaternion.Slerp(Quaternion.Euler(aEPos), Quaternion.Euler(Vector3.zero), 1-aV);
			yield return null;
		}
	}
	
	/// <summary>
	/// Offsets the button vertically by 20 times each FunMono.Sin value over aTime, then snaps it
	/// back to its slot so it ends exactly in place.
	/// </summary>
	public	IEnumerator		DownUpBtn(float aTime)
	{
		Vector3 aOrigPos 			=	GetOrigPos();
		float   aHigh				=	0.0f;
		
		foreach (float aV in FunMono.Sin(360, 0, aTime))
		{
			aHigh	= 20.0f * aV;
			transform.localPosition = aOrigPos + new Vector3(0.0f, aHigh, 0.0f);
			yield return null;
		}
		
		transform.localPosition = aOrigPos;
	}

	/// <summary>
	/// Spins the button around z from 0 to 360 over aTime. The foreach's int variable converts each
	/// value explicitly, so the angles are whole degrees.
	/// </summary>
	public	IEnumerator		CircleBtn(float aTime)
	{
		foreach (int aV in FunMono.Line(0, 360, aTime))
		{
            transform.localEulerAngles = new Vector3(0.0f, 0.0f, aV);			
			yield return null;
		}
	}
	
	/// <summary>
	/// When the skill is ready and UseSkill(false) returns true, only a release during the WaitDrag
	/// state opens the confirmation, and the press itself is ignored. If the player's GameMark
	/// lacks flag 1, the new-user guide step is set first. Otherwise a press shows the info hint
	/// and a release closes it.
	/// </summary>
	public	virtual void	OnPress(GameObject go, bool aPress)
	{
		if(mSkillAct && UseSkill(false))
		{
			if(Puzzle.Self.mState != Puzzle.eState.WaitDrag)	return;
			
			if(aPress == true)
			{
				return;
			}
			
			if (GMark.Is(GManData.mPlayer.GameMark, 1) == false)
			{
				MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.War_Step_Run2_6;
			}

			ShowSkillConfirm();	
		}
		else
		{
			if (aPress == true)
			{
				ShowHint();
			}
			else
			{
				MInfoBox.Self.CloseInfoBox();
			}
		}
	}

	/// <summary>
	/// Receives drops through the listener wired in AfterSetNpcIDProcess; it is empty here and
	/// virtual so subclasses can react.
	/// </summary>
	public	virtual void	OnDrop(GameObject go, GameObject go2)
	{
		
	}
	
    /// <summary>
    /// Builds a multi-line info text: name, element, attack, then either the skill's name,
    /// description and remaining rounds, or a no-skill line. mElement cast to byte must be between
    /// 0 and 5 to index aEle.
    /// </summary>
    protected	void		ShowHint()
	{
        TFileMonsterDataC	aData   = TFileMonster.Self.mMonster.FindData(mNpcID);
        TFileSkillDataC     aSkill;

		aSkill					=	new TFileSkillDataC();
        if (mSkill != 0)
        {       
            aSkill              =   TFileSkill.Self.mSkill.FindData(mSkill);           
        }
		
		string aText 			=	string.Empty;
		// Maps the element byte to its display name; index 0 has no name.
		string[] aEle			=	new string[]{string.Empty, TUITextManager.Self.GetUIText(200004), TUITextManager.Self.GetUIText(200005),
												 TUITextManager.Self.GetUIText(200006), TUITextManager.Self.GetUIText(200007), 
												 TUITextManager.Self.GetUIText(200008)
												};					
        
		aText 				+=	TUITextManager.Self.GetUIText(aData.NameID) + "\n";
		aText 				+=	TUITextManager.Self.GetUIText(200003) + ":" + aEle[(byte)mElement] + "\n";
		aText 				+=	TUITextManager.Self.GetUIText(200009) + ":" + mAtk + "\n";
		
        if (mSkill != 0)
        {
            aText           +=  TUITextManager.Self.GetUIText(200010) + ":" + TUITextManager.Self.GetUIText(aSkill.NameID) + "\n";
            aText           +=  TUITextManager.Self.GetUIText(aSkill.DPTID) + "\n";		
		    // The remaining cooldown from RoundFinish is formatted into this template.
		    aText 			+=	string.Format(TUITextManager.Self.GetUIText(200011), mSkillRound);
        }
        else
        {
            aText           +=  TUITextManager.Self.GetUIText(200010) + ":" + TUITextManager.Self.GetUIText(10223) + "\n";
        }
				
		MInfoBox.Self.ShowBox(aText, string.Empty);
	}
	
	/// <summary>
	/// Shows the skill's name, description, formatted FR value and a prompt, with DoUseSkill as the
	/// confirm callback.
	/// </summary>
	public	void			ShowSkillConfirm()
	{
		TFileSkillDataC aData	=	TFileSkill.Self.mSkill.FindData(mSkill);
		
		string aSkillText;

		aSkillText 				=	string.Empty;
		aSkillText 				+=	TUITextManager.Self.GetUIText(aData.NameID) + "\n";
		aSkillText 				+=	TUITextManager.Self.GetUIText(aData.DPTID) + "\n";
		aSkillText 				+=	string.Format(TUITextManager.Self.GetUIText(200012), aData.FR) + "\n";
		aSkillText 				+=	TUITextManager.Self.GetUIText(200013) + "\n";
		
		MInfoBox.Self.ShowBox(aSkillText, TUITextManager.Self.GetUIText(200010), TUITextManager.Self.GetUIText(200014), DoUseSkill);
	}
	
	/// <summary>
	/// If UseSkill(true) fails, the error is logged and mSkillAct stays set, so the button remains
	/// ready. On success, clearing mSkillAct ends the FadeBtn loop after its current cycle, the
	/// puzzle enters the Skill state, the button slides back and the skill plays.
	/// </summary>
	public	void			DoUseSkill()
	{
		bool		aUse = false;
		aUse = UseSkill(true);
		
		if (aUse == false)
		{
			Debug.LogError(mNpcID + " use skill(" + mSkill + ") Error");
			return;
		}
		
		mSkillAct			= 	false;
		Puzzle.Self.mState 	= 	Puzzle.eState.Skill;
			
		StartCoroutine(MoveBtnOrig());		
		StartCoroutine(PlayUseSkill());		
	}
	
	/// <summary>
	/// After the base update, the main label's scale is reset and its total is animated to the
	/// combo-1 attack. A button with no secondary attack uses the bouncing PlayJumpHit; one with a
	/// secondary attack uses MainJumpHit at the fixed main position, so both labels stay apart.
	/// </summary>
	public override void		AddEleNum(int iNum)
	{
		base.AddEleNum(iNum);
	
		mHitBlood.gameObject.transform.localScale = PuzzleConst.HitNumScale;
		
		if (mSubAtk == 0)
		{			
			StartCoroutine(PlayJumpHit(GetAtk(mAtk, mEleNum, 1)));
		}
		else
		{
			StartCoroutine(MainJumpHit(GetAtk(mAtk, mEleNum, 1)));
		}	
	}
	
	/// <summary>
	/// Animates the secondary label to the combo-1 secondary attack, starting from its base scale.
	/// </summary>
	public override void	AddSubEleNum(int iNum)
	{
		base.AddSubEleNum(iNum);
		
		mSubHitBlood.gameObject.transform.localScale = PuzzleConst.SubHitScale;
		
		StartCoroutine(SubJumpHit(GetAtk(mSubAtk, mSubEleNum, 1)));		
	}
	
	/// <summary>
	/// Auto-play variant: the attack comes from GetPvEAutoAtk using the player level instead of the
	/// combo.
	/// </summary>
	public override void	AddPvEAutoEleNum(int iNum)
	{
		base.AddPvEAutoEleNum(iNum);
	
		mHitBlood.gameObject.transform.localScale = PuzzleConst.HitNumScale;
		
		if (mSubAtk == 0)
		{			
			StartCoroutine(PlayJumpHit(GetPvEAutoAtk(mAtk, mEleNum, GManData.mPlayer.LV)));			
		}
		else
		{
			StartCoroutine(MainJumpHit(GetPvEAutoAtk(mAtk, mEleNum, GManData.mPlayer.LV)));
		}	
	}
	
	/// <summary>
	/// Auto-play variant for the secondary total, scaled by the player level.
	/// </summary>
	public override void	AddPvEAutoSubEleNum(int iNum)
	{
		base.AddPvEAutoSubEleNum(iNum);
	
		mSubHitBlood.gameObject.transform.localScale = PuzzleConst.SubHitScale;
		
		StartCoroutine(SubJumpHit(GetPvEAutoAtk(mSubAtk, mSubEleNum, GManData.mPlayer.LV)));		
	}
	
	/// <summary>
	/// Retargets the shown totals for a new combo count and grows the labels' scale to match. Each
	/// total and each scale runs in its own coroutine, so they animate together.
	/// </summary>
	public	void			AddCombo(int aCombo)
	{
		if (mSubAtk == 0)
		{			
			StartCoroutine(PlayJumpHit(GetAtk(mAtk, mEleNum, aCombo)));
			StartCoroutine(AddComboScale(aCombo));
		}
		else
		{
			StartCoroutine(MainJumpHit(GetAtk(mAtk, mEleNum, aCombo)));
			StartCoroutine(MainJumpHitScale(aCombo));
			StartCoroutine(SubJumpHit(GetAtk(mSubAtk, mSubEleNum, aCombo)));
			StartCoroutine(SubJumpHitScale(aCombo));
		}	
	}
	
	/// <summary>
	/// Shows the attack after passive bonuses as an extra count-up. It does nothing when every
	/// multiplier equals 1. Values are rounded to nearest by floor(x + 0.5): an attack of 200 with
	/// an element rate of 1.5 and all other rates at 1 shows 300. The leader and friend flags are
	/// ORed, so they build up across every button that calls this.
	/// </summary>
	public	void			JumpAtkPassive()
	{
		float mainEle2AtkPer = GetPvEPassiveEleAtkPer(mElement);
		float subEle2AtkPer = GetPvEPassiveEleAtkPer(mSubElement);
		
		float mainCamp2AtkPer = GetPvEPassiveCampAtk(mCamp);
		float mainKind2AtkPer = GetPvEPassiveKindAtk(mKind);
		
		float combo2AtkRate = GetCombosAtkRate(Puzzle.Self.mCombo, true);

		// The secondary camp and kind come from the last button in mPetBtn, not from this button.
		ePuzzleCamp subcamp	= Puzzle.Self.mPetBtn[Puzzle.Self.mPetBtn.Length - 1].mCamp;
		float subCamp2AtkPer = GetPvEPassiveCampAtk(subcamp);
		ePuzzleNpcKind subkind = Puzzle.Self.mPetBtn[Puzzle.Self.mPetBtn.Length - 1].mKind;
		float subKind2AtkPer = GetPvEPassiveKindAtk(subkind);			
		if ( mainEle2AtkPer == 1f && subEle2AtkPer == 1f && mainCamp2AtkPer == 1f && subCamp2AtkPer == 1f 
			&& mainKind2AtkPer == 1f && subKind2AtkPer == 1 && combo2AtkRate == 1f)
		{
			return;
		}
				
		if (mSubAtk  == 0)
		{
			if ( mEleNum != 0 )
			{
				if (mainEle2AtkPer != 1f || mainCamp2AtkPer != 1f || mainKind2AtkPer != 1f || combo2AtkRate != 1f)
				{
					StartCoroutine(PlayJumpHit(Mathf.FloorToInt(GetAtk(mAtk, mEleNum, Puzzle.Self.mCombo - 1) * mainEle2AtkPer * mainCamp2AtkPer * mainKind2AtkPer * combo2AtkRate + 0.5f)));
					Puzzle.Self.mIsAskLeaderJump		|= IsLeaderPassiveEleAtkPer(mElement) || IsLeaderPassiveCampAtk(mCamp) || IsLeaderPassiveKindAtk(mKind);
					Puzzle.Self.mIsAskFriendJump		|= IsFriendPassiveEleAtkPer(mElement) || IsFriendPassiveCampAtk(mCamp) || IsFriendPassiveKindAtk(mKind);
				}
			}	
		}
		else
		{
			if (mEleNum != 0)
			{	
				if (mainEle2AtkPer != 1f || mainCamp2AtkPer != 1f || mainKind2AtkPer != 1f || combo2AtkRate != 1f)
				{
					StartCoroutine(MainJumpHit(Mathf.FloorToInt(GetAtk(mAtk, mEleNum, Puzzle.Self.mCombo - 1) * mainEle2AtkPer * mainCamp2AtkPer * mainKind2AtkPer * combo2AtkRate + 0.5f)));
					Puzzle.Self.mIsAskLeaderJump		|= IsLeaderPassiveEleAtkPer(mElement) || IsLeaderPassiveCampAtk(mCamp) || IsLeaderPassiveKindAtk(mKind);
					Puzzle.Self.mIsAskFriendJump		|= IsFriendPassiveEleAtkPer(mElement) || IsFriendPassiveCampAtk(mCamp) || IsFriendPassiveKindAtk(mKind);
				}
			}
				
			if (mSubEleNum != 0)
			{									
				if (subEle2AtkPer != 1f || subCamp2AtkPer != 1f || subKind2AtkPer != 1f || combo2AtkRate != 1f)
				{
					StartCoroutine(SubJumpHit(Mathf.FloorToInt(GetAtk(mSubAtk, mSubEleNum, Puzzle.Self.mCombo - 1) * subEle2AtkPer * subCamp2AtkPer * subKind2AtkPer * combo2AtkRate + 0.5f)));
					Puzzle.Self.mIsAskLeaderJump		|= IsLeaderPassiveEleAtkPer(mSubElement) || IsLeaderPassiveCampAtk(subcamp) || IsLeaderPassiveKindAtk(subkind);
					Puzzle.Self.mIsAskFriendJump		|= IsFriendPassiveEleAtkPer(mSubElement) || IsFriendPassiveCampAtk(subcamp) || IsFriendPassiveKindAtk(subkind);
				}						
			}
		}		
	}
	
	/// <summary>
	/// Counts mNewHit linearly to aDestHit over mJumpHitTime while the label rises and falls along
	/// half a sine (angle 0 to pi). For example, going from 0 to 300 with a time of 0.5 adds 600
	/// per second. Frame steps rarely land exactly on the end, so the total is snapped to aDestHit
	/// and the label to its origin afterwards.
	/// </summary>
	public	IEnumerator		PlayJumpHit(int aDestHit)
	{	
		float aBloodVelocity 	= (aDestHit - mNewHit) / Puzzle.Self.mJumpHitTime;
		float aTime				= 0;		
		float aAngleVelocity	= Mathf.PI / Puzzle.Self.mJumpHitTime;
		float aNewAngle			= 0.0f;
		float aNewHit			= mNewHit;
				
		mNewHit	= Mathf.FloorToInt(aNewHit);
		mHitBlood.gameObject.transform.localPosition = PuzzleConst.JumpHitOrigPos;
		
		// Waits one frame after placing the label, before the first timed step.
		yield return null;
		
		while(aTime < Puzzle.Self.mJumpHitTime)
		{						
			aTime			+=	Time.deltaTime;
			aNewAngle		+= 	aAngleVelocity * Time.deltaTime;
			aNewHit			+=	aBloodVelocity * Time.deltaTime;			
			
			mHitBlood.gameObject.transform.localPosition 
								= 	PuzzleConst.JumpHitOrigPos + 
									new Vector3(0.0f, 
												(PuzzleConst.JumpHitJumpPos.y - PuzzleConst.JumpHitOrigPos.y) * Mathf.Sin(aNewAngle), 
												0.0f);
			
			mNewHit			= Mathf.FloorToInt(aNewHit);
						
			yield return null;
		}
		
		mNewHit 			= aDestHit;	
		
		mHitBlood.gameObject.transform.localPosition = PuzzleConst.JumpHitOrigPos;
	}
	
	/// <summary>
	/// Scales the label from the previous combo's size to the current one over mJumpHitTime,
	/// relative to HitNumScale.
	/// </summary>
	public	IEnumerator		AddComboScale(int aCombo)
	{
		Vector3 aSour 	= 	PuzzleConst.HitNumScale * GetHitScale(aCombo - 1);
		Vector3 aDest	= 	PuzzleConst.HitNumScale * GetHitScale(aCombo);
		
		foreach (Vector3 aScale in FunMono.Line(aSour, aDest, Puzzle.Self.mJumpHitTime))
		{
			mHitBlood.gameObject.transform.localScale = aScale;
			yield return true;
		}		
	}
	
	/// <summary>
	/// Keeps the main label fixed at MainHitPos, starts a one-combo scale pulse alongside, and
	/// counts mNewHit to iDestHit without waiting for the pulse to finish.
	/// </summary>
	public	IEnumerator		MainJumpHit(int iDestHit)
	{
		mHitBlood.gameObject.transform.localPosition = PuzzleConst.MainHitPos;
		
		StartCoroutine(MainJumpHitScale(1));
		
		foreach (int aHit in FunMono.Line(mNewHit, iDestHit, Puzzle.Self.mJumpHitTime))
		{
			mNewHit = aHit;
			yield return true;
		}		
	}
	
	/// <summary>
	/// The base scale starts at GetHitScale(iCombo-1), but never below 1, and grows by aV per
	/// second, so it reaches roughly GetHitScale(iCombo) after mJumpHitTime. A sine bump is added
	/// on top. For combo 1, aV is 0 and only the bump plays. The final line sets the exact target
	/// scale.
	/// </summary>
	public	IEnumerator		MainJumpHitScale(int iCombo)
	{
		float aV;
		
		if (iCombo == 1)
		{
			aV	= 0;
		}
		else
		{
			aV	= (GetHitScale(iCombo) - GetHitScale(iCombo - 1)) / Puzzle.Self.mJumpHitTime;
		}
		
		float aNew 	= Mathf.Max((float)GetHitScale(iCombo - 1), 1.0f);
		
		foreach (float aSinScale in FunMono.Sin(0, 180, Puzzle.Self.mJumpHitTime))
		{
			mHitBlood.gameObject.transform.localScale = PuzzleConst.MainHitScale * (aNew + aSinScale);
			
			aNew += aV * Time.deltaTime;
			yield return true;
		}
		
		mHitBlood.gameObject.transform.localScale = PuzzleConst.MainHitScale * GetHitScale(iCombo);
	}

	/// <summary>
	/// Secondary counterpart of MainJumpHit, driving mNewSubHit at SubHitPos.
	/// </summary>
	public	IEnumerator		SubJumpHit(int iDestHit)
	{
		mSubHitBlood.gameObject.transform.localPosition = PuzzleConst.SubHitPos;
		
		StartCoroutine(SubJumpHitScale(1));
		
		foreach (int aHit in FunMono.Line(mNewSubHit, iDestHit, Puzzle.Self.mJumpHitTime))
		{
			mNewSubHit = aHit;
			yield return true;
		}		
	}
		
	/// <summary>
	/// Same scale pulse as MainJumpHitScale, applied to the secondary label relative to
	/// SubHitScale.
	/// </summary>
	public	IEnumerator		SubJumpHitScale(int iCombo)
	{
		float aV;
		
		if (iCombo == 1)
		{
			aV	= 0;
		}
		else
		{
			aV	= (GetHitScale(iCombo) - GetHitScale(iCombo - 1)) / Puzzle.Self.mJumpHitTime;
		}
		
		float aNew 	= Mathf.Max((float)GetHitScale(iCombo - 1), 1.0f);

		foreach (float aSinScale in FunMono.Sin(0, 180, Puzzle.Self.mJumpHitTime))
		{
			mSubHitBlood.gameObject.transform.localScale = PuzzleConst.SubHitScale * (aNew + aSinScale);
			
			aNew += aV * Time.deltaTime;
			yield return true;
		}
		
		mSubHitBlood.gameObject.transform.localScale = PuzzleConst.SubHitScale * GetHitScale(iCombo);
	}
			
	/// <summary>
	/// Moves the Puzzle's shared particle for this weapon type onto this button and emits it, so
	/// the effect follows whichever button used it last. The motion takes 0.3 s, or 0.6 s in
	/// auto-play or SiegePvE. Great swords and staves run two motions together; weapon types not
	/// listed get no motion.
	/// </summary>
	public	void		WeaponEffect()
	{
		ParticalController aPartical = Puzzle.Self.mWeapAtkLight[(int)(mWeapType)];
		
		aPartical.transform.parent 		= this.transform;
		aPartical.transform.localPosition = PuzzleConst.PvPWeapLightPos[(int)(mWeapType)];		
		aPartical.Emit();
		
		float aTime = 0.3f;
		
		if (Puzzle.Self.mIsPvEAutoPlay)
			aTime = 0.6f;
		
		if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
			aTime = 0.6f;
				
		switch(mWeapType)
		{
			case ePuzzleWeapType.un:
				StartCoroutine(UpBtn(aTime));
				break;
			
			case ePuzzleWeapType.bow:
				StartCoroutine(DownBtn(aTime));				
				break;
			
			case ePuzzleWeapType.sw:
			case ePuzzleWeapType.mace:
				StartCoroutine(ShakeBtn(aTime));				
				break;
			
			case ePuzzleWeapType.hal:				
				StartCoroutine(DownUpBtn(aTime));
				break;
				
			case ePuzzleWeapType.gsw:
				StartCoroutine(UpBtn(aTime));
				StartCoroutine(ShakeBtn(aTime));				
				break;
			
			case ePuzzleWeapType.stave:
				StartCoroutine(DownBtn(aTime));
				StartCoroutine(ShakeBtn(aTime));				
				break;
				
			case ePuzzleWeapType.or:
				StartCoroutine(CircleBtn(aTime));				
				break;
		}		
	}
	
	/// <summary>
	/// Plays the main attack from the mAtkData that AtkEmeny filled. A single-target attack with no
	/// target (AtkIdx -1) clears the total and returns at once, with no weapon effect. Otherwise,
	/// lights fly, then numbers, the hit reaction and the blood refresh follow. Finally it waits
	/// mJumpHitTime + 0.3 s before clearing mIsPlaying.
	/// </summary>
	public	override	IEnumerator	PlayAtkEmeny()
	{
		mIsPlaying = true;
		
		Vector3[]	aSour		=	new Vector3[PuzzleConst.MaxEmeny];
		Vector3[]	aDest		=	new Vector3[PuzzleConst.MaxEmeny];
		bool		aFound		=	false;
		
		if (mAtkData.AllAtk == false)
		{
			if (mAtkData.AtkIdx == -1)
			{
				mNewHit = 0;
				mIsPlaying = false;
				yield break;
			}
		}
		
		WeaponEffect();
		
		if (mAtkData.AllAtk == false)
		{
			int i = mAtkData.AtkIdx;
			
			// aSour and aDest are filled only at the target index; the other entries stay zero and
			// are unused.
			GetAtkLightPos(i, ref aSour[i], ref aDest[i]);			
			
			yield return StartCoroutine(DoAtkLight(aSour[i], aDest[i], mMainHitLight[i], mElement));
		}
		else
		{
			aFound = false;
			for (int i = 0; i < PuzzleConst.MaxEmeny; i++)
			{
				if (mAtkData.AtkBefore[i] != 0)
				{
					aFound = true;
					
					GetAtkLightPos(i, ref aSour[i], ref aDest[i]);
					
					// For an attack on every enemy, lights for all slots with nonzero damage start
					// together, and the single wait below covers them all.
					StartCoroutine(DoAtkLight(aSour[i], aDest[i], mMainHitLight[i], mElement));
				}
			}
			
			if (aFound)
			{
				yield return new WaitForSeconds(Puzzle.Self.mAtkLightTime);
			}
		}

		// Hides the main label once the lights arrive, because the per-enemy numbers take over
		// from here.
		mNewHit = 0;

		if (mAtkData.AllAtk == false)
		{
			PuzzleHum.PlayAtkSound(mElement);
	
			int i = mAtkData.AtkIdx;
			if (mAtkData.ContinueAtk == false)
			{			
				StartCoroutine(
							   mEmenyHit[i].PlayHitNum(
											(aDest[i] - aSour[i]) / (Puzzle.Self.mAtkLightTime * 3), 
											aDest[i], 
											mAtkData.AtkBefore[i], 
											mAtkData.AtkAfter[i], 
											mAtkData.Relation[i],
											0.3f)
							);
			}
			else
			{
				for (int j = 0; j < PuzzleConst.PvPContinueAtk; j++)
				{
					if (j > PuzzleConst.MaxContinueAtkArray)	break;
						
					// A hit number's velocity is the light's path length divided by three times
					// the light's travel time.
					Vector3 aVelocity = (aDest[i] - aSour[i]) / (Puzzle.Self.mAtkLightTime * 3);
					
					// Each split number is shifted diagonally by another -0.05, so step 0 is
					// offset by -0.05 and step 2 by -0.15, which staggers them on screen.
					float 	aMove = (j + 1) * (-0.05f);
					
					Vector3 aNewPos = aDest[i] + new Vector3(aMove, aMove, 0.0f);
					
					// Damage is split evenly between the steps, and each part is rounded to
					// nearest. For example, 100 over 3 steps gives 33.33, and floor(33.83) is 33.
					float   aAtkBefore = (float)(mAtkData.AtkBefore[i]) / (float)(PuzzleConst.PvPContinueAtk);
					
					float	aAtkAfter = (float)(mAtkData.AtkAfter[i]) / (float)(PuzzleConst.PvPContinueAtk);
					
					StartCoroutine(
								   mContinueAtkNum[j].PlayHitNum(
																aVelocity,
																aNewPos,
																Mathf.FloorToInt(aAtkBefore + 0.5f),
																Mathf.FloorToInt(aAtkAfter + 0.5f),
																mAtkData.Relation[i],
																0.3f
																)
														);
					// The 0.1 s gap spaces the split numbers, so DoAtkHit below runs only after
					// all of them have started.
					yield return new WaitForSeconds(0.1f);
				}
			}
						
			DoAtkHit(i, mElement);
			
			// Only enemies left with nonzero hp are flagged for a blood-bar refresh.
			if (Puzzle.Self.mEnemy[i].mNewHp != 0.0f)
			{
				Puzzle.Self.mEnemy[i].mRequestUpdateBlood = true;
				
				if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
				{
					Puzzle.Self.StopCoroutine("HitedPanelAppear");
					
					// Buckets this button's own hp fraction into 0 to 9. For example, 450 of 1000
					// gives 4, and full hp (10) is clamped to 9.
					int aKind = Mathf.Min(((int)(mHp / (float)mMaxHp * 10)), 9);
								
					Puzzle.Self.StartCoroutine(Puzzle.Self.HitedPanelAppear(1, Puzzle.mBloodMoveTime, aKind));
				}
			}
		}
		else
		{
			for (int i = 0; i < PuzzleConst.MaxEmeny; i++)
			{
				if (mAtkData.AtkBefore[i] != 0)
				{
					aFound = true;
					Vector3 aVelocity = (aDest[i] - aSour[i]) / (Puzzle.Self.mAtkLightTime * 3);
					
					StartCoroutine(
								   mEmenyHit[i].PlayHitNum(
								  							aVelocity,
															aDest[i], 
															mAtkData.AtkBefore[i], 
															mAtkData.AtkAfter[i], 
															mAtkData.Relation[i],
															Puzzle.Self.mJumpHitTime)
							);
						
					DoAtkHit(i, mElement);
					
					if (Puzzle.Self.mEnemy[i].mNewHp != 0.0f)
						Puzzle.Self.mEnemy[i].mRequestUpdateBlood = true;
				}
			}
			
			if (aFound)
			{	
				if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
				{
					Puzzle.Self.StopCoroutine("HitedPanelAppear");
					
					int aKind = Mathf.Min(((int)(mHp / (float)mMaxHp * 10)), 9);
								
					Puzzle.Self.StartCoroutine(Puzzle.Self.HitedPanelAppear(1, Puzzle.mBloodMoveTime, aKind));
				}
				
				PuzzleHum.PlayAtkSound(mElement);
			}
		}		
		
		// Holds mIsPlaying true until the hit numbers have had time to finish.
		yield return new WaitForSeconds(Puzzle.Self.mJumpHitTime + 0.3f);		
		
		mIsPlaying = false;
	}
	
	/// <summary>
	/// Secondary-attack counterpart of PlayAtkEmeny. It reads mSubAtkData and uses the secondary
	/// pools, plays no weapon effect, and clears mIsSubPlaying at the end.
	/// </summary>
	public	override	IEnumerator	PlaySubAtkEmeny()
	{		
		mIsSubPlaying = true;
		
		Vector3[] aSour	=	new Vector3[PuzzleConst.MaxEmeny];
		Vector3[] aDest	=	new Vector3[PuzzleConst.MaxEmeny];
		bool	aFound	=	false;
		
		if (mSubAtkData.AllAtk == false)
		{
			if (mSubAtkData.AtkIdx == -1)
			{
				mNewSubHit = 0;
				mIsSubPlaying = false;
				yield break;
			}
		}
		
		if (mSubAtkData.AllAtk == false)
		{
			int i = mSubAtkData.AtkIdx;		
			GetAtkLightPos(i, ref aSour[i], ref aDest[i]);			
			yield return StartCoroutine(DoAtkLight(aSour[i], aDest[i], mSubHitLight[i], mSubElement));
		}
		else
		{
			aFound = false;
			for (int i = 0; i < PuzzleConst.MaxEmeny; i++)
			{
				if (mSubAtkData.AtkBefore[i] != 0)
				{
					aFound = true;
					
					GetAtkLightPos(i, ref aSour[i], ref aDest[i]);
					
					StartCoroutine(DoAtkLight(aSour[i], aDest[i], mSubHitLight[i], mSubElement));
				}
			}
			
			if (aFound)
			{
				yield return new WaitForSeconds(Puzzle.Self.mAtkLightTime);
			}
		}

		// Hides the secondary label once the lights have landed.
		mNewSubHit = 0;
		
        if (mSubAtkData.AllAtk == false)
        {
			PuzzleHum.PlayAtkSound(mSubElement);
				
			int i = mSubAtkData.AtkIdx;
			if (mSubAtkData.ContinueAtk == false)
			{
				StartCoroutine(
				   mSubHit[i].PlayHitNum((aDest[i] - aSour[i]) / (Puzzle.Self.mAtkLightTime * 3), aDest[i], mSubAtkData.AtkBefore[i], mSubAtkData.AtkAfter[i], mSubAtkData.Relation[i],0.3f)
				);
			}
			else
			{				
				for (int j = 0; j < PuzzleConst.PvPContinueAtk; j++)
				{
					if (j > PuzzleConst.MaxContinueAtkArray)	break;
					
					Vector3 aVelocity = (aDest[i] - aSour[i]) / (Puzzle.Self.mAtkLightTime * 3);
					
					float 	aMove = (j + 1) * (-0.05f);
					
					Vector3 aNewPos = aDest[i] + new Vector3(aMove, aMove, 0.0f);
					
					float   aAtkBefore = (float)(mSubAtkData.AtkBefore[i]) / (float)(PuzzleConst.PvPContinueAtk);
					
					float	aAtkAfter = (float)(mSubAtkData.AtkAfter[i]) / (float)(PuzzleConst.PvPContinueAtk);
					
					StartCoroutine(
								   mContinueAtkSubNum[j].PlayHitNum(
																aVelocity,
																aNewPos,
																Mathf.FloorToInt(aAtkBefore + 0.5f),
																Mathf.FloorToInt(aAtkAfter + 0.5f),
																mSubAtkData.Relation[i],
																0.3f
																)
														);
					yield return new WaitForSeconds(0.1f);
				}
			}
			
			// DoAtkHit's per-enemy guard means an enemy already hit by the main attack does not
			// replay its hit animation here.
			DoAtkHit(i, mSubElement);
										
			if (Puzzle.Self.mEnemy[i].mNewHp != 0.0f)
			{	
				Puzzle.Self.mEnemy[i].mRequestUpdateBlood = true;
				
				if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
				{
					Puzzle.Self.StopCoroutine("HitedPanelAppear");
					
					int aKind = Mathf.Min(((int)(mHp / (float)mMaxHp * 10)), 9);
								
					Puzzle.Self.StartCoroutine(Puzzle.Self.HitedPanelAppear(1, Puzzle.mBloodMoveTime, aKind));
				}
			}
        }
        else
        {
			for (int i = 0; i < PuzzleConst.MaxEmeny; i++)
			{
				if (mSubAtkData.AtkBefore[i] != 0)
				{
					aFound = true;		
					Vector3 aVelocity = (aDest[i] - aSour[i]) / (Puzzle.Self.mAtkLightTime * 3);
					
					StartCoroutine(
								   mSubHit[i].PlayHitNum(
								  							aVelocity,
															aDest[i], 
															mSubAtkData.AtkBefore[i], 
															mSubAtkData.AtkAfter[i], 
															mSubAtkData.Relation[i],
															Puzzle.Self.mJumpHitTime)
							);
						
					DoAtkHit(i, mSubElement);
					
					if (Puzzle.Self.mEnemy[i].mNewHp != 0.0f)
						Puzzle.Self.mEnemy[i].mRequestUpdateBlood = true;
				}
			}
			
			if (aFound)
			{
				if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
				{
					Puzzle.Self.StopCoroutine("HitedPanelAppear");
					
					int aKind = Mathf.Min(((int)(mHp / (float)mMaxHp * 10)), 9);
					Debug.Log("2:" + aKind);
					Puzzle.Self.StartCoroutine(Puzzle.Self.HitedPanelAppear(1, Puzzle.mBloodMoveTime, aKind));
				}
				
				PuzzleHum.PlayAtkSound(mSubElement);
			}
        }
				
		yield return new WaitForSeconds(Puzzle.Self.mJumpHitTime + 0.3f);
		
		mIsSubPlaying = false;
	}

	/// <summary>
	/// Plays an enemy's reaction only once while its mAlyPlayHit flag is set. At combo exactly 2,
	/// an avatar of body type "SC" plays Down; every other case plays Hited. The element particle
	/// is skipped at quality level 0.
	/// </summary>
	public	void		DoAtkHit(int iIndex, ePuzzleElement iEle)
	{
		if (Puzzle.Self.mEnemy[iIndex].mAlyPlayHit)	return;
		
		Puzzle.Self.mEnemy[iIndex].mAlyPlayHit = true;
		
		if (Puzzle.Self.mCombo == 2 && Puzzle.Self.mEnemy[iIndex].mAvatar.mBodyType == "SC")
		{
			Puzzle.Self.mEnemy[iIndex].StartCoroutine(Puzzle.Self.mEnemy[iIndex].mAvatar.PlayAnim(eSangoAnim.Down));
		}
		else 
		{
			Puzzle.Self.mEnemy[iIndex].StartCoroutine(Puzzle.Self.mEnemy[iIndex].mAvatar.PlayAnim(eSangoAnim.Hited));		
		}
				
		if (QualitySettings.GetQualityLevel() != 0)
		{
			Puzzle.Self.mEnemy[iIndex].SetEleEmit(iEle);
		}
	}
	
	/// <summary>
	/// Colours the light for the element, then waits for its Bezier flight over mAtkLightTime, so
	/// callers that yield on it resume on arrival.
	/// </summary>
	public	IEnumerator		DoAtkLight(Vector3 iSour, Vector3 iDest, PuzzleAtkLight iLight, ePuzzleElement iEle)
	{
		iLight.mElement = iEle;
		
		yield return StartCoroutine(iLight.DoBezierMove(iSour, iDest, Puzzle.Self.mAtkLightTime));
	}
		
	/// <summary>
	/// Marks every enemy for a blood refresh, waits for the main attack to finish, then waits for
	/// each enemy's animation in turn before the puzzle checks whether all are dead.
	/// </summary>
	public	IEnumerator		SkillAtkAnim()
	{
        for(int i = 0; i < PuzzleConst.MaxEmeny; ++i)
        {
            Puzzle.Self.mEnemy[i].mRequestUpdateBlood = true;
        }
		
		while (mIsPlaying)
			yield return false;
		
		foreach (PuzzleEnemy aEnemy in Puzzle.Self.mEnemy)
		{
			while (aEnemy.mIsAnim)
				yield return true;
		}

		Puzzle.Self.DetermineAllKill();
	}

	/// <summary>
	/// Resets the per-element sound flags before the base skill plays, and switches to AfterSkill
	/// only once it has finished.
	/// </summary>
	public	override	IEnumerator		PlayUseSkill()
	{
		Puzzle.Self.mAlyPlayElementSound = new bool[7];
		
		yield return StartCoroutine(base.PlayUseSkill());		
		
		Puzzle.Self.mState	= 	Puzzle.eState.AfterSkill;
	}
	
	public	override	bool	SkillAtk(int iAtk, bool iCalDef, bool iCalEle)
	{
		return base.SkillAtk(iAtk, iCalDef, iCalEle);
	}
	
	public	override	bool	SkillHealMaxHp(bool iIsUse)
	{
		// Heals the first PvE player by exactly the missing hp; at full hp this returns false
		// without calling SkillHeal. For example, 800 of 1000 heals 200.
		int	aHpAdd	= Puzzle.Self.mPvEPlayer[0].mMaxHp - Puzzle.Self.mPvEPlayer[0].mHp;
		
		if (aHpAdd <= 0)	return false;
		
		return SkillHeal(iIsUse, aHpAdd);
	}

	/// <summary>
	/// Computes the final main and secondary damage for the current mode and picks targets. A zero
	/// result skips that attack. Otherwise AllAtk hits every slot. In PvE a single hit goes to the
	/// player's chosen target, or to GetAtkTacticIdx when none is chosen (-1); other modes always
	/// use GetAtkTacticIdx. An index of -1 means no hit. The chosen index is stored in the attack
	/// data for PlayAtkEmeny.
	/// </summary>
	public	void	AtkEmeny()
	{		
		int	aAtk	= 0;
		int aSubAtk	= 0;
		
		switch(MMapChanSys.Self.mMode)
		{
			case ePuzzleMode.PvE:					
				if (Puzzle.Self.mPvEAutoPlaying)
				{
					aAtk	=	GetPvEAutoAtk(mAtk, mEleNum, GManData.mPlayer.LV);
					aSubAtk	=	GetPvEAutoAtk(mSubAtk, mSubEleNum, GManData.mPlayer.LV);
				}
				else
				{
					aAtk	=	GetAtk(mAtk, mEleNum, Puzzle.Self.mCombo - 1);
					aSubAtk	=	GetAtk(mSubAtk, mSubEleNum, Puzzle.Self.mCombo - 1);
				}
				// Each PvE multiplier is applied and rounded to nearest in turn, so rounding
				// builds up: 300 times 1.2 gives floor(360.5), which is 360, before the next
				// factor applies.
				aAtk 	= Mathf.FloorToInt(aAtk * GetPvEPassiveFullHpDmg(Puzzle.Self.mPvEPlayer[0].mHp) + 0.5f);
				aSubAtk = Mathf.FloorToInt(aSubAtk * GetPvEPassiveFullHpDmg(Puzzle.Self.mPvEPlayer[0].mHp) + 0.5f);
				aAtk 	= Mathf.FloorToInt(aAtk * GetPvEHpReducePerAtkAdd(20, Puzzle.Self.mPvEPlayer[0].mHp) + 0.5f);
				aSubAtk = Mathf.FloorToInt(aSubAtk * GetPvEHpReducePerAtkAdd(20, Puzzle.Self.mPvEPlayer[0].mHp) + 0.5f);
				
				ePuzzleCamp subcamp	= Puzzle.Self.mPetBtn[Puzzle.Self.mPetBtn.Length - 1].mCamp;
				ePuzzleNpcKind subkind = Puzzle.Self.mPetBtn[Puzzle.Self.mPetBtn.Length - 1].mKind;

				aAtk 	= Mathf.FloorToInt(aAtk * GetPvEPassiveEleAtkPer(mElement) * GetPvEPassiveCampAtk(mCamp) * GetPvEPassiveKindAtk(mKind) + 0.5f);
				aSubAtk = Mathf.FloorToInt(aSubAtk * GetPvEPassiveEleAtkPer(mSubElement) * GetPvEPassiveCampAtk(subcamp) * GetPvEPassiveKindAtk(subkind) + 0.5f);
				
				// Only the secondary attack is further scaled by the weapon rate of the main
				// element.
				aSubAtk = Mathf.FloorToInt(aSubAtk * GetEleWeaponAtkRate(mElement) + 0.5f);
				
				CountClearEleColor();
				
				// Element codes 3 to 5 each apply their clear-colour rate to both attacks; a rate
				// of exactly 1 is skipped.
				for (byte ele = 3; ele <= 5; ++ele)
				{                    
					float eleRate = GetClearEleColorAtkRate(ele);
					if(eleRate == 1f)	continue;

					aAtk = Mathf.FloorToInt(aAtk * eleRate + 0.5f);
					aSubAtk = Mathf.FloorToInt(aSubAtk * eleRate + 0.5f);
				}

				// The combo rate is applied last, using the combo count minus one.
				aAtk 	= Mathf.FloorToInt(aAtk * GetCombosAtkRate(Puzzle.Self.mCombo - 1,false) + 0.5f);
				aSubAtk = Mathf.FloorToInt(aSubAtk * GetCombosAtkRate(Puzzle.Self.mCombo - 1,false) + 0.5f);
				break;
			
			case ePuzzleMode.SiegePvE:
			case ePuzzleMode.PvP:
				// In PvP and SiegePvE, damage comes from GetPvPAtk with the added element counts
				// instead of the PvE chain.
				aAtk	= 	GetPvPAtk(mAtk, mAddMainEle);
				if (mAtkData.AllAtk == true)
				{
	    			aAtk    = Mathf.FloorToInt(aAtk / 2 + 0.5f);
				}
				
				aSubAtk	= 	GetPvPAtk(mSubAtk, mAddSubEle);
				if (mAtkData.AllAtk == true)
				{
					aSubAtk = Mathf.FloorToInt(aSubAtk / 2 + 0.5f);
				}

				break;
		}
		
		if (aAtk != 0)
		{
			if (mAtkData.AllAtk == true)
			{
				for (int i = 0; i < PuzzleConst.MaxEmeny; i++)
				{					
					AtkHum(aAtk, Puzzle.Self.mEnemy[i]);
				}
			}
			else
			{
				if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
				{
					if (Puzzle.Self.mTargetIdx != -1)
					{
						mAtkData.AtkIdx = Puzzle.Self.mTargetIdx;
					}
					else
					{
						mAtkData.AtkIdx = GetAtkTacticIdx(mElement);					
					}
				}
				else
				{
					mAtkData.AtkIdx = GetAtkTacticIdx(mElement);
				}
				
				// Keeps the hit from happening when no target could be chosen.
				if (mAtkData.AtkIdx != -1)
				{
					AtkHum(aAtk, Puzzle.Self.mEnemy[mAtkData.AtkIdx]);
				}
			}
		}
		
		if (aSubAtk != 0)
		{
			if(mSubAtkData.AllAtk == true)
            {         
				for (int i = 0; i < PuzzleConst.MaxEmeny; i++)
				{					
					SubAtkHum(aSubAtk, Puzzle.Self.mEnemy[i]);
				}
			}
            else
			{
				if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
				{
					if (Puzzle.Self.mTargetIdx != -1)
					{
						mSubAtkData.AtkIdx = Puzzle.Self.mTargetIdx;
					}
					else
					{
						mSubAtkData.AtkIdx = GetAtkTacticIdx(mSubElement);					
					}
				}
				else
				{
					mSubAtkData.AtkIdx = GetAtkTacticIdx(mSubElement);
				}
				
				if (mSubAtkData.AtkIdx != -1)
				{
					SubAtkHum(aSubAtk, Puzzle.Self.mEnemy[mSubAtkData.AtkIdx]);
				}
			}
		}
	}
	
	/// <summary>
	/// The button's world position, nudged 0.1 toward negative z.
	/// </summary>
	public	override	Vector3		mPosition()
	{
		return	this.gameObject.transform.position + new Vector3(0.0f, 0.0f, -0.1f);
	}
	
	/// <summary>
	/// Slots are 106 units apart from x = -256 at y = 115; for example, mIndex 2 gives (-44, 115,
	/// 0).
	/// </summary>
	public	virtual		Vector3	GetOrigPos()
	{
		return new Vector3(-256.0f, 115.0f, 0.0f) + new Vector3(106.0f,0.0f,0.0f) * mIndex;
	}
	
	/// <summary>
	/// Snaps the button straight to its slot, unlike MoveCorrectPos, which glides there.
	/// </summary>
	public	void		UpdatePos()
	{
		transform.localPosition = GetOrigPos();
	}
	
	/// <summary>
	/// Does nothing if the button is already exactly at its slot; otherwise it glides there over
	/// aTime.
	/// </summary>
	public	IEnumerator	MoveCorrectPos(float aTime)
	{		
		Vector3 aDestPos	= GetOrigPos();
		
		if (aDestPos == transform.localPosition)	  yield break;
		
		foreach (Vector3 aPos in FunMono.Line(transform.localPosition, aDestPos, aTime))
		{
			transform.localPosition = aPos;				yield return true;
		}
	}
}
