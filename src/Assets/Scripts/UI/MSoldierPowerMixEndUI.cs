/*
 * Shows the result panel after a soldier power mix, comparing a soldier's level and three stats
 * before and after the mix. Init finds every text mesh and sprite by child path, registers each
 * text with the dynamic text manager, fills the fixed labels and hides the info rows, OK button
 * and progress bar. Init must run before SetOldInfo and SetNewInfo, because those two write into
 * the meshes Init stores. SetOldInfo fills the first value column, and SetNewInfo fills the second
 * column plus a third "/cap" column computed at the reachable level cap. Show activates the panel,
 * and the OK button's message to OnOutFinished hides it and re-enables the button events on the
 * mix manager's animation UI.
 */
using UnityEngine;
using System.Collections;

public class MSoldierPowerMixEndUI : MBaseUI
{
	/// <summary>
	/// Each stat row has three value meshes: Num_1 holds the value before the mix, Num_2 the value
	/// after it, and Num_3 a "/" plus the value at the level cap.
	/// </summary>
	private TextMesh mLv;
	private TextMesh mLv_Num1;
	private TextMesh mLv_Num2;
	private TextMesh mLv_Num3;
	private UISprite mLvArrow;
	private TextMesh mHp;
	private TextMesh mHp_Num1;
	private TextMesh mHp_Num2;
	private TextMesh mHp_Num3;
	private UISprite mHpArrow;
	private TextMesh mAtk;
	private TextMesh mAtk_Num1;
	private TextMesh mAtk_Num2;
	private TextMesh mAtk_Num3;
	private UISprite mAtkArrow;
	private TextMesh mRhp;
	private TextMesh mRhp_Num1;
	private TextMesh mRhp_Num2;
	private TextMesh mRhp_Num3;
	private UISprite mRhpArrow;
	private TextMesh mInfoLv;
	private TextMesh mInfoLv_Num;
	private TextMesh mInfoPercent;
	private TextMesh mInfoExpGet;
	private TextMesh mInfoExpGet_Num;
	private TextMesh mInfoNextLv;
	private TextMesh mInfoExpNext;
	private TextMesh mInfoExpNext_Num;
	private TextMesh mInfoTotal;
	private TextMesh mInfoExpTotal;
	private TextMesh mInfoExpTotal_Num;
	public UIButtonMessage mOkBtnEvent;
	private TextMesh mOkBtnWord;
	private UISprite mBar_Back;
	private UIFilledSprite mBar_Fore;

	public enum MixEndState
	{
		Standby,
		Running,
		Waiting,
	}

	/// <summary>
	/// Saved soldier passed to SetOldInfo; mOldData is the monster table row found by that
	/// soldier's ID.
	/// </summary>
	private TSaveItem mOldInfo;

	/// <summary>
	/// Saved soldier passed to SetNewInfo; mNewData is its table row and supplies the level-cap
	/// fields used for the third column.
	/// </summary>
	private TSaveItem mNewInfo;

	private TFileMonsterDataC mOldData;

	private TFileMonsterDataC mNewData;

	// Use this for initialization
	public void Init()
	{
		// Gives the panel root a 1000 by 2000 collider, so the panel is a hit target for physics
		// raycasts across that whole area.
		BoxCollider col = gameObject.AddComponent<BoxCollider>();
		col.size = new Vector3(1000, 2000, 1);

		// Every mesh is looked up by its child path and registered with TDynamicTextManager before
		// its text is set; label text comes from TUITextManager by numeric ID.
		mLv = gameObject.GetComponent<TextMesh>("Word_LV");
		TDynamicTextManager.Self.AddFont(mLv);
		mLv.text = TUITextManager.Self.GetUIText(10007);
		mLv_Num1 = gameObject.GetComponent<TextMesh>("Word_LV_Num_1");
		TDynamicTextManager.Self.AddFont(mLv_Num1);
		mLv_Num2 = gameObject.GetComponent<TextMesh>("Word_LV_Num_2");
		TDynamicTextManager.Self.AddFont(mLv_Num2);
		mLv_Num3 = gameObject.GetComponent<TextMesh>("Word_LV_Num_3");
		TDynamicTextManager.Self.AddFont(mLv_Num3);
		mLvArrow = gameObject.GetComponent<UISprite>("LVFrame/ArrowUp");

		mHp = gameObject.GetComponent<TextMesh>("Word_HP");
		TDynamicTextManager.Self.AddFont(mHp);
		mHp.text = TUITextManager.Self.GetUIText(10033);
		mHp_Num1 = gameObject.GetComponent<TextMesh>("Word_HP_Num_1");
		TDynamicTextManager.Self.AddFont(mHp_Num1);
		mHp_Num2 = gameObject.GetComponent<TextMesh>("Word_HP_Num_2");
		TDynamicTextManager.Self.AddFont(mHp_Num2);
		mHp_Num3 = gameObject.GetComponent<TextMesh>("Word_HP_Num_3");
		TDynamicTextManager.Self.AddFont(mHp_Num3);
		mHpArrow = gameObject.GetComponent<UISprite>("HPFrame/ArrowUp");

		mAtk = gameObject.GetComponent<TextMesh>("Word_ATK");
		TDynamicTextManager.Self.AddFont(mAtk);
		mAtk.text = TUITextManager.Self.GetUIText(10034);
		mAtk_Num1 = gameObject.GetComponent<TextMesh>("Word_ATK_Num_1");
		TDynamicTextManager.Self.AddFont(mAtk_Num1);
		mAtk_Num2 = gameObject.GetComponent<TextMesh>("Word_ATK_Num_2");
		TDynamicTextManager.Self.AddFont(mAtk_Num2);
		mAtk_Num3 = gameObject.GetComponent<TextMesh>("Word_ATK_Num_3");
		TDynamicTextManager.Self.AddFont(mAtk_Num3);
		mAtkArrow = gameObject.GetComponent<UISprite>("ATKFrame/ArrowUp");

		mRhp = gameObject.GetComponent<TextMesh>("Word_ANA");
		TDynamicTextManager.Self.AddFont(mRhp);
		mRhp.text = TUITextManager.Self.GetUIText(10035);
		mRhp_Num1 = gameObject.GetComponent<TextMesh>("Word_ANA_Num_1");
		TDynamicTextManager.Self.AddFont(mRhp_Num1);
		mRhp_Num2 = gameObject.GetComponent<TextMesh>("Word_ANA_Num_2");
		TDynamicTextManager.Self.AddFont(mRhp_Num2);
		mRhp_Num3 = gameObject.GetComponent<TextMesh>("Word_ANA_Num_3");
		TDynamicTextManager.Self.AddFont(mRhp_Num3);
		mRhpArrow = gameObject.GetComponent<UISprite>("ANAFrame/ArrowUp");

		mInfoLv = gameObject.GetComponent<TextMesh>("Word_LV2");
		TDynamicTextManager.Self.AddFont(mInfoLv);
		// The info labels reuse the row label texts with a trailing colon.
		mInfoLv.text = TUITextManager.Self.GetUIText(10007) + ":";
		mInfoLv_Num = gameObject.GetComponent<TextMesh>("Word_LV2_Num");
		TDynamicTextManager.Self.AddFont(mInfoLv_Num);
		mInfoExpGet = gameObject.GetComponent<TextMesh>("Word_EXP");
		TDynamicTextManager.Self.AddFont(mInfoExpGet);
		mInfoExpGet_Num = gameObject.GetComponent<TextMesh>("Word_EXP_Num");
		TDynamicTextManager.Self.AddFont(mInfoExpGet_Num);

		// The level and experience info rows start hidden, and only the stat comparison rows are
		// visible after Init.
		mInfoLv.gameObject.SetActive(false);
		mInfoLv_Num.gameObject.SetActive(false);
		mInfoExpGet.gameObject.SetActive(false);
		mInfoExpGet_Num.gameObject.SetActive(false);

		mInfoNextLv = gameObject.GetComponent<TextMesh>("Word_Need");
		TDynamicTextManager.Self.AddFont(mInfoLv);
		mInfoNextLv.text = TUITextManager.Self.GetUIText(10042) + ":";
		mInfoExpNext = gameObject.GetComponent<TextMesh>("Word_Need_EXP");
		TDynamicTextManager.Self.AddFont(mInfoExpNext);
		mInfoExpNext_Num = gameObject.GetComponent<TextMesh>("Word_Need_Num");
		TDynamicTextManager.Self.AddFont(mInfoExpNext_Num);
		
		mInfoNextLv.gameObject.SetActive(false);
		mInfoExpNext.gameObject.SetActive(false);
		mInfoExpNext_Num.gameObject.SetActive(false);

		mInfoTotal = gameObject.GetComponent<TextMesh>("Word_NowExp");
		TDynamicTextManager.Self.AddFont(mInfoTotal);
		mInfoTotal.text = TUITextManager.Self.GetUIText(10041) + ":";
		mInfoExpTotal = gameObject.GetComponent<TextMesh>("Word_NowExp_EXP");
		TDynamicTextManager.Self.AddFont(mInfoExpTotal);
		mInfoExpTotal_Num = gameObject.GetComponent<TextMesh>("Word_NowExp_Num");
		TDynamicTextManager.Self.AddFont(mInfoExpTotal_Num);

		mInfoTotal.gameObject.SetActive(false);
		mInfoExpTotal.gameObject.SetActive(false);
		mInfoExpTotal_Num.gameObject.SetActive(false);

		// Clicking OK sends a message to OnOutFinished on this same GameObject, because the
		// button's target is this object and its functionName is set here.
		mOkBtnEvent = gameObject.AddComponent<UIButtonMessage>("OkBtn");
		mOkBtnEvent.target = this.gameObject;
		mOkBtnEvent.functionName = "OnOutFinished";
		mOkBtnWord = gameObject.GetComponent<TextMesh>("OkBtn/Word");
		TDynamicTextManager.Self.AddFont(mOkBtnWord);
		mOkBtnWord.text = TUITextManager.Self.GetUIText(10037);
		// The OK button starts inactive, so the panel cannot be dismissed until something
		// reactivates it.
		mOkBtnEvent.gameObject.SetActive(false);

		mBar_Back = gameObject.GetComponent<UISprite>("Bar/Background");
		mBar_Fore = gameObject.GetComponent<UIFilledSprite>("Bar/Foreground");
		mInfoPercent = gameObject.GetComponent<TextMesh>("Word_Percent");
		TDynamicTextManager.Self.AddFont(mInfoPercent);

		// The experience bar and its percent text also start hidden.
		mBar_Back.gameObject.SetActive(false);
		mBar_Fore.gameObject.SetActive(false);
		mInfoPercent.gameObject.SetActive(false);
	}

	public void Free()
	{
		// Destroys the whole panel object, so any stored references to it or its child meshes are
		// invalid afterwards.
		GameObject.Destroy(this.gameObject);
	}

	public override void Show()
	{
		// Activates the panel before running the show-finished hook, so the hook sees it active.
		gameObject.SetActive(true);
		OnShowFinished();
	}
	
	public override void UnShow()
	{
		gameObject.SetActive(false);
	}

	public IEnumerator SetSoldierInfo(int iIndex)
	{
		yield break;
	}

	/// <summary>
	/// Fills the "before" column from a saved soldier, adding equipment bonuses to the level-based
	/// stats.
	/// </summary>
	public void SetOldInfo(TSaveItem iItem)
	{
		mOldInfo = iItem;
		mOldData = TFileMonster.Self.mMonster.FindData(iItem.ID);

		// Default-constructed equipment, refine and item objects stand in for empty slots and are
		// passed to CalcToolStats unchanged when a slot is empty.
		TSaveEItem eItem1 = new TSaveEItem();
		TWeaponRefineStatusAdd weaponRefine1 = new TWeaponRefineStatusAdd();
		TFileEquipDataC eData1 = new TFileEquipDataC();
		TSaveEItem eItem2 = new TSaveEItem();
		TWeaponRefineStatusAdd weaponRefine2 = new TWeaponRefineStatusAdd();
		TFileEquipDataC eData2 = new TFileEquipDataC();
		TSaveEItem eItem3 = new TSaveEItem();
		TWeaponRefineStatusAdd weaponRefine3 = new TWeaponRefineStatusAdd();
		TFileEquipDataC eData3 = new TFileEquipDataC();
		
		// EquipAy holds 1-based indexes into the player's EItemAy, and 0 marks an empty slot; for
		// example, EquipAy[0] = 3 reads EItemAy[2].
		if (mOldInfo.EquipAy[0] != 0)
		{
			eData1 = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[mOldInfo.EquipAy[0] - 1].ID);
			eItem1 = GManData.mPlayer.EItemAy[mOldInfo.EquipAy[0] - 1];
			
			// The refine bonus row is looked up by the equipped item's AddLv.
			weaponRefine1 = TWeaponRefineData.Self.mWeaponRefineData.FindData(eItem1.AddLv);
		}
		
		if (mOldInfo.EquipAy[1] != 0)
		{
			eData2 = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[mOldInfo.EquipAy[1] - 1].ID);
			eItem2 = GManData.mPlayer.EItemAy[mOldInfo.EquipAy[1] - 1];
			
			weaponRefine2 = TWeaponRefineData.Self.mWeaponRefineData.FindData(eItem2.AddLv);
		}

		if (mOldInfo.EquipAy[2] != 0)
		{
			eData3 = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[mOldInfo.EquipAy[2] - 1].ID);
			eItem3 = GManData.mPlayer.EItemAy[mOldInfo.EquipAy[2] - 1];
			
			weaponRefine3 = TWeaponRefineData.Self.mWeaponRefineData.FindData(eItem3.AddLv);
		}
		
		mLv_Num1.text = mOldInfo.Lv.ToString();

		// Each stat is CalcStats over three table fields for that stat, the soldier's level, the
		// table max level and Mark, plus the equipment bonus. Slot 1 feeds HP, slot 0 feeds ATK
		// and slot 2 feeds the third stat.
		mHp_Num1.text = (Puzzle.CalcStats(System.Convert.ToInt32(mOldData.HP), System.Convert.ToInt32(mOldData.MHP), System.Convert.ToInt32(mOldData.HPM), System.Convert.ToInt32(mOldInfo.Lv), System.Convert.ToInt32(mOldData.MLV), mOldInfo.Mark) + Puzzle.CalcToolStats(eData2, weaponRefine2, eItem2)).ToString();
		mAtk_Num1.text = (Puzzle.CalcStats(System.Convert.ToInt32(mOldData.ATB), System.Convert.ToInt32(mOldData.MAT), System.Convert.ToInt32(mOldData.ATM), System.Convert.ToInt32(mOldInfo.Lv), System.Convert.ToInt32(mOldData.MLV), mOldInfo.Mark) + Puzzle.CalcToolStats(eData1, weaponRefine1, eItem1)).ToString();
		mRhp_Num1.text = (Puzzle.CalcStats(System.Convert.ToInt32(mOldData.REB), System.Convert.ToInt32(mOldData.MRE), System.Convert.ToInt32(mOldData.REM), System.Convert.ToInt32(mOldInfo.Lv), System.Convert.ToInt32(mOldData.MLV), mOldInfo.Mark) + Puzzle.CalcToolStats(eData3, weaponRefine3, eItem3)).ToString();
	}

	/// <summary>
	/// Fills the "after" column the same way SetOldInfo fills the "before" column, then computes
	/// the cap column from the new soldier's data.
	/// </summary>
	public void SetNewInfo(TSaveItem iItem)
	{
		mNewInfo = iItem;
		mNewData = TFileMonster.Self.mMonster.FindData(iItem.ID);

		TSaveEItem eItem1 = new TSaveEItem();
		TWeaponRefineStatusAdd weaponRefine1 = new TWeaponRefineStatusAdd();
		TFileEquipDataC eData1 = new TFileEquipDataC();
		TSaveEItem eItem2 = new TSaveEItem();
		TWeaponRefineStatusAdd weaponRefine2 = new TWeaponRefineStatusAdd();
		TFileEquipDataC eData2 = new TFileEquipDataC();
		TSaveEItem eItem3 = new TSaveEItem();
		TWeaponRefineStatusAdd weaponRefine3 = new TWeaponRefineStatusAdd();
		TFileEquipDataC eData3 = new TFileEquipDataC();

		// Same 1-based slot lookup as SetOldInfo, read from the new soldier's EquipAy.
		if (mNewInfo.EquipAy[0] != 0)
		{
			eData1 = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[mNewInfo.EquipAy[0] - 1].ID);
			eItem1 = GManData.mPlayer.EItemAy[mNewInfo.EquipAy[0] - 1];

			weaponRefine1 = TWeaponRefineData.Self.mWeaponRefineData.FindData(eItem1.AddLv);
		}

		if (mNewInfo.EquipAy[1] != 0)
		{
			eData2 = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[mNewInfo.EquipAy[1] - 1].ID);
			eItem2 = GManData.mPlayer.EItemAy[mNewInfo.EquipAy[1] - 1];

			weaponRefine2 = TWeaponRefineData.Self.mWeaponRefineData.FindData(eItem2.AddLv);
		}

		if (mNewInfo.EquipAy[2] != 0)
		{
			eData3 = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[mNewInfo.EquipAy[2] - 1].ID);
			eItem3 = GManData.mPlayer.EItemAy[mNewInfo.EquipAy[2] - 1];

			weaponRefine3 = TWeaponRefineData.Self.mWeaponRefineData.FindData(eItem3.AddLv);
		}

		mLv_Num2.text = mNewInfo.Lv.ToString();

		mHp_Num2.text = (Puzzle.CalcStats(System.Convert.ToInt32(mNewData.HP), System.Convert.ToInt32(mNewData.MHP), System.Convert.ToInt32(mNewData.HPM), System.Convert.ToInt32(mNewInfo.Lv), System.Convert.ToInt32(mNewData.MLV), mNewInfo.Mark) + Puzzle.CalcToolStats(eData2, weaponRefine2, eItem2)).ToString();
		mAtk_Num2.text = (Puzzle.CalcStats(System.Convert.ToInt32(mNewData.ATB), System.Convert.ToInt32(mNewData.MAT), System.Convert.ToInt32(mNewData.ATM), System.Convert.ToInt32(mNewInfo.Lv), System.Convert.ToInt32(mNewData.MLV), mNewInfo.Mark) + Puzzle.CalcToolStats(eData1, weaponRefine1, eItem1)).ToString();
		mRhp_Num2.text = (Puzzle.CalcStats(System.Convert.ToInt32(mNewData.REB), System.Convert.ToInt32(mNewData.MRE), System.Convert.ToInt32(mNewData.REM), System.Convert.ToInt32(mNewInfo.Lv), System.Convert.ToInt32(mNewData.MLV), mNewInfo.Mark) + Puzzle.CalcToolStats(eData3, weaponRefine3, eItem3)).ToString();


		// Counts the set bits in the low eight bits of EMK. For example, EMK = 5 (binary 101)
		// gives tmpIndex = 2.
		int tmpIndex = 0;
		for (int i = 0; i < 8; i++)
		{
			// 2 to the power i for i from 0 to 7 gives 1 through 128, which always fits in a byte.
			byte tmpValue = System.Convert.ToByte(Mathf.Pow(2, i));

			if ((iItem.EMK & tmpValue) != 0)
				tmpIndex++;
		}

		// The reachable level is the table's base cap plus LLVR per counted bit, clamped to MLLV.
		// For example, NLLV 50, LLVR 5 and two bits give 60, and an MLLV of 55 reduces that to 55.
		int tmpLv = mNewData.NLLV + tmpIndex * mNewData.LLVR;
		tmpLv = Mathf.Min(tmpLv, (int)mNewData.MLLV);
		
		// The cap column shows the clamped level with a leading slash, so it reads as the limit
		// after the new level.
		mLv_Num3.text = "/" + tmpLv.ToString();
		
		// Cap stats reuse the new soldier's table fields, Mark and equipment bonuses, swapping
		// only the level for tmpLv, so they show what the soldier would have at that level.
		mHp_Num3.text = "/" + (Puzzle.CalcStats(System.Convert.ToInt32(mNewData.HP), System.Convert.ToInt32(mNewData.MHP), System.Convert.ToInt32(mNewData.HPM), System.Convert.ToInt32(tmpLv), System.Convert.ToInt32(mNewData.MLV), mNewInfo.Mark) + Puzzle.CalcToolStats(eData2, weaponRefine2, eItem2)).ToString();
		mAtk_Num3.text = "/" + (Puzzle.CalcStats(System.Convert.ToInt32(mNewData.ATB), System.Convert.ToInt32(mNewData.MAT), System.Convert.ToInt32(mNewData.ATM), System.Convert.ToInt32(tmpLv), System.Convert.ToInt32(mNewData.MLV), mNewInfo.Mark) + Puzzle.CalcToolStats(eData1, weaponRefine1, eItem1)).ToString();
		mRhp_Num3.text = "/" + (Puzzle.CalcStats(System.Convert.ToInt32(mNewData.REB), System.Convert.ToInt32(mNewData.MRE), System.Convert.ToInt32(mNewData.REM), System.Convert.ToInt32(tmpLv), System.Convert.ToInt32(mNewData.MLV), mNewInfo.Mark) + Puzzle.CalcToolStats(eData3, weaponRefine3, eItem3)).ToString();
	}

	public void OnTouchScreenEvent(GameObject iGO)
	{
	}

	public void ResetState()
	{
	}

	void SetForIn()
	{
	}

	void SetForOut()
	{
	}

	public void OnInFinished()
	{
	}

	/// <summary>
	/// Reached through the OK button's message. It hides the panel and turns the animation UI's
	/// button events back on; the order of these two steps does not matter to the shown code.
	/// </summary>
	public void OnOutFinished()
	{
		UnShow();
		TSoldierPowerMixManager.Self.mAnimationUI.SetBtnEventEnable(true);
	}

	public void OnShowFinished()
	{
	}
}
