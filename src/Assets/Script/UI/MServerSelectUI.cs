/*
 * Builds the server selection screen of the login flow and connects the socket to the chosen
 * server. Awake fills three parallel arrays (name, IP, state) from the downloaded server list,
 * from the region-filtered server table, or from a fixed debug list. Init, which needs those
 * arrays, then binds the recent and recommended buttons and clones one list row per server. Every
 * button path rejects a server whose state is not 1, points GSocket at the server's IP on port
 * 15800 and starts the Connect coroutine. The last chosen IP is kept in RecentSeverList.xml and
 * read back to pick the recent entry and to ask before switching servers.
 */
using System.Collections;
using System.Net.Sockets;
using UnityEngine;


/// <summary>
/// 點擊伺服器列表按鈕介面
/// </summary>
public class MServerSelectUI : MBaseUI
{
    //伺服器IP位址
    private string[] mSeverIPAy = { "203.0.113.1" };
    //伺服器名稱
    private string[] mSeverNameAy = { "Outside Company" };
    //伺服器的狀態
    private int[] mStateAy = new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 8, 9, 6, 1, 2 ,1,2,1,2,1,1,1,1,1,1,1,1,1,1,1,1};
    //recentIP_xml檔
    private const string cPath = "RecentSeverList.xml";

    //最近伺服器登入按鈕
    private UIButtonMessage mRecentLoginBtn;
    //推薦伺服器登入按鈕
    private UIButtonMessage mRecommendLoginBtn;

    //拖拉背景
    private UIDraggablePanel mDragFrame;
    //座標位移
    private UIGrid mGrid;
    //List內容欄位
    private UIDragPanelContents[] mContentAy;
    //最新伺服器名稱
    private TextMesh mRecentSeverName;
    //推薦伺服器名稱
    private TextMesh mRecommendSeverName;
    //最近登入伺服器的索引
    private int mRecentIdx;
    //選擇的伺服器
    private int mSelectIdx;
	//除錯用手動輸入的IP
	private string mSeverIP = "203.0.113.1";

	/// <summary>
	/// 打開伺服器列表時重新取得伺服器列表
	/// </summary>
	void Awake()
	{
		// A non-empty downloaded list takes priority over every other source, and all three arrays
		// are sized from it so one index selects a server's name, IP and state together.
		if (GAssetDLoad.sSeverList.Count != 0)
		{
			mSeverIPAy = new string[GAssetDLoad.sSeverList.Count];
			mSeverNameAy = new string[GAssetDLoad.sSeverList.Count];
            mStateAy = new int[GAssetDLoad.sSeverList.Count];
			for(int i = 0; i < GAssetDLoad.sSeverList.Count; i++)
			{
				mSeverNameAy[i] = GAssetDLoad.sSeverList[i].SeverName;
				mSeverIPAy[i] = GAssetDLoad.sSeverList[i].SeverIP;
                mStateAy[i] = GAssetDLoad.sSeverList[i].State;
			}
		}
		else
		{
			//非debug模式時抓資料庫伺服器資料
			if (DefineCenter.sDebugMode == false)
			{
                // Outside debug mode the server table is filtered by the build's region column
                // (TW, HK or SC equal to 1). Each branch counts matches first, allocates arrays of
                // exactly that size, then fills them in table order; for example, column values
                // 1,0,1 give two entries, taken from table rows 0 and 2. Display names come from
                // the UI text table by NameID.
                if (DefineCenter.sDefineKind == eDefineKind.Puzzle_Android_TWGooglePlay || DefineCenter.sDefineKind == eDefineKind.Puzle_IOS_TW || DefineCenter.sDefineKind == eDefineKind.Puzle_IOS_TWFinal)
                {
                    int runtime = 0;
                    for (int i = 0; i < TFileSever.Self.mDataAy.Length; i++)
                    {
                        if (TFileSever.Self.mDataAy[i].TW == 1)
                            runtime++;
                    }

                    mSeverNameAy = new string[runtime];
                    mSeverIPAy = new string[runtime];

                    // The counter is reset so it becomes the write position for the second pass.
                    runtime = 0;
                    for (int i = 0; i < TFileSever.Self.mDataAy.Length; i++)
                    {
                        if (TFileSever.Self.mDataAy[i].TW == 1)
                        {
                            mSeverNameAy[runtime] = TUITextManager.Self.GetUIText(TFileSever.Self.mDataAy[i].NameID);
                            mSeverIPAy[runtime] = TFileSever.Self.mDataAy[i].IP;
                            runtime++;
                        }
                    }
                }
				else if (DefineCenter.sDefineKind == eDefineKind.Puzle_Android_HKMyCard || DefineCenter.sDefineKind == eDefineKind.Puzle_IOS_HK || DefineCenter.sDefineKind == eDefineKind.Puzle_IOS_HKFinal)
				{
					int runtime = 0;
					for(int i = 0; i < TFileSever.Self.mDataAy.Length; i++)
					{
						if(TFileSever.Self.mDataAy[i].HK == 1)
							runtime++;
					}

					mSeverNameAy = new string[runtime];
					mSeverIPAy = new string[runtime];

					runtime = 0;
					for(int i = 0; i < TFileSever.Self.mDataAy.Length; i++)
					{
						if(TFileSever.Self.mDataAy[i].HK == 1)
						{
							mSeverNameAy[runtime] = TUITextManager.Self.GetUIText(TFileSever.Self.mDataAy[i].NameID);
							mSeverIPAy[runtime] = TFileSever.Self.mDataAy[i].IP;
							runtime++;
						}
					}
				}
				else if (DefineCenter.sDefineKind == eDefineKind.Puzle_Android_SC || DefineCenter.sDefineKind == eDefineKind.Puzle_IOS_SC)
				{
					int runtime = 0;
					for(int i = 0; i < TFileSever.Self.mDataAy.Length; i++)
					{
						if(TFileSever.Self.mDataAy[i].SC == 1)
							runtime++;
					}
					
					mSeverNameAy = new string[runtime];
					mSeverIPAy = new string[runtime];
					
					runtime = 0;
					for(int i = 0; i < TFileSever.Self.mDataAy.Length; i++)
					{
						if(TFileSever.Self.mDataAy[i].SC == 1)
						{
							mSeverNameAy[runtime] = TUITextManager.Self.GetUIText(TFileSever.Self.mDataAy[i].NameID);
							mSeverIPAy[runtime] = TFileSever.Self.mDataAy[i].IP;
							runtime++;
						}
					}
				}
			}
			//debug模式時抓本地端伺服器資料
			else
			{
				// The debug lists pair up by index, so names and IPs must keep the same length and
				// order.
				mSeverNameAy = new string[]{"台灣 正式版", "台灣 正式版2","台灣 正式版3","台灣 正式版4","香港 正式版1","香港 正式版2","香港 正式版3","香港 正式版4", "大陸 正式版1", "TouchTest",     "TouchTest2",     "China Company",
					"IF TestServer",      "Taiwan Company", "pig",        "pig2", "DevBox", "DevBox2"};
				
				mSeverIPAy = new string[]{"203.0.113.2",  "203.0.113.3", "203.0.113.4", "203.0.113.5", "203.0.113.10", "203.0.113.11", "203.0.113.12", "203.0.113.13", "203.0.113.20", "192.168.36.249",  "192.168.36.202",  "203.0.113.30",
					"192.168.38.20",      "203.0.113.6",  "192.168.38.37", "192.168.38.8",  "192.168.38.170","192.168.38.170"};
			}
		}
	}

	// Use this for initialization
	public void Init()
	{
        
		// The box collider, 650 by 100 and centred 310 to the right, is the click area, and
		// UIButtonMessage sends each click to RecentLoginBtnEvent on this object.
		mRecentLoginBtn = this.AddComponent<UIButtonMessage> ("Frame_1");
		BoxCollider boxCollider = mRecentLoginBtn.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(650, 100, 0);
		boxCollider.center = new Vector3(310, 0, 0);
		mRecentLoginBtn.trigger = UIButtonMessage.Trigger.OnClick;
		mRecentLoginBtn.target = gameObject;
		mRecentLoginBtn.functionName = "RecentLoginBtnEvent";
		
		TextMesh tempWord = this.GetComponent<TextMesh> ("Frame_1/Word_1");
        tempWord.text = TUITextManager.Self.GetUIText(200196).ToHtmlColor("#FFFF99");
        TDynamicTextManager.Self.AddFont(tempWord);
		
		// Same set-up for the recommended-server button, with clicks routed to
		// RecommendLoginBtnEvent.
		mRecommendLoginBtn = this.AddComponent<UIButtonMessage> ("Frame_2");
		boxCollider = mRecommendLoginBtn.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(650, 100, 0);
		boxCollider.center = new Vector3(310, 0, 0);
		mRecommendLoginBtn.trigger = UIButtonMessage.Trigger.OnClick;
		mRecommendLoginBtn.target = gameObject;
		mRecommendLoginBtn.functionName = "RecommendLoginBtnEvent";
		
		tempWord = this.GetComponent<TextMesh> ("Frame_2/Word_1");
		tempWord.text = TUITextManager.Self.GetUIText (200197).ToHtmlColor("#FFFF99");
        TDynamicTextManager.Self.AddFont(tempWord);
		
		mDragFrame = this.GetComponent<UIDraggablePanel> ("Frame");
		// With fewer than four servers, dragging is switched off so a short list stays fixed
		// inside the panel.
		if (mSeverIPAy.Length < 4)
		{
			mDragFrame.enabled = false;
		}
		mGrid = this.GetComponent<UIGrid> ("Frame");
		
		UIPanel mClip = mDragFrame.GetComponent<UIPanel>();
		mClip.clipRange = new Vector4(11,-245,650,620);
		
		// There is one row slot per server. Slot 0 is the row already in the prefab and serves as
		// the template that SetContent clones, so at least one server must exist.
		mContentAy = new UIDragPanelContents[mSeverIPAy.Length];
		mContentAy [0] = mGrid.GetComponent<UIDragPanelContents> ("Frame");
		
		tempWord = mContentAy [0].GetComponent<TextMesh> ("Word_1");
		TDynamicTextManager.Self.AddFont(tempWord);
		tempWord.text = mSeverNameAy [0].ToHtmlColor ("#FFFF99");
		tempWord.transform.localPosition = new Vector3(-255.3038f,-9.159439f,-26.1594f);
        
		//註冊按住按鈕事件
		mContentAy [0].AddComponent<MItem> ().mIdx = 0;
		// The row's MItem holds its server index, and a click calls SelectSeverEvent. Clones carry
		// both, so SetContent only rewrites the index.
		UIButtonMessage tempBtn = mContentAy [0].AddComponent<UIButtonMessage> ();
		tempBtn.trigger = UIButtonMessage.Trigger.OnClick;
		tempBtn.target = gameObject;
		
		//設定伺服器狀態
		tempWord = mContentAy [0].GetComponent<TextMesh> ("Word_2");
		TDynamicTextManager.Self.AddFont(tempWord);
        tempWord.transform.localPosition = new Vector3(281.9019f, -8.311737f, -3.586796f);
		// State 1 shows text 8 and state 2 shows text 200351; any other state leaves the label as
		// it is in the prefab.
		if (mStateAy[0] == 1)
        {
            tempWord.text = TUITextManager.Self.GetUIText(8).ToHtmlColor("#FF8080");
        }
        else if (mStateAy[0] == 2)
        {
            tempWord.text = TUITextManager.Self.GetUIText(200351).ToHtmlColor("#FFFF00");
        }
		tempBtn.functionName = "SelectSeverEvent";
		
		mRecentSeverName = this.GetComponent<TextMesh> ("Frame_1/Word_2");
		TDynamicTextManager.Self.AddFont (mRecentSeverName);
		mRecommendSeverName = this.GetComponent<TextMesh> ("Frame_2/Word_2");
		TDynamicTextManager.Self.AddFont (mRecommendSeverName);
		
		mRecentLoginBtn.transform.localPosition = new Vector3 (-955.7288f, 317.5339f, 0.0f);
		mRecommendLoginBtn.transform.localPosition = new Vector3 (-955.7288f, 200.8838f, 0.0f);
		mDragFrame.transform.localPosition = new Vector3 (647.0836f, 82.78241f, 37.32462f);
        
		// Restores the recent pick from the XML, while the recommended entry is always the last
		// server. With no saved IP, recent also points at the last server. Otherwise it starts at
		// index 0 and moves to the first IP match: with IPs [A, B, C] and B saved, mRecentIdx
		// becomes 1, and a saved IP not in the list keeps 0.
		TSeverListData temp = XmlSaveLoad<TSeverListData>.LoadXml(cPath);
		if (temp.RecentIP == string.Empty || temp.RecentIP == null)
		{
			mRecentSeverName.text = mSeverNameAy[mSeverIPAy.Length - 1];
			mRecommendSeverName.text = mSeverNameAy[mSeverIPAy.Length - 1];
			mRecentIdx = mSeverIPAy.Length - 1;
		}
		else
		{
			mRecommendSeverName.text = mSeverNameAy[mSeverIPAy.Length - 1];
			mRecentSeverName.text = mSeverNameAy[0];
			mRecentIdx = 0;
			for (int i = 0; i < mSeverIPAy.Length; i++)
			{
				if (temp.RecentIP == mSeverIPAy[i])
				{
					mRecentSeverName.text = mSeverNameAy[i];
                    mRecentIdx = i;
					break;
				}
			}
		}
		// Rows are cloned only after the arrays and the template row are ready.
		SetContent();
		// The socket stays on this fixed address and port until a button points it at a chosen
		// server.
		GSocket.SetIPPort("192.168.38.37", 15800);
	}

    void Update()
    {
    }
	
	/// <summary>
	/// 释放IGGUI資源
	/// </summary>
	public void Free()
	{
		GameObject.Destroy(gameObject);
	}

	/// <summary>
	/// 從個人資訊到伺服器選擇
	/// </summary>
	public void IDSetToSeverSelect()
	{
		// Registers SeverSelectToIDSet as the back-button handler before the screen slides in.
		TLoginManager.Self.mUI.SetBackBtn(gameObject, "SeverSelectToIDSet");
		Show();
	}

	public void SeverSelectToIDSet()
	{
		UnShow();
		TIDSetManager.Self.mUI.gameObject.SetActive(true);
		TLoginManager.Self.mUI.ReturnTitle(TIDSetManager.Self.mUI.gameObject, "SeverListToIDSet");
	}

	/// <summary>
	/// 從密碼輸入到伺服器選擇
	/// </summary>
	public void IDInputToSeverSelect()
	{
		// Registers SeverSelectToIDInput as the back-button handler before the screen slides in.
		TLoginManager.Self.mUI.SetBackBtn(gameObject, "SeverSelectToIDInput");
		Show ();
	}

	public void SeverSelectToIDInput()
	{
		UnShow();
		TIDInputManager.Self.mUI.gameObject.SetActive(true);
		TLoginManager.Self.mUI.ReturnTitle(TIDInputManager.Self.mUI.gameObject, "SeverSelectToIDInput");
	}
	
	/// <summary>
	/// 顯示。
	/// </summary>
	public override void Show()
	{
		TLoginManager.Self.mUI.ShowTitle(TUITextManager.Self.GetUIText(4));
		
		//開啟前先移到初始位置
		mRecentLoginBtn.transform.localPosition = new Vector3(-955.7288f, 317.5339f, 0.0f);
		mRecommendLoginBtn.transform.localPosition = new Vector3(-955.7288f, 200.8838f, 0.0f);
		mDragFrame.transform.localPosition = new Vector3(647.0836f, 82.78241f, 37.32462f);

		// The object is activated before the tweens start, so they run from the off-screen
		// positions set above into view over 0.2 seconds.
		gameObject.SetActive (true);
		
		//移進
		TweenPosition.Begin(mRecentLoginBtn.gameObject,0.2f,new Vector3(-307.4299f,317.5339f,0.0f));
		TweenPosition.Begin(mRecommendLoginBtn.gameObject,0.2f,new Vector3(-307.4299f,200.8838f,0.0f));
		TweenPosition.Begin(mDragFrame.gameObject,0.2f,new Vector3(-2.7624f,82.78241f,37.32462f));
	}

	//UI關閉
	public override void UnShow()
	{
		//移出
		TweenPosition.Begin(mRecentLoginBtn.gameObject, 0.2f, new Vector3 (-955.7288f, 317.5339f, 0.0f));
		TweenPosition.Begin(mRecommendLoginBtn.gameObject, 0.2f, new Vector3 (-955.7288f, 200.8838f, 0.0f));
		TweenPosition.Begin(mDragFrame.gameObject, 0.2f, new Vector3 (647.0836f, 82.78241f, 37.32462f));
		// Begin leaves a TweenPosition on the drag frame; when that slide-out ends, it calls
		// OnVisible on this object.
		TweenPosition bag = mDragFrame.GetComponent<TweenPosition> ();
		bag.callWhenFinished = "OnVisible";
		bag.eventReceiver = gameObject;
	}

	/// <summary>
	/// 點擊最新伺服器連線按鈕事件
	/// </summary>
	private void RecentLoginBtnEvent()
	{
        // Only state 1 can be joined; any other state shows message 200351 and does not connect.
        // This path does not write the XML.
        if (mStateAy[mRecentIdx] != 1)
        {
            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200351), string.Empty, null);
            return;
        }

		CSystem.sStandaloneFlag = false;
		GSocket.SetIPPort(mSeverIPAy [mRecentIdx], 15800);
		MGameSys.DoStartCoroutine(Connect());
	}

	/// <summary>
	/// 點擊推薦伺服器連線按鈕事件
	/// </summary>
	private void RecommendLoginBtnEvent()
	{
        // The recommended server is the last entry, and joining it stores its IP as the recent one
        // before the connection starts.
        if (mStateAy[mSeverIPAy.Length - 1] != 1)
        {
            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200351), string.Empty, null);
            return;
        }

		CSystem.sStandaloneFlag = false;
		GSocket.SetIPPort(mSeverIPAy [mSeverIPAy.Length - 1], 15800);

		TSeverListData tempData;
		tempData = new TSeverListData ();
		tempData.RecentIP = mSeverIPAy [mSeverIPAy.Length - 1];
		XmlSaveLoad<TSeverListData>.SaveXML (cPath, tempData);

		MGameSys.DoStartCoroutine(Connect());
	}

	/// <summary>
	/// 從伺服器選擇到創建人物
	/// </summary>
	public void SeverSelectToCreatPlayer()
	{
		// Clears the title back target and slides this screen out.
		TLoginManager.Self.mUI.ReturnTitle(null, null);
		UnShow();
	}
	
	/// <summary>
	/// 伺服器清單設定動態內容。
	/// </summary>
	private void SetContent()
	{
		// Clones the template row for servers 1 onward. Each clone is parented to the drag panel,
		// reset to zero position and unit scale, and renamed with i + 10 appended, so a template
		// named Frame gives Frame11 for index 1. Each clone carries the template's MItem and click
		// handler, so only the index, the name label and the state label are set.
		for(int i = 1; i < mSeverIPAy.Length; i++)
		{
			mContentAy[i] = GBuild.BuildGameObject(mContentAy[0].gameObject).GetComponent<UIDragPanelContents>();
			mDragFrame.AddChild(mContentAy[i].gameObject);
			mContentAy[i].LocalPostion(Vector3.zero);
			mContentAy[i].LocalScale(Vector3.one);
			mContentAy[i].name = mContentAy[0].name + (i + 10);
			
			//設定文字
			mContentAy[i].GetComponent<TextMesh>("Word_1").text = mSeverNameAy[i].ToHtmlColor ("#FFFF99");
			//註冊按住按鈕事件
			mContentAy[i].GetComponent<MItem>().mIdx = i;
			TextMesh tempWord = mContentAy [i].GetComponent<TextMesh> ("Word_2");
            if (mStateAy[i] == 1)
			{
                tempWord.text = TUITextManager.Self.GetUIText(8).ToHtmlColor("#FF8080");
			}
            else if (mStateAy[i] == 2)
            {
                tempWord.text = TUITextManager.Self.GetUIText(200351).ToHtmlColor("#FFFF00");
            }
		}
		
		// The object is active only long enough for the panel and grid to lay out the rows, then
		// it is hidden until Show runs.
		gameObject.SetActive(true);
		mDragFrame.ResetPosition ();
		mGrid.Reposition();
		gameObject.SetActive (false);
	}
	
	/// <summary>
	/// 選擇伺服器
	/// </summary>
	/// <param name="iObj">游標按住的物件</param>
	private void SelectSeverEvent(GameObject iObj)
	{
		CSystem.sStandaloneFlag = false;
		// iObj is the clicked row, and its MItem gives the server index.
		mSelectIdx = iObj.GetComponent<MItem>().mIdx;
        if (mStateAy[mSelectIdx] != 1)
        {
            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200351), string.Empty, null);
            return;
        }

		// With no saved IP, or the same IP as the saved one, it connects at once. A different IP
		// first shows a two-button box naming the recent and the chosen server, and only OK calls
		// IntoServerEvent.
		TSeverListData temp = XmlSaveLoad<TSeverListData>.LoadXml(cPath);
		if (temp.RecentIP == string.Empty || temp.RecentIP == null)//如果沒資料
		{
			IntoServerEvent();
		}
		else if (temp.RecentIP != mSeverIPAy[mSelectIdx])
		{
			TInfoBoxData tempData;
			tempData.BoxType = eBoxType.TwoBtn;
			tempData.OkText = TUITextManager.Self.GetUIText (100001);
			tempData.CancelText = TUITextManager.Self.GetUIText (100002);
			tempData.TitleText = string.Empty;
			tempData.IsTitle = true;
			tempData.IsBlack = true;
			tempData.IsTextMiddle = false;
			tempData.ContentText = TUITextManager.Self.GetUIText(200484) + mRecentSeverName.text.ToHtmlColor("#00ff00") + "," + TUITextManager.Self.GetUIText(200485)+
				mSeverNameAy[mSelectIdx].ToHtmlColor("#00ff00") + "," + TUITextManager.Self.GetUIText(200486) + "?";
			tempData.CancelEvent = null;
			tempData.OkEvent = IntoServerEvent;
			
			MInfoBox.Self.ShowBox(tempData);
		}
		else
		{
			IntoServerEvent();
		}
	}

	/// <summary>
	/// 連接伺服器
	/// </summary>
	private void IntoServerEvent()
	{
		// Uses mSelectIdx set by SelectSeverEvent, so it must run after it. The chosen IP is
		// stored as recent before connecting.
		GSocket.SetIPPort(mSeverIPAy [mSelectIdx], 15800);
		
		TSeverListData tempData;
		tempData = new TSeverListData ();
		tempData.RecentIP = mSeverIPAy [mSelectIdx];
		XmlSaveLoad<TSeverListData>.SaveXML (cPath, tempData);
		
		MGameSys.DoStartCoroutine(Connect());
	}

	/// <summary>
	/// Starts the timer, waits one frame, opens the connection manager, flags the coming login as
	/// the first one and opens the socket at the address set beforehand.
	/// </summary>
	IEnumerator Connect()
	{
		DebugTime.Start ();
		yield return true;
		TConnectManager.Self.Open (true, 0);
		GSocketMsg.sFistLogin = true;
		GSocket.Connect ();
	}

	//IP介面
	void OnGUI()
	{
		// Debug builds only: a text field and a Connect button that connect to a typed IP on port
		// 15800, without the state check and without saving it.
		if (DefineCenter.sDebugMode == false)
		{
			return;
		}
		
		mSeverIP = GUI.TextField(new Rect(250, 0, 150, 30),mSeverIP);
		if(GUI.Button(new Rect(250, 30, 150, 30),"Connect"))
		{
			GSocket.SetIPPort(mSeverIP, 15800);
			
			MGameSys.DoStartCoroutine(Connect());
		}
	}
}
