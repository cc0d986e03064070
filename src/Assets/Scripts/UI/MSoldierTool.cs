/*
 * Shows one soldier's detail panel: portrait, formation icon, three equipment slots, total HP,
 * regen, per-element attack, cost and two skills. From this panel the player can open the tool
 * list for a slot or strip all equipment at once. A manager calls Init once after building the
 * object. SetData must then supply the save record before SoldierListToSoldierTool starts
 * ShowProcess, which awaits SetContent and then registers the back and reset callbacks by name.
 * ResetEvent sends one unequip message per filled slot and counts them in mSendCount. Calls to
 * SetDataChangeFinish are counted in mRecCount, and only when the counts match are the local slots
 * cleared and SetContent run again.
 */
using UnityEngine;
using System.Collections;

public class MSoldierTool : MBaseUI
{
    UIButtonMessage mSoldier;
    UIButtonMessage mFormation;
    /// <summary>
    /// The three slot buttons. Index 0 is the weapon, 1 the armor and 2 the props slot, matching
    /// both the stat sums in SetContent and the list state chosen in ChangeToolEvent.
    /// </summary>
    UIButtonMessage[] mToolAy;
    /// <summary>
    /// Save record of the shown soldier, read by SetContent, ChangeToolEvent and ResetEvent. Each
    /// EquipAy entry is a 1-based index into GManData.mPlayer.EItemAy, with 0 meaning the slot is
    /// empty.
    /// </summary>
    TSaveItem mSoldierData;
    TextMesh mBloodNum;
    TextMesh mHeartNum;
    TextMesh mFireNum;
    TextMesh mWaterNum;
    TextMesh mDarkNum;

    TextMesh mLightNum;
    TextMesh mGreenNum;
    TextMesh mCostNum;
    TextMesh mSName;

    UIButtonMessage mChangeBtn;

    TextMesh mSkillName1;
    TextMesh mSkillContent1;
    TextMesh mSkillName2;
    TextMesh mSkillContent2;

    /// <summary>
    /// Position of this soldier in GManData.mPlayer.ItemAy; ResetEvent finds it and
    /// SetDataChangeFinish uses it to clear slots.
    /// </summary>
    int mSoldierIdx;

    /// <summary>
    /// 脫掉裝備後傳送訊息給server所用
    /// </summary>
    int mSendCount;


    /// <summary>
    /// 收到server人物資訊後做一次count
    /// </summary>
    int mRecCount;

    public MSoldierTool() {
    }

    /// <summary>
    ///初始化
    /// </summary>
    public void Init() {
        // Every label is looked up by its child path under this object and registered with
        // TDynamicTextManager before any text is assigned.
        mSName = this.GetComponent<TextMesh>("Frame/Word_Name");
        TDynamicTextManager.Self.AddFont(mSName);

        mChangeBtn = this.AddComponent<UIButtonMessage>("ChangeBtn");
        // The change button gets a UIButtonMessage but starts hidden.
        mChangeBtn.gameObject.SetActive(false);

        mBloodNum = this.GetComponent<TextMesh>("Frame/Word_TotalHp_Num");
        TDynamicTextManager.Self.AddFont(mBloodNum); //生命值
        mHeartNum = this.GetComponent<TextMesh>("Frame/Word_Heart_Num");
        TDynamicTextManager.Self.AddFont(mHeartNum); //體力            
        mFireNum = this.GetComponent<TextMesh>("Frame/Word_Fire_Num");
        TDynamicTextManager.Self.AddFont(mFireNum); //火攻
        mWaterNum = this.GetComponent<TextMesh>("Frame/Word_Water_Num");
        TDynamicTextManager.Self.AddFont(mWaterNum);//水攻
        mDarkNum = this.GetComponent<TextMesh>("Frame/Word_Dark_Num");
        TDynamicTextManager.Self.AddFont(mDarkNum);//暗攻

        mLightNum = this.GetComponent<TextMesh>("Frame/Word_Light_Num");
        TDynamicTextManager.Self.AddFont(mLightNum);//光攻
        mGreenNum = this.GetComponent<TextMesh>("Frame/Word_Green_Num");
        TDynamicTextManager.Self.AddFont(mGreenNum);//石攻   
        //==== Soldier       
        mSoldier = new GameObject("Soldier").AddComponent<UIButtonMessage>();
        this.AddChild(mSoldier.gameObject);
        mSoldier.LocalScale(Vector3.one);
        mSoldier.LocalPostion(new Vector3(-258.6848f, 115f, 0f));

        //==== Formation        
        mFormation = new GameObject("Formation").AddComponent<UIButtonMessage>();
        this.AddChild(mFormation.gameObject);
        mFormation.LocalScale(Vector3.one);
        mFormation.LocalPostion(new Vector3(-131.4645f, 115f, 0f));

        //==== Tool      
        mToolAy = new UIButtonMessage[3];
        for (int i = 0; i < mToolAy.Length; i++) {
            mToolAy[i] = new GameObject("Tool" + i).AddComponent<UIButtonMessage>();
            this.AddChild(mToolAy[i].gameObject);
            mToolAy[i].LocalScale(Vector3.one);
            mToolAy[i].AddComponent<MItem>().mIdx = i;
            mToolAy[i].AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
            mToolAy[i].trigger = UIButtonMessage.Trigger.OnClick;
            mToolAy[i].target = this.gameObject;
            mToolAy[i].functionName = "ChangeToolEvent";
        }
        mToolAy[0].LocalPostion(new Vector3(-11.8652f, 115f, 0));
        mToolAy[1].LocalPostion(new Vector3(108.0057f, 115f, 0));
        mToolAy[2].LocalPostion(new Vector3(225.0929f, 115f, 0));
        // Static captions take their text from TUITextManager by id; only the number fields change
        // later in SetContent.
        TextMesh aTxt = this.GetComponent<TextMesh>("Frame/Word_Room");
        TDynamicTextManager.Self.AddFont(aTxt);
        aTxt.text = TUITextManager.Self.GetUIText(200234);
        //武器防禦工具字體

        TextMesh aTxt1 = this.GetComponent<TextMesh>("Frame/Word_Weapon");
        TDynamicTextManager.Self.AddFont(aTxt1);
        aTxt1.text = TUITextManager.Self.GetUIText(200235);

        TextMesh aTxt2 = this.GetComponent<TextMesh>("Frame/Word_Defense");
        TDynamicTextManager.Self.AddFont(aTxt2);
        aTxt2.text = TUITextManager.Self.GetUIText(200236);

        TextMesh aTxt3 = this.GetComponent<TextMesh>("Frame/Word_Tool");
        TDynamicTextManager.Self.AddFont(aTxt3);
        aTxt3.text = TUITextManager.Self.GetUIText(200237);

        TextMesh aTxt4 = this.GetComponent<TextMesh>("Frame/Word_TotalHp");
        TDynamicTextManager.Self.AddFont(aTxt4);
        aTxt4.text = (TUITextManager.Self.GetUIText(200238) + ":").ToHtmlColor("#FFFF99");

        //rarity後面的花費
        mCostNum = this.GetComponent<TextMesh>("Frame/Word_Cost");
        TDynamicTextManager.Self.AddFont(mCostNum);
        //==========



        TextMesh aTxt9 = this.GetComponent<TextMesh>("Frame/Word_Title_LeaderSkill_6");
        TDynamicTextManager.Self.AddFont(aTxt9);
        aTxt9.gameObject.SetActive(false);

        TextMesh aTxt8 = this.GetComponent<TextMesh>("Frame/Word_Title_LeaderSkill_3");
        TDynamicTextManager.Self.AddFont(aTxt8);
        aTxt8.gameObject.SetActive(false);


        //主動技能字體
        TextMesh aTxt5 = this.GetComponent<TextMesh>("Frame/Word_Title_LeaderSkill_1");
        TDynamicTextManager.Self.AddFont(aTxt5);
        aTxt5.text = (TUITextManager.Self.GetUIText(200239) + ":").ToHtmlColor("#99CC33");
        //被動技能字體
        TextMesh aTxt6 = this.GetComponent<TextMesh>("Frame/Word_Title_LeaderSkill_4");
        TDynamicTextManager.Self.AddFont(aTxt6);
        aTxt6.text = ((TUITextManager.Self.GetUIText(200240) + ":")).ToHtmlColor("#99CC33");

        //主動技能字體
        mSkillName1 = this.GetComponent<TextMesh>("Frame/Word_Title_LeaderSkill_2");
        TDynamicTextManager.Self.AddFont(mSkillName1);

        mSkillContent1 = this.GetComponent<TextMesh>("Frame/Word_Info_1");
        TDynamicTextManager.Self.AddFont(mSkillContent1);



        mSkillName2 = this.GetComponent<TextMesh>("Frame/Word_Title_LeaderSkill_5");
        TDynamicTextManager.Self.AddFont(mSkillName2);


        mSkillContent2 = this.GetComponent<TextMesh>("Frame/Word_Info_2");
        TDynamicTextManager.Self.AddFont(mSkillContent2);


    }

    /// <summary>
    /// Destroys the whole panel object; TSoldierToolManager.Free detaches it first.
    /// </summary>
    public void Free() {
        Object.Destroy(gameObject);
    }


    /// <summary>
    /// 從前往配置工具的上個場景SoldierMenu切換過來
    /// </summary>
    public void SoldierListToSoldierTool() {
        TMainUIManger.Self.mUI.mNowUI = this;
        MGameSys.DoStartCoroutine(ShowProcess());


    }

    /// <summary>
    /// Called by name as the back callback that ShowProcess registers: reactivates the soldier
    /// list, hides this panel and plays the return transition.
    /// </summary>
    void SoldierToolToSoldierList() {
        TSoldierListManager.Self.mUI.gameObject.SetActive(true);
        UnShow();

        TMainUIManger.Self.mUI.RetrunBack(TSoldierListManager.Self.mUI.gameObject, "SoldierMenuToSoldierList_PowerMix");
    }


    /// <summary>
    /// 設置資訊便顯示(包含人物,裝備,屬性等)
    /// </summary>
    /// <returns></returns>
    System.Collections.IEnumerator ShowProcess() {


        // Waiting on SetContent means the panel is fully filled before Show runs, and Show calls
        // ShowFinish on this object once done.
        yield return MGameSys.DoStartCoroutine(SetContent());
        Show(base.gameObject, "ShowFinish");
        // Registers "SoldierToolToSoldierList" as the back action and "ResetEvent" as the second
        // button's action, both looked up by name on this object.
        TMainUIManger.Self.BackBtn("SoldierToolToSoldierList", base.gameObject, TUITextManager.Self.GetUIText(200206), "ResetEvent", base.gameObject, TUITextManager.Self.GetUIText(200241));

    }

    /// <summary>
    /// 設置資訊(包含人物,裝備,屬性等)
    /// </summary>
    /// <returns></returns>
    System.Collections.IEnumerator SetContent() {
        // aAtkAy is indexed by element value: the monster's EME and the weapon's Status. Only
        // indexes 1 to 5 are shown, so a monster with EME 2 adds its attack to the fire number.
        int aHP = 0;
        int aHeart = 0;
        int[] aAtkAy = new int[8];
        // A filled weapon slot also passes that weapon's ID into the portrait. For example,
        // EquipAy[0] = 3 reads EItemAy[2].
        if (mSoldierData.EquipAy[0] != 0) {
            yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mSoldier.gameObject, mSoldierData.ID, true, true, mSoldierData.Lv, GManData.mPlayer.EItemAy[mSoldierData.EquipAy[0] - 1].ID, mSoldierData.FWP, mSoldierData.EMK, mSoldierData.Mark));
        } else {
            yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mSoldier.gameObject, mSoldierData.ID, true, true, mSoldierData.Lv, 0, mSoldierData.FWP, mSoldierData.EMK, mSoldierData.Mark));
        }

        TFileMonsterDataC aData = TFileMonster.Self.mMonster.FindData(mSoldierData.ID);

        // The formation icon is drawn with id 9000 plus the monster's FMT, so FMT 2 draws picture
        // 9002.
        yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mFormation.gameObject, 9000 + aData.FMT)); //FMT

        // Empty slots get a blank equipment picture; filled ones show the item's ID, AddLv and
        // Mark.
        for (int i = 0; i < 3; i++) {
            if (mSoldierData.EquipAy[i] == 0)
                yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(mToolAy[i].gameObject, 0, false, true, 0, 0));
            else {
                TSaveEItem aEItem = GManData.mPlayer.EItemAy[mSoldierData.EquipAy[i] - 1];
                yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(mToolAy[i].gameObject, aEItem.ID, true, true, aEItem.AddLv, aEItem.Mark));
            }
            //把框框destory掉, 從MItem.cs中的InitStar不會有問題
            Object.Destroy(mToolAy[i].GetComponent<BoxCollider>("SoldierFrame"));
        }

        //==== 顯示屬性   
        //  裝備id   對應lv
        //aItem.EquipAy[1],--->#ARM 
        //   aItem.EquipAy[2]--->#TLS
        //aItem.FWP→#TTL
        TSaveItem aItem = mSoldierData;



        TFileMonsterDataC aMData = TFileMonster.Self.mMonster.FindData(aItem.ID);
        //#TTL
        aHP += Puzzle.CalcStats((int)aMData.HP, (int)aMData.MHP, aMData.HPM, aItem.Lv, aMData.MLV, aItem.Mark);

        //#ARM
        if (aItem.EquipAy[1] != 0) {
            TSaveEItem aArmorEItem = GManData.mPlayer.EItemAy[aItem.EquipAy[1] - 1];
            TFileEquipDataC aArmorData = TEquip.Self.mData.FindData(aArmorEItem.ID);
            TWeaponRefineStatusAdd aArmorRefineData = TWeaponRefineData.Self.mWeaponRefineData.FindData(aArmorEItem.AddLv);
            aHP += Puzzle.CalcToolStats(aArmorData, aArmorRefineData, aArmorEItem);
        }
        aHeart += Puzzle.CalcStats(aMData.REB, aMData.MRE, aMData.REM, aItem.Lv, aMData.MLV, aItem.Mark);

        //#TLS
        if (aItem.EquipAy[2] != 0) {
            TSaveEItem aPropsEItem = GManData.mPlayer.EItemAy[aItem.EquipAy[2] - 1];
            TFileEquipDataC aPropsData = TEquip.Self.mData.FindData(aPropsEItem.ID);
            TWeaponRefineStatusAdd aPropsRefineData = TWeaponRefineData.Self.mWeaponRefineData.FindData(aPropsEItem.AddLv);
            aHeart += Puzzle.CalcToolStats(aPropsData, aPropsRefineData, aPropsEItem);
        }
        //#ATK
        aAtkAy[(int)aMData.EME] += Puzzle.CalcStats(aMData.ATB, aMData.MAT, aMData.ATM, aItem.Lv, aMData.MLV, aItem.Mark);

        if (aItem.EquipAy[0] != 0) {
            TSaveEItem aWeaponEItem = GManData.mPlayer.EItemAy[aItem.EquipAy[0] - 1];
            TFileEquipDataC aWeaponData = TEquip.Self.mData.FindData(aWeaponEItem.ID);
            TWeaponRefineStatusAdd aWeaponRefineData = TWeaponRefineData.Self.mWeaponRefineData.FindData(aWeaponEItem.AddLv);
            aAtkAy[(int)aWeaponData.Status] += Puzzle.CalcToolStats(aWeaponData, aWeaponRefineData, aWeaponEItem);
        }

        mBloodNum.text = aHP.ToString().ToHtmlColor("#FFFF99");
        mHeartNum.text = aHeart.ToString();

        mGreenNum.text = aAtkAy[1].ToString();
        mFireNum.text = aAtkAy[2].ToString();
        mWaterNum.text = aAtkAy[3].ToString();
        mDarkNum.text = aAtkAy[4].ToString();
        mLightNum.text = aAtkAy[5].ToString();
        // Cost line is the caption text, a colon, then the monster's GVR value.
        mCostNum.text = TUITextManager.Self.GetUIText(200223) + ":" + aMData.GVR;
        mSName.text = TUITextManager.Self.GetUIText((int)aMData.NameID).ToHtmlColor("#FFFF99");


        // NK fills the active-skill block and LK the passive one. A skill id of 0 shows
        // placeholder text 200231 as both name and description, otherwise the skill's description
        // is wrapped with ToNewline(54).
        TFileSkillDataC aSkillData = TFileSkill.Self.mSkill.FindData((int)aMData.NK);
        if (aMData.NK != 0) {
            mSkillName1.text = TUITextManager.Self.GetUIText((int)aSkillData.NameID).ToHtmlColor("#99CC33ff");
            mSkillContent1.text = TUITextManager.Self.GetUIText((int)aSkillData.DPTID).ToNewline(54);
        }
        else {
            mSkillName1.text = TUITextManager.Self.GetUIText(200231).ToHtmlColor("#99CC33ff");
            mSkillContent1.text = TUITextManager.Self.GetUIText(200231);
        }


        aSkillData = TFileSkill.Self.mSkill.FindData((int)aMData.LK);
        if (aMData.LK != 0) {
            mSkillName2.text = TUITextManager.Self.GetUIText((int)aSkillData.NameID).ToHtmlColor("#99CC33ff");
            mSkillContent2.text = TUITextManager.Self.GetUIText((int)aSkillData.DPTID).ToNewline(54);
        }
        else {
            mSkillName2.text = TUITextManager.Self.GetUIText(200231).ToHtmlColor("#99CC33ff");
            mSkillContent2.text = TUITextManager.Self.GetUIText(200231);
        }

    }


    /// <summary>
    /// Runs when a slot is clicked. While GMark.Is reports flag 1 of GameMark unset, it first hides
    /// the novice-teaching overlay without animation. It then sets the list's sort and state for
    /// the clicked slot.
    /// </summary>
    void ChangeToolEvent(GameObject iObj) {

        if (GMark.Is(GManData.mPlayer.GameMark, 1) == false)
            TNewbieTeachMgr.Self.mUI.UnShowNoviceTeachWithoutAnim();
        int aIdx = iObj.GetComponent<MItem>().mIdx;
        if (aIdx == 0) {
            TToolListManager.Self.mUI.mSortType = eSortTool.Attack;
            TToolListManager.Self.mUI.SetState(eShowTool.Weapon);
        }
        else if (aIdx == 1) {
            TToolListManager.Self.mUI.mSortType = eSortTool.HitPoint;
            TToolListManager.Self.mUI.SetState(eShowTool.Armor);
        }
        else if (aIdx == 2) {
            TToolListManager.Self.mUI.mSortType = eSortTool.Regen;
            TToolListManager.Self.mUI.SetState(eShowTool.Props);
        }

        // Finds the soldier in ItemAy by matching NumStack and then ID. A NumStack match with a
        // different ID is logged and the search goes on. If nothing matches, SetSoldier is not
        // called.
        for (int i = 0; i < GManData.mPlayer.ItemAy.Length; i++) {
            if (mSoldierData.NumStack == GManData.mPlayer.ItemAy[i].NumStack) {
                if (mSoldierData.ID == GManData.mPlayer.ItemAy[i].ID) {
                    TToolListManager.Self.mUI.SetSoldier(i);  //設定哪個士兵被選擇了
                    break;
                }
                else
                    Debug.Log("流水號ID不符");
            }
        }

        TToolListManager.Self.mUI.gameObject.SetActive(true);
        UnShow();

        TMainUIManger.Self.mUI.RetrunBack(TToolListManager.Self.mUI.gameObject, "SoldierMenuToToolList");
    }

    /// <summary>
    /// Must run before SoldierListToSoldierTool, since every later step reads this record.
    /// </summary>
    public void SetData(TSaveItem iSoldierData) {
        mSoldierData = iSoldierData;
    }

    /// <summary>
    /// Strips all equipment. It finds the soldier's ItemAy index the same way as ChangeToolEvent.
    /// If none matches, aIdx stays 0 and mSoldierIdx keeps its old value.
    /// </summary>
    void ResetEvent() {

        int aIdx = 0;
        for (int i = 0; i < GManData.mPlayer.ItemAy.Length; i++) {
            if (mSoldierData.NumStack == GManData.mPlayer.ItemAy[i].NumStack) {
                if (mSoldierData.ID == GManData.mPlayer.ItemAy[i].ID) {
                    mSoldierIdx = i;
                    aIdx = i;
                    break;
                }
                else
                    Debug.Log("流水號ID不符");
            }
        }
        // The count is reset before sending so that SetDataChangeFinish compares against this
        // round only; with no filled slots nothing is sent and the count stays 0.
        mSendCount = 0;
        for (int i = 0; i < 3; i++) {
            if (mSoldierData.EquipAy[i] != 0) {
                mSendCount += 1;
                GMsgSoliderItem.Send_ItemEquip_Msg((ushort)aIdx, 2, (byte)i, (byte)1);

            }

        }

    }
    /// <summary>
    /// 脫掉裝備後傳送訊息給server一次,收到server人物資訊後做一次count
    /// </summary>

    public void SetDataChangeFinish() {
        // Example: two filled slots make mSendCount 2. The first call leaves mRecCount at 1 and
        // returns. The second call matches, resets the counter and clears the slots.
        mRecCount += 1;

        if (mSendCount != mRecCount) return;
        mRecCount = 0;
        for (int i = 0; i < 3; i++) {
            if (GManData.mPlayer.ItemAy[mSoldierIdx].EquipAy[i] != 0) {
                // The equipment's Mark flag 0 is cleared before the slot is zeroed, because the
                // slot value is what locates the item in EItemAy.
                GMark.Is(ref GManData.mPlayer.EItemAy[GManData.mPlayer.ItemAy[mSoldierIdx].EquipAy[i] - 1].Mark, 0, false);
                GManData.mPlayer.ItemAy[mSoldierIdx].EquipAy[i] = 0;
            }
        }
        MGameSys.DoStartCoroutine(this.SetContent());
    }

    /// <summary>
    /// Show calls this once the panel has appeared; while GameMark flag 1 is unset, it moves the
    /// new-user guide from step Run2_7 to Run2_8 and leaves every other step alone.
    /// </summary>
    public void ShowFinish()
    {
        if (!GMark.Is(GManData.mPlayer.GameMark, 1))
        {
            if (MNewUserGuide.Self.mStep == MNewUserGuide.NewUserGuideStep.Lobby_Step_Run2_7)
            {
                MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_Step_Run2_8;
            }
        }
    }
}
