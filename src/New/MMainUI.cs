/*
 * Runs the lobby's main overlay: Awake finds and wires the top status bar, the bottom menu
 * buttons, the right-top event buttons and the scrolling marquee, and Update refreshes the
 * player's stats every frame. A menu click reaches OpenUI, which reads the button's MItem for a
 * lobby state and a handler name, stores that state in TMainUIManger.sLobbyState, hides the screen
 * held in mNowUI and calls the handler, either at once or after the green title bar slides out.
 * Each handler opens a manager's screen that is already built, or first runs a Build coroutine
 * that awaits the needed managers' Init calls behind the TConnectManager indicator. ChangeWar,
 * PVPProcess and PVEProcess switch the lobby between PvE and SiegePvE, relabelling buttons and
 * rewiring their handlers. Debug-only members draw a PvP test panel and append test logs to files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;

public class MMainUI : MonoBehaviour
{
	/// <summary>
	/// Back button in the title bar; Init, FinishWar and Awake's callers keep it hidden until a
	/// sub-screen sets it up through TMainUIManger.BackBtn.
	/// </summary>
	public UIButtonMessage mBackBtnEvent;

	/// <summary>
	/// Tween on the title bar. ShowBack slides it in, RetrunBack slides it out, and the tween's
	/// finish callback is how OpenUI and ToLobby defer the next step until the slide ends. It
	/// starts disabled so it does not play before TweenPosition.Begin drives it.
	/// </summary>
	public TweenPosition mGreenBar;

	public UILabel mTilte;

	/// <summary>
	/// Screen now shown under the title bar. When it is non-null, OpenUI, ToLobby and the
	/// team-build jumps call its UnShow first. ReSetUI and FinishWar call RePos on it, and ToLobby,
	/// Init, FinishWar and Free clear it.
	/// </summary>
	public MBaseUI mNowUI;

	public GameObject mBlackFrame;

	/// <summary>
	/// When true, ShowNpc rebuilds the lobby NPCs even if the fight team is unchanged, and then
	/// clears the flag.
	/// </summary>
	public bool mIsWeapChange;

	public bool mIsTeamBuild;

	/// <summary>
	/// Gate for the STA and Other buttons: STABtnEvent and OtherBtnEvent return without doing
	/// anything while it is false. Awake and Init both set it back to true.
	/// </summary>
	public bool mIsSTABtn = true;

	public UIButtonMessage mRightBtn;

	public UILabel mRightTitle;

	public static bool mFriendNumFlag = false;

	/// <summary>
	/// Ten title-bar star objects. Slot 0 comes from the scene and Init clones slots 1 to 9 from
	/// it. ShowBack lights the first iStar of them, so iStar must not exceed the array length.
	/// </summary>
	private GameObject[] mStarAy;

	private GameObject mMainObj;

	public GameObject mBackPicObj;

	private GameObject mSystemFrame;

	private UIButtonMessage mWarBtnEvent;

	private UIButtonMessage mSoldierEvent;

	private UIButtonMessage mKachaBtnEvent;

	private UIButtonMessage mFriendBtnEvnet;

	private UIButtonMessage mOtherBtnEvent;

	private UIButtonMessage mGiftBtnEvent;

	private UIButtonMessage mGiftBtn2Event;

	private UIButtonMessage mEventBtnEvent;

	public UIButtonMessage mPVPBtnEvent;

	private UIButtonMessage mStoreBtnEvent;

	private UIButtonMessage mMarqueeBtnEvent;

	private UIButtonMessage mChatBtnEvent;

	private UIButtonMessage mGoFightBtnEvent;

	private UIButtonMessage mAttackBtnEvent;

	private UIButtonMessage mRetreatBtnEvent;

	public UIButtonMessage mActivityGiftBtnEvent;

	private int mMainWarIdx;

	private UISlider mEXPBar;

	private UISlider mSTABar;

	private UILabel mCoinNum;

	private UILabel mJewelNum;

	private UILabel mRankNum;

	private UILabel mSTANum;

	private UILabel mTimeNum;

	private TextMesh mPlayerName;

	private GameObject mFightNumFrame;

	private UILabel mFightNum;

	private GameObject mFriendNumFrame;

	private UILabel mFriendNum;

	private GameObject mOtherNumFrame;

	private UILabel mOtherNum;

	private GameObject mSoldierNumFrame;

	private UILabel mSoldierNum;

	private GameObject mStoreNumFrame;

	private UILabel mStoreNum;

	private GameObject mAllBtn;

	/// <summary>
	/// Copy of the fight team taken in Init, together with mNowTeamIdx; TeamCompare checks the live
	/// team against it to decide whether ShowNpc must rebuild the NPCs.
	/// </summary>
	private TTeamDataType2 mNowTeam;

	private int mNowTeamIdx;

	private GameObject mChatInfoFrame;

	private GameObject mChatWhiteFrame;

	public GameObject mChatIcon;

	private GameObject mChatWord;

	public GameObject mChatLight;

	private BoxCollider mMarqueeBox;

	public static TextMesh[] mWordAy;

	public TweenPosition mTweenPos;

	private UISprite mFightWord;

	private UILabel mSoldierWord;

	private UISprite mKachaWord;

	private UILabel mStoreWord;

	private UILabel mFriendWord;

	private UILabel mLvWord;

	private UILabel mBackWord;

	private TextMesh mHorseLight;

	private UISprite mTitlePic;

	private UILabel mFWPNum;

	private int mUpCount;

	private UIButtonMessage mSTABtnEvent;

	private GameObject mMainUIBtnObj;

	private UISprite mForcePic;

	private GameObject mGoWarLight;

	private UILabel mSoldierNo;

	private UISprite mKachBtnPic;

	private UISprite mWarBtnPic;

	public UISprite mRightBtnBg;

	private UILabel mPVPCDTimeWord;

	private GameObject mPVPBtnShine;

	public UILabel mActivityGiftTime;

	private GameObject mActivityGiftShine;

	public UISlicedSprite mActGiftBtnBG;

	/// <summary>
	/// Collider added to this object and kept disabled; ActivityGiftBtnEvent enables it before it
	/// loads the novice screen.
	/// </summary>
	public BoxCollider mActMaskBox;

	private UIButtonMessage mBannerBtn;

	/// <summary>
	/// Number of marquee lines. Awake positions indices 0 to 2 by hand, so this value must be at
	/// least 3.
	/// </summary>
	private int mMaxMarqueeLine;

	public UISlicedSprite mPVPBtnPic;

	public bool bPVPAward;

	private UILabel mVersion;

	private UILabel mManID;

	/// <summary>
	/// Rank range for the debug PvP test, parsed in PvPTestOnGUI. A test starts only when Begin and
	/// End are both non-zero and Begin is not less than End; mPvPTestRankNow then starts at Begin.
	/// </summary>
	public static uint mPvPTestRankBegin;

	public static uint mPvPTestRankEnd;

	public static uint mPvPTestRankNow;

	public static bool mPvPTestWin;

	/// <summary>
	/// Text-field buffers for PvPTestOnGUI. They keep what was typed between OnGUI calls, since
	/// GUI.TextField returns the edited text on each call.
	/// </summary>
	private string mPvPTestRankBeginStr = "0";

	private string mPvPTestRankEndStr = "0";

	/// <summary>
	/// Unity may call OnGUI several times per frame; the only work done here is the debug PvP
	/// panel, which draws nothing outside debug test mode.
	/// </summary>
	private void OnGUI()
	{
		PvPTestOnGUI();
	}

	/// <summary>
	/// Looks up every widget by child path, applies fixed positions and scales, clones extra
	/// marquee lines and an activity-gift button from existing objects, and attaches click
	/// handlers. Bottom-menu and gift buttons all call OpenUI and carry an MItem naming the real
	/// handler and its lobby state. The remaining buttons call their handler directly. Init relies
	/// on every field set here.
	/// </summary>
	private void Awake()
	{
		mIsSTABtn = true;
		mIsWeapChange = false;
		mFriendNumFlag = false;
		mRightBtn = this.AddComponent<UIButtonMessage>("MainUi_Title/RightBtn");
		mRightTitle = mRightBtn.GetComponent<UILabel>("Word");
		mRightBtnBg = mRightBtn.GetComponent<UISprite>("Background");
		mRightBtnBg.LocalScale(new Vector3(140f, 60f, 1f));
		mRightBtn.LocalPostion(new Vector3(180.3703f, 3.81958f, -8.950562f));
		mRightBtn.GetComponent<UISprite>("New").gameObject.SetActive(false);
		mGoWarLight = this.FindChild("MainUi_Up/UpBtn/GoFightBtn/Light").gameObject;
		mForcePic = this.GetComponent<UISprite>("MainUi_Up/UpFrame/PlayerName/Mark");
		mMainUIBtnObj = this.FindChild("MainUi_Btn_2").gameObject;
		mFWPNum = this.GetComponent<UILabel>("MainUi_Title/Word_Sort");
		mFWPNum.color = new Color(0.9254902f, 0.49803922f, 0f, 1f);
		mSoldierNo = this.GetComponent<UILabel>("MainUi_Title/Word_Array");
		mTitlePic = this.GetComponent<UISprite>("MainUi_Title/TitleBg");
		mFightWord = this.GetComponent<UISprite>("MainUi_Down/FightBtn/Word_2");
		mKachBtnPic = this.GetComponent<UISprite>("MainUi_Down/KachaBtn/BtnPic");
		mWarBtnPic = this.GetComponent<UISprite>("MainUi_Down/FightBtn/BtnPic");
		mKachaWord = this.GetComponent<UISprite>("MainUi_Down/KachaBtn/Word_2");
		mLvWord = this.GetComponent<UILabel>("MainUi_Up/UpFrame/EXP/Word_Rank");
		mLvWord.text = TUITextManager.Self.GetUIText(10007) + ":";
		mBackWord = this.GetComponent<UILabel>("MainUi_Title/BackBtn/Word");
		mBackWord.text = TUITextManager.Self.GetUIText(10009);
		mBackWord.gameObject.LocalPostion(new Vector3(6.477722f, -4.200592f, -58.65148f));
		mHorseLight = this.GetComponent<TextMesh>("MainUi_System/Word");
		TDynamicTextManager.Self.AddFont(mHorseLight);
		mHorseLight.text = TUITextManager.Self.GetUIText(200015);
		mSystemFrame = this.FindChild("MainUi_System").gameObject;
		mChatInfoFrame = mSystemFrame.FindChild("InfoFrame").gameObject;
		mChatIcon = mSystemFrame.FindChild("ChatIcon").gameObject;
		mMaxMarqueeLine = 3;
		mWordAy = new TextMesh[mMaxMarqueeLine];
		mChatWord = mSystemFrame.FindChild("Word").gameObject;
		mWordAy[0] = mChatWord.GetComponent<TextMesh>();
		mWordAy[0].text = string.Empty;
		for (int i = 1; i < mMaxMarqueeLine; i++)
		{
			mWordAy[i] = GBuild.BuildGameObject(mWordAy[0].gameObject).GetComponent<TextMesh>();
			mSystemFrame.AddChild(mWordAy[i].gameObject);
			mWordAy[i].gameObject.LocalScale(Vector3.one);
		}
		mWordAy[0].gameObject.LocalPostion(new Vector3(-239.9484f, -15.55209f, 43.01641f));
		mWordAy[1].gameObject.LocalPostion(new Vector3(-239.9484f, 8.026001f, 43.01641f));
		mWordAy[2].gameObject.LocalPostion(new Vector3(-239.9484f, 31.80307f, 43.01641f));
		for (int j = 0; j < mMaxMarqueeLine; j++)
		{
			TDynamicTextManager.Self.AddFont(mWordAy[j]);
		}
		// Only the bottom line gets the default text; the others stay empty and hidden until
		// MarqueeDoubleSize shows them.
		mWordAy[0].text = TUITextManager.Self.GetUIText(235047);
		mWordAy[1].text = string.Empty;
		mWordAy[2].text = string.Empty;
		mWordAy[1].gameObject.SetActive(false);
		mWordAy[2].gameObject.SetActive(false);
		// Cleared here; Init reads this flag to choose between restarting the scroll and showing
		// the expanded marquee.
		GManData.bRecieveMsg = false;
		// The tween is added disabled and set to linear, so the marquee moves at a constant speed
		// once RunMarquee starts it.
		mTweenPos = mWordAy[0].gameObject.AddComponent<TweenPosition>();
		mTweenPos.enabled = false;
		mTweenPos.method = UITweener.Method.Linear;
		mChatLight = this.FindChild("MainUi_System/Light").gameObject;
		mBlackFrame = this.FindChild("BlackFrame").gameObject;
		mBlackFrame.AddComponent<BoxCollider>().center = new Vector3(0.5f, -0.5f, 0f);
		mBlackFrame.LocalPostion(new Vector3(-454.7236f, 670.0883f, 0f));
		mAllBtn = this.FindChild("MainUi_Down").gameObject;
		mEXPBar = this.GetComponent<UISlider>("MainUi_Up/UpFrame/EXP/EXPBar");
		mSTABar = this.GetComponent<UISlider>("MainUi_Up/UpFrame/STA/STABar");
		mCoinNum = this.GetComponent<UILabel>("MainUi_Up/UpFrame/Coin/Word_Coin_Num");
		mJewelNum = this.GetComponent<UILabel>("MainUi_Up/UpFrame/Jewel/Word_Jewel_Num");
		mRankNum = this.GetComponent<UILabel>("MainUi_Up/UpFrame/EXP/Word_Rank_Num");
		mSTANum = this.GetComponent<UILabel>("MainUi_Up/UpFrame/STA/Word_STA_Num");
		mTimeNum = this.GetComponent<UILabel>("MainUi_Up/UpFrame/STA/Word_Time_Num");
		mPlayerName = this.GetComponent<TextMesh>("MainUi_Up/UpFrame/PlayerName/Word_PlayerName");
		TDynamicTextManager.Self.AddFont(mPlayerName);
		mBackPicObj = this.FindChild("MainUi/WhiteFrame").gameObject;
		mBackBtnEvent = this.AddComponent<UIButtonMessage>("MainUi_Title/BackBtn");
		mGreenBar = this.AddComponent<TweenPosition>("MainUi_Title");
		mGreenBar.enabled = false;
		mWarBtnEvent = this.AddComponent<UIButtonMessage>("MainUi_Down/FightBtn");
		mSoldierEvent = this.AddComponent<UIButtonMessage>("MainUi_Down/SoldierBtn");
		mStarAy = new GameObject[10];
		mStarAy[0] = this.FindChild("MainUi_Title/Star").gameObject;
		mTilte = this.GetComponent<UILabel>("MainUi_Title/Word_Title");
		// Menu pattern: the button sends OpenUI to this object, and the attached MItem supplies
		// the handler name and the lobby state that OpenUI switches to.
		mWarBtnEvent.functionName = "OpenUI";
		mWarBtnEvent.target = base.gameObject;
		mWarBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
		MItem mItem = mWarBtnEvent.AddComponent<MItem>();
		mItem.mFuntionName = "WarBtnEvent";
		mItem.mLobbyState = eLobby.War;
		mSoldierEvent.functionName = "OpenUI";
		mSoldierEvent.target = base.gameObject;
		mSoldierEvent.trigger = UIButtonMessage.Trigger.OnClick;
		mItem = mSoldierEvent.AddComponent<MItem>();
		mItem.mFuntionName = "SoldierBtnEvent";
		mItem.mLobbyState = eLobby.Soldier;
		mFriendBtnEvnet = this.FindChild("MainUi_Down/FriendBtn").AddComponent<UIButtonMessage>();
		mFriendBtnEvnet.functionName = "OpenUI";
		mFriendBtnEvnet.target = base.gameObject;
		mFriendBtnEvnet.trigger = UIButtonMessage.Trigger.OnClick;
		mItem = mFriendBtnEvnet.AddComponent<MItem>();
		mItem.mFuntionName = "FriendBtnEvent";
		mItem.mLobbyState = eLobby.Friend;
		mKachaBtnEvent = this.FindChild("MainUi_Down/KachaBtn").AddComponent<UIButtonMessage>();
		mKachaBtnEvent.functionName = "OpenUI";
		mKachaBtnEvent.target = base.gameObject;
		mKachaBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
		mItem = mKachaBtnEvent.AddComponent<MItem>();
		mItem.mFuntionName = "KachaBtnEvent";
		mItem.mLobbyState = eLobby.Kacha;
		mOtherBtnEvent = this.FindChild("MainUi_Up/UpFrame/Other/OtherBtn").AddComponent<UIButtonMessage>();
		mOtherBtnEvent.functionName = "OpenUI";
		mOtherBtnEvent.target = base.gameObject;
		mOtherBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
		mItem = mOtherBtnEvent.AddComponent<MItem>();
		mItem.mFuntionName = "OtherBtnEvent";
		mItem.mLobbyState = eLobby.Other;
		mGiftBtnEvent = this.AddComponent<UIButtonMessage>("MainUi_Up/UpBtn/GiftBtn");
		mGiftBtnEvent.functionName = "OpenUI";
		mGiftBtnEvent.target = base.gameObject;
		mGiftBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
		mItem = mGiftBtnEvent.AddComponent<MItem>();
		mItem.mFuntionName = "GiftBtnEvent";
		mItem.mLobbyState = eLobby.Gift;
		mGiftBtnEvent.LocalPostion(new Vector3(173.6274f, -124.1946f, 83.81359f));
		mGiftBtn2Event = this.AddComponent<UIButtonMessage>("MainUi_Up/UpBtn/GiftBtn2");
		mGiftBtn2Event.functionName = "OpenUI";
		mGiftBtn2Event.target = base.gameObject;
		mGiftBtn2Event.trigger = UIButtonMessage.Trigger.OnClick;
		mItem = mGiftBtnEvent.AddComponent<MItem>();
		mItem.mFuntionName = "GiftBtnEvent";
		mItem.mLobbyState = eLobby.Gift;
		// The second gift button stays hidden; RightTopThreeBtn also hides it in every branch.
		mGiftBtn2Event.gameObject.SetActive(false);
		mGoFightBtnEvent = this.AddComponent<UIButtonMessage>("MainUi_Up/UpBtn/GoFightBtn");
		// GoFight and Retreat share one position and both call ChangeWar. RightTopThreeBtn shows
		// GoFight only in PvE and Retreat only in SiegePvE, so they never overlap.
		mGoFightBtnEvent.LocalPostion(new Vector3(-47.29077f, -124.1946f, 83.81359f));
		mGoFightBtnEvent.target = base.gameObject;
		mGoFightBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
		mGoFightBtnEvent.functionName = "ChangeWar";
		mAttackBtnEvent = this.AddComponent<UIButtonMessage>("MainUi_Up/UpBtn/AttackBtn");
		mAttackBtnEvent.functionName = "OpenUI";
		mAttackBtnEvent.target = base.gameObject;
		mAttackBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
		mItem = mAttackBtnEvent.AddComponent<MItem>();
		mItem.mFuntionName = "WarBtnEvent";
		mItem.mLobbyState = eLobby.War;
		// Attack and PVP share one position. PvE shows PVP, and SiegePvE shows Attack.
		mAttackBtnEvent.LocalPostion(new Vector3(286.585f, -124.1946f, 83.81359f));
		mRetreatBtnEvent = this.AddComponent<UIButtonMessage>("MainUi_Up/UpBtn/RetreatBtn");
		mRetreatBtnEvent.LocalPostion(new Vector3(-47.29077f, -124.1946f, 83.81359f));
		mRetreatBtnEvent.target = base.gameObject;
		mRetreatBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
		mRetreatBtnEvent.functionName = "ChangeWar";
		mPVPBtnEvent = this.AddComponent<UIButtonMessage>("MainUi_Up/UpBtn/PVPBtn");
		mPVPBtnEvent.functionName = "PVPBtnEvent";
		mPVPBtnEvent.target = base.gameObject;
		mPVPBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
		// Child objects of the PVP button (Word_Time, Light, Background) are looked up here and
		// also reused by the cloned activity-gift button below.
		mPVPBtnEvent.LocalPostion(new Vector3(286.585f, -124.1946f, 83.81359f));
		mPVPCDTimeWord = mPVPBtnEvent.GetComponent<UILabel>("Word_Time");
		mPVPBtnShine = mPVPBtnEvent.FindChild("Light").gameObject;
		mPVPBtnShine.SetActive(false);
		mEventBtnEvent = this.AddComponent<UIButtonMessage>("MainUi_Up/UpBtn/EventBtn");
		mEventBtnEvent.gameObject.SetActive(false);
		mStoreBtnEvent = this.AddComponent<UIButtonMessage>("MainUi_Down/StoreBtn");
		mStoreBtnEvent.functionName = "OpenUI";
		mStoreBtnEvent.target = base.gameObject;
		mStoreBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
		mItem = mStoreBtnEvent.AddComponent<MItem>();
		mItem.mFuntionName = "StoreBtnEvent";
		mItem.mLobbyState = eLobby.Store;
		// The whole system frame is clickable and opens chat. MarqueeOriginalSize sizes this
		// collider to the info frame, so it must run after mMarqueeBox is assigned.
		mMarqueeBtnEvent = this.AddComponent<UIButtonMessage>("MainUi_System");
		mMarqueeBox = mMarqueeBtnEvent.AddComponent<BoxCollider>();
		MarqueeOriginalSize();
		mMarqueeBtnEvent.functionName = "ChatBtnEvent";
		mMarqueeBtnEvent.target = base.gameObject;
		mMarqueeBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
		mSTABtnEvent = this.AddComponent<UIButtonMessage>("MainUi_Up/UpFrame/STA/STABtn");
		mSTABtnEvent.functionName = "STABtnEvent";
		mSTABtnEvent.target = base.gameObject;
		mSTABtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
		mBannerBtn = this.AddComponent<UIButtonMessage>("MainUi_Up/UpBtn/Banner");
		mBannerBtn.functionName = "BannerBtnEvent";
		mBannerBtn.target = base.gameObject;
		mBannerBtn.trigger = UIButtonMessage.Trigger.OnClick;
		// The 160 by 80 collider is centred at (80, -40), half its size, so it spans from the
		// banner's origin to the right and downward.
		BoxCollider boxCollider = mBannerBtn.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(160f, 80f, 1f);
		boxCollider.center = new Vector3(80f, -40f, 0f);
		mBannerBtn.LocalPostion(new Vector3(-276.2026f, -76.92487f, 100.9306f));
		mBannerBtn.GetComponent<UISprite>("Banner").spriteName = "Banner_3";
		// The activity-gift button is a clone of the PVP button, so it has the same Word_Time,
		// Light and Background children. Its handler is rewired to ActivityGiftBtnEvent, and Init
		// copies the PVP button's atlas and font onto it again.
		mActivityGiftBtnEvent = GBuild.BuildGameObject(mPVPBtnEvent.gameObject).GetComponent<UIButtonMessage>();
		mActivityGiftBtnEvent.transform.parent = this.FindChild("MainUi_Up/UpBtn");
		mActivityGiftBtnEvent.LocalScale(Vector3.one);
		mActivityGiftBtnEvent.LocalPostion(new Vector3(63.6254f, -124.1946f, 83.81359f));
		mActivityGiftBtnEvent.functionName = "ActivityGiftBtnEvent";
		mActivityGiftBtnEvent.target = base.gameObject;
		mActivityGiftBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
		mActivityGiftTime = mActivityGiftBtnEvent.GetComponent<UILabel>("Word_Time");
		mActivityGiftShine = mActivityGiftBtnEvent.FindChild("Light").gameObject;
		mActivityGiftBtnEvent.gameObject.SetActive(false);
		mActGiftBtnBG = mActivityGiftBtnEvent.GetComponent<UISlicedSprite>("Background");
		mMainWarIdx = 0;
		// Each count badge is centred, then placed on its button; the Set*Num methods toggle the
		// badge and its label together.
		mFightNumFrame = this.FindChild("MainUi_Down/FightBtn/NumFrame").gameObject;
		mFightNum = this.GetComponent<UILabel>("MainUi_Down/FightBtn/Word_1");
		mFightNum.pivot = UIWidget.Pivot.Center;
		mFightNum.LocalPostion(new Vector3(57.61861f, 24.20834f, -17.34638f));
		mFriendNumFrame = this.FindChild("MainUi_Down/FriendBtn/NumFrame").gameObject;
		mFriendNum = this.GetComponent<UILabel>("MainUi_Down/FriendBtn/Word_1");
		mFriendNum.pivot = UIWidget.Pivot.Center;
		mFriendNum.LocalPostion(new Vector3(46.66245f, 24.20834f, -17.34638f));
		mOtherNumFrame = this.FindChild("MainUi_Down/KachaBtn/NumFrame").gameObject;
		mOtherNum = this.GetComponent<UILabel>("MainUi_Down/KachaBtn/Word_1");
		mOtherNum.pivot = UIWidget.Pivot.Center;
		mOtherNum.LocalPostion(new Vector3(52.77439f, 24.20834f, -17.34638f));
		mSoldierNumFrame = this.FindChild("MainUi_Down/SoldierBtn/NumFrame").gameObject;
		mSoldierNum = this.GetComponent<UILabel>("MainUi_Down/SoldierBtn/Word_1");
		mSoldierNum.pivot = UIWidget.Pivot.Center;
		mSoldierNum.LocalPostion(new Vector3(55.06232f, 24.20834f, -17.34638f));
		mStoreNumFrame = this.FindChild("MainUi_Down/StoreBtn/NumFrame").gameObject;
		mStoreNum = this.GetComponent<UILabel>("MainUi_Down/StoreBtn/Word_1");
		mStoreNum.pivot = UIWidget.Pivot.Center;
		mStoreNum.LocalPostion(new Vector3(51.74512f, 24.20834f, -17.34638f));
		// A 700 by 1200 collider pushed to z -200, disabled until ActivityGiftBtnEvent enables it.
		mActMaskBox = this.AddComponent<BoxCollider>();
		mActMaskBox.enabled = false;
		mActMaskBox.size = new Vector3(700f, 1200f, 1f);
		mActMaskBox.center = new Vector3(0f, 0f, -200f);
		mPVPBtnPic = mPVPBtnEvent.GetComponent<UISlicedSprite>("Background");
	}

	/// <summary>
	/// Refreshes the top bar every frame and counts PuzzleConst.ClearStageSec down. The count can
	/// end slightly below zero: at 0.01 with a 0.016 frame delta it becomes -0.006 and then stops
	/// changing.
	/// </summary>
	public void Update()
	{
		PlayerDataInit();
		if (PuzzleConst.ClearStageSec > 0f)
		{
			PuzzleConst.ClearStageSec -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Press-and-hold hint for the castle-war button. Below sLimitCastleLV, outside debug mode, a
	/// button-less box shows while the button is pressed and closes on release; otherwise nothing
	/// happens.
	/// </summary>
	public void CastleWarPoint(GameObject iObj, bool iPress)
	{
		if (!DefineCenter.sDebugMode && GManData.mPlayer.LV < CSystem.sLimitCastleLV)
		{
			if (iPress)
			{
				MInfoBox.Self.ShowBox(new TInfoBoxData(eBoxType.NoBtn, string.Empty, string.Empty, string.Empty, string.Format(TUITextManager.Self.GetUIText(200120), CSystem.sLimitCastleLV), null, null, false, false, true));
			}
			else
			{
				MInfoBox.Self.CloseInfoBox();
			}
		}
	}

	/// <summary>
	/// Same press-and-hold hint as CastleWarPoint, but gated by sLimitPVPLV and using the PvP level
	/// text.
	/// </summary>
	public void PVPInfoBoxEvent(GameObject iObj, bool iPress)
	{
		if (!DefineCenter.sDebugMode && GManData.mPlayer.LV < CSystem.sLimitPVPLV)
		{
			if (iPress)
			{
				MInfoBox.Self.ShowBox(new TInfoBoxData(eBoxType.NoBtn, string.Empty, string.Empty, string.Empty, string.Format(TUITextManager.Self.GetUIText(200129), CSystem.sLimitPVPLV), null, null, false, false, true));
			}
			else
			{
				MInfoBox.Self.CloseInfoBox();
			}
		}
	}

	/// <summary>
	/// Hides the whole lobby overlay for a battle and resets the lobby state. The current screen is
	/// repositioned before the reference is dropped.
	/// </summary>
	public void FinishWar()
	{
		RightTopThreeBtn(false);
		mSystemFrame.SetActive(false);
		mAllBtn.SetActive(false);
		mBackPicObj.SetActive(false);
		mBackBtnEvent.gameObject.SetActive(false);
		TMainUIManger.sLobbyState = eLobby.None;
		if (mNowUI != null)
		{
			mNowUI.RePos();
		}
		mNowUI = null;
	}

	/// <summary>
	/// Restores the lobby overlay after a battle. GoFight visibility is set after RightTopThreeBtn,
	/// so the GameMark bit 1 check overrides the PvE branch's choice. CheckBoxNum runs last and may
	/// pop a full-storage box.
	/// </summary>
	public void FinishWar2()
	{
		ReSetUI();
		TMainUIManger.sLobbyState = eLobby.None;
		RightTopThreeBtn(true);
		if (mGiftBtnEvent.gameObject.activeSelf)
		{
			mGiftBtnEvent.LocalPostion(new Vector3(173.6274f, -124.1946f, 83.81359f));
		}
		if (!GMark.Is(GManData.mPlayer.GameMark, 1))
		{
			mGoFightBtnEvent.gameObject.SetActive(false);
		}
		else
		{
			mGoFightBtnEvent.gameObject.SetActive(true);
		}
		mSystemFrame.SetActive(true);
		mAllBtn.SetActive(true);
		MNpcManager.mIsBulidShow = true;
		CheckBoxNum();
	}

	/// <summary>
	/// Prepares the overlay for a lobby visit. It may run more than once: stars are cloned only
	/// into empty slots, but the version and ID labels are built fresh on each call.
	/// </summary>
	public void Init()
	{
		for (int i = 0; i < mStarAy.Length; i++)
		{
			if (i != 0 && mStarAy[i] == null)
			{
				mStarAy[i] = GBuild.BuildGameObject(mStarAy[0]);
				mGreenBar.AddChild(mStarAy[i]);
				mStarAy[i].LocalScale(new Vector3(26.6682f, 26.6682f, 1f));
			}
			// Stars are spaced 29.5 apart: star 0 sits at x -242.36 and star 9 at -242.36 + 265.5
			// = 23.14. All start hidden.
			mStarAy[i].LocalPostion(new Vector3(-242.3618f + 29.5f * (float)i, 21.70914f, -89.89558f));
			mStarAy[i].SetActive(false);
		}
		// Stores the current fight team and its index as the baseline that TeamCompare checks
		// later.
		mNowTeam = new TTeamDataType2(GManData.mPlayer.TeamDataAy[GManData.mPlayer.FightTeamIDX].DataAy);
		mNowTeamIdx = GManData.mPlayer.FightTeamIDX;
		SetFightNum(false);
		SetFriendNum(GManData.mFriendAskData.Count);
		SetStoreNum(false);
		SetSoldierNum(false);
		SetOtherNum(true);
		TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
		mBackPicObj.SetActive(false);
		base.gameObject.SetActive(true);
		mBackBtnEvent.gameObject.SetActive(false);
		TMainUIManger.sLobbyState = eLobby.None;
		if (mNowUI != null)
		{
			mNowUI.RePos();
		}
		mNowUI = null;
		// Bits 3, 4 and 2 are tested in that order and the first match picks the mark sprite. If
		// none match, the sprite is left unchanged.
		if (GMark.Is(GManData.mPlayer.GameMark, 3))
		{
			mForcePic.spriteName = "Mark_1";
		}
		else if (GMark.Is(GManData.mPlayer.GameMark, 4))
		{
			mForcePic.spriteName = "Mark_3";
		}
		else if (GMark.Is(GManData.mPlayer.GameMark, 2))
		{
			mForcePic.spriteName = "Mark_2";
		}
		mMainUIBtnObj.SetActive(false);
		RightTopThreeBtn(false);
		PlayerDataInit();
		CheckNewSecretMsg();
		SwitchAllBtn(false);
		mIsSTABtn = true;
		// With no received message, the marquee restarts from its start point after a 1.5 s delay.
		// Otherwise the frame opens in double size without scrolling.
		if (!GManData.bRecieveMsg)
		{
			mChatIcon.SetActive(false);
			mChatLight.SetActive(false);
			mTweenPos.delay = 1.5f;
			mWordAy[0].gameObject.LocalPostion(new Vector3(-239.9484f, -15.55209f, 43.01641f));
			MarqueeOriginalSize();
			RunMarquee();
		}
		else
		{
			MarqueeDoubleSize();
		}
		mActGiftBtnBG.atlas = mPVPBtnEvent.GetComponent<UISlicedSprite>("Background").atlas;
		mActivityGiftBtnEvent.GetComponent<UILabel>("Word_Time").font = mPVPBtnEvent.GetComponent<UILabel>("Word_Time").font;
		bPVPAward = false;
		// While the PvP award deadline is still ahead of server time, the PVP button shows the
		// GiftBtn sprite; OpenPVP checks for that sprite to decide whether to claim the bonus.
		if (GTool.ConverDateTime(GManData.mPVPAwardDeadline) > GManData.mSeverTime.DotNETDateTime)
		{
			TMainUIManger.Self.mUI.mPVPBtnPic.spriteName = "GiftBtn";
		}
		// Version and player-ID labels are cloned from the title label and kept hidden; OpenUI
		// shows the version only for Other and the ID only for Store or Gift.
		mVersion = GBuild.BuildGameObject(mTilte.gameObject).GetComponent<UILabel>();
		mVersion.transform.parent = this.FindChild("MainUi_Title");
		mVersion.LocalScale(new Vector3(40f, 40f, 0f));
		mVersion.LocalPostion(new Vector3(121.491f, -18.18837f, -28.00751f));
		mVersion.text = "(" + TUITextManager.Self.GetUIText(200462) + ":" + DefineCenter.sBundleVer + ")";
		mVersion.gameObject.SetActive(false);
		mManID = GBuild.BuildGameObject(mTilte.gameObject).GetComponent<UILabel>();
		mManID.name = "ManID";
		mManID.transform.parent = this.FindChild("MainUi_Title");
		mManID.LocalScale(new Vector3(35f, 35f, 0f));
		mManID.LocalPostion(new Vector3(146.0811f, -18.18837f, -28.00751f));
		mManID.text = "(ID:" + GManData.mPlayer.ManID + ")";
		mManID.gameObject.SetActive(false);
	}

	private void RunMarquee()
	{
		if (mWordAy[0].transform.localPosition.x == 335f)
		{
			TweenPosition.Begin(mWordAy[0].gameObject, 24.8f, new Vector3(-1763.717f, -15.55209f, 43.01641f));
		}
		else
		{
			TweenPosition.Begin(mWordAy[0].gameObject, 18f, new Vector3(-1763.717f, -15.55209f, 43.01641f));
		}
		// The callback is set after Begin so the restarted tween keeps the ResetMarqueePos loop.
		mTweenPos.callWhenFinished = "ResetMarqueePos";
		mTweenPos.eventReceiver = base.gameObject;
	}

	private void ResetMarqueePos()
	{
		mWordAy[0].gameObject.LocalPostion(new Vector3(335f, -15.55209f, 43.01641f));
		mTweenPos.delay = 0f;
		RunMarquee();
	}

	public void StopRunMarquee()
	{
		mChatIcon.SetActive(true);
		mChatLight.SetActive(true);
		mTweenPos.enabled = false;
		mWordAy[0].gameObject.LocalPostion(new Vector3(-239.9484f, -15.55209f, 43.01641f));
		if (TMainUIManger.sLobbyState == eLobby.None || TMainUIManger.sLobbyState == eLobby.Welcome)
		{
			MarqueeDoubleSize();
		}
	}

	public void GiftShow()
	{
		RightTopThreeBtn(true);
	}

	/// <summary>
	/// Hides the overlay and resets the title bar; mNowUI is kept, unlike Free.
	/// </summary>
	public void UnInit()
	{
		base.gameObject.SetActive(false);
		ReSetUI();
	}

	/// <summary>
	/// Snaps the title bar off-screen to x -606 without a tween. The current screen is repositioned
	/// and hidden but stays in mNowUI.
	/// </summary>
	public void ReSetUI()
	{
		mGreenBar.LocalPostion(new Vector3(-606.2719f, 272.1047f, -39.23328f));
		if (mNowUI != null)
		{
			mNowUI.RePos();
			mNowUI.gameObject.SetActive(false);
		}
	}

	public void Free()
	{
		mNowUI = null;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Common click entry for the menu buttons. It ignores clicks outside the lobby scene or on the
	/// Kacha map, and proceeds only when the button's state differs from the current one and the
	/// current state is not Welcome or KachaRoom, so clicking the already open menu does nothing.
	/// </summary>
	public void OpenUI(GameObject iObj)
	{
		if (MMapChanSys.Self.mScene != EScene.Lobby)
		{
			return;
		}
		if (MLobbyMap.sNowMapState == eMap.Kacha)
		{
			return;
		}
		MItem item = iObj.GetComponent<MItem>();
		if (TMainUIManger.sLobbyState != item.mLobbyState && TMainUIManger.sLobbyState != eLobby.Welcome && TMainUIManger.sLobbyState != eLobby.KachaRoom)
		{
			MGameSys.Self.mMaskObj.SetActive(true);
			TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
			RightTopThreeBtn(false);
			mGreenBar.gameObject.SetActive(true);
			// The previous state must be saved before sLobbyState is overwritten below, so chat
			// can return to it.
			if (item.mLobbyState == eLobby.Chat)
			{
				TChatMgr.mLastState = TMainUIManger.sLobbyState;
			}
			// Open team-build screens are told to settle their edits before the lobby moves to
			// another menu.
			if (TTeamBuildManager.Self != null)
			{
				TTeamBuildManager.Self.mUI.CompareData();
			}
			if (TPVPTeamBuildManager.Self != null)
			{
				TPVPTeamBuildManager.Self.mUI.ChangeTeamFinish();
			}
			if (TMainUIManger.sLobbyState == eLobby.Soldier)
			{
				GMsgCommon.Send_PlayerAction_Msg(StatusIcon.None);
			}
			TMainUIManger.sLobbyState = item.mLobbyState;
			string mFuntionName = item.mFuntionName;
			if (MNpcManager.Self != null)
			{
				MNpcManager.Self.Visible(false);
			}
			// With a screen open, it is hidden and the title bar slides out; the handler then runs
			// through the tween's finish callback on this object. With no screen open, the handler
			// runs at once; DontRequireReceiver makes an unknown name do nothing.
			if (mNowUI != null)
			{
				mNowUI.UnShow();
				RetrunBack(base.gameObject, mFuntionName);
			}
			else
			{
				base.SendMessage(mFuntionName, SendMessageOptions.DontRequireReceiver);
			}
			// Entering any menu collapses an expanded marquee back to one line.
			if (GManData.bRecieveMsg)
			{
				MarqueeOriginalSize();
			}
			if (item.mLobbyState == eLobby.Other)
			{
				mVersion.gameObject.SetActive(true);
			}
			else
			{
				mVersion.gameObject.SetActive(false);
			}
			if (item.mLobbyState == eLobby.Store || item.mLobbyState == eLobby.Gift)
			{
				mManID.gameObject.SetActive(true);
			}
			else
			{
				mManID.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Picks the war screen by mode. The first visit builds the managers and later visits only
	/// reopen. PvE checks TMainWarUIManager and SiegePvE checks TFriendSelectManager to tell
	/// whether building already happened.
	/// </summary>
	private void WarBtnEvent()
	{
		FlurryPostMsg.DPK_CilckFightBtn();
		if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			if (TMainWarUIManager.Self == null)
			{
				StartCoroutine(BuildPVEWar());
			}
			else
			{
				OpenWar();
			}
		}
		else if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
		{
			if (TFriendSelectManager.Self == null)
			{
				StartCoroutine(BuildPVPWar());
			}
			else
			{
				OpenWar();
			}
		}
	}

	/// <summary>
	/// Opens web entry 1; RightTopThreeBtn hides this banner whenever TFileWeb reports that entry
	/// as closed.
	/// </summary>
	private void BannerBtnEvent()
	{
		GEtcetraMgr.OpenWeb(TFileWeb.Self.GetWebUrl(1));
	}

	/// <summary>
	/// Builds when either soldier manager is missing, and otherwise opens directly. The teaching
	/// overlay is closed first while GameMark bit 1 is not set.
	/// </summary>
	private void SoldierBtnEvent()
	{
		if (!GMark.Is(GManData.mPlayer.GameMark, 1))
		{
			TNewbieTeachMgr.Self.mUI.UnShowNoviceTeachWithoutAnim();
		}
		if (TSoldierMenuManager.Self == null || TSoldierListManager.Self == null)
		{
			StartCoroutine(BuildSoldier());
		}
		else
		{
			OpenSoldier();
		}
	}

	private void FriendBtnEvent()
	{
		if (TFriendMenuManager.Self == null)
		{
			StartCoroutine(BuildFriend());
		}
		else
		{
			OpenFriend();
		}
	}

	/// <summary>
	/// Also blocked by mIsSTABtn, like the STA button.
	/// </summary>
	private void OtherBtnEvent()
	{
		if (!mIsSTABtn)
		{
			return;
		}
		if (TCollectionMenuMgr.Self == null)
		{
			StartCoroutine(BuildOther());
		}
		else
		{
			OpenOther();
		}
	}

	/// <summary>
	/// This build runs through MGameSys.DoStartCoroutine instead of this component's
	/// StartCoroutine.
	/// </summary>
	private void KachaBtnEvent()
	{
		if (!GMark.Is(GManData.mPlayer.GameMark, 1))
		{
			MNewUserGuide.Self.HideTeachUI();
		}
		if (TKachaManager.Self == null)
		{
			MGameSys.DoStartCoroutine(BuildKacha());
		}
		else
		{
			OpenKacha();
		}
	}

	/// <summary>
	/// Public so callers can open the gift screen directly. While GameMark bit 1 is not set, the
	/// user guide is moved to its Lobby_WaitToBattleStep_3 step.
	/// </summary>
	public void GiftBtnEvent()
	{
		if (!GMark.Is(GManData.mPlayer.GameMark, 1))
		{
			MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_WaitToBattleStep_3;
		}
		if (TAwardManager.Self == null)
		{
			MGameSys.DoStartCoroutine(BuildAward());
		}
		else
		{
			OpenAward();
		}
	}

	private void ChatBtnEvent()
	{
		if (TChatMgr.Self == null)
		{
			StartCoroutine(BuildChat());
		}
		else
		{
			OpenChat();
		}
	}

	/// <summary>
	/// Ignores the click on the Kacha map, outside the lobby scene or while mIsSTABtn is false;
	/// otherwise builds or opens the STA screen.
	/// </summary>
	public void STABtnEvent()
	{
		if (MLobbyMap.sNowMapState == eMap.Kacha)
		{
			return;
		}
		if (MMapChanSys.Self.mScene != EScene.Lobby || !mIsSTABtn)
		{
			return;
		}
		if (TSTAInfoManager.Self == null)
		{
			StartCoroutine(BuildSTA());
		}
		else
		{
			OpenSTA();
		}
	}

	public void WarPrizeBtnEvent()
	{
		if (TWarPrizeManager.Self == null)
		{
			StartCoroutine(BuildWarPrize());
		}
		else
		{
			OpenWarPrize();
		}
	}

	private void StoreBtnEvent()
	{
		if (TStoreManager.Self == null)
		{
			StartCoroutine(BuildStore());
		}
		else
		{
			OpenStore();
		}
	}

	/// <summary>
	/// Below the PvP level limit outside debug mode, a one-button box explains the limit and
	/// nothing is built; otherwise the PvP screen is built or opened.
	/// </summary>
	private void PVPBtnEvent()
	{
		if (!DefineCenter.sDebugMode && GManData.mPlayer.LV < CSystem.sLimitPVPLV)
		{
			MInfoBox.Self.ShowBox(new TInfoBoxData(eBoxType.OnlyBtn, TUITextManager.Self.GetUIText(10037), string.Empty, string.Empty, string.Format(TUITextManager.Self.GetUIText(200129), CSystem.sLimitPVPLV), null, null, false, true, true));
		}
		else if (TPVPManager.Self == null)
		{
			StartCoroutine(BuildPVP());
		}
		else
		{
			OpenPVP();
		}
	}

	/// <summary>
	/// The button's sprite decides its role: EventBtn opens the limited-activity war, and any other
	/// sprite enables the input mask, shows the connect indicator and opens the novice screen.
	/// ShowActivityGiftBtn sets that sprite.
	/// </summary>
	private void ActivityGiftBtnEvent()
	{
		if (mActGiftBtnBG.spriteName == "EventBtn")
		{
			MGameSys.DoStartCoroutine(OpenLimitActivity());
			return;
		}
		mActMaskBox.enabled = true;
		TConnectManager.Self.Open();
		if (TNoviceTeachManager.Self == null)
		{
			MGameSys.DoStartCoroutine(BuildNovice());
		}
		else
		{
			MGameSys.DoStartCoroutine(OpenNovice());
		}
	}

	/// <summary>
	/// The Build coroutines share one shape: show the connect indicator, await each manager's Init
	/// in order, hide the indicator, then call the matching Open method.
	/// </summary>
	private IEnumerator BuildPVP()
	{
		TConnectManager.Self.Open();
		yield return StartCoroutine(TPVPRankAwardManager.Init());
		yield return StartCoroutine(TPVPManager.Init());
		TConnectManager.Self.Open(false);
		OpenPVP();
	}

	/// <summary>
	/// Seven Init calls are awaited one after another, so by the time OpenWar runs all of these
	/// managers have finished initialising.
	/// </summary>
	private IEnumerator BuildPVEWar()
	{
		TConnectManager.Self.Open();
		yield return StartCoroutine(TFileWar.Init());
		yield return StartCoroutine(TFileMBonusTime.Init());
		yield return StartCoroutine(TMainWarUIManager.Init());
		yield return StartCoroutine(TSecondWarManager.Init());
		yield return StartCoroutine(TFriendHelpManager.Init());
		yield return StartCoroutine(TSoldierInfoManager.Init());
		yield return StartCoroutine(TWarConfirmManager.Init());
		TConnectManager.Self.Open(false);
		OpenWar();
	}

	private IEnumerator BuildPVPWar()
	{
		TConnectManager.Self.Open();
		yield return StartCoroutine(TFriendSelectManager.Init());
		yield return StartCoroutine(TPVPTeamBuildManager.Init());
		yield return StartCoroutine(TSoldierListManager.Init());
		TConnectManager.Self.Open(false);
		OpenWar();
	}

	private IEnumerator BuildSoldier()
	{
		TConnectManager.Self.Open();
		yield return StartCoroutine(TSoldierMenuManager.Init());
		TConnectManager.Self.Open(false);
		OpenSoldier();
	}

	private IEnumerator BuildFriend()
	{
		TConnectManager.Self.Open();
		yield return StartCoroutine(TFriendMenuManager.Init());
		yield return StartCoroutine(TFriendMailManager.Init());
		yield return StartCoroutine(TFriendSearchManager.Init());
		yield return StartCoroutine(TFriendSearchEndManager.Init());
		yield return StartCoroutine(TFriendListManager.Init());
		TConnectManager.Self.Open(false);
		OpenFriend();
	}

	private IEnumerator BuildChat()
	{
		TConnectManager.Self.Open();
		yield return StartCoroutine(TChatMgr.Init());
		TConnectManager.Self.Open(false);
		OpenChat();
	}

	/// <summary>
	/// Public and run through MGameSys, so the STA screen can be built from outside this class.
	/// </summary>
	public IEnumerator BuildSTA()
	{
		TConnectManager.Self.Open();
		yield return MGameSys.DoStartCoroutine(TEnergyItemManager.Init());
		yield return MGameSys.DoStartCoroutine(TSTAInfoManager.Init());
		yield return MGameSys.DoStartCoroutine(TStoreManager.Init());
		yield return MGameSys.DoStartCoroutine(TJewelStoreManager.Init());
		yield return MGameSys.DoStartCoroutine(TVIPInfoManager.Init());
		yield return MGameSys.DoStartCoroutine(TSecretStoreManager.Init());
		TConnectManager.Self.Open(false);
		OpenSTA();
	}

	public IEnumerator BuildWarPrize()
	{
		TConnectManager.Self.Open();
		yield return MGameSys.DoStartCoroutine(TWarPrizeManager.Init());
		yield return MGameSys.DoStartCoroutine(TWarPrizeDetailManager.Init());
		yield return MGameSys.DoStartCoroutine(TWarPrizeEndManager.Init());
		TConnectManager.Self.Open(false);
		OpenWarPrize();
	}

	private IEnumerator BuildOther()
	{
		TConnectManager.Self.Open();
		yield return StartCoroutine(TCollectionMenuMgr.Init());
		yield return StartCoroutine(TSoldierBookManager.Init());
		yield return StartCoroutine(TResetManager.Init());
		TConnectManager.Self.Open(false);
		OpenOther();
	}

	private IEnumerator BuildKacha()
	{
		TConnectManager.Self.Open();
		yield return StartCoroutine(TKachaManager.Init());
		TConnectManager.Self.Open(false);
		OpenKacha();
	}

	/// <summary>
	/// The store version selects which payment managers are initialised. AndroidGoogle adds only
	/// the jewel store, and other values skip straight to the shared list, which always ends with
	/// the award manager and the bonus table.
	/// </summary>
	private IEnumerator BuildAward()
	{
		TConnectManager.Self.Open();
		if (CSystem.AndroidCash == eStoreVersion.AndroidDebug)
		{
			yield return MGameSys.DoStartCoroutine(TNineEightXCardManager.Init());
			yield return MGameSys.DoStartCoroutine(TMyCardManager.Init());
			yield return MGameSys.DoStartCoroutine(TDragonCardManager.Init());
			yield return MGameSys.DoStartCoroutine(TJewelStoreManager.Init());
			yield return MGameSys.DoStartCoroutine(TBuyPointManager.Init());
		}
		else if (CSystem.AndroidCash == eStoreVersion.AndroidGoogle)
		{
			yield return MGameSys.DoStartCoroutine(TJewelStoreManager.Init());
		}
		else if (CSystem.AndroidCash == eStoreVersion.AndroidHK || CSystem.AndroidCash == eStoreVersion.AndroidTW)
		{
			yield return MGameSys.DoStartCoroutine(TNineEightXCardManager.Init());
			yield return MGameSys.DoStartCoroutine(TMyCardManager.Init());
			yield return MGameSys.DoStartCoroutine(TDragonCardManager.Init());
			yield return MGameSys.DoStartCoroutine(TBuyPointManager.Init());
		}
		yield return MGameSys.DoStartCoroutine(TStoreManager.Init());
		yield return MGameSys.DoStartCoroutine(TVIPInfoManager.Init());
		yield return MGameSys.DoStartCoroutine(TSecretStoreManager.Init());
		yield return MGameSys.DoStartCoroutine(TAwardManager.Init());
		yield return MGameSys.DoStartCoroutine(TFileBonus.Init());
		TConnectManager.Self.Open(false);
		OpenAward();
	}

	/// <summary>
	/// Initialises the same managers in the same order as BuildAward, so either path leaves both
	/// the store and the award screens ready.
	/// </summary>
	private IEnumerator BuildStore()
	{
		TConnectManager.Self.Open();
		if (CSystem.AndroidCash == eStoreVersion.AndroidDebug)
		{
			yield return MGameSys.DoStartCoroutine(TNineEightXCardManager.Init());
			yield return MGameSys.DoStartCoroutine(TMyCardManager.Init());
			yield return MGameSys.DoStartCoroutine(TDragonCardManager.Init());
			yield return MGameSys.DoStartCoroutine(TJewelStoreManager.Init());
			yield return MGameSys.DoStartCoroutine(TBuyPointManager.Init());
		}
		else if (CSystem.AndroidCash == eStoreVersion.AndroidGoogle)
		{
			yield return MGameSys.DoStartCoroutine(TJewelStoreManager.Init());
		}
		else if (CSystem.AndroidCash == eStoreVersion.AndroidHK || CSystem.AndroidCash == eStoreVersion.AndroidTW)
		{
			yield return MGameSys.DoStartCoroutine(TNineEightXCardManager.Init());
			yield return MGameSys.DoStartCoroutine(TMyCardManager.Init());
			yield return MGameSys.DoStartCoroutine(TDragonCardManager.Init());
			yield return MGameSys.DoStartCoroutine(TBuyPointManager.Init());
		}
		yield return MGameSys.DoStartCoroutine(TStoreManager.Init());
		yield return MGameSys.DoStartCoroutine(TVIPInfoManager.Init());
		yield return MGameSys.DoStartCoroutine(TSecretStoreManager.Init());
		yield return MGameSys.DoStartCoroutine(TAwardManager.Init());
		yield return MGameSys.DoStartCoroutine(TFileBonus.Init());
		TConnectManager.Self.Open(false);
		OpenStore();
	}

	/// <summary>
	/// No connect indicator is opened here: ActivityGiftBtnEvent opens it, and OpenNovice closes
	/// it.
	/// </summary>
	public IEnumerator BuildNovice()
	{
		yield return MGameSys.DoStartCoroutine(TNoviceTeachManager.Init());
		yield return MGameSys.DoStartCoroutine(OpenNovice());
	}

	/// <summary>
	/// First sends PvP message 3 once the award time has passed server time. While the award
	/// deadline is still ahead and the button shows GiftBtn, it sends the bonus request instead of
	/// opening the screen. Otherwise it sends message 2 and switches to the PvP screen.
	/// </summary>
	private void OpenPVP()
	{
		if (GTool.ConverDateTime(GManData.mPVPAwardTime) < GManData.mSeverTime.DotNETDateTime)
		{
			GMsgPVP.Send_PVP_Msg(3, 0u, false, 0);
		}
		if (GTool.ConverDateTime(GManData.mPVPAwardDeadline) > GManData.mSeverTime.DotNETDateTime && mPVPBtnPic.spriteName == "GiftBtn")
		{
			GMsgGiftBouns.Send_PVPBonus_Msg();
		}
		else
		{
			GMsgPVP.Send_PVP_Msg(2, 0u, true, 0);
			TPVPManager.Self.mUI.ToPVP();
		}
	}

	/// <summary>
	/// Records the soldier menu as the current screen, slides the title bar out with no callback
	/// and points the back button at ToLobby. The menu's scrolling is locked while GameMark bit 1
	/// is not set.
	/// </summary>
	private void OpenSoldier()
	{
		mNowUI = TSoldierMenuManager.Self.mUI;
		TSoldierMenuManager.Self.Visible(true);
		RetrunBack(null, null);
		TMainUIManger.Self.BackBtn("ToLobby", base.gameObject, TUITextManager.Self.GetUIText(10002));
		if (!GMark.Is(GManData.mPlayer.GameMark, 1))
		{
			TSoldierMenuManager.Self.mUI.GetComponent<UIDraggablePanel>("Frame").enabled = false;
		}
		else
		{
			TSoldierMenuManager.Self.mUI.GetComponent<UIDraggablePanel>("Frame").enabled = true;
		}
	}

	/// <summary>
	/// CheckPowerLeader returning true means a team exceeds lead power and a message box is already
	/// up, so nothing opens. A full storage box reverts the lobby to its bare state. Otherwise the
	/// war screen is opened for the current mode.
	/// </summary>
	private void OpenWar()
	{
		if (CheckPowerLeader())
		{
			return;
		}
		if (!CheckBoxNum())
		{
			RightTopThreeBtn(true);
			TMainUIManger.sLobbyState = eLobby.None;
			if (MNpcManager.Self != null)
			{
				MNpcManager.Self.Visible(true);
			}
			return;
		}
		if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			if (!GMark.Is(GManData.mPlayer.GameMark, 1))
			{
				// Without GameMark bit 1, the guide step and war kind 1 are set before the war
				// screen is shown.
				MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_WaitToBattleStep_3;
				mNowUI = TMainWarUIManager.Self.mUI;
				TMainWarUIManager.Self.mUI.Init();
				TFileWar.sNowWarKind = 1;
				TMainWarUIManager.Self.Visible(true);
			}
			else
			{
				mNowUI = TMainWarUIManager.Self.mUI;
				TMainWarUIManager.Self.mUI.Init();
				TMainWarUIManager.Self.Visible(true);
			}
		}
		else if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
		{
			mNowUI = TFriendSelectManager.Self.mUI;
			TFriendSelectManager.Self.mUI.gameObject.SetActive(true);
			TFriendSelectManager.Self.mUI.LobbyToFriendSelect();
		}
	}

	private void OpenFriend()
	{
		TFriendMenuManager.Self.mUI.gameObject.SetActive(true);
		TFriendMenuManager.Self.mUI.ToFriendMenu();
	}

	/// <summary>
	/// Chat does not become mNowUI. It shows the chat root and UI, hides the NPCs, jumps to new
	/// messages and reports the chat action.
	/// </summary>
	private void OpenChat()
	{
		MGameSys.Self.mChatRoot.SetActive(true);
		MGameSys.Self.SetInfoBox();
		TChatMgr.Self.mChatUI.gameObject.SetActive(true);
		MNpcManager.Self.Visible(false);
		TChatMgr.Self.mChatUI.LookNewMsg();
		GMsgCommon.Send_PlayerAction_Msg(StatusIcon.Chat);
	}

	private void OpenSTA()
	{
		TSTAInfoManager.Self.mUI.gameObject.SetActive(true);
		TSTAInfoManager.Self.mUI.ToSTAInfo();
	}

	private void OpenWarPrize()
	{
		TWarPrizeManager.Self.mUI.gameObject.SetActive(true);
		TWarPrizeManager.Self.mUI.ToWarPrizeInfo();
	}

	private void OpenOther()
	{
		TCollectionMenuMgr.Self.mUI.gameObject.SetActive(true);
		TCollectionMenuMgr.Self.mUI.ToCollectionMenu();
	}

	/// <summary>
	/// The storage check runs again here so that reaching Kacha with full boxes shows the box and
	/// restores the lobby instead.
	/// </summary>
	private void OpenKacha()
	{
		if (!TMainUIManger.Self.mUI.CheckBoxNum())
		{
			RightTopThreeBtn(true);
			TMainUIManger.sLobbyState = eLobby.None;
			if (MNpcManager.Self != null)
			{
				MNpcManager.Self.Visible(true);
			}
			return;
		}
		TKachaManager.Self.mUI.gameObject.SetActive(true);
		TKachaManager.Self.mUI.ToKacha();
	}

	private void OpenAward()
	{
		TAwardManager.Self.mUI.gameObject.SetActive(true);
		TAwardManager.Self.mUI.ToAward();
		if (!GMark.Is(GManData.mPlayer.GameMark, 1))
		{
			TAwardManager.Self.mUI.GetComponent<UIDraggablePanel>("Frame").enabled = false;
		}
		else
		{
			TAwardManager.Self.mUI.GetComponent<UIDraggablePanel>("Frame").enabled = true;
		}
	}

	private void OpenStore()
	{
		MyFlurry.logEvent(DefineCenter.sProductName + "商城開啟!", true);
		Debug.Log("商城開啟");
		SetStoreNum(false);
		TStoreManager.Self.mUI.gameObject.SetActive(true);
		TStoreManager.Self.mUI.ToStore();
	}

	/// <summary>
	/// Waits for the novice teaching screen to finish showing, then hides every marquee line and
	/// closes the indicator that ActivityGiftBtnEvent opened.
	/// </summary>
	public IEnumerator OpenNovice()
	{
		yield return MGameSys.DoStartCoroutine(TNoviceTeachManager.Self.mUI.ShowNoviceTeach());
		for (int i = 0; i < mWordAy.Length; i++)
		{
			mWordAy[i].gameObject.SetActive(false);
		}
		TConnectManager.Self.Open(false);
	}

	/// <summary>
	/// Unlike BuildPVEWar, each manager is initialised only if it is missing, so a repeat visit
	/// skips straight to building the special war. The lobby is put into War state only after
	/// BuildWar completes.
	/// </summary>
	private IEnumerator OpenLimitActivity()
	{
		TConnectManager.Self.Open();
		if (TFileWar.Self == null)
		{
			yield return StartCoroutine(TFileWar.Init());
		}
		if (TFileMBonusTime.Self == null)
		{
			yield return StartCoroutine(TFileMBonusTime.Init());
		}
		if (TMainWarUIManager.Self == null)
		{
			yield return StartCoroutine(TMainWarUIManager.Init());
		}
		if (TSecondWarManager.Self == null)
		{
			yield return StartCoroutine(TSecondWarManager.Init());
		}
		if (TFriendHelpManager.Self == null)
		{
			yield return StartCoroutine(TFriendHelpManager.Init());
		}
		if (TSoldierInfoManager.Self == null)
		{
			yield return StartCoroutine(TSoldierInfoManager.Init());
		}
		if (TWarConfirmManager.Self == null)
		{
			yield return StartCoroutine(TWarConfirmManager.Init());
		}
		TConnectManager.Self.Open(false);
		TMainWarUIManager.Self.mUI.mNowState = eWarState.Specil;
		yield return MGameSys.DoStartCoroutine(TMainWarUIManager.Self.mUI.BuildWar());
		MNpcManager.Self.Visible(false);
		RightTopThreeBtn(false);
		mGreenBar.gameObject.SetActive(true);
		TMainUIManger.sLobbyState = eLobby.War;
		MarqueeOriginalSize();
	}

	/// <summary>
	/// Requests fresh player data and hides the current screen. If the title bar is showing, it
	/// slides out and ShowNpc runs when the slide ends; otherwise the lobby state resets at once.
	/// </summary>
	public void ToLobby()
	{
		GMsgCommon.Send_GetPlayerData_Msg(4, 3);
		mBackPicObj.gameObject.SetActive(false);
		if (mNowUI != null)
		{
			mNowUI.UnShow();
		}
		if (mGreenBar.gameObject.activeSelf)
		{
			RetrunBack(base.gameObject, "ShowNpc");
		}
		else
		{
			TMainUIManger.sLobbyState = eLobby.None;
			RightTopThreeBtn(true);
		}
		SwitchAllBtn(true);
		mNowUI = null;
		if (GManData.bRecieveMsg)
		{
			MarqueeDoubleSize();
		}
	}

	/// <summary>
	/// Lights the first iStar stars and slides the title bar in from x -606 to 53.36 over 0.2 s.
	/// With iStar 0, the soldier number is hidden and the star and bonus labels stay as set.
	/// </summary>
	public void ShowBack(int iStar, byte iEMK, int iNo)
	{
		for (int i = 0; i < mStarAy.Length; i++)
		{
			mStarAy[i].SetActive(false);
		}
		if (iStar == 0)
		{
			mSoldierNo.gameObject.SetActive(false);
		}
		else
		{
			int num = 0;
			// Counts how many of the indices 0 to 7 GMark.Is reports for iEMK; if it reports three
			// of them, the label reads "(+3)".
			for (int j = 0; j < 8; j++)
			{
				if (GMark.Is(iEMK, j))
				{
					num++;
				}
			}
			mFWPNum.text = "(+" + num + ")";
			mFWPNum.gameObject.SetActive(true);
			for (int k = 0; k < iStar; k++)
			{
				mStarAy[k].SetActive(true);
			}
			mSoldierNo.text = "NO." + iNo;
			mSoldierNo.gameObject.SetActive(true);
		}
		mGreenBar.transform.localPosition = new Vector3(-606.2719f, 272.1047f, -39.23328f);
		TweenPosition.Begin(mGreenBar.gameObject, 0.2f, new Vector3(53.36256f, 272.1047f, -39.23328f));
	}

	/// <summary>
	/// Slides the title bar out over 0.2 s and sets its finish callback. A null target or an empty
	/// name means nothing is called when the slide ends. Stars and the bonus label are hidden, as
	/// is the PvP auto-war button if that screen exists.
	/// </summary>
	public void RetrunBack(GameObject iTarget, string iFunName)
	{
		for (int i = 0; i < mStarAy.Length; i++)
		{
			mStarAy[i].SetActive(false);
		}
		mFWPNum.gameObject.SetActive(false);
		TweenPosition.Begin(mGreenBar.gameObject, 0.2f, new Vector3(-606.2719f, 272.1047f, -39.23328f));
		mGreenBar.eventReceiver = iTarget;
		mGreenBar.callWhenFinished = iFunName;
		if (TPVPTeamBuildManager.Self != null && TPVPTeamBuildManager.Self.mUI != null)
		{
			TPVPTeamBuildManager.Self.mUI.mStartAutoWarBtn.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A null target hides the right button. Background kind 0 or 1 picks its sprite, and any other
	/// value keeps the previous sprite.
	/// </summary>
	public void SetRightBtn(GameObject iTarget, string iFunName, string iTitle = "", int iRightBgKind = 0)
	{
		mRightBtnBg.gameObject.SetActive(true);
		mRightBtn.GetComponent<UISprite>("New").gameObject.SetActive(false);
		if (iTarget != null)
		{
			mRightBtn.gameObject.SetActive(true);
		}
		else
		{
			mRightBtn.gameObject.SetActive(false);
		}
		mRightBtn.target = iTarget;
		mRightBtn.trigger = UIButtonMessage.Trigger.OnClick;
		mRightBtn.functionName = iFunName;
		mRightTitle.text = iTitle;
		if (iRightBgKind == 0)
		{
			mRightBtnBg.spriteName = "TitleFrameBtn_0003";
		}
		else if (iRightBgKind == 1)
		{
			mRightBtnBg.spriteName = "TitleFrameBtn_0002";
		}
	}

	/// <summary>
	/// Finish callback of the title-bar slide in ToLobby. A changed team or a set weapon flag
	/// rebuilds the NPCs, and BuildNpc resets the lobby state when that finishes; otherwise the
	/// NPCs are just shown.
	/// </summary>
	public void ShowNpc()
	{
		if (TeamCompare() || mIsWeapChange)
		{
			mIsWeapChange = false;
			MGameSys.DoStartCoroutine(BuildNpc());
		}
		else
		{
			if (MNpcManager.Self != null)
			{
				MNpcManager.Self.Visible(true);
			}
			TMainUIManger.sLobbyState = eLobby.None;
		}
		mGreenBar.gameObject.SetActive(false);
		RightTopThreeBtn(true);
	}

	/// <summary>
	/// On the Castle map the team models are rebuilt; on any other map the NPCs are. The NPCs show
	/// and the state resets only after that rebuild is done.
	/// </summary>
	private IEnumerator BuildNpc()
	{
		TConnectManager.Self.Open();
		if (MLobbyMap.sNowMapState == eMap.Castle)
		{
			yield return MGameSys.DoStartCoroutine(MNpcManager.Self.ChangeTeam());
		}
		else
		{
			yield return MGameSys.DoStartCoroutine(MNpcManager.Self.ChangeNpc());
		}
		MNpcManager.Self.Visible(true);
		TMainUIManger.sLobbyState = eLobby.None;
		TConnectManager.Self.Open(false);
	}

	/// <summary>
	/// Returns true and refreshes the stored copy when the fight team index changed or any slot
	/// differs. Slots are compared up to the live team's length, so the stored team must be at
	/// least that long. With slots {5,2,0} against stored {5,3,0}, slot 1 differs and the result is
	/// true.
	/// </summary>
	private bool TeamCompare()
	{
		TTeamDataType2 fightTeam = GManData.mPlayer.TeamDataAy[GManData.mPlayer.FightTeamIDX];
		if (GManData.mPlayer.FightTeamIDX != mNowTeamIdx)
		{
			mNowTeamIdx = GManData.mPlayer.FightTeamIDX;
			mNowTeam = new TTeamDataType2(fightTeam.DataAy);
			return true;
		}
		int num = fightTeam.DataAy.Length;
		for (int i = 0; i < num; i++)
		{
			if (mNowTeam.DataAy[i] != fightTeam.DataAy[i])
			{
				mNowTeam = new TTeamDataType2(fightTeam.DataAy);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Fills the top bar from GManData. The EXP bar is current EXP over the current level's
	/// requirement: 150 of 600 gives 0.25. The refill timer shows only below max energy.
	/// </summary>
	public void PlayerDataInit()
	{
		uint needExp = TPlayerStateAddData.Self.GetData(GManData.mPlayer.LV).EXP;
		mEXPBar.sliderValue = (float)GManData.mPlayer.EXP / (float)needExp;
		mSTABar.sliderValue = (float)GManData.mPlayer.Energy / (float)GManData.mPlayer.MaxEnergy;
		mCoinNum.text = GManData.mPlayer.Money.ToString();
		mJewelNum.text = GManData.mPlayer.KeepData.Diamond.ToString();
		mRankNum.text = GManData.mPlayer.LV.ToString();
		mSTANum.text = GManData.mPlayer.Energy + "/" + GManData.mPlayer.MaxEnergy;
		mPlayerName.text = (string)GManData.mPlayer.Name;
		if (GManData.mPlayer.Energy >= GManData.mPlayer.MaxEnergy)
		{
			mTimeNum.gameObject.SetActive(false);
		}
		else
		{
			mTimeNum.gameObject.SetActive(true);
			// Seconds get a leading zero below 10, and minutes always get a literal "0" prefix: 4
			// min 7 s shows as "04:07".
			string text = MGameSys.Self.mEngeryTime.mNowShowTime.Seconds.ToString();
			if (MGameSys.Self.mEngeryTime.mNowShowTime.Seconds < 10)
			{
				text = "0" + MGameSys.Self.mEngeryTime.mNowShowTime.Seconds;
			}
			mTimeNum.text = "0" + MGameSys.Self.mEngeryTime.mNowShowTime.Minutes + ":" + text;
		}
	}

	/// <summary>
	/// Fight, soldier and store badges show a fixed "N" marker, and the flag toggles the frame and
	/// label together.
	/// </summary>
	public void SetFightNum(bool iValue)
	{
		mFightNumFrame.SetActive(iValue);
		mFightNum.text = "N";
		mFightNum.gameObject.SetActive(iValue);
	}

	/// <summary>
	/// Zero hides the friend badge; any other value is shown as the count.
	/// </summary>
	public void SetFriendNum(int iValue)
	{
		if (iValue == 0)
		{
			mFriendNumFrame.SetActive(false);
			mFriendNum.gameObject.SetActive(false);
		}
		else
		{
			mFriendNumFrame.SetActive(true);
			mFriendNum.text = iValue.ToString();
			mFriendNum.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// The count is 0 on the Castle map, and otherwise Edicts + FShip/100 + SMoney/1000 with
	/// integer division: 2, 250 and 3500 give 2 + 2 + 3 = 7. Above 99 it shows "N". A count of zero
	/// hides the badge whatever iValue is.
	/// </summary>
	public void SetOtherNum(bool iValue)
	{
		long num;
		if (MLobbyMap.sNowMapState == eMap.Castle)
		{
			num = 0L;
		}
		else
		{
			num = GManData.mPlayer.Edicts + GManData.mPlayer.FShip / 100u + GManData.mPlayer.SMoney / 1000;
		}
		mOtherNumFrame.SetActive(iValue);
		mOtherNum.gameObject.SetActive(iValue);
		if (num > 99)
		{
			mOtherNum.text = "N";
		}
		else if (num > 0)
		{
			mOtherNum.text = num.ToString();
		}
		else
		{
			mOtherNumFrame.SetActive(false);
			mOtherNum.gameObject.SetActive(false);
		}
	}

	public void SetSoldierNum(bool iValue)
	{
		mSoldierNumFrame.SetActive(iValue);
		mSoldierNum.text = "N";
		mSoldierNum.gameObject.SetActive(iValue);
	}

	public void SetStoreNum(bool iValue)
	{
		mStoreNumFrame.SetActive(iValue);
		mStoreNum.text = "N";
		mStoreNum.gameObject.SetActive(iValue);
	}

	/// <summary>
	/// true shows the right-top set for the current mode, and false hides all of them. In both
	/// cases the banner ends up hidden when web entry 1 is closed. When HaveBonus is false, the
	/// gift button's visibility is left as it was.
	/// </summary>
	public void RightTopThreeBtn(bool iValue)
	{
		if (iValue)
		{
			if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
			{
				mPVPBtnEvent.gameObject.SetActive(true);
				if (HaveBonus())
				{
					// The gift button drops in from y 196.6 to -124.2 over 0.3 s, with a sound,
					// whenever a bonus is claimable.
					mGiftBtnEvent.LocalPostion(new Vector3(173.6274f, 196.578f, 83.81359f));
					mGiftBtnEvent.gameObject.SetActive(iValue);
					TweenPosition.Begin(mGiftBtnEvent.gameObject, 0.3f, new Vector3(173.6274f, -124.1946f, 83.81359f));
					MGameSys.DoStartCoroutine(MGameSys.Self.mMusic.PlayEffFormStream("Get_NPC.wav"));
				}
				ShowActivityGiftBtn();
				mGiftBtn2Event.gameObject.SetActive(false);
				mEventBtnEvent.gameObject.SetActive(false);
				mGoFightBtnEvent.gameObject.SetActive(true);
				// The GoFight light shows only once the player reaches the castle level limit.
				if (GManData.mPlayer.LV >= CSystem.sLimitCastleLV)
				{
					mGoWarLight.SetActive(true);
				}
				else
				{
					mGoWarLight.SetActive(false);
				}
				mAttackBtnEvent.gameObject.SetActive(false);
				mRetreatBtnEvent.gameObject.SetActive(false);
				mBannerBtn.gameObject.SetActive(true);
			}
			else if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
			{
				mAttackBtnEvent.gameObject.SetActive(true);
				if (HaveBonus())
				{
					mGiftBtnEvent.LocalPostion(new Vector3(173.6274f, 196.578f, 83.81359f));
					mGiftBtnEvent.gameObject.SetActive(iValue);
					TweenPosition.Begin(mGiftBtnEvent.gameObject, 0.3f, new Vector3(173.6274f, -124.1946f, 83.81359f));
					MGameSys.DoStartCoroutine(MGameSys.Self.mMusic.PlayEffFormStream("Get_NPC.wav"));
				}
				mGiftBtn2Event.gameObject.SetActive(false);
				mPVPBtnEvent.gameObject.SetActive(false);
				mEventBtnEvent.gameObject.SetActive(false);
				mGoFightBtnEvent.gameObject.SetActive(false);
				mRetreatBtnEvent.gameObject.SetActive(true);
				mBannerBtn.gameObject.SetActive(true);
				ShowActivityGiftBtn();
				// In auto siege mode, showing the buttons also restarts the PvP team-build
				// screen's auto war.
				if (PuzzleConst.SiegePvEAuto)
				{
					TPVPTeamBuildManager.Self.mUI.gameObject.SetActive(true);
					TPVPTeamBuildManager.Self.mUI.StartAutoWarEvent();
				}
			}
		}
		else if (!iValue)
		{
			mGiftBtnEvent.gameObject.SetActive(false);
			mGiftBtn2Event.gameObject.SetActive(false);
			mPVPBtnEvent.gameObject.SetActive(false);
			mEventBtnEvent.gameObject.SetActive(false);
			mGoFightBtnEvent.gameObject.SetActive(false);
			mAttackBtnEvent.gameObject.SetActive(false);
			mRetreatBtnEvent.gameObject.SetActive(false);
			mActivityGiftBtnEvent.gameObject.SetActive(false);
			mBannerBtn.gameObject.SetActive(false);
		}
		if (!TFileWeb.Self.IsOpen(1))
		{
			mBannerBtn.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Below the castle level, outside debug mode, only a one-button limit box shows. Otherwise the
	/// title bar resets and the mode flips: PvE runs PVPProcess, which moves to the Castle map and
	/// SiegePvE, and SiegePvE runs PVEProcess, which returns to the Lobby map and PvE.
	/// </summary>
	private void ChangeWar()
	{
		if (!DefineCenter.sDebugMode && GManData.mPlayer.LV < CSystem.sLimitCastleLV)
		{
			MInfoBox.Self.ShowBox(new TInfoBoxData(eBoxType.OnlyBtn, TUITextManager.Self.GetUIText(10037), string.Empty, string.Empty, string.Format(TUITextManager.Self.GetUIText(200120), CSystem.sLimitCastleLV), null, null, false, true, true));
			return;
		}
		ReSetUI();
		if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			MGameSys.DoStartCoroutine(PVPProcess());
		}
		else if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
		{
			MGameSys.DoStartCoroutine(PVEProcess());
		}
	}

	/// <summary>
	/// Camera colour switching is started but not awaited before the map change. After the change,
	/// the war and Kacha buttons are relabelled and rewired: the war button now calls OpenRestWar
	/// directly, bypassing OpenUI, and the Kacha button's MItem now names WarPrizeBtnEvent.
	/// </summary>
	public IEnumerator PVPProcess()
	{
		if (TCameraColorMgr.Self.GetCameraColorUI())
		{
			MGameSys.Self.StartCoroutine(TCameraColorMgr.Self.IEEnabled3DCamera());
		}
		yield return MGameSys.Self.StartCoroutine(MLobbyMap.Self.ChangeMap(eMap.Castle));
		TMainUIManger.sLobbyState = eLobby.None;
		MMapChanSys.Self.mMode = ePuzzleMode.SiegePvE;
		mGreenBar.enabled = false;
		mFightWord.spriteName = "BtnName_0007";
		mKachaWord.spriteName = "BtnName_0006";
		mKachBtnPic.spriteName = "BtnPic_0007";
		mWarBtnPic.spriteName = "BtnPic_0006";
		RightTopThreeBtn(true);
		mPVPBtnEvent.gameObject.SetActive(false);
		mWarBtnEvent.functionName = "OpenRestWar";
		mKachaBtnEvent.GetComponent<MItem>().mFuntionName = "WarPrizeBtnEvent";
		SetOtherNum(true);
	}

	/// <summary>
	/// Reverses PVPProcess: returns to the Lobby map, awaits the camera switch, restores the PvE
	/// button art and the OpenUI and KachaBtnEvent wiring, and goes through ToLobby.
	/// </summary>
	public IEnumerator PVEProcess()
	{
		yield return MGameSys.Self.StartCoroutine(MLobbyMap.Self.ChangeMap(eMap.Lobby));
		if (TCameraColorMgr.Self.GetCameraColorUI())
		{
			yield return MGameSys.Self.StartCoroutine(TCameraColorMgr.Self.IEEnabled3DCamera());
		}
		TMainUIManger.sLobbyState = eLobby.None;
		MMapChanSys.Self.mMode = ePuzzleMode.PvE;
		mGreenBar.enabled = false;
		mFightWord.spriteName = "BtnName_0004";
		mKachaWord.spriteName = "BtnName_0002";
		mKachBtnPic.spriteName = "BtnPic_0004";
		mWarBtnPic.spriteName = "BtnPic_0001";
		TMainUIManger.Self.mUI.ToLobby();
		RightTopThreeBtn(true);
		mWarBtnEvent.functionName = "OpenUI";
		mKachaBtnEvent.GetComponent<MItem>().mFuntionName = "KachaBtnEvent";
		SetOtherNum(true);
	}

	/// <summary>
	/// NPID 40001 gets its own message and offers no reset. Otherwise PVPResetNeedDimond picks the
	/// dialog: -1 shows a message only, 0 offers a free reset, and a positive cost is formatted
	/// with the reset count and the price. Confirming calls ResetWar.
	/// </summary>
	private void OpenRestWar()
	{
		int mWarNameID = TFilePushWar.Self.mData.FindData(GManData.mPlayer.NPID).MWarNameID;
		int sWarNameID = TFilePushWar.Self.mData.FindData(GManData.mPlayer.NPID).SWarNameID;
		string message = TUITextManager.Self.GetUIText(200303) + "\n" + TUITextManager.Self.GetUIText(mWarNameID) + "," + TUITextManager.Self.GetUIText(sWarNameID) + "\n";
		if (GManData.mPlayer.NPID == 40001)
		{
			MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200195), string.Empty);
			return;
		}
		int num = GManData.PVPResetNeedDimond();
		if (num == -1)
		{
			MInfoBox.Self.ShowMessage(message + TUITextManager.Self.GetUIText(200050), string.Empty);
		}
		else if (num == 0)
		{
			message += TUITextManager.Self.GetUIText(200103);
			MInfoBox.Self.ShowBox(message + "\n" + GManData.mPlayer.NPNum + "/" + GManData.PVPResetCount(), string.Empty, TUITextManager.Self.GetUIText(100001), ResetWar);
		}
		else
		{
			message += string.Format(TUITextManager.Self.GetUIText(200194), GManData.mPlayer.NPNum + "/" + GManData.PVPResetCount(), num);
			MInfoBox.Self.ShowBox(message, string.Empty, TUITextManager.Self.GetUIText(100001), ResetWar);
		}
	}

	private void ResetWar()
	{
		GMsgStore.Send_StoreBuy_Msg(6);
	}

	private void ToGame()
	{
		TCutsceneMgr.Self.StartCutscene(TCutsceneType.CY_FIGHT);
	}

	public void MarqueeDoubleSize()
	{
		mChatInfoFrame.LocalPostion(new Vector3(17.27394f, 21.42575f, 0f));
		mChatInfoFrame.LocalScale(new Vector3(690.0001f, 95.75f, 1f));
		mMarqueeBox.size = mChatInfoFrame.transform.localScale;
		mMarqueeBox.center = mChatInfoFrame.transform.localPosition;
		if (!MChatUI.HaveNewMsg())
		{
			mChatIcon.LocalPostion(new Vector3(-294.5101f, 34.65079f, 0f));
			mChatLight.LocalPostion(new Vector3(-276.8011f, 21.24429f, -26.77392f));
		}
		else
		{
			mChatIcon.LocalPostion(new Vector3(-294.5101f, 109.63f, 0f));
			mChatLight.LocalPostion(new Vector3(-276.8011f, 96.22348f, -26.77392f));
		}
		mWordAy[1].gameObject.SetActive(true);
		mWordAy[2].gameObject.SetActive(true);
	}

	public void MarqueeOriginalSize()
	{
		mChatInfoFrame.LocalPostion(new Vector3(17.27394f, -2.084532f, 0f));
		mChatInfoFrame.LocalScale(new Vector3(690.0001f, 49.32809f, 1f));
		mMarqueeBox.size = mChatInfoFrame.transform.localScale;
		mMarqueeBox.center = mChatInfoFrame.transform.localPosition;
		if (!MChatUI.HaveNewMsg())
		{
			mChatIcon.LocalPostion(new Vector3(-294.5101f, 11.74855f, 0f));
			mChatLight.LocalPostion(new Vector3(-278.496f, 0.04059488f, -26.77391f));
		}
		else
		{
			mChatIcon.LocalPostion(new Vector3(-294.5101f, 58.29541f, 0f));
			mChatLight.LocalPostion(new Vector3(-276.8011f, 44.88889f, -26.77392f));
		}
		mWordAy[1].gameObject.SetActive(false);
		mWordAy[2].gameObject.SetActive(false);
	}

	public void CheckNewSecretMsg()
	{
		if (MChatUI.HaveNewMsg())
		{
			if (mWordAy[1].gameObject.activeSelf)
			{
				mChatIcon.LocalPostion(new Vector3(-294.5101f, 109.63f, 0f));
				mChatLight.LocalPostion(new Vector3(-276.8011f, 96.22348f, -26.77392f));
			}
			else
			{
				mChatIcon.LocalPostion(new Vector3(-294.5101f, 58.29541f, 0f));
				mChatLight.LocalPostion(new Vector3(-276.8011f, 44.88889f, -26.77392f));
			}
			mChatIcon.LocalScale(new Vector3(60f, 45f, 1f));
			mChatLight.LocalScale(new Vector3(1.5f, 1.5f, 1f));
			mChatIcon.SetActive(true);
			mChatLight.SetActive(true);
		}
		else
		{
			if (GManData.bRecieveMsg)
			{
				if (mWordAy[1].gameObject.activeSelf)
				{
					mChatIcon.LocalPostion(new Vector3(-294.5101f, 34.65079f, 0f));
					mChatLight.LocalPostion(new Vector3(-276.8011f, 21.24429f, -26.77392f));
				}
				else
				{
					mChatIcon.LocalPostion(new Vector3(-294.5101f, 11.74855f, 0f));
					mChatLight.LocalPostion(new Vector3(-278.496f, 0.04059488f, -26.77391f));
				}
				mChatIcon.SetActive(true);
				mChatLight.SetActive(true);
			}
			else
			{
				mChatIcon.SetActive(false);
				mChatLight.SetActive(false);
			}
			mChatIcon.LocalScale(new Vector3(40f, 30f, 1f));
			mChatLight.LocalScale(new Vector3(1f, 1f, 1f));
		}
	}

	/// <summary>
	/// Returns true at once when GManData.mIsGift is set. Otherwise it scans the bonus table except
	/// its last three entries, so a table of three or fewer entries yields false. Entries whose
	/// bonus level is negative are skipped.
	/// </summary>
	private bool HaveBonus()
	{
		if (GManData.mIsGift)
		{
			return true;
		}
		bool result = false;
		int count = TFileBonus.Self.mData.Count;
		for (int i = 0; i < count - 3; i++)
		{
			TFileBonusPrizeDataC bonusData = TFileBonus.Self.mData.Items(i);
			int bonusLevel = MAwardUI.GetBonusLevel(bonusData);
			if (bonusLevel < 0)
			{
				continue;
			}
			// Each kind compares one player value with the threshold at the entry's current level:
			// kind 3 with threshold 20 and player level 20 gives true. Kinds 5, 11, 12, 13 and 14
			// need a strictly greater value, kind 9 never matches, kind 15 tests a mark bit only,
			// and unlisted kinds are ignored.
			switch (bonusData.RKind)
			{
			case 1:
				if (GManData.mPlayer.ADay >= bonusData.ItemAy[bonusLevel].RValue)
				{
					return true;
				}
				break;
			case 2:
				if (GManData.mPlayer.CDay >= bonusData.ItemAy[bonusLevel].RValue)
				{
					return true;
				}
				break;
			case 3:
				if (GManData.mPlayer.LV >= bonusData.ItemAy[bonusLevel].RValue)
				{
					return true;
				}
				break;
			case 4:
				if ((long)GManData.mPlayer.KeepData.AddDia >= bonusData.ItemAy[bonusLevel].RValue)
				{
					return true;
				}
				break;
			case 5:
				if (GManData.mPlayer.NFID > bonusData.ItemAy[bonusLevel].RValue)
				{
					return true;
				}
				break;
			case 6:
				if (GManData.mPlayer.KeepData.VIP >= bonusData.ItemAy[bonusLevel].RValue)
				{
					return true;
				}
				break;
			case 7:
				if (GManData.mPlayer.NowFNum >= bonusData.ItemAy[bonusLevel].RValue)
				{
					return true;
				}
				break;
			case 8:
				if (GManData.SCollectNum() >= bonusData.ItemAy[bonusLevel].RValue)
				{
					return true;
				}
				break;
			case 9:
				break;
			case 10:
				if ((long)GManData.mPlayer.Reputation >= bonusData.ItemAy[bonusLevel].RValue)
				{
					return true;
				}
				break;
			case 11:
				if (GManData.mPlayer.NPID > bonusData.ItemAy[bonusLevel].RValue)
				{
					return true;
				}
				break;
			case 12:
				if (GManData.mPlayer.SPID > bonusData.ItemAy[bonusLevel].RValue)
				{
					return true;
				}
				break;
			case 13:
				if (GManData.mPlayer.HPID > bonusData.ItemAy[bonusLevel].RValue)
				{
					return true;
				}
				break;
			case 14:
				if (GManData.mPlayer.HPID > bonusData.ItemAy[bonusLevel].RValue)
				{
					return true;
				}
				break;
			case 15:
				if (GMark.Is(GManData.mPlayer.KeepData.EverMark, 2))
				{
					return true;
				}
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Shows or hides the bottom menu and the marquee frame together.
	/// </summary>
	public void SwitchAllBtn(bool iSwitch)
	{
		mAllBtn.SetActive(iSwitch);
		mSystemFrame.SetActive(iSwitch);
	}

	/// <summary>
	/// Does nothing until the chat manager and its UI exist.
	/// </summary>
	public void ToChatUI()
	{
		if (TChatMgr.Self == null)
		{
			return;
		}
		if (TChatMgr.Self.mChatUI == null)
		{
			return;
		}
		TChatMgr.Self.mChatUI.gameObject.SetActive(true);
		TChatMgr.Self.mChatUI.ToChatUI();
	}

	/// <summary>
	/// Runs only when GameMark bit 1 is set, and returns true when any team's summed monster GVR
	/// exceeds LeadPower; the caller must then stop, since a message box is already up. Below the
	/// castle level, only regular teams are checked.
	/// </summary>
	public bool CheckPowerLeader()
	{
		if (!GMark.Is(GManData.mPlayer.GameMark, 1))
		{
			return false;
		}
		bool isOverPower = false;
		bool isPVPOverPower = false;
		string text = string.Empty;
		int num = 0;
		for (int i = 0; i < GManData.mPlayer.TeamDataAy.Length; i++)
		{
			num = 0;
			for (int j = 0; j < GManData.mPlayer.TeamDataAy[i].DataAy.Length; j++)
			{
				// A slot value of 0 is empty, and other values are 1-based indexes into ItemAy:
				// slots {3,0,7} read ItemAy[2] and ItemAy[6].
				if (GManData.mPlayer.TeamDataAy[i].DataAy[j] != 0)
				{
					TSaveItem item = GManData.mPlayer.ItemAy[GManData.mPlayer.TeamDataAy[i].DataAy[j] - 1];
					TFileMonsterDataC monster = TFileMonster.Self.mMonster.FindData(item.ID);
					num += monster.GVR;
				}
			}
			if (num > GManData.mPlayer.LeadPower)
			{
				// Each over-limit team is named by its 1-based number and collected into one
				// message.
				text = text + TUITextManager.Self.GetUIText(200229) + (i + 1) + ",";
				isOverPower = true;
			}
		}
		if (GManData.mPlayer.LV < CSystem.sLimitCastleLV)
		{
			if (isOverPower)
			{
				MInfoBox.Self.ShowMessage(text + TUITextManager.Self.GetUIText(200131), string.Empty, ToTeamBuildForPowerLeader);
			}
			return isOverPower;
		}
		num = 0;
		for (int k = 0; k < GManData.mPlayer.PvPTeam.Length; k++)
		{
			if (GManData.mPlayer.PvPTeam[k] != 0)
			{
				TSaveItem pvpItem = GManData.mPlayer.ItemAy[GManData.mPlayer.PvPTeam[k] - 1];
				TFileMonsterDataC pvpMonster = TFileMonster.Self.mMonster.FindData(pvpItem.ID);
				num += pvpMonster.GVR;
			}
		}
		// The PvP and DBattle teams are checked the same way. If either is over, the message's
		// callback opens the PvP team builder instead of the regular one.
		if (num > GManData.mPlayer.LeadPower)
		{
			text = text + TUITextManager.Self.GetUIText(200216) + ",";
			isOverPower = true;
			isPVPOverPower = true;
		}
		num = 0;
		for (int l = 0; l < GManData.mPlayer.DBattleTeam.Length; l++)
		{
			if (GManData.mPlayer.DBattleTeam[l] != 0)
			{
				TSaveItem battleItem = GManData.mPlayer.ItemAy[GManData.mPlayer.DBattleTeam[l] - 1];
				TFileMonsterDataC battleMonster = TFileMonster.Self.mMonster.FindData(battleItem.ID);
				num += battleMonster.GVR;
			}
		}
		if (num > GManData.mPlayer.LeadPower)
		{
			text = text + TUITextManager.Self.GetUIText(200217) + ",";
			isOverPower = true;
			isPVPOverPower = true;
		}
		if (isOverPower)
		{
			if (isPVPOverPower)
			{
				MInfoBox.Self.ShowMessage(text + TUITextManager.Self.GetUIText(200131), string.Empty, ToPVPTeamBuildForPowerLeader);
			}
			else
			{
				MInfoBox.Self.ShowMessage(text + TUITextManager.Self.GetUIText(200131), string.Empty, ToTeamBuildForPowerLeader);
			}
		}
		return isOverPower;
	}

	/// <summary>
	/// Callback of the power message box: closes the current screen with no slide callback, sets
	/// Soldier state and opens team build, initialising the soldier menu first if it is missing.
	/// </summary>
	public void ToTeamBuildForPowerLeader()
	{
		if (mNowUI != null)
		{
			mNowUI.UnShow();
			RetrunBack(null, string.Empty);
		}
		TMainUIManger.sLobbyState = eLobby.Soldier;
		if (TSoldierMenuManager.Self != null)
		{
			TSoldierMenuManager.Self.mObj.SetActive(true);
			TSoldierMenuManager.Self.mUI.TeamBuildBtnEvent();
		}
		else
		{
			MGameSys.DoStartCoroutine(BuildTeamBuild());
		}
	}

	private IEnumerator BuildTeamBuild()
	{
		yield return MGameSys.DoStartCoroutine(TSoldierMenuManager.Init());
		TSoldierMenuManager.Self.mObj.SetActive(true);
		TSoldierMenuManager.Self.mUI.TeamBuildBtnEvent();
	}

	/// <summary>
	/// Same as ToTeamBuildForPowerLeader, but opens the PvP team builder.
	/// </summary>
	public void ToPVPTeamBuildForPowerLeader()
	{
		if (mNowUI != null)
		{
			mNowUI.UnShow();
			RetrunBack(null, string.Empty);
		}
		TMainUIManger.sLobbyState = eLobby.Soldier;
		if (TSoldierMenuManager.Self != null)
		{
			TSoldierMenuManager.Self.mObj.SetActive(true);
			TSoldierMenuManager.Self.mUI.PVPTeamBuildBtnEvent();
		}
		else
		{
			MGameSys.DoStartCoroutine(BuildPVPTeamBuild());
		}
	}

	private IEnumerator BuildPVPTeamBuild()
	{
		yield return MGameSys.DoStartCoroutine(TSoldierMenuManager.Init());
		TSoldierMenuManager.Self.mObj.SetActive(true);
		TSoldierMenuManager.Self.mUI.PVPTeamBuildBtnEvent();
	}

	/// <summary>
	/// Soldier storage is checked before tool storage, so at most one box appears. A count equal to
	/// its maximum passes; only a count above it fails.
	/// </summary>
	public bool CheckBoxNum()
	{
		if (GManData.mNowItemNum > GManData.mMaxItemNum)
		{
			ShowSoldierBox();
			return false;
		}
		if (GManData.mNowEItemNum > GManData.mMaxEItemNum)
		{
			ShowToolBox();
			return false;
		}
		return true;
	}

	public void ShowSoldierBox()
	{
		ShowSoldierBox(null);
	}

	/// <summary>
	/// At the purchase limit, a one-button box sends both actions to the soldier list. Below it, a
	/// two-button box offers to buy more space or go to the list. iEvent runs after either action;
	/// a null iEvent adds nothing, since Delegate.Combine returns the other delegate.
	/// </summary>
	public void ShowSoldierBox(TOnEvent iEvent)
	{
		if (GManData.mPlayer.KeepData.BuyBoxNum >= CSystem.sItemBuyLimit)
		{
			MInfoBox.Self.ShowBox(new TInfoBoxData(eBoxType.OnlyBtn, TUITextManager.Self.GetUIText(100001), TUITextManager.Self.GetUIText(100002), string.Empty, string.Format(TUITextManager.Self.GetUIText(200136), GManData.SLatticeNeedDimand()).ToNewline(30), (TOnEvent)Delegate.Combine(new TOnEvent(ToSoldierList), iEvent), (TOnEvent)Delegate.Combine(new TOnEvent(ToSoldierList), iEvent)));
		}
		else
		{
			MInfoBox.Self.ShowBox(new TInfoBoxData(eBoxType.TwoBtn, TUITextManager.Self.GetUIText(100001), TUITextManager.Self.GetUIText(100002), string.Empty, string.Format(TUITextManager.Self.GetUIText(200135), GManData.SLatticeNeedDimand()).ToNewline(30), (TOnEvent)Delegate.Combine(new TOnEvent(BuyBox), iEvent), (TOnEvent)Delegate.Combine(new TOnEvent(ToSoldierList), iEvent)));
		}
	}

	public void ShowToolBox()
	{
		ShowToolBox(null);
	}

	/// <summary>
	/// Same choice as ShowSoldierBox, for tool storage: it uses its own purchase counter and limit
	/// and leads to the tool list.
	/// </summary>
	public void ShowToolBox(TOnEvent iEvent)
	{
		if (GManData.mPlayer.KeepData.BuyEBoxNum >= CSystem.sEItemBuyLimit)
		{
			MInfoBox.Self.ShowBox(new TInfoBoxData(eBoxType.OnlyBtn, TUITextManager.Self.GetUIText(100001), TUITextManager.Self.GetUIText(100002), string.Empty, string.Format(TUITextManager.Self.GetUIText(200137), GManData.ELatticeNeedDimand()).ToNewline(30), (TOnEvent)Delegate.Combine(new TOnEvent(ToToolList), iEvent), (TOnEvent)Delegate.Combine(new TOnEvent(ToToolList), iEvent)));
		}
		else
		{
			MInfoBox.Self.ShowBox(new TInfoBoxData(eBoxType.TwoBtn, TUITextManager.Self.GetUIText(100001), TUITextManager.Self.GetUIText(100002), string.Empty, string.Format(TUITextManager.Self.GetUIText(200134), GManData.ELatticeNeedDimand()).ToNewline(30), (TOnEvent)Delegate.Combine(new TOnEvent(BuyEBox), iEvent), (TOnEvent)Delegate.Combine(new TOnEvent(ToToolList), iEvent)));
		}
	}

	private void BuyBox()
	{
		GMsgStore.Send_StoreBuy_Msg(3);
	}

	private void BuyEBox()
	{
		GMsgStore.Send_StoreBuy_Msg(4);
	}

	/// <summary>
	/// Ignored on the Kacha map. It closes the current screen, hides the NPCs and right buttons,
	/// sets Soldier state and opens the power-mix view, building the soldier menu first if needed.
	/// </summary>
	private void ToSoldierList()
	{
		if (MLobbyMap.sNowMapState == eMap.Kacha)
		{
			return;
		}
		if (mNowUI != null)
		{
			mNowUI.UnShow();
			RetrunBack(null, string.Empty);
		}
		if (MNpcManager.Self != null)
		{
			MNpcManager.Self.Visible(false);
		}
		RightTopThreeBtn(false);
		TMainUIManger.sLobbyState = eLobby.Soldier;
		if (TSoldierMenuManager.Self != null)
		{
			TSoldierMenuManager.Self.mObj.SetActive(true);
			TSoldierMenuManager.Self.mUI.PowerMixBtnEvent();
		}
		else
		{
			MGameSys.DoStartCoroutine(BuildSoldierList());
		}
		MarqueeOriginalSize();
	}

	private IEnumerator BuildSoldierList()
	{
		yield return MGameSys.DoStartCoroutine(TSoldierMenuManager.Init());
		TSoldierMenuManager.Self.mObj.SetActive(true);
		TSoldierMenuManager.Self.mUI.PowerMixBtnEvent();
	}

	/// <summary>
	/// Same as ToSoldierList but opens the tool view, and it does not collapse the marquee.
	/// </summary>
	private void ToToolList()
	{
		if (MLobbyMap.sNowMapState == eMap.Kacha)
		{
			return;
		}
		if (mNowUI != null)
		{
			mNowUI.UnShow();
			RetrunBack(null, string.Empty);
		}
		if (MNpcManager.Self != null)
		{
			MNpcManager.Self.Visible(false);
		}
		RightTopThreeBtn(false);
		TMainUIManger.sLobbyState = eLobby.Soldier;
		if (TSoldierMenuManager.Self != null)
		{
			TSoldierMenuManager.Self.mObj.SetActive(true);
			TSoldierMenuManager.Self.mUI.ToolBtnEvent();
		}
		else
		{
			MGameSys.DoStartCoroutine(BuildToolList());
		}
	}

	private IEnumerator BuildToolList()
	{
		yield return MGameSys.DoStartCoroutine(TSoldierMenuManager.Init());
		TSoldierMenuManager.Self.mObj.SetActive(true);
		TSoldierMenuManager.Self.mUI.ToolBtnEvent();
	}

	/// <summary>
	/// Formats "00:MM:SS" with zero padding: 5 and 9 give "00:05:09", and 12 and 30 give
	/// "00:12:30". The shine shows only at 0:00.
	/// </summary>
	public void SetPVPCDTime(byte iMinute, byte iSecond)
	{
		string text = "00:";
		if (iMinute > 9)
		{
			text += iMinute;
		}
		else
		{
			text = text + "0" + iMinute;
		}
		text += ":";
		if (iSecond > 9)
		{
			text += iSecond;
		}
		else
		{
			text = text + "0" + iSecond;
		}
		mPVPCDTimeWord.text = text;
		if (iMinute == 0 && iSecond == 0)
		{
			mPVPBtnShine.SetActive(true);
		}
		else
		{
			mPVPBtnShine.SetActive(false);
		}
	}

	/// <summary>
	/// Uses the same formatting as SetPVPCDTime, but the shine follows TActivityGiftTime.bTimeZero
	/// rather than the arguments. The timer is hidden while the button is in its EventBtn role.
	/// </summary>
	public void SetActivityGiftTime(byte iMinute, byte iSecond)
	{
		string text = "00:";
		if (iMinute > 9)
		{
			text += iMinute;
		}
		else
		{
			text = text + "0" + iMinute;
		}
		text += ":";
		if (iSecond > 9)
		{
			text += iSecond;
		}
		else
		{
			text = text + "0" + iSecond;
		}
		mActivityGiftTime.text = text;
		if (TActivityGiftTime.bTimeZero)
		{
			mActivityGiftShine.SetActive(true);
		}
		else
		{
			mActivityGiftShine.SetActive(false);
		}
		if (mActGiftBtnBG.spriteName == "EventBtn")
		{
			mActivityGiftTime.gameObject.SetActive(false);
		}
		else
		{
			mActivityGiftTime.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// With LoginGiftMark 0, the button shows only while mActTime is within 11.5 to 13 or 19.5 to
	/// 21, both ends inclusive. DayMark bit 0 or bit 1 respectively switches it to the EventBtn
	/// role. Any other LoginGiftMark always shows it as GiftBtn2, and SiegePvE mode hides it in
	/// every case.
	/// </summary>
	public void ShowActivityGiftBtn()
	{
		if (GManData.mPlayer.KeepData.LoginGiftMark == 0)
		{
			if (TActivityGiftTime.mActTime >= 11.5f && TActivityGiftTime.mActTime <= 13f)
			{
				if (GMark.Is(GManData.mPlayer.DayMark, 0))
				{
					mActGiftBtnBG.spriteName = "EventBtn";
				}
				else
				{
					mActGiftBtnBG.spriteName = "GiftBtn2";
				}
				mActivityGiftBtnEvent.gameObject.SetActive(true);
			}
			else if (TActivityGiftTime.mActTime >= 19.5f && TActivityGiftTime.mActTime <= 21f)
			{
				if (GMark.Is(GManData.mPlayer.DayMark, 1))
				{
					mActGiftBtnBG.spriteName = "EventBtn";
				}
				else
				{
					mActGiftBtnBG.spriteName = "GiftBtn2";
				}
				mActivityGiftBtnEvent.gameObject.SetActive(true);
			}
			else
			{
				mActivityGiftBtnEvent.gameObject.SetActive(false);
			}
		}
		else
		{
			mActGiftBtnBG.spriteName = "GiftBtn2";
			mActivityGiftBtnEvent.gameObject.SetActive(true);
		}
		if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
		{
			mActivityGiftBtnEvent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Debug PvP test panel, drawn only when both debug flags are on. Convert.ToInt32 throws on
	/// text that is not a number. A test starts only when both values are non-zero and Begin is not
	/// less than End; it then sends PvP message 1 with the starting rank.
	/// </summary>
	public void PvPTestOnGUI()
	{
		if (!DefineCenter.sDebugMode)
		{
			return;
		}
		if (!DefineCenter.sIsPvPTest)
		{
			return;
		}
		GUI.Label(new Rect(10f, 30f, 200f, 30f), "PvP開始名次(後)");
		mPvPTestRankBeginStr = GUI.TextField(new Rect(10f, 50f, 40f, 30f), mPvPTestRankBeginStr);
		GUI.Label(new Rect(10f, 90f, 200f, 30f), "PvP結束名次(前)");
		mPvPTestRankEndStr = GUI.TextField(new Rect(10f, 110f, 40f, 30f), mPvPTestRankEndStr);
		GUI.Label(new Rect(10f, 150f, 200f, 30f), "目前進行到" + mPvPTestRankNow);
		if (GUI.Button(new Rect(10f, 170f, 80f, 30f), "開始測試"))
		{
			mPvPTestRankBegin = (uint)Convert.ToInt32(mPvPTestRankBeginStr);
			mPvPTestRankEnd = (uint)Convert.ToInt32(mPvPTestRankEndStr);
			if (mPvPTestRankBegin <= 0)
			{
				return;
			}
			if (mPvPTestRankEnd <= 0)
			{
				return;
			}
			if (mPvPTestRankBegin < mPvPTestRankEnd)
			{
				return;
			}
			mPvPTestRankNow = mPvPTestRankBegin;
			GMsgPVP.Send_PVP_Msg(1, mPvPTestRankNow, true, 0);
		}
	}

	/// <summary>
	/// Debug-only log writer: appends each string as its own line to a file in the working
	/// directory, creating the file if it does not exist.
	/// </summary>
	public static void AddPvPTestSLog(string[] aStrArray)
	{
		if (!DefineCenter.sDebugMode)
		{
			return;
		}
		if (!DefineCenter.sIsPvPTest)
		{
			return;
		}
		using (StreamWriter streamWriter = new StreamWriter("PvPTestSLog.txt", true))
		{
			string[] array = aStrArray;
			foreach (string value in array)
			{
				streamWriter.WriteLine(value);
			}
			streamWriter.Close();
		}
	}

	/// <summary>
	/// Same as AddPvPTestSLog, but writes to the PvPTestCLog file.
	/// </summary>
	public static void AddPvPTestCLog(string[] aStrArray)
	{
		if (!DefineCenter.sDebugMode)
		{
			return;
		}
		if (!DefineCenter.sIsPvPTest)
		{
			return;
		}
		using (StreamWriter streamWriter = new StreamWriter("PvPTestCLog.txt", true))
		{
			string[] array = aStrArray;
			foreach (string value in array)
			{
				streamWriter.WriteLine(value);
			}
			streamWriter.Close();
		}
	}
}
