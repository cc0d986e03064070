/*
 * Runs a screen for combining units: one main unit from the player's item list takes in up to five
 * sub units, and the screen shows the cost, the experience gained and the predicted stats. Init
 * must run first, because it finds the text meshes and buttons and creates the main and sub
 * picture holders. SetSoldierInfo, SetSoldierInfo_Sub, SetCost and SetMixExp then fill the screen.
 * SetMixExp stores current and predicted values in fields, and Update uses them every two seconds
 * to swap the stat labels and weapon icons between the two. The navigation methods swap the active
 * screen through TMainUIManger, and PowerMixToPowerMixAnimation starts the combine.
 */
using System;
using System.Collections;
using UnityEngine;

public class MSoldierPowerMixUI : MBaseUI
    {
    private const bool mDebug = true;

    /// <summary>
    /// Picture holders for the main unit and the five sub slots; Init creates them as children of
    /// this object and sets their positions.
    /// </summary>
    private GameObject mSoldierPicMain;
    private GameObject[] mSoldierPicSub;
    private UIButtonMessage mAddBtnEvent;
    private TextMesh mAddBtnWord;
    private UIButtonMessage mMixBtnEvent;
    private TextMesh mMixBtnWord;
    private TextMesh mSoldierName;
    private TextMesh mSoldierLv;
    private TextMesh mSoldierLv_Num;
    private TextMesh mSoldierHp;
    private TextMesh mSoldierHp_Num;
    private TextMesh mSoldierAtk;
    private TextMesh mSoldierAtk_Num;
    private TextMesh mSoldierRhp;
    private TextMesh mSoldierRhp_Num;
    private UISprite mBreakThrough;
    private TextMesh mSoldierNowExp;
    private TextMesh mSoldierNowExp_Num;
    private TextMesh mSoldierNextLv;
    private TextMesh mSoldierNextLvNeed;
    private UISprite mSoldierExpBar_Back;
    private UIFilledSprite mSoldierExpBar_Fore;
    private TextMesh mSoldierCost;
    private TextMesh mSoldierCost_Num;
    private TextMesh mSoldierSub_Word;
    private TextMesh mSoldierMixExp;
    private TextMesh mSoldierMixExp_Num;
    /// <summary>
    /// Index into GManData.mPlayer.ItemAy of the chosen main unit; -1 means no main unit, which is
    /// what SetSoldierInfo and ClearMain write.
    /// </summary>
    public int mSoldierIndexMain;
    /// <summary>
    /// Item indices of the five sub slots. -1 marks an empty slot, as ClearSub and
    /// SetSoldierInfo_Sub write; every loop that reads this array skips those entries.
    /// </summary>
    public int[] mSoldierIndexSub;
    public int mCost;
    public int mMixExp;
    /// <summary>
    /// Current values, set by SetSoldierInfo; FlashBaseInfo restores these when the prediction is
    /// hidden.
    /// </summary>
    private int mNowLv;
    private int mNowHp;
    private int mNowAtk;
    private int mNowRhp;
    private byte mNowEmk;
    /// <summary>
    /// Predicted values, set by SetMixExp. mPredictLv of 0 means there is nothing to predict, and
    /// FlashBaseInfo then does nothing; mPredictEmk of 0 stops FlashWeaponInfo in the same way.
    /// </summary>
    private int mPredictLv;
    private int mPredictHp;
    private int mPredictAtk;
    private int mPredictRhp;
    private byte mPredictEmk;
    /// <summary>
    /// Seconds since the last flash; Update flips mPredictOn each time this passes 2.
    /// </summary>
    private float mTimer;
    private bool mPredictOn;
    /// <summary>
    /// Eight weapon-sort icons whose colour shows the main unit's EMK mask, bit by bit.
    /// </summary>
    private UISprite[] mWeaponAy;

    public MSoldierPowerMixUI()
        : base()
        {
        }

    /// <summary>
    /// Finds each labelled child and adds a font to each text mesh through TDynamicTextManager
    /// before writing localized text into it. Both buttons get a UIButtonMessage that calls the
    /// named method on this object when clicked. The picture holders are created by code instead of
    /// being found in the hierarchy.
    /// </summary>
    public new void Init()
        {
        //init:Button
        this.mAddBtnEvent = this.gameObject.FindChild("AddBtn").AddComponent<UIButtonMessage>();
        // The add button sends the player back to the unit list to pick sub units.
        this.mAddBtnEvent.functionName = "PowerMixToSoldierList_ChooseSub";
        this.mAddBtnEvent.target = this.gameObject;
        this.mAddBtnWord = this.gameObject.GetComponent<TextMesh>("AddBtn/Word");
        TDynamicTextManager.Self.AddFont(this.mAddBtnWord);
        this.mAddBtnWord.text = TUITextManager.Self.GetUIText(10048);

        this.mMixBtnEvent = this.gameObject.FindChild("MixBtn").AddComponent<UIButtonMessage>();
        this.mMixBtnEvent.functionName = "PowerMixToPowerMixAnimation";
        this.mMixBtnEvent.target = this.gameObject;
        this.mMixBtnWord = this.gameObject.GetComponent<TextMesh>("MixBtn/Word");
        TDynamicTextManager.Self.AddFont(this.mMixBtnWord);
        this.mMixBtnWord.text = TUITextManager.Self.GetUIText(10047);

        //init:Text
        this.mSoldierName = this.gameObject.GetComponent<TextMesh>("Word_Name");
        TDynamicTextManager.Self.AddFont(this.mSoldierName);

        this.mSoldierLv = this.gameObject.GetComponent<TextMesh>("Word_LV");
        TDynamicTextManager.Self.AddFont(this.mSoldierLv);
        this.mSoldierLv.text = TUITextManager.Self.GetUIText(10007) + ":";
        this.mSoldierLv_Num = this.gameObject.GetComponent<TextMesh>("Word_LV_Num");
        TDynamicTextManager.Self.AddFont(this.mSoldierLv_Num);

        this.mSoldierHp = this.gameObject.GetComponent<TextMesh>("Word_HP");
        TDynamicTextManager.Self.AddFont(this.mSoldierHp);
        this.mSoldierHp.text = TUITextManager.Self.GetUIText(10033) + ":";
        this.mSoldierHp_Num = this.gameObject.GetComponent<TextMesh>("Word_HP_Num");
        TDynamicTextManager.Self.AddFont(this.mSoldierHp_Num);

        this.mSoldierAtk = this.gameObject.GetComponent<TextMesh>("Word_ATK");
        TDynamicTextManager.Self.AddFont(this.mSoldierAtk);
        this.mSoldierAtk.text = TUITextManager.Self.GetUIText(10034) + ":";
        this.mSoldierAtk_Num = this.gameObject.GetComponent<TextMesh>("Word_ATK_Num");
        TDynamicTextManager.Self.AddFont(this.mSoldierAtk_Num);

        this.mSoldierRhp = this.gameObject.GetComponent<TextMesh>("Word_ANA");
        TDynamicTextManager.Self.AddFont(this.mSoldierRhp);
        this.mSoldierRhp.text = TUITextManager.Self.GetUIText(10035) + ":";
        this.mSoldierRhp_Num = this.gameObject.GetComponent<TextMesh>("Word_ANA_Num");
        TDynamicTextManager.Self.AddFont(this.mSoldierRhp_Num);

        this.mBreakThrough = this.gameObject.GetComponent<UISprite>("BreakThrough");

        this.mSoldierNowExp = this.gameObject.GetComponent<TextMesh>("Word_NowEXP");
        TDynamicTextManager.Self.AddFont(this.mSoldierNowExp);
        this.mSoldierNowExp.text = TUITextManager.Self.GetUIText(10041) + ":";
        this.mSoldierNowExp_Num = this.gameObject.GetComponent<TextMesh>("Word_NowEXP_Num");
        TDynamicTextManager.Self.AddFont(this.mSoldierNowExp_Num);

        this.mSoldierNextLv = this.gameObject.GetComponent<TextMesh>("Word_NextLvUp");
        TDynamicTextManager.Self.AddFont(this.mSoldierNextLv);
        this.mSoldierNextLv.text = TUITextManager.Self.GetUIText(10042) + ":";
        this.mSoldierNextLvNeed = this.gameObject.GetComponent<TextMesh>("Word_Need");
        TDynamicTextManager.Self.AddFont(this.mSoldierNextLvNeed);
        // Placeholder until SetSoldierInfo writes the real experience still needed.
        this.mSoldierNextLvNeed.text = TUITextManager.Self.GetUIText(10043) + "  0";
            //exp bar
        this.mSoldierExpBar_Back = this.gameObject.GetComponent<UISprite>("Bar/Background");
        this.mSoldierExpBar_Fore = this.gameObject.GetComponent<UIFilledSprite>("Bar/Foreground");

        this.mSoldierCost = this.gameObject.GetComponent<TextMesh>("Word_Coin");
        TDynamicTextManager.Self.AddFont(this.mSoldierCost);
        this.mSoldierCost.text = TUITextManager.Self.GetUIText(10038) + ":";
        this.mSoldierCost_Num = this.gameObject.GetComponent<TextMesh>("Word_Coin_Num");
        TDynamicTextManager.Self.AddFont(this.mSoldierCost_Num);

        this.mSoldierSub_Word = this.gameObject.GetComponent<TextMesh>("Word_Source");
        TDynamicTextManager.Self.AddFont(this.mSoldierSub_Word);
        this.mSoldierSub_Word.text = TUITextManager.Self.GetUIText(10045).ToHtmlColor("#000000");

        this.mSoldierMixExp = this.gameObject.GetComponent<TextMesh>("Word_MixEXP");
        TDynamicTextManager.Self.AddFont(this.mSoldierMixExp);
        this.mSoldierMixExp.text = TUITextManager.Self.GetUIText(10039) + ":";
        this.mSoldierMixExp_Num = this.gameObject.GetComponent<TextMesh>("Word_MixEXP_Num");
        TDynamicTextManager.Self.AddFont(this.mSoldierMixExp_Num);

        //init: picture
        //main
        this.mSoldierPicMain = new GameObject("Soldier_Main");
        this.mSoldierPicMain.transform.parent = this.transform;
        this.mSoldierPicMain.transform.localScale = Vector3.one;
        // The main unit's picture sits at the same x as the first sub slot, above the row of sub
        // slots.
        this.mSoldierPicMain.transform.localPosition = new Vector3(-260, 105, 0);
            //sub
        this.mSoldierPicSub = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
            this.mSoldierPicSub[i] = new GameObject("Soldier_" + i.ToString());
            this.mSoldierPicSub[i].transform.parent = this.transform;
            this.mSoldierPicSub[i].transform.localScale = Vector3.one;
            // Sub slots are spaced 120 units apart along x, so slot 0 sits at x -260 and slot 4 at
            // x 220.
            this.mSoldierPicSub[i].transform.localPosition = new Vector3(-260, -144, 0) + new Vector3(120, 0, 0) * i;
            }
            //init:data
            this.mSoldierIndexSub = new int[5];

            this.mWeaponAy = new UISprite[8];
            for (int i = 0; i < mWeaponAy.Length; i++)
            {
            this.mWeaponAy[i] = this.GetComponent<UISprite>("WeaponSort_" + (i + 1));
            // For i = 0 this gives "WeaponSort_10", and for i = 7 it gives "WeaponSort_80".
            this.mWeaponAy[i].spriteName = "WeaponSort_" + (i + 1) + "0";
            }
        }

    public new void Free()
        {
        GameObject.Destroy(this.gameObject);
        }

    // to: SoldierInfo
    public void SoldierInfoToPowerMix()
        {
        TMainUIManger.Self.mUI.mNowUI = this;
        // Passes "ShowFinish" to Show by name, so ShowFinish can move the guide step on once the
        // screen is shown.
        this.Show(this.gameObject, "ShowFinish");
        this.mAddBtnEvent.enabled = true;
        this.mMixBtnEvent.enabled = true;
        TMainUIManger.Self.BackBtn("PowerMixToSoldierList", this.gameObject, TUITextManager.Self.GetUIText(10027));
        }

    /// <summary>
    /// The back action: it shows the unit list again, hides this screen, and sends a player action
    /// message with no status icon.
    /// </summary>
    public void PowerMixToSoldierList(GameObject iGO)
        {
        TSoldierListManager.Self.mObj.SetActive(true);
        TMainUIManger.Self.mUI.RetrunBack(TSoldierListManager.Self.mObj, "PowerMixToSoldierList");
        this.UnShow();

        //Send Msg
        GMsgCommon.Send_PlayerAction_Msg(StatusIcon.None);
        }

    // to: SoldierList
    public void PowerMixToSoldierList_ChooseSub(GameObject iGO)
        {
        TSoldierListManager.Self.mObj.SetActive(true);
        TMainUIManger.Self.mUI.RetrunBack(TSoldierListManager.Self.mObj, "PowerMixToSoldierList_ChooseSub");
        this.UnShow();
        }

    // to: PowerMix
    public void SoldierListToPowerMix_ChooseSub()
        {
        TMainUIManger.Self.mUI.mNowUI = this;
        this.Show();
        this.mAddBtnEvent.enabled = true;
        this.mMixBtnEvent.enabled = true;
        TMainUIManger.Self.BackBtn("PowerMixToSoldierList", this.gameObject, TUITextManager.Self.GetUIText(10027));
        }

    // to: PowerMixAnimation (Part 1)
    public void PowerMixToPowerMixAnimation()
        {
        int ExistData = 0;
        for (int i = 0; i < 5; i++)
            {
            if (this.mSoldierIndexSub[i] != -1)
                {
                ExistData++;
                }
            }
        if (ExistData <= 0)
            {
            return;
            }

        if (CSystem.sStandaloneFlag)
            {
            return;
            }

        this.mAddBtnEvent.enabled = false;
        this.mMixBtnEvent.enabled = false;

        if (!GManData.mPlayer.GameMark.Is(1))
            {
            MNewUserGuide.Self.HideTeachUI();
            MGameSys.DoStartCoroutine(this.PowerMixToPowerMixAnimation_Coroutine());
            }
        else
            {
            GMsgPowerMix.Send_PowerMix_Msg();
            }
        }

    // to: PowerMixAnimation (Part 1)
    public IEnumerator PowerMixToPowerMixAnimation_Coroutine()
        {
        int SubCount = 0;

        TSoldierPowerMixManager.Self.mAnimationObj.SetActive(true);
        // MonsterData is read here so each sub unit's SEM can be compared with the main unit's
        // inside the loop.
        TSaveItem MainItem = GManData.mPlayer.ItemAy[this.mSoldierIndexMain];
        TFileMonsterDataC MonsterData = TFileMonster.Self.mMonster.FindData(MainItem.ID);
        yield return MGameSys.Self.StartCoroutine(TSoldierPowerMixManager.Self.mAnimationUI.SetSoldierInfo(MainItem.ID, MainItem.Mark));

        TSoldierPowerMixManager.Self.mAnimationUI.ClearSub();
        TSoldierPowerMixManager.Self.mAnimationUI.mShowParticleAfter = false;

        for (int i = 0; i < 5; i++)
            {
            if (this.mSoldierIndexSub[i] != -1)
                {
                TSaveItem SubItem = GManData.mPlayer.ItemAy[this.mSoldierIndexSub[i]];
                TFileMonsterDataC SubData = TFileMonster.Self.mMonster.FindData(SubItem.ID);
                yield return MGameSys.Self.StartCoroutine(TSoldierPowerMixManager.Self.mAnimationUI.SetSoldierIconSub(SubItem.ID, i));
                SubCount++;
                // The particle effect is turned on after the animation if the main unit's Mark
                // lacks Is(1) and any sub unit with the same SEM has Mark.Is(1). One such sub unit
                // is enough.
                if (!MainItem.Mark.Is(1) && SubData.SEM == MonsterData.SEM && SubItem.Mark.Is(1))
                    {
                    TSoldierPowerMixManager.Self.mAnimationUI.mShowParticleAfter = true;
                    }
                }
            }

        TSoldierPowerMixManager.Self.mAnimationUI.mSubCount = SubCount;
        // Refreshes the main unit's display before the sub items are removed and the slot indices
        // are cleared.
        yield return MGameSys.DoStartCoroutine(TSoldierPowerMixManager.Self.mUI.SetSoldierInfo(TSoldierPowerMixManager.Self.mUI.mSoldierIndexMain));

        for (int i = 0; i < 5; i++)
            {
            if (TSoldierPowerMixManager.Self.mUI.mSoldierIndexSub[i] != -1)
                {
                // Removes each consumed sub unit by its item index, one at a time, in slot order.
                GManData.RemoveItem(TSoldierPowerMixManager.Self.mUI.mSoldierIndexSub[i]);
                }
            }

        // ClearSub also calls SetCost(0) and SetMixExp(0), so the cost, mix experience and
        // prediction labels are reset together with the slots.
        TSoldierPowerMixManager.Self.mUI.ClearSub();
        TSoldierListManager.Self.mUI.ClearMultiSelection();
        TSoldierListManager.Self.mUI.ResetIconState();
        TSoldierListManager.Self.mUI.UpdateBoxNum();
        TSoldierListManager.Self.mUI.UpdatePanel2Info_PowerMixChooseSub();
        // Team build screens may not exist, so each one is checked for null before its mIsBuild
        // flag is cleared.
        if (TTeamBuildManager.Self != null)
            {
            TTeamBuildManager.Self.mUI.mIsBuild = false;
            }
        if (TPVPTeamBuildManager.Self != null)
            {
            TPVPTeamBuildManager.Self.mUI.mIsBuild = false;
            }
        TMainUIManger.Self.mUI.RetrunBack(TSoldierPowerMixManager.Self.mAnimationObj, "PowerMixToPowerMixAnimation");

        this.UnShow();
        }

    // to: PowerMix (Part 1)
    public void MixAnimationToPowerMix_OnFinish()
        {

        TMainUIManger.Self.mUI.mNowUI = this;
        this.Show();
        this.mAddBtnEvent.enabled = true;
        this.mMixBtnEvent.enabled = true;
        TMainUIManger.Self.BackBtn("PowerMixToSoldierList", this.gameObject, TUITextManager.Self.GetUIText(10027));
        }

    /// <summary>
    /// Loads the unit at iIndex as the main unit. It draws the unit's picture, computes current HP,
    /// attack and Rhp from its level plus its equipment, and fills the experience bar. An ID of 0
    /// means an empty item: the picture is hidden, the main index becomes -1 and the current stats
    /// stay 0.
    /// </summary>
    public IEnumerator SetSoldierInfo(int iIndex)
        {
        TSaveItem SItem = GManData.mPlayer.ItemAy[iIndex];

        this.mNowLv = 0;
        this.mNowHp = 0;
        this.mNowAtk = 0;
        this.mNowRhp = 0;
        if (SItem.ID == 0)
            {
            this.mSoldierPicMain.SetActive(false);
            this.mSoldierIndexMain = -1;
            yield break;
            }
        TFileMonsterDataC SData = TFileMonster.Self.mMonster.FindData(SItem.ID);
        TSaveEItem WItem = default(TSaveEItem);
        TWeaponRefineStatusAdd WeaponRefineData = default(TWeaponRefineStatusAdd);
        TFileEquipDataC WeaponData = default(TFileEquipDataC);
        TSaveEItem EquItem = default(TSaveEItem);
        TWeaponRefineStatusAdd EquipRefineData = default(TWeaponRefineStatusAdd);
        TFileEquipDataC EquipData = default(TFileEquipDataC);
        TSaveEItem ItemItem = default(TSaveEItem);
        TWeaponRefineStatusAdd ItemRefineData = default(TWeaponRefineStatusAdd);
        TFileEquipDataC ItemData = default(TFileEquipDataC);

        //picture
        if (SItem.EquipAy[0] <= 0)
            {
            yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(this.mSoldierPicMain, SItem.ID, true, true, SItem.Lv, 0, SItem.FWP, SItem.EMK, SItem.Mark));
            }
        else
            {
            yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(this.mSoldierPicMain, SItem.ID, true, true, SItem.Lv, GManData.mPlayer.EItemAy[SItem.EquipAy[0] - 1].ID, SItem.FWP, SItem.EMK, SItem.Mark));
            WeaponData = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[SItem.EquipAy[0] - 1].ID);
            WItem = GManData.mPlayer.EItemAy[SItem.EquipAy[0] - 1];
            WeaponRefineData = TWeaponRefineData.Self.mWeaponRefineData.FindData(WItem.AddLv);
            }

        if (SItem.EquipAy[1] != 0)
            {
            EquipData = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[SItem.EquipAy[1] - 1].ID);
            EquItem = GManData.mPlayer.EItemAy[SItem.EquipAy[1] - 1];
            EquipRefineData = TWeaponRefineData.Self.mWeaponRefineData.FindData(EquItem.AddLv);
            }

        if (SItem.EquipAy[2] != 0)
            {
            ItemData = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[SItem.EquipAy[2] - 1].ID);
            ItemItem = GManData.mPlayer.EItemAy[SItem.EquipAy[2] - 1];
            ItemRefineData = TWeaponRefineData.Self.mWeaponRefineData.FindData(ItemItem.AddLv);
            }

        this.mSoldierName.text = TUITextManager.Self.GetUIText(SData.NameID);
        this.mNowLv = (int)SItem.Lv;
        this.mSoldierLv_Num.text = SItem.Lv.ToString();
        this.mSoldierPicMain.SetActive(true);
        this.mSoldierIndexMain = iIndex;
        // Equipment slot 1 adds to HP, slot 0 adds to attack, and slot 2 adds to Rhp. An empty
        // slot passes default values to CalcToolStats.
        this.mNowHp = Puzzle.CalcStats((int)SData.HP, (int)SData.MHP, SData.HPM, (int)SItem.Lv, (int)SData.MLV, SItem.Mark) + Puzzle.CalcToolStats(EquipData, EquipRefineData, EquItem);
        this.mNowAtk = Puzzle.CalcStats((int)SData.ATB, (int)SData.MAT, SData.ATM, (int)SItem.Lv, (int)SData.MLV, SItem.Mark) + Puzzle.CalcToolStats(WeaponData, WeaponRefineData, WItem);
        this.mNowRhp = Puzzle.CalcStats((int)SData.REB, (int)SData.MRE, SData.REM, (int)SItem.Lv, (int)SData.MLV, SItem.Mark) + Puzzle.CalcToolStats(ItemData, ItemRefineData, ItemItem);
        this.mSoldierRhp_Num.text = this.mNowRhp.ToString();
        this.mSoldierAtk_Num.text = this.mNowAtk.ToString();
        this.mSoldierHp_Num.text = this.mNowHp.ToString();
        this.mSoldierNowExp_Num.text = SItem.Experience.ToString();

        #region exp
        // Counts the set bits of EMK, testing each of the 8 bit values 1, 2, 4, ... 128. For
        // example, EMK 0b00000101 gives 2.
        int EmkCount = 0;
        for (int i = 0; i < 8; i++)
            {
            byte EmkByte = (Byte)(Mathf.Pow(2, i));
            if ((SItem.EMK & EmkByte) != 0)
                {
                EmkCount++;
                }
            }

        // Level cap: NLLV plus LLVR for each EMK bit, but never above MLLV. With NLLV 50, LLVR 5
        // and two bits set, the cap is 60, unless MLLV is lower.
        int MLv = (int)(SData.NLLV) + EmkCount * SData.LLVR;
        MLv = (int)Mathf.Min(MLv, SData.MLLV);

        if (SItem.Lv < MLv)
            {
            // DDiffer is the experience still needed for the next level, and DDiffer2 is the size
            // of the current level band. If the next level needs 1000, the current level starts at
            // 600 and the unit has 700, then DDiffer is 300, DDiffer2 is 400 and the bar fill is 1
            // - 300/400 = 0.25.
            int DNextExp = Puzzle.CalcExperience(Convert.ToInt32(SData.EXP), Convert.ToInt32(SItem.Lv + 1));
            int DDiffer = DNextExp - Convert.ToInt32(SItem.Experience);
            int DDiffer2 = DNextExp - Puzzle.CalcExperience(Convert.ToInt32(SData.EXP), Convert.ToInt32(SItem.Lv));

            float BarPos = 1 - Convert.ToSingle(DDiffer) / Convert.ToSingle(DDiffer2);

            this.mSoldierNextLvNeed.text = TUITextManager.Self.GetUIText(10043) + "  " + DDiffer.ToString();
            this.mSoldierExpBar_Fore.fillAmount = BarPos;
            }
        else
            {
            // At the level cap no experience is shown as needed, and the bar is filled.
            this.mSoldierNextLvNeed.text = TUITextManager.Self.GetUIText(10221);
            this.mSoldierExpBar_Fore.fillAmount = 1;
            }
        #endregion
        }

    /// <summary>
    /// Fills sub slot iSubIndex with the item at iIndex and draws its picture with no equipment. An
    /// empty item (ID 0) hides the slot and marks it -1 instead. The index is stored only after the
    /// picture coroutine ends.
    /// </summary>
    public IEnumerator SetSoldierInfo_Sub(int iIndex, int iSubIndex)
        {
        TSaveItem SItem = GManData.mPlayer.ItemAy[iIndex];
        if (SItem.ID == 0)
            {
            this.mSoldierPicSub[iSubIndex].SetActive(false);
            this.mSoldierIndexSub[iSubIndex] = -1;
            yield break;
            }
        TFileMonsterDataC SData = TFileMonster.Self.mMonster.FindData(SItem.ID);

        //picture
        yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(this.mSoldierPicSub[iSubIndex], SItem.ID, true, true, SItem.Lv, 0, SItem.FWP, SItem.EMK, SItem.Mark));

        //data

        this.mSoldierPicSub[iSubIndex].SetActive(true);
        this.mSoldierIndexSub[iSubIndex] = iIndex;
        }

    /// <summary>
    /// Shows the experience the mix would add and works out the preview. It draws the bar as if
    /// that experience were added and predicts which EMK bits the same-SEM sub units would add. It
    /// then writes the current stats back to the labels and computes the predicted level and stats,
    /// capped at the level cap. Without a main unit it stops after clearing the predicted stats and
    /// hiding the breakthrough mark.
    /// </summary>
    public void SetMixExp(int iExp)
        {
        this.mMixExp = iExp;
        this.mSoldierMixExp_Num.text = iExp.ToString();

        this.mPredictLv = 0;
        this.mPredictHp = 0;
        this.mPredictAtk = 0;
        this.mPredictRhp = 0;
        this.mBreakThrough.gameObject.SetActive(false);

        if (this.mSoldierIndexMain == -1)
            {
            return;
            }

        #region exp
        TSaveItem SF = GManData.mPlayer.ItemAy[this.mSoldierIndexMain];
        TFileMonsterDataC SF_F_Data = TFileMonster.Self.mMonster.FindData(SF.ID);
        int EmkCount = 0;
        for (int i = 0; i < 8; i++)
            {
            byte EmkByte = (Byte)(Mathf.Pow(2, i));
            if ((SF.EMK & EmkByte) != 0)
                {
                EmkCount++;
                }
            }

        int MLv = (int)(SF_F_Data.NLLV) + EmkCount * SF_F_Data.LLVR;
        MLv = (int)Mathf.Min(MLv, SF_F_Data.MLLV);

        if (SF.Lv < MLv)
            {
            int DNextExp = Puzzle.CalcExperience(Convert.ToInt32(SF_F_Data.EXP), Convert.ToInt32(SF.Lv + 1));
            // Unlike SetSoldierInfo, iExp is added to the unit's experience here. If that passes
            // the next level, DDiffer goes negative and BarPos goes above 1.
            int DDiffer = DNextExp - (Convert.ToInt32(SF.Experience) + iExp);
            int DDiffer2 = DNextExp - Puzzle.CalcExperience(Convert.ToInt32(SF_F_Data.EXP), Convert.ToInt32(SF.Lv));

            float BarPos = 1 - Convert.ToSingle(DDiffer) / Convert.ToSingle(DDiffer2);

            this.mSoldierExpBar_Fore.fillAmount = BarPos;
            }
        else
            {
            // At the level cap the bar is set to empty here, while SetSoldierInfo sets it to full.
            this.mSoldierExpBar_Fore.fillAmount = 0;
            }
        #endregion

        #region emk
        this.mNowEmk = SF.EMK;
        this.mPredictEmk = 0;
        // Only sub units with the same SEM as the main unit count. XOR marks every bit where the
        // two masks differ, and OR joins these over all such sub units.
        for (int i = 0; i < this.mSoldierIndexSub.Length; i++)
            {
            if (this.mSoldierIndexSub[i] >= 0)
                {
                TSaveItem SS = GManData.mPlayer.ItemAy[this.mSoldierIndexSub[i]];
                TFileMonsterDataC SS_F_Data = TFileMonster.Self.mMonster.FindData(SS.ID);
                if (SF_F_Data.SEM == SS_F_Data.SEM)
                    {
                    byte EmkDiffer = Convert.ToByte(SF.EMK ^ SS.EMK);
                    if (EmkDiffer != 0)
                        {
                        this.mPredictEmk = Convert.ToByte(this.mPredictEmk | EmkDiffer);
                        }
                    }
                }
            }

        // XOR also marks bits the main unit has and the sub unit lacks, so the mark only shows if
        // the prediction adds a bit the main unit lacks. For example, main 0b0011 and sub 0b0110
        // give a prediction of 0b0101; OR-ing it with 0b0011 gives 0b0111, which differs, so the
        // mark shows.
        if ((this.mPredictEmk | this.mNowEmk) != this.mNowEmk)
            {
            if (this.mPredictEmk != 0)
                {
                this.mBreakThrough.gameObject.SetActive(true);
                }
            else
                {
                this.mBreakThrough.gameObject.SetActive(false);
                }
            }
        else
            {
            this.mBreakThrough.gameObject.SetActive(false);
            }

        for (int i = 0; i < this.mWeaponAy.Length; i++)
            {
            // Adding the int 0 to the string gives the same name that Init sets, such as
            // "WeaponSort_10".
            this.mWeaponAy[i].spriteName = "WeaponSort_" + (i + 1) + 0;
            if (this.mNowEmk.Is(i))
                {
                this.mWeaponAy[i].color = Color.green;
                }
            else
                {
                this.mWeaponAy[i].color = Color.white;
                }
            }
        #endregion

        #region now
        // Puts the current values back on the labels, so a flash left showing the predicted values
        // is undone before the new prediction is computed.
        this.mSoldierLv_Num.text = this.mNowLv.ToString();
        this.mSoldierRhp_Num.text = this.mNowRhp.ToString();
        this.mSoldierAtk_Num.text = this.mNowAtk.ToString();
        this.mSoldierHp_Num.text = this.mNowHp.ToString();
        #endregion
        #region predict
        int Exp = Convert.ToInt32(SF.Experience) + iExp;
        // The predicted level comes from the total experience after the mix. If it is not above
        // the current level, mPredictLv is set back to 0 and the stat flashing stops; the EMK
        // prediction above still applies.
        this.mPredictLv = Puzzle.CalcCurrentLv(Exp, Convert.ToInt32(SF_F_Data.EXP));

        if (this.mPredictLv <= SF.Lv)
            {
            this.mPredictLv = 0;
            return;
            }


        // A prediction at or above the cap is cut to the cap, unless the unit is already at the
        // cap; in that case there is nothing to predict.
        if (this.mPredictLv >= MLv)
            {
            if (SF.Lv >= MLv)
                {
                this.mPredictLv = 0;
                return;
                }
            else
                {
                this.mPredictLv = MLv;
                }
            }
        // Unlike in SetSoldierInfo, these start as new instances rather than defaults, and all
        // three slots are tested with != 0.
        TSaveEItem WItem = new TSaveEItem();
        TWeaponRefineStatusAdd WeaponRefineData = new TWeaponRefineStatusAdd();
        TFileEquipDataC WeaponData = new TFileEquipDataC();
        TSaveEItem EquItem = new TSaveEItem();
        TWeaponRefineStatusAdd EquipRefineData = new TWeaponRefineStatusAdd();
        TFileEquipDataC EquipData = new TFileEquipDataC();
        TSaveEItem ItemItem = new TSaveEItem();
        TWeaponRefineStatusAdd ItemRefineData = new TWeaponRefineStatusAdd();
        TFileEquipDataC ItemData = new TFileEquipDataC();

        if (SF.EquipAy[0] != 0)
            {
            WeaponData = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[SF.EquipAy[0] - 1].ID);
            WItem = GManData.mPlayer.EItemAy[SF.EquipAy[0] - 1];
            WeaponRefineData = TWeaponRefineData.Self.mWeaponRefineData.FindData(WItem.AddLv);
            }

        if (SF.EquipAy[1] != 0)
            {
            EquipData = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[SF.EquipAy[1] - 1].ID);
            EquItem = GManData.mPlayer.EItemAy[SF.EquipAy[1] - 1];
            EquipRefineData = TWeaponRefineData.Self.mWeaponRefineData.FindData(EquItem.AddLv);
            }

        if (SF.EquipAy[2] != 0)
            {
            ItemData = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[SF.EquipAy[2] - 1].ID);
            ItemItem = GManData.mPlayer.EItemAy[SF.EquipAy[2] - 1];
            ItemRefineData = TWeaponRefineData.Self.mWeaponRefineData.FindData(ItemItem.AddLv);
            }

        this.mPredictHp = Puzzle.CalcStats(Convert.ToInt32(SF_F_Data.HP), Convert.ToInt32(SF_F_Data.MHP), Convert.ToInt32(SF_F_Data.HPM), this.mPredictLv, Convert.ToInt32(SF_F_Data.MLV), SF.Mark) + Puzzle.CalcToolStats(EquipData, EquipRefineData, EquItem);
        this.mPredictAtk = Puzzle.CalcStats(Convert.ToInt32(SF_F_Data.ATB), Convert.ToInt32(SF_F_Data.MAT), Convert.ToInt32(SF_F_Data.ATM), this.mPredictLv, Convert.ToInt32(SF_F_Data.MLV), SF.Mark) + Puzzle.CalcToolStats(WeaponData, WeaponRefineData, WItem);
        this.mPredictRhp = Puzzle.CalcStats(Convert.ToInt32(SF_F_Data.REB), Convert.ToInt32(SF_F_Data.MRE), Convert.ToInt32(SF_F_Data.REM), this.mPredictLv, Convert.ToInt32(SF_F_Data.MLV), SF.Mark) + Puzzle.CalcToolStats(ItemData, ItemRefineData, ItemItem);

        // Restarting the timer with mPredictOn true means the first flash, two seconds later,
        // shows the predicted values.
        this.mTimer = 0;
        this.mPredictOn = true;
        #endregion
        }

    public void SetCost(int iCost)
        {
        this.mCost = iCost;
        this.mSoldierCost_Num.text = iCost.ToString();
        }

    public void ClearMain()
        {
        this.mSoldierPicMain.SetActive(false);
        this.mSoldierIndexMain = -1;
        }

    /// <summary>
    /// Hides every sub picture and marks every slot empty. Calling SetMixExp(0) rebuilds the
    /// preview with no added experience.
    /// </summary>
    public void ClearSub()
        {
        for (int i = 0; i < 5; i++)
            {
            this.mSoldierPicSub[i].SetActive(false);
            this.mSoldierIndexSub[i] = -1;
            }
        this.SetCost(0);
        this.SetMixExp(0);
        }

    /// <summary>
    /// Runs every frame whether or not there is a prediction. Every two seconds it calls both flash
    /// methods with the current mPredictOn and then flips it, so predicted and current values take
    /// turns on screen.
    /// </summary>
    private void Update()
        {
        this.mTimer += Time.deltaTime;
        if (this.mTimer > 2)
            {
            this.FlashBaseInfo();
            this.FlashWeaponInfo();
            this.mTimer = 0;
            this.mPredictOn = !this.mPredictOn;
            }
        }

    /// <summary>
    /// Shows the predicted level and stats in green when mPredictOn is true, and the current values
    /// otherwise. It does nothing while mPredictLv is 0.
    /// </summary>
    private void FlashBaseInfo()
        {
        if (this.mPredictLv == 0)
            {
            return;
            }

        if (this.mPredictOn)
            {
            // The colour tags are written into the label text itself, so the TextMesh draws the
            // predicted numbers in green.
            this.mSoldierLv_Num.text = "<color=#80FC7A>" + this.mPredictLv.ToString() + "</color>";
            this.mSoldierRhp_Num.text = "<color=#80FC7A>" + this.mPredictRhp.ToString() + "</color>";
            this.mSoldierAtk_Num.text = "<color=#80FC7A>" + this.mPredictAtk.ToString() + "</color>";
            this.mSoldierHp_Num.text = "<color=#80FC7A>" + this.mPredictHp.ToString() + "</color>";
            }
        else
            {
            this.mSoldierLv_Num.text = this.mNowLv.ToString();
            this.mSoldierRhp_Num.text = this.mNowRhp.ToString();
            this.mSoldierAtk_Num.text = this.mNowAtk.ToString();
            this.mSoldierHp_Num.text = this.mNowHp.ToString();
            }
        }

    /// <summary>
    /// While a prediction exists, this alternates the weapon icons between current plus predicted
    /// bits and current bits only; an icon is green when Is reports its index on the mask in use.
    /// </summary>
    private void FlashWeaponInfo()
        {
        if (this.mPredictEmk == 0)
            {
            return;
            }

        if (this.mPredictOn)
            {
            for (int i = 0; i < this.mWeaponAy.Length; i++)
                {
                this.mWeaponAy[i].spriteName = "WeaponSort_" + (i + 1) + 0;
                if (this.mPredictEmk.Is(i) || this.mNowEmk.Is(i))
                    {
                    this.mWeaponAy[i].color = Color.green;
                    }
                else
                    {
                    this.mWeaponAy[i].color = Color.white;
                    }
                }
            }
        else
            {
            for (int i = 0; i < this.mWeaponAy.Length; i++)
                {
                this.mWeaponAy[i].spriteName = "WeaponSort_" + (i + 1) + 0;
                if (this.mNowEmk.Is(i))
                    {
                    this.mWeaponAy[i].color = Color.green;
                    }
                else
                    {
                    this.mWeaponAy[i].color = Color.white;
                    }
                }
            }
        }

    /// <summary>
    /// Enables both buttons again, which PowerMixToPowerMixAnimation had disabled.
    /// </summary>
    public void OnMsgBoxOk()
        {
        this.mAddBtnEvent.enabled = true;
        this.mMixBtnEvent.enabled = true;
        }

    /// <summary>
    /// Runs once the screen has been shown through SoldierInfoToPowerMix. When GameMark.Is(1) is
    /// false, it moves MNewUserGuide from step 3_3 to 3_4 or from 3_5 to 3_6; any other step stays
    /// unchanged.
    /// </summary>
    public void ShowFinish()
        {
        if (!GManData.mPlayer.GameMark.Is(1))
            {
            if (MNewUserGuide.Self.mStep == MNewUserGuide.NewUserGuideStep.Lobby_Step_Run3_3)
                {
                MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_Step_Run3_4;
                }
            else if (MNewUserGuide.Self.mStep == MNewUserGuide.NewUserGuideStep.Lobby_Step_Run3_5)
                {
                MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_Step_Run3_6;
                }
            }
        }
    }
