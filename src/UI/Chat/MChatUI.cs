using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 聊天室
/// </summary>
public class MChatUI : MonoBehaviour
{
    public static int mMaxWorldChatCount = 100;
    public static int mMaxPriChatCount = 50;
    public static int mMaxSysChatCount = 50;
    public static int mGroupMaxCount = 10;
    public static int mMaxLockCount = 15;
    private const byte mMaxNameBtnCount = 3;
    private const byte cChannelCount = 4;
    private string mWorldChannelText;
    private string mPrivateChannelText;
    private string mSystemChannelText;
    private string mGroupChannelText;

    private int mWorldMsgEnd = -1;
    private int mSystemMsgEnd = -1;
    private int mPrivateMsgAyEnd = -1;
    private string mPrivateTargetName = string.Empty;
    private string mLastBtnName = string.Empty;
    private GameObject mSecretTalkObj;                          // 密語聊天室
    private TextMesh mTitleName;                                // 聊天室最上方的名稱

    private UIButtonMessage mBackBtnEvent;                      // 返回按鈕
    private UIButtonMessage mSendBtnEvent;                      // 送出按鈕

    private UIButtonMessage mFriendTalkObjBtnEvent;             // 好友說話物件的按鈕事件
    private UIButtonMessage mWorldBtnEvent;                     // 世界按鈕
    private UIButtonMessage mPrivateBtnEvent;                   // 密語按鈕
    private UIButtonMessage mSystemBtnEvent;                    // 系統按鈕
    private UIButtonMessage mGroupBtnEvent;                     // 隊伍按鈕

    private UIButtonMessage[] mNameBtnEventAy;                  // 密語對象的按鈕事件陣列
    private TextMesh[] mNameBtnTextAy;                          // 密語對象的名稱陣列
    private MItem[] mNameBtnMItemAy;                            // 密語對象的設定項目陣列

    private UILabel mChannelName;                               // 根據不同頻道所呈現的色彩值
    public UIInput mInput;                                      // 輸入文字欄位用
    public TextMesh mInputText;                                  // 聊天輸入文字
    private UIPanel mPanel;
    private UIDraggablePanel mChatDragPanel;
    public eChatChannel mNowChannel;                            // 聊天頻道列舉
    private int mLimitWordNum = 87;     //限制字數數量
    private int mWordNum = 32; // 顯示字數數量
    private UIButtonMessage[] mFriendNameBtnEventAy;            // 好友名稱的按鈕事件陣列
    public static List<TChatData> mWorldDataList;               // 存取每則聊天室訊息的陣列
    public static int mPreWorldMsgCount;                        // 上一次世界頻道的聊天內容數量
    private ChatObjData[] mWorldMsgAy;
    private int mWorldMsgStart;
    public static List<TChatData> mSystemDataList;
    public static int mPreSystemMsgCount;
    private ChatObjData[] mSystemMsgAy;
    private int mSystemMsgStart;
    public static List<TChatData> mPrivateDataList;
    public static int mPrePrivateMsgCount;
    private ChatObjData[] mPrivateMsgAy;
    private int mPrivateMsgAyStart;
    private string[] mPrivateNameAy;
    private TChatData mTmpChatData;
    public static bool bNewPrivateMsg;
    public static int mNowSystemMsgCount;
    private int mNowPrivateMsgCount;
    private static string mXmlPath = "ChatPrivateData.xml";
    private static string mLockXmlPath = "LockData.xml";
    private GameObject mDragLimit;
    private UISlicedSprite[] mPlusIcon;
    private uint mManID;
    private MBaseUI mOriginalUI;
    private string mOriTitle;
    private GameObject mOriginalBackTarget;
    private string mOriginalBackFunction;
    public TFMonsterData mTFMonsterData;
    private TFileMonsterDataC mData;

	public static TChatData mLastPrivateData;			        // 最後一次密語對象的資訊

    private GameObject mMainUiBtn;
    private GameObject mMainUiSystem;
    private uint mMyManID;
    private float mCursorBlinkTime;
    public static List<TLockData> mLockFriendList;
    private static string mMyName;

    public void Init()
    {
        if (mWorldDataList == null)
        {
            mWorldDataList = new List<TChatData>();
        }
        if (mSystemDataList == null)
        {
            mSystemDataList = new List<TChatData>();
        }
        if (mPrivateDataList == null)
        {
            mPrivateDataList = new List<TChatData>();
        }
        if (mGroupDataList == null)
        {
            mGroupDataList = new List<TChatData>();
        }
        if (mLockFriendList == null)
        {
            mLockFriendList = new List<TLockData>();
        }
        mNameBtnEventAy = new UIButtonMessage[mMaxNameBtnCount];
        mNameBtnTextAy = new TextMesh[mMaxNameBtnCount];
        mNameBtnMItemAy = new MItem[mMaxNameBtnCount];
        mFriendNameBtnEventAy = new UIButtonMessage[mMaxNameBtnCount];
        mPrivateNameAy = new string[0];        
        mTmpChatData = new TChatData();
        mNowChannel = eChatChannel.World;
        mMyName = GManData.mPlayer.Name;

        BoxCollider BoxCollider = this.AddComponent<BoxCollider>("Bg");
        BoxCollider.center = new Vector3(0, 0, 0);
        BoxCollider.size = new Vector3(707.7001f, 1082.867f, 1);

        mPanel = this.GetComponent<UIPanel>("Frame");
        mPanel.LocalPostion(new Vector3(-1.985701f, 257, -42.33794f));
        mPanel.clipRange = new Vector4(0, -295.0334f, 650, 690);
        mChatDragPanel = this.GetComponent<UIDraggablePanel>("Frame");

        mWorldMsgAy = new ChatObjData[mMaxWorldChatCount];
        mWorldMsgAy[0].ChatObj = this.FindChild("Frame/FriendTalk").gameObject; // 好友說話物件
        mWorldMsgAy[0].ChatObj.SetActive(false);
        mWorldMsgAy[0].ChatObj.name = "0";
        BoxCollider = mWorldMsgAy[0].ChatObj.GetComponent<BoxCollider>();
        BoxCollider.center = new Vector3(0f, -50, 0);
        BoxCollider.size = new Vector3(632, 140, 1f);
        mWorldMsgAy[0].PrivateChatEvent = mWorldMsgAy[0].ChatObj.AddComponent<UIEventListener>();
        mWorldMsgAy[0].HandleFriendEvent = mWorldMsgAy[0].ChatObj.AddComponent<UIEventListener>("PlusBtn");
        mWorldMsgAy[0].HandleFriendEvent.gameObject.SetActive(false);
        mWorldMsgAy[0].Speaker = mWorldMsgAy[0].ChatObj.GetComponent<TextMesh>("Word_Name");
        TDynamicTextManager.Self.AddFont(mWorldMsgAy[0].Speaker);
        mWorldMsgAy[0].Speaker.text = string.Empty;
        mWorldMsgAy[0].ChatStr = mWorldMsgAy[0].ChatObj.GetComponent<TextMesh>("Word_Talk");
        TDynamicTextManager.Self.AddFont(mWorldMsgAy[0].ChatStr);
        mWorldMsgAy[0].ChatStr.text = string.Empty;
        mWorldMsgAy[0].Background = mWorldMsgAy[0].ChatObj.GetComponent<UISlicedSprite>("TalkFrame");

        BoxCollider = mWorldMsgAy[0].ChatObj.AddComponent<BoxCollider>("Word_Talk");
        BoxCollider.center = new Vector3(25, -20, 0);
        BoxCollider.size = new Vector3(100, 70, 0);
        BoxCollider.enabled = false;
        mWorldMsgAy[0].PrivateChatEventSys = mWorldMsgAy[0].ChatObj.AddComponent<UIEventListener>("Word_Talk");

        for (int i = 1; i < mMaxWorldChatCount; i++)
        {
            mWorldMsgAy[i].ChatObj = GBuild.BuildGameObject(mWorldMsgAy[0].ChatObj);
            mPanel.AddChild(mWorldMsgAy[i].ChatObj);
            mWorldMsgAy[i].ChatObj.LocalScale(Vector3.one);
            mWorldMsgAy[i].ChatObj.name = i.ToString();
            
            mWorldMsgAy[i].PrivateChatEvent = mWorldMsgAy[i].ChatObj.GetComponent<UIEventListener>();
            mWorldMsgAy[i].HandleFriendEvent = mWorldMsgAy[i].ChatObj.GetComponent<UIEventListener>("PlusBtn");                           
            mWorldMsgAy[i].Speaker = mWorldMsgAy[i].ChatObj.GetComponent<TextMesh>("Word_Name");
            TDynamicTextManager.Self.AddFont(mWorldMsgAy[i].Speaker);
            
            mWorldMsgAy[i].ChatStr = mWorldMsgAy[i].ChatObj.GetComponent<TextMesh>("Word_Talk");            
            TDynamicTextManager.Self.AddFont(mWorldMsgAy[i].ChatStr);

            mWorldMsgAy[i].Background = mWorldMsgAy[i].ChatObj.GetComponent<UISlicedSprite>("TalkFrame");
            mWorldMsgAy[i].bNull = true;
        }

        mPlusIcon = new UISlicedSprite[mMaxWorldChatCount];
        for (int i = 0; i < mMaxWorldChatCount; i++)
        {
            mPlusIcon[i] = mWorldMsgAy[i].ChatObj.GetComponent<UISlicedSprite>("PlusBtn/Pic");
            mPlusIcon[i].depth = 17;
            mWorldMsgAy[i].bNull = true;

            mWorldMsgAy[i].ChatObj.LocalPostion(new Vector3(0, -530 + 140 * (mWorldDataList.Count - i), 0));
        }

        // 系統訊息初始化
        mSystemMsgAy = new ChatObjData[mMaxSysChatCount];
        for (int i = 0; i < mMaxSysChatCount; i++)
        {
            mSystemMsgAy[i].ChatObj = GBuild.BuildGameObject(mWorldMsgAy[0].ChatObj);
            mPanel.AddChild(mSystemMsgAy[i].ChatObj);
            mSystemMsgAy[i].ChatObj.SetActive(false);
            mSystemMsgAy[i].ChatObj.name = i.ToString();
            mSystemMsgAy[i].ChatObj.LocalScale(Vector3.one);

            BoxCollider = mSystemMsgAy[i].ChatObj.GetComponent<BoxCollider>();
            BoxCollider.center = new Vector3(0f, -50, 0);
            BoxCollider.size = new Vector3(632, 140, 1f);
            mSystemMsgAy[i].Speaker = mSystemMsgAy[i].ChatObj.GetComponent<TextMesh>("Word_Name");
            TDynamicTextManager.Self.AddFont(mSystemMsgAy[i].Speaker);
            mSystemMsgAy[i].Speaker.text = string.Empty;
            mSystemMsgAy[i].ChatStr = mSystemMsgAy[i].ChatObj.GetComponent<TextMesh>("Word_Talk");
            TDynamicTextManager.Self.AddFont(mSystemMsgAy[i].ChatStr);
            mSystemMsgAy[i].ChatStr.text = string.Empty;
            mSystemMsgAy[i].Background = mSystemMsgAy[i].ChatObj.GetComponent<UISlicedSprite>("TalkFrame");
            mSystemMsgAy[i].bNull = true;
            mSystemMsgAy[i].ChatObj.LocalPostion(new Vector3(0, -530 + 140 * (mPrivateDataList.Count - i), 0));
            mSystemMsgAy[i].ChatObj.GetComponent<BoxCollider>("Word_Talk").enabled = false;
            mSystemMsgAy[i].PrivateChatEventSys = mSystemMsgAy[i].ChatObj.GetComponent<UIEventListener>("Word_Talk");
            mSystemMsgAy[i].PrivateChatEventSys.onClick = PrivateChatEventSys;
            mSystemMsgAy[i].PrivateChatEvent = mSystemMsgAy[i].ChatObj.GetComponent<UIEventListener>();
        }

        // 密語訊息初始化
        mPrivateMsgAy = new ChatObjData[mMaxPriChatCount];
        for (int i = 0; i < mMaxPriChatCount; i++)
        {
            mPrivateMsgAy[i].ChatObj = GBuild.BuildGameObject(mWorldMsgAy[0].ChatObj);
            mPanel.AddChild(mPrivateMsgAy[i].ChatObj);
            mPrivateMsgAy[i].ChatObj.SetActive(false);
            mPrivateMsgAy[i].ChatObj.name = i.ToString();
            mPrivateMsgAy[i].ChatObj.LocalScale(Vector3.one);

            BoxCollider = mPrivateMsgAy[i].ChatObj.GetComponent<BoxCollider>();
            BoxCollider.center = new Vector3(0f, -50, 0);
            BoxCollider.size = new Vector3(632, 140, 1f);
            mPrivateMsgAy[i].Speaker = mPrivateMsgAy[i].ChatObj.GetComponent<TextMesh>("Word_Name");
            TDynamicTextManager.Self.AddFont(mPrivateMsgAy[i].Speaker);
            mPrivateMsgAy[i].Speaker.text = string.Empty;
            mPrivateMsgAy[i].ChatStr = mPrivateMsgAy[i].ChatObj.GetComponent<TextMesh>("Word_Talk");
            TDynamicTextManager.Self.AddFont(mPrivateMsgAy[i].ChatStr);
            mPrivateMsgAy[i].ChatStr.text = string.Empty;
            mPrivateMsgAy[i].Background = mPrivateMsgAy[i].ChatObj.GetComponent<UISlicedSprite>("TalkFrame");
            mPrivateMsgAy[i].bNull = true;

            mPrivateMsgAy[i].ChatObj.LocalPostion(new Vector3(0, -530 + 140 * (mPrivateDataList.Count - i), 0));
            mPrivateMsgAy[i].ChatObj.GetComponent<BoxCollider>("Word_Talk").enabled = false;

            mPrivateMsgAy[i].PrivateChatEventSys = mPrivateMsgAy[i].ChatObj.GetComponent<UIEventListener>("Word_Talk");
            mPrivateMsgAy[i].PrivateChatEventSys.onClick = PrivateChatEventSys;
        }

        mWorldChannelText = TUITextManager.Self.GetUIText(10185);
        mPrivateChannelText = TUITextManager.Self.GetUIText(10186);
        mSystemChannelText = TUITextManager.Self.GetUIText(10187);
        mGroupChannelText = TUITextManager.Self.GetUIText(10188);

        // 暫時用來區分開世界頻道和密語頻道點呼出與聊天室連結的物件
        Destroy(this.FindChild("Frame/MyTalk").gameObject);
        Destroy(this.FindChild("Frame/SystemTalk").gameObject);
        mSecretTalkObj = this.FindChild("SecretChat").gameObject;
        mSecretTalkObj.SetActive(false);

        UISlicedSprite sprite = this.GetComponent<UISlicedSprite>("SecretChat/FriendBtn/Background");
        sprite.gameObject.LocalScale(new Vector3(150, 80, 1));

        mTitleName = this.GetComponent<TextMesh>("SecretChat/Word_Name");
        TDynamicTextManager.Self.AddFont(mTitleName);
        mTitleName.gameObject.LocalPostion(new Vector3(-23.60782f, 268.909f, -133.2195f));
        mTitleName.text = string.Empty;

        TextMesh Whisper = this.GetComponent<TextMesh>("SecretChat/Word_With");
        TDynamicTextManager.Self.AddFont(Whisper);
        Whisper.gameObject.LocalPostion(new Vector3(-139.2448f, 268.909f, -133.2195f));

        TextMesh WhisperChar = this.GetComponent<TextMesh>("SecretChat/Word_Chating");
        TDynamicTextManager.Self.AddFont(WhisperChar);
        WhisperChar.gameObject.LocalPostion(new Vector3(119.2549f, 268.909f, -133.2195f));

        mBackBtnEvent = this.AddComponent<UIButtonMessage>("Up/BackBtn");
        mBackBtnEvent.functionName = "BackBtnEvent";
        mBackBtnEvent.target = gameObject;
        mBackBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;

        mSendBtnEvent = this.AddComponent<UIButtonMessage>("Up/EnterBtn");
        mSendBtnEvent.functionName = "SendBtnEvent";
        mSendBtnEvent.target = gameObject;
        mSendBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;

        BuildChannelBtn();  // 建立頻道按鈕
        BuildNameBtn();     // 建立密語名稱按鈕
        BuildInputWordObj();// 建立輸入聊天文字物件
        BuildUpThreeBtnEvent();

        mChannelName = this.GetComponent<UILabel>("Up/Word_Title");
        mChannelName.text = mWorldChannelText;
        mChannelName.color = new Color(0.373f, 1, 1, 1);
        mNowChannel = eChatChannel.World;
        mSecretTalkObj.SetActive(false);
        ShowChannelBtn(true);
        ShowPrivateChannelMsg(false);

        if (mNowChannel == eChatChannel.World)
        {
            SetWorldMsg();
            SetWorldMsgPos();
        }
        else if (mNowChannel == eChatChannel.System)
        {
            SetSystemMsg();
            SetSystemMsgPos();
        }

        mMainUiBtn = TMainUIManger.Self.mUI.FindChild("MainUi_Down").gameObject;
        mMainUiSystem = TMainUIManger.Self.mUI.FindChild("MainUi_System").gameObject;

        mMyManID = GManData.mPlayer.ManID;

        mGroupPlayerNameAy = new TextMesh[mGroupMaxCount];
        mGroupManIDAy = new uint[mGroupMaxCount];
        BuildGroupData();

        mCursorBlinkTime = 0;
        this.FindChild("Up").localPosition = new Vector3(0f, 0f, -150f);
    }
    public void Free()
    {
        Destroy(gameObject);
    }
    void OnDestroy()
    {
        SaveDataToXml();
    }
    /// <summary>
    /// 建立各頻道按鈕
    /// </summary>
    void BuildChannelBtn()
    {
        mWorldBtnEvent = this.AddComponent<UIButtonMessage>("Down/WorldBtn");
        mWorldBtnEvent.functionName = "WorldBtnEvent";
        mWorldBtnEvent.target = gameObject;
        mWorldBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
        mWorldBtnEvent.GetComponent<UIButtonOffset>().enabled = false;
        mWorldBtnEvent.GetComponent<UILabel>("Word").text = mWorldChannelText;

        mPrivateBtnEvent = this.AddComponent<UIButtonMessage>("Down/SecretBtn");
        mPrivateBtnEvent.functionName = "PrivateBtnEvent";
        mPrivateBtnEvent.target = gameObject;
        mPrivateBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
        mPrivateBtnEvent.GetComponent<UILabel>("Word").text = mPrivateChannelText;

        mSystemBtnEvent = this.AddComponent<UIButtonMessage>("Down/SystemBtn");
        mSystemBtnEvent.functionName = "SystemBtnEvent";
        mSystemBtnEvent.target = gameObject;
        mSystemBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
        mSystemBtnEvent.GetComponent<UILabel>("Word").text = mSystemChannelText;

        mGroupBtnEvent = this.AddComponent<UIButtonMessage>("Down/GroupBtn");
        mGroupBtnEvent.functionName = "GroupBtnEvent";
        mGroupBtnEvent.target = gameObject;
        mGroupBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
        mGroupBtnEvent.GetComponent<UILabel>("Word").text = mGroupChannelText;
    }

    /// <summary>
    /// 建立名稱按鈕
    /// </summary>
    private void BuildNameBtn()
    {
        BoxCollider _Collider = gameObject.GetComponent<BoxCollider>("SecretChat/FriendBtn");
        _Collider.size = new Vector3(150, 75, 1);

        mNameBtnEventAy[0] = this.AddComponent<UIButtonMessage>("SecretChat/FriendBtn");
        mNameBtnEventAy[0].LocalPostion(new Vector3(-78.70605f, -433.0333f, -124.4426f));
        mNameBtnEventAy[0].functionName = "NameBtnEvent";
        mNameBtnEventAy[0].target = gameObject;
        mNameBtnEventAy[0].trigger = UIButtonMessage.Trigger.OnClick;
        mNameBtnEventAy[0].GetComponent<UIButtonOffset>().enabled = false;
        mNameBtnEventAy[0].gameObject.SetActive(false);
        mNameBtnTextAy[0] = mNameBtnEventAy[0].gameObject.GetComponent<TextMesh>("Word");
        TDynamicTextManager.Self.AddFont(mNameBtnTextAy[0]);
        mNameBtnTextAy[0].text = string.Empty;
        mNameBtnTextAy[0].gameObject.LocalPostion(new Vector3(3.860481f, 1.198709f, -11.29145f));
        mNameBtnTextAy[0].anchor = TextAnchor.MiddleCenter;
        mNameBtnMItemAy[0] = mNameBtnEventAy[0].gameObject.AddComponent<MItem>();
        mNameBtnMItemAy[0].mFuntionName = string.Empty;
        mNameBtnMItemAy[0].mIsBool = true;

        for (int i = 1; i < mMaxNameBtnCount; i++)
        {
            mNameBtnEventAy[i] = GBuild.BuildGameObject(mNameBtnEventAy[0].gameObject).GetComponent<UIButtonMessage>();
            mSecretTalkObj.AddChild(mNameBtnEventAy[i].gameObject);
            mNameBtnEventAy[i].gameObject.LocalScale(Vector3.one);
            mNameBtnTextAy[i] = mNameBtnEventAy[i].gameObject.GetComponent<TextMesh>("Word");
            TDynamicTextManager.Self.AddFont(mNameBtnTextAy[i]);
            mNameBtnMItemAy[i] = mNameBtnEventAy[i].gameObject.GetComponent<MItem>();
            mNameBtnEventAy[i].gameObject.LocalPostion(new Vector3(-78.70605f + 145.04149f * i, -433.0333f, -124.4426f));
        }
    }

    /// <summary>
    /// 建立輸入聊天物件
    /// </summary>
    void BuildInputWordObj()
    {
        TouchScreenKeyboard.hideInput = false;

        GameObject _obj = new GameObject("InputWord");
        _obj.transform.parent = this.FindChild("Up");
        _obj.LocalPostion(new Vector3(-57.9469f, 354.5721f, -46.25679f));
        _obj.LocalScale(Vector3.one);

        mInputText = this.GetComponent<TextMesh>("Up/Word_PlayerTitle");
        TDynamicTextManager.Self.AddFont(mInputText);
        mInputText.fontSize = 32;
        mInputText.characterSize = 7;
        _obj.AddChild(mInputText.gameObject);
        mInputText.text = string.Empty;
        mInputText.gameObject.LocalPostion(new Vector3(-243.6837f, 0, 36.88261f));
        mInputText.gameObject.LocalScale(Vector3.one);
        TDynamicTextManager.Self.AddFont(mInputText);
       
        mInput = _obj.AddComponent<UIInput>(); // 輸入框腳本
        BoxCollider _Collider = _obj.AddComponent<BoxCollider>(); // 輸入框碰撞體
        _Collider.size = new Vector3(500.0181f, 55.35001f, 1);

        GameObject _inputObj = new GameObject("InputLabel"); // 輸入時不斷變更，當下欄位的文字物件
        _inputObj.transform.parent = this.FindChild("Up/InputWord");
        UILabel _inputWordLabel = _inputObj.AddComponent<UILabel>();
        _inputObj.LocalPostion(new Vector3(-245.6862f, 0, 36.88261f));
        _inputObj.LocalScale(new Vector3(50, 50, 1));
        _inputWordLabel.font = this.GetComponent<UILabel>("Up/BackBtn/Word").font;
        _inputWordLabel.lineWidth = 500;
        _inputWordLabel.maxLineCount = 1;
        _inputWordLabel.pivot = UIWidget.Pivot.Left;
        _inputWordLabel.LocalPostion(new Vector3(10000, 10000, 0));
    }

    void BuildUpThreeBtnEvent()
    {
        UIButtonMessage _btn;

        _btn = this.AddComponent<UIButtonMessage>("Up/PlusBtn");
        _btn.functionName = "PlusFriendBtnEvent";
        _btn.target = gameObject;
        _btn.trigger = UIButtonMessage.Trigger.OnClick;

        _btn = this.AddComponent<UIButtonMessage>("Up/LockBtn");
        _btn.functionName = "LockFriendBtnEvent";
        _btn.target = gameObject;
        _btn.trigger = UIButtonMessage.Trigger.OnClick;

        _btn = this.AddComponent<UIButtonMessage>("Up/UnlockBtn");
        _btn.functionName = "UnlockFriendBtnEvent";
        _btn.target = gameObject;
        _btn.trigger = UIButtonMessage.Trigger.OnClick;
    }

    void PlusFriendBtnEvent()
    {
        if (mWorldDataList == null)
        {
            mWorldDataList = new List<TChatData>();
        }
        if (mNowChannel == eChatChannel.World)
        {
            for (int i = 0; i < mWorldDataList.Count; i++)
            {
                if (mWorldMsgAy[i].Kind == eChatChannel.OtherPeople)
                {
                    mPlusIcon[i].spriteName = "ChatIcon_0001";
                }
            }
        }
        else if (mNowChannel == eChatChannel.Private)
        {
            if(mPrivateTargetName != string.Empty && mManID != 0)
            {
                GMsgFriend.Send_AddFriend_Msg(mManID, 0);
            }
        }
    }

    void LockFriendBtnEvent()
    {
        if (mWorldDataList == null)
        {
            mWorldDataList = new List<TChatData>();
        }
        if (mNowChannel == eChatChannel.World)
        {
            for (int i = 0; i < mWorldDataList.Count; i++)
            {
                if (mWorldMsgAy[i].Kind == eChatChannel.OtherPeople)
                {
                    mPlusIcon[i].spriteName = "ChatIcon_0002";
                }
            }
        }
    }

    void UnlockFriendBtnEvent()
    {
        if (mLockFriendList == null)
        {
            mLockFriendList = new List<TLockData>();
        }
        if (mLockFriendList.Count > 0)
        {
            TChatMgr.Self.mChatUnlockUI.mNowPage = 0;
            TChatMgr.Self.mChatUnlockUI.SetLockName();
            TChatMgr.Self.mChatUnlockUI.ToUnlockUI();
        }
    }

    void HandleFriendEvent(GameObject iObj)
    {
        uint _manID = mWorldMsgAy[int.Parse(iObj.transform.parent.gameObject.name)].ManID;
        string _speakerName = mWorldMsgAy[int.Parse(iObj.transform.parent.gameObject.name)].Speaker.text;
        if (_manID == 0)
        {
            return;
        }

        if (iObj.GetComponent<UISlicedSprite>("Pic").spriteName == "ChatIcon_0001")
        {
            GMsgFriend.Send_AddFriend_Msg(_manID, 0);
        }
        else if (iObj.GetComponent<UISlicedSprite>("Pic").spriteName == "ChatIcon_0002")
        {
            if (ChkLockFriend(_speakerName))
            {
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200277), string.Empty);
            }
            else
            {
                if (LockNameListFull())
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200280), string.Empty);
                }
                else if (AddLockFriend(_speakerName))
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200278), string.Empty);
                }
            }
        }
    }

    public static bool ChkLockFriend(string iName)
    {
        bool _chk = false;
        if (mLockFriendList == null)
        {
            return _chk;
        }
        for (int i = 0; i < mLockFriendList.Count; i++)
        {
            if (mLockFriendList[i].Name == iName)
            {
                _chk = true;
                break;
            }
        }
        return _chk;
    }

    /// <summary>
    /// 加封阻名單
    /// </summary>
    private bool AddLockFriend(string iName)
    {
        bool _isSuccess = false;
        if (mLockFriendList == null)
        {
            mLockFriendList = new List<TLockData>();
            TLockData _data = new TLockData(iName);
            mLockFriendList.Add(_data);
            _isSuccess = true;
        }
        else if (mLockFriendList.Count < mMaxLockCount)
        {
            TLockData _data = new TLockData(iName);
            mLockFriendList.Add(_data);
            _isSuccess = true;
        }
        return _isSuccess;
    }

    /// <summary>
    /// 解除封阻名單
    /// </summary>
    public bool DelLockFriend(string iName)
    {
        bool _isSuccess = false;
        for (int i = 0; i < mLockFriendList.Count; i++)
        {
            if (mLockFriendList[i].Name == iName)
            {
                mLockFriendList.RemoveAt(i);
                _isSuccess = true;
                break;
            }
        }
        return _isSuccess;
    }

    private bool LockNameListFull()
    {
        bool _isSuccess = false;
        if (mLockFriendList == null)
        {
            return _isSuccess;
        }
        if (mLockFriendList.Count == mMaxLockCount)
        {
            _isSuccess = true;
        }
        return _isSuccess;
    }

    public void SetChatData(TChatData iData)
    {
        if (mNowChannel == eChatChannel.World)
        {
            SetWorldMsg();
            SetWorldMsgPos();
        }
        else if (mNowChannel == eChatChannel.Private)
        {
            if (mNameBtnTextAy[0].text == string.Empty)
            {
                OpenPrivateChatUI(iData.Speaker);
            }
            else
            {
                SetPrivateMsg();
                SetPrivateMsgPos();
            }
        }
        else if (mNowChannel == eChatChannel.System)
        {
            SetSystemMsg();
            SetSystemMsgPos();
        }
    }

    /// <summary>
    /// 新增世界聊天室資料
    /// </summary>
    public static void AddWorldMsgData(TChatData iData)
    {
        if (mWorldDataList == null)
        {
            mWorldDataList = new List<TChatData>();
        }

        if (iData.Channel == eChatChannel.World || iData.Channel == eChatChannel.System)
        {
            if (mWorldDataList.Count >= mMaxWorldChatCount)
            {
                if (mPreWorldMsgCount > 0)
                {
                    mPreWorldMsgCount--;
                }
                mWorldDataList.RemoveAt(0);
            }
            mWorldDataList.Add(iData);
        }
    }

    /// <summary>
    /// 新增系統訊息資料
    /// </summary>
    public static void AddSystemMsgData(TChatData iData)
    {
        if (mSystemDataList == null)
        {
            mSystemDataList = new List<TChatData>();
        }

        if (iData.Channel == eChatChannel.System)
        {
            if (mSystemDataList.Count >= mMaxSysChatCount)
            {
                if (mPreSystemMsgCount > 0)
                {
                    mPreSystemMsgCount--;
                }
                mSystemDataList.RemoveAt(0);
            }
            mSystemDataList.Add(iData);
        }
    }

    /// <summary>
    /// 新增密語聊天資料
    /// </summary>
    public static void AddPrivateMsgData(TChatData iData)
    {
        if (mPrivateDataList == null)
        {
            mPrivateDataList = new List<TChatData>();
        }

        if (iData.Channel == eChatChannel.Private)
        {
            if (mPrivateDataList.Count >= mMaxPriChatCount)
            {
                if (mPrePrivateMsgCount > 0)
                {
                    mPrePrivateMsgCount--;
                }
                mPrivateDataList.RemoveAt(0);
            }
            mPrivateDataList.Add(iData);
            mLastPrivateData = iData;
        }
    }

    /// <summary>
    /// 世界聊天室顯示訊息的方法
    /// </summary>
    void SetWorldMsg()
    {
        for (int i = mPreWorldMsgCount; i < mWorldDataList.Count; i++)
        {
            mWorldMsgEnd = (++mWorldMsgEnd) % mMaxWorldChatCount;
            if (mWorldMsgEnd == mWorldMsgStart && !mWorldMsgAy[mWorldMsgStart].bNull)
            {
                mWorldMsgStart = (++mWorldMsgStart) % mMaxWorldChatCount;
            }

            if (mWorldDataList[i].ManID == mMyManID)
            {
                mWorldMsgAy[mWorldMsgEnd].Speaker.text = mMyName;
                mWorldMsgAy[mWorldMsgEnd].Background.spriteName = "TalkFrame_0002";
                mWorldMsgAy[mWorldMsgEnd].ChatStr.text = mWorldDataList[i].ChatStr.ToNewline(44).ToHtmlColor("#000000");
                mWorldMsgAy[mWorldMsgEnd].Kind = eChatChannel.World;
                mWorldMsgAy[mWorldMsgEnd].ManID = GManData.mPlayer.ManID;

                mWorldMsgAy[mWorldMsgEnd].HandleFriendEvent.onClick = NothingEvent;
                mWorldMsgAy[mWorldMsgEnd].PrivateChatEvent.onClick = NothingEvent;
                mWorldMsgAy[mWorldMsgEnd].HandleFriendEvent.gameObject.SetActive(false);
            }
            else
            {
                mWorldMsgAy[mWorldMsgEnd].Speaker.text = mWorldDataList[i].Speaker;
                mWorldMsgAy[mWorldMsgEnd].Background.spriteName = "TalkFrame_0001";
                mWorldMsgAy[mWorldMsgEnd].ChatStr.text = mWorldDataList[i].ChatStr.ToNewline(44).ToHtmlColor("#000000");
                mWorldMsgAy[mWorldMsgEnd].Kind = eChatChannel.OtherPeople;
                mWorldMsgAy[mWorldMsgEnd].ManID = mWorldDataList[i].ManID;

                mWorldMsgAy[mWorldMsgEnd].HandleFriendEvent.onClick = HandleFriendEvent;
                mWorldMsgAy[mWorldMsgEnd].PrivateChatEvent.onClick = PrivateChatEvent;
                mWorldMsgAy[mWorldMsgEnd].HandleFriendEvent.gameObject.SetActive(true);
            }

            mWorldMsgAy[mWorldMsgEnd].Mark = 0;
            mWorldMsgAy[mWorldMsgEnd].ItemID = 0;
            mWorldMsgAy[mWorldMsgEnd].PlayerName = string.Empty;
            mWorldMsgAy[mWorldMsgEnd].Winner = string.Empty;
            mWorldMsgAy[mWorldMsgEnd].bNull = false;
        }

        mPreWorldMsgCount = mWorldDataList.Count;
    }

    /// <summary>
    /// 設定聊天室每位玩家的位置
    /// </summary>
    void SetWorldMsgPos()
    {
        int _num = 0;
        for (int i = 0; i < mWorldDataList.Count; i++)
        {
            _num = (mWorldMsgEnd - i + mMaxWorldChatCount) % mMaxWorldChatCount;
            if (!mWorldMsgAy[_num].bNull)
            {
                mWorldMsgAy[_num].ChatObj.LocalPostion(new Vector3(0, -530 + 140 * i, 0));
                mWorldMsgAy[_num].ChatObj.SetActive(true);
            }
        }
        if (mDragLimit == null)
        {
            mDragLimit = new GameObject("DragLimit");
            mDragLimit.transform.parent = this.FindChild("Frame");
            mDragLimit.LocalScale(new Vector3(1, 20, 1));
            mDragLimit.AddComponent<UILabel>();
            mDragLimit.LocalPostion(new Vector3(-259.2575f, -530 + 140 * (mWorldDataList.Count - 1), -10));
        }
        else if (mDragLimit != null)
        {
            mDragLimit.LocalPostion(new Vector3(-259.2575f, -530 + 140 * (mWorldDataList.Count - 1), -10));
        }
        if (mPreWorldMsgCount > 5)
        {
            mChatDragPanel.enabled = true;
        }
        else
        {
            mChatDragPanel.enabled = false;
        }
    }

    /// <summary>
    /// 系統聊天室顯示訊息的方法
    /// </summary>
    void SetSystemMsg()
    {
        for (int i = mPreSystemMsgCount; i < mSystemDataList.Count; i++)
        {
            mSystemMsgEnd = (++mSystemMsgEnd) % mMaxSysChatCount;
            if (mSystemMsgEnd == mSystemMsgStart && !mSystemMsgAy[mSystemMsgStart].bNull)
            {
                mSystemMsgStart = (++mSystemMsgStart) % mMaxSysChatCount;
            }

            mSystemMsgAy[mSystemMsgEnd].Speaker.text = "系統訊息".ToHtmlColor("#B9B9FC");
            mSystemMsgAy[mSystemMsgEnd].Background.spriteName = "TalkFrame_0003";
            mSystemMsgAy[mSystemMsgEnd].Kind = eChatChannel.System;
            mSystemMsgAy[mSystemMsgEnd].ManID = 0;
            mSystemMsgAy[mSystemMsgEnd].ItemID = 0;
            mSystemMsgAy[mSystemMsgEnd].Mark = 0;
            mSystemMsgAy[mSystemMsgEnd].Winner = string.Empty;
                        
            mSystemMsgAy[mSystemMsgEnd].PrivateChatEvent.onClick = NothingEvent;
            mSystemMsgAy[mSystemMsgEnd].ChatObj.GetComponent<BoxCollider>("Word_Talk").enabled = false;

            if (mSystemDataList[i].Speaker == string.Empty)
            {
                mSystemMsgAy[mSystemMsgEnd].ChatStr.text = mSystemDataList[i].ChatStr.ToNewline(44).ToHtmlColor("#000000");
            }
            else
            {
                mSystemMsgAy[mSystemMsgEnd].ChatStr.text = mSystemDataList[i].ChatStr;

                if (TFileMonster.Self.mMonster.IsHave(mSystemDataList[i].ItemID))
                {
                    mSystemMsgAy[mSystemMsgEnd].ItemID = mSystemDataList[i].ItemID;
                    mSystemMsgAy[mSystemMsgEnd].PrivateChatEvent.onClick = OpenSodierInfoListEvent;
                    mSystemMsgAy[mSystemMsgEnd].Mark = mSystemDataList[i].Mark;
                }

                if (mSystemDataList[i].Speaker != mMyName)
                {
                    mSystemMsgAy[mSystemMsgEnd].Winner = mSystemDataList[i].Speaker;
                    mSystemMsgAy[mSystemMsgEnd].ChatObj.GetComponent<BoxCollider>("Word_Talk").enabled = true;
                    mSystemMsgAy[mSystemMsgEnd].ManID = mSystemDataList[i].ManID;
                }
            }
            mSystemMsgAy[mSystemMsgEnd].bNull = false;
        }
        mPreSystemMsgCount = mSystemDataList.Count;
    }

    /// <summary>
    /// 設定系統訊息聊天室每位玩家的位置
    /// </summary>
    void SetSystemMsgPos()
    {
        int num = 0;
        for (int i = 0; i < mSystemDataList.Count; i++)
        {
            num = (mSystemMsgEnd - i + mMaxSysChatCount) % mMaxSysChatCount;
            if (!mSystemMsgAy[num].bNull)
            {
                mSystemMsgAy[num].ChatObj.LocalPostion(new Vector3(0, -530 + 140 * i, 0));
                mSystemMsgAy[num].ChatObj.SetActive(true);
            }
        }
        if (mDragLimit == null && mSystemMsgAy[mSystemMsgStart].ChatStr.text != string.Empty)
        {
            mDragLimit = new GameObject("DragLimit");
            mDragLimit.transform.parent = this.FindChild("Frame");
            mDragLimit.LocalScale(new Vector3(1, 20, 1));
            mDragLimit.AddComponent<UILabel>();
            mDragLimit.LocalPostion(new Vector3(-259.2575f, -530 + 140 * (mSystemDataList.Count - 1), -10));
        }
        else if (mDragLimit != null)
        {
            mDragLimit.LocalPostion(new Vector3(-259.2575f, -530 + 140 * (mSystemDataList.Count - 1), -10));
        }
        if (mPreSystemMsgCount > 5)
        {
            mChatDragPanel.enabled = true;
        }
        else
        {
            mChatDragPanel.enabled = false;
        }
    }

    /// <summary>
    /// 顯示密語聊天的方法
    /// </summary>
    void SetPrivateMsg()
    {
        for (int i = mPrePrivateMsgCount; i < mPrivateDataList.Count; i++)
        {
            mPrivateMsgAyEnd = (++mPrivateMsgAyEnd) % mMaxPriChatCount;
            if (mPrivateMsgAyEnd == mPrivateMsgAyStart && !mPrivateMsgAy[mPrivateMsgAyStart].bNull)
            {
                mPrivateMsgAyStart = (++mPrivateMsgAyStart) % mMaxPriChatCount;
            }

            if (mPrivateDataList[i].ManID == mMyManID)
            {
                mPrivateMsgAy[mPrivateMsgAyEnd].Speaker.text = string.Empty;
                mPrivateMsgAy[mPrivateMsgAyEnd].Speaker.gameObject.SetActive(false);
                mPrivateMsgAy[mPrivateMsgAyEnd].Background.spriteName = "TalkFrame_0002"; // 自己的聊天波次為橘色
                mPrivateMsgAy[mPrivateMsgAyEnd].PlayerName = mPrivateDataList[i].Target;
                mPrivateMsgAy[mPrivateMsgAyEnd].ManID = GManData.mPlayer.ManID;
            }
            else
            {
                mPrivateMsgAy[mPrivateMsgAyEnd].Speaker.text = mPrivateDataList[i].Speaker;
                mPrivateMsgAy[mPrivateMsgAyEnd].Speaker.gameObject.SetActive(true);
                mPrivateMsgAy[mPrivateMsgAyEnd].Background.spriteName = "TalkFrame_0001"; // 他人的聊天波次為藍色
                mPrivateMsgAy[mPrivateMsgAyEnd].PlayerName = mPrivateDataList[i].Speaker;
                mPrivateMsgAy[mPrivateMsgAyEnd].ManID = mPrivateDataList[i].ManID;
            }

            mPrivateMsgAy[mPrivateMsgAyEnd].ChatStr.text = mPrivateDataList[i].ChatStr.ToNewline(44).ToHtmlColor("#000000");
            mPrivateMsgAy[mPrivateMsgAyEnd].bNull = false;
            mPrivateMsgAy[mPrivateMsgAyEnd].ChatObj.GetComponent<BoxCollider>("Word_Talk").enabled = false;

            mPrivateMsgAy[mPrivateMsgAyEnd].Mark = 0;
            mPrivateMsgAy[mPrivateMsgAyEnd].ItemID = 0;
            mPrivateMsgAy[mPrivateMsgAyEnd].Winner = string.Empty;
            mPrivateMsgAy[mPrivateMsgAyEnd].Kind = eChatChannel.Private;
        }
        mPrePrivateMsgCount = mPrivateDataList.Count;
    }

    /// <summary>
    /// 設定密語顯示訊息每位玩家的位置
    /// </summary>
    void SetPrivateMsgPos()
    {
        int _num = 0;

        for (int i = 0; i < mPrivateDataList.Count; i++)
        {
            if (!mPrivateMsgAy[(mPrivateMsgAyStart + i) % mMaxPriChatCount].bNull && mPrivateMsgAy[(mPrivateMsgAyStart + i) % mMaxPriChatCount].PlayerName == mPrivateTargetName)
            {
                _num++;
            }
        }

        int _numMax = 1;
        for (int i = 0; i < mPrivateDataList.Count; i++)
        {
            if (!mPrivateMsgAy[(mPrivateMsgAyStart + i) % mMaxPriChatCount].bNull && mPrivateMsgAy[(mPrivateMsgAyStart + i) % mMaxPriChatCount].PlayerName == mPrivateTargetName)
            {
                mPrivateMsgAy[(mPrivateMsgAyStart + i) % mMaxPriChatCount].ChatObj.LocalPostion(new Vector3(0, -530 + 140 * (_num - _numMax), 0));
                mPrivateMsgAy[(mPrivateMsgAyStart + i) % mMaxPriChatCount].ChatObj.SetActive(true);
                mPrivateDataList[i].bLook = true;
                _numMax++;
            }
        }
        if (mDragLimit == null && mPrivateMsgAy[mPrivateMsgAyStart].ChatStr.text != string.Empty)
        {
            mDragLimit = new GameObject("DragLimit");
            mDragLimit.transform.parent = this.FindChild("Frame");
            mDragLimit.LocalScale(new Vector3(1, 20, 1));
            mDragLimit.AddComponent<UILabel>();
            mDragLimit.LocalPostion(new Vector3(-259.2575f, -530 + 140 * (_num - 1), -10));
        }
        else if (mDragLimit != null)
        {
            mDragLimit.LocalPostion(new Vector3(-259.2575f, -530 + 140 * (_num - 1), -10));
        }
        if (_num > 5)
        {
            mChatDragPanel.enabled = true;
        }
        else
        {
            mChatDragPanel.enabled = false;
        }
    }

    /// <summary>
    /// 顯示世界聊天訊息
    /// </summary>
    void ShowWorldChannelMsg(bool iShow)
    {
        for (int i = 0; i < mWorldDataList.Count; i++)
        {
            if (!mWorldMsgAy[i].bNull)
            {
                mWorldMsgAy[i].ChatObj.SetActive(iShow);
            }
        }
    }

    /// <summary>
    /// 顯示系統聊天室訊息
    /// </summary>
    void ShowSystemChannelMsg(bool iShow)
    {
        for (int i = 0; i < mSystemDataList.Count; i++)
        {
            if (!mSystemMsgAy[i].bNull)
            {
                mSystemMsgAy[i].ChatObj.SetActive(iShow);
            }
        }
    }

    /// <summary>
    /// 顯示密語聊天的訊息
    /// </summary>
    void ShowPrivateChannelMsg(bool iShow)
    {
        for (int i = 0; i < mPrivateDataList.Count; i++)
        {
            if (!mPrivateMsgAy[i].bNull)
            {
                mPrivateMsgAy[i].ChatObj.SetActive(iShow);
            }
        }
    }

    #region 小隊聊天

    public static List<TChatData> mGroupDataList;            // 小隊聊天列表

    private TextMesh[] mGroupPlayerNameAy;      // 小隊聊天的名稱物件
    private uint[] mGroupManIDAy;               // 小隊聊天的管理ID

    public static void AddGroupData(TChatData iData)
    {
        if (mGroupDataList == null)
        {
            mGroupDataList = new List<TChatData>();
        }
        for (int i = 0; i < mGroupDataList.Count; i++)
        {
            if (iData.Target == mGroupDataList[i].Target)
            {
                return;
            }
        }
        if (mGroupDataList.Count >= mGroupMaxCount)
        {
            mGroupDataList.RemoveAt(0);
        }
        mGroupDataList.Add(iData);
    }

    public static void DelGroupData(uint iManID)
    {
        if (mGroupDataList == null)
        {
            mGroupDataList = new List<TChatData>();
        }
        for (int i = 0; i < mGroupDataList.Count; i++)
        {
            if (mGroupDataList[i].ManID == iManID)
            {
                mGroupDataList.RemoveAt(i);
                return;
            }
        }
    }

    public void BuildGroupData()
    {
        for (int i = 0; i < mGroupMaxCount; i++)
        {
            mGroupPlayerNameAy[i] = GBuild.BuildGameObject(mInputText.gameObject).GetComponent<TextMesh>();
            mGroupPlayerNameAy[i].transform.parent = base.gameObject.transform;
            TDynamicTextManager.Self.AddFont(mGroupPlayerNameAy[i]);
            mGroupPlayerNameAy[i].gameObject.LocalPostion(new Vector3(-286.04f, 270 - 70 * i, -52.33794f));
            mGroupPlayerNameAy[i].gameObject.LocalScale(Vector3.one);
            mGroupPlayerNameAy[i].gameObject.name = i.ToString();
            mGroupPlayerNameAy[i].text = string.Empty;
            mGroupPlayerNameAy[i].gameObject.SetActive(false);
            BoxCollider _box = mGroupPlayerNameAy[i].gameObject.AddComponent<BoxCollider>();
            _box.size = new Vector3(240, 69, 1);
            _box.center = new Vector3(120, -4, -50);
            _box.gameObject.AddComponent<UIEventListener>().onClick = PrivateChatEventGroup;
        }
    }

    public void SetGroupData()
    {
        if (mGroupDataList.Count == 0)
        {
            return;
        }
        for (int i = 0; i < mGroupDataList.Count; i++)
        {
            mGroupPlayerNameAy[i].text = mGroupDataList[i].Target;
            mGroupManIDAy[i] = mGroupDataList[i].ManID;
            mGroupPlayerNameAy[i].gameObject.SetActive(true);
        }
        for (int i = mGroupDataList.Count; i < mGroupMaxCount; i++)
        {
            mGroupPlayerNameAy[i].text = string.Empty;
            mGroupManIDAy[i] = 0;
            mGroupPlayerNameAy[i].gameObject.SetActive(false);
        }
    }

    void ShowGroupMsg(bool iShow)
    {
        for (int i = 0; i < mGroupMaxCount; i++)
        {
            mGroupPlayerNameAy[i].gameObject.SetActive(iShow);
        }
    }

    #endregion 小隊聊天

    /// <summary>
    /// 取得密語對象的聊天資訊
    /// </summary>
    /// <returns></returns>
    public TChatData GetTmpChatData()
    {
        return mTmpChatData;
    }
    
    /// <summary>
    /// 改變字串長度
    /// </summary>
    /// <param name="iStr"></param>
    /// <param name="iLength"></param>
    /// <returns></returns>
    string ChangeStringLength(string iStr, int iLength)
    {
        char[] _stringChar = iStr.ToCharArray();
        string _sendStr = string.Empty;
        for (int i = 0; i < _stringChar.Length; i++)
        {
            if (_stringChar[i] != '\0')
            {
                if (GetStringLength(_sendStr) >= iLength)
                {
                    _sendStr += "...";
                    break;
                }
                _sendStr += _stringChar[i];
            }
        }
        return _sendStr;
    }

    /// <summary>
    /// 限定發送聊天字串的大小
    /// </summary>
    /// <param name="iStr"></param>
    /// <param name="iLength"></param>
    /// <returns></returns>
    string LimitStringLength(string iStr, int iLength)
    {
        char[] _chatLimitChar = iStr.ToCharArray();
        string _sendStr = string.Empty;
        for (int i = 0; i < _chatLimitChar.Length; i++)
        {
            _sendStr += _chatLimitChar[i];
            if (GetStringLength(_sendStr) >= iLength)
            {
                break;
            }
        }
        return _sendStr;
    }

    /// <summary>
    /// 取得ANSI的字串數量
    /// </summary>
    /// <param name="iStr"></param>
    /// <returns></returns>
    int GetStringLength(string iStr)
    {
        char[] _stringLengthChar = iStr.ToCharArray();
        int _stringLength = 0;
        for (int i = 0; i < _stringLengthChar.Length; i++)
        {
            if (char.IsLetter(_stringLengthChar[i]) && char.IsUpper(_stringLengthChar[i]))
            {
                _stringLength += 2;
            }
            else
            {
                _stringLength += Extension.GetBig5Len(_stringLengthChar[i].ToString());
            }
        }
        return _stringLength;
    }

    #region //按鈕事件

    /// <summary>
    /// 輸入文字後，進行發送動作的按鈕事件
    /// </summary>
    void SendBtnEvent()
    {
        string _sendStr = null;
        _sendStr = mInput.text;

        if (_sendStr == null)
        {
            return;
        }

        string _newStr = _sendStr.Replace(" ", string.Empty);

        if (_newStr == string.Empty || _newStr == null)
        {
            return;
        }

        _sendStr = LimitStringLength(_sendStr, mLimitWordNum);
        string name = string.Empty;
        eChatChannel _channel = eChatChannel.World;
        if (mNowChannel == eChatChannel.World)
        {
            name = mMyName;
        }
        else if (mNowChannel == eChatChannel.Private)
        {
			if (mPrivateTargetName == string.Empty)
			{
				return;
			}
			else
			{
				name = mPrivateTargetName;
			}
			mTmpChatData = new TChatData(eChatChannel.Private, mMyName, _sendStr, mPrivateTargetName, mMyManID, 0, 0, 0);
            _channel = eChatChannel.Private;
        }
       
        GMsgChat.Send_Chat_Msg(_sendStr, (byte)_channel, name);
        mInput.text = null;
        mInputText.text = null;
    }

    /// <summary>
    /// 世界頻道的按鈕事件
    /// </summary>
    void WorldBtnEvent()
    {
        if (mNowChannel == eChatChannel.World)
        {
            return;
        }

        mChannelName.text = mWorldChannelText;
        mChannelName.color = this.FindChild("Down/WorldBtn/Word").GetComponent<UILabel>().color;
        mNowChannel = eChatChannel.World;
        mSecretTalkObj.SetActive(false);
        ShowChannelBtn(true);        
        ShowPrivateChannelMsg(false);
		ShowSystemChannelMsg(false);
        ShowGroupMsg(false);
        SetWorldMsg();
        SetWorldMsgPos();
    }

    /// <summary>
    /// 系統按鈕訊息
    /// </summary>
    void SystemBtnEvent()
    {
        if (mNowChannel == eChatChannel.System)
        {
            return;
        }

        mNowChannel = eChatChannel.System;
        mChannelName.text = mSystemChannelText;
        mChannelName.color = this.FindChild("Down/SystemBtn/Word").GetComponent<UILabel>().color;
        mSecretTalkObj.SetActive(false);
        ShowWorldChannelMsg(false);
        ShowPrivateChannelMsg(false);
        ShowGroupMsg(false);
        SetSystemMsg();
        SetSystemMsgPos();
    }

    /// <summary>
    /// 密語按鈕事件
    /// </summary>
    void PrivateBtnEvent()
    {
        if (mNowChannel == eChatChannel.Private)
        {
            return;
        }
        mNowChannel = eChatChannel.Private;
        mChannelName.text = mPrivateChannelText;
        mChannelName.color = this.FindChild("Down/SecretBtn/Word").GetComponent<UILabel>().color;

        ShowWorldChannelMsg(false);
        ShowSystemChannelMsg(false);
        ShowPrivateChannelMsg(false);
        ShowGroupMsg(false);
        ShowChannelBtn(false);

        if (HaveNewMsg() && mLastPrivateData != null)
        {
            if (mLastPrivateData.Speaker != mMyName)
            {
                OpenPrivateChatUI(mLastPrivateData.Speaker);
            }
        }
        else if (mLastBtnName == string.Empty)
        {
            SetPrivateNameCount();
            SetNameBtnText();

            if (mNameBtnTextAy[0].text != string.Empty)
            {
                mTitleName.text = LimitStringLength(mNameBtnMItemAy[0].mFuntionName, 16).ToHtmlColor("#000000");
                mSecretTalkObj.SetActive(true);
                mPrivateTargetName = mNameBtnMItemAy[0].mFuntionName;
                SetPrivateMsg();
                SetPrivateMsgPos();
                mNameBtnMItemAy[0].mIsBool = true;
                
                if (TMainUIManger.Self != null)
                {
                    TMainUIManger.Self.mUI.CheckNewSecretMsg();
                }
                mLastBtnName = mNameBtnMItemAy[0].mFuntionName;
            }
        }
        else
        { 
            OpenPrivateChatUI(mLastBtnName);
        }
    }

    /// <summary>
    /// 小隊按鈕事件
    /// </summary>
    void GroupBtnEvent()
    {
        if (mNowChannel == eChatChannel.Group)
        {
            return;
        }
        mNowChannel = eChatChannel.Group;
        mChannelName.text = mGroupChannelText;
        mChannelName.color = this.FindChild("Down/GroupBtn/Word").GetComponent<UILabel>().color;

        ShowWorldChannelMsg(false);
        ShowSystemChannelMsg(false);
        ShowPrivateChannelMsg(false);
        SetGroupData();
    }

    /// <summary>
    /// 點選密語頻道的名稱按鈕
    /// </summary>
    /// <param name="iObj"></param>
    void NameBtnEvent(GameObject iObj)
    {
        MItem _item = iObj.GetComponent<MItem>();
        if (mPrivateTargetName == _item.mFuntionName)
        {
            return;
        }
        mTitleName.text = LimitStringLength(_item.mFuntionName, 16).ToHtmlColor("#000000");
        mSecretTalkObj.SetActive(true);
        mPrivateTargetName = _item.mFuntionName;
        ShowPrivateChannelMsg(false);
        SetPrivateNameCount();
        SetNameBtnText();
        SetPrivateMsg();
        SetPrivateMsgPos();
        mLastBtnName = _item.mFuntionName;
        _item.mIsBool = true;
        if (TMainUIManger.Self != null)
        {
            TMainUIManger.Self.mUI.CheckNewSecretMsg();
        }

        mManID = (uint)_item.mID;
    }

    /// <summary>
    /// 回上一頁按鈕
    /// </summary>
    void BackBtnEvent()
    {
        gameObject.SetActive(false);
        MGameSys.Self.mChatRoot.SetActive(false);
        MGameSys.Self.SetInfoBox();
        if (TMainUIManger.Self != null)
        {
            if (TMainUIManger.sLobbyState == eLobby.None && MNpcManager.Self != null)
            {
                MNpcManager.Self.Visible(true);
            }
            TMainUIManger.Self.mUI.CheckNewSecretMsg();
        }
       
        if (Puzzle.Self != null)
        {
            Puzzle.Self.CheckNewMsg();
        }
        
        if (MMapChanSys.Self.mScene == EScene.Lobby)
        {
            GMsgCommon.Send_PlayerAction_Msg(StatusIcon.None);
        }
    }

    void PrivateChatEventGroup(GameObject iObj)
    {
        if (iObj == null)
        {
            return;
        }
        string _tmpName = mGroupPlayerNameAy[iObj.name.ToInt()].text;
        if (_tmpName == string.Empty)
        {
            return;
        }
        mManID = mGroupManIDAy[iObj.name.ToInt()];
        OpenPrivateChatUI(_tmpName);
    }

    void PrivateChatEventSys(GameObject iObj)
    {
        if (iObj == null)
        {
            return;
        }
        string _tmpName = mSystemMsgAy[int.Parse(iObj.transform.parent.name)].Winner;
        if (_tmpName == string.Empty)
        {
            return;
        }
        mManID = mSystemMsgAy[int.Parse(iObj.transform.parent.name)].ManID;
        OpenPrivateChatUI(_tmpName);
    }

    void PrivateChatEvent(GameObject iObj)
    {
        if (iObj == null)
        {
            return;
        }
        if (mWorldMsgAy[int.Parse(iObj.name)].ManID == 0)
        {
            return;
        }
        string _name = mWorldMsgAy[int.Parse(iObj.name)].Speaker.text;
        if (_name != string.Empty || _name != ("系統訊息".ToHtmlColor("#B9B9FC")))
        {
            mManID = mWorldMsgAy[int.Parse(iObj.name)].ManID;
            OpenPrivateChatUI(_name);
        }
    }

    void NothingEvent(GameObject iObj)
    {
    }

    public void OpenPrivateChatUI(string iPlayerName)
    {
        if (iPlayerName == null || iPlayerName == string.Empty)
        {
            return;
        }

        mNowChannel = eChatChannel.Private;
        mChannelName.text = mPrivateChannelText;
        mChannelName.color = this.FindChild("Down/SecretBtn/Word").GetComponent<UILabel>().color;
        mPrivateTargetName = iPlayerName;
        mTitleName.text = LimitStringLength(iPlayerName, 16).ToHtmlColor("#000000");

        ShowWorldChannelMsg(false);
        ShowSystemChannelMsg(false);
        ShowPrivateChannelMsg(false);
        ShowGroupMsg(false);

        string _nameBtnStr = ChangeStringLength(iPlayerName, 8);
        bool _isTrue = false;
        SetPrivateNameCount();
        SetNameBtnText();
        for (int i = 0; i < mMaxNameBtnCount; i++)
        {
            if (mNameBtnTextAy[i].gameObject == null) { break;  }
            if (mNameBtnTextAy[i].text == _nameBtnStr)
            {
                SetPrivateMsg();
                SetPrivateMsgPos();
                mNameBtnMItemAy[i].mIsBool = true;
                mNameBtnMItemAy[i].mID = (int)mManID;
                _isTrue = true;
                break;
            }
        }
        for (int i = 0; i < mMaxNameBtnCount; i++)
        {
            if (mNameBtnTextAy[i].gameObject == null) { break; }
            if (mNameBtnTextAy[i].text == string.Empty && !_isTrue)
            {
                SetPrivateMsg();
                SetPrivateMsgPos();
                mNameBtnTextAy[i].text = _nameBtnStr;
                mNameBtnMItemAy[i].mFuntionName = iPlayerName;
                mNameBtnMItemAy[i].mIsBool = true;
                mNameBtnMItemAy[i].mID = (int)mManID;
                _isTrue = true;
                break;
            }
        }
        for (int i = 0; i < mMaxNameBtnCount; i++)
        {
            if (mNameBtnTextAy[i].gameObject == null) { break; }
            if (!mNameBtnMItemAy[i].mIsBool && !_isTrue)
            {
                SetPrivateMsg();
                SetPrivateMsgPos();
                mNameBtnTextAy[i].text = _nameBtnStr;
                mNameBtnMItemAy[i].mFuntionName = iPlayerName;
                mNameBtnMItemAy[i].mIsBool = true;
                mNameBtnMItemAy[i].mID = (int)mManID;
                _isTrue = true;
                break;
            }
        }
        if (!_isTrue)
        {
            SetPrivateMsg();
            SetPrivateMsgPos();
            mNameBtnTextAy[0].text = _nameBtnStr;
            mNameBtnMItemAy[0].mFuntionName = iPlayerName;
            mNameBtnMItemAy[0].mIsBool = true;
            mNameBtnMItemAy[0].mID = (int)mManID;
        }

        ShowNameBtn();
        mLastBtnName = iPlayerName;
        ShowChannelBtn(false);
        mSecretTalkObj.SetActive(true);
        if (TMainUIManger.Self != null)
        {
            TMainUIManger.Self.mUI.CheckNewSecretMsg();
        }
    }
    #endregion 按鈕事件

    #region 聊天室與角色建檔切換
    void OpenSodierInfoListEvent(GameObject iObj)
    {
        if (iObj == null || mSystemMsgAy[int.Parse(iObj.name)].ItemID == 0)
        {
            return;
        }

        if (MMapChanSys.Self.mScene != EScene.Lobby || MLobbyMap.sNowMapState != eMap.Lobby)
        {
            return;
        }

        gameObject.SetActive(false);

        if (MMapChanSys.Self.mScene == EScene.Lobby)
        {
            mMainUiBtn.SetActive(false);
            mMainUiSystem.SetActive(false);
        }

        if (TMainUIManger.Self.mUI.mNowUI != null)
        {
            mOriginalUI = TMainUIManger.Self.mUI.mNowUI;
            mOriTitle = TMainUIManger.Self.mUI.mTilte.text;
            mOriginalBackTarget = TMainUIManger.Self.mUI.mBackBtnEvent.target;
            mOriginalBackFunction = TMainUIManger.Self.mUI.mBackBtnEvent.functionName;
            mOriginalUI.UnShow();
        }
        else
        {
            TMainUIManger.Self.mUI.RightTopThreeBtn(false);
        }

        mData = TFileMonster.Self.mMonster.FindData(mSystemMsgAy[int.Parse(iObj.name)].ItemID);
        mTFMonsterData = new TFMonsterData(mData.ID, 1, 0, 0, 0, 0);

        if (mSystemMsgAy[int.Parse(iObj.name)].Mark == 2)
        {
            mTFMonsterData.Mark = 2;
        }
        if (TSoldierInfoListManager.Self == null)
        {
            MGameSys.DoStartCoroutine(BuildSoldierInfoList());
        }
        else
        {
            MGameSys.DoStartCoroutine(OpenSoldierInfoList());
        }
    }

    IEnumerator OpenSoldierInfoList()
    {
        TConnectManager.Self.Open(true, 1);
        yield return MGameSys.DoStartCoroutine(TSoldierInfoListManager.Self.mUI.SetContent(mTFMonsterData));
        TConnectManager.Self.Open(false, 1);
        ChatUIToSoldierInfoList();
    }

    IEnumerator BuildSoldierInfoList()
    {
        TConnectManager.Self.Open(true, 1);
        yield return MGameSys.DoStartCoroutine(TSoldierInfoListManager.Init());
        TConnectManager.Self.Open(false, 1);
        MGameSys.DoStartCoroutine(OpenSoldierInfoList());
    }

    void ChatUIToSoldierInfoList()
    {
        TSoldierInfoListManager.Self.mUI.gameObject.SetActive(true);
        TMainUIManger.Self.mUI.mNowUI = TSoldierInfoListManager.Self.mUI;
        TSoldierInfoListManager.Self.mUI.Show(TSoldierInfoListManager.Self.mUI.gameObject, "MoveToSoldier");
        TMainUIManger.Self.mUI.mGreenBar.gameObject.SetActive(true);
        TMainUIManger.Self.BackBtn("ToChatUI", TMainUIManger.Self.mUI.gameObject, TUITextManager.Self.GetUIText(mData.NameID), (int)mData.STAR, 0, mData.MCN, string.Empty, null, string.Empty, 0);
        MGameSys.Self.mChatRoot.SetActive(false);
        MGameSys.Self.SetInfoBox();
    }

    public void ToChatUI()
    {
        TSoldierInfoListManager.Self.mUI.UnShow();
        MGameSys.Self.mChatRoot.SetActive(true);
        MGameSys.Self.SetInfoBox();
        gameObject.SetActive(true);
        TMainUIManger.Self.mUI.RetrunBack(gameObject, "ToOriginalUIandChatUI");
    }
    
    void ToOriginalUIandChatUI()
    {
        if (mOriginalUI == null)
        {
            TMainUIManger.Self.mUI.mNowUI = null;
            TMainUIManger.Self.mUI.RightTopThreeBtn(true);
        }
        else
        {
            TMainUIManger.Self.mUI.mNowUI = mOriginalUI;
            TMainUIManger.Self.BackBtn(mOriginalBackFunction, mOriginalBackTarget, mOriTitle);
            mOriginalUI.Show();
        }

        if (MMapChanSys.Self.mScene == EScene.Lobby)
        {
            mMainUiBtn.SetActive(true);
            mMainUiSystem.SetActive(true);
        }
        mOriginalUI = null;
        mOriTitle = string.Empty;
        mOriginalBackTarget = null;
        mOriginalBackFunction = string.Empty;
    }
    #endregion 聊天室與角色建檔切換

    /// <summary>
    /// 紀錄密語的人名數量及名稱，並判斷是否自己的身上
    /// </summary>
    void SetPrivateNameCount()
    {
        mPrivateNameAy = null;
        mPrivateNameAy = new string[0];
        byte _count = 0;

        for (int i = 0; i < mPrivateDataList.Count; i++)
        {
            if (mPrivateDataList[i].bLook) { continue; } 

            bool _chk = false;
            bool _getTarget = false;
            if (mPrivateDataList[i].ManID == mMyManID)
            {
                for (int j = 0; j < _count; j++)
                {
                    if (mPrivateNameAy[j] == mPrivateDataList[i].Target)
                    {
                        _chk = true;
                        break;
                    }
                }
                if (!_chk)
                {
                    _getTarget = true;
                }
            }
            else if(mPrivateDataList[i].Speaker != string.Empty)
            {
                for (int j = 0; j < _count; j++)
                {
                    if (mPrivateNameAy[j] == mPrivateDataList[i].Speaker)
                    {
                        _chk = true;
                        break;
                    }
                }
            }
            if (!_chk)
            {
                ReSizePrivateNameAy();
                if (_getTarget && mPrivateDataList[i].Target != string.Empty)
                {
                    mPrivateNameAy[_count] = mPrivateDataList[i].Target;
                }
                else if (!_getTarget && mPrivateDataList[i].Speaker != string.Empty)
                {
                    mPrivateNameAy[_count] = mPrivateDataList[i].Speaker;
                }
                _count++;
            }
        }
    }

    /// <summary>
    /// 設定密語名稱的文字內容
    /// </summary>
    void SetNameBtnText()
    {
        int _maxCount = (mPrivateNameAy.Length < mMaxNameBtnCount) ? mPrivateNameAy.Length : mMaxNameBtnCount;

        for (int i = 0; i < _maxCount; i++)
        {
            mNameBtnEventAy[i].gameObject.SetActive(true);

            string _nameBtnStr = ChangeStringLength(mPrivateNameAy[i], 8);
            bool _isA = false;
            for (int j = 0; j < mMaxNameBtnCount; j++)
            {
                if (_nameBtnStr == mNameBtnTextAy[j].text)
                {
                    _isA = true;
                    break;
                }
            }
            if (!_isA)
            {
                for (int j = 0; j < mMaxNameBtnCount; j++)
                {
                    if (_nameBtnStr != mNameBtnTextAy[j].text && mNameBtnMItemAy[j].mIsBool)
                    {
                        mNameBtnTextAy[j].text = _nameBtnStr;
                        mNameBtnMItemAy[j].mFuntionName = mPrivateNameAy[i];
                        mNameBtnMItemAy[j].mIsBool = false;
                        for (int k = 0; k < mPrivateDataList.Count; k++)
                        {
                            if (mNameBtnMItemAy[j].mFuntionName == mPrivateDataList[k].Speaker)
                            {
                                mNameBtnMItemAy[j].mID = (int)(mPrivateDataList[k].ManID);
                            }
                        }
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 顯示前三位密語名
    /// </summary>
    void ShowNameBtn()
    {
        for (int i = 0; i < mMaxNameBtnCount; i++)
        {
            if (mNameBtnTextAy[i].gameObject == null) { break; }
            if (mNameBtnTextAy[i].text != string.Empty)
            {
                mNameBtnEventAy[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 顯示聊天頻道的按鈕
    /// </summary>
    void ShowChannelBtn(bool iShow)
    {
        mGroupBtnEvent.gameObject.SetActive(iShow);
        mPrivateBtnEvent.gameObject.SetActive(iShow);
        mSystemBtnEvent.gameObject.SetActive(iShow);
    }

    /// <summary>
    /// 重新調整密語名稱的Array大小
    /// </summary>
    void ReSizePrivateNameAy()
    {
        int _tmpMaxCount = mPrivateNameAy.Length + 1;

        if (mPrivateNameAy.Length < _tmpMaxCount)
        {
            System.Array.Resize(ref mPrivateNameAy, _tmpMaxCount);
        }
    }

    #region 本機紀錄檔
    public static void SaveDataToXml()
    {
        XmlSaveLoad<List<TChatData>>.SaveXML(EXMLKind.Local, GManData.mPlayer.ManID + mXmlPath, mPrivateDataList);
        XmlSaveLoad<List<TLockData>>.SaveXML(GManData.mPlayer.ManID + mLockXmlPath, mLockFriendList);
    }

    public static void LoadDataFromXml()
    {
        if (mPrivateDataList == null)
        {
            mPrivateDataList = new List<TChatData>();
            mPrivateDataList = XmlSaveLoad<List<TChatData>>.LoadXml(EXMLKind.Local, GManData.mPlayer.ManID + mXmlPath);
        }
        else if (mPrivateDataList.Count > 0)
        {
            mPrivateDataList = XmlSaveLoad<List<TChatData>>.LoadXml(EXMLKind.Local, GManData.mPlayer.ManID + mXmlPath);
            bool _isNew = false;
            for (int i = 0; i < mPrivateDataList.Count; i++)
            {
                if (!mPrivateDataList[i].bLook)
                {
                    mLastPrivateData = mPrivateDataList[i];
                    _isNew = true;
                    break;
                }
            }
            if (!_isNew)
            {
                for (int i = mPrivateDataList.Count - 1; i > -1; i--)
                {
                    if (mPrivateDataList[i].Speaker != mMyName)
                    {
                        mLastPrivateData = mPrivateDataList[i];
                        break;
                    }
                }
            }
        }
        else
        {
            mPrivateDataList = XmlSaveLoad<List<TChatData>>.LoadXml(EXMLKind.Local, GManData.mPlayer.ManID + mXmlPath);
        }

        if (mLockFriendList == null)
        {
            mLockFriendList = new List<TLockData>();
        }
        mLockFriendList = XmlSaveLoad<List<TLockData>>.LoadXml(GManData.mPlayer.ManID + mLockXmlPath);
    }
    #endregion 本機紀錄檔

    public static bool HaveNewMsg()
    {
        if (mPrivateDataList == null)
        {
            mPrivateDataList = new List<TChatData>();
        }
        bNewPrivateMsg = false;
        for (int i = 0; i < mPrivateDataList.Count; i++)
        {
            if (!mPrivateDataList[i].bLook)
            {
                bNewPrivateMsg = true;
                break;
            }
        }
        return bNewPrivateMsg;
    }

    public void LookNewMsg()
    {
        if (HaveNewMsg() && mLastPrivateData != null)
        {
            for (int i = 0; i < mPrivateDataList.Count; i++)
            {
                if (mLastPrivateData.Speaker == mPrivateDataList[i].Speaker)
                {
                    mManID = mPrivateDataList[i].ManID;
                }
            }
            OpenPrivateChatUI(mLastPrivateData.Speaker);
        }
        else if (mNowChannel == eChatChannel.World)
        {
            SetWorldMsg();
            SetWorldMsgPos();
        }
        else if (mNowChannel == eChatChannel.Private)
        {
            if (mLastBtnName != string.Empty)
            {
                OpenPrivateChatUI(mLastBtnName);
            }
        }
        else if (mNowChannel == eChatChannel.System)
        {
            SetSystemMsg();
            SetSystemMsgPos();
        }
        else if (mNowChannel == eChatChannel.Group)
        {
            SetGroupData();
        }
    }

    /// <summary>
    /// 輸入聊天文字的物件是否輸入欄位有焦點
    /// </summary>
    void Update()
    {
        if (mInput == null)
        {
            return;
        }

        if (mInputText == null)
        {
            return;
        }

        string _str = string.Empty + mInput.text;
        _str = _str.Replace("<", "＜").Replace(">", "＞");
        char[] _strChar = _str.ToCharArray();
        if (GetStringLength(_str) >= mLimitWordNum)
        {
            _str = LimitStringLength(_str, mLimitWordNum);
        }
        mInput.text = _str;

        if (GetStringLength(_str) > mWordNum)
        {
            _strChar = _str.Reverse().ToCharArray();
            string _newStr = string.Empty;
            for (int i = 0; i < _strChar.Length; i++)
            {
                _newStr += _strChar[i];
                if (GetStringLength(_newStr) > mWordNum)
                {
                    break;
                }
            }
            _str = _newStr.Reverse();
        }

        mCursorBlinkTime += Time.deltaTime;
        if (mCursorBlinkTime > 0.5f)
        {
            mCursorBlinkTime--;
        }
        if (mInput.selected && mCursorBlinkTime >= 0)
        {
            _str += "|";
        }
        mInputText.text = _str.ToHtmlColor("#000000");

        if (mNowChannel == eChatChannel.World)
        {
            if (mWorldDataList == null)
            {
                return;
            }

            if (mWorldDataList.Count > 5)
            {
                if (this.FindChild("Frame").localPosition.y < 228.9666f - 140 * (mWorldDataList.Count - 6) ||
                    this.FindChild("Frame").localPosition.y > 270.9664f)
                {
                    return;
                }
            }
            for (int i = 0; i < mWorldDataList.Count; i++)
            {
                if (mWorldMsgAy[i].ChatObj.transform.position.y < -1.25f || mWorldMsgAy[i].ChatObj.transform.position.y > 1.5f)
                {
                    mWorldMsgAy[i].ChatObj.SetActive(false);
                }
                else
                {
                    mWorldMsgAy[i].ChatObj.SetActive(true);
                }
            }
        }
        else if (mNowChannel == eChatChannel.System)
        {
            if (mSystemDataList == null)
            {
                return;
            }

            if (mSystemDataList.Count > 5)
            {
                if (this.FindChild("Frame").localPosition.y < 228.9666f - 140 * (mSystemDataList.Count - 6) ||
                    this.FindChild("Frame").localPosition.y > 270.9664f)
                {
                    return;
                }
            }

            for (int i = 0; i < mSystemDataList.Count; i++)
            {
                if (mSystemMsgAy[i].ChatObj.transform.position.y < -1.25f || mSystemMsgAy[i].ChatObj.transform.position.y > 1.5f)
                {
                    mSystemMsgAy[i].ChatObj.SetActive(false);
                }
                else
                {
                    mSystemMsgAy[i].ChatObj.SetActive(true);
                }
            }
        }
        else if (mNowChannel == eChatChannel.Private)
        {
            if (mPrivateDataList == null)
            {
                return;
            }

            if (mNowPrivateMsgCount > 5)
            {
                if (this.FindChild("Frame").localPosition.y < 228.9666f - 140 * (mNowPrivateMsgCount - 6) ||
                    this.FindChild("Frame").localPosition.y > 270.9664f)
                {
                    return;
                }
            }
            for (int i = 0; i < mPrivateDataList.Count; i++)
            {
                if (mPrivateMsgAy[i].PlayerName != mPrivateTargetName)
                {
                    return;
                }
                if (mPrivateMsgAy[i].ChatObj.transform.position.y < -1.25f || mPrivateMsgAy[i].ChatObj.transform.position.y > 1.5f)
                {
                    mPrivateMsgAy[i].ChatObj.SetActive(false);
                }
                else
                {
                    mPrivateMsgAy[i].ChatObj.SetActive(true);
                }
            }
        }
    }

    void TestSet()
    {
    }
}
