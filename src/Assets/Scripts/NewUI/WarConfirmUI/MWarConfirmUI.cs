/*
 * Shows the pre-battle team confirmation panel. Init builds five team tabs, a grid of 25 soldier
 * slots, a helper-soldier slot and three buttons, and Show fills them from GManData.mPlayer
 * through the ShowUI and SetSoldier coroutines. mNowShowTeamIdx starts at the player's
 * FightTeamIDX and tracks the tab on screen. SetTeamBtn shows that tab's frame and leader skill
 * text, and OkBtnEvent or UnShow send a change-team message when the tab differs from
 * FightTeamIDX. OkBtnEvent enters a stage by mode or starts a local tutorial battle, while
 * ClearStageBtnEvent and BuyClearStageCD handle quick clears for elite and VIP stages. Init must
 * run before Show, because Show uses the arrays and buttons that Init creates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MWarConfirmUI : MBaseUI
{    
    /// <summary>
    /// Becomes true only when OkBtnEvent finds the shown tab differs from FightTeamIDX and sends
    /// the change-team message; Init and Show reset it to false.
    /// </summary>
    public bool mIsGoWar;

    UIButtonMessage mOkBtn;
    /// <summary>
    /// Holds 25 slot holders, five per team tab. Slot j of team i is at index i*5+j, so team 2 slot
    /// 3 is index 13.
    /// </summary>
    GameObject[] mSoldierBtnAy;
    /// <summary>
    /// Empty holder that SetFriendSoldier fills with the helper soldier's picture and level.
    /// </summary>
    GameObject mFriendSoldierBtn;
    private GameObject mSoldierFrame;
    
    /// <summary>
    /// Parallel five-entry arrays for the tab buttons, their background sprites and their labels,
    /// indexed by team number.
    /// </summary>
    UIButtonMessage[] mTeamBtnAy;
    UISprite[] mBtnGroundAy;
    TextMesh[] mBtnTextAy;
    /// <summary>
    /// Tab currently on screen. ResetData seeds it from FightTeamIDX, ChangeTeamEvent updates it,
    /// and OkBtnEvent and UnShow compare it with FightTeamIDX.
    /// </summary>
    byte mNowShowTeamIdx;
    /// <summary>
    /// One parent object per team. SetTeamBtn keeps only the shown team's frame active, so only
    /// that team's five slots are visible.
    /// </summary>
    private GameObject[] mTeamFrameAy;
    
    private TextMesh mMainWarName;
    private TextMesh mSecondWarName;

    private TextMesh mOkWord;
    private TextMesh mMySkillWord;
    private TextMesh mFriendSkillWord;

    private TextMesh mMySkillName;
    private TextMesh mFriendSkillName;
    private TextMesh mFSillInfo;
    private TextMesh mMSkillInfo;

    /// <summary>
    /// Quick-clear button and a second OK button, both built from mOkBtn's object in Init;
    /// ButtonPosAdjustment decides which of the three buttons is visible.
    /// </summary>
    UIButtonMessage mClearStageBtn;
    UIButtonMessage mOkBtn_2;

    /// <summary>
    /// Looks up child objects by path, creates the team frames and slot holders, and wires clicks
    /// to this object's methods by name through UIButtonMessage. Renaming OkBtnEvent,
    /// ChangeTeamEvent or ClearStageBtnEvent therefore breaks those clicks.
    /// </summary>
    public void Init()
    {
        // Labels the tab buttons PageBtn_1 to PageBtn_5 with UI text 10018 followed by the tab
        // number.
        for (int i = 1; i < 6; i++)
        {
            TextMesh aWord = GetComponent<TextMesh>("PageBtn_" + i + "/Word");
            TDynamicTextManager.Self.AddFont(aWord);
            aWord.text = (TUITextManager.Self.GetUIText(10018) + i).ToHtmlColor("#FFFFFF");
        }

        mMySkillWord = GetComponent<TextMesh>("Word_LSK_1");
        TDynamicTextManager.Self.AddFont(mMySkillWord);
        mMySkillWord.text = TUITextManager.Self.GetUIText(200001);


        mFriendSkillWord = GetComponent<TextMesh>("Word_LSK_2");
        TDynamicTextManager.Self.AddFont(mFriendSkillWord);
        mFriendSkillWord.text = TUITextManager.Self.GetUIText(200002);

        mMySkillName = GetComponent<TextMesh>("Word_LSKName_1");
        TDynamicTextManager.Self.AddFont(mMySkillName);

        mFriendSkillName = GetComponent<TextMesh>("Word_LSKName_2");
        TDynamicTextManager.Self.AddFont(mFriendSkillName);

        mFSillInfo = GetComponent<TextMesh>("Word_HelpInfo");
        TDynamicTextManager.Self.AddFont(mFSillInfo);

        mMSkillInfo = GetComponent<TextMesh>("Word_LSKInfo");
        TDynamicTextManager.Self.AddFont(mMSkillInfo);

        mOkWord = GetComponent<TextMesh>("OkBtn/Word");
        TDynamicTextManager.Self.AddFont(mOkWord);
        mOkWord.text = TUITextManager.Self.GetUIText(10235);
		//初始状态
        mIsGoWar = false;

        mMainWarName = GetComponent<TextMesh>("Word_MainWar");
        TDynamicTextManager.Self.AddFont(mMainWarName);
        // Pins the main stage name to a fixed left x, keeping its y and z. The MiddleLeft anchor
        // makes longer names extend to the right from that point.
        mMainWarName.LocalPostion(new Vector3(-284f, mMainWarName.transform.localPosition.y, mMainWarName.transform.localPosition.z));
        mMainWarName.anchor = TextAnchor.MiddleLeft;

        mSecondWarName = GetComponent<TextMesh>("Word_SecondWar");
        TDynamicTextManager.Self.AddFont(mSecondWarName);

        mOkBtn = AddComponent<UIButtonMessage>("OkBtn");
        mOkBtn.trigger = UIButtonMessage.Trigger.OnClick;
        mOkBtn.target = this.gameObject;
        mOkBtn.functionName = "OkBtnEvent";
        mOkBtn.LocalPostion(new Vector3(105.348f, -462.2668f, -25.60163f));

        // Created empty here and filled later by SetFriendSoldier through TSoldierPicManager.
        mFriendSoldierBtn = new GameObject("FriendSoldier");
        this.AddChild(mFriendSoldierBtn.gameObject);
        mFriendSoldierBtn.LocalScale(new Vector3(0.9f, 0.9f, 0.9f));
        mFriendSoldierBtn.LocalPostion(new Vector3(215.1286f, -167.6199f, 8.296539f));

        mTeamFrameAy = new GameObject[5];
        mSoldierBtnAy = new GameObject[25];

        for(int i = 0; i < mTeamFrameAy.Length; ++i)
        {
            mTeamFrameAy[i] = new GameObject("Team" + i);
            this.AddChild(mTeamFrameAy[i].gameObject);
            mTeamFrameAy[i].LocalScale(new Vector3(1f, 1f, 1f));
            mTeamFrameAy[i].LocalPostion(Vector3.zero);
            
            // Each team gets five slots, all parented to that team's frame so hiding the frame
            // hides them together. The lines after the loop spread the slots along one row at
            // fixed x positions.
            for (int j = 0; j < 5; j++)
            { 
                int idx = (i * 5) + j;
                mSoldierBtnAy[idx] = new GameObject("Soldier" + idx);
                mTeamFrameAy[i].AddChild(mSoldierBtnAy[idx].gameObject);
                mSoldierBtnAy[idx].LocalScale(new Vector3(0.85f, 0.85f, 0.85f));
                mSoldierBtnAy[idx].LocalPostion(Vector3.zero);
            }
            
            mSoldierBtnAy[(i * 5)].LocalPostion(new Vector3(-247.7313f, -167.6199f, 8.296539f));
            mSoldierBtnAy[(i * 5) + 1].LocalPostion(new Vector3(-160.1252f, -167.6199f, 8.296539f));
            mSoldierBtnAy[(i * 5) + 2].LocalPostion(new Vector3(-71.937f, -167.6199f, 8.296539f));
            mSoldierBtnAy[(i * 5) + 3].LocalPostion(new Vector3(16.51552f, -167.6199f, 8.296539f));
            mSoldierBtnAy[(i * 5) + 4].LocalPostion(new Vector3(105.607f, -167.6199f, 8.296539f));
        }

        mTeamBtnAy = new UIButtonMessage[5];
        mBtnGroundAy = new UISprite[5];
        mBtnTextAy = new TextMesh[5];

        // Each tab's UIButton component is disabled. An MItem carrying the tab index lets
        // ChangeTeamEvent know which tab was clicked.
        for (int i = 0, iMaxI =mTeamBtnAy.Length; i < iMaxI; ++i )
        {
            mTeamBtnAy[i] = this.AddComponent<UIButtonMessage>("PageBtn_" + (i + 1));
            mTeamBtnAy[i].GetComponent<UIButton>().enabled = false;
            mTeamBtnAy[i].trigger = UIButtonMessage.Trigger.OnClick;
            mTeamBtnAy[i].target = this.gameObject;
            mTeamBtnAy[i].functionName = "ChangeTeamEvent";

            mTeamBtnAy[i].AddComponent<MItem>().mIdx = i;
            mBtnGroundAy[i] = mTeamBtnAy[i].GetComponent<UISprite>("Background");
            mBtnTextAy[i] = mTeamBtnAy[i].GetComponent<TextMesh>("Word");
            TDynamicTextManager.Self.AddFont(mBtnTextAy[i]);
        }
        
        // ResetData must run before SetTeamBtn so that mNowShowTeamIdx holds FightTeamIDX when the
        // first tab is shown.
        ResetData();
        SetTeamBtn(mNowShowTeamIdx);
        // The copy is named and parented before its Word label is looked up, because the lookup
        // uses the path mClearStageBtn/Word.
        mClearStageBtn = GBuild.BuildGameObject(mOkBtn.gameObject).GetComponent<UIButtonMessage>();
        mClearStageBtn.name = "mClearStageBtn";
        this.AddChild(mClearStageBtn.gameObject);
        mClearStageBtn.LocalPostion(new Vector3(-151.1036f, -462.5404f, -25.6f));
        mClearStageBtn.LocalScale(Vector3.one);
        mClearStageBtn.target = this.gameObject;
        mClearStageBtn.trigger = UIButtonMessage.Trigger.OnClick;
        mClearStageBtn.functionName = "ClearStageBtnEvent";
        mClearStageBtn.gameObject.SetActive(false);
        TextMesh aWordText = GetComponent<TextMesh>("mClearStageBtn/Word");
        TDynamicTextManager.Self.AddFont(aWordText);
        aWordText.text = TUITextManager.Self.GetUIText(200435).ToHtmlColor("#FFFF99");


        // Second OK button at mOkBtn's position, routed to the same OkBtnEvent. mOkBtn itself
        // stays hidden until ButtonPosAdjustment picks the layout.
        mOkBtn_2 = GBuild.BuildGameObject(mOkBtn.gameObject).GetComponent<UIButtonMessage>();
        mOkBtn_2.name = "mOkBtn_2";
        this.AddChild(mOkBtn_2.gameObject);
        mOkBtn_2.LocalPostion(new Vector3(105.348f, -462.2668f, -25.60163f));
        mOkBtn_2.LocalScale(Vector3.one);
        mOkBtn_2.target = this.gameObject;
        mOkBtn_2.trigger = UIButtonMessage.Trigger.OnClick;
        mOkBtn_2.functionName = "OkBtnEvent";
        mOkBtn.gameObject.SetActive(false);
    }

    public void Free()
    {
        Destroy(this.gameObject);
    }
    /// <summary>
    /// 援助出征阵法轉換器
    /// </summary>
    public void FriendHelpToWarConfirm()
    {
        // Turns off the main UI buttons and registers this panel as the current UI before Show
        // starts filling it.
        TMainUIManger.Self.mUI.SwitchAllBtn(false);
        TMainUIManger.Self.mUI.mNowUI = this;
        Show();
    }
    /// <summary>
    /// 出征阵法转援助轉換器
    /// </summary>
    public void WarConfirmToFriendHelp()
    {
        // Reverses FriendHelpToWarConfirm: it reactivates the helper panel, hides this one through
        // UnShow (which can send a change-team message), calls RetrunBack with
        // SecondWarToFriendHelp, and then turns the main buttons back on.
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
        TFriendHelpManager.Self.mUI.gameObject.SetActive(true);
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TFriendHelpManager.Self.mUI.gameObject, "SecondWarToFriendHelp");
        TMainUIManger.Self.mUI.SwitchAllBtn(true);
    }
    /// <summary>
    /// 出征事件
    /// </summary>
    void OkBtnEvent()
    {
        // When the shown tab is not the fight team, only the change-team message is sent and no
        // stage is entered from here. Otherwise the map mode chooses the entry path.
        if (mNowShowTeamIdx != GManData.mPlayer.FightTeamIDX)
        {
            mIsGoWar = true;
            GMsgSoliderItem.Send_ChangeTeam_Msg(mNowShowTeamIdx);
        }
        else if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
        {
            //新手引导
            if (!GMark.Is(GManData.mPlayer.GameMark, (int)eGameMark.IsFirstFight))
            {
                MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_WaitToBattleStep_3;
                // First-fight tutorial: the battle result is built on the client instead of being
                // requested, with 10 wave entries of 5 monster slots each.
                TMissonResultType aWarResult = new TMissonResultType();
                aWarResult.DataAy = new TMRMonsterType2[10];
                // Each of the 10 entries gets its own 5-slot inner array before any of its fields
                // are written.
                for (int i = 0; i < aWarResult.DataAy.Length; i++)
                        {
                            aWarResult.DataAy[i].DataAy = new TMRMonsterType[5];
                        }

                // WarStepTmp 0 fills two waves and selects teach table One. Any other value fills
                // one wave and selects teach table Two.
                if (MNewUserGuide.Self.WarStepTmp == 0)
                {
                    aWarResult.ID = 9001;
                    aWarResult.Bonus = 0;
                    aWarResult.DataAy[0].MK = 1;
                    aWarResult.DataAy[0].DataAy[0].ID = 50007;
                    aWarResult.DataAy[0].DataAy[0].MK = 0;
                    aWarResult.DataAy[0].DataAy[0].EQK = 0;
                    aWarResult.DataAy[1].MK = 1;
                    aWarResult.DataAy[1].DataAy[0].ID = 50008;
                    aWarResult.DataAy[1].DataAy[0].MK = 0;
                    aWarResult.DataAy[1].DataAy[0].EQK = 0;
                    MMapChanSys.Self.mTeachTable = ePuzzleTeachTable.One;
                }
                else
                {
                    aWarResult.ID = 9002;
                    aWarResult.Bonus = 0;
                    aWarResult.DataAy[0].MK = 1;
                    aWarResult.DataAy[0].DataAy[0].ID = 50009;
                    aWarResult.DataAy[0].DataAy[0].MK = 0;
                    aWarResult.DataAy[0].DataAy[0].EQK = 0;
                    MMapChanSys.Self.mTeachTable = ePuzzleTeachTable.Two;

                }
                // The locally built result goes into GMsgWar.mData. The stage's ENG cost from
                // TFileWar is subtracted from Energy on the client, and then MMapChanSys.ToGame is
                // started.
                GMsgWar.mData = aWarResult;
                GManData.mPlayer.Energy -= TFileWar.Self.mWar.FindData(TFileWar.sNowWarID).ENG;
                MGameSys.Self.StartCoroutine(MMapChanSys.Self.ToGame());
            }
            else
            {
                MMapChanSys.Self.mTeachTable = ePuzzleTeachTable.None;
                // Stage IDs of 30000 and above use the YY message, and lower IDs use the normal
                // one; ShowUI, ClearStageBtnEvent and BuyClearStageCD make the same split. The
                // flag is false here, while the VIP quick-clear paths pass true.
                if (TFileWar.sNowWarID >= 30000)
                {
                    GMsgWar.Send_IntoYYWar_Msg(TFileWar.sNowWarID, false);
                }
                else
                {
                    GMsgWar.Send_IntoNormalWar_Msg(TFileWar.sNowWarID, false);
                }
            }
        }
        else if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
        {
            // Siege mode enters by the player's NPID rather than by a stage ID.
            GMsgWar.Send_IntoSiegeWar_Msg(GManData.mPlayer.NPID, false);
        }
        // Runs on every path and clears the stage ID that ClearStageBtnEvent records for elite
        // quick clears.
        PuzzleConst.PvEAutoClearStage = 0;
    }

    public override void Show()
    {
        // Clears the main UI's mIsSTABtn and mIsTeamBuild flags; UnShow and ToGameProcess set
        // mIsSTABtn back to true.
        TMainUIManger.Self.mUI.mIsSTABtn = false;
        TMainUIManger.Self.mUI.mIsTeamBuild = false;
//出征初始
        mIsGoWar = false;
        // Filling happens in a coroutine hosted on MGameSys, so Show returns before the slots and
        // names are set.
        MGameSys.Self.StartCoroutine(ShowUI());
    }

	//把出征的武将列表显示出来
    IEnumerator SetSoldier()
    {
        // Walks every team and every slot. A slot value is a 1-based index into ItemAy, and values
        // of 0 or less mean the slot is empty. With only 25 holders, the team data must fit 5
        // teams of 5 slots.
        for (int i = 0; i < GManData.mPlayer.TeamDataAy.Length; i++)
        {
            for (int j = 0; j < GManData.mPlayer.TeamDataAy[i].DataAy.Length; j++)
            {
                //玩家的队伍有没有武将   没有放空图
                if (GManData.mPlayer.TeamDataAy[i].DataAy[j] <= 0)
                {
                    // An empty slot gets the picture for ID 0, and its level label is left
                    // untouched.
                    yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mSoldierBtnAy[(i * 5) + j], 0));
                }
                else
                {
                    //玩家有武将，从数据得出ID    Lv     EIdx

                    int aID = GManData.mPlayer.ItemAy[GManData.mPlayer.TeamDataAy[i].DataAy[j] - 1].ID;
                    // For example, slot value 3 reads ItemAy[2]. That item's EquipAy[0] is also a
                    // 1-based index, into EItemAy, with 0 meaning no equipment.
                    int aLv = GManData.mPlayer.ItemAy[GManData.mPlayer.TeamDataAy[i].DataAy[j] - 1].Lv;
                    int EIdx = GManData.mPlayer.ItemAy[GManData.mPlayer.TeamDataAy[i].DataAy[j] - 1].EquipAy[0];

                    //EIdx==0说明没有装备
                    if (EIdx == 0)
                    {
                        yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mSoldierBtnAy[(i * 5) + j], aID, true, true, 0, 0, 0, 0, GManData.mPlayer.ItemAy[GManData.mPlayer.TeamDataAy[i].DataAy[j] - 1].Mark));
                    }
                    //EIdx不为0说明有装备
                    else
                    {
                        
                        // An equipment index of 4 reads EItemAy[3].ID, which is passed to the
                        // picture call as a ushort.
                        yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mSoldierBtnAy[(i * 5) + j], aID, true, true, 0, (ushort)GManData.mPlayer.EItemAy[EIdx - 1].ID, 0, 0, GManData.mPlayer.ItemAy[GManData.mPlayer.TeamDataAy[i].DataAy[j] - 1].Mark));

                    }
                    // The level label is looked up under the picture that was just built, so this
                    // lookup must come after the SetMonterPic wait.
                    UILabel aLabel =  mSoldierBtnAy[(i * 5) + j].GetComponent<UILabel>("SoldierFrame/LV");
                    aLabel.LocalPostion(new Vector3(-8.058197f, -34.01585f, -100f));
                    aLabel.color = new Color(1f, 1f, 0f);
                    aLabel.text = "LV:" + aLv;
                    
                }
            }
        }
        // Pictures are built in every team frame, so the tab state is applied again afterwards to
        // leave only the shown team's frame active.
        SetTeamBtn(mNowShowTeamIdx);
    }

    IEnumerator ShowUI()
    {
        // Waits until every slot picture is done before setting the names and the layout.
        yield return MGameSys.DoStartCoroutine(SetSoldier());

        if (TFileWar.sNowWarID >= 30000)
        {
            // Stage names come from TFileYYWar for IDs of 30000 and above and from TFileWar
            // otherwise; both are drawn in black.
            TFileYYWarDataC aYYWarData = TFileYYWar.Self.mWar.FindData(TFileWar.sNowWarID);
            mMainWarName.text = TUITextManager.Self.GetUIText(aYYWarData.MNAID).ToHtmlColor("#000000");
            mSecondWarName.text = TUITextManager.Self.GetUIText(aYYWarData.SNAID).ToHtmlColor("#000000");
        }
        else
        {
            TFileWarDataC aWarData = TFileWar.Self.mWar.FindData(TFileWar.sNowWarID);
            mMainWarName.text = TUITextManager.Self.GetUIText(aWarData.MWNID).ToHtmlColor("#000000");
            mSecondWarName.text = TUITextManager.Self.GetUIText(aWarData.SWNID).ToHtmlColor("#000000");
        }

        // The panel is hidden while it is moved back to mOrinPos and its buttons are laid out,
        // then shown again.
        this.gameObject.SetActive(false);
        this.LocalPostion(mOrinPos);
        ButtonPosAdjustment();
        this.gameObject.SetActive(true);
        // Registers the back button to call WarConfirmToFriendHelp on this object, labelled with
        // UI text 10172.
        TMainUIManger.Self.BackBtn("WarConfirmToFriendHelp", this.gameObject, TUITextManager.Self.GetUIText(10172));
        // After a 0.7-second wait, a player who has not finished the first fight moves the
        // tutorial on to Lobby_WaitToBattleStep_7.
        yield return new WaitForSeconds(0.7f);
        if (!GMark.Is(GManData.mPlayer.GameMark, (int)eGameMark.IsFirstFight))
        {
            MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_WaitToBattleStep_7;
        }
    }

	//援助出来的武将放出来
    public IEnumerator SetFriendSoldier(TFMonsterInfoData iData)
    {
        // Always uses the helper's first equipment entry for the picture. The level label is then
        // styled the same way as the player's slots, and the helper data is kept in GManData.
        yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mFriendSoldierBtn, iData.FMonster.ID, true, true, 0, (ushort)iData.FMonster.EDataAy[0].ID, 0, 0, iData.FMonster.Mark));
        UILabel aLabel =  mFriendSoldierBtn.GetComponent<UILabel>("SoldierFrame/LV");
        aLabel.LocalPostion(new Vector3(-8.058197f, -34.01585f, -100f));
        aLabel.color = new Color(1f, 1f, 0f);
        aLabel.text = "LV:" + iData.FMonster.LV;
        GManData.mHelpFriendSoldier = iData;


        // The skill row is looked up from the monster's LK before LK is checked, but it is used
        // only when LK is nonzero; otherwise both labels show UI text 10223.
        TFileMonsterDataC aData = TFileMonster.Self.mMonster.FindData(iData.FMonster.ID);
        TFileSkillDataC aSkillData = TFileSkill.Self.mSkill.FindData(aData.LK);
        if (aData.LK != 0)
        {
            mFriendSkillName.text = TUITextManager.Self.GetUIText(aSkillData.NameID).ToHtmlColor("#FFFF66ff");
            mFSillInfo.text = TUITextManager.Self.GetUIText(aSkillData.DPTID).ToNewline(50);
        }
        else
        {
            mFriendSkillName.text = TUITextManager.Self.GetUIText(10223).ToHtmlColor("#FFFF66ff");
            mFSillInfo.text = TUITextManager.Self.GetUIText(10223);
        }
    }
	
    void ChangeTeamEvent(GameObject iObj)
    {
        // Reads the tab index from the MItem added in Init. Clicking the tab already shown does
        // nothing.
        int aNewIdx = iObj.GetComponent<MItem>().mIdx;
        
        if(aNewIdx == mNowShowTeamIdx)
        {
            return;
        }

        // SetTeamBtn receives the new index directly, so running it before the field is updated
        // gives the same result.
        SetTeamBtn(aNewIdx);
        mNowShowTeamIdx = (byte)aNewIdx;
    }

    void SetTeamBtn(int iIndex)
    {
        // Activates the chosen team frame and deactivates all the others. The chosen tab is drawn
        // at full colour with depth 5 and sprite PageBtn2; the rest are greyed to 120/255 with
        // depth -1 and sprite PageBtn.
        mTeamFrameAy[iIndex].SetActive(true);

        for (int i = 0; i < mTeamBtnAy.Length; i++)
        {
            if (i == iIndex)
            {
                mBtnGroundAy[i].color = new Color(1, 1, 1, 1f);
                mBtnGroundAy[i].depth = 5;
                mBtnGroundAy[i].spriteName = "PageBtn2";
            }
            else
            {
                mTeamFrameAy[i].SetActive(false);
                mBtnGroundAy[i].color = new Color(120f / 255f, 120f / 255f, 120f / 255f, 1f);
                mBtnGroundAy[i].depth = -1;
                mBtnGroundAy[i].spriteName = "PageBtn";
            }
        }
        // The leader skill shown is the LK of the team's first slot. If that slot is empty,
        // default(TSaveItem) and its ID are used for the monster lookup.
        TSaveItem aData = GManData.mPlayer.TeamDataAy[iIndex].DataAy[0] > 0 ? GManData.mPlayer.ItemAy[GManData.mPlayer.TeamDataAy[iIndex].DataAy[0] - 1] : default(TSaveItem);
        TFileMonsterDataC aMonsterData = TFileMonster.Self.mMonster.FindData(aData.ID);
        TFileSkillDataC aSkillData = TFileSkill.Self.mSkill.FindData(aMonsterData.LK);
        if (aMonsterData.LK != 0)
        {
            mMySkillName.text = TUITextManager.Self.GetUIText(aSkillData.NameID).ToHtmlColor("#FFFF66ff");
            mMSkillInfo.text = TUITextManager.Self.GetUIText(aSkillData.DPTID).ToNewline(50);
        }
        else
        {
            mMySkillName.text = TUITextManager.Self.GetUIText(10223).ToHtmlColor("#FFFF66ff");
            mMSkillInfo.text = TUITextManager.Self.GetUIText(10223);
        }

        // Refreshes the tab panel, when one exists, so the changed depths and sprites are redrawn.
        if (this.mBtnGroundAy[0].panel != null)
        {
            this.mBtnGroundAy[0].panel.Refresh();
        }
    }

    public override void UnShow()
    {
        // Restores the main UI flags and buttons, then commits the tab on screen. Leaving with a
        // tab other than FightTeamIDX sends a change-team message, just as OkBtnEvent does.
        TMainUIManger.Self.mUI.mIsSTABtn = true;
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
        TMainUIManger.Self.mUI.SwitchAllBtn(true);
        base.UnShow();
        if (mNowShowTeamIdx != GManData.mPlayer.FightTeamIDX)
        {
            GMsgSoliderItem.Send_ChangeTeam_Msg(mNowShowTeamIdx);
        }
    }
	
    public void ChangeTeamShowIdxData()
    {
        GManData.ChangeTeam(mNowShowTeamIdx);
    }

    public void ResetData()
    {
        // Called from Init; sets the shown tab back to the current fight team.
        mNowShowTeamIdx = GManData.mPlayer.FightTeamIDX;
    }

    /// <summary>
    /// Hides the panel through base.UnShow rather than this class's UnShow, so no change-team
    /// message is sent here. It then shows the NPCs and calls RetrunBack with ToGame.
    /// </summary>
    public void ToGameProcess()
    {
        TMainUIManger.Self.mUI.mIsSTABtn = true;
        base.UnShow();
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
        MNpcManager.Self.Visible(true);
        TMainUIManger.Self.mUI.RetrunBack(TMainUIManger.Self.mUI.gameObject, "ToGame");
    }

    public void ClearStageBtnEvent()
    {
        string message;
        // The VIP row for the stage is read before the branch, but only the non-elite branch uses
        // it.
        TFileMissonBonusTimeC vipData = TFileMBonusTime.Self.mData.FindData(TFileWar.sNowWarID);
        // 精英关卡
        if(TFileWar.Self.mWar.FindData(TFileWar.sNowWarID).WKD == 1)
        {
            // Stages with WKD 1 need player level 40 and an NFID above the stage ID. If either
            // check fails, a message is shown and the method stops.
            if(GManData.mPlayer.LV < 40){
                message = string.Format(TUITextManager.Self.GetUIText(200480), 40);
                MInfoBox.Self.ShowMessage(message, string.Empty, null);
                return;
            }
            if(GManData.mPlayer.NFID <= TFileWar.sNowWarID){
                message = TUITextManager.Self.GetUIText(200481);
                MInfoBox.Self.ShowMessage(message, string.Empty, null);
                return;
            }
            if (TFileWar.sNowWarID >= 30000)
            {
                GMsgWar.Send_IntoYYWar_Msg(TFileWar.sNowWarID, false);
            }
            else
            {
                GMsgWar.Send_IntoNormalWar_Msg(TFileWar.sNowWarID, false);
            }
            // Records the stage ID in PvEAutoClearStage; OkBtnEvent sets it back to 0.
            PuzzleConst.PvEAutoClearStage = TFileWar.sNowWarID;
        
        // VIP 关卡
        }else{
            // Same guard as in ButtonPosAdjustment. With no VIP row (MID 0) or a VipLv of 99 or
            // more, the button is hidden there and the click is ignored here.
            if(vipData.MID == 0 || vipData.VipLv >= 99)
            {
                return;
            }
            if(GManData.mPlayer.KeepData.VIP < vipData.VipLv){
                message = string.Format(TUITextManager.Self.GetUIText(200470), vipData.VipLv);
                MInfoBox.Self.ShowMessage(message, string.Empty, null);
                return;
            }
            // UseIDX is a 1-based index into BPSAy, and an entry with a Count of 0 blocks the
            // clear.
            if(GManData.mPlayer.BPSAy[vipData.UseIDX-1].Count == 0){
                message = TUITextManager.Self.GetUIText(200463);
                MInfoBox.Self.ShowMessage(message, string.Empty, null);
                return;
            }
            // vip关卡快速通过用钻石
            byte fCD = 0;
            // Computes the cooldown in whole minutes, rounded up. ClearStageSec 90 gives 1.5 plus
            // 1, stored as the byte 2; 120 gives exactly 2; 0 gives 0 and skips the dialog.
            float croatiaCD = PuzzleConst.ClearStageSec / 60.0f;
            if(PuzzleConst.ClearStageSec % 60 != 0)
                fCD = 1;
            GManData.mPlayer.VipClearStageCD = (byte)(croatiaCD + fCD);
            // Any nonzero cooldown opens a two-button box whose confirm calls BuyClearStageCD. The
            // stage is entered directly only when the cooldown is 0.
            if(GManData.mPlayer.VipClearStageCD > 0)
            {
                message = string.Format(TUITextManager.Self.GetUIText(200464), GManData.mPlayer.VipClearStageCD, GManData.mPlayer.VipClearStageCD);
                TInfoBoxData infoData = new TInfoBoxData(eBoxType.TwoBtn, TUITextManager.Self.GetUIText(10191), TUITextManager.Self.GetUIText(100002), string.Empty, message, BuyClearStageCD, null, true, true, true);
                MInfoBox.Self.ShowBox(infoData);
                return;
            }
            if (TFileWar.sNowWarID >= 30000)
            {
                GMsgWar.Send_IntoYYWar_Msg(TFileWar.sNowWarID, true);
            }
            else
            {
                GMsgWar.Send_IntoNormalWar_Msg(TFileWar.sNowWarID, true);
            }
        }
    }

    void ButtonPosAdjustment()
    {
        // Called from ShowUI each time the panel opens. It resets VipBuyClearStage and relabels
        // the quick-clear button with UI text 200479 for elite stages and 200435 otherwise.
        PuzzleConst.VipBuyClearStage = false;
        TFileMissonBonusTimeC vipData = TFileMBonusTime.Self.mData.FindData(TFileWar.sNowWarID);
        TextMesh aWordText;
        
        if(TFileWar.Self.mWar.FindData(TFileWar.sNowWarID).WKD == 1)
        {
            aWordText = GetComponent<TextMesh>("mClearStageBtn/Word");
            TDynamicTextManager.Self.AddFont(aWordText);
            aWordText.text = TUITextManager.Self.GetUIText(200479).ToHtmlColor("#FFFF99");
            mClearStageBtn.gameObject.SetActive(true);
            mOkBtn_2.gameObject.SetActive(true);
            mOkBtn.gameObject.SetActive(false);

            mClearStageBtn.LocalPostion(new Vector3(-151.1036f, -462.2668f, -25.60163f));
            mOkBtn_2.LocalPostion(new Vector3(105.348f, -462.2668f, -25.60163f));
            mOkBtn.LocalPostion(new Vector3(-26.85417f, -462.2668f, -25.60163f));
        }else{
            aWordText = GetComponent<TextMesh>("mClearStageBtn/Word");
            TDynamicTextManager.Self.AddFont(aWordText);
            aWordText.text = TUITextManager.Self.GetUIText(200435).ToHtmlColor("#FFFF99");
            // With no usable VIP row, only mOkBtn shows, at the centre position. Every branch sets
            // the same three positions and differs only in which buttons are active.
            if(vipData.MID == 0 || vipData.VipLv >= 99)
            {
                mClearStageBtn.gameObject.SetActive(false);
                mOkBtn_2.gameObject.SetActive(false);
                mOkBtn.gameObject.SetActive(true);

                mClearStageBtn.LocalPostion(new Vector3(-151.1036f, -462.2668f, -25.60163f));
                mOkBtn_2.LocalPostion(new Vector3(105.348f, -462.2668f, -25.60163f));
                mOkBtn.LocalPostion(new Vector3(-26.85417f, -462.2668f, -25.60163f));
                return;
            }
            mClearStageBtn.gameObject.SetActive(true);
            mOkBtn_2.gameObject.SetActive(true);
            mOkBtn.gameObject.SetActive(false);

            mClearStageBtn.LocalPostion(new Vector3(-151.1036f, -462.2668f, -25.60163f));
            mOkBtn_2.LocalPostion(new Vector3(105.348f, -462.2668f, -25.60163f));
            mOkBtn.LocalPostion(new Vector3(-26.85417f, -462.2668f, -25.60163f));
        }
    }

    /// <summary>
    /// buy Clearstage cd
    /// 
    /// 清除冷却时间
    /// </summary>
    void BuyClearStageCD()
    {
        // The diamond check uses VipClearStageCD as the price, so the cost is one diamond per
        // cooldown minute. Too few diamonds shows a message and stops.
        if(GManData.mPlayer.KeepData.Diamond < GManData.mPlayer.VipClearStageCD)
        {
            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200044), TUITextManager.Self.GetUIText(100009), null);
            return;
        }
        // Sends store purchase 11 and then the quick-clear entry message straight after it, in the
        // same call.
        GMsgStore.Send_StoreBuy_Msg(11);
        if (TFileWar.sNowWarID >= 30000)
        {
            GMsgWar.Send_IntoYYWar_Msg(TFileWar.sNowWarID, true);
        }
        else
        {
            GMsgWar.Send_IntoNormalWar_Msg(TFileWar.sNowWarID, true);
        }
    }
}
