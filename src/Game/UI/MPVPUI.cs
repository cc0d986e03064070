/*
 * Builds and drives the PVP arena screen: the player's rank, reputation and rewards, a list of up
 * to mMaxCount recent battle records, and up to mMaxCount rival rows with fight and simulate
 * buttons. Init must run first: it caches the scene's text meshes, clones the history and rival
 * row templates and wires their click handlers. Other code then fills the static mRivalDataAy and
 * mHistoryDataList and calls SetRivalInfo, SetHistoryContent, SetCDTime and SetAwardTime to
 * refresh the labels. Clicks turn into PVP, store or friend messages, and they set the GManData
 * and GMsgWar fields that the battle uses. The history list is static so records added while the
 * screen is absent are still shown later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MPVPUI : MBaseUI
{
    /// <summary>
    /// Countdown label to the next reward payout, written by SetAwardTime as HH:MM:SS.
    /// </summary>
    private UILabel mAwardTime;
    private TextMesh mAwardSMoney;
    private TextMesh mAwardGBrand;
    private TextMesh mAwardReputation;
    private TextMesh mAwardMoney;
    /// <summary>
    /// Reward labels for the active ranking, filled from mNowActiveRank in SetAwardInfo; the four
    /// fields above use mNowPVPRank.
    /// </summary>
    private TextMesh mActiveGBrand;
    private TextMesh mActiveReputation;

    private TextMesh mMyReputation;
    private TextMesh mMyName;
    private TextMesh mNowRankText;
    /// <summary>
    /// Created in BuildMyPVPInfo as a clone of mNowRankText, placed one row below it.
    /// </summary>
    private TextMesh mNowActiveRankText;

    private TextMesh mChallengeText;
    private TextMesh mCanChallengeNum;
    /// <summary>
    /// Public so a cooldown timer can write to it; SetCDTime formats its text.
    /// </summary>
    public TextMesh mChallengeCDTime;

    private GameObject[] mHistoryObjAy;
    private TextMesh[] mHistoryTextAy;
    /// <summary>
    /// Rival name of each history slot, indexed by ring slot like the arrays around it;
    /// LookHistoryEvent reads it to set the battle's left and right names.
    /// </summary>
    private string[] mHistoryNameAy;
    /// <summary>
    /// Per-slot marker: mIsBool is true when the player started the fight, and mIdx is the slot's
    /// current display row.
    /// </summary>
    private MItem[] mHistoryMItemAy;
    private UIButtonMessage[] mLookHistoryEventAy;
    /// <summary>
    /// Shared across instances and capped at mMaxCount by AddHistoryDataList, which drops the
    /// oldest record first.
    /// </summary>
    public static List<TPVPHistoryData> mHistoryDataList;
    /// <summary>
    /// mHistoryMsgStart is the ring slot of the oldest shown record and mHistoryMsgEnd the slot of
    /// the newest; End starts at -1 so the first record lands in slot 0.
    /// </summary>
    private int mHistoryMsgStart;
    private int mHistoryMsgEnd;
    /// <summary>
    /// Number of list entries already written into the ring, so SetHistoryContent only formats the
    /// ones added since its last call.
    /// </summary>
    public static int preHistoryListCount;
    /// <summary>
    /// Sets the length of every history and rival array and the number of cloned rows, so changing
    /// it resizes both lists.
    /// </summary>
    public static int mMaxCount = 5;

    /// <summary>
    /// Static rival data filled by other code before SetRivalInfo runs; a rival with an empty Name
    /// hides its row.
    /// </summary>
    public static TRivalData[] mRivalDataAy;
    private GameObject[] mRivalObjAy;
    private TextMesh[] mRivalNameAy;
    private TextMesh[] mRivalRankAy;
    private TextMesh[] mRivalLVAy;
    private MItem[] mRivalMItemAy;
    public static int mNowPVPRank;

    private GameObject mLeaderPic;
    private GameObject[] mRivalPicAy;

    public static int mNowActiveRank;
    public UIEventListener mCDEvent;
    public UIEventListener mBuyChanllegeEvent;

    public MPVPUI()
    {}

    /// <summary>
    /// Static storage is created only when still null, so records and rivals survive a rebuilt
    /// screen. The ring indices and preHistoryListCount are reset because the new instance's rows
    /// start empty, so the next SetHistoryContent call writes every stored record again. The three
    /// Build methods must come last, since they rely on the labels and sizes set above.
    /// </summary>
    public void Init()
    {
        if (mHistoryDataList == null)
        {
            mHistoryDataList = new List<TPVPHistoryData>();
        }
        mHistoryMsgStart = 0;
        mHistoryMsgEnd = -1;
        preHistoryListCount = 0;
        if (mRivalDataAy == null)
        {
            mRivalDataAy = new TRivalData[mMaxCount];
        }

        this.GetComponent<UILabel>("MainUi_Title/Word_Get").text = TUITextManager.Self.GetUIText(10293);
        this.GetComponent<UILabel>("MainUi_Title/Word_Title").text = TUITextManager.Self.GetUIText(10294);

        this.FindChild("Info").gameObject.LocalPostion(new Vector3(-350.2009f, 282.0001f, -80f));
        this.FindChild("MainUi_Title").gameObject.LocalPostion(new Vector3(-350.2008f, 433.2631f, -80f));
        // Dragging stays off until SetRivalInfo finds enough rivals to fill the last row.
        this.GetComponent<UIDraggablePanel>("PlayerChoose").enabled = false;
        UIEventListener aBackEvent = this.AddComponent<UIEventListener>("MainUi_Title/BackBtn");
        aBackEvent.onClick = BackBtnEvent;
        aBackEvent.GetComponent<BoxCollider>().size = new Vector3(110f, 70f, 1f);
        // Root collider size sets this screen's clickable area.
        BoxCollider aCollider = this.AddComponent<BoxCollider>();
        aCollider.size = new Vector3(650f, 1000f, 1f);

        mAwardTime = this.GetComponent<UILabel>("MainUi_Title/Word_Time");
        TextMesh aAwardText = this.GetComponent<TextMesh>("Info/Bg/Word_RankAward");
        TDynamicTextManager.Self.AddFont(aAwardText);
        aAwardText.text = TUITextManager.Self.GetUIText(200159).ToHtmlColor("#FFFF99");

        mAwardSMoney = this.GetComponent<TextMesh>("Info/Word_Coin_Num");
        TDynamicTextManager.Self.AddFont(mAwardSMoney);
        mAwardGBrand = this.GetComponent<TextMesh>("Info/Word_Gold_Num");
        TDynamicTextManager.Self.AddFont(mAwardGBrand);
        mAwardGBrand.gameObject.LocalPostion(new Vector3(475.7677f, 83.43042f, 0f));
        this.FindChild("Info/Bg/Gold").gameObject.LocalPostion(new Vector3(319.3227f, 99f, -6f));
        mAwardReputation = this.GetComponent<TextMesh>("Info/Word_Prestige1_Num");
        TDynamicTextManager.Self.AddFont(mAwardReputation);
        mAwardReputation.gameObject.LocalPostion(new Vector3(572.3591f, 83.43042f, 0f));
        this.FindChild("Info/Bg/Prestige").gameObject.LocalPostion(new Vector3(415.9141f, 97.61569f, -6f));
        mAwardMoney = this.GetComponent<TextMesh>("Info/Word_Coin_Num2");
        TDynamicTextManager.Self.AddFont(mAwardMoney);
        mAwardMoney.gameObject.LocalPostion(new Vector3(331.7714f, 83.43042f, 0f));
        UISprite aMPic = this.GetComponent<UISprite>("Info/Bg/Coin_2");
        aMPic.LocalScale(new Vector3(30f, 30f, 1f));
        aMPic.LocalPostion(new Vector3(175.3264f, 99.83011f, -6f));
        // Sprite shown next to the fourth reward amount, mAwardMoney.
        aMPic.spriteName = "ThingPic_0002";
      
        mActiveGBrand = this.GetComponent<TextMesh>("Info/Word_Gold_Num2");
        mActiveGBrand.gameObject.LocalPostion(new Vector3(192.1931f, 45.16763f, 0f));
        this.FindChild("Info/Bg/Gold_2").gameObject.LocalPostion(new Vector3(44f, 61.29626f, -6f));
        mActiveReputation = this.GetComponent<TextMesh>("Info/Word_Prestige1_Num2");
        mActiveReputation.gameObject.LocalPostion(new Vector3(432.3102f, 45.16763f, 0f));
        this.FindChild("Info/Bg/Prestige_2").gameObject.LocalPostion(new Vector3(279.9014f, 61.88678f, -6f));

        this.GetComponent<UIButton>("PlayerChoose/Frame/PVPBtn").enabled = false;
        BuildMyPVPInfo();
        BuildHistoryObj();
        BuildRivalObj();
    }

    public void Free()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Two fixed captions are destroyed because each value label below carries its own caption,
    /// which SetMyPVPInfo writes. The active-rank label has no template in the scene, so it is
    /// cloned from the rank label and re-parented beside it, which keeps it in the same layout
    /// space. The leader picture gets an empty container, which the SetPlayerPic coroutine fills.
    /// </summary>
    private void BuildMyPVPInfo()
    {
        TextMesh aOldText = this.GetComponent<TextMesh>("Info/Bg/Word_Prestige");
        Destroy(aOldText.gameObject);
        TextMesh aOldText2 = this.GetComponent<TextMesh>("Info/Bg/Word_Rank");
        Destroy(aOldText2.gameObject);
        mMyReputation = this.GetComponent<TextMesh>("Info/Word_Prestige2_Num");
        mMyReputation.gameObject.LocalPostion(new Vector3(169.6f, -41.35652f, 0f));
        TDynamicTextManager.Self.AddFont(mMyReputation);
        mMyName = this.GetComponent<TextMesh>("Info/Word_PlayerName");
        mMyName.text = GManData.mPlayer.Name;
        TDynamicTextManager.Self.AddFont(mMyName);
        mNowRankText = this.GetComponent<TextMesh>("Info/Word_Rank_Num");
        mNowRankText.gameObject.LocalPostion(new Vector3(170.4596f, -79.44228f, 0f));
        TDynamicTextManager.Self.AddFont(mNowRankText);
        mNowActiveRankText = GBuild.BuildGameObject(mNowRankText.gameObject).GetComponent<TextMesh>();
        mNowActiveRankText.transform.parent = mNowRankText.transform.parent.transform;
        mNowActiveRankText.gameObject.LocalScale(Vector3.one);
        mNowActiveRankText.gameObject.LocalPostion(new Vector3(170.4596f, -117f, 0f));
        TDynamicTextManager.Self.AddFont(mNowActiveRankText);

        mCDEvent = this.AddComponent<UIEventListener>("Info/ChallengeBtn");
        mCDEvent.onClick = CDTimeEvent;
        mChallengeText = this.GetComponent<TextMesh>("Info/ChallengeBtn/Word");
        TDynamicTextManager.Self.AddFont(mChallengeText);
        mCanChallengeNum = this.GetComponent<TextMesh>("Info/ChallengeBtn/Word_Num");
        // Hidden; the remaining challenge count is put into mChallengeText by SetChallengeNum.
        mCanChallengeNum.gameObject.SetActive(false);
        mChallengeCDTime = this.GetComponent<TextMesh>("Info/ChallengeBtn/Word_Time");
        TDynamicTextManager.Self.AddFont(mChallengeCDTime);
        // Shown in place of the challenge button by ShowPVPUI when no challenges remain.
        mBuyChanllegeEvent = this.AddComponent<UIEventListener>("Info/ChallengeBtn_2");
        mBuyChanllegeEvent.onClick = BuyChanllegeEvent;
        TextMesh aChallengeUp = this.GetComponent<TextMesh>("Info/ChallengeBtn_2/Word_1");
        aChallengeUp.text = TUITextManager.Self.GetUIText(200453).ToHtmlColor("#66FFFF");
        TDynamicTextManager.Self.AddFont(aChallengeUp);
        TextMesh aChallengeNumText = this.GetComponent<TextMesh>("Info/ChallengeBtn_2/Word_2");
        aChallengeNumText.text = TUITextManager.Self.GetUIText(200454);
        aChallengeNumText.gameObject.LocalPostion(new Vector3(-43.99918f, -9.7659f, 0f));
        TDynamicTextManager.Self.AddFont(aChallengeNumText);

        mLeaderPic = new GameObject("Soldier");
        mLeaderPic.transform.parent = this.FindChild("Info");
        mLeaderPic.LocalScale(Vector3.one);
        mLeaderPic.LocalPostion(new Vector3(124.8515f, -86.75607f, 0f));
        MGameSys.DoStartCoroutine(SetPlayerPic());
    }

    /// <summary>
    /// The leader is the first PvPTeam entry; PvPTeam values are 1-based positions in ItemAy, hence
    /// the minus one. Nothing is drawn when no TSoldierPicManager exists, and the coroutine still
    /// ends normally.
    /// </summary>
    private IEnumerator SetPlayerPic()
    {
        TSaveItem aLeader = GManData.mPlayer.ItemAy[GManData.mPlayer.PvPTeam[0] - 1];
        if (TSoldierPicManager.Self != null)
            yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mLeaderPic, (int)aLeader.ID, true, true, aLeader.Lv, GManData.GetWeaponID(GManData.mPlayer.PvPTeam[0] - 1), aLeader.FWP, aLeader.EMK, aLeader.Mark));
    }

    /// <summary>
    /// Each label is a UI caption, a colon and a value, for example rank 12 gives caption + ":12".
    /// </summary>
    public void SetMyPVPInfo()
    {
        mNowRankText.text = TUITextManager.Self.GetUIText(200448) + ":" + mNowPVPRank;
        mMyReputation.text = TUITextManager.Self.GetUIText(200157) + ":" + GManData.mPlayer.Reputation;
        mNowActiveRankText.text = TUITextManager.Self.GetUIText(200449) + ":" + mNowActiveRank;
    }

    /// <summary>
    /// Reward amounts are looked up by current rank, so this must run after mNowPVPRank and
    /// mNowActiveRank are set; SetRivalInfo calls it for that reason.
    /// </summary>
    public void SetAwardInfo()
    {
        mAwardReputation.text = TPVPRankAwardManager.Self.GetReputation(mNowPVPRank).ToString().ToHtmlColor("#FFFF99");
        mAwardSMoney.text = TPVPRankAwardManager.Self.GetSMoney(mNowPVPRank).ToString().ToHtmlColor("#FFFF99");
        mAwardGBrand.text = TPVPRankAwardManager.Self.GetGBrand(mNowPVPRank).ToString().ToHtmlColor("#FFFF99");
        mAwardMoney.text = TPVPRankAwardManager.Self.GetMoney(mNowPVPRank).ToString().ToHtmlColor("#FFFF99");
     
        mActiveGBrand.text = TPVPRankAwardManager.Self.GetActiveGBrand(mNowActiveRank).ToString().ToHtmlColor("#FFFF99");
        mActiveReputation.text = TPVPRankAwardManager.Self.GetActiveReputation(mNowActiveRank).ToString().ToHtmlColor("#FFFF99");
    
    }

    public void SetChallengeNum()
    {
        mChallengeText.text = string.Format(TUITextManager.Self.GetUIText(200483), TPVPTime.GetChallengeNum().ToString().ToHtmlColor("#FFFF99"));
    }

    /// <summary>
    /// Hours are always written as 00, and minutes and seconds are zero-padded to two digits; for
    /// example 3 minutes 7 seconds gives "00:03:07".
    /// </summary>
    public void SetCDTime(byte iMinute, byte iSecond)
    {
        string aTime = "00:";
        if ((int)iMinute > 9)
            aTime += iMinute;
        else
            aTime += "0" + iMinute;
        aTime += ":";
        if ((int)iSecond > 9)
            aTime += iSecond;
        else
            aTime += "0" + iSecond;
        mChallengeCDTime.text = aTime.ToHtmlColor("#66FFFF");
    }

    /// <summary>
    /// Splits a second count into hours, minutes and seconds with zero padding; for example 3725
    /// gives 3725/3600 = 1 hour, 125/60 = 2 minutes, 125%60 = 5 seconds, shown as "01:02:05".
    /// </summary>
    public void SetAwardTime(double iAwardTime)
    {
        byte aH = (byte)(iAwardTime / 3600);
        string aHS;
        if ((int)aH > 9)
            aHS = aH.ToString();
        else
            aHS = "0" + aH.ToString();
        byte aM = (byte)(iAwardTime % 3600 / 60);
        string aMS;
        if ((int)aM > 9)
            aMS = aM.ToString();
        else
            aMS = "0" + aM.ToString();
        byte aS = (byte)(iAwardTime % 3600 % 60);
        string aSS;
        if ((int)aS > 9)
            aSS = aS.ToString();
        else
            aSS = "0" + aS.ToString();
        mAwardTime.text = aHS + ":" + aMS + ":" + aSS;
    }

    /// <summary>
    /// Static so records can arrive while no screen exists. When the list is full the oldest record
    /// is removed, and preHistoryListCount drops by one so it still marks where the unrendered
    /// records begin; for example with 5 rendered and one added, it becomes 4 and the render loop
    /// formats only index 4. The UI is refreshed only when the manager's screen has already built
    /// its rows.
    /// </summary>
    public static void AddHistoryDataList(TPVPHistoryData iData)
    {
        if (mHistoryDataList == null)
        {
            mHistoryDataList = new List<TPVPHistoryData>();
        }
        if (mHistoryDataList.Count >= mMaxCount)
        {
            mHistoryDataList.RemoveAt(0);
            if (preHistoryListCount > 1)
                preHistoryListCount--;
        }
        mHistoryDataList.Add(iData);
        if (TPVPManager.Self != null)
            if (TPVPManager.Self.mUI != null)
                if (TPVPManager.Self.mUI.mHistoryObjAy != null)
                    TPVPManager.Self.mUI.SetHistoryContent();
    }

    /// <summary>
    /// Row 0 is the scene template; the collider is added to it before cloning so each clone gets
    /// the same click area. Every row starts hidden and empty, because SetHistoryContent treats an
    /// empty text as an unused slot. Clicks reach LookHistoryEvent through UIButtonMessage by
    /// method name, so renaming that method breaks the link silently.
    /// </summary>
    private void BuildHistoryObj()
    {
        mHistoryTextAy = new TextMesh[mMaxCount];
        mHistoryObjAy = new GameObject[mMaxCount];
        mHistoryNameAy = new string[mMaxCount];
        mHistoryMItemAy = new MItem[mMaxCount];
        mLookHistoryEventAy = new UIButtonMessage[mMaxCount];
        mHistoryObjAy[0] = this.FindChild("History").gameObject;
        BoxCollider aBC = mHistoryObjAy[0].AddComponent<BoxCollider>();
        aBC.center = new Vector3(163f, -27f, 0f);
        aBC.size = new Vector3(327.1218f, 47f, 1f);
        for (int i = 1; i < mMaxCount; i++)
        {
            mHistoryObjAy[i] = GBuild.BuildGameObject(mHistoryObjAy[0]);
            mHistoryObjAy[i].transform.parent = transform;
            mHistoryObjAy[i].LocalScale(Vector3.one);
        }
        for (int i = 0; i < mMaxCount; i++)
        {
            mHistoryTextAy[i] = mHistoryObjAy[i].GetComponent<TextMesh>("Word_You");
            TDynamicTextManager.Self.AddFont(mHistoryTextAy[i]);
            mHistoryTextAy[i].gameObject.LocalPostion(new Vector3(5.782543f, -28.32407f, 15.96927f));
            mHistoryTextAy[i].text = string.Empty;
            TextMesh aHNameText = mHistoryObjAy[i].GetComponent<TextMesh>("Word_Name");
            aHNameText.text = string.Empty;
            TextMesh aHResultText = mHistoryObjAy[i].GetComponent<TextMesh>("Word_WinLose");
            aHResultText.text = string.Empty;
            mHistoryObjAy[i].SetActive(false);
            mHistoryMItemAy[i] = mHistoryObjAy[i].AddComponent<MItem>();
            mLookHistoryEventAy[i] = mHistoryObjAy[i].AddComponent<UIButtonMessage>();
            mLookHistoryEventAy[i].trigger = UIButtonMessage.Trigger.OnClick;
            mLookHistoryEventAy[i].target = gameObject;
            mLookHistoryEventAy[i].functionName = "LookHistoryEvent";
        }
    }

    /// <summary>
    /// The first loop writes each new record into the ring slot after mHistoryMsgEnd. Once the ring
    /// wraps onto a filled start slot, the start moves forward, so the oldest text is overwritten;
    /// for example the sixth record goes into slot 0 and the start moves to 1. The second loop then
    /// places rows oldest first from the start slot and records each row's display index in mIdx.
    /// </summary>
    public void SetHistoryContent()
    {
        for (int i = preHistoryListCount; i < mHistoryDataList.Count; i++)
        {
            DateTime aTimeNow = GManData.mSeverTime.DotNETDateTime;
            TPVPHistoryData aHistory = mHistoryDataList[i];
            double aTimeTotal = (aTimeNow - aHistory.HisDateTime.DotNETDateTime).TotalSeconds;
            string aTimeS = string.Empty;
            // Age text: under an hour a fixed text; under a day whole hours, for example 7300 s
            // gives 2; otherwise whole days, for example 200000 s gives 2.
            if (aTimeTotal < 3600)
                aTimeS = TUITextManager.Self.GetUIText(200163);
            else if (aTimeTotal > 3600 && aTimeTotal < (60 * 60 * 24))
                aTimeS = ((int)(aTimeTotal / 3600)) + TUITextManager.Self.GetUIText(200167);
            else
                aTimeS = ((int)(aTimeTotal / (3600 * 24))) + TUITextManager.Self.GetUIText(200164);

            mHistoryMsgEnd = (mHistoryMsgEnd + 1) % mMaxCount;
            if (mHistoryMsgEnd == mHistoryMsgStart && mHistoryTextAy[mHistoryMsgStart].text != string.Empty)
                mHistoryMsgStart = (mHistoryMsgStart + 1) % mMaxCount;

            // In the first two results the player started the fight, so the sentence starts with
            // the player's caption and mIsBool is true. In the rival cases it starts with the
            // rival's name and mIsBool is false.
            if (mHistoryDataList[i].Result == ePVPResult.IWin)
            {
                mHistoryTextAy[mHistoryMsgEnd].text = TUITextManager.Self.GetUIText(200153) + aTimeS + TUITextManager.Self.GetUIText(200154) + " " + mHistoryDataList[i].RivalName.ToHtmlColor("#99FF00") + " " + TUITextManager.Self.GetUIText(200155).ToHtmlColor("#00FFFF");
                mHistoryMItemAy[mHistoryMsgEnd].mIsBool = true;
            }
            else if (mHistoryDataList[i].Result == ePVPResult.IFailure)
            {
                mHistoryTextAy[mHistoryMsgEnd].text = TUITextManager.Self.GetUIText(200153) + aTimeS + TUITextManager.Self.GetUIText(200154) + " " + mHistoryDataList[i].RivalName.ToHtmlColor("#99FF00") + " " + TUITextManager.Self.GetUIText(200156).ToHtmlColor("#00FFFF");
                mHistoryMItemAy[mHistoryMsgEnd].mIsBool = true;
            }
            else if (mHistoryDataList[i].Result == ePVPResult.RivalFailure)
            {
                mHistoryTextAy[mHistoryMsgEnd].text = mHistoryDataList[i].RivalName.ToHtmlColor("#99FF00") + " " + aTimeS + TUITextManager.Self.GetUIText(200154) + TUITextManager.Self.GetUIText(200153) + " " + TUITextManager.Self.GetUIText(200155).ToHtmlColor("#00FFFF");
                mHistoryMItemAy[mHistoryMsgEnd].mIsBool = false;
            }
            else if (mHistoryDataList[i].Result == ePVPResult.RivalWin)
            {
                mHistoryTextAy[mHistoryMsgEnd].text = mHistoryDataList[i].RivalName.ToHtmlColor("#99FF00") + " " + aTimeS + TUITextManager.Self.GetUIText(200154) + TUITextManager.Self.GetUIText(200153) + " " + TUITextManager.Self.GetUIText(200156).ToHtmlColor("#00FFFF");
                mHistoryMItemAy[mHistoryMsgEnd].mIsBool = false;
            }
            mHistoryNameAy[mHistoryMsgEnd] = mHistoryDataList[i].RivalName;
        }
        preHistoryListCount = mHistoryDataList.Count;
     
        for (int i = 0; i < mHistoryDataList.Count; i++)
        {
            // The row is taken from the ring starting at the oldest slot; each row sits 47 units
            // below the previous one, so row 0 is at y 305 and row 2 at y 211.
            if (mHistoryTextAy[(mHistoryMsgStart + i) % mMaxCount].text != string.Empty)
            {
                mHistoryObjAy[(mHistoryMsgStart + i) % mMaxCount].LocalPostion(new Vector3(-25.22914f, (305 - 47 * i), -100f));
                mHistoryObjAy[(mHistoryMsgStart + i) % mMaxCount].SetActive(true);
                mHistoryMItemAy[(mHistoryMsgStart + i) % mMaxCount].mIdx = i;
            }
            else
                mHistoryObjAy[(mHistoryMsgStart + i) % mMaxCount].SetActive(false);
        }
    }

    /// <summary>
    /// mIdx is the display row, and adding mHistoryMsgStart maps it back to the ring slot. mIsBool
    /// decides which side of the battle shows the player's name. The record is requested by its
    /// distance from the newest: the newest row sends 1 and the oldest sends the list count.
    /// </summary>
    private void LookHistoryEvent(GameObject iObj)
    {
        int aIdx = iObj.GetComponent<MItem>().mIdx;
        int aSlot = (mHistoryMsgStart + aIdx) % mMaxCount;
        GManData.mPVPKind = 1;
        if (mHistoryMItemAy[aSlot].mIsBool)
        {
            GMsgWar.mLeftName = GManData.mPlayer.Name;
            GMsgWar.mRightName = mHistoryNameAy[aSlot];
        }
        else
        {
            GMsgWar.mLeftName = mHistoryNameAy[aSlot];
            GMsgWar.mRightName = GManData.mPlayer.Name;
        }
        GMsgPVP.Send_PVP_Msg(ePVPMsgType.Req_WarRecord, 0, false, (byte)(mHistoryDataList.Count - aIdx));
    }

    /// <summary>
    /// Rival rows mirror the history rows: the PlayerChoose/Frame template gets its collider and
    /// caption texts before cloning, and each row is stacked 120 units below the previous one. Both
    /// buttons of a row carry the row index in MItem.mID, which GoFightEvent and SimulatePvPEvent
    /// use to look up mRivalDataAy.
    /// </summary>
    private void BuildRivalObj()
    {
        mRivalObjAy = new GameObject[mMaxCount];
        mRivalNameAy = new TextMesh[mMaxCount];
        mRivalRankAy = new TextMesh[mMaxCount];
        mRivalLVAy = new TextMesh[mMaxCount];
        mRivalMItemAy = new MItem[mMaxCount];
        mRivalPicAy = new GameObject[mMaxCount];

        mRivalObjAy[0] = this.FindChild("PlayerChoose/Frame").gameObject;
        mRivalObjAy[0].GetComponent<BoxCollider>().size = new Vector3(450f,120,50);
        mRivalObjAy[0].GetComponent<BoxCollider>().center = new Vector3(-150,0,-50);

        TextMesh aRivalLab = mRivalObjAy[0].GetComponent<TextMesh>("PVPBtn/Word");
        TDynamicTextManager.Self.AddFont(aRivalLab);
        aRivalLab.text = TUITextManager.Self.GetUIText(200161);
        TextMesh aLVText = mRivalObjAy[0].GetComponent<TextMesh>("Word_Lv");
        TDynamicTextManager.Self.AddFont(aLVText);
        aLVText.text = TUITextManager.Self.GetUIText(200162) + ":";
        TextMesh aRankText = mRivalObjAy[0].GetComponent<TextMesh>("Word_Rank");
        TDynamicTextManager.Self.AddFont(aRankText);
        aRankText.text = TUITextManager.Self.GetUIText(200158);

        for (int i = 1; i < mMaxCount; i++)
        {
            mRivalObjAy[i] = GBuild.BuildGameObject(mRivalObjAy[0]);
            mRivalObjAy[i].transform.parent = this.FindChild("PlayerChoose");
            mRivalObjAy[i].LocalScale(Vector3.one);
        }

        for (int i = 0; i < mMaxCount; i++)
        {
            mRivalObjAy[i].AddComponent<UIEventListener>("PVPBtn").onClick = GoFightEvent;
            mRivalObjAy[i].AddComponent<UIEventListener>("PVPBtn_2").onClick = SimulatePvPEvent;
            mRivalObjAy[i].AddComponent<MItem>("PVPBtn").mID = i;
            mRivalObjAy[i].AddComponent<MItem>("PVPBtn_2").mID = i;
            mRivalObjAy[i].SetActive(false);
            mRivalNameAy[i] = mRivalObjAy[i].GetComponent<TextMesh>("Word_Name");
            TDynamicTextManager.Self.AddFont(mRivalNameAy[i]);
            mRivalNameAy[i].text = string.Empty;
            mRivalRankAy[i] = mRivalObjAy[i].GetComponent<TextMesh>("Word_Rank_Num");
            TDynamicTextManager.Self.AddFont(mRivalRankAy[i]);
            mRivalRankAy[i].text = string.Empty;
            mRivalLVAy[i] = mRivalObjAy[i].GetComponent<TextMesh>("Word_Lv_Num");
            TDynamicTextManager.Self.AddFont(mRivalLVAy[i]);
            mRivalLVAy[i].text = string.Empty;

            mRivalObjAy[i].LocalPostion(new Vector3(0, -120 * i, 0));
            mRivalPicAy[i] = new GameObject("Rival");
            mRivalPicAy[i].transform.parent = mRivalObjAy[i].transform;
            mRivalPicAy[i].LocalScale(Vector3.one);
            mRivalPicAy[i].LocalPostion(new Vector3(-234f, -8f, 0f));
        }
    }

    /// <summary>
    /// Runs as a coroutine so rival pictures load one after another, each row appearing only once
    /// its picture coroutine ends. Rows whose rival has an empty name stay hidden. Dragging is
    /// enabled only when the last row ends up shown, so a short list stays fixed in place.
    /// </summary>
    public IEnumerator SetRivalInfo()
    {
        SetMyPVPInfo();
        SetAwardInfo();

        for (int i = 0; i < mMaxCount; i++)
        {
            mRivalRankAy[i].text = mRivalDataAy[i].Rank.ToString();
            mRivalLVAy[i].text = mRivalDataAy[i].LV.ToString();
            mRivalNameAy[i].text = mRivalDataAy[i].Name;
            if (mRivalNameAy[i].text == string.Empty)
            {
                mRivalObjAy[i].SetActive(false);
                continue;
            }
            yield return MGameSys.DoStartCoroutine(SetRivalPic(i));
            mRivalObjAy[i].SetActive(true);
        }
        if (mRivalObjAy[mMaxCount - 1].activeSelf)
            this.GetComponent<UIDraggablePanel>("PlayerChoose").enabled = true;
        else
            this.GetComponent<UIDraggablePanel>("PlayerChoose").enabled = false;
    }

    /// <summary>
    /// A monster ID of 0 means there is no picture to draw. The weapon passed is the first EDataAy
    /// entry's ID.
    /// </summary>
    public IEnumerator SetRivalPic(int i)
    {
        TFMonsterData aMData = mRivalDataAy[i].MData;
        if (aMData.ID == 0)
            yield break;
        if (TSoldierPicManager.Self != null)
            yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mRivalPicAy[i], aMData.ID, true, true, aMData.LV, aMData.EDataAy[0].ID, aMData.FWP, aMData.EMK, aMData.Mark));
    }

    /// <summary>
    /// Refreshes the leader picture, the challenge count and any new history records before hiding
    /// the lobby and showing this screen.
    /// </summary>
    public void ToPVP()
    {
        MGameSys.DoStartCoroutine(SetPlayerPic());
        SetChallengeNum();
        SetHistoryContent();
        ShowLobbyObj(false);
        ShowPVPUI();
    }

    /// <summary>
    /// Hiding moves MainUi_Up to a higher y (673 instead of 282) rather than disabling it, and
    /// hides the lobby buttons and NPCs.
    /// </summary>
    public void ShowLobbyObj(bool iShow)
    {
        if(iShow)
            TMainUIManger.Self.mUI.FindChild("MainUi_Up").gameObject.LocalPostion(new Vector3(-350.2009f, 282.0001f, -39.23328f));
        else
            TMainUIManger.Self.mUI.FindChild("MainUi_Up").gameObject.LocalPostion(new Vector3(-350.2009f, 673.0679f, -39.23328f));
        TMainUIManger.Self.mUI.RightTopThreeBtn(iShow);
        TMainUIManger.Self.mUI.SwitchAllBtn(iShow);
        if (MNpcManager.Self != null)
            MNpcManager.Self.Visible(iShow);
    }

    /// <summary>
    /// Challenge and buy buttons are mutually exclusive: the challenge button shows only while
    /// challenges remain, and GoFightEvent reads its active state to pick a path. When returning
    /// from a PVP fight, the fight flags are cleared and the loading screen is closed.
    /// </summary>
    public void ShowPVPUI()
    {
        TMainUIManger.Self.mUI.mNowUI = this;
        TMainUIManger.sLobbyState = eLobby.PVP;
        if (TPVPTime.GetChallengeNum() > 0)
        {
            mCDEvent.gameObject.SetActive(true);
            mBuyChanllegeEvent.gameObject.SetActive(false);
        }
        else
        {
            mCDEvent.gameObject.SetActive(false);
            mBuyChanllegeEvent.gameObject.SetActive(true);
        }
        Show();
        if (GManData.bIsPVPFight)
        {
            GManData.mPVPKind = 0;
            GManData.bIsPVPFight = false;
            MGameSys.Self.LoadingIsOpen(false, eLoadAnimState.Small);
        }
    }

    public void UnShowPVPUI()
    {
        TMainUIManger.Self.mUI.mNowUI = null;
        UnShow();
    }

    /// <summary>
    /// Tells the server the player left, then restores the lobby and clears this screen as the
    /// current UI.
    /// </summary>
    private void BackBtnEvent(GameObject iObj)
    {
        GMsgPVP.Send_PVP_Msg(ePVPMsgType.Req_OUT, 0, false, 0);
        UnShow();
        ShowLobbyObj(true);
        TMainUIManger.Self.mUI.mNowUI = null;
        TMainUIManger.sLobbyState = eLobby.None;
    }

    /// <summary>
    /// Does nothing once the cooldown has run out. Otherwise it opens a confirm box whose OK sends
    /// store purchase 5, with the diamond price from GManData in the content text.
    /// </summary>
    private void CDTimeEvent(GameObject iObj)
    {
        if (TPVPTime.mCDSecond <= 0)
            return;
        TInfoBoxData aData;
        aData.BoxType = eBoxType.TwoBtn;
        aData.OkText = TUITextManager.Self.GetUIText(100001);
        aData.CancelText = TUITextManager.Self.GetUIText(100002);
        aData.TitleText = string.Empty;
        aData.IsTitle = true;
        aData.IsBlack = true;
        aData.IsTextMiddle = false;
        aData.ContentText = string.Format(TUITextManager.Self.GetUIText(200176), GManData.GetPVPCDNeedDiamond());
        aData.CancelEvent = null;
        aData.OkEvent = CDTimeZero;
        MInfoBox.Self.ShowBox(aData);
    }

    private void CDTimeZero()
    {
        GMsgStore.Send_StoreBuy_Msg(5);
    }

    /// <summary>
    /// At 20 or more challenge purchases only a message is shown. Otherwise the player confirms a
    /// purchase, and OK sends store purchase 10.
    /// </summary>
    private void BuyChanllegeEvent(GameObject iObj)
    {
        if (GManData.mPlayer.BPVPCHNum >= 20)
        {
            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200451), string.Empty, null);
            return;
        }
        TInfoBoxData aData;
        aData.BoxType = eBoxType.TwoBtn;
        aData.OkText = TUITextManager.Self.GetUIText(100001);
        aData.CancelText = TUITextManager.Self.GetUIText(100002);
        aData.TitleText = string.Empty;
        aData.IsTitle = true;
        aData.IsBlack = true;
        aData.IsTextMiddle = false;
        aData.CancelEvent = null;
        aData.ContentText = string.Format(TUITextManager.Self.GetUIText(200452), GManData.GetBuyPVPChallengeNumDia());
        aData.OkEvent = BuyChanllengeNum;
        MInfoBox.Self.ShowBox(aData);
    }

    private void BuyChanllengeNum()
    {
        GMsgStore.Send_StoreBuy_Msg(10);
    }

    /// <summary>
    /// First refuses when SMoney plus 10 would exceed 99999. With challenges left and no cooldown,
    /// it sets the battle names and kind and sends the rival's rank to enter the fight. A running
    /// cooldown opens the cooldown dialog instead, and no challenges left opens the buy dialog.
    /// </summary>
    private void GoFightEvent(GameObject iObj)
    {
        if (10 + GManData.mPlayer.SMoney > 99999)
        {
            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200202) + TUITextManager.Self.GetUIText(200356), string.Empty, null);
            return;
        }
        if (mCDEvent.gameObject.activeSelf)
        {
            if (TPVPTime.mCDSecond <= 0)
            {
                TPVPTime.bCDTimeZero = false;
                int aMID = iObj.GetComponent<MItem>().mID;
                GMsgWar.mLeftName = GManData.mPlayer.Name;
                GMsgWar.mRightName = mRivalDataAy[aMID].Name;
                GManData.mPVPKind = 1;
                GMsgPVP.Send_PVP_Msg(ePVPMsgType.Req_Into, mRivalDataAy[aMID].Rank, true, 0);
            }
            else
                CDTimeEvent(null);
        }
        else
            BuyChanllegeEvent(null);
     
    }

    /// <summary>
    /// A MainID of 0 means the rival can't be simulated, so nothing is sent. Otherwise it marks the
    /// battle kind as 3, sets the names and asks for a simulated fight against that MainID.
    /// </summary>
    private void SimulatePvPEvent(GameObject iObj)
    {
        int aMID = iObj.GetComponent<MItem>().mID;
        if (aMID > mMaxCount)
            return;
        if (mRivalDataAy[aMID].MainID == 0)
            return;
        GManData.mPVPKind = 3;
        GMsgWar.mLeftName = GManData.mPlayer.Name;
        GMsgWar.mRightName = mRivalDataAy[aMID].Name;
        GMsgFriend.Send_SimulatePVP_Msg(mRivalDataAy[aMID].MainID);
    }
}
