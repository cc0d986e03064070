/*
 * Lists up to 30 helper entries the player can pick before a battle: strangers, NPC fill-ins and
 * friends, or YY battlefield helpers, or a single fixed entry while the new-user guide is
 * unfinished. Init builds the 30 row objects once, by setting up row 0 and cloning it. Show runs
 * ShowProcess, which fills the static sShowData from one source and then lets SetContent draw row
 * i from entry i. A row click reaches ItemEvent, which stores sFriendSelectedIdx and opens the
 * soldier-info panel; that panel's choose button calls FriendHelpToWarConfirm. Init must run
 * before Show, because sShowData and every row array are created there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MFriendHelpUI : MBaseUI
{
    /// <summary>
    /// Sizes every row array. SetContent uses the entry index as the row index, so sShowData must
    /// not hold more than 30 entries. On the normal path, 3 stranger/NPC entries plus at most 27
    /// friends gives exactly 30.
    /// </summary>
    private const int cItemMaxNum = 30;
    /// <summary>
    /// Index into sShowData of the last clicked row. FriendHelpToWarConfirm reads it later, so
    /// sShowData must not change between the click and the confirm.
    /// </summary>
    public static int sFriendSelectedIdx;
    /// <summary>
    /// Shared with other screens; MAddFriendUI takes its selected entry from here. Entries with
    /// monster ID 0 keep their index but get no visible row.
    /// </summary>
    public static List<TFMonsterInfoData> sShowData;
    /// <summary>
    /// Player level when rank players were last requested; ResetBtnEvent compares it with the
    /// current level to decide whether to request them again.
    /// </summary>
    public static int sNowLv;
    /// <summary>
    /// Level given to every NPC filler monster.
    /// </summary>
    byte mNpcLv = 1;
    /// <summary>
    /// SetNpcData picks uniformly from these monster IDs, and repeats are possible.
    /// </summary>
    int[] mNpcIDAy = new int[] { 2, 6, 10, 21, 25, 29, 41, 42, 43, 44, 45, 46, 51, 52, 55, 56, 59, 60 };
    ushort[] mSolierIDAy = new ushort[] { 1, 2, 3, 4, 5 };
    ushort[] mWeaponIDAy = new ushort[] { 1, 2, 3, 4, 5 };
    /// <summary>
    /// Indexed by the element value EME of a monster. Slot 0 is empty, so element 0 shows no mark.
    /// </summary>
    string[] mMarkPicStr = new string[] { string.Empty, "MarkGreen", "MarkFire", "MarkWater", "MarkDark", "MarkLight" };
    /// <summary>
    /// 選過的好友
    /// </summary>
    List<TFMonsterInfoData> mFriendData;

    UIPanel mPanel;
    UIDraggablePanel mDragFrame;
    UIGrid mGridControl;
    /// <summary>
    /// Row components; mIdx of each equals its array index, and ItemEvent uses it to find the
    /// entry.
    /// </summary>
    MItem[] mItemAy;
    /// <summary>
    /// 選項下的版型(類比Frame)
    /// </summary>
    UIDragPanelContents[] mDragItemAy;
    GameObject mSoldierFrame;
    /// <summary>
    /// Per-row container that the soldier picture is built into.
    /// </summary>
    GameObject[] mSolderFrameAy;
    UISprite[] mMarkPicAy;
    TextMesh[] mPlayerNameAy, mPlayerTitleAy, mRankAy, mPointAy, mPointWordAy, mRankWordAy;
    UISprite[] mBarAy;

    //yy戰場使用
    bool mIsYY = false;
    /// <summary>
    /// Money price of each basic YY helper, which are rows 0 to 3.
    /// </summary>
    int mYYNeedMoney;
    /// <summary>
    /// Set by SetYYHelp; SetYYWarDataFinish turns each slot into one entry.
    /// </summary>
    TYYWarHelpDataC[] mYYHelpAy;
    /// <summary>
    /// Upper drag-frame y beyond which Update stops culling rows, set in SetContent as 173 + 130 *
    /// (entries - 5). Thirty entries give 3423. Three entries give -87, which is below the 167.507
    /// rest position, so Update returns early every frame.
    /// </summary>
    float mRangeLimit;

    //重整按鈕
    UIButtonMessage mResetBtn;
    /// <summary>
    /// Set by ResetBtnEvent and cleared only at the end of SetPVEDataFinish; while true, further
    /// reset presses are ignored.
    /// </summary>
    bool mRebuilding;
    /// <summary>
    /// Rolling cursor into the stranger list, so each refresh starts where the last one stopped.
    /// </summary>
    int mRandenIdx;
    /// <summary>
    /// Set when the stranger cursor wraps; it makes the next ResetBtnEvent request fresh rank
    /// players.
    /// </summary>
    bool mResetFlag;

    /// <summary>
    /// Culls rows while the list is scrolled: a row stays active only while its world y lies in the
    /// visible band and SetContent enabled it.
    /// </summary>
    void Update()
    {
        if (mItemAy == null)
            return;

        // Culling runs only while the drag frame sits between its rest y, which SetContent resets
        // to, and mRangeLimit.
        if (mDragFrame.transform.localPosition.y < 167.507f)
        {
            return;
        }
        if (mDragFrame.transform.localPosition.y > mRangeLimit)
        {
            return;
        }
        for (int s_i = 0; s_i < cItemMaxNum; s_i++)
        {
            // Rows that SetContent left disabled stay hidden even inside the band.
            if (mItemAy[s_i].transform.position.y > 0.6189875f || mItemAy[s_i].transform.position.y < -0.869942f || !mItemAy[s_i].enabled)
            {
                mItemAy[s_i].gameObject.SetActive(false);
            }
            else
            {
                mItemAy[s_i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Prepares row 0 from "Frame/Frame", clones 29 more rows from it, and caches each row's
    /// labels, sprites and soldier container. Row data is filled later by SetContent.
    /// </summary>
    public void Init()
    {
        mIsYY = false;
        mPointWordAy = new TextMesh[cItemMaxNum];
        // The two word labels of row 0 get their text here; clone labels are set per row in
        // SetContent.
        mPointWordAy[0] = Extension.GetComponent<TextMesh>(this, "Frame/Frame/Word_Point");
        TDynamicTextManager.Self.AddFont(mPointWordAy[0]);
        mPointWordAy[0].text = (TUITextManager.Self.GetUIText(200138) + ":")
            .ToHtmlColor("#66ff00");
        mRankWordAy = new TextMesh[cItemMaxNum];
        mRankWordAy[0] = Extension.GetComponent<TextMesh>(this, "Frame/Frame/Word_Rank");
        TDynamicTextManager.Self.AddFont(mRankWordAy[0]);
        mRankWordAy[0].text = (TUITextManager.Self.GetUIText(200139) + ":")
            .ToHtmlColor("#66ffFF");

        mFriendData = new List<TFMonsterInfoData>();
        sShowData = new List<TFMonsterInfoData>();

        // Quality level 0 gets alpha clipping; every other level gets soft clipping.
        if (QualitySettings.GetQualityLevel() == 0)
        {
            Extension.GetComponent<UIPanel>(this, "Frame").clipping = UIDrawCall.Clipping.AlphaClip;
        }
        else
        {
            Extension.GetComponent<UIPanel>(this, "Frame").clipping = UIDrawCall.Clipping.SoftClip;
        }
        mPanel = Extension.GetComponent<UIPanel>(this, "Frame");
        mDragFrame = Extension.GetComponent<UIDraggablePanel>(this, "Frame");
        mGridControl = Extension.GetComponent<UIGrid>(this, "Frame");
        // Clicks on the row send the row object to ItemEvent on this object.
        mResetBtn = this.AddComponent<UIButtonMessage>("Frame/Frame");
        mResetBtn.trigger = UIButtonMessage.Trigger.OnClick;
        mResetBtn.target = gameObject;
        mResetBtn.functionName = "ItemEvent";
        // The 650 x 130 collider matches the 650 clip width set in SetContent and the 130 row
        // pitch.
        mResetBtn.GetComponent<BoxCollider>().size = new Vector3(650, 130, 1f);

        mPlayerTitleAy = new TextMesh[cItemMaxNum];
        mPlayerNameAy = new TextMesh[cItemMaxNum];
        mMarkPicAy = new UISprite[cItemMaxNum];
        mSolderFrameAy = new GameObject[cItemMaxNum];
        mRankAy = new TextMesh[cItemMaxNum];
        mPointAy = new TextMesh[cItemMaxNum];
        mItemAy = new MItem[cItemMaxNum];
        mDragItemAy = new UIDragPanelContents[cItemMaxNum];
        mBarAy = new UISprite[cItemMaxNum];

        mItemAy[0] = this.AddComponent<MItem>("Frame/Frame");
        mDragItemAy[0] = mItemAy[0].GetComponent<UIDragPanelContents>();
        mItemAy[0].mIdx = 0;
        // The soldier container for row 0 is created here; clones look it up by the name
        // "Soldier".
        mSolderFrameAy[0] = new GameObject("Soldier");
        mItemAy[0].AddChild(mSolderFrameAy[0]);
        mSolderFrameAy[0].LocalScale(new Vector3(0.9f, 0.9f, 1.0f));
        mSolderFrameAy[0].LocalPostion(new Vector3(-230.3765f, -8.37106f, 0f));
        mMarkPicAy[0] = Extension.GetComponent<UISprite>(mItemAy[0], "Mark");
        mBarAy[0] = Extension.GetComponent<UISprite>(mItemAy[0], "WoodFrame");
        mPlayerTitleAy[0] = Extension.GetComponent<TextMesh>(mItemAy[0], "Word_PlayerTitle");
        mPlayerTitleAy[0].characterSize = 8;
        mPlayerTitleAy[0].fontSize = 30;
        mPlayerNameAy[0] = Extension.GetComponent<TextMesh>(mItemAy[0], "Word_PlayerName");
        mPlayerNameAy[0].characterSize = 8;
        mPlayerNameAy[0].fontSize = 30;
        TDynamicTextManager.Self.AddFont(mPlayerTitleAy[0]);
        TDynamicTextManager.Self.AddFont(mPlayerNameAy[0]);
        mRankAy[0] = Extension.GetComponent<TextMesh>(mItemAy[0], "Word_Rank_Num");
        mPointAy[0] = Extension.GetComponent<TextMesh>(mItemAy[0], "Word_Point_Num");
        TDynamicTextManager.Self.AddFont(mRankAy[0]);
        TDynamicTextManager.Self.AddFont(mPointAy[0]);
        // Starts at 1 because row 0 is the template. Clones are named with the template name plus
        // their index.
        for (int s_i = 1; s_i < cItemMaxNum; s_i++)
        {
            GameObject o_clone = GBuild.BuildGameObject(mItemAy[0].gameObject);
            mItemAy[s_i] = o_clone.GetComponent<MItem>();
            mItemAy[s_i].gameObject.name = mItemAy[0].name + s_i;
            mItemAy[s_i].mIdx = s_i;
            mDragItemAy[s_i] = mItemAy[s_i].GetComponent<UIDragPanelContents>();
            // Clones are parented to the drag frame at the origin; SetContent gives each its final
            // position.
            mDragFrame.AddChild(mItemAy[s_i].gameObject);
            mItemAy[s_i].LocalScale(Vector3.one);
            mItemAy[s_i].LocalPostion(Vector3.zero);
            mSolderFrameAy[s_i] = mItemAy[s_i].FindChild("Soldier").gameObject;
            mMarkPicAy[s_i] = Extension.GetComponent<UISprite>(mItemAy[s_i], "Mark");
            mPlayerTitleAy[s_i] = Extension.GetComponent<TextMesh>(mItemAy[s_i], "Word_PlayerTitle");
            mPlayerTitleAy[s_i].characterSize = 8;
            mPlayerTitleAy[s_i].fontSize = 30;
            mPlayerNameAy[s_i] = Extension.GetComponent<TextMesh>(mItemAy[s_i], "Word_PlayerName");
            mPlayerNameAy[s_i].characterSize = 8;
            mPlayerNameAy[s_i].fontSize = 30;
            TDynamicTextManager.Self.AddFont(mPlayerTitleAy[s_i]);
            TDynamicTextManager.Self.AddFont(mPlayerNameAy[s_i]);
            mRankAy[s_i] = Extension.GetComponent<TextMesh>(mItemAy[s_i], "Word_Rank_Num");
            mPointAy[s_i] = Extension.GetComponent<TextMesh>(mItemAy[s_i], "Word_Point_Num");
            mPointWordAy[s_i] = Extension.GetComponent<TextMesh>(mItemAy[s_i], "Word_Point");
            mRankWordAy[s_i] = Extension.GetComponent<TextMesh>(mItemAy[s_i], "Word_Rank");
            mBarAy[s_i] = Extension.GetComponent<UISprite>(mItemAy[s_i], "WoodFrame");
        }
        // The object is switched on only long enough for the grid to reposition, then left hidden
        // until Show.
        gameObject.SetActive(true);
        mGridControl.Reposition();
        gameObject.SetActive(false);
    }

    public void Free()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// 二次戰場->好友
    /// </summary>
    public void SecondWarToFriendHelp()
    {
        TMainUIManger.Self.mUI.mNowUI = this;
        Show();
    }

    /// <summary>
    /// Switches to YY mode; call it before Show so ShowProcess takes the YY branch. iMoney becomes
    /// the price of rows 0 to 3.
    /// </summary>
    public void SetYYHelp(TYYWarHelpDataC[] iHelpAy, int iMoney)
    {
        mYYHelpAy = iHelpAy;

        mIsYY = true;
        mYYNeedMoney = iMoney;
    }

    /// <summary>
    /// Returns to the normal helper source on the next Show.
    /// </summary>
    public void SetFriendHelp()
    {
        mIsYY = false;
    }

    /// <summary>
    /// 好友->二次戰場
    /// </summary>
    public void FriendHelpToSecondWar()
    {
        // An open soldier-info panel is closed, together with the black frame ItemEvent put behind
        // it, before leaving.
        if (TSoldierInfoManager.Self.mUI.gameObject.activeSelf)
        {
            TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
            TSoldierInfoManager.Self.mUI.UnShow();
        }
        TSecondWarManager.Self.mUI.gameObject.SetActive(true);
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TSecondWarManager.Self.mUI.gameObject, "FreindHelpToSecondWar");
    }

    /// <summary>
    /// 好友->大廳
    /// </summary>
    public void FriendHelpToLobby()
    {
        if (TSoldierInfoManager.Self.mUI.gameObject.activeSelf)
        {
            TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
            TSoldierInfoManager.Self.mUI.UnShow();
        }
        TMainUIManger.Self.mUI.ToLobby();
    }

    /// <summary>
    /// Handles a row click: in YY mode it checks the row's cost first, then records the selection
    /// and opens the soldier-info panel.
    /// </summary>
    void ItemEvent(GameObject iObj)
    {

        //新手引導完成建立角色
        if (!GMark.Is(GManData.mPlayer.GameMark, (uint)MarkType.NewUserGuide))
        {
            MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_WaitToBattleStep_3;
        }

        MItem s_Item = iObj.GetComponent<MItem>();
        if (mIsYY)
        {
            // Rows 0 to 3 are basic helpers paid in money; higher rows are elite helpers paid in
            // diamonds. Nothing opens if the player cannot pay.
            if (s_Item.mIdx < 4)
            {
                if (GManData.mPlayer.Money < mYYNeedMoney)
                {
                    Debug.Log("金錢不足");
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200116), string.Empty, null);
                    return;
                }
            }
            else
            {
                long s_DiamondCost = GManData.BuyYYHelpNeedDimond();
                // A cost of zero or less means the elite use limit is reached, so nothing opens.
                if (s_DiamondCost <= 0)
                {
                    Debug.Log("精英援軍使用次數達上限");
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200188), string.Empty, null);
                    return;
                }
                if (GManData.mPlayer.KeepData.Diamond < s_DiamondCost)
                {
                    Debug.Log("寶石不足使用精英援軍");
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200189), string.Empty, null);
                    return;
                }
            }
        }

        // The black frame sits behind the detail panel; the navigation methods switch it off
        // again.
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(true);
        sFriendSelectedIdx = s_Item.mIdx;
        MGameSys.Self.StartCoroutine(TSoldierInfoManager.Self.mUI.SetSoldierInfo(sShowData[s_Item.mIdx].FMonster, sShowData[s_Item.mIdx].Friend.Name,
            MSoldierInfoUI.SoldierInfoMode.ThreeButton));
        TSoldierInfoManager.Self.mUI.Show();
        // The detail panel's choose button calls FriendHelpToWarConfirm on this object.
        TSoldierInfoManager.Self.mUI.SetChooseBtnEvent(gameObject, "FriendHelpToWarConfirm");

        // Once the guide is complete, the chosen entry is also passed to MAddFriendUI.
        if (GMark.Is(GManData.mPlayer.GameMark, (uint)MarkType.NewUserGuide))
        {
            MAddFriendUI.sMonsterData = MFriendHelpUI.sShowData[MFriendHelpUI.sFriendSelectedIdx];
        }
    }

    /// <summary>
    /// 好友->英雄列表
    /// </summary>
    public void FriendHelpToSoldierInfoList()
    {
        TSoldierInfoListManager.Self.mUI.gameObject.SetActive(true);
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TSoldierInfoListManager.Self.mUI.gameObject, "FriendHelpToSoldierInfoList");
    }

    /// <summary>
    /// 英雄列表->好友
    /// </summary>
    public void SoldierInfoListToFriendHelp()
    {
        TMainUIManger.Self.BackBtn("FriendHelpToSecondWar", gameObject, TUITextManager.Self.GetUIText(10170)
        , "ResetBtnEvent", gameObject, TUITextManager.Self.GetUIText(10222));
        base.Show();
    }

    /// <summary>
    /// 好友->戰鬥確認
    /// </summary>
    public void FriendHelpToWarConfirm()
    {

        //新手引導完成建立角色
        if (!GMark.Is(GManData.mPlayer.GameMark, (uint)MarkType.NewUserGuide))
        {
            MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_WaitToBattleStep_3;
        }

        TWarConfirmManager.Self.mUI.gameObject.SetActive(true);
        if (TSoldierInfoManager.Self.mUI.gameObject.activeSelf)
            TSoldierInfoManager.Self.mUI.UnShow();
        UnShow();
        // Hands the entry at sFriendSelectedIdx, chosen in ItemEvent, to the war-confirm screen.
        MGameSys.Self.StartCoroutine(TWarConfirmManager.Self.mUI.SetFriendSoldier(sShowData[sFriendSelectedIdx]));
        TMainUIManger.Self.mUI.RetrunBack(TWarConfirmManager.Self.mUI.gameObject, "FriendHelpToWarConfirm");
    }

    /// <summary>
    /// The base Show runs only at the end of ShowProcess, after the rows are drawn.
    /// </summary>
    public override void Show()
    {
        MGameSys.DoStartCoroutine(ShowProcess());
    }

    /// <summary>
    /// 抽取及填入資料
    /// </summary>
    /// <returns></returns>
    IEnumerator SetContent()
    {
        // The connect overlay stays open until all rows are drawn, and is closed further down.
        TConnectManager.Self.Open(true);

        // Every row is hidden and disabled first, so rows from an earlier, longer list do not
        // remain.
        for (int s_i = 0; s_i < mItemAy.Length; s_i++)
        {
            mItemAy[s_i].gameObject.SetActive(false);
            mItemAy[s_i].enabled = false;
        }

        int s_Len = sShowData.Count;
        int s_Count = 0;
        mRangeLimit = 173 + 130 * (s_Len - 5);
        for (int s_i = 0; s_i < s_Len; s_i++)
        {
            //要填入的顯示項目
            if (sShowData[s_i].FMonster.ID == 0)
                continue;

            TFileMonsterDataC s_Data = TFileMonster.Self.mMonster.FindData(sShowData[s_i].FMonster.ID);
            yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mSolderFrameAy[s_i], s_Data.ID
                , true, true, sShowData[s_i].FMonster.LV, sShowData[s_i].FMonster.EDataAy[0].ID,
                sShowData[s_i].FMonster.FWP, sShowData[s_i].FMonster.EMK, sShowData[s_i].FMonster.Mark));
            UIPanel s_SoldierPanel = Extension.GetComponent<UIPanel>(mSolderFrameAy[s_i], "SoldierFrame");
            // Removing the picture's own panel leaves its widgets to this list's clipped panel.
            Destroy(s_SoldierPanel);

            // EME is used directly as an index; only values 0 to 5 exist in mMarkPicStr.
            mMarkPicAy[s_i].spriteName = mMarkPicStr[(int)s_Data.EME];
            string s_TitleStr = string.Empty;
            mPointWordAy[s_i].gameObject.SetActive(true);
            mPointAy[s_i].gameObject.SetActive(true);
            mBarAy[s_i].spriteName = "BigBtn";
            if (!mIsYY)
            {
                // The first three entries come from strangers or NPC padding and give a fixed 5
                // points. Later entries are friends, whose points depend on hours since that
                // friend's LastUT: 0.5 h gives 0, 15 h gives 15, 25 h gives 20.
                if (s_i < 3)
                {
                    s_TitleStr = TUITextManager.Self.GetUIText(200020);
                    mPointAy[s_i].text = "5".ToHtmlColor("#66ff00");
                }
                else
                {
                    s_TitleStr = TUITextManager.Self.GetUIText(200021);
                    for (int s_j = 0; s_j < GManData.mPlayer.FriendAy.Length; s_j++)
                    {
                        if (GManData.mPlayer.FriendAy[s_j].ManID == sShowData[s_i].Friend.ManID)
                        {
                            System.TimeSpan s_Time = GManData.mSeverTime.DotNETDateTime - GManData.mPlayer.FriendAy[s_j].LastUT.DotNETDateTime;
                            if (s_Time.TotalHours >= 1 && s_Time.TotalHours < 11)
                            {
                                mPointAy[s_i].text = "10".ToHtmlColor("#66ff00");
                            }
                            else if (s_Time.TotalHours >= 11 && s_Time.TotalHours < 21)
                            {
                                mPointAy[s_i].text = "15".ToHtmlColor("#66ff00");
                            }
                            else if (s_Time.TotalHours >= 21)
                            {
                                mPointAy[s_i].text = "20".ToHtmlColor("#66ff00");
                            }
                            else
                            {
                                mPointAy[s_i].text = "0".ToHtmlColor("#66ff00");
                            }
                            break;
                        }
                    }
                }
                // Rows are reused, so the normal layout re-places the rank labels that the YY
                // branch may have moved.
                mRankAy[s_i].gameObject.LocalPostion(new Vector3(236.0462f, 16.57319f, 7.522978f));
                mRankWordAy[s_i].gameObject.LocalPostion(new Vector3(150.6254f, 28.9886f, 7.522978f));

                mRankWordAy[s_i].text = (TUITextManager.Self.GetUIText(200139) + ":")
                                .ToHtmlColor("#66ffFF");
                mPointWordAy[s_i].text = (TUITextManager.Self.GetUIText(200138) + ":")
                    .ToHtmlColor("#66ff00");
                mPlayerTitleAy[s_i].text = s_TitleStr.ToHtmlColor("#ffffffff");
                mRankAy[s_i].text = sShowData[s_i].Friend.LV.ToString().ToHtmlColor("#66ffFF");
                mRankWordAy[s_i].gameObject.SetActive(true);
                mRankAy[s_i].gameObject.SetActive(true);
            }
            else
            {
                // YY rows hide the rank pair by default; only elite rows that still have purchases
                // left show it again, as a use counter.
                mRankWordAy[s_i].gameObject.SetActive(false);
                mRankAy[s_i].gameObject.SetActive(false);
                mRankWordAy[s_i].text = (TUITextManager.Self.GetUIText(200183) + ":")
                    .ToHtmlColor("#66ffFF");
                // The 4-row split matches the money/diamond split in ItemEvent.
                if (s_i < 4)
                {
                    s_TitleStr = TUITextManager.Self.GetUIText(200180);
                    mPlayerTitleAy[s_i].text = s_TitleStr.ToHtmlColor("#ffffffff");
                    mPointWordAy[s_i].text = (TUITextManager.Self.GetUIText(200182) + ":")
                        .ToHtmlColor("#66ff00");
                    mPointAy[s_i].text = Extension.GetMoneyStr(mYYNeedMoney).ToHtmlColor("#66ff00");
                }
                else
                {
                    mBarAy[s_i].spriteName = "BigBtn2";
                    s_TitleStr = TUITextManager.Self.GetUIText(200181);
                    mPlayerTitleAy[s_i].text = s_TitleStr.ToHtmlColor("#ff0000");
                    int s_DiamondCost = GManData.BuyYYHelpNeedDimond();
                    // With purchases left, the row shows the diamond price and the counter from
                    // GetHelpNum; otherwise it shows only a word label.
                    if (s_DiamondCost > 0)
                    {
                        mPointWordAy[s_i].text = (TUITextManager.Self.GetUIText(200183) + ":")
                            .ToHtmlColor("#66ff00");
                        mPointAy[s_i].text = Extension.GetMoneyStr(s_DiamondCost).ToHtmlColor("#66ff00");
                        mRankWordAy[s_i].gameObject.SetActive(true);
                        mRankWordAy[s_i].gameObject.LocalPostion(new Vector3(-26.48257f, -13.54459f, 7.522978f));
                        mRankWordAy[s_i].text = (TUITextManager.Self.GetUIText(200355) + ":")
                            .ToHtmlColor("#66ffFF");
                        mRankAy[s_i].gameObject.SetActive(true);
                        mRankAy[s_i].gameObject.LocalPostion(new Vector3(74.9101f, -26.4f, 7.522978f));
                        mRankAy[s_i].text = GetHelpNum().ToHtmlColor("#66ffFF");
                    }
                    else
                    {
                        mPointWordAy[s_i].text = TUITextManager.Self.GetUIText(200184)
                            .ToHtmlColor("#66ff00");
                        mPointAy[s_i].gameObject.SetActive(false);
                    }
                }
            }
            string s_Name = sShowData[s_i].Friend.Name;
            mPlayerNameAy[s_i].text = s_Name.ToHtmlColor("#ffffffff");
            mItemAy[s_i].gameObject.SetActive(true);
            mItemAy[s_i].enabled = true;
            // Rows are stacked by s_Count at a 130 pitch. If entry 1 is empty, entry 2 sits at y
            // -130.
            mItemAy[s_i].LocalPostion(new Vector3(0, (0 - 130 * s_Count), 0));
            s_Count++;

        }

        //draggablePanel 跳回原點
        mDragFrame.LocalPostion(new Vector3(mDragFrame.transform.localPosition.x, 167.507f, mDragFrame.transform.localPosition.z));
        mPanel.clipRange = new Vector4(0, -220, 650, 590);
        // Dragging is enabled only with at least 5 entries, empty ones included.
        if (s_Len >= 5)
        {
            mDragFrame.enabled = true;
        }
        else
        {
            mDragFrame.enabled = false;
        }
        TConnectManager.Self.Close();

        //新手引導完成建立角色
        if (!GMark.Is(GManData.mPlayer.GameMark, (uint)MarkType.NewUserGuide))
        {
            // While the guide is unfinished, WarStepTmp picks which waiting step comes next.
            if (MNewUserGuide.Self.WarStepTmp == 0)
            {
                MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_WaitToBattleStep_5_1;
            }
            else
            {
                MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_WaitToBattleStep_5_2;
            }
        }
    }

    /// <summary>
    /// Appends iCount NPC entries. Each gets the 200019 text as its name and a random monster from
    /// mNpcIDAy at level mNpcLv.
    /// </summary>
    void SetNpcData(int iCount)
    {
        for (int s_i = 0; s_i < iCount; s_i++)
        {
            TFMonsterInfoData s_Data = new TFMonsterInfoData(true);
            s_Data.Friend = new TFightFriendData(0, TUITextManager.Self.GetUIText(200019), 1);
            int s_MonsID = UnityEngine.Random.Range(0, mNpcIDAy.Length);
            s_Data.FMonster = new TFMonsterData(mNpcIDAy[s_MonsID], mNpcLv, 0, 0, 0, 0);
            sShowData.Add(s_Data);
        }
    }

    /// <summary>
    /// Appends friends after the first three entries. With 27 or fewer, it takes all of them in
    /// order. With more, it draws 27 distinct ones at random by removing each pick from a working
    /// copy.
    /// </summary>
    void SetFriendData()
    {
        int s_Len = 0;
        if (27 >= GManData.mFriendData.Count)
        {
            s_Len = GManData.mFriendData.Count;
            for (int s_i = 0; s_i < s_Len; s_i++)
            {
                sShowData.Add(GManData.mFriendData[s_i]);
            }
            return;
        }
        else
        {
            s_Len = 27;
            List<TFMonsterInfoData> s_List = new List<TFMonsterInfoData>();
            TFMonsterInfoData[] s_Ary = GManData.mFriendData.ToArray();
            for (int s_i = 0; s_i < s_Ary.Length; s_i++)
            {
                s_List.Add(s_Ary[s_i]);
            }
            for (int s_i = 0; s_i < s_Len; s_i++)
            {
                int s_SelectIdx = UnityEngine.Random.Range(0, s_List.Count);
                sShowData.Add(s_List[s_SelectIdx]);
                s_List.RemoveAt(s_SelectIdx);
            }
        }
    }

    /// <summary>
    /// Guide-only source: one fixed entry with monster 63 at level 1. It also fills three equipment
    /// slots, since SetContent reads EDataAy[0].ID.
    /// </summary>
    public IEnumerator SetPVEDataForNewbie()
    {
        sShowData.Clear();
        TFMonsterInfoData s_Data = new TFMonsterInfoData();
        s_Data.Friend.LV = 1;
        s_Data.Friend.Name = TUITextManager.Self.GetUIText(23033);
        s_Data.FMonster.ID = 63;
        s_Data.FMonster.LV = 1;
        s_Data.FMonster.FWP = 0;
        s_Data.FMonster.EMK = 0;
        s_Data.FMonster.Mark = 0;

        TFMonsterEquipData s_EquipDAta = new TFMonsterEquipData();
        s_EquipDAta.ID = 0;
        s_EquipDAta.SLv = 0;
        s_EquipDAta.AddLv = 0;
        s_EquipDAta.Mark = 0;

        s_Data.FMonster.EDataAy = new TFMonsterEquipData[3];
        s_Data.FMonster.EDataAy[0] = s_EquipDAta;
        s_Data.FMonster.EDataAy[1] = s_EquipDAta;
        s_Data.FMonster.EDataAy[2] = s_EquipDAta;

        sShowData.Add(s_Data);

        yield return MGameSys.Self.StartCoroutine(SetContent());
    }

    /// <summary>
    /// Makes one entry per YY helper slot, with ManID set to the slot index. Slots with MID 0 are
    /// kept as empty entries, so each entry index stays equal to its slot index and the row-4 price
    /// split holds.
    /// </summary>
    public IEnumerator SetYYWarDataFinish()
    {
        sShowData.Clear();
        for (int s_i = 0; s_i < mYYHelpAy.Length; s_i++)
        {
            TFMonsterInfoData s_Data = new TFMonsterInfoData(true);
            if (mYYHelpAy[s_i].MID == 0)
            {
                s_Data.Friend.ManID = (uint)s_i;
                s_Data.FMonster.ID = mYYHelpAy[s_i].MID;
                sShowData.Add(s_Data);
            }
            else
            {
                TFileMonsterDataC s_MData = TFileMonster.Self.mMonster.FindData(mYYHelpAy[s_i].MID);
                s_Data.Friend.ManID = (uint)s_i;
                s_Data.Friend.Name = TUITextManager.Self.GetUIText(s_MData.NameID);
                s_Data.Friend.LV = 1;
                s_Data.FMonster.EDataAy = new TFMonsterEquipData[3];
                s_Data.FMonster.ID = mYYHelpAy[s_i].MID;
                s_Data.FMonster.LV = mYYHelpAy[s_i].MLV;
                sShowData.Add(s_Data);
            }
        }

        yield return MGameSys.Self.StartCoroutine(SetContent());
    }


    /// <summary>
    /// 第2戰場協力來源抽取
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetPVEDataFinish()
    {
        sShowData.Clear();
        if (GManData.mStrangerData.Count <= 3)
        {
            for (int s_i = 0; s_i < GManData.mStrangerData.Count; s_i++)
            {
                sShowData.Add(GManData.mStrangerData[s_i]);
            }
        }
        else
        {
            List<TFMonsterInfoData> s_mData = new List<TFMonsterInfoData>();
            TFMonsterInfoData[] s_mDataAy = GManData.mStrangerData.ToArray();
            for (int s_i = 0; s_i < s_mDataAy.Length; s_i++)
            {
                s_mData.Add(s_mDataAy[s_i]);
            }
            // Runs three iterations over a copy of the strangers, starting at the mRandenIdx
            // cursor. An entry with ManID 0 uses up an iteration without being shown. Taken
            // strangers are removed from the copy.
            for (int s_i = 0; s_i < 3; s_i++)
            {
                // When the cursor reaches the end of the copy it goes back to 0 and sets
                // mResetFlag, so the next reset requests fresh rank players.
                if (s_mData.Count <= mRandenIdx)
                {
                    mRandenIdx = 0;
                    mResetFlag = true;
                }
                if (s_mData[mRandenIdx].Friend.ManID == 0)
                {
                    mRandenIdx++;
                    continue;
                }
                sShowData.Add(s_mData[mRandenIdx]);
                s_mData.RemoveAt(mRandenIdx);
                mRandenIdx++;
            }
        }


        // Padding to exactly three keeps friends starting at entry 3, which SetContent's s_i < 3
        // rule relies on.
        if (sShowData.Count < 3)
        {
            SetNpcData(3 - sShowData.Count);
        }
        SetFriendData();
        yield return MGameSys.Self.StartCoroutine(SetContent());
        // Ends the pending rebuild, so the reset button works again.
        mRebuilding = false;
    }

    /// <summary>
    /// Chooses the source: the guide entry while the guide mark is unset, YY helpers in YY mode,
    /// otherwise strangers and friends. YY mode gets no reset button. The screen is shown only
    /// after the rows are filled.
    /// </summary>
    IEnumerator ShowProcess()
    {
        //新手引導完成建立角色
        if (!GMark.Is(GManData.mPlayer.GameMark, (uint)MarkType.NewUserGuide)) //新手引導
        {
            yield return MGameSys.DoStartCoroutine(SetPVEDataForNewbie());
            TMainUIManger.Self.BackBtn("FriendHelpToSecondWar", gameObject, TUITextManager.Self.GetUIText(10170)
            , "ResetBtnEvent", gameObject, TUITextManager.Self.GetUIText(10222));
        }
        else if (mIsYY)
        {
            yield return MGameSys.DoStartCoroutine(SetYYWarDataFinish());
            TMainUIManger.Self.BackBtn("FriendHelpToSecondWar", gameObject, TUITextManager.Self.GetUIText(10170));
        }
        else
        {
            yield return MGameSys.DoStartCoroutine(SetPVEDataFinish());
            TMainUIManger.Self.BackBtn("FriendHelpToSecondWar", gameObject, TUITextManager.Self.GetUIText(10170)
            , "ResetBtnEvent", gameObject, TUITextManager.Self.GetUIText(10222));
        }

        base.Show();
    }

    /// <summary>
    /// Reset handler. Requests stranger data only when the player's level changed or the stranger
    /// cursor wrapped, always requests message 20, and then requests 5 or 03. A press made while a
    /// rebuild is pending is ignored.
    /// </summary>
    void ResetBtnEvent()
    {
        if (mRebuilding)
            return;
        if (sNowLv != GManData.mPlayer.LV || mResetFlag)
        {
            mResetFlag = false;
            sNowLv = GManData.mPlayer.LV;
            GMsgFriend.Send_GetRankPlayers_Msg(50);//相同等級協力來源
        }

        GMsgCommon.Send_GetPlayerData_Msg(20);//精英援軍數
        // When the local friend list holds fewer than NowFNum entries, only request 5 is sent in
        // this press.
        if (GManData.mPlayer.NowFNum > 0 && GManData.mFriendData.Count < GManData.mPlayer.NowFNum)
        {
            GMsgCommon.Send_GetPlayerData_Msg(5);
            mRebuilding = true;
            return;
        }

        mRebuilding = true;
        GMsgCommon.Send_GetPlayerData_Msg(03);//好友援軍

    }

    /// <summary>
    /// Builds the counter text from YHSPNum and a limit chosen by VIP level. VIP 3 with YHSPNum 2
    /// gives "2/5", and VIP 8 or higher gives a limit of 30. A VIP value below 0 returns an empty
    /// string.
    /// </summary>
    string GetHelpNum()
    {
        if (GManData.mPlayer.KeepData.VIP == 0)
        {
            return GManData.mPlayer.YHSPNum.ToString() + "/1";
        }
        else if (GManData.mPlayer.KeepData.VIP == 1)
        {
            return GManData.mPlayer.YHSPNum.ToString() + "/2";
        }
        else if (GManData.mPlayer.KeepData.VIP == 2)
        {
            return GManData.mPlayer.YHSPNum.ToString() + "/3";
        }
        else if (GManData.mPlayer.KeepData.VIP == 3)
        {
            return GManData.mPlayer.YHSPNum.ToString() + "/5";
        }
        else if (GManData.mPlayer.KeepData.VIP == 4)
        {
            return GManData.mPlayer.YHSPNum.ToString() + "/10";
        }
        else if (GManData.mPlayer.KeepData.VIP == 5)
        {
            return GManData.mPlayer.YHSPNum.ToString() + "/15";
        }
        else if (GManData.mPlayer.KeepData.VIP == 6)
        {
            return GManData.mPlayer.YHSPNum.ToString() + "/20";
        }
        else if (GManData.mPlayer.KeepData.VIP == 7)
        {
            return GManData.mPlayer.YHSPNum.ToString() + "/25";
        }
        else if (GManData.mPlayer.KeepData.VIP >= 8)
        {
            return GManData.mPlayer.YHSPNum.ToString() + "/30";
        }
        return string.Empty;
    }
}
