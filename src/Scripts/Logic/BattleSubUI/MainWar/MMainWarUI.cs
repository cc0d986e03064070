/*
 * Drives a scrollable list of main-war entries. Awake wires one template row from the prefab, and
 * Init copies it until there is a row per war in the first TFileWar kind table. BuildWar then
 * fills rows for the mode in mNowState, which ChangeWarKind cycles through Normal, Specil and YY.
 * Each fill coroutine hides every row, re-activates and fills rows from index 0 upward, and stores
 * in each row's MItem the war index it shows. Clicking a row sends MainWarToSecondWar, whose
 * follow-up MoveToSecondWar opens TSecondWarManager using mKindIdx, which the last fill set.
 */
using System;
using UnityEngine;
using System.Collections;

public class MMainWarUI : MBaseUI
{
    private UIDraggablePanel mDraggablePanel = null;
    /// <summary>
    /// Parallel per-row arrays. Index i in each one refers to the same row, and ReSizeArray grows
    /// them all together.
    /// </summary>
    private UIDragPanelContents[] mWarItemAy = null;
    private UIGrid mGrid = null;
    private TextMesh[] mWarTextAy = null;
    private MItem[] mItemAy = null;
    private UISprite[] mNewClearAy = null;
    private TweenScale[] mScaleNewAy = null;
    private UIButtonMessage mSpecialBtn = null;

    private string mWarKindName;
    private string mTitle;
    private TweenPosition[] mItemPosAy = null;
    /// <summary>
    /// Number of rows already built. Init only copies from this index upward, so repeated calls add
    /// rows without rebuilding existing ones.
    /// </summary>
    private int mNowCount = 1;
    private TweenPosition mSpecilBtnPos = null;

    private UnityEngine.GameObject mChoiceTargetObj;
    private UnityEngine.GameObject[] mBossPicAy = null;

    /// <summary>
    /// Selects which fill coroutine BuildWar runs. The Specil and YY fills reset it to Normal when
    /// they find nothing to show.
    /// </summary>
    public eWarState mNowState;
    /// <summary>
    /// Index into TFileWar.Self.mWarIDAy for the Normal and Specil modes, or 3 to mark the YY
    /// table. MoveToSecondWar branches on this value.
    /// </summary>
    private int mKindIdx;

    private UISprite[] mMarkAy = null;
    /// <summary>
    /// Indexed by the war data's MKind (normal mode) or WKF (YY mode) cast to int. Entry 0 is an
    /// empty sprite name.
    /// </summary>
    private string[] mMarkNameAy = new string[]
    {
        string.Empty,
        "Mark_3",
        "Mark_1",
        "Mark_2",
        "Mark_5",
        "Mark_4",
        "Mark_6"
    };
	// Use this for initialization
	void Awake () {
        // Only row 0 is set up here, from the prefab's Frame/Frame child. Every array starts at
        // length 1 so slot 0 exists even if ReSizeArray finds no more wars.
        mGrid = this.GetComponent<UIGrid>("Frame");
        mDraggablePanel = this.GetComponent<UIDraggablePanel>("Frame");
        mWarItemAy = new UIDragPanelContents[1];
        mWarTextAy = new TextMesh[1];
        mItemAy = new MItem[1];
        mNewClearAy = new UISprite[1];
        mScaleNewAy = new TweenScale[1];
        mItemPosAy = new TweenPosition[1];
        mBossPicAy = new GameObject[1];
        mMarkAy = new UISprite[1];
        mNowCount = 1;
        // Array.Resize keeps existing elements, so growing the arrays before slot 0 is assigned
        // loses nothing.
        ReSizeArray();
        mWarItemAy[0] = this.GetComponent<UIDragPanelContents>("Frame/Frame");
        mWarItemAy[0].GetComponent<BoxCollider>().size = new Vector3(650f, 130f, 1f);
        // Init builds its copies from row 0 and only looks up the text, MItem, New sprite,
        // TweenScale and BossPic child, so every part added here must stay on the template.
        mWarTextAy[0] = mWarItemAy[0].GetComponent<TextMesh>("Word_WarName");
        mMarkAy[0] = mWarItemAy[0].GetComponent<UISprite>("Mark");
        TDynamicTextManager.Self.AddFont(mWarTextAy[0]);
        mItemAy[0] = mWarItemAy[0].AddComponent<MItem>();
        mNewClearAy[0] = mWarItemAy[0].GetComponent<UISprite>("New");
        // The child's name must stay "BossPic", because Init finds it by that name on each copy.
        mBossPicAy[0] = new GameObject("BossPic");
        mWarItemAy[0].AddChild(mBossPicAy[0]);
        mBossPicAy[0].LocalScale(new Vector3(0.9f, 0.9f, 1f));
        mBossPicAy[0].LocalPostion(new Vector3(-234.5809f, -8.11806f, 31.65904f));
        SetNewScale();
        // The button message passes the clicked row's GameObject to MainWarToSecondWar, which
        // reads that row's MItem.mIdx.
        UIButtonMessage aMsg = mWarItemAy[0].AddComponent<UIButtonMessage>();
        aMsg.target = this.gameObject;
        aMsg.trigger = UIButtonMessage.Trigger.OnClick;
        aMsg.functionName = "MainWarToSecondWar";
        mNowState = eWarState.Normal;
        mTitle = TUITextManager.Self.GetUIText(10010);
	}

    /// <summary>
    /// Row count comes from the war list of the first entry in TFileWar.Self.mWarIDAy, whatever
    /// mode is shown. The arrays only grow. For example, with mNowCount 1 and 6 wars they become
    /// length 6, while 6 or fewer wars with mNowCount 6 changes nothing.
    /// </summary>
    void ReSizeArray()
    {
        int aLen = TFileWar.Self.mWarIDAy[0].War.Length;
        if (mNowCount < aLen)
        {
            Array.Resize(ref mWarItemAy, aLen);
            Array.Resize(ref mWarTextAy, aLen);
            Array.Resize(ref mItemAy, aLen);
            Array.Resize(ref mNewClearAy, aLen);
            Array.Resize(ref mScaleNewAy, aLen);
            Array.Resize(ref mItemPosAy, aLen);
            Array.Resize(ref mBossPicAy, aLen);
            Array.Resize(ref mMarkAy, aLen);
        }
    }

    /// <summary>
    /// Copies row 0 into each empty slot from mNowCount to the end, puts the copy under the
    /// draggable panel at origin with unit scale, and caches its parts. With mNowCount 1 and 6
    /// slots, rows 1 to 5 are built and mNowCount becomes 6.
    /// </summary>
    public void Init()
    {
        ReSizeArray();
        for (int i = mNowCount; i < mWarItemAy.Length; ++i )
        {
            mWarItemAy[i] = GBuild.BuildGameObject(mWarItemAy[0].gameObject).GetComponent<UIDragPanelContents>();
            mDraggablePanel.AddChild(mWarItemAy[i].gameObject);
            mWarItemAy[i].transform.localScale = Vector3.one;
            mWarItemAy[i].transform.localPosition = Vector3.zero;
            // Zero-padding makes name order match index order. For example, row 2 ends in 00000002
            // and sorts before row 10, which ends in 00000010.
            mWarItemAy[i].name = mWarItemAy[0].gameObject.name + string.Format("{0:00000000}", i);

            mWarTextAy[i] = mWarItemAy[i].GetComponent<TextMesh>("Word_WarName");
            mItemAy[i] = mWarItemAy[i].GetComponent<MItem>();
            mNewClearAy[i] = mWarItemAy[i].GetComponent<UISprite>("New");
            mScaleNewAy[i] = mNewClearAy[i].GetComponent<TweenScale>();
            mBossPicAy[i] = mWarItemAy[i].FindChild("BossPic").gameObject;
            mMarkAy[i] = mWarItemAy[i].GetComponent<UISprite>("Mark");
        }
        mNowCount = mWarItemAy.Length;
    }

    /// <summary>
    /// Move receives only the name of the next step, so the clicked row is kept in mChoiceTargetObj
    /// for MoveToSecondWar.
    /// </summary>
    void MainWarToSecondWar(GameObject iObj)
    {
        mChoiceTargetObj = iObj;
        TMainUIManger.Self.mUI.RetrunBack(null, string.Empty);
        // While mark 1 of the player's GameMark is unset, the new-user guide is advanced to its
        // third lobby step.
        if (!GMark.Is(GManData.mPlayer.GameMark, 1))
        {
            MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_WaitToBattleStep_3;
        }
        Move(gameObject, "MoveToSecondWar", new Vector3(724.29f, 0f, 0));
    }

    void MoveToSecondWar()
    {
        // In the same guide state the kind index is forced to 1 and the player's NFID is
        // overwritten according to WarStepTmp, replacing what the last fill chose.
        if (!GMark.Is(GManData.mPlayer.GameMark, 1))
        {
            mKindIdx = 1;
            if (MNewUserGuide.Self.WarStepTmp == 0)
            {
                GManData.mPlayer.NFID = 9001;
            }
            else
            {
                GManData.mPlayer.NFID = 9002;
            }
            MNewUserGuide.Self.bShowWhenSecondWarUI = true;
        }

        // mIdx is the war's index inside the table, not the row position. Rows are filled from the
        // highest war index down, so the two differ.
        int aSelect = mChoiceTargetObj.GetComponent<MItem>().mIdx;

        // The YY table is read at entry 0 and its first second-war supplies the title through
        // MNAID. The other tables use MWNID.
        if(mKindIdx != 3)
        {
            TFileWarDataC aData = TFileWar.Self.FindWar(TFileWar.Self.mWarIDAy[mKindIdx].War[aSelect].SecondWarAy[0]);
            TSecondWarManager.Self.Show(TFileWar.Self.mWarIDAy[mKindIdx].War[aSelect].SecondWarAy, TUITextManager.Self.GetUIText(aData.MWNID), mKindIdx);
        }
        else
        {
            TFileYYWarDataC aData = TFileYYWar.Self.FindWar(TFileYYWar.Self.mWarIDAy[0].War[aSelect].SecondWarAy[0]);
            TSecondWarManager.Self.Show(TFileYYWar.Self.mWarIDAy[0].War[aSelect].SecondWarAy, TUITextManager.Self.GetUIText(aData.MNAID), mKindIdx);
        }
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Destroys the whole panel. TMainWarUIManager.Free detaches it and releases its atlases before
    /// calling this.
    /// </summary>
    public void FreeUI()
    {
        Destroy(gameObject);
    }

    public override void Show()
    {
        // Returns at once. The rows are filled asynchronously by BuildWar.
        MGameSys.DoStartCoroutine(BuildWar());
    }

    /// <summary>
    /// The fill coroutine sets mTitle and mWarKindName, and the back button is configured only
    /// after it finishes. The button therefore shows the texts of the mode actually displayed,
    /// including after a fallback to Normal.
    /// </summary>
    public IEnumerator BuildWar()
    {
        TMainUIManger.Self.mUI.mNowUI = this;
        gameObject.SetActive(true);
        mDraggablePanel.ResetPosition();
        mGrid.Reposition();
        mGrid.gameObject.SetActive(false);
        mGrid.gameObject.active = true;

        if (mNowState == eWarState.Normal)
        {
            yield return MGameSys.DoStartCoroutine(NormalWar());
        }
        else if (mNowState == eWarState.Specil)
        {
            yield return MGameSys.DoStartCoroutine(LimitedActive());
        }
        else if (mNowState == eWarState.YY)
        {
            yield return MGameSys.DoStartCoroutine(YYWar());
        }
        // The back button's main action goes to ToLobby and its second action to ChangeWarKind on
        // this panel.
        TMainUIManger.Self.BackBtn("ToLobby", TMainUIManger.Self.mUI.gameObject, mTitle, "ChangeWarKind", this.gameObject, mWarKindName, 1);
        base.Show(this.gameObject, "ShowFinish");
    }

    void SetNewScale()
    {
        // The tween pulses the New badge between 70x35 and 80x45 every 0.5 s in ping-pong. It
        // starts disabled, and NormalWar enables it only on rows marked New.
        mScaleNewAy[0] = mNewClearAy[0].AddComponent<TweenScale>();
        mScaleNewAy[0].from = new Vector3(70f, 35f, 1f);
        mScaleNewAy[0].to = new Vector3(80f, 45f, 1f);
        mScaleNewAy[0].style = UITweener.Style.PingPong;
        mScaleNewAy[0].duration = 0.5f;
        mScaleNewAy[0].enabled = false;
    }

    /// <summary>
    /// Modes cycle Normal, Specil, YY, then back to Normal. The panel then moves out with Show as
    /// the next step, so the list is rebuilt in the new mode.
    /// </summary>
    void ChangeWarKind()
    {
        if (mNowState == eWarState.Normal)
        {
            mNowState = eWarState.Specil;
        }
        else if (mNowState == eWarState.Specil)
        {
            mNowState = eWarState.YY;
        }
        else if (mNowState == eWarState.YY)
        {
            mNowState = eWarState.Normal;
        }
        Move(gameObject, "Show", new Vector3(724.29f, 0f, 0));

        TMainUIManger.Self.mUI.RetrunBack(null, string.Empty);
    }

    /// <summary>
    /// Looks for the first war kind whose first war has the normal kind. If there is none it shows
    /// a message and stops, leaving all rows as they were.
    /// </summary>
    IEnumerator NormalWar()
    {
        int aLevel = 0;
        int aCount = 0;

        // NFID is the unlock threshold. With sNowWarKind 0, a war is listed only if its first
        // second-war ID is at most NFID.
        aLevel = GManData.mPlayer.NFID;
        mWarKindName = TUITextManager.Self.GetUIText(10011);
        mTitle = TUITextManager.Self.GetUIText(10010);

        int aKindIDX = -1;
        for(int i = 0; i < TFileWar.Self.mWarIDAy.Length; ++i)
        {
            int aID = TFileWar.Self.mWarIDAy[i].War[0].SecondWarAy[0];
            if (TFileWar.Self.mWar.FindData(aID).WKD == (int)eWarKind.kWarKindNormal)
            {
                aKindIDX = i;
                break;
            }
        }

        if (aKindIDX < 0)
        {
            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200016), string.Empty, null);
            yield break;
        }

        mKindIdx = aKindIDX;

        // Rows are filled from the table at TFileWar.sNowWarKind, not from the kind found above.
        TFileWarKind aWarData = TFileWar.Self.mWarIDAy[TFileWar.sNowWarKind];

        int aLen = mItemAy.Length;
        for (int i = 0; i < aLen; ++i)
        {
            mItemAy[i].gameObject.SetActive(false);
        }
        // Clamps to the smaller of row count and war count. With 8 rows and 5 wars, wars 4 down to
        // 0 are considered, and the highest unlocked one lands in row 0.
        if (TFileWar.Self.mWarIDAy[TFileWar.sNowWarKind].War.Length < aLen)
        {
            aLen = TFileWar.Self.mWarIDAy[TFileWar.sNowWarKind].War.Length;
        }
        for (int i = aLen - 1; i >= 0; --i)
        {
            if (TFileWar.sNowWarKind == 0 && aWarData.War[i].SecondWarAy[0] > aLevel)
            {
                continue;
            }
            else
            {
                int aMaxIdx = aWarData.War[i].SecondWarAy.Length;
                // Compares the war's last second-war ID with NFID. For second-wars {101,102,103},
                // an NFID of 103 gives New with a pulsing badge, and an NFID of 104 gives Clear.
                if (aWarData.War[i].SecondWarAy[aMaxIdx - 1] >= aLevel)
                {
                    mNewClearAy[aCount].gameObject.SetActive(true);
                    mNewClearAy[aCount].spriteName = "New";
                    mScaleNewAy[aCount].enabled = true;
                }
                else
                {
                    mNewClearAy[aCount].gameObject.SetActive(true);
                    mNewClearAy[aCount].spriteName = "Clear";
                    mScaleNewAy[aCount].enabled = false;
                }
                mWarItemAy[aCount].gameObject.SetActive(true);
                TFileWarDataC aData = TFileWar.Self.FindWar(aWarData.War[i].SecondWarAy[aWarData.War[i].SecondWarAy.Length - 1]);
                mMarkAy[aCount].spriteName = mMarkNameAy[(int)aData.MKind];
                mWarTextAy[aCount].text = TUITextManager.Self.GetUIText(aData.MWNID).ToHtmlColor("#ffff99");
                mItemAy[aCount].mIdx = i;
                // Each boss picture is awaited before the next row is filled, so rows appear one
                // at a time.
                yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mBossPicAy[aCount], (int)aData.Boss, aData.EID));
                ++aCount;
            }
        }
        mGrid.gameObject.SetActive(true);
        mDraggablePanel.ResetPosition();
        mGrid.Reposition();

        // Drag contents are switched off on every row and turned back on only when at least 5 rows
        // were filled, so shorter lists cannot be dragged.
        for (int i = 0; i < mWarItemAy.Length; ++i)
        {
            mWarItemAy[i].enabled = false;
        }
        if (aCount >= 5)
        {
            for (int i = 0; i < mWarItemAy.Length; ++i)
            {
                mWarItemAy[i].enabled = true;
            }
        }
    }

    /// <summary>
    /// Finds the first war kind whose first war has the time-limit kind. If there is none, the mode
    /// falls back to Normal and NormalWar runs in its place. Wars are checked in ascending order
    /// against their bonus-time record, and only records of the time-limit bonus type can produce a
    /// row.
    /// </summary>
    IEnumerator LimitedActive()
    {
        int aCount = 0;

        mWarKindName = TUITextManager.Self.GetUIText(10268);
        mTitle = TUITextManager.Self.GetUIText(10011);

        int aKindIDX = -1;
        for (int i = 0; i < TFileWar.Self.mWarIDAy.Length; ++i)
        {
            int aID = TFileWar.Self.mWarIDAy[i].War[0].SecondWarAy[0];
            if (TFileWar.Self.mWar.FindData(aID).WKD == (int)eWarKind.kWarKindTimeLimit)
            {
                aKindIDX = i;
                break;
            }
        }

        if (aKindIDX < 0)
        {
            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200017), string.Empty, null);
            mNowState = eWarState.Normal;
            yield return MGameSys.DoStartCoroutine(NormalWar());
            yield break;
        }

        mKindIdx = aKindIDX;

        TFileWarKind aWarData = TFileWar.Self.mWarIDAy[aKindIDX];

        int aLen = mItemAy.Length;
        for (int i = 0; i < aLen; ++i)
        {
            mItemAy[i].gameObject.SetActive(false);
        }

        aLen = TFileWar.Self.mWarIDAy[aKindIDX].War.Length;
        for (int i = 0; i < aLen; ++i)
        {
            TFileWarDataC aData = TFileWar.Self.FindWar(aWarData.War[i].SecondWarAy[aWarData.War[i].SecondWarAy.Length - 1]);

            TFileMissonBonusTimeC aBonusTimeData = TFileMBonusTime.Self.mData.FindData(aData.ID);
            if (aBonusTimeData.BKD == (int)eBonusType.kTimeLimitWarKind)
            {
                // Day and hour are taken from the server time held in GManData, not the device
                // clock.
                DayOfWeek aDay = GManData.mSeverTime.DotNETDateTime.DayOfWeek;
                int aHour = GManData.mSeverTime.DotNETDateTime.Hour;

                // A nonzero WKD is a weekly slot, numbered Monday 1 through Sunday 7. The hour
                // must lie within WStartH..WEndH inclusive. For example, WKD 3 with hours 10 to 12
                // matches on Wednesday at 12:40, since the hour is 12.
                if (aBonusTimeData.WKD != 0)
                {
                    switch (aDay)
                    {
                        case DayOfWeek.Monday:
                            if (aBonusTimeData.WKD == 1 && aBonusTimeData.WStartH <= aHour && aBonusTimeData.WEndH >= aHour)
                            {
                                mNewClearAy[aCount].gameObject.SetActive(false);
                                mWarItemAy[aCount].gameObject.SetActive(true);
                                mWarTextAy[aCount].text = TUITextManager.Self.GetUIText(aData.MWNID).ToHtmlColor("#ffff99");
                                mItemAy[aCount].mIdx = i;
                                yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mBossPicAy[aCount], (int)aData.Boss, aData.EID));
                                ++aCount;
                            }
                            break;
                        case DayOfWeek.Tuesday:
                            if (aBonusTimeData.WKD == 2 && aBonusTimeData.WStartH <= aHour && aBonusTimeData.WEndH >= aHour)
                            {
                                mNewClearAy[aCount].gameObject.SetActive(false);
                                mWarItemAy[aCount].gameObject.SetActive(true);
                                mWarTextAy[aCount].text = TUITextManager.Self.GetUIText(aData.MWNID).ToHtmlColor("#ffff99");
                                mItemAy[aCount].mIdx = i;
                                yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mBossPicAy[aCount], (int)aData.Boss, aData.EID));
                                ++aCount;
                            }
                            break;
                        case DayOfWeek.Wednesday:
                            if (aBonusTimeData.WKD == 3 && aBonusTimeData.WStartH <= aHour && aBonusTimeData.WEndH >= aHour)
                            {
                                mNewClearAy[aCount].gameObject.SetActive(false);
                                mWarItemAy[aCount].gameObject.SetActive(true);
                                mWarTextAy[aCount].text = TUITextManager.Self.GetUIText(aData.MWNID).ToHtmlColor("#ffff99");
                                mItemAy[aCount].mIdx = i;
                                yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mBossPicAy[aCount], (int)aData.Boss, aData.EID));
                                ++aCount;
                            }
                            break;
                        case DayOfWeek.Thursday:
                            if (aBonusTimeData.WKD == 4 && aBonusTimeData.WStartH <= aHour && aBonusTimeData.WEndH >= aHour)
                            {
                                mNewClearAy[aCount].gameObject.SetActive(false);
                                mWarItemAy[aCount].gameObject.SetActive(true);
                                mWarTextAy[aCount].text = TUITextManager.Self.GetUIText(aData.MWNID).ToHtmlColor("#ffff99");
                                mItemAy[aCount].mIdx = i;
                                yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mBossPicAy[aCount], (int)aData.Boss, aData.EID));
                                ++aCount;
                            }
                            break;
                        case DayOfWeek.Friday:
                            if (aBonusTimeData.WKD == 5 && aBonusTimeData.WStartH <= aHour && aBonusTimeData.WEndH >= aHour)
                            {
                                Debug.Log(aBonusTimeData.WStartH);
                                mNewClearAy[aCount].gameObject.SetActive(false);
                                mWarItemAy[aCount].gameObject.SetActive(true);
                                mWarTextAy[aCount].text = TUITextManager.Self.GetUIText(aData.MWNID).ToHtmlColor("#ffff99");
                                mItemAy[aCount].mIdx = i;
                                yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mBossPicAy[aCount], (int)aData.Boss, aData.EID));
                                ++aCount;
                            }
                            break;
                        case DayOfWeek.Saturday:
                            if (aBonusTimeData.WKD == 6 && aBonusTimeData.WStartH <= aHour && aBonusTimeData.WEndH >= aHour)
                            {
                                mNewClearAy[aCount].gameObject.SetActive(false);
                                mWarItemAy[aCount].gameObject.SetActive(true);
                                mWarTextAy[aCount].text = TUITextManager.Self.GetUIText(aData.MWNID).ToHtmlColor("#ffff99");
                                mItemAy[aCount].mIdx = i;
                                yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mBossPicAy[aCount], (int)aData.Boss, aData.EID));
                                ++aCount;
                            }
                            break;
                        case DayOfWeek.Sunday:
                            if (aBonusTimeData.WKD == 7 && aBonusTimeData.WStartH <= aHour && aBonusTimeData.WEndH >= aHour)
                            {
                                mNewClearAy[aCount].gameObject.SetActive(false);
                                mWarItemAy[aCount].gameObject.SetActive(true);
                                mWarTextAy[aCount].text = TUITextManager.Self.GetUIText(aData.MWNID).ToHtmlColor("#ffff99");
                                mItemAy[aCount].mIdx = i;
                                yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mBossPicAy[aCount], (int)aData.Boss));
                                ++aCount;
                            }
                            break;
                    }
                }
                else if (GManData.mSeverTime.DotNETDateTime >= aBonusTimeData.StartT.DotNETDateTime && GManData.mSeverTime.DotNETDateTime <= aBonusTimeData.EndT.DotNETDateTime)
                {
                    // Time-limited rows hide the New/Clear badge entirely.
                    mNewClearAy[aCount].gameObject.SetActive(false);
                    mWarItemAy[aCount].gameObject.SetActive(true);
                    mWarTextAy[aCount].text = TUITextManager.Self.GetUIText(aData.MWNID).ToHtmlColor("#ffff99");
                    mItemAy[aCount].mIdx = i;
                    yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mBossPicAy[aCount], (int)aData.Boss ));
                    ++aCount;
                }
            }
        }
        mGrid.gameObject.SetActive(true);
        mDraggablePanel.ResetPosition();
        mGrid.Reposition();
        for (int i = 0; i < mWarItemAy.Length; ++i)
        {
            mWarItemAy[i].enabled = false;
        }
        // Same rule as the other modes: dragging is enabled only when 5 or more rows were filled.
        if (aCount > 4)
        {
            for (int i = 0; i < mWarItemAy.Length; ++i)
            {
                mWarItemAy[i].enabled = true;
            }
        }
    }

    /// <summary>
    /// Uses the player's Reputation as the level. Wars are listed when the RLM of their first
    /// second-war is at most that value. For example, with RLM 0, 50 and 200 and reputation 120,
    /// wars 1 and 0 are shown, with war 1 in row 0.
    /// </summary>
    IEnumerator YYWar()
    {
        int aLevel = 0;
        int aCount = 0;

        aLevel = (int)GManData.mPlayer.Reputation;
        mWarKindName = TUITextManager.Self.GetUIText(10010);
        mTitle = TUITextManager.Self.GetUIText(10268);
        // Here aKindIDX only records whether any YY war is available. Its value is not used
        // afterwards.
        int aKindIDX = -1;
        for (int i = 0; i < TFileYYWar.Self.mWarIDAy[0].War.Length; ++i)
        {
            int aID = TFileYYWar.Self.mWarIDAy[0].War[i].SecondWarAy[0];
            if (TFileYYWar.Self.mWar.FindData(aID).RLM <= aLevel)
            {
                aKindIDX = i;
                break;
            }
        }

        if (aKindIDX < 0)
        {
            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200177), string.Empty, null);
            mNowState = eWarState.Normal;
            yield return MGameSys.DoStartCoroutine(NormalWar());
            yield break;
        }

        // The value 3 is the YY marker that MoveToSecondWar checks, rather than an index into
        // TFileWar.
        mKindIdx = 3;

        TFileWarKind aWarData = TFileYYWar.Self.mWarIDAy[0];
        int aLen = mItemAy.Length;
        for (int i = 0; i < aLen; ++i)
        {
            mItemAy[i].gameObject.SetActive(false);
        }
        if (aWarData.War.Length < aLen)
        {
            aLen = aWarData.War.Length;
        }
        for (int i = aLen - 1; i >= 0; --i)
        {
            if (TFileYYWar.Self.mWar.FindData(aWarData.War[i].SecondWarAy[0]).RLM > aLevel)
            {
                continue;
            }
            else
            {
                int aMaxIdx = aWarData.War[i].SecondWarAy.Length;
                mNewClearAy[aCount].gameObject.SetActive(false);
                mWarItemAy[aCount].gameObject.SetActive(true);
                TFileYYWarDataC aData = TFileYYWar.Self.FindWar(aWarData.War[i].SecondWarAy[aWarData.War[i].SecondWarAy.Length - 1]);
                mMarkAy[aCount].spriteName = mMarkNameAy[(int)aData.WKF];
                mWarTextAy[aCount].text = TUITextManager.Self.GetUIText(aData.MNAID).ToHtmlColor("#ffff99");
                mItemAy[aCount].mIdx = i;
                // The boss picture comes from the MID of entry 4 in HMT of the war's last
                // second-war.
                yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mBossPicAy[aCount], aData.HMT[4].MID));
                ++aCount;
            }
        }
        mGrid.gameObject.SetActive(true);
        mDraggablePanel.ResetPosition();
        mGrid.Reposition();

        for (int i = 0; i < mWarItemAy.Length; ++i)
        {
            mWarItemAy[i].enabled = false;
        }
        if (aCount >= 5)
        {
            for (int i = 0; i < mWarItemAy.Length; ++i)
            {
                mWarItemAy[i].enabled = true;
            }
        }
    }

    /// <summary>
    /// Called through base.Show once the panel has appeared. It advances the new-user guide to its
    /// fourth lobby step while mark 1 is unset.
    /// </summary>
    void ShowFinish()
    {
        if (!GMark.Is(GManData.mPlayer.GameMark, 1))
        {
            MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_WaitToBattleStep_4;
        }
    }

}
