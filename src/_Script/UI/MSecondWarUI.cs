/*
 * Builds and fills a scrolling list of at most 15 war rows and starts a chosen war when a row is
 * clicked. Awake fills slot 0 of the per-row arrays from the template row under "Frame/Frame", and
 * BulidUI then adds more parts to that template and makes 14 more rows from it, storing each row's
 * child widgets at the same index. Show stores the war ids, kind and name and starts SetWarList,
 * which fills rows from the ids in reverse order, skips ids that fail kind-specific checks, and
 * writes each row's source index into its MItem. GoWar reads that index back on click and checks
 * the entry requirements before switching to the friend-help screen, so Awake, BulidUI and Show
 * must run in that order.
 */
using UnityEngine;
using System.Collections;

public class MSecondWarUI : MBaseUI
{
    private UIDraggablePanel mDraggablePanel;
    /// <summary>
    /// Row roots, indexed by display slot (the aCount in SetWarList), not by position in mWarIDAy.
    /// </summary>
    private UIDragPanelContents[] mWarItemAy;
    private TextMesh[] mWarTextAy;
    private TextMesh[] mBattleAy;
    private TextMesh[] mBattleNumAy;
    private TextMesh[] mEnergyNumAy;
    /// <summary>
    /// One MItem per row; its mIdx maps the row back to an index into mWarIDAy for GoWar.
    /// </summary>
    private MItem[] mItemAy;
    private GameObject[] mBossPicAy;
    private UISprite[] mNewClearAy;
    private UIGrid mGrid;
    /// <summary>
    /// Assigned by Show as the caller's array itself, and read again by GoWar on every click.
    /// </summary>
    private int[] mWarIDAy;
    /// <summary>
    /// Pulse tweens on each row's "New" sprite; disabled unless the row is the player's current
    /// war.
    /// </summary>
    private TweenScale[] mScaleNewAy;
    /// <summary>
    /// Selects the branch in SetWarList: 0, 1, 2 and 3 each fill rows differently.
    /// </summary>
    private int mWarKind;
    private string mWarName;
    private UISprite[] mBonusPicAy;
    private UISprite[] mBonusPic2Ay;
    private TextMesh[] mBonusWordAy;
    private TextMesh[] mRequtionAy;
    private TextMesh[] mVipAy;
    /// <summary>
    /// Sizes every per-row array, so no more than this many rows can be shown.
    /// </summary>
    private int mWarCount = 15;

    void Awake()
    {

        mGrid = this.GetComponent<UIGrid>("Frame");
        mDraggablePanel = this.GetComponent<UIDraggablePanel>("Frame");
        // Only slot 0 of these arrays is filled here; BulidUI fills the rest from the built rows.
        mWarItemAy = new UIDragPanelContents[mWarCount];
        mWarTextAy = new TextMesh[mWarCount];
        mItemAy = new MItem[mWarCount];
        mNewClearAy = new UISprite[mWarCount];
        mScaleNewAy = new TweenScale[mWarCount];
        mBattleAy = new TextMesh[mWarCount];
        mBattleNumAy = new TextMesh[mWarCount];
        mEnergyNumAy = new TextMesh[mWarCount];
        mBonusPicAy = new UISprite[mWarCount];
        mBonusPic2Ay = new UISprite[mWarCount];
        mBonusWordAy = new TextMesh[mWarCount];

        mBonusPicAy[0] = this.GetComponent<UISprite>("Frame/Frame/Sticker/ThingPic");
        mBonusWordAy[0] = this.GetComponent<TextMesh>("Frame/Frame/Sticker/Word");
        // Moves the sticker group that holds the bonus picture and word within the template row.
        mBonusWordAy[0].gameObject.transform.parent.localPosition = new Vector3(45.83009f, -6.526062f, -5.927226f);
        TDynamicTextManager.Self.AddFont(mBonusWordAy[0]);
        mBonusWordAy[0].fontSize = 40;
        // Default multiplier text; SetWarList overwrites it per weekday for kind 0.
        mBonusWordAy[0].text = @"x2";

        mWarItemAy[0] = this.GetComponent<UIDragPanelContents>("Frame/Frame");
        // Sets the row's clickable area, which the UIButtonMessage added in BulidUI depends on.
        mWarItemAy[0].GetComponent<BoxCollider>().size = new Vector3(650f, 130f, 1f);
        mBattleAy[0] = this.GetComponent<TextMesh>("Frame/Frame/Word_Battle");
        TDynamicTextManager.Self.AddFont(mBattleAy[0]);
        mBattleAy[0].text = ((10169).ToUIText() + ":").ToHtmlColor("#66ffff");
        mBattleNumAy[0] = this.GetComponent<TextMesh>("Frame/Frame/Word_Battle_Num");
        TDynamicTextManager.Self.AddFont(mBattleNumAy[0]);
        mEnergyNumAy[0] = this.GetComponent<TextMesh>("Frame/Frame/Word_BC_Num");
        TDynamicTextManager.Self.AddFont(mEnergyNumAy[0]);
        // Static energy caption; it is set once here and not kept in a field.
        TextMesh mWarEngMsk = this.GetComponent<TextMesh>("Frame/Frame/Word_BC");
        TDynamicTextManager.Self.AddFont(mWarEngMsk);
        mWarEngMsk.text = ((10008).ToUIText() + ":").ToHtmlColor("#66ff00");
        mBossPicAy = new GameObject[mWarCount];
        // Empty holder that SetMonterPic later fills; BulidUI finds it in each new row by the name
        // "BossPic", so the name must not change.
        mBossPicAy[0] = new GameObject("BossPic");
        mWarItemAy[0].AddChild(mBossPicAy[0]);
        mBossPicAy[0].LocalScale(new Vector3(0.9f, 0.9f, 1f));
        mBossPicAy[0].LocalPostion(new Vector3(-230.1817f, -7.721527f, 1f));

        mRequtionAy = new TextMesh[mWarCount];
        // Built from the battle label so it shares that label's setup; the name "Reqution" is what
        // BulidUI searches for in each new row.
        mRequtionAy[0] = GBuild.BuildGameObject(mBattleAy[0].gameObject).GetComponent<TextMesh>();
        mWarItemAy[0].AddChild(mRequtionAy[0].gameObject);
        mRequtionAy[0].gameObject.LocalScale(Vector3.one);
        mRequtionAy[0].gameObject.LocalPostion(new Vector3(165.6536f, -16.66352f, 7.67854f));
        mRequtionAy[0].name = "Reqution";

        mVipAy = new TextMesh[mWarCount];
        // Made the same way as the requirement label and found in new rows by the name "Vip".
        mVipAy[0] = GBuild.BuildGameObject(mBattleAy[0].gameObject).GetComponent<TextMesh>();
        mWarItemAy[0].AddChild(mVipAy[0].gameObject);
        mVipAy[0].gameObject.LocalScale(Vector3.one);
        mVipAy[0].gameObject.LocalPostion(new Vector3(185.6536f, 25.32644f, 7.67854f));
        mVipAy[0].name = "Vip";


    }

    public void BulidUI()
    {
        // Added to the template before the loop below so every new row contains a "Pic2" sprite as
        // well.
        mBonusPic2Ay[0] = GBuild.BuildGameObject(mBonusPicAy[0].gameObject).GetComponent<UISprite>();
        mBonusPic2Ay[0].name = "Pic2";
        mBonusPicAy[0].transform.parent.AddChild(mBonusPic2Ay[0].gameObject);
        mBonusPic2Ay[0].LocalScale(new Vector3(80, 80, 1));
        mBonusPic2Ay[0].LocalPostion(new Vector3(80.25917f, 3.618843f, -7.000125f));

        // Added only to the template; new rows get theirs through GetComponent, so this must come
        // before the loop.
        mItemAy[0] = mWarItemAy[0].AddComponent<MItem>();
        mNewClearAy[0] = mWarItemAy[0].GetComponent<UISprite>("New");
        // Needs mNewClearAy[0] from the previous line, because the tween is attached to that
        // sprite.
        SetNewScale();
        // NGUI's UIButtonMessage sends "GoWar" to this object with the clicked row as the
        // argument, so GoWar can read that row's MItem.
        UIButtonMessage aBtn = mWarItemAy[0].AddComponent<UIButtonMessage>();
        aBtn.target = this.gameObject;
        aBtn.trigger = UIButtonMessage.Trigger.OnClick;
        aBtn.functionName = "GoWar";
        mWarTextAy[0] = mWarItemAy[0].GetComponent<TextMesh>("Word_WarName");
        TDynamicTextManager.Self.AddFont(mWarTextAy[0]);

        // Starts at 1 because slot 0 is the template row itself.
        for (int i = 1; i < mWarItemAy.Length; i++)
        {
            mWarItemAy[i] = GBuild.BuildGameObject(mWarItemAy[0].gameObject).GetComponent<UIDragPanelContents>();
            mDraggablePanel.AddChild(mWarItemAy[i].gameObject);
            mWarItemAy[i].transform.localScale = Vector3.one;
            // Every row starts at zero; mGrid.Reposition below lays them out.
            mWarItemAy[i].transform.localPosition = Vector3.zero;
            mWarItemAy[i].name = mWarItemAy[0].gameObject.name + i.ToString();
            mWarTextAy[i] = mWarItemAy[i].GetComponent<TextMesh>("Word_WarName");
            mBattleAy[i] = mWarItemAy[i].GetComponent<TextMesh>("Word_Battle");
            mBattleNumAy[i] = mWarItemAy[i].GetComponent<TextMesh>("Word_Battle_Num");
            mEnergyNumAy[i] = mWarItemAy[i].GetComponent<TextMesh>("Word_BC_Num");
            mItemAy[i] = mWarItemAy[i].GetComponent<MItem>();
            mNewClearAy[i] = mWarItemAy[i].GetComponent<UISprite>("New");
            mScaleNewAy[i] = mNewClearAy[i].GetComponent<TweenScale>();
            // Each row's boss holder is found by the name given to it in Awake.
            mBossPicAy[i] = mWarItemAy[i].FindChild("BossPic").gameObject;
            mBonusPicAy[i] = mWarItemAy[i].GetComponent<UISprite>("Sticker/ThingPic");
            mBonusPic2Ay[i] = mWarItemAy[i].GetComponent<UISprite>("Sticker/Pic2");
            mBonusWordAy[i] = mWarItemAy[i].GetComponent<TextMesh>("Sticker/Word");
            mRequtionAy[i] = mWarItemAy[i].GetComponent<TextMesh>("Reqution");
            mVipAy[i] = mWarItemAy[i].GetComponent<TextMesh>("Vip");
        }

        mGrid.Reposition();
        // The panel stays hidden until Show runs SetWarList.
        this.gameObject.SetActive(false);
    }

    public void GoWar(GameObject iObj)
    {
        // mIdx was set in SetWarList and indexes mWarIDAy, not the row arrays.
        int aIdx = iObj.GetComponent<MItem>().mIdx;

        // The id range picks the data table: below 20000 are plain wars, 20000 to 29999 have time
        // and use limits, and 30000 and up come from the TFileYYWar table.
        if (mWarIDAy[aIdx] < 20000)
        {
            TFileWarDataC aWarData = TFileWar.Self.FindWar(mWarIDAy[aIdx]);
            //20150212将能量消耗减半
            System.DayOfWeek aDay = GManData.mSeverTime.DotNETDateTime.DayOfWeek;
            // On weekends the energy needed is ENG / 2 with integer division, matching the halved
            // cost SetWarList shows. Example: ENG 15 needs only 7 energy.
            if (aDay == System.DayOfWeek.Saturday || aDay == System.DayOfWeek.Sunday)
            {
                if (aWarData.ENG / 2 > GManData.mPlayer.Energy)
                {
                    Debug.Log("能量不足");
                    MInfoBox.Self.ShowMessage(200100.ToUIText(), string.Empty, TMainUIManger.Self.mUI.STABtnEvent);
                    return;
                }
            }
            else
            {
                if (aWarData.ENG > GManData.mPlayer.Energy)
                {
                    Debug.Log("能量不足");
                    MInfoBox.Self.ShowMessage(200100.ToUIText(), string.Empty, TMainUIManger.Self.mUI.STABtnEvent);
                    return;
                }
            }

            // Plain wars go on to the normal friend-help setup once the energy check passes.
            TFriendHelpManager.Self.mUI.SetFriendHelp();
        }
        else if (mWarIDAy[aIdx] >= 20000 && mWarIDAy[aIdx] < 30000)
        {
            TFileWarDataC aWarData = TFileWar.Self.FindWar(mWarIDAy[aIdx]);
            // UseIDX is a 1-based slot in the player's BPSAy, so every access subtracts 1.
            TFileMissonBonusTimeC aData = TFileMBonusTime.Self.mData.FindData(mWarIDAy[aIdx]);
            // If the slot was tracking a different war, it is switched to this one and its use
            // count resets to 0.
            if (mWarIDAy[aIdx] != GManData.mPlayer.BPSAy[aData.UseIDX - 1].WID)
            {
                GManData.mPlayer.BPSAy[aData.UseIDX - 1].WID = mWarIDAy[aIdx];
                GManData.mPlayer.BPSAy[aData.UseIDX - 1].Count = 0;
            }
            // Blocks entry once uses reach the limit. Example: MUseNum 3 and Count 3 shows message
            // 200018 and returns.
            if (aData.MUseNum <= GManData.mPlayer.BPSAy[aData.UseIDX - 1].Count)
            {
                MInfoBox.Self.ShowMessage(200018.ToUIText(), string.Empty, null);
                return;
            }
            // This range has no weekend discount; the full ENG is required.
            if (aWarData.ENG > GManData.mPlayer.Energy)
            {
                Debug.Log("能量不足");
                MInfoBox.Self.ShowMessage(200100.ToUIText(), string.Empty, TMainUIManger.Self.mUI.STABtnEvent);
                return;
            }
            TFriendHelpManager.Self.mUI.SetFriendHelp();
        }
        else if (mWarIDAy[aIdx] >= 30000)
        {
            // Requirements are checked in order VIP, reputation (RLMS), then energy, and the first
            // one that fails shows its message and returns.
            TFileYYWarDataC aData = TFileYYWar.Self.mWar.FindData(mWarIDAy[aIdx]);

            if (GManData.mPlayer.KeepData.VIP < aData.VLM)
            {
                Debug.Log("VIP不足");
                MInfoBox.Self.ShowMessage(200185.ToUIText(), string.Empty, null);
                return;
            }

            if (GManData.mPlayer.Reputation  < aData.RLMS)
            {
                Debug.Log("名聲不足");
                MInfoBox.Self.ShowMessage(200187.ToUIText(), string.Empty, null);
                return;
            }

            if (aData.ENG > GManData.mPlayer.Energy)
            {
                Debug.Log("能量不足");
                MInfoBox.Self.ShowMessage(200100.ToUIText(), string.Empty, TMainUIManger.Self.mUI.STABtnEvent);
                return;
            }
            // Passes the war's HMT and NMN data to the friend-help screen instead of the plain
            // setup.
            TFriendHelpManager.Self.mUI.SetYYHelp(aData.HMT, aData.NMN);
        }

        // Runs only after every check passed; it records the selected war and moves the lobby into
        // war state.
        TFileWar.sNowWarID = mWarIDAy[aIdx];
        TMainUIManger.sLobbyState = eLobby.War;

        if(Camera.mainCamera != null)
        {
            // Switches the main camera to perspective before the next screen opens.
            Camera.mainCamera.orthographic = false;
        }

        TFriendHelpManager.Self.mUI.gameObject.SetActive(true);

        // While game mark 1 is unset, the new-user guide advances to battle step 3.
        if (!GManData.mPlayer.GameMark.Is(1))
        {
            MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_WaitToBattleStep_3;
        }

        UnShow();

        // Hides this panel and opens friend help; the key "SecondWarToFriendHelp" names the way
        // back.
        TMainUIManger.Self.mUI.RetrunBack(TFriendHelpManager.Self.mUI.gameObject, "SecondWarToFriendHelp");
        
    }

    /// <summary>
    /// Shows the panel again without rebuilding the rows, so the list keeps its last contents.
    /// </summary>
    public void FreindHelpToSecondWar()
    {
        TMainUIManger.Self.mUI.mNowUI = this;
        this.Show();
        // Restores the back button so it again leads to the main war screen with this war's name.
        TMainUIManger.Self.BackBtn("SecondWarToMainWar", TSecondWarManager.Self.mUI.gameObject, mWarName);
    }

    public void SecondWarToMainWar()
    {
        TMainUIManger.Self.mUI.RetrunBack(null,string.Empty);
        // Slides the panel 724.29 units along x and passes the name of ToMainWar, which hides this
        // panel and shows the main war UI.
        this.Move(gameObject, "ToMainWar", new Vector3(724.29f,0,0));

    }

    public void Show(int[] iDataIDAy,string iWarName, int iWarKind)
    {
        TMainUIManger.Self.mUI.mNowUI = this;
        // Stored as the caller's array, not a copy; SetWarList reads it over several frames.
        mWarIDAy = iDataIDAy;
        mWarKind = iWarKind;
        mWarName = iWarName;
        // SetWarList waits for boss pictures between rows, so it runs as a coroutine.
        MGameSys.DoStartCoroutine(SetWarList());
    }

    public IEnumerator SetWarList()
    {
        // aCount is the next free row; aLevel is the unlock value, NFID for kind 0 and reputation
        // for kind 3.
        int aCount = 0;
        int aLevel = 0;
        this.gameObject.SetActive(true);
        // Hides every row first; only rows filled below are made active again.
        mGrid.SetActiveRecursively(false);
        mGrid.gameObject.active = true;

        if (mWarKind == 0)
        {
            aLevel = GManData.mPlayer.NFID;
        }
        else if (mWarKind == 3)
        {
            aLevel = (int)GManData.mPlayer.Reputation;
        }

        // Walks the ids from last to first, so the last id fills row 0. Example: ids {101,102,103}
        // with NFID 102 skip 103, put 102 in row 0 marked "New" and 101 in row 1 marked "Clear";
        // their mIdx values are 1 and 0.
        for (int i = mWarIDAy.Length - 1; i >= 0; i--)
        {
            //如果是主線關
            if (mWarKind == 0)
            {
                if (mWarIDAy[i] > aLevel)
                    continue;
                if (mWarIDAy[i] == aLevel)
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
            }
            else if (mWarKind == 3)
            {
                // Rows of kind 3 are hidden until reputation reaches the war's RLM; GoWar checks
                // the RLMS field instead.
                if (TFileYYWar.Self.mWar.FindData(mWarIDAy[i]).RLM  > aLevel)
                    continue;
                mNewClearAy[aCount].gameObject.SetActive(false);
            }
            // 如果没有打过初始化新手引导关卡
            else if (!GManData.mPlayer.GameMark.Is(1))
            {
                //如果是精英關
                if (mWarKind == 1)
                {
                    aLevel = GManData.mPlayer.NFID;
                    if (mWarIDAy[i] > aLevel)
                        continue;
                    if (mWarIDAy[i] == aLevel)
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
                }                
            }
            else
            {
                // Once game mark 1 is set, kinds 1 and 2 show no New or Clear mark and are not
                // filtered by NFID.
                mNewClearAy[aCount].gameObject.SetActive(false);
            }

            // The row is made active before it is filled; a kind 2 row that fails its time check
            // is hidden again.
            mWarItemAy[aCount].SetActiveRecursively(true);
            if (mWarKind == 1)
            {

                TFileWarDataC aData = TFileWar.Self.FindWar(mWarIDAy[i]);
                // Kind 1 rows show zero battles and zero energy instead of values from the table.
                mBattleNumAy[aCount].text = 0.ToString().ToHtmlColor("#66ffff");
                mEnergyNumAy[aCount].text = 0.ToString().ToHtmlColor("#66ff00");
                mWarTextAy[aCount].text = TUITextManager.Self.GetUIText(aData.SWNID).ToHtmlColor("#ffff99");
                // Waits for the boss picture before the next row, so rows fill one at a time.
                yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mBossPicAy[aCount], (int)aData.Boss, aData.EID));
                mRequtionAy[aCount].gameObject.SetActive(false);
                mVipAy[aCount].gameObject.SetActive(false);
                mBonusPicAy[aCount].gameObject.SetActive(false);
                mBonusPic2Ay[aCount].gameObject.SetActive(false);
                mBonusWordAy[aCount].gameObject.SetActive(false);
            }
            else if (mWarKind == 2)
            {

                TFileWarDataC aData = TFileWar.Self.FindWar(mWarIDAy[i]);
                TFileMissonBonusTimeC aBonusTime = TFileMBonusTime.Self.mData.FindData(mWarIDAy[i]);
                // A nonzero WKD means a daily hour window, inclusive at both ends. Example: with
                // WStartH 12 and WEndH 14, hours 12 to 14 show and hour 15 hides the row;
                // otherwise the row shows only between StartT and EndT.
                if (aBonusTime.WKD != 0)
                {
                    int aHour = GManData.mSeverTime.DotNETDateTime.Hour;
                    if (aBonusTime.WStartH > aHour || aBonusTime.WEndH < aHour)
                    {
                        mWarItemAy[aCount].SetActiveRecursively(false);
                        // aCount is not advanced, so the next id reuses this row.
                        continue;
                    }
                }
                else
                {
                    if (!(GManData.mSeverTime.DotNETDateTime >= aBonusTime.StartT.DotNETDateTime &&
                        GManData.mSeverTime.DotNETDateTime <= aBonusTime.EndT.DotNETDateTime))
                    {
                        mWarItemAy[aCount].SetActiveRecursively(false);
                        continue;
                    }
                }
                mEnergyNumAy[aCount].text = aData.ENG.ToString().ToHtmlColor("#66ff00");
                mBonusPicAy[aCount].gameObject.SetActive(false);
                mBonusPic2Ay[aCount].gameObject.SetActive(false);
                mBonusWordAy[aCount].gameObject.SetActive(false);
                mBattleNumAy[aCount].text = aData.WAN.ToString().ToHtmlColor("#66ffff");
                mWarTextAy[aCount].text = TUITextManager.Self.GetUIText(aData.SWNID).ToHtmlColor("#ffff99");
                mNewClearAy[aCount].gameObject.SetActive(false);
                // Applies the same slot reset as GoWar so the count shown belongs to this war.
                if (GManData.mPlayer.BPSAy[aBonusTime.UseIDX - 1].WID != aData.ID)
                {
                    GManData.mPlayer.BPSAy[aBonusTime.UseIDX - 1].Count = 0;
                    GManData.mPlayer.BPSAy[aBonusTime.UseIDX - 1].WID = aData.ID;
                }
                // At the limit the label shows text 200316; otherwise it shows uses as
                // "Count/MUseNum", such as "1/3".
                if (GManData.mPlayer.BPSAy[aBonusTime.UseIDX - 1].Count >= aBonusTime.MUseNum)
                {
                    mRequtionAy[aCount].text = (200154.ToUIText() + ": " + 200316.ToUIText()).ToHtmlColor("#FFFFFF");
                }
                else
                {
                    mRequtionAy[aCount].text = (200154.ToUIText() + ": " + GManData.mPlayer.BPSAy[aBonusTime.UseIDX - 1].Count + "/" + aBonusTime.MUseNum).ToHtmlColor("#FFFFFF");
                }
                mVipAy[aCount].gameObject.SetActive(false);
                yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mBossPicAy[aCount], (int)aData.Boss, aData.EID)); 
            }
            else if (mWarKind == 0)
            {
                TFileWarDataC aData = TFileWar.Self.FindWar(mWarIDAy[i]);
                mEnergyNumAy[aCount].text = aData.ENG.ToString().ToHtmlColor("#66ff00");
                System.DayOfWeek aDay = GManData.mSeverTime.DotNETDateTime.DayOfWeek;

                // Each weekday sets its own bonus icon and multiplier text, and only Wednesday
                // shows the second icon as well.
                switch (aDay)
                {
                    case System.DayOfWeek.Monday:
                        mBonusPicAy[aCount].spriteName = "ThingPic_0017";
                        mBonusWordAy[aCount].text = @"x2";
                        mBonusPicAy[aCount].gameObject.SetActive(true);
                        mBonusPic2Ay[aCount].gameObject.SetActive(false);
                        mBonusWordAy[aCount].gameObject.SetActive(true);
                        break;
                    case System.DayOfWeek.Tuesday:
                        mBonusPicAy[aCount].spriteName = "ThingPic_0019";
                        mBonusWordAy[aCount].text = @"x2";
                        mBonusPicAy[aCount].gameObject.SetActive(true);
                        mBonusPic2Ay[aCount].gameObject.SetActive(false);
                        mBonusWordAy[aCount].gameObject.SetActive(true);
                        break;
                    case System.DayOfWeek.Wednesday:
                        mBonusPicAy[aCount].spriteName = "ThingPic_0019";
                        mBonusPic2Ay[aCount].spriteName = "ThingPic_0018";
                        mBonusWordAy[aCount].text = @"x1.5";
                        mBonusPicAy[aCount].gameObject.SetActive(true);
                        mBonusPic2Ay[aCount].gameObject.SetActive(true);
                        mBonusWordAy[aCount].gameObject.SetActive(true);
                        break;
                    case System.DayOfWeek.Thursday:
                        mBonusPicAy[aCount].spriteName = "ThingPic_0018";
                        mBonusWordAy[aCount].text = @"x2";
                        mBonusPicAy[aCount].gameObject.SetActive(true);
                        mBonusPic2Ay[aCount].gameObject.SetActive(false);
                        mBonusWordAy[aCount].gameObject.SetActive(true);
                        break;
                    case System.DayOfWeek.Friday:
                        mBonusPicAy[aCount].spriteName = "ThingPic_0017";
                        mBonusWordAy[aCount].text = @"x1.5";
                        mBonusPicAy[aCount].gameObject.SetActive(true);
                        mBonusPic2Ay[aCount].gameObject.SetActive(false);
                        mBonusWordAy[aCount].gameObject.SetActive(true);
                        break;
                    case System.DayOfWeek.Saturday:
                        //20150212将能量消耗减半
                        mEnergyNumAy[aCount].text = (aData.ENG / 2).ToString().ToHtmlColor("#66ff00");
                        mBonusPicAy[aCount].spriteName = "ThingPic_0020";
                        mBonusWordAy[aCount].text = @"/2";
                        mBonusPicAy[aCount].gameObject.SetActive(true);
                        mBonusPic2Ay[aCount].gameObject.SetActive(false);
                        mBonusWordAy[aCount].gameObject.SetActive(true);
                        break;
                    case System.DayOfWeek.Sunday:
                        mEnergyNumAy[aCount].text = (aData.ENG / 2).ToString().ToHtmlColor("#66ff00");
                        mBonusPicAy[aCount].spriteName = "ThingPic_0020";
                        mBonusWordAy[aCount].text = @"/2";
                        mBonusPicAy[aCount].gameObject.SetActive(true);
                        mBonusPic2Ay[aCount].gameObject.SetActive(false);
                        mBonusWordAy[aCount].gameObject.SetActive(true);
                        break;

                }
                mBattleNumAy[aCount].text = aData.WAN.ToString().ToHtmlColor("#66ffff");
                mWarTextAy[aCount].text = TUITextManager.Self.GetUIText(aData.SWNID).ToHtmlColor("#ffff99");
                mRequtionAy[aCount].gameObject.SetActive(false);
                mVipAy[aCount].gameObject.SetActive(false);
                yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mBossPicAy[aCount], (int)aData.Boss, aData.EID)); 
            }
            else if (mWarKind == 3)
            {
                TFileYYWarDataC aYYData = TFileYYWar.Self.mWar.FindData(mWarIDAy[i]);
                mEnergyNumAy[aCount].text = aYYData.ENG.ToString().ToHtmlColor("#66ff00");
                mWarTextAy[aCount].text = TUITextManager.Self.GetUIText(aYYData.SNAID).ToHtmlColor("#ffff99");
                mBattleNumAy[aCount].text = aYYData.WAN.ToString().ToHtmlColor("#66ffff");
                mBonusPicAy[aCount].gameObject.SetActive(false);
                mBonusPic2Ay[aCount].gameObject.SetActive(false);
                mBonusWordAy[aCount].gameObject.SetActive(false);
                mNewClearAy[aCount].gameObject.SetActive(false);
                // Shows the required reputation (RLMS) formatted by GetMoneyStr.
                mRequtionAy[aCount].text = (TUITextManager.Self.GetUIText(200157) + ":" + aYYData.RLMS.GetMoneyStr()).ToHtmlColor("#FFFFFF");
                // A VLM of 0 means no VIP requirement, so the VIP label is hidden.
                if (aYYData.VLM != 0)
                {
                    mVipAy[aCount].text = (TUITextManager.Self.GetUIText(200179) + aYYData.VLM).ToHtmlColor("#FF0000");
                }
                else
                {
                    mVipAy[aCount].gameObject.SetActive(false);
                }
                // Uses the MID of the fifth HMT entry as the boss picture.
                yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mBossPicAy[aCount], aYYData.HMT[4].MID));
            }
            // Links the row to its source index so GoWar finds the right id.
            mItemAy[aCount].mIdx = i;
            aCount++;
        }


        mGrid.Reposition();
        // Repositions only the active rows and scrolls the list back to its start.
        mDraggablePanel.ResetPosition();

        // With fewer than 5 rows, the drag component is turned off on every row so the short list
        // does not scroll.
        if (aCount < 5)
        {
            for (int i=0;i<mWarItemAy.Length;i++)
            {
                mWarItemAy[i].enabled = false;
            }
        }
        else
        {
            for (int i = 0; i < mWarItemAy.Length; i++)
            {
                mWarItemAy[i].enabled = true;
            }
        }

        if (mWarKind == 3)
        {
            string ReputationStr;
            // Values above 1000 show as whole thousands with "K". Example: 2500 shows "2K", and
            // exactly 1000 stays "1000".
            if (aLevel > 1000)
            {
                ReputationStr = (aLevel / 1000).ToString() + "K";
            }
            else
            {
                ReputationStr = aLevel.ToString();
            }



            TMainUIManger.Self.BackBtn("SecondWarToMainWar", TSecondWarManager.Self.mUI.gameObject, mWarName, string.Empty, TSecondWarManager.Self.mUI.gameObject, ReputationStr, 0);
            // Reuses the right button's "New" sprite as a reputation icon, borrowing the atlas
            // from row 0's New sprite and hiding the button background.
            UISprite pic = TMainUIManger.Self.mUI.mRightBtn.GetComponent<UISprite>("New");
            TMainUIManger.Self.mUI.mRightBtn.GetComponent<UISprite>("Background").gameObject.SetActive(false);
            pic.gameObject.SetActive(true);
            pic.atlas = mNewClearAy[0].atlas;
            pic.spriteName = "ThingPic_0021";
            pic.LocalScale(new Vector3(50f, 50f, 1f));
            pic.LocalPostion(new Vector3(-70.00002f, -1.637848f, -35.84752f));
        }
        else
        {
            TMainUIManger.Self.BackBtn("SecondWarToMainWar", TSecondWarManager.Self.mUI.gameObject, mWarName);
        }


        // Shows the panel and calls ShowFinish when that finishes.
        Show(gameObject, "ShowFinish");

    }

    public void FreeUI()
    {
        // Destroys the whole panel, all built rows included.
        Destroy(gameObject);
    }

    private void SetNewScale()
    {
        // Built on the template before cloning so every new row has a tween; it ping-pongs between
        // 70x35 and 80x45 every 0.5 s while SetWarList has it enabled.
        mScaleNewAy[0] = mNewClearAy[0].AddComponent<TweenScale>();
        mScaleNewAy[0].from = new Vector3(70, 35, 1);
        mScaleNewAy[0].to = new Vector3(80, 45, 1);
        mScaleNewAy[0].style = UITweener.Style.PingPong;
        mScaleNewAy[0].duration = 0.5f;
        mScaleNewAy[0].enabled = false;
    }

    /// <summary>
    /// Called by name from the slide started in SecondWarToMainWar.
    /// </summary>
    void ToMainWar()
    {
        this.gameObject.SetActive(false);
        TMainWarUIManager.Self.Visible(true);
    }

    void ShowFinish()
    {

        // During the guide, the step moves to 4 only if the flag was already set; otherwise the
        // flag is set so a later ShowFinish advances it.
        if (!GManData.mPlayer.GameMark.Is(1))
        {
            if (MNewUserGuide.Self.bShowWhenSecondWarUI)
            {
                MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_WaitToBattleStep_4;
            }
            else
            {
                MNewUserGuide.Self.bShowWhenSecondWarUI = true;
            }
        }
    }
}
