/*
 * Runs the reward screen shown after a battle is cleared. Init builds the child objects: a tap
 * area, ten item slots, six material slots in SiegePvE mode only, five stat rows and two avatars.
 * SetContent then fills the titles for a battle kind. ShowClearReward or ShowPVPClearReward counts
 * the rewards up, plays any level-ups, applies the rewards through GManData and hands control back
 * to TMainUIManger. The coroutines share the mCanNext/mIsContinue gate, which NextEvent opens on a
 * tap. Init must run before SetContent, because SetContent writes to the labels and objects that
 * Init looks up.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A reward screen whose counters are animated through the mLookMoney and mLookExp properties. Each
/// property setter redraws its labels, so the coroutines only have to assign values.
/// </summary>
public class MClearRewardUI : MBaseUI
{
    /// <summary>
    /// ShowClearReward spins after opening the add-friend UI until something outside this class
    /// sets this to true.
    /// </summary>
    public bool mIsAddFriend = false;
    /// <summary>
    /// When the player's GameMark bit 1 is unset, each level-up waits while this stays true.
    /// Something outside this class must clear it, and the loop sets it back to true afterwards.
    /// </summary>
    public bool bShowNewbieUI = true;
    /// <summary>
    /// Set by NextEvent, or by the two-second timer in ShowClearReward. Each wait loop resets it to
    /// false after using it.
    /// </summary>
    bool mIsContinue = false;
    /// <summary>
    /// Experience needed for the current mLV, refreshed by the mLV setter. The mLookExp setter
    /// divides by it to get the bar fill.
    /// </summary>
    ulong mNeedExp = 1;
    UISlider mEXPBar = null;
    /// <summary>
    /// Invisible click area created in Init. Clicks on it are sent to NextEvent.
    /// </summary>
    UIButtonMessage mWhiteBgEvent;
    UIButtonMessage mWhiteBgEvent2;
    TextMesh mMainWarName;
    TextMesh mSecondWarName;
    TextMesh mCoinsNum;
    TextMesh mEXPNum;
    TextMesh mNeedNum;
    TextMesh mCoinWord;
    TextMesh mExpWord;
    TextMesh mNeedWord;
    /// <summary>
    /// Ten slots in a four-column grid. They are shared by the monster pictures of a normal clear
    /// and the equipment pictures of a siege clear.
    /// </summary>
    GameObject[] mMonsterObjAy;
    GameObject mLvAnim;
    GameObject mSoldierObj;
    /// <summary>
    /// Created only when Init runs in SiegePvE mode; otherwise these stay null.
    /// </summary>
    GameObject[] mMtiralObjAy;
    TextMesh[] mMtiralCountAy;
    GameObject mMtiralObj;
    /// <summary>
    /// Stat rows shown during a level-up; SetWords fills them.
    /// </summary>
    GameObject mWordObj_Stamina;
    GameObject mWordObj_BoxNum;
    GameObject mWordObj_EBoxNum;
    GameObject mWordObj_Leadership;
    GameObject mWordObj_FriendNum;
    SangoAvatar mSoldierAvatarL;
    SangoAvatar mSoldierAvatarR;
    /// <summary>
    /// Counts Time.deltaTime during the wait loops in ShowClearReward, and passing 2 seconds ends
    /// the wait. A tap does not reset it, so any leftover time carries into the next wait.
    /// </summary>
    float mTimeCount = 0;
    int _mLookMoney;
    public int mLookMoney
    {
        get
        {
            return _mLookMoney;
        }
        set
        {
            _mLookMoney = value;
            // Every assignment rewrites the coin label in black. This includes each frame of
            // DoMoneyMove.
            mCoinsNum.text = _mLookMoney.ToString().ToHtmlColor("#000000");
        }
    }
    ulong _mLookExp;
    public ulong mLookExp
    {
        get
        {
            return _mLookExp;
        }
        set
        {
            // The label shows mExp plus the value, so experience from finished level segments
            // stays in the total. The bar shows value / mNeedExp. Example: mNeedExp 100 and value
            // 40 give a 0.4 fill and a need label of 60.
            _mLookExp = value;
            mEXPNum.text = (mExp + _mLookExp).ToString().ToHtmlColor("#000000");
            mEXPBar.sliderValue = (float)_mLookExp / mNeedExp;
            mNeedNum.text = ((int)(mNeedExp - _mLookExp)).ToString().ToHtmlColor("#66FFFF");
        }
    }
    int _mLV;
    public int mLV
    {
        get
        {
            return _mLV;
        }
        set
        {
            // Assign mLV before mLookExp, so that the bar and need label use the requirement for
            // the new level.
            _mLV = value;
            mNeedExp = TPlayerStateAddData.Self.GetData(mLV).EXP;
        }
    }
    /// <summary>
    /// Total of the experience used up by finished level-ups. The mLookExp setter adds it to the
    /// displayed number.
    /// </summary>
    ulong mExp = 0;
    /// <summary>
    /// Counts the experience of finished level segments. It is reset to 0 before each experience
    /// animation.
    /// </summary>
    int mBarExp = 0;

    /// <summary>
    /// Copies of the player's stats taken when a level-up sequence starts. SetWords moves them
    /// forward one level at a time, so each popup shows before and after values.
    /// </summary>
    ushort mTmpEnergy = 0;
    ushort mTmpMaxBoxNum = 0;
    ushort mTmpMaxEBoxNum = 0;
    ushort mTmpLeadPower = 0;
    ushort mTmpMaxFNum = 0;

    /// <summary>
    /// NextEvent only continues while this is true. Before then, a tap speeds up the game instead.
    /// </summary>
    bool mCanNext = false;

    public void Init()
    {
        // The remaining lookups need these child names to exist under this object. Every field
        // here must be assigned before SetContent or any reward coroutine runs.
        mTimeCount = 0;
        mCoinWord = this.GetComponent<TextMesh>("CoinFrame/Word_Coins");
        mExpWord = this.GetComponent<TextMesh>("EXPFrame/Word_EXP");
        mNeedWord = this.GetComponent<TextMesh>("Word_Need");
        mNeedWord.text = (TUITextManager.Self.GetUIText(10075) + ":").ToHtmlColor("#66FFFF");
        mLvAnim = this.FindChild("LvUp").gameObject;
        // Removes the LvUp object's own UIPanel and keeps it hidden until a level-up plays.
        GameObject.Destroy(mLvAnim.GetComponent<UIPanel>());
        mLvAnim.SetActive(false);

        mIsContinue = false;
        mEXPBar = this.GetComponent<UISlider>("EXPBar");
        // Builds the tap area: a 2x3 box collider whose clicks send NextEvent to this object.
        GameObject aWhiteBg = new GameObject("WhiteBg");
        this.AddChild(aWhiteBg);
        mWhiteBgEvent = aWhiteBg.AddComponent<UIButtonMessage>();
        mWhiteBgEvent.AddComponent<BoxCollider>().size = new Vector3(2, 3, 0);
        mWhiteBgEvent.target = this.gameObject;
        mWhiteBgEvent.functionName = "NextEvent";
        mWhiteBgEvent.trigger = UIButtonMessage.Trigger.OnClick;
        mWhiteBgEvent.LocalPostion(new Vector3(-25.22461f, 0, -177.2743f));
        mMainWarName = this.GetComponent<TextMesh>("Word_MainWar");
        mSecondWarName = this.GetComponent<TextMesh>("Word_SecondWar");
        mCoinsNum = this.GetComponent<TextMesh>("CoinFrame/Word_Coins_Num");
        mEXPNum = this.GetComponent<TextMesh>("EXPFrame/Word_EXP_Num");
        mNeedNum = this.GetComponent<TextMesh>("Word_Need_Num");
        // The slot parent starts at the origin here. SetContent moves it to x=850, and the reward
        // coroutines tween it back in.
        mSoldierObj = new GameObject("AllSoilder");
        this.AddChild(mSoldierObj);
        mSoldierObj.LocalPostion(Vector3.zero);
        mSoldierObj.LocalScale(Vector3.one);
        mMonsterObjAy = new GameObject[10];
        for (int i = 0; i < mMonsterObjAy.Length; i++)
        {
            mMonsterObjAy[i] = new GameObject("Soilder");
            mSoldierObj.AddChild(mMonsterObjAy[i]);
            mMonsterObjAy[i].LocalScale(Vector3.one);
            // Slot i goes to column i%4 and row i/4. Example: i=5 gives column 1, row 1, so x =
            // -190.027+114 = -76.027 and y = -138.5443-130 = -268.5443. The ten slots fill rows of
            // 4, 4 and 2.
            mMonsterObjAy[i].LocalPostion(new Vector3(-190.027f + 114 * (i % 4), -138.5443f - 130 * (i / 4), 0));
        }
        // The material objects exist only if the mode is SiegePvE when Init runs. SetContent(1)
        // and ShowPVPClearReward use them.
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
        {
            mMtiralObj = new GameObject("AllMtiral");
            this.AddChild(mMtiralObj);
            mMtiralObj.LocalPostion(Vector3.zero);
            mMtiralObj.LocalScale(Vector3.one);
            mMtiralCountAy = new TextMesh[6];
            mMtiralObjAy = new GameObject[6];
            for (int i = 0; i < mMtiralObjAy.Length; i++)
            {
                mMtiralObjAy[i] = new GameObject("Mtiral");
                mMtiralObj.AddChild(mMtiralObjAy[i]);
                mMtiralObjAy[i].LocalScale(Vector3.one);
                mMtiralObjAy[i].LocalPostion(new Vector3(-225 + 200 * (i % 3), -177f - 180 * (i / 3), 0));

                // Each count label is a copy of the need-number label, so it starts with that
                // label's style. It sits at a fixed offset from its slot in a grid of 3 columns by
                // 2 rows. Example: i=4 gives x = -181.9026+200 = 18.0974 and y = -353.31664.
                mMtiralCountAy[i] = GBuild.BuildGameObject(mNeedNum.gameObject).GetComponent<TextMesh>();
                mMtiralCountAy[i].name = "Count" + i;
                mMtiralObj.AddChild(mMtiralCountAy[i].gameObject);
                mMtiralCountAy[i].gameObject.LocalScale(new Vector3(1, 1, 1));
                mMtiralCountAy[i].gameObject.LocalPostion(new Vector3(-181.9026f + 200 * (i % 3), -173.31664f - 180 * (i / 3), 0));
            }
        }
        mWordObj_Stamina = this.gameObject.FindChild("Word_1").gameObject;
        mWordObj_BoxNum = this.gameObject.FindChild("Word_2").gameObject;
        mWordObj_EBoxNum = this.gameObject.FindChild("Word_3").gameObject;
        mWordObj_Leadership = this.gameObject.FindChild("Word_5").gameObject;
        mWordObj_FriendNum = this.gameObject.FindChild("Word_4").gameObject;
        //位置交换
        Vector3 aWordLeadshipPos = mWordObj_Leadership.transform.position;
        mWordObj_Leadership.transform.position = mWordObj_FriendNum.transform.position;
        mWordObj_FriendNum.transform.position = aWordLeadshipPos;

        // The titles are set after the swap. Each title still belongs to its own row object,
        // whichever place that row now has.
        mWordObj_Stamina.GetComponent<TextMesh>("Word_Title").text = TUITextManager.Self.GetUIText(10078);
        mWordObj_BoxNum.GetComponent<TextMesh>("Word_Title").text  = TUITextManager.Self.GetUIText(10079);
        mWordObj_EBoxNum.GetComponent<TextMesh>("Word_Title").text = TUITextManager.Self.GetUIText(10080);
        mWordObj_FriendNum.GetComponent<TextMesh>("Word_Title").text = TUITextManager.Self.GetUIText(10076);
        mWordObj_Leadership.GetComponent<TextMesh>("Word_Title").text = TUITextManager.Self.GetUIText(10077);

        // Two avatars stand on either side, turned 160 and 200 degrees about the y axis. Each gets
        // an Avatar component and then a SangoAvatar component. They are hidden until a level-up
        // needs them.
        GameObject SoldierAvatarL = new GameObject("SoldierAvatarL");
        SoldierAvatarL.transform.parent = transform;
        SoldierAvatarL.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        SoldierAvatarL.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 160.0f, 0.0f));
        SoldierAvatarL.transform.localPosition = new Vector3(-265.0f, -460.0f, -100.0f);
        SoldierAvatarL.AddComponent<Avatar>();
        mSoldierAvatarL = SoldierAvatarL.AddComponent<SangoAvatar>();

        GameObject SoldierAvatarR = new GameObject("SoldierAvatarR");
        SoldierAvatarR.transform.parent = transform;
        SoldierAvatarR.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        SoldierAvatarR.transform.localRotation = Quaternion.Euler(new Vector3(0, 200, 0));
        SoldierAvatarR.transform.localPosition = new Vector3(200, -460, -100);
        SoldierAvatarR.AddComponent<Avatar>();
        mSoldierAvatarR = SoldierAvatarR.AddComponent<SangoAvatar>();
        // The stat rows stay hidden until the first level-up.
        SetWordsActive(false);
    }

    public void Free()
    {
        // NextEvent may have left the global time scale at 3, so it is put back before the screen
        // is destroyed.
        Time.timeScale = 1.0f;
        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// aKind 0 uses GMsgWar.mBonusData and aKind 1 uses GMsgWar.mSiegeBonusData. If the selected
    /// data has WID 0, or aKind is anything else, the titles are left as they are but the level and
    /// counters below are still reset.
    /// </summary>
    public void SetContent(int aKind)
    {
        TMainUIManger.sLobbyState = eLobby.ClearMission;
        // Parks the item slots off to the right, at x=850, so they can slide in later.
        mSoldierObj.LocalPostion(new Vector3(850, 0, 0));
        if (GMsgWar.mBonusData.WID != 0 && aKind == 0)
        {
            // A WID of 30000 or more reads its names from the TFileYYWar table; lower IDs read
            // from TFileWar. The main title gets a leading "~" and the second title a trailing
            // "~".
            if (GMsgWar.mBonusData.WID >= 30000)
            {
                mMainWarName.text = ("~" + TUITextManager.Self.GetUIText(TFileYYWar.Self.mWar.FindData(GMsgWar.mBonusData.WID).MNAID)).ToHtmlColor("#000000");
                mSecondWarName.text = (TUITextManager.Self.GetUIText(TFileYYWar.Self.mWar.FindData(GMsgWar.mBonusData.WID).SNAID) + "~").ToHtmlColor("#000000");
            }
            else
            {
                mMainWarName.text = ("~" + TUITextManager.Self.GetUIText(TFileWar.Self.mWar.FindData(GMsgWar.mBonusData.WID).MWNID)).ToHtmlColor("#000000");
                mSecondWarName.text = (TUITextManager.Self.GetUIText(TFileWar.Self.mWar.FindData(GMsgWar.mBonusData.WID).SWNID) + "~").ToHtmlColor("#000000");
            }
            mCoinWord.text = TUITextManager.Self.GetUIText(10071);
            mExpWord.text = TUITextManager.Self.GetUIText(10072);
            mEXPBar.gameObject.SetActive(true);
            mNeedNum.gameObject.SetActive(true);
            mNeedWord.gameObject.SetActive(true);
        }
        else if (GMsgWar.mSiegeBonusData.WID != 0 && aKind == 1)
        {
            // Siege rewards slide the material panel in from the right. The experience bar and
            // need label are hidden, because the experience label shows reputation instead.
            mMtiralObj.LocalPostion(new Vector3(850, 0, 0));
            mMainWarName.text = ("~" + TUITextManager.Self.GetUIText(TFilePushWar.Self.mData.FindData(GMsgWar.mSiegeBonusData.WID).MWarNameID)).ToHtmlColor("#000000");
            mSecondWarName.text = (TUITextManager.Self.GetUIText(TFilePushWar.Self.mData.FindData(GMsgWar.mSiegeBonusData.WID).SWarNameID) + "~").ToHtmlColor("#000000");
            mCoinWord.text = TUITextManager.Self.GetUIText(10073);
            mExpWord.text = TUITextManager.Self.GetUIText(10074);
            mEXPBar.gameObject.SetActive(false);
            mNeedNum.gameObject.SetActive(false);
            mNeedWord.gameObject.SetActive(false);
        }

        // This order matters: mLV sets mNeedExp, then mLookExp draws the bar against it. The
        // experience label is then forced to "0" and mExp is cleared, so any value left from an
        // earlier run does not stay on screen.
        mLV = GManData.mPlayer.LV;
        mLookMoney = 0;
        mLookExp = GManData.mPlayer.EXP;
        mEXPNum.text = "0".ToHtmlColor("#000000");
        mExp = 0;
        mEXPBar.sliderValue = (float)GManData.mPlayer.EXP / mNeedExp;
    }

    /// <summary>
    /// Flow for a normal clear. It shows the titles, loads avatars if a level-up is coming, reveals
    /// the monster pictures, and counts up money and then experience. Each level-up is played in
    /// turn. The rewards are applied, friend points are granted, and control returns to the main
    /// UI.
    /// </summary>
    public IEnumerator ShowClearReward()
    {
        SetContent(0);
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(true);
        mCanNext = false;
        // Waits one frame before calling FinishWar.
        yield return true;
        TMainUIManger.Self.mUI.FinishWar();
        this.gameObject.SetActive(true);

        // Loads the celebration avatars only if current experience plus the bonus is more than the
        // requirement for the next level.
        if ((int)mNeedExp < GMsgWar.mBonusData.EXP + (int)GManData.mPlayer.EXP)
        {
            SetAvatarActive(true);
            yield return MGameSys.DoStartCoroutine(SetSoldierAvatars());
        }

        yield return MGameSys.DoStartCoroutine(MLoadUI.Self.ChangeLoadPic());
        MGameSys.Self.LoadingIsOpen(false, eLoadAnimState.None);
        yield return MGameSys.DoStartCoroutine(SetMonsterPic());
        yield return new WaitForSeconds(0.5f);
        yield return MGameSys.DoStartCoroutine(DoMoneyMove(0.8f, GMsgWar.mBonusData.MN));
        mBarExp = 0;
        // Example of the no-level-up path: need 100, player 30, bonus 50. The bar animates from 30
        // to 80.
        if ((int)mNeedExp > GMsgWar.mBonusData.EXP + (int)GManData.mPlayer.EXP)
        {
            yield return MGameSys.DoStartCoroutine(DoExpMove(0.8f, (int)GManData.mPlayer.EXP, GMsgWar.mBonusData.EXP + (int)GManData.mPlayer.EXP));
        }
        else
        {
            // Level-up path. Each pass fills the bar to mNeedExp, takes the used experience away
            // from aBonus, then celebrates and waits. mLV moves to the next level, which raises
            // mNeedExp, and the bar starts again from 0. Example: need 100, player 80, bonus 150.
            // Pass one animates 80 to 100, with aEndExp 20 and aBonus 130. If the next level needs
            // 200, the loop stops and the final animation runs 0 to 130, so the label ends at
            // 20+130.
            int aEndExp = 0;
            mTmpEnergy = GManData.mPlayer.Energy;
            mTmpMaxBoxNum = GManData.mPlayer.MaxBoxNum;
            mTmpMaxEBoxNum = GManData.mPlayer.MaxEBoxNum;
            mTmpLeadPower = GManData.mPlayer.LeadPower;
            mTmpMaxFNum = GManData.mPlayer.MaxFNum;
            // aLv is the level being reached, and SetWords uses it to look up that level's stat
            // gains.
            int aLv = GManData.mPlayer.LV + 1;
            int aPlayerExp = (int)GManData.mPlayer.EXP;
            int aBonus = GMsgWar.mBonusData.EXP;
            while ((int)mNeedExp < aPlayerExp + aBonus)
            {
                aEndExp = (int)mNeedExp - aPlayerExp;

                yield return MGameSys.DoStartCoroutine(DoExpMove(0.8f, aPlayerExp, (int)mNeedExp));
                aBonus -= aEndExp;
                mLvAnim.SetActive(true);
                SetWords(true, aLv);
                SetWordsActive(true);
                MGameSys.DoStartCoroutine(mSoldierAvatarL.PlayAnim(eSangoAnim.Cheer));
                MGameSys.DoStartCoroutine(mSoldierAvatarR.PlayAnim(eSangoAnim.Kiss));
                MGameSys.DoStartCoroutine(MGameSys.Self.mMusic.PlayEffFormStream("Lvup.wav"));
                // Taps cannot continue during the first 3 seconds of the level-up display.
                yield return new WaitForSeconds(3f);
                mCanNext = true;
                while (!mIsContinue)
                {
                    // The time scale is forced back to 1 on every frame of the wait, so a speed-up
                    // tap cannot carry over. The wait ends on a tap through NextEvent or after
                    // about 2 seconds.
                    Time.timeScale = 1.0f;
                    mTimeCount += Time.deltaTime;
                    if (mTimeCount > 2)
                    {
                        mTimeCount = 0;
                        mIsContinue = true;
                    }
                    yield return true;
                }
                mIsContinue = false;
                mCanNext = false;
                // Runs only while GameMark bit 1 is unset. The guide step depends on WarStepTmp: 3
                // or less picks RewardStep_1, anything higher picks RewardStep_2. The loop then
                // polls once per second until bShowNewbieUI is cleared outside this class.
                if (!GMark.Is(GManData.mPlayer.GameMark, 1))
                {
                    if (bShowNewbieUI)
                    {
                        if (MNewUserGuide.Self.WarStepTmp <= 3)
                            MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.RewardStep_1;
                        else
                            MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.RewardStep_2;
                    }

                    while (bShowNewbieUI)
                    {
                        yield return new WaitForSeconds(1f);
                    }
                    bShowNewbieUI = true;
                }
                mLvAnim.SetActive(false);
                SetWordsActive(false);
                // mLV++ calls the setter, which loads mNeedExp for the next level before the loop
                // condition is checked again.
                mLV++;
                aLv++;
                mExp += (ulong)aEndExp;
                mBarExp += aEndExp;
                mEXPBar.sliderValue = 0;
                aPlayerExp = 0;
            }
            SetAvatarActive(false);
            yield return MGameSys.DoStartCoroutine(DoExpMove(0.8f, aPlayerExp, aBonus));
        }
        // Slides the item slots in from x=850 to the origin.
        TweenPosition.Begin(mSoldierObj, 0.4f, Vector3.zero);
        yield return new WaitForSeconds(0.8f);

        // The counters only animated the display. The bonus reaches GManData here, after the
        // animations.
        SetData(GMsgWar.mBonusData);
        mCanNext = true;
        while (!mIsContinue)
        {
            Time.timeScale = 1.0f;
            mTimeCount += Time.deltaTime;
            if (mTimeCount > 2)
            {
                mTimeCount = 0;
                mIsContinue = true;
            }
            yield return true;
        }
        mIsContinue = false;
        this.gameObject.SetActive(false);
        ////**********增加好友功能
        uint aManID = 0;
        if (MFriendHelpUI.sShowData == null)
        {
            aManID = 0;
        }
        if (MFriendHelpUI.sShowData != null)
        {
            if (MFriendHelpUI.sShowData.Count == 0)
            {
                aManID = 0;
            }
            else
            {
                TFMonsterInfoData aFriendData = MFriendHelpUI.sShowData[MFriendHelpUI.sFriendSelectedIdx];
                aManID = aFriendData.Friend.ManID;
            }
        }
        // Friend points are handled only when the map mode's value is 0.
        if ((int)MMapChanSys.Self.mMode == 0)
        {
            // A selected friend index below 3 with a WID below 30000 grants 5 points and opens the
            // add-friend UI. The flow then waits for mIsAddFriend.
            if (MFriendHelpUI.sFriendSelectedIdx < 3 && aManID != 0 && GMsgWar.mBonusData.WID < 30000)
            {
                GManData.AddFShip(5);
                TAddFriendManager.Self.mUI.gameObject.SetActive(true);
                TAddFriendManager.Self.mUI.SetContent();
                mIsAddFriend = false;
                while (!mIsAddFriend)
                {
                    yield return true;
                }
                mIsAddFriend = false;
            }
            else if (aManID != 0)
            {
                // Points depend on hours since the friend's LastUT: [1,11) gives 10, [11,21) gives
                // 15, and 21 or more gives 20. Each grant stamps LastUT with the server time.
                // Under 1 hour gives nothing. Example: 12 hours gives 15.
                for (int i = 0; i < GManData.mPlayer.FriendAy.Length; i++)
                {
                    if (GManData.mPlayer.FriendAy[i].ManID == aManID)
                    {
                        TimeSpan aTime = GManData.mSeverTime.DotNETDateTime - GManData.mPlayer.FriendAy[i].LastUT.DotNETDateTime;
                        if (aTime.TotalHours >= 1 && aTime.TotalHours < 11)
                        {
                            GManData.AddFShip(10);
                            GManData.mPlayer.FriendAy[i].LastUT = GManData.mSeverTime;
                        }
                        else if (aTime.TotalHours >= 11 && aTime.TotalHours < 21)
                        {
                            GManData.AddFShip(15);
                            GManData.mPlayer.FriendAy[i].LastUT = GManData.mSeverTime;
                        }
                        else if (aTime.TotalHours >= 21)
                        {
                            GManData.AddFShip(20);
                            GManData.mPlayer.FriendAy[i].LastUT = GManData.mSeverTime;
                        }
                        break;
                    }
                }
            }
            else
            {
                // With no helper friend selected, 5 points are granted.
                GManData.AddFShip(5);
            }
        }

        // The celebration avatars are destroyed once the flow ends.
        GameObject.Destroy(mSoldierAvatarL.gameObject);
        GameObject.Destroy(mSoldierAvatarR.gameObject);
        //**********增加好友功能
            
        TMainUIManger.Self.mUI.FinishWar2();
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
        // Hands control back to the main UI and clears mIsGetBonus.
        GMsgWar.mIsGetBonus = false;
    }

    static Dictionary<string, int> sNameMap;
    /// <summary>
    /// Flow for a siege clear. It shows the material icons and equipment pictures, counts up
    /// silver, then shows reputation on the experience label with the bar hidden. It grants friend
    /// points, waits for taps, and applies the rewards. The waits here have no timer and only end
    /// on a tap.
    /// </summary>
    public IEnumerator ShowPVPClearReward()
    {
        SetContent(1);
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(true);
        mCanNext = false;
        yield return true;
        TMainUIManger.Self.mUI.FinishWar();
        this.gameObject.SetActive(true);
        yield return MGameSys.DoStartCoroutine(MLoadUI.Self.ChangeLoadPic());
        MGameSys.Self.LoadingIsOpen(false, eLoadAnimState.None);
        yield return MGameSys.DoStartCoroutine(SetMtrialPic());
        yield return MGameSys.DoStartCoroutine(SetEquipPic());
        yield return new WaitForSeconds(0.5f);
        yield return MGameSys.DoStartCoroutine(DoMoneyMove(0.8f, GMsgWar.mSiegeBonusData.SMN));
        mBarExp = 0;
        // Reputation counts up from 0 over 0.2 seconds, using the same label that normal clears
        // use for experience.
        yield return MGameSys.DoStartCoroutine(DoExpMove(0.2f, 0, GMsgWar.mSiegeBonusData.Reputation));

        {
            // Friend points apply only when a PVP friend is selected. Here under 11 hours gives
            // nothing, [11,21) gives 15, and 21 or more gives 20, and each grant stamps LastUT.
            if (MFriendSelect.sFriendSelectedIdx >= 0)
            {
                for (int i = 0; i < GManData.mPlayer.FriendAy.Length; i++)
                {
                    uint aManID = GManData.mPlayer.FriendAy[i].ManID;
                    TFriendPVPTeamInfoData aFriendData = MFriendSelect.sPVPShowData[MFriendSelect.sFriendSelectedIdx];
                    if (aManID == aFriendData.Friend.ManID)
                    {
                        TimeSpan aTime = GManData.mSeverTime.DotNETDateTime - GManData.mPlayer.FriendAy[i].LastUT.DotNETDateTime;
                        if (aTime.TotalHours >= 11 && aTime.TotalHours < 21)
                        {
                            GManData.AddFShip(15);
                            GManData.mPlayer.FriendAy[i].LastUT = GManData.mSeverTime;
                        }
                        else if (aTime.TotalHours >= 21)
                        {
                            GManData.AddFShip(20);
                            GManData.mPlayer.FriendAy[i].LastUT = GManData.mSeverTime;
                        }
                        break;
                    }
                }
            }

            yield return new WaitForSeconds(0.2f);
            // The material panel slides in, then the flow waits for a tap.
            TweenPosition.Begin(mMtiralObj, 0.4f, Vector3.zero);
            yield return new WaitForSeconds(0.5f);
            mIsContinue = false;
            mCanNext = true;
            while (!mIsContinue)
            {

                yield return true;
            }

            // If the first item has a nonzero ID, the materials slide out to x=-1000 and the
            // equipment slots slide in. A second tap is then needed.
            if (GMsgWar.mSiegeBonusData.ITAy[0].ID != 0)
            {
                mCanNext = false;
                TweenPosition.Begin(mMtiralObj, 0.4f, new Vector3(-1000, 0, 0));
                TweenPosition.Begin(mSoldierObj, 0.4f, Vector3.zero);
                yield return new WaitForSeconds(0.5f);
                mCanNext = true;
                mIsContinue = false;
                while (!mIsContinue)
                {

                    yield return true;
                }
            }
            mIsContinue = false;
            // Siege rewards reach GManData only after the final tap.
            SetPVPData(GMsgWar.mSiegeBonusData);
        }
        this.gameObject.SetActive(false);
        TMainUIManger.Self.mUI.FinishWar2();
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
        GMsgWar.mIsGetBonus = false;
    }

    /// <summary>
    /// Starts from the coin amount currently shown. Each value that FunMono.Line yields for
    /// (mLookMoney, iGetMoney, iTime) goes into mLookMoney on its own frame, and the setter redraws
    /// the label each time.
    /// </summary>
    public IEnumerator DoMoneyMove(float iTime, int iGetMoney)
    {
        foreach (int aMoney in FunMono.Line(mLookMoney, iGetMoney, iTime))
        {
            mLookMoney = aMoney;
            yield return true;
        }
    }

    /// <summary>
    /// Writes each value FunMono.Line yields from iSour to iDest into mLookExp, one per frame. The
    /// setter redraws the label, bar and need number.
    /// </summary>
    public IEnumerator DoExpMove(float iTime, int iSour, int iDest)
    {
        foreach (int aExp in FunMono.Line(iSour, iDest, iTime))
        {
            mLookExp = (ulong)aExp;
            yield return true;
        }
    }

    /// <summary>
    /// Called by the tap area. When mCanNext is true it ends the current wait and restores normal
    /// speed. Otherwise it sets the global time scale to 3, which also speeds up timed waits and
    /// tweens until a wait loop puts it back to 1.
    /// </summary>
    private void NextEvent()
    {
        if (mCanNext)
        {
            mIsContinue = true;
            Time.timeScale = 1.0f;
        }
        else
        {
            Time.timeScale = 3;
        }
    }

    /// <summary>
    /// Passes the money and experience of a normal clear to GManData.
    /// </summary>
    void SetData(TMissonResultSave iBonus)
    {
        GManData.SetMoney(iBonus.MN);
        GManData.SetExp(iBonus.EXP);
    }

    /// <summary>
    /// Passes the siege silver, reputation, diamonds and material counts to GManData.
    /// </summary>
    void SetPVPData(TPMissonResult iBonus)
    {
        GManData.AddSilver(iBonus.SMN);
        GManData.AddReputation(iBonus.Reputation);
        GManData.AddDimond(iBonus.Diamond);
        GManData.AddMtarial(iBonus.MaterialAy);
    }

    /// <summary>
    /// Hides all ten slots, then fills them in order with each item whose ID is nonzero. aCount
    /// only moves forward for items that are shown, so items with ID 0 leave no gap. aMark becomes
    /// 2 at the first item with Mark 1 and is never reset, so later items are also passed 2.
    /// </summary>
    private IEnumerator SetMonsterPic()
    {
        int aCount = 0;
        byte aMark = 0;
        TMissonResultItem[] mItemAy = GMsgWar.mBonusData.ITAy;

        for (int i = 0; i < mMonsterObjAy.Length; i++)
        {
            mMonsterObjAy[i].SetActive(false);
        }

        for (int i = 0; i < mItemAy.Length; i++)
        {
            if (mItemAy[i].ID == 0)
            {
                continue;
            }
            byte aEmk = 0;
            // aEmk is passed through GMark.Is, with EQK-1 and true, only for a positive EQK;
            // otherwise it stays 0.
            if(mItemAy[i].EQK > 0)
            {
               GMark.Is(ref aEmk, mItemAy[i].EQK - 1, true);
            }
            Debug.Log(mItemAy[i].EQK);
            
            if(mItemAy[i].Mark == 1)
            {
                aMark = 2;
            }
            yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mMonsterObjAy[aCount], mItemAy[i].ID, true, true, mItemAy[i].LV, 0, mItemAy[i].EQK, aEmk, aMark));
            mMonsterObjAy[aCount].SetActive(true);
            aCount++;
        }
    }

    /// <summary>
    /// Same packing as SetMonsterPic, but uses the siege items and equipment pictures. The aMark
    /// value carries over to later items in the same way.
    /// </summary>
    private IEnumerator SetEquipPic()
    {
        int aCount = 0;
        byte aMark = 0;
        TMissonResultItem[] mItemAy = GMsgWar.mSiegeBonusData.ITAy;

        for (int i = 0; i < mMonsterObjAy.Length; i++)
        {
            mMonsterObjAy[i].SetActive(false);
        }

        for (int i = 0; i < mItemAy.Length; i++)
        {
            if (mItemAy[i].ID == 0)
            {
                continue;
            }
            if (mItemAy[i].Mark == 1)
            {
                aMark = 2;
            }
            yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(mMonsterObjAy[aCount], mItemAy[i].ID, true, true, mItemAy[i].LV, aMark));
            mMonsterObjAy[aCount].SetActive(true);
            aCount++;
        }
    }

    /// <summary>
    /// Slot i, for i below 5, shows picture 8011+i with MaterialAy[i] as its count. The sixth slot
    /// shows picture 8001 with the diamond count.
    /// </summary>
    private IEnumerator SetMtrialPic()
    {
        for (int i = 0; i < mMtiralObjAy.Length; i++)
        {
            if (i < 5)
            {
                yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(mMtiralObjAy[i], 8011 + i, false, false));
                mMtiralCountAy[i].text = "X" + GMsgWar.mSiegeBonusData.MaterialAy[i];
            }
            else
            {
                yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(mMtiralObjAy[i], 8001, false, false));
                mMtiralCountAy[i].text = "X" + GMsgWar.mSiegeBonusData.Diamond;
            }
        }
    }

    /// <summary>
    /// With iLvUp true, each row shows the stored value, then that value plus level iLv's gain in
    /// yellow with the ArrowUp sprite. The stored value then moves forward by the gain. A zero gain
    /// shows the same number in white with ArrowDown. Example: energy 50 with POG 2 shows 50 and
    /// 52, and mTmpEnergy becomes 52.
    /// </summary>
    private void SetWords(bool iLvUp, int iLv)
    {
        int aNum;
        if (iLvUp)
        {
            TFilePlayerStatusAddC aAddData = TPlayerStateAddData.Self.GetData(iLv);

            aNum = mTmpEnergy;
            mWordObj_Stamina.GetComponent<TextMesh>("Word_Num_1").text = aNum.ToString();
            if (aAddData.POG == 0)
            {
                mWordObj_Stamina.GetComponent<TextMesh>("Word_Num_2").text = aNum.ToString().ToHtmlColor("#ffffffff");
                mWordObj_Stamina.GetComponent<UISprite>("ArrowUp").spriteName = "ArrowDown";
            }
            else
            {
                mWordObj_Stamina.GetComponent<TextMesh>("Word_Num_2").text = (aAddData.POG + aNum).ToString().ToHtmlColor("#FFFF99");
                mWordObj_Stamina.GetComponent<UISprite>("ArrowUp").spriteName = "ArrowUp";
            }
            mTmpEnergy += aAddData.POG;

            aNum = mTmpMaxBoxNum;
            mWordObj_BoxNum.GetComponent<TextMesh>("Word_Num_1").text = aNum.ToString();
            if (aAddData.SLG == 0)
            {
                mWordObj_BoxNum.GetComponent<TextMesh>("Word_Num_2").text = aNum.ToString().ToHtmlColor("#ffffffff");
                mWordObj_BoxNum.GetComponent<UISprite>("ArrowUp").spriteName = "ArrowDown";
            }
            else
            {
                mWordObj_BoxNum.GetComponent<TextMesh>("Word_Num_2").text = (aAddData.SLG + aNum).ToString().ToHtmlColor("#FFFF99");
                mWordObj_BoxNum.GetComponent<UISprite>("ArrowUp").spriteName = "ArrowUp";
            }
            mTmpMaxBoxNum += aAddData.SLG;

            aNum = mTmpMaxEBoxNum;
            mWordObj_EBoxNum.GetComponent<TextMesh>("Word_Num_1").text = aNum.ToString();
            if (aAddData.EQG == 0)
            {
                mWordObj_EBoxNum.GetComponent<TextMesh>("Word_Num_2").text = aNum.ToString().ToHtmlColor("#ffffffff");
                mWordObj_EBoxNum.GetComponent<UISprite>("ArrowUp").spriteName = "ArrowDown";
            }
            else
            {
                mWordObj_EBoxNum.GetComponent<TextMesh>("Word_Num_2").text = (aAddData.EQG + aNum).ToString().ToHtmlColor("#FFFF99");
                mWordObj_EBoxNum.GetComponent<UISprite>("ArrowUp").spriteName = "ArrowUp";
            }
            mTmpMaxEBoxNum += aAddData.EQG;

            aNum = mTmpLeadPower;
            mWordObj_Leadership.GetComponent<TextMesh>("Word_Num_1").text = aNum.ToString();
            if (aAddData.LPG == 0)
            {
                mWordObj_Leadership.GetComponent<TextMesh>("Word_Num_2").text = aNum.ToString().ToHtmlColor("#ffffffff");
                mWordObj_Leadership.GetComponent<UISprite>("ArrowUp").spriteName = "ArrowDown";
            }
            else
            {
                mWordObj_Leadership.GetComponent<TextMesh>("Word_Num_2").text = (aAddData.LPG + aNum).ToString().ToHtmlColor("#FFFF99");
                mWordObj_Leadership.GetComponent<UISprite>("ArrowUp").spriteName = "ArrowUp";
            }
            mTmpLeadPower += aAddData.LPG;

            aNum = mTmpMaxFNum;
            mWordObj_FriendNum.GetComponent<TextMesh>("Word_Num_1").text = aNum.ToString();
            if (aAddData.FRG == 0)
            {
                mWordObj_FriendNum.GetComponent<TextMesh>("Word_Num_2").text = aNum.ToString().ToHtmlColor("#ffffffff");
                mWordObj_FriendNum.GetComponent<UISprite>("ArrowUp").spriteName = "ArrowDown";
            }
            else
            {
                mWordObj_FriendNum.GetComponent<TextMesh>("Word_Num_2").text = (aAddData.FRG + aNum).ToString().ToHtmlColor("#FFFF99");
                mWordObj_FriendNum.GetComponent<UISprite>("ArrowUp").spriteName = "ArrowUp";
            }
            mTmpMaxFNum += aAddData.FRG;
        }
        else
        {
            aNum = GManData.mPlayer.Energy;
            mWordObj_Stamina.GetComponent<TextMesh>("Word_Num_1").text = aNum.ToString().ToHtmlColor("#ffffffff");
            mWordObj_Stamina.GetComponent<TextMesh>("Word_Num_2").text = aNum.ToString().ToHtmlColor("#ffffffff");
            mWordObj_Stamina.GetComponent<UISprite>("ArrowUp").spriteName = "ArrowDown";

            aNum = GManData.mPlayer.MaxBoxNum;
            mWordObj_BoxNum.GetComponent<TextMesh>("Word_Num_1").text = aNum.ToString().ToHtmlColor("#ffffffff");
            mWordObj_BoxNum.GetComponent<TextMesh>("Word_Num_2").text = aNum.ToString().ToHtmlColor("#ffffffff");
            mWordObj_BoxNum.GetComponent<UISprite>("ArrowUp").spriteName = "ArrowDown";

            aNum = GManData.mPlayer.MaxEBoxNum;
            mWordObj_EBoxNum.GetComponent<TextMesh>("Word_Num_1").text = aNum.ToString().ToHtmlColor("#ffffffff");
            mWordObj_EBoxNum.GetComponent<TextMesh>("Word_Num_2").text = aNum.ToString().ToHtmlColor("#ffffffff");
            mWordObj_EBoxNum.GetComponent<UISprite>("ArrowUp").spriteName = "ArrowDown";

            aNum = GManData.mPlayer.LeadPower;
            mWordObj_Leadership.GetComponent<TextMesh>("Word_Num_1").text = aNum.ToString().ToHtmlColor("#ffffffff");
            mWordObj_Leadership.GetComponent<TextMesh>("Word_Num_2").text = aNum.ToString().ToHtmlColor("#ffffffff");
            mWordObj_Leadership.GetComponent<UISprite>("ArrowUp").spriteName = "ArrowDown";

            aNum = GManData.mPlayer.MaxFNum;
            mWordObj_FriendNum.GetComponent<TextMesh>("Word_Num_1").text = aNum.ToString().ToHtmlColor("#ffffffff");
            mWordObj_FriendNum.GetComponent<TextMesh>("Word_Num_2").text = aNum.ToString().ToHtmlColor("#ffffffff");
            mWordObj_FriendNum.GetComponent<UISprite>("ArrowUp").spriteName = "ArrowDown";
        }
    }

    void SetWordsActive(bool iActive)
    {
        mWordObj_Stamina.SetActive(iActive);
        mWordObj_BoxNum.SetActive(iActive);
        mWordObj_EBoxNum.SetActive(iActive);
        mWordObj_Leadership.SetActive(iActive);
        mWordObj_FriendNum.SetActive(iActive);
    }

    /// <summary>
    /// Picks an avatar pair from GameMark bits, checked in the order 3, 2, 4; the first bit found
    /// set wins. If none is set, the default pair is used.
    /// </summary>
    IEnumerator SetSoldierAvatars()
    {
        int aGroup = 0;
        if (GMark.Is(GManData.mPlayer.GameMark, 3))
        {
            aGroup = 2;
        }
        else if (GMark.Is(GManData.mPlayer.GameMark, 2))
        {
            aGroup = 1;
        }
        else if (GMark.Is(GManData.mPlayer.GameMark, 4))
        {
            aGroup = 3;
        }
        switch (aGroup)
        {
            case 1:
                yield return MGameSys.DoStartCoroutine(SetSoldier(9, mSoldierAvatarL));
                yield return MGameSys.DoStartCoroutine(SetSoldier(310, mSoldierAvatarR));
                break;
            case 2:
                yield return MGameSys.DoStartCoroutine(SetSoldier(5, mSoldierAvatarL));
                yield return MGameSys.DoStartCoroutine(SetSoldier(308, mSoldierAvatarR));
                break;
            case 3:
                yield return MGameSys.DoStartCoroutine(SetSoldier(1, mSoldierAvatarL));
                yield return MGameSys.DoStartCoroutine(SetSoldier(103, mSoldierAvatarR));
                break;
            default:
                yield return MGameSys.DoStartCoroutine(SetSoldier(160, mSoldierAvatarL));
                yield return MGameSys.DoStartCoroutine(SetSoldier(158, mSoldierAvatarR));
                break;
        }
    }

    private void SetAvatarActive(bool iActive)
    {
        mSoldierAvatarL.gameObject.SetActive(iActive);
        mSoldierAvatarR.gameObject.SetActive(iActive);
    }

    /// <summary>
    /// Loads NPC iID into the avatar, then scales it by body type using the monster's STAR, taken
    /// as a 1-based index. LB and LG use LSacle, and MB, MG and SC use MScale. Any other body type
    /// keeps 160. The factor multiplies the avatar's original scale, so an original scale of 0.01
    /// with a factor of 160 gives 1.6. The avatar then plays its idle animation.
    /// </summary>
    private IEnumerator SetSoldier(int iID, SangoAvatar iAvatar)
    {
        yield return MGameSys.Self.StartCoroutine(iAvatar.SetNPCID(iID));
        TFileMonsterDataC aMonsterData = TFileMonster.Self.mMonster.FindData(iID);
        float aSacle = 160;
        switch (iAvatar.mBodyType)
        {
            case "LB":
            case "LG":
                aSacle = PuzzleConst.NPCLevelInfo[aMonsterData.STAR - 1].LSacle;
                break;
            case "MB":
            case "MG":
            case "SC":
                aSacle = PuzzleConst.NPCLevelInfo[aMonsterData.STAR - 1].MScale;
                break;
        }

        Vector3 aOrigScale = iAvatar.mAvatar.mOrigScale;
        iAvatar.oRole.transform.localScale = new Vector3(aSacle * aOrigScale.x, aSacle * aOrigScale.y, aSacle * aOrigScale.z);
        yield return MGameSys.Self.StartCoroutine(iAvatar.PlayAnim(eSangoAnim.Idle));
    }
}
