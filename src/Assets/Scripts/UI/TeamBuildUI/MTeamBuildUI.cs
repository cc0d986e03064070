/*
 * Lets the player edit five teams of soldier slots and sends the edits to the server when the
 * screen is left. Init builds the widgets and copies the player's teams into mTempTeamDataAy, and
 * every later edit changes only that copy. Show and ShowUI draw all teams the first time and later
 * show the current one. A slot click goes to the soldier list, and the pick comes back through
 * ChangeToMonster or ChangeTeamData, after which only the current team is redrawn. SetTeamBtn
 * recomputes cost, HP, recovery, element attack and rating, and stores the total cost that
 * ChoiceMonster uses for the list's budget. TeamBuildToSoldierMenu runs CompareData, which sends
 * only the teams that differ from the player data.
 */
using System.Collections;
using UnityEngine;

public class MTeamBuildUI : MBaseUI
{
    /// <summary>
    /// Editable copy of the player's five teams. Each slot byte is 0 for empty, or k for
    /// GManData.mPlayer.ItemAy[k - 1].
    /// </summary>
    public TTeamDataType2[] mTempTeamDataAy;
    /// <summary>
    /// Index of the team being shown and edited. ResetData sets it to the fight team, and
    /// CompareData requests a team change when it differs on exit.
    /// </summary>
    public byte mNowShowTeamIdx;

    /// <summary>
    /// Inventory index picked in the soldier list and read by ChangeToMonster. A negative value
    /// clears the slot, and ChoiceMonster resets it to -1.
    /// </summary>
    public int mItemIdx;

    private GameObject mCostObj;

    private GameObject[] mTeamObjAy;
    private TTeamData[] mTeamDataAy;
    /// <summary>
    /// Slot index inside the current team that the last ChoiceMonster click targeted.
    /// ChangeToMonster writes into this slot.
    /// </summary>
    private int mSelectIdx;

    /// <summary>
    /// Per-slot cost labels. Slot i of the shown team uses mCostAy[i], so a team must have no more
    /// slots than this array.
    /// </summary>
    private TextMesh[] mCostAy;

    //選擇用的Btn
    private UIButtonMessage[] mTeamBtnAy;
    private UISprite[] mBtnGroundAy;
    private TextMesh[] mBtnTextAy;

    private TextMesh mTotalCostNum;
    private TextMesh mTeamBloodNum;
    private TextMesh mTeamHeartNum;
    private TextMesh mTeamFireNum;
    private TextMesh mTeamGreenNum;
    private TextMesh mTeamLightNum;
    private TextMesh mTeamDarkNum;
    private TextMesh mTeamWaterNum;

    private TextMesh mSkillName;
    private TextMesh mSkillContent;

    /// <summary>
    /// Total GVR cost of the team last drawn by SetTeamBtn. ChoiceMonster subtracts it from
    /// LeadPower to get the remaining budget.
    /// </summary>
    private int mAllLeaderCos;

    /// <summary>
    /// Starts as the team-skill title label. SetTeamBtn later overwrites it with the rating and the
    /// fight power.
    /// </summary>
    private TextMesh mFightPower;
    /// <summary>
    /// Set once SetAllTeamContent has drawn every team. ShowUI then skips that full redraw on later
    /// shows.
    /// </summary>
    public bool mIsBuild;

    /// <summary>
    /// Must run before any other member, because every later method indexes the arrays and labels
    /// found or created here.
    /// </summary>
    public void Init()
    {
        mIsBuild = false;

        TextMesh aText = null;

        //大將
        aText = this.GetComponent<TextMesh>("Frame/Word_Title_Leader");
        TDynamicTextManager.Self.AddFont(aText);
        aText.text = (TUITextManager.Self.GetUIText(Text.ID.V200218)).ToHtmlColor("#FFFF99");

        //兵士
        aText = this.GetComponent<TextMesh>("Frame/Word_Title_Solider");
        TDynamicTextManager.Self.AddFont(aText);
        aText.text = (TUITextManager.Self.GetUIText(Text.ID.V200205)).ToHtmlColor("#FFFF99");

        //大將技能
        aText = this.GetComponent<TextMesh>("Frame/Word_Title_LeaderSkill_1");
        TDynamicTextManager.Self.AddFont(aText);
        aText.text = (TUITextManager.Self.GetUIText(Text.ID.V200219) + ":").ToHtmlColor("#99CC33");
        //隊伍幻態

        mFightPower = this.GetComponent<TextMesh>("Frame/Word_Title_TeamSkillList");
        TDynamicTextManager.Self.AddFont(mFightPower);
        mFightPower.text = (TUITextManager.Self.GetUIText(Text.ID.V200228) + ":").ToHtmlColor("#99CC33");

        //總消耗
        aText = this.GetComponent<TextMesh>("Frame/Word_TotalCost");
        TDynamicTextManager.Self.AddFont(aText);
        aText.text = (TUITextManager.Self.GetUIText(Text.ID.V200220) + ":").ToHtmlColor("#FFFF99");

        //總血量
        aText = this.GetComponent<TextMesh>("Frame/Word_TotalHp");
        TDynamicTextManager.Self.AddFont(aText);
        aText.text = (TUITextManager.Self.GetUIText(Text.ID.V200221) + ":").ToHtmlColor("#FFFF99");

        //技能名稱
        mSkillName = this.GetComponent<TextMesh>("Frame/Word_Title_LeaderSkill_2");
        TDynamicTextManager.Self.AddFont(mSkillName);

        //技能介紹
        mSkillContent = this.GetComponent<TextMesh>("Frame/Word_Info");
        TDynamicTextManager.Self.AddFont(mSkillContent);

        //選擇的GameObj
        mTeamObjAy = new GameObject[5];
        mTeamDataAy = new TTeamData[5];
        // Each of the five teams gets its own child object and TTeamData, so switching teams only
        // toggles which child is active.
        for (int i = 0; i < 5; ++i)
        {
            mTeamObjAy[i] = new GameObject("Team" + i);
            this.AddChild(mTeamObjAy[i]);
            mTeamObjAy[i].LocalScale(Vector3.one);
            mTeamObjAy[i].LocalPostion(Vector3.zero);

            mTeamDataAy[i] = new TTeamData(mTeamObjAy[i]);
        }

        // ResetData fills this array from player data, so it has to be allocated first.
        mTempTeamDataAy = new TTeamDataType2[5];
        ResetData();

        //消耗Text
        mCostAy = new TextMesh[5];
        // Label names are numbered from 1, so label i + 1 belongs to slot i.
        for (int i = 0; i < mCostAy.Length; ++i)
        {
            mCostAy[i] = this.GetComponent<TextMesh>("Frame/Word_Cost_" + (i + 1));
            TDynamicTextManager.Self.AddFont(mCostAy[i]);
        }

        mTeamBtnAy = new UIButtonMessage[5];
        mBtnGroundAy = new UISprite[5];
        mBtnTextAy = new TextMesh[5];
        for (int i = 0; i < mTeamBtnAy.Length; ++i)
        {
            // The five page buttons send ChangeTeamEvent to this object, and the MItem index on
            // each button tells which team was pressed.
            mTeamBtnAy[i] = this.AddComponent<UIButtonMessage>("Frame/PageBtn_" + (i + 1));
            // Fires on press instead of click, so the team switches as soon as the button goes
            // down.
            mTeamBtnAy[i].trigger = UIButtonMessage.Trigger.OnPress;
            mTeamBtnAy[i].target = gameObject;
            mTeamBtnAy[i].functionName = "ChangeTeamEvent";
            MItem aItem = mTeamBtnAy[i].AddComponent<MItem>();
            aItem.mIdx = i;
            mBtnGroundAy[i] = mTeamBtnAy[i].GetComponent<UISprite>("Background");
            mBtnTextAy[i] = mTeamBtnAy[i].GetComponent<TextMesh>("Word");
            TDynamicTextManager.Self.AddFont(mBtnTextAy[i]);
            mBtnTextAy[i].text = (TUITextManager.Self.GetUIText(Text.ID.V200229) + (i + 1));
            // The UIButton component is disabled, so SetTeamBtn alone controls the page look
            // through color, depth and sprite.
            mTeamBtnAy[i].GetComponent<UIButton>().enabled = false;
        }

        //總消耗數量
        mTotalCostNum = this.GetComponent<TextMesh>("Frame/Word_TotalCost_Num");
        TDynamicTextManager.Self.AddFont(mTotalCostNum);

        //總血量數量
        mTeamBloodNum = this.GetComponent<TextMesh>("Frame/Word_TotalHp_Num");
        TDynamicTextManager.Self.AddFont(mTeamBloodNum);

        //心顏色
        mTeamHeartNum = this.GetComponent<TextMesh>("Frame/Word_Heart_Num");
        TDynamicTextManager.Self.AddFont(mTeamHeartNum);
        //火
        mTeamFireNum = this.GetComponent<TextMesh>("Frame/Word_Fire_Num");
        TDynamicTextManager.Self.AddFont(mTeamFireNum);

        //木
        mTeamGreenNum = this.GetComponent<TextMesh>("Frame/Word_Green_Num");
        TDynamicTextManager.Self.AddFont(mTeamGreenNum);

        //光
        mTeamLightNum = this.GetComponent<TextMesh>("Frame/Word_Light_Num");
        TDynamicTextManager.Self.AddFont(mTeamLightNum);

        //暗
        mTeamDarkNum = this.GetComponent<TextMesh>("Frame/Word_Dark_Num");
        TDynamicTextManager.Self.AddFont(mTeamDarkNum);

        //水
        mTeamWaterNum = this.GetComponent<TextMesh>("Frame/Word_Water_Num");
        TDynamicTextManager.Self.AddFont(mTeamWaterNum);
    }

    public void Free()
    {
        // Destroys the whole UI object, so Init must run again on a new instance before reuse.
        GameObject.Destroy(this.gameObject);
    }

    public void SoldierMenuToTeamBuild()
    {
        Show();
    }

    public void SoldierListToTeamBuild()
    {
        // Redraws only the current team, which is used after a slot edit, instead of all five.
        MGameSys.Self.StartCoroutine(ChangeMonsterShowUI());
    }

    /// <summary>
    /// Leaving the screen commits: the menu is activated and this UI hidden, then CompareData sends
    /// any team edits before the back target is replaced.
    /// </summary>
    public void TeamBuildToSoldierMenu()
    {
        TSoldierMenuManager.Self.mUI.gameObject.SetActive(true);
        UnShow();

        CompareData();

        //點下後,用Menu的覆蓋掉這個
        TMainUIManger.Self.mUI.RetrunBack(TSoldierMenuManager.Self.mUI.gameObject, "SoldierListToSoldierMenu");
    }

    /// <summary>
    /// Draws every slot of every team one by one, waiting for each picture coroutine to finish
    /// before starting the next.
    /// </summary>
    public IEnumerator SetAllTeamContent()
    {
        for (int m = 0; m < mTempTeamDataAy.Length; ++m)
        {
            for (int i = 0; i < mTeamDataAy[m].SoldierAy.Length; ++i)
            {
                // Zero means an empty slot, so the picture is set with monster ID 0.
                if (mTempTeamDataAy[m].DataAy[i] == 0)
                {
                    yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mTeamDataAy[m].SoldierAy[i], 0));
                    SetMonsterPicEvent(mTeamDataAy[m].SoldierAy[i].gameObject);
                }
                else
                {
                    // Slot values are 1-based inventory indices, so 1 is subtracted before
                    // indexing ItemAy.
                    TSaveItem aItem = GManData.mPlayer.ItemAy[mTempTeamDataAy[m].DataAy[i] - 1];
                    // EquipAy[0] is the weapon slot. A nonzero value is a 1-based index into
                    // EItemAy, and that weapon's ID is passed to the picture.
                    if (aItem.EquipAy[0] == 0)
                    {
                        yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mTeamDataAy[m].SoldierAy[i], (int)aItem.ID, true, true, aItem.Lv, 0, aItem.FWP, aItem.EMK, aItem.Mark));
                    }
                    else
                    {
                        yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mTeamDataAy[m].SoldierAy[i], (int)aItem.ID, true, true, aItem.Lv, GManData.mPlayer.EItemAy[aItem.EquipAy[0] - 1].ID, aItem.FWP, aItem.EMK, aItem.Mark));
                    }
                    SetMonsterPicEvent(mTeamDataAy[m].SoldierAy[i].gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Same drawing as SetAllTeamContent, but for the single team iIdx.
    /// </summary>
    public IEnumerator SetTeamContent(int iIdx)
    {
        for (int i = 0; i < mTeamDataAy[iIdx].SoldierAy.Length; ++i)
        {
            if (mTempTeamDataAy[iIdx].DataAy[i] == 0)
            {
                yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mTeamDataAy[iIdx].SoldierAy[i], 0));
                SetMonsterPicEvent(mTeamDataAy[iIdx].SoldierAy[i].gameObject);
            }
            else
            {
                TSaveItem aItem = GManData.mPlayer.ItemAy[mTempTeamDataAy[iIdx].DataAy[i] - 1];
                if (aItem.EquipAy[0] == 0)
                {
                    yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mTeamDataAy[iIdx].SoldierAy[i], (int)aItem.ID, true, true, aItem.Lv, 0, aItem.FWP, aItem.EMK, aItem.Mark));
                }
                else
                {
                    yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mTeamDataAy[iIdx].SoldierAy[i], (int)aItem.ID, true, true, aItem.Lv, GManData.mPlayer.EItemAy[aItem.EquipAy[0] - 1].ID, aItem.FWP, aItem.EMK, aItem.Mark));
                }
                SetMonsterPicEvent(mTeamDataAy[iIdx].SoldierAy[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Used after a slot edit: it redraws the current team, recomputes its stats, then shows the
    /// screen and sets the back button.
    /// </summary>
    public IEnumerator ChangeMonsterShowUI()
    {
        TMainUIManger.Self.mUI.mIsTeamBuild = true;
        yield return MGameSys.DoStartCoroutine(SetTeamContent(mNowShowTeamIdx));
        SetTeamBtn(mNowShowTeamIdx);
        TMainUIManger.Self.mUI.mNowUI = this;
        base.Show();
        // The back button offers two actions: TeamBuildToSoldierMenu, and ChoiceTeamMonster to
        // fill the team from the list.
        TMainUIManger.Self.BackBtn("TeamBuildToSoldierMenu", gameObject, TUITextManager.Self.GetUIText(Text.ID.V200230), "ChoiceTeamMonster", gameObject, TUITextManager.Self.GetUIText(Text.ID.V200215));
    }

    /// <summary>
    /// Full show path: it draws all teams only on the first call, then refreshes the shown team's
    /// stats and the back button.
    /// </summary>
    public IEnumerator ShowUI()
    {
        TMainUIManger.Self.mUI.mIsTeamBuild = true;
        if (!mIsBuild)
        {
            yield return MGameSys.DoStartCoroutine(SetAllTeamContent());
            mIsBuild = true;
        }
        SetTeamBtn(mNowShowTeamIdx);
        TMainUIManger.Self.mUI.mNowUI = this;
        base.Show();
        TMainUIManger.Self.BackBtn("TeamBuildToSoldierMenu", gameObject, TUITextManager.Self.GetUIText(Text.ID.V200230), "ChoiceTeamMonster", gameObject, TUITextManager.Self.GetUIText(Text.ID.V200215));
    }

    /// <summary>
    /// Makes a slot picture clickable and sends clicks to ChoiceMonster. Existing components are
    /// reused, so repeated redraws don't stack colliders or handlers.
    /// </summary>
    private void SetMonsterPicEvent(GameObject iObj)
    {
        BoxCollider aBox = iObj.GetComponent<BoxCollider>();
        if (aBox == null)
        {
            aBox = iObj.AddComponent<BoxCollider>();
        }
        aBox.center = new Vector3(-2, -10, 0);
        aBox.size = new Vector3(110, 110, 0);
		UIButtonMessage aButtonMsg = iObj.GetComponent<UIButtonMessage>();
		if (aButtonMsg == null)
		{
			aButtonMsg = iObj.AddComponent<UIButtonMessage>();
		}
		aButtonMsg.trigger = UIButtonMessage.Trigger.OnClick;
		aButtonMsg.target = gameObject;
		aButtonMsg.functionName = "ChoiceMonster";
    }

    /// <summary>
    /// Reads the clicked slot from its MItem, works out the cost budget for the soldier list, and
    /// switches to that list.
    /// </summary>
    private void ChoiceMonster(GameObject iObj)
    {
        mSelectIdx = (int)iObj.gameObject.GetComponent<MItem>().mIdx;

        // Cost of the soldier already in the slot, or 0 for an empty slot. It is added back
        // because picking a replacement frees that cost.
        int aIsLeader = 0;
        if (mTempTeamDataAy[mNowShowTeamIdx].DataAy[mSelectIdx] != 0)
        {
            aIsLeader = (TFileMonster.Self.mMonster.FindData(GManData.mPlayer.ItemAy[mTempTeamDataAy[mNowShowTeamIdx].DataAy[mSelectIdx] - 1].ID)).GVR;
        }       

        TSoldierListManager.Self.mUI.gameObject.SetActive(true);
        UnShow();
        // Budget = LeadPower - current team cost + occupant cost. For example, with LeadPower 50,
        // team cost 42 and an occupant costing 10, the budget is 50 - 42 + 10 = 18.
        TSoldierListManager.Self.mUI.SetCos(GManData.mPlayer.LeadPower - mAllLeaderCos + aIsLeader);

		//大將特例,直接覆蓋掉這個UI
		if(mSelectIdx == 0)
			TMainUIManger.Self.mUI.RetrunBack(TSoldierListManager.Self.mUI.gameObject,"TeamBuildToSoldierListForLeader");
		else//點下後,用Menu的覆蓋掉這個
			TMainUIManger.Self.mUI.RetrunBack(TSoldierListManager.Self.mUI.gameObject,"TeamBuildToSoldierList");

		// Defaults the pick to none, so a return that sets no index clears the slot in
		// ChangeToMonster.
		mItemIdx = -1;
    }

    /// <summary>
    /// Applies the soldier-list pick to slot mSelectIdx of the current team, then redraws that
    /// team.
    /// </summary>
    private void ChangeToMonster()
    {
        if (mItemIdx < 0)//NONE
        {
            mTempTeamDataAy[mNowShowTeamIdx].DataAy[mSelectIdx] = 0;
            SoldierListToTeamBuild();
        }
        else
        {
            // Stored as a 1-based byte, so mItemIdx must lie in 0..254.
            byte aIdx = (byte)(mItemIdx + 1);

            int aCount = mTempTeamDataAy[mNowShowTeamIdx].DataAy.Length;
            // Every slot is checked, including the selected one. If the soldier already appears
            // anywhere in this team, nothing is written and the screen is shown again unchanged.
            for (int i = 0; i < aCount; ++i)
            {
                if (mTempTeamDataAy[mNowShowTeamIdx].DataAy[i] == aIdx)
                {
                    Debug.Log("不能使用同一隻的武將出征");
                    // Show does not redraw the current team here, because mIsBuild is already set.
                    SoldierMenuToTeamBuild();
					return;
                }
            }
            mTempTeamDataAy[mNowShowTeamIdx].DataAy[mSelectIdx] = aIdx;
            SoldierListToTeamBuild();
        }
    }

    public override void UnShow()
    {
        base.UnShow();
    }

    /// <summary>
    /// Routes showing through the ShowUI coroutine, which runs on MGameSys.
    /// </summary>
    public override void Show()
    {
        MGameSys.Self.StartCoroutine(ShowUI());
    }

    /// <summary>
    /// Compares each edited team with the player data slot by slot. The first difference sends that
    /// whole team once, and the break skips its other slots.
    /// </summary>
    public void CompareData()
    {
        for (int i = 0; i < (int)mTempTeamDataAy.Length; ++i)
        {
            int aLen = mTempTeamDataAy[i].DataAy.Length;
            for (int j = 0; j < aLen; ++j)
            {
                // The player's team arrays must be as long as the edited copies, or this index
                // throws.
                if (mTempTeamDataAy[i].DataAy[j] != GManData.mPlayer.TeamDataAy[i].DataAy[j])
                {
                    GMsgSoliderItem.Send_TeamBuild_Msg((byte)i, mTempTeamDataAy[i]);
                    break;
                }
            }
        }

        // Whatever team is shown when leaving becomes the requested fight team.
        if (mNowShowTeamIdx != GManData.mPlayer.FightTeamIDX)
        {
            GMsgSoliderItem.Send_ChangeTeam_Msg(mNowShowTeamIdx);
        }
    }

    /// <summary>
    /// Writes all five edited teams into GManData without sending messages.
    /// </summary>
    public void ChangeTeamShowData()
    {
        for (int i = 0; i < (int)mTempTeamDataAy.Length; ++i)
        {
            GManData.ChangeTeamContent(mTempTeamDataAy[i], i);
        }
    }

    /// <summary>
    /// Writes the shown team index into GManData as the chosen team.
    /// </summary>
    public void ChangeTeamShowIdxData()
    {
        GManData.ChangeTeam(mNowShowTeamIdx);
    }

    /// <summary>
    /// Switches the shown team only when another page is pressed. A press on the current page does
    /// nothing.
    /// </summary>
    private void ChangeTeamEvent(GameObject iObj)
    {
        int aIdx = iObj.GetComponent<MItem>().mIdx;
        if (aIdx != mNowShowTeamIdx)
        {
            SetTeamBtn(aIdx);
            mNowShowTeamIdx = (byte)aIdx;
        }
    }

    /// <summary>
    /// Recomputes and shows one team's totals and highlights its page button. It also sets
    /// mAllLeaderCos, which ChoiceMonster relies on.
    /// </summary>
    private void SetTeamBtn(int iIndex)
    {
        // Sum of the GVR costs of the occupied slots.
        ushort aAllCost = 0;

        int aHP = 0;
        int aRecovery = 0;
        // Indexed directly by a monster's EME and a weapon's Status value, so both must be below
        // 8.
        int[] aATB = new int[8]; //ATB [0]神、[1]木、[2]火、[3]水、[4]暗、[5]光
        int aAllATB = 0;

        //人物成本
        for (int i = 0; i < mTempTeamDataAy[iIndex].DataAy.Length; ++i)
        {
            // Empty slots hide their cost label and add nothing to any total.
            if (mTempTeamDataAy[iIndex].DataAy[i] == 0)
            {
                mCostAy[i].gameObject.SetActive(false);
                continue;
            }

            // Inventory entry from the 1-based slot value, and its static monster data from its
            // ID.
            TSaveItem aItem = GManData.mPlayer.ItemAy[mTempTeamDataAy[iIndex].DataAy[i] - 1];
            TFileMonsterDataC aFileMonsterData = TFileMonster.Self.mMonster.FindData(aItem.ID);

            //血量
            aHP += Puzzle.CalcStats((int)aFileMonsterData.HP, (int)aFileMonsterData.MHP, aFileMonsterData.HPM, aItem.Lv, aFileMonsterData.MLV, aItem.Mark);

            //還有道具血量
            if (aItem.EquipAy[1] != 0)
            {
                // EquipAy[1] is a 1-based EItemAy index whose item stats, with refine level AddLv,
                // add to HP.
                TSaveEItem aWeapon = GManData.mPlayer.EItemAy[aItem.EquipAy[1] - 1];
                TFileEquipDataC aEquipData = TEquip.Self.mData.FindData(aWeapon.ID);
                TWeaponRefineStatusAdd aRefineData = TWeaponRefineData.Self.mWeaponRefineData.FindData(aWeapon.AddLv);
                aHP += Puzzle.CalcToolStats(aEquipData,aRefineData,aWeapon);
            }

            //回復力
            aRecovery += Puzzle.CalcStats(aFileMonsterData.REB, aFileMonsterData.MRE, aFileMonsterData.REM, aItem.Lv, aFileMonsterData.MLV, aItem.Mark);

            // EquipAy[2] works the same way but adds to recovery.
            if (aItem.EquipAy[2] != 0)
            {
                TSaveEItem aTool = GManData.mPlayer.EItemAy[aItem.EquipAy[2] - 1];
                TFileEquipDataC aEquipData = TEquip.Self.mData.FindData(aTool.ID);
                TWeaponRefineStatusAdd aRefineData = TWeaponRefineData.Self.mWeaponRefineData.FindData(aTool.AddLv);
                aRecovery += Puzzle.CalcToolStats(aEquipData, aRefineData, aTool);
            }

            //攻擊力,寶石孔計算
            //神屬性
            int aTempATB = Puzzle.CalcStats(aFileMonsterData.ATB, aFileMonsterData.MAT, aFileMonsterData.ATM, aItem.Lv, aFileMonsterData.MLV, aItem.Mark);
			// Monster attack is added to its own element's total and to the overall attack used
			// for fight power.
			aATB[(int)aFileMonsterData.EME] += aTempATB;
			aAllATB += aTempATB;

			//武器
            if (aItem.EquipAy[0] != 0)
            {
                TSaveEItem aWeapon = GManData.mPlayer.EItemAy[aItem.EquipAy[0] - 1];
                TFileEquipDataC aEquipData = TEquip.Self.mData.FindData(aWeapon.ID);
                TWeaponRefineStatusAdd aRefineData = TWeaponRefineData.Self.mWeaponRefineData.FindData(aWeapon.AddLv);
				int aTempAllBox = (int)Puzzle.CalcToolStats(aEquipData, aRefineData, aWeapon);
				// Weapon attack goes to the element given by the weapon data's Status, not the
				// monster's element.
				aATB[(int)aEquipData.Status] += aTempAllBox;
				aAllATB += aTempAllBox;
            }

            // Cost label text is the cost caption, a colon, then the GVR value.
            mCostAy[i].text = TUITextManager.Self.GetUIText(Text.ID.V200223) + ":" + aFileMonsterData.GVR;
            mCostAy[i].gameObject.SetActive(true);

            aAllCost += aFileMonsterData.GVR;

            //設定第一位(隊長)的技能
            if (i == 0)
            {
                // Only slot 0 sets the leader skill texts. A zero LK shows the none text instead
                // of a looked-up skill.
                TFileSkillDataC aSkillData = TFileSkill.Self.mSkill.FindData(aFileMonsterData.LK);
                //設定大將技能
                if (aFileMonsterData.LK != 0)
                {
                    mSkillName.text = (TUITextManager.Self.GetUIText(aSkillData.NameID)).ToHtmlColor("#99CC33ff");
                    mSkillContent.text = (TUITextManager.Self.GetUIText(aSkillData.DPTID)).ToNewline(56);
                }
                else
                {
                    mSkillName.text = (TUITextManager.Self.GetUIText(Text.ID.V200231)).ToHtmlColor("#99CC33ff");
                    mSkillContent.text = (TUITextManager.Self.GetUIText(Text.ID.V200231));
                }
            }
        }

        //設定Team名稱
        mTeamObjAy[iIndex].SetActive(true);
        // Shows only the selected team's child. Its page is drawn on top in white with PageBtn2,
        // and the others are grey and behind it.
        for (int i = 0; i < mTeamBtnAy.Length; ++i)
        {
            if (i != iIndex) //不用的關掉
            {
                mTeamObjAy[i].SetActive(false);
                mBtnGroundAy[i].color = new Color(120 / 255f, 120 / 255f, 120 / 255f, 1);
                mBtnGroundAy[i].depth = -1;
                mBtnGroundAy[i].spriteName = "PageBtn";
            }
            else
            {
                mBtnGroundAy[i].color = new Color(1, 1, 1, 1);
                mBtnGroundAy[i].depth = 5;
                mBtnGroundAy[i].spriteName = "PageBtn2";
            }
        }

        //總消耗
        mTotalCostNum.text = (aAllCost + "/" + GManData.mPlayer.LeadPower).ToHtmlColor("#FFFF99");
        //總血量
        mTeamBloodNum.text = aHP.ToString().ToHtmlColor("#FFFF99");

        //回復力
        mTeamHeartNum.text = aRecovery.ToString();
        //木
        mTeamGreenNum.text = aATB[(int)TElementData.EElement.Green].ToString();
        //火
        mTeamFireNum.text = aATB[(int)TElementData.EElement.Fire].ToString();
        //水
        mTeamWaterNum.text = aATB[(int)TElementData.EElement.Water].ToString();
        //暗
        mTeamDarkNum.text = aATB[(int)TElementData.EElement.Dark].ToString();
        //光
        mTeamLightNum.text = aATB[(int)TElementData.EElement.Light].ToString();

        // Kept for ChoiceMonster's budget calculation.
        mAllLeaderCos = aAllCost;

        int aFightPower = GManData.GetFightPower(aAllATB,aRecovery,aHP);

		//1-6
		int aEvaluateIdx = 0;
		// The rating index counts thresholds in order and stops at the first one not reached. For
		// example, with thresholds {100, 200, 300} and power 250 the index is 2, so sEvaluateAy
		// needs one more entry than sFightRangeAy.
		for(int i=0; i<CSystem.sFightRangeAy.Length; ++i)
		{
			if(aFightPower >= CSystem.sFightRangeAy[i])
			{
				++aEvaluateIdx;
			}
			else
			{
				break;
			}
		}
		// Rating and fight power share one label, with the numbers left in their default color.
		mFightPower.text = (TUITextManager.Self.GetUIText(Text.ID.V200233) + ":").ToHtmlColor("#99CC33") 
			+ CSystem.sEvaluateAy[aEvaluateIdx] + "                                         " 
			+ (TUITextManager.Self.GetUIText(Text.ID.V200232) + ":" + aFightPower).ToHtmlColor("#99CC33");

        // Turns the cost text red when the team costs more than LeadPower. This replaces the
        // yellow text written just before.
        if (aAllCost > GManData.mPlayer.LeadPower)
            mTotalCostNum.text = (aAllCost + "/" + GManData.mPlayer.LeadPower).ToHtmlColor("#FF0000");
        else
            mTotalCostNum.text = (aAllCost + "/" + GManData.mPlayer.LeadPower).ToHtmlColor("#FFFF99");

        // Forces the panel holding the buttons to rebuild, so the new colors, depths and sprites
        // take effect.
        if (mBtnGroundAy[0].panel != null)
        {
            mBtnGroundAy[0].panel.Refresh();
        }
    }

    /// <summary>
    /// Discards unsent edits by rebuilding every temp team from the player's team data, and shows
    /// the fight team again.
    /// </summary>
    public void ResetData()
    {
        for (int i = 0; i < mTempTeamDataAy.Length; ++i)
        {
            mTempTeamDataAy[i] = new TTeamDataType2(GManData.mPlayer.TeamDataAy[i].DataAy);
        }

        mNowShowTeamIdx = GManData.mPlayer.FightTeamIDX;
    }

    #region 未來在使用
    //全部武將
    private void TeamAllUnload()
    {
        //留下隊長 = 1
        for (int i = 1; i < mTempTeamDataAy[mNowShowTeamIdx].DataAy.Length; ++i)
        {
            // Slot 0, the leader, is kept and every other slot of the current team is emptied.
            mTempTeamDataAy[mNowShowTeamIdx].DataAy[i] = 0;
        }
        // Redraws the emptied slots and the team's stats.
        MGameSys.DoStartCoroutine(SetNowTeamContent());
    }

    /// <summary>
    /// Redraws slots 1 and up of the current team, then recomputes its stats. Slot 0 is left as
    /// drawn.
    /// </summary>
    private IEnumerator SetNowTeamContent()
    {
        for (int i = 1; i < mTeamDataAy[mNowShowTeamIdx].SoldierAy.Length; ++i)
        {
            if (mTempTeamDataAy[mNowShowTeamIdx].DataAy[i] == 0)
            {
                yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mTeamDataAy[mNowShowTeamIdx].SoldierAy[i], 0));
                SetMonsterPicEvent(mTeamDataAy[mNowShowTeamIdx].SoldierAy[i].gameObject);
            }
            else
            {
                TSaveItem aItem = GManData.mPlayer.ItemAy[mTempTeamDataAy[mNowShowTeamIdx].DataAy[i] - 1];
                if (aItem.EquipAy[0] == 0)
                {
                    yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mTeamDataAy[mNowShowTeamIdx].SoldierAy[i], (int)aItem.ID, true, true, aItem.Lv, 0, aItem.FWP, aItem.EMK, aItem.Mark));
                }
                else
                {
                    yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mTeamDataAy[mNowShowTeamIdx].SoldierAy[i], (int)aItem.ID, true, true, aItem.Lv, GManData.mPlayer.EItemAy[aItem.EquipAy[0] - 1].ID, aItem.FWP, aItem.EMK, aItem.Mark));
                }
                SetMonsterPicEvent(mTeamDataAy[mNowShowTeamIdx].SoldierAy[i].gameObject);
            }
        }
        SetTeamBtn(mNowShowTeamIdx);
    }
    #endregion

    /// <summary>
    /// Opens the soldier list in whole-team mode. Its result comes back through ChangeTeamData.
    /// </summary>
    private void ChoiceTeamMonster()
    {
        TSoldierListManager.Self.mUI.gameObject.SetActive(true);
        UnShow();

        //點下後,用MTeamBuild的覆蓋掉這個
        TMainUIManger.Self.mUI.RetrunBack(TSoldierListManager.Self.mUI.gameObject, "TeamBuildToSoldierListForTeam");
    }

    /// <summary>
    /// MSolder呼叫用
    /// </summary>
    public void ChangeTeamData(int[] mIdxAy)
    {
        // Empties every slot of the current team first, so slots beyond the new list stay empty.
        for (int i = 0; i < mTempTeamDataAy[mNowShowTeamIdx].DataAy.Length; ++i)
		{
			mTempTeamDataAy[mNowShowTeamIdx].DataAy[i] = 0;
		}

        // mIdxAy holds 0-based inventory indices and is stored 1-based. It must be no longer than
        // the team's slot count.
        for (int i = 0; i < mIdxAy.Length; ++i)
        {
            mTempTeamDataAy[mNowShowTeamIdx].DataAy[i] = (byte)(mIdxAy[i] + 1);
        }
    }
}
