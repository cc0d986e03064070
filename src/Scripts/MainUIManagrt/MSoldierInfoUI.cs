/*
 * Shows a pop-up panel with the name, level, HP, attack and heal values and a fight-power figure
 * for a soldier or a piece of equipment. The panel has two layouts: Page_1 with five buttons and
 * Page_2 with three buttons. Init must run first to bind the child objects and wire the buttons.
 * After that, the SetSoldierInfo and SetWeaponInfo coroutines pick a layout, compute the stats
 * from the game tables, write the same text to both pages and load the picture. The last item
 * shown is kept so the Tool and Detail buttons can hand it to other managers. Show and UnShow
 * toggle the panel and move the shared black frame from the main UI.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// MSoldierInfoUI
/// </summary>
public class MSoldierInfoUI : MBaseUI
{
    #region Member

    // Page_1
    GameObject mP1_Object;
    /// <summary>
    /// Holder created by Init under Page_1 rather than found in the scene. TSoldierPicManager loads
    /// the soldier or equipment picture into it, and every info call fills both pages' holders.
    /// </summary>
    GameObject mP1_SoldierPic;
    /// <summary>
    /// Click relay for Page_1's choose button; it gets no function name in Init, only through
    /// SetChooseBtnEvent.
    /// </summary>
    UIButtonMessage mP1_MixBtnEvent;
    TextMesh mP1_WordMixBtn;
    UIButtonMessage mP1_ToolBtnEvent;
    TextMesh mP1_WordToolBtn;
    UIButtonMessage mP1_UpBtnEvent;
    TextMesh mP1_WordUpBtn;
    UIButtonMessage mP1_DetailBtnEvent;
    TextMesh mP1_WordDetailBtn;
    UIButtonMessage mP1_CancelBtnEvent;
    TextMesh mP1_WordCancelBtn;
    TextMesh mP1_WordTitle;
    TextMesh mP1_WordSoldierName;
    TextMesh mP1_WordLv;
    TextMesh mP1_WordLv_Num;
    TextMesh mP1_WordSkLv;
    TextMesh mP1_WordSkLv_Num;
    TextMesh mP1_WordHp;
    TextMesh mP1_WordHp_Num;
    TextMesh mP1_WordAtk;
    TextMesh mP1_WordAtk_Num;
    /// <summary>
    /// Bound to the child "Word_ANA"; its number field receives the heal value computed in
    /// SetSoldierInfo and SetWeaponInfo.
    /// </summary>
    TextMesh mP1_WordRhp;
    TextMesh mP1_WordRhp_Num;
    TextMesh mP1_WordSK;
    TextMesh mP1_WordLSK;

    // Page_2
    GameObject mP2_Object;
    GameObject mP2_SoldierPic;
    /// <summary>
    /// Page_2's OK button shares its target and function with Page_1's Mix button, because
    /// SetChooseBtnEvent sets both.
    /// </summary>
    UIButtonMessage mP2_OkBtnEvent;
    TextMesh mP2_WordOkBtn;
    UIButtonMessage mP2_DetailBtnEvent;
    TextMesh mP2_WordDetailBtn;
    UIButtonMessage mP2_CancelBtnEvent;
    TextMesh mP2_WordCancelBtn;
    TextMesh mP2_WordTitle;
    TextMesh mP2_WordSoldierName;
    TextMesh mP2_WordLv;
    TextMesh mP2_WordLv_Num;
    TextMesh mP2_WordSkLv;
    TextMesh mP2_WordSkLv_Num;
    TextMesh mP2_WordHp;
    TextMesh mP2_WordHp_Num;
    TextMesh mP2_WordAtk;
    TextMesh mP2_WordAtk_Num;
    TextMesh mP2_WordRhp;
    TextMesh mP2_WordRhp_Num;
    TextMesh mP2_WordSK;
    TextMesh mP2_WordLSK;

    // Other
    TSaveItem mItemData;
    /// <summary>
    /// The last item passed to SetSoldierInfo, kept in both forms. Each overload fills mItemData
    /// and mFItemData by casting, so ToolEvent (save form) and DetailEvent (monster form) both have
    /// data whichever overload opened the panel.
    /// </summary>
    TFMonsterData mFItemData;
    #endregion

    #region Init & Free & Open & Close
    /// <summary>
    /// Must run before any other member; until it does, every field is null. It binds both pages'
    /// children, creates the picture holders, sets the fixed labels and points the default buttons
    /// at this object.
    /// </summary>
    public void Init()
    {
        mP1_Object = this.FindChild("Page_1").gameObject;
        // The holder is parented to Page_1 and given an explicit local position and unit scale, so
        // the picture sits at a fixed offset inside the page.
        mP1_SoldierPic = new GameObject("SoldierPic");
        mP1_SoldierPic.transform.parent = mP1_Object.transform;
        mP1_SoldierPic.transform.localPosition = new UnityEngine.Vector3(-193, 46, 0);
		mP1_SoldierPic.transform.localScale = UnityEngine.Vector3.one;
        // Each button gets a UIButtonMessage and its "Word" TextMesh. Every TextMesh goes through
        // TDynamicTextManager.AddFont before its text is assigned, and the same order holds for
        // all labels below.
        mP1_MixBtnEvent = mP1_Object.AddComponent<UIButtonMessage>("MixBtn");
        mP1_WordMixBtn = mP1_Object.GetComponent<TextMesh>("MixBtn/Word");
        TDynamicTextManager.Self.AddFont(mP1_WordMixBtn);
        mP1_WordMixBtn.text = TUITextManager.Self.GetUIText(10027);
        mP1_ToolBtnEvent = mP1_Object.AddComponent<UIButtonMessage>("ToolBtn");
        mP1_WordToolBtn = mP1_Object.GetComponent<TextMesh>("ToolBtn/Word");
        TDynamicTextManager.Self.AddFont(mP1_WordToolBtn);
        mP1_WordToolBtn.text = TUITextManager.Self.GetUIText(10029);
        mP1_UpBtnEvent = mP1_Object.AddComponent<UIButtonMessage>("UpBtn");
        mP1_WordUpBtn = mP1_Object.GetComponent<TextMesh>("UpBtn/Word");
        TDynamicTextManager.Self.AddFont(mP1_WordUpBtn);
        mP1_WordUpBtn.text = TUITextManager.Self.GetUIText(10028);
        mP1_DetailBtnEvent = mP1_Object.AddComponent<UIButtonMessage>("DetailBtn");
        mP1_WordDetailBtn = mP1_Object.GetComponent<TextMesh>("DetailBtn/Word");
        TDynamicTextManager.Self.AddFont(mP1_WordDetailBtn);
        mP1_WordDetailBtn.text = TUITextManager.Self.GetUIText(10030);
        mP1_CancelBtnEvent = mP1_Object.AddComponent<UIButtonMessage>("CancelBtn");
        mP1_WordCancelBtn = mP1_Object.GetComponent<TextMesh>("CancelBtn/Word");
        TDynamicTextManager.Self.AddFont(mP1_WordCancelBtn);
        mP1_WordCancelBtn.text = TUITextManager.Self.GetUIText(10037);
        mP1_WordTitle = mP1_Object.GetComponent<TextMesh>("Word_PlayerName");
        TDynamicTextManager.Self.AddFont(mP1_WordTitle);
        mP1_WordSoldierName = mP1_Object.GetComponent<TextMesh>("Word_SoldierName");
        TDynamicTextManager.Self.AddFont(mP1_WordSoldierName);
        mP1_WordLv = mP1_Object.GetComponent<TextMesh>("Word_LV");
        TDynamicTextManager.Self.AddFont(mP1_WordLv);
        mP1_WordLv_Num = mP1_Object.GetComponent<TextMesh>("Word_LV_Num");
        TDynamicTextManager.Self.AddFont(mP1_WordLv_Num);
        mP1_WordSkLv = mP1_Object.GetComponent<TextMesh>("Word_SKLV");
        TDynamicTextManager.Self.AddFont(mP1_WordSkLv);
        mP1_WordSkLv_Num = mP1_Object.GetComponent<TextMesh>("Word_SKLV_Num");
        TDynamicTextManager.Self.AddFont(mP1_WordSkLv_Num);
        mP1_WordHp = mP1_Object.GetComponent<TextMesh>("Word_HP");
        TDynamicTextManager.Self.AddFont(mP1_WordHp);
        mP1_WordHp_Num = mP1_Object.GetComponent<TextMesh>("Word_HP_Num");
        TDynamicTextManager.Self.AddFont(mP1_WordHp_Num);
        mP1_WordAtk = mP1_Object.GetComponent<TextMesh>("Word_ATK");
        TDynamicTextManager.Self.AddFont(mP1_WordAtk);
        mP1_WordAtk_Num = mP1_Object.GetComponent<TextMesh>("Word_ATK_Num");
        TDynamicTextManager.Self.AddFont(mP1_WordAtk_Num);
        mP1_WordRhp = mP1_Object.GetComponent<TextMesh>("Word_ANA");
        TDynamicTextManager.Self.AddFont(mP1_WordRhp);
        mP1_WordRhp_Num = mP1_Object.GetComponent<TextMesh>("Word_ANA_Num");
        TDynamicTextManager.Self.AddFont(mP1_WordRhp_Num);
        mP1_WordSK = mP1_Object.GetComponent<TextMesh>("Word_SK");
        TDynamicTextManager.Self.AddFont(mP1_WordSK);
        mP1_WordLSK = mP1_Object.GetComponent<TextMesh>("Word_LSK");
        TDynamicTextManager.Self.AddFont(mP1_WordLSK);

        // Page_2
        mP2_Object = this.FindChild("Page_2").gameObject;
        mP2_SoldierPic = new GameObject("SoldierPic");
        mP2_SoldierPic.transform.parent = mP2_Object.transform;
        mP2_SoldierPic.transform.localPosition = new UnityEngine.Vector3(-163, 46, 0);
		mP2_SoldierPic.transform.localScale = UnityEngine.Vector3.one;
        mP2_OkBtnEvent = mP2_Object.AddComponent<UIButtonMessage>("OkBtn");
        mP2_WordOkBtn = mP2_Object.GetComponent<TextMesh>("OkBtn/Word");
        TDynamicTextManager.Self.AddFont(mP2_WordOkBtn);
        mP2_WordOkBtn.text = TUITextManager.Self.GetUIText(10037);
        mP2_DetailBtnEvent = mP2_Object.AddComponent<UIButtonMessage>("DetailBtn");
        mP2_WordDetailBtn = mP2_Object.GetComponent<TextMesh>("DetailBtn/Word");
        TDynamicTextManager.Self.AddFont(mP2_WordDetailBtn);
        mP2_WordDetailBtn.text = TUITextManager.Self.GetUIText(10030);
        mP2_CancelBtnEvent = mP2_Object.AddComponent<UIButtonMessage>("CancelBtn");
        mP2_WordCancelBtn = mP2_Object.GetComponent<TextMesh>("CancelBtn/Word");
        TDynamicTextManager.Self.AddFont(mP2_WordCancelBtn);
        mP2_WordCancelBtn.text = TUITextManager.Self.GetUIText(10031);
        mP2_WordTitle = mP2_Object.GetComponent<TextMesh>("Word_PlayerName");
        TDynamicTextManager.Self.AddFont(mP2_WordTitle);
        mP2_WordSoldierName = mP2_Object.GetComponent<TextMesh>("Word_SoldierName");
        TDynamicTextManager.Self.AddFont(mP2_WordSoldierName);
        mP2_WordLv = mP2_Object.GetComponent<TextMesh>("Word_LV");
        TDynamicTextManager.Self.AddFont(mP2_WordLv);
        mP2_WordLv_Num = mP2_Object.GetComponent<TextMesh>("Word_LV_Num");
        TDynamicTextManager.Self.AddFont(mP2_WordLv_Num);
        mP2_WordSkLv = mP2_Object.GetComponent<TextMesh>("Word_SKLV");
        TDynamicTextManager.Self.AddFont(mP2_WordSkLv);
        mP2_WordSkLv_Num = mP2_Object.GetComponent<TextMesh>("Word_SKLV_Num");
        TDynamicTextManager.Self.AddFont(mP2_WordSkLv_Num);
        mP2_WordHp = mP2_Object.GetComponent<TextMesh>("Word_HP");
        TDynamicTextManager.Self.AddFont(mP2_WordHp);
        mP2_WordHp_Num = mP2_Object.GetComponent<TextMesh>("Word_HP_Num");
        TDynamicTextManager.Self.AddFont(mP2_WordHp_Num);
        mP2_WordAtk = mP2_Object.GetComponent<TextMesh>("Word_ATK");
        TDynamicTextManager.Self.AddFont(mP2_WordAtk);
        mP2_WordAtk_Num = mP2_Object.GetComponent<TextMesh>("Word_ATK_Num");
        TDynamicTextManager.Self.AddFont(mP2_WordAtk_Num);
        mP2_WordRhp = mP2_Object.GetComponent<TextMesh>("Word_ANA");
        TDynamicTextManager.Self.AddFont(mP2_WordRhp);
        mP2_WordRhp_Num = mP2_Object.GetComponent<TextMesh>("Word_ANA_Num");
        TDynamicTextManager.Self.AddFont(mP2_WordRhp_Num);

        mP2_WordSK = mP1_Object.GetComponent<TextMesh>("Word_SK");
        TDynamicTextManager.Self.AddFont(mP2_WordSK);
        mP2_WordLSK = mP1_Object.GetComponent<TextMesh>("Word_LSK");
        TDynamicTextManager.Self.AddFont(mP2_WordLSK);

        // Page1        Event
        mP1_MixBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
        mP1_MixBtnEvent.target = gameObject;
        Destroy(mP1_MixBtnEvent.GetComponent<UIButtonOffset>());
        mP1_ToolBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
        mP1_ToolBtnEvent.target = gameObject;
        Destroy(mP1_ToolBtnEvent.GetComponent<UIButtonOffset>());
        mP1_UpBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
        mP1_UpBtnEvent.target = gameObject;
        Destroy(mP1_UpBtnEvent.GetComponent<UIButtonOffset>());
        mP1_DetailBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
        mP1_DetailBtnEvent.target = gameObject;
        Destroy(mP1_DetailBtnEvent.GetComponent<UIButtonOffset>());
        mP1_CancelBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
        mP1_CancelBtnEvent.target = gameObject;
        Destroy(mP1_CancelBtnEvent.GetComponent<UIButtonOffset>());

        // Page2        Event
        mP2_OkBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
        mP2_OkBtnEvent.target = gameObject;
        Destroy(mP2_OkBtnEvent.GetComponent<UIButtonOffset>());
        mP2_DetailBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
        mP2_DetailBtnEvent.target = gameObject;
        Destroy(mP2_DetailBtnEvent.GetComponent<UIButtonOffset>());
        mP2_CancelBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
        mP2_CancelBtnEvent.target = gameObject;
        Destroy(mP2_CancelBtnEvent.GetComponent<UIButtonOffset>());

        // Lang
        mP1_WordLv.text = TUITextManager.Self.GetUIText(10007);
        mP1_WordSkLv.text = TUITextManager.Self.GetUIText(10224);
        mP1_WordHp.text = TUITextManager.Self.GetUIText(10033);
        mP1_WordAtk.text = TUITextManager.Self.GetUIText(10034);
        mP1_WordRhp.text = TUITextManager.Self.GetUIText(10035);
        mP2_WordLv.text = TUITextManager.Self.GetUIText(10007);
        mP2_WordSkLv.text = TUITextManager.Self.GetUIText(10224);
        mP2_WordHp.text = TUITextManager.Self.GetUIText(10033);
        mP2_WordAtk.text = TUITextManager.Self.GetUIText(10034);
        mP2_WordRhp.text = TUITextManager.Self.GetUIText(10035);
    
        // UIButtonMessage calls these methods by name through Unity's SendMessage, which also
        // reaches private methods, so renaming ToolEvent, CancelEvent or DetailEvent silently
        // breaks these buttons. Mix, Up and OK have no function name until SetChooseBtnEvent or
        // SetUpBtnEvent supplies one.
        mP1_ToolBtnEvent.functionName = "ToolEvent";
        mP1_CancelBtnEvent.functionName = "CancelEvent";
        mP2_CancelBtnEvent.functionName = "CancelEvent";

        mP1_DetailBtnEvent.functionName = "DetailEvent";
        mP2_DetailBtnEvent.functionName = "DetailEvent";
    }
	
    /// <summary>
    /// The picture holders are children of the page objects, so destroying the panel object also
    /// destroys them.
    /// </summary>
    public void Free()
    {
        Destroy(gameObject);
    }

    // Open & Close
    public override void Show()
    {
        // Every Show call also runs ShowFinish, so reopening the panel can advance the new-user
        // guide again.
        gameObject.SetActive(true);
        ShowFinish();
    }
    #endregion

    #region Other
    
    /// <summary>
    /// Puts Page_2 back into the soldier layout by undoing what SetThreeButton_2 changes: button
    /// texts, the skill-level row and NumFrame_2. It also resets Page_2's Cancel and Detail buttons
    /// to this object with CancelEvent and DetailEvent. Any Page_2 targets set earlier by
    /// SetCancelBtnEvent or SetDetailBtnEvent are therefore replaced each time ThreeButton mode is
    /// applied, so callers must set them after this runs.
    /// </summary>
    private void SetThreeButton()
    {
        mP2_WordDetailBtn.text = TUITextManager.Self.GetUIText(10030);
        mP2_WordCancelBtn.text = TUITextManager.Self.GetUIText(10031);
        mP2_WordLv.text = TUITextManager.Self.GetUIText(10007);
        mP2_WordSkLv.gameObject.SetActive(true);
        mP2_WordSkLv.text = TUITextManager.Self.GetUIText(10224);
        mP2_WordHp.text = TUITextManager.Self.GetUIText(10033);
        mP2_WordAtk.text = TUITextManager.Self.GetUIText(10034);
        mP2_WordRhp.text = TUITextManager.Self.GetUIText(10035);

        // SetThreeButton_2 hides this frame and the skill-level number, so both are shown again
        // here.
        this.FindChild("Page_2/Frame/NumFrame_2").gameObject.SetActive(true);
        mP2_WordSkLv_Num.gameObject.SetActive(true);

        mP2_CancelBtnEvent.target = gameObject;
        mP2_DetailBtnEvent.target = gameObject;
        mP2_CancelBtnEvent.functionName = "CancelEvent";
        mP2_DetailBtnEvent.functionName = "DetailEvent";

        mP1_Object.SetActive(false);
        mP2_Object.SetActive(true);
    }

    /// <summary>
    /// Only swaps which page is visible. Page_1's texts and targets are whatever Init and the
    /// Set...BtnEvent methods last assigned.
    /// </summary>
    private void SetFiveButton()
    {

        mP1_Object.SetActive(true);
        mP2_Object.SetActive(false);
    }

    /// <summary>
    /// Equipment layout on Page_2. The Detail button is relabelled with the text id of Page_1's Mix
    /// button, the Cancel button is relabelled, and the skill-level row and its frame are hidden.
    /// Button targets are left untouched, so they keep whatever was last assigned.
    /// </summary>
    private void SetThreeButton_2()
    {
        mP2_WordDetailBtn.text = TUITextManager.Self.GetUIText(10027);
        mP2_WordCancelBtn.text = TUITextManager.Self.GetUIText(10266);
        mP2_WordLv.text = TUITextManager.Self.GetUIText(10007);
        mP2_WordSkLv.gameObject.SetActive(false);
        mP2_WordHp.text = TUITextManager.Self.GetUIText(10033);
        mP2_WordAtk.text = TUITextManager.Self.GetUIText(10034);
        mP2_WordRhp.text = TUITextManager.Self.GetUIText(10035);

        this.FindChild("Page_2/Frame/NumFrame_2").gameObject.SetActive(false);
        mP2_WordSkLv_Num.gameObject.SetActive(false);

        mP1_Object.SetActive(false);
        mP2_Object.SetActive(true);
    }

    /// <summary>
    /// Routes Page_1's Mix button and Page_2's OK button to the given object and method; until this
    /// is called, neither has a function name.
    /// </summary>
    public void SetChooseBtnEvent(GameObject iObj, string iFuntionName)
    {
        mP1_MixBtnEvent.target = iObj;
        mP1_MixBtnEvent.functionName = iFuntionName;
        mP2_OkBtnEvent.target = iObj;
        mP2_OkBtnEvent.functionName = iFuntionName;
    }

    /// <summary>
    /// Only Page_1 has an Up button, so only one relay is set.
    /// </summary>
    public void SetUpBtnEvent(GameObject iObj, string iFuntionName)
    {
        mP1_UpBtnEvent.target = iObj;
        mP1_UpBtnEvent.functionName = iFuntionName;
    }

    public void SetDetailBtnEvent(GameObject iObj, string iFuntionName)
    {
        mP1_DetailBtnEvent.target = iObj;
        mP1_DetailBtnEvent.functionName = iFuntionName;
        mP2_DetailBtnEvent.target = iObj;
        mP2_DetailBtnEvent.functionName = iFuntionName;
    }
    /// <summary>
    /// Replaces the CancelEvent default from Init on both pages. SetThreeButton restores that
    /// default on Page_2.
    /// </summary>
    public void SetCancelBtnEvent(GameObject iObj, string iFuntionName)
    {
        mP1_CancelBtnEvent.target = iObj;
        mP1_CancelBtnEvent.functionName = iFuntionName;
        mP2_CancelBtnEvent.target = iObj;
        mP2_CancelBtnEvent.functionName = iFuntionName;
    }
    /// <summary>
    /// Rewires the same two Cancel buttons as SetCancelBtnEvent, so whichever of the two methods
    /// runs last decides what Cancel does.
    /// </summary>
    public void SetDecomposeBtnEvent(GameObject iObj, string iFuntionName)
    {
        mP1_CancelBtnEvent.target = iObj;
        mP1_CancelBtnEvent.functionName = iFuntionName;
        mP2_CancelBtnEvent.target = iObj;
        mP2_CancelBtnEvent.functionName = iFuntionName;
    }

    /// <summary>
    /// Overload for TFMonsterData, whose equipment records are carried inside the item in EDataAy
    /// (slot 0 weapon, 1 equip, 2 item). Being an iterator, it does nothing until it is started as
    /// a coroutine. The level row shows the plain LV here.
    /// </summary>
    public IEnumerator SetSoldierInfo(TFMonsterData iItem, string iPlayerName, SoldierInfoMode iMode, bool iValue)
    {
        // Picks the layout before any text is written. Any mode other than ThreeButton or
        // FiveButton, such as OneButton, leaves the page visibility as it was.
        switch (iMode)
        {
            case SoldierInfoMode.ThreeButton:
                SetThreeButton();
                break;
            case SoldierInfoMode.FiveButton:
                SetFiveButton();
                break;
        }

        mItemData = (TSaveItem)iItem;
        mFItemData = iItem;

        TFileMonsterDataC lMonsterData = TFileMonster.Self.mMonster.FindData(iItem.ID);
        TFileEquipDataC lWeaponData = new TFileEquipDataC();
        TFileEquipDataC lEquipData = new TFileEquipDataC();
        TFileEquipDataC lItemData = new TFileEquipDataC();

        TWeaponRefineStatusAdd lWeaponRefineData = new TWeaponRefineStatusAdd();
        TWeaponRefineStatusAdd lEquipRefineData = new TWeaponRefineStatusAdd();
        TWeaponRefineStatusAdd lItemRefineData = new TWeaponRefineStatusAdd();

        // Set Title
        SetTitleText(iPlayerName.ToHtmlColor("#000000"));

        // Slot 0 counts as equipped only when its ID is positive, and the picture is loaded with
        // that weapon ID or 0. Each yield waits for one picture load, so the stat text below is
        // written only after both holders are filled.
        if (iItem.EDataAy[0].ID > 0)
        {
            yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mP1_SoldierPic, iItem.ID, true, true, iItem.LV, iItem.EDataAy[0].ID, iItem.FWP, iItem.EMK, iItem.Mark));
            yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mP2_SoldierPic, iItem.ID, true, true, iItem.LV, iItem.EDataAy[0].ID, iItem.FWP, iItem.EMK, iItem.Mark));

            // The refine row is looked up by the slot's AddLv. Empty slots keep the
            // default-constructed equip and refine objects created above, and those defaults go
            // into CalcToolStats.
            lWeaponData = TEquip.Self.mData.FindData(iItem.EDataAy[0].ID);
            lWeaponRefineData = TWeaponRefineData.Self.mWeaponRefineData.FindData(iItem.EDataAy[0].AddLv);
        }
        else
        {
            yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mP1_SoldierPic, iItem.ID, true, true, iItem.LV, 0, iItem.FWP, iItem.EMK, iItem.Mark));
            yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mP2_SoldierPic, iItem.ID, true, true, iItem.LV, 0, iItem.FWP, iItem.EMK, iItem.Mark));
        }


        // Slots 1 and 2 use a non-zero test rather than the positive test used for slot 0.
        if (iItem.EDataAy[1].ID != 0)
        {
            lEquipData = TEquip.Self.mData.FindData(iItem.EDataAy[1].ID);
            lEquipRefineData = TWeaponRefineData.Self.mWeaponRefineData.FindData(iItem.EDataAy[1].AddLv);
        }

        if (iItem.EDataAy[2].ID != 0)
        {
            lItemData = TEquip.Self.mData.FindData(iItem.EDataAy[2].ID);
            lItemRefineData = TWeaponRefineData.Self.mWeaponRefineData.FindData(iItem.EDataAy[2].AddLv);
        }


        SetSoldierNameText(TUITextManager.Self.GetUIText(lMonsterData.NameID));
        SetLvNumText(iItem.LV.ToString());


        // One scratch TSaveEItem is reused for all three slots. Its four fields are overwritten
        // after each CalcToolStats call returns. Slot 1 feeds the HP bonus, slot 0 the attack
        // bonus and slot 2 the heal bonus.
        TSaveEItem aEItem = new TSaveEItem();
        aEItem.ID = iItem.EDataAy[1].ID;
        aEItem.AddLv = iItem.EDataAy[1].AddLv;
        aEItem.SLv = iItem.EDataAy[1].SLv;
        aEItem.Mark = iItem.EDataAy[1].Mark;
        int lHpPlus = Puzzle.CalcToolStats(lEquipData, lEquipRefineData, aEItem);

        aEItem.ID = iItem.EDataAy[0].ID;
        aEItem.AddLv = iItem.EDataAy[0].AddLv;
        aEItem.SLv = iItem.EDataAy[0].SLv;
        aEItem.Mark = iItem.EDataAy[0].Mark;
        int lAtkPlus = Puzzle.CalcToolStats(lWeaponData, lWeaponRefineData, aEItem);

        aEItem.ID = iItem.EDataAy[2].ID;
        aEItem.AddLv = iItem.EDataAy[2].AddLv;
        aEItem.SLv = iItem.EDataAy[2].SLv;
        aEItem.Mark = iItem.EDataAy[2].Mark;
        int lHealPlus = Puzzle.CalcToolStats(lItemData, lItemRefineData, aEItem);

        // Each final stat is the monster-table value from CalcStats, for this level and Mark, plus
        // the matching slot bonus. For example, a CalcStats result of 1200 plus an equip bonus of
        // 300 shows "1500".
        int lMaxHp = Puzzle.CalcStats((int)lMonsterData.HP, (int)lMonsterData.MHP, lMonsterData.HPM, iItem.LV, lMonsterData.MLV, iItem.Mark) + lHpPlus;
        int lAtk = Puzzle.CalcStats(lMonsterData.ATB, lMonsterData.MAT, lMonsterData.ATM, iItem.LV, lMonsterData.MLV, iItem.Mark) + lAtkPlus;
        int lHeal = Puzzle.CalcStats(lMonsterData.REB, lMonsterData.MRE, lMonsterData.REM, iItem.LV, lMonsterData.MLV, iItem.Mark) + lHealPlus;

        SetRhpNumText(lHeal.ToString());
        SetAtkNumText(lAtk.ToString());
        SetHpNumText(lMaxHp.ToString());

        // A non-zero LK or NK in the monster table shows the matching skill label on both pages.
        if (lMonsterData.LK != 0)
        {
            SetLskVisible(true);
        }
        else
        {
            SetLskVisible(false);
        }
        if (lMonsterData.NK != 0)
        {
            SetSkVisible(true);
        }
        else
        {
            SetSkVisible(false);
        }

        // The skill-level number field shows GManData.GetFightPower computed from the three final
        // stats, not a table value.
        SetSkLvNumText(GManData.GetFightPower(lAtk, lHeal, lMaxHp).ToString());

        // The black frame is activated and moved to a z of -144.57. UnShow later moves it to a
        // different z, and CancelEvent hides it.
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(true);
        TMainUIManger.Self.mUI.mBlackFrame.LocalPostion(new Vector3(-454.7236f, 670.0883f, -144.5728f));
    }

    /// <summary>
    /// Overload for TSaveItem. Its EquipAy holds 1-based indexes into the player's EItemAy, with 0
    /// meaning empty; for example, EquipAy[0] = 3 reads EItemAy[2]. The level row gets the extended
    /// "current/limit(max)" format.
    /// </summary>
    public IEnumerator SetSoldierInfo(TSaveItem iItem, string iPlayerName, SoldierInfoMode iMode)
    {
        switch (iMode)
        {
            case SoldierInfoMode.ThreeButton:
                SetThreeButton();
                break;
            case SoldierInfoMode.FiveButton:
                SetFiveButton();
                break;
        }

        mItemData = iItem;
        mFItemData = (TFMonsterData)iItem;

        TFileMonsterDataC lMonsterData = TFileMonster.Self.mMonster.FindData(iItem.ID);
        TFileEquipDataC lWeaponData = new TFileEquipDataC();
        TFileEquipDataC lEquipData = new TFileEquipDataC();
        TFileEquipDataC lItemData = new TFileEquipDataC();

        // Set Title
        SetTitleText(iPlayerName.ToHtmlColor("#000000"));

        TSaveEItem aWeaponItem = new TSaveEItem();
        TSaveEItem aEquipItem = new TSaveEItem();
        TSaveEItem aItemItem = new TSaveEItem();
        TWeaponRefineStatusAdd lWeaponRefineData = new TWeaponRefineStatusAdd();
        TWeaponRefineStatusAdd lEquipRefineData = new TWeaponRefineStatusAdd();
        TWeaponRefineStatusAdd lItemRefineData = new TWeaponRefineStatusAdd();

        if (iItem.EquipAy[0] > 0)
        {
            // The weapon's equipment ID is read through the player's item list before the picture
            // is loaded, and both holders load in turn.
            yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mP1_SoldierPic, (int)iItem.ID, true, true, iItem.Lv, GManData.mPlayer.EItemAy[iItem.EquipAy[0] - 1].ID, iItem.FWP, iItem.EMK, iItem.Mark));
            yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mP2_SoldierPic, (int)iItem.ID, true, true, iItem.Lv, GManData.mPlayer.EItemAy[iItem.EquipAy[0] - 1].ID, iItem.FWP, iItem.EMK, iItem.Mark));

            lWeaponData = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[iItem.EquipAy[0] - 1].ID);
            aWeaponItem = GManData.mPlayer.EItemAy[iItem.EquipAy[0] - 1];
            lWeaponRefineData = TWeaponRefineData.Self.mWeaponRefineData.FindData(aWeaponItem.AddLv);
        }
        else
        {
            // An empty weapon slot passes 0 as a ushort for the weapon ID.
            yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mP1_SoldierPic, (int)iItem.ID, true, true, iItem.Lv, (ushort)0, iItem.FWP, iItem.EMK, iItem.Mark));
            yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mP2_SoldierPic, (int)iItem.ID, true, true, iItem.Lv, (ushort)0, iItem.FWP, iItem.EMK, iItem.Mark));
        }


        // Slots 1 and 2 are tested for non-zero, while slot 0 above is tested for positive.
        if (iItem.EquipAy[1] != 0)
        {
            lEquipData = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[iItem.EquipAy[1] - 1].ID);
            aEquipItem = GManData.mPlayer.EItemAy[iItem.EquipAy[1] - 1];
            lEquipRefineData = TWeaponRefineData.Self.mWeaponRefineData.FindData(aEquipItem.AddLv);
        }

        if (iItem.EquipAy[2] != 0)
        {
            lItemData = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[iItem.EquipAy[2] - 1].ID);
            aItemItem = GManData.mPlayer.EItemAy[iItem.EquipAy[2] - 1];
            lItemRefineData = TWeaponRefineData.Self.mWeaponRefineData.FindData(aItemItem.AddLv);
        }


        SetSoldierNameText(TUITextManager.Self.GetUIText(lMonsterData.NameID));

        // The level cap grows by LLVR for each strength level from EMK and is clamped to MLLV. For
        // example, NLLV 50, strength level 2 and LLVR 5 give 60, and with MLLV 99 the result stays
        // 60.
        int MaxLv = Mathf.Min(lMonsterData.NLLV + GManData.GetStrengthLv(iItem.EMK) * lMonsterData.LLVR, lMonsterData.MLLV);
        // With Lv 35 and the numbers above, the text reads "35/50(60)", with 60 wrapped in a red
        // colour tag.
        SetLvNumText(iItem.Lv.ToString() + "/" + lMonsterData.NLLV + "(" + MaxLv.ToString().ToHtmlColor("#ff0000") + ")");

        // Same composition as the other overload: the equip slot adds to HP, the weapon to attack
        // and the item to heal. Empty slots pass the freshly constructed defaults.
        int lMaxHp = Puzzle.CalcStats((int)lMonsterData.HP, (int)lMonsterData.MHP, lMonsterData.HPM, iItem.Lv, lMonsterData.MLV, iItem.Mark) + Puzzle.CalcToolStats(lEquipData, lEquipRefineData, aEquipItem);
        int lAtk = Puzzle.CalcStats(lMonsterData.ATB, lMonsterData.MAT, lMonsterData.ATM, iItem.Lv, lMonsterData.MLV, iItem.Mark) + Puzzle.CalcToolStats(lWeaponData, lWeaponRefineData, aWeaponItem);
        int lHeal = Puzzle.CalcStats(lMonsterData.REB, lMonsterData.MRE, lMonsterData.REM, iItem.Lv, lMonsterData.MLV, iItem.Mark) + Puzzle.CalcToolStats(lItemData, lItemRefineData, aItemItem);

        SetRhpNumText(lHeal.ToString());
        SetAtkNumText(lAtk.ToString());
        SetHpNumText(lMaxHp.ToString());

        if (lMonsterData.LK != 0)
        {
            SetLskVisible(true);
        }
        else
        {
            SetLskVisible(false);
        }
        if (lMonsterData.NK != 0)
        {
            SetSkVisible(true);
        }
        else
        {
            SetSkVisible(false);
        }

        SetSkLvNumText(GManData.GetFightPower(lAtk, lHeal, lMaxHp).ToString());

        TMainUIManger.Self.mUI.mBlackFrame.SetActive(true);
        TMainUIManger.Self.mUI.mBlackFrame.LocalPostion(new Vector3(-454.7236f, 670.0883f, -144.5728f));
    }

    /// <summary>
    /// Shows a single equipment item instead of a soldier and always uses the SetThreeButton_2
    /// layout with an empty title. Unlike the soldier overloads, it writes the text first and loads
    /// the pictures afterwards.
    /// </summary>
    public IEnumerator SetWeaponInfo(TSaveEItem iEItem)
    {
        TWeaponRefineStatusAdd lRefineData = new TWeaponRefineStatusAdd();
        lRefineData = TWeaponRefineData.Self.mWeaponRefineData.FindData(iEItem.AddLv);

        SetThreeButton_2();

        SetTitleText(string.Empty);

        TFileEquipDataC lData = TEquip.Self.mData.FindData(iEItem.ID);
        SetSoldierNameText(TUITextManager.Self.GetUIText(lData.NameID));

        int lStats = 0;
        lStats = Puzzle.CalcToolStats(lData, lRefineData, iEItem);

        // Kind picks the row that receives the one CalcToolStats value: 1 goes to attack, 2 to HP
        // and 3 to heal. For example, Kind 2 with a value of 250 shows HP "250" and "0" in the
        // other two rows. Any other Kind leaves all three rows with their previous text.
        if (lData.Kind == 1)
        {
            SetHpNumText("0");
            SetAtkNumText(lStats.ToString());
            SetRhpNumText("0");
        }
        else if (lData.Kind == 2)
        {
            SetHpNumText(lStats.ToString());
            SetAtkNumText("0");
            SetRhpNumText("0");
        }
        else if (lData.Kind == 3)
        {
            SetHpNumText("0");
            SetAtkNumText("0");
            SetRhpNumText(lStats.ToString());
        }

        // The level row shows the refine level AddLv, not a soldier level.
        SetLvNumText(iEItem.AddLv.ToString());

        SetLskVisible(false);
        SetSkVisible(false);

        // SetEquipPic fills both holders in turn; each yield waits for its load before the black
        // frame is shown.
        yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetEquipPic(mP1_SoldierPic, iEItem.ID, true, true, 0, iEItem.Mark));
        yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetEquipPic(mP2_SoldierPic, iEItem.ID, true, true, 0, iEItem.Mark));

        TMainUIManger.Self.mUI.mBlackFrame.SetActive(true);
        TMainUIManger.Self.mUI.mBlackFrame.LocalPostion(new Vector3(-454.7236f, 670.0883f, -144.5728f));
    }

    /// <summary>
    /// Same as the three-argument overload but with an empty player name; it starts that overload
    /// on MGameSys and waits for it to finish.
    /// </summary>
    public IEnumerator SetSoldierInfo(TSaveItem iItem, SoldierInfoMode iMode)
    {
        yield return MGameSys.Self.StartCoroutine(SetSoldierInfo(iItem, string.Empty , iMode));
    }
    /// <summary>
    /// Each text setter writes both pages, so switching pages never shows stale values on the other
    /// page.
    /// </summary>
    private void SetTitleText(string iText)
    {
        mP1_WordTitle.text = iText;
        mP2_WordTitle.text = iText;
    }
    private void SetSoldierNameText(string iText)
    {
        mP1_WordSoldierName.text = iText;
        mP2_WordSoldierName.text = iText;
    }
    private void SetLvNumText(string iText)
    {
        mP1_WordLv_Num.text = iText;
        mP2_WordLv_Num.text = iText;
    }
    private void SetSkLvNumText(string iText)
    {
        mP1_WordSkLv_Num.text = iText;
        mP2_WordSkLv_Num.text = iText;
    }
    private void SetHpNumText(string iText)
    {
        mP1_WordHp_Num.text = iText;
        mP2_WordHp_Num.text = iText;
    }
    private void SetAtkNumText(string iText)
    {
        mP1_WordAtk_Num.text = iText;
        mP2_WordAtk_Num.text = iText;
    }
    private void SetRhpNumText(string iText)
    {
        mP1_WordRhp_Num.text = iText;
        mP2_WordRhp_Num.text = iText;
    }
    /// <summary>
    /// Visibility is toggled on the label's GameObject on both pages at once.
    /// </summary>
    private void SetSkVisible(bool iBool)
    {
        mP1_WordSK.gameObject.SetActive(iBool);
        mP2_WordSK.gameObject.SetActive(iBool);
    }
    private void SetLskVisible(bool iBool)
    {
        mP1_WordLSK.gameObject.SetActive(iBool);
        mP2_WordLSK.gameObject.SetActive(iBool);
    }

    /// <summary>
    /// Takes a GameObject so it matches the button argument UIButtonMessage sends. It only calls
    /// UnShow, which leaves the black frame active.
    /// </summary>
    public void DefaultCancelBtnEvent(GameObject iGO)
    {
        UnShow();
    }

    /// <summary>
    /// Hides the black frame first, since UnShow only moves the frame and does not deactivate it.
    /// </summary>
    public void CancelEvent()
    {
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
        UnShow();
    }

    /// <summary>
    /// When GMark.Is returns false for mark 1, the newbie teaching UI is closed without animation
    /// first. If the tool manager already exists, mItemData is handed over at once; otherwise the
    /// manager is built in a coroutine.
    /// </summary>
    void ToolEvent()
    {
        if (!GMark.Is(GManData.mPlayer.GameMark, 1))
        {
            TNewbieTeachMgr.Self.mUI.UnShowNoviceTeachWithoutAnim();
        }

        if (TSoldierToolManager.Self != null)
        {
            TSoldierToolManager.Self.mUI.SetData(mItemData);
            TSoldierListManager.Self.mUI.SoldierListToSoldierTool();
        }
        else
        {
            MGameSys.DoStartCoroutine(ToolEventCoroutine());
        }
    }

    /// <summary>
    /// The connect overlay stays open while TSoldierToolManager.Init runs and is closed before the
    /// data is handed over and the screen switches.
    /// </summary>
    IEnumerator ToolEventCoroutine()
    {
        TConnectManager.Self.Open(true, 1);
        yield return TSoldierToolManager.Init();
        TConnectManager.Self.Open(false, 1);
        TSoldierToolManager.Self.mUI.SetData(mItemData);
        TSoldierListManager.Self.mUI.SoldierListToSoldierTool();
    }
    /// <summary>
    /// Hands mFItemData to the info list, hides the frame and this panel, then switches whichever
    /// source screen is active. The soldier list and the friend-help screen are checked separately,
    /// so both switch if both are active.
    /// </summary>
    void DetailEvent()
    {
        if (TSoldierInfoListManager.Self != null)
        {
            MGameSys.DoStartCoroutine(TSoldierInfoListManager.Self.mUI.SetContent(mFItemData));
            TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
            UnShow();

            if (TSoldierListManager.Self != null)
            {
                if (TSoldierListManager.Self.mUI.gameObject.activeSelf)
                {
                    TSoldierListManager.Self.mUI.SoldierListToSoldierInfoList();
                }
            }
		
			if (TFriendHelpManager.Self != null)
			{
				if (TFriendHelpManager.Self.mUI.gameObject.activeSelf)
				{
					TFriendHelpManager.Self.mUI.FriendHelpToSoldierInfoList();
				}
			}
         }
        else
        {
            MGameSys.DoStartCoroutine(BuildSoldierInfoList());
        }
    }

    /// <summary>
    /// Builds the info list manager under the connect overlay when it doesn't exist yet, then
    /// repeats DetailEvent's hide-and-switch steps.
    /// </summary>
    IEnumerator BuildSoldierInfoList()
    {
        TConnectManager.Self.Open(true, 1);
        yield return MGameSys.DoStartCoroutine(TSoldierInfoListManager.Init());
        TSoldierInfoListManager.Self.mUI.SetContent(mFItemData);
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
        UnShow();

        if (TSoldierListManager.Self != null)
        {
            if (TSoldierListManager.Self.mUI.gameObject.activeSelf)
            {
                TSoldierListManager.Self.mUI.SoldierListToSoldierInfoList();
            }
        }
		
		if (TFriendHelpManager.Self != null)
		{
			if (TFriendHelpManager.Self.mUI.gameObject.activeSelf)
			{
				TFriendHelpManager.Self.mUI.FriendHelpToSoldierInfoList();
			}
		}

        // The content load is awaited before the overlay closes, so the overlay covers the whole
        // build.
        yield return MGameSys.DoStartCoroutine(TSoldierInfoListManager.Self.mUI.SetContent(mFItemData));
        TConnectManager.Self.Open(false, 1);
    }
    /// <summary>
    /// Moves the shared black frame to a z of 2.06 without deactivating it, then hides the panel.
    /// Only CancelEvent and the Detail path also deactivate the frame.
    /// </summary>
    public override void UnShow()
    {
        TMainUIManger.Self.mUI.mBlackFrame.LocalPostion(new Vector3(-454.7236f, 670.0883f, 2.06274f));
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs only while GMark.Is returns false for mark 1. Guide step Run2_6 advances to Run2_7,
    /// Run2_7 stays unchanged, and any other step is set to Lobby_WaitToBattleStep_6.
    /// </summary>
    void ShowFinish()
    {
        if (!GMark.Is(GManData.mPlayer.GameMark, 1))
        {
            if (MNewUserGuide.Self.mStep == MNewUserGuide.NewUserGuideStep.Lobby_Step_Run2_6)
            {
                MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_Step_Run2_7;
            }
            else if (MNewUserGuide.Self.mStep != MNewUserGuide.NewUserGuideStep.Lobby_Step_Run2_7)
            {
                MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_WaitToBattleStep_6;
            }
        }
    }
    #endregion

    /// <summary>
    /// OneButton has no branch in the SetSoldierInfo switches, so choosing it leaves the current
    /// page visibility unchanged.
    /// </summary>
    public enum SoldierInfoMode
    {
        OneButton,
        ThreeButton,
        FiveButton
    }
}
