/*
 * Sends friend requests (add, delete, search, stranger list, invite replies, friend codes, monster
 * data, simulated PvP) under the Friend message type, and decodes the replies into GManData or the
 * friend screens. Senders clear the socket, push fields in a fixed order and then send. Receivers
 * read fields back in that same order, usually starting with a one-byte result code. Several
 * senders return early in standalone mode, sometimes doing local work instead. Many senders call
 * TConnectManager.Self.Open(true) and the matching receivers call Open(false). mKind carries state
 * from the add sender to its receiver.
 */
using FirePanda;
using UnityEngine;

/// <summary>
/// 朋友
/// </summary>
public class GMsgFriend
{
    /// <summary>
    /// Filled only by Rec_GetPlayerMonsterData_Msg on success. It keeps its last value otherwise.
    /// </summary>
    public static TFMonsterData mMonsterData;

    /// <summary>
    /// Set by Send_AddFriend_Msg and read by Rec_AddFriend_Msg. A value of 1 makes the receiver
    /// drop the reply. Because it is shared static state, a second add sent before the first reply
    /// arrives overwrites it.
    /// </summary>
    private static int mKind;                    //是否為檢查友情碼


	/// <summary>
	/// 送出 加好友
	/// </summary>
	public static void Send_AddFriend_Msg(uint iMainID, int iKind)
	{
        // In standalone mode nothing is sent and mKind keeps its previous value.
        if (CSystem.sStandaloneFlag)
            return;

        mKind = iKind;

		GSocket.Clear();

		TPacket.PushDWord(iMainID);

		// Sent with SendMsgDontConnect and without an Open(true) call, unlike the delete sender.
		GSocket.SendMsgDontConnect((byte)GMsgType.Friend, (byte)GFriendSubMsg.AddFriend);
	}

	/// <summary>
	/// 接收 加好友
	/// </summary>
	public static void Rec_AddFriend_Msg(ref TNetMsg iMsg)
	{
        Debug.Log("Rec_AddFriend_Msg");

		byte Result = FirePanda_Extension.GetMsgToByte(iMsg);

        // With mKind 1 the receiver returns after reading the result byte. No message box is shown
        // and the Open(false) call at the end is skipped.
        if (mKind == 1)
            return;

		switch (Result)
		{
            case (byte)GMsgFriendAddResult.GMsgFriend_ADD_SUCCESS_SEND:  //請對方加我為好友(此時對方會收到一個好友邀請)
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_ADDFRIEND_001), string.Empty, null);
                }
                break;
			case (byte)GMsgFriendAddResult.GMsgFriend_ADD_ERR_1:	//輸入ID為自己本人
				{
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_ADDFRIEND_002), string.Empty, null);
				}
				break;
			case (byte)GMsgFriendAddResult.GMsgFriend_ADD_ERR_2:	//對方名單已滿
				{
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_ADDFRIEND_003), string.Empty, null);
				}
				break;
			case (byte)GMsgFriendAddResult.GMsgFriend_ADD_ERR_3:	//自己名單 
				{
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_ADDFRIEND_004), string.Empty, null);
				}
				break;
			case (byte)GMsgFriendAddResult.GMsgFriend_ADD_ERR_4:	//對方黑名單，想直接以對方黑名單刪除
				{
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_ADDFRIEND_005), string.Empty, null);
				}
				break;
            case (byte)GMsgFriendAddResult.GMsgFriend_ADD_ERR_5:
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_ADDFRIEND_006), string.Empty, null);          
                }
                break; 

			case (byte)GMsgFriendAddResult.GMsgFriend_ADD_ERR_6:	//送交友邀請超過30次
				{
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_ADDFRIEND_007), string.Empty, null);
				}
				break;
            case (byte)GMsgFriendAddResult.GMsgFriend_ADD_ERR_7:	//黑名單已滿
                {
                    // Only this result passes a second text, JS_COMMON_003, to the message box.
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_ADDFRIEND_008), TUITextManager.Self.GetUIText((int)TUIText.JS_COMMON_003), null);
                }
                break;
            case (byte)GMsgFriendAddResult.GMsgFriend_ADD_ERR_8:	//名單中無此隊員
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_ADDFRIEND_009), string.Empty, null);
                }
                break;
            case (byte)GMsgFriendAddResult.GMsgFriend_ADD_ERR_9:   //清單查詢停止運作
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_ADDFRIEND_010), string.Empty, null);
                }
                break;
			default:
				{
					Debug.Log("錯誤訊息:" + Result);
				}
				break;
		}
        // Reached for every result except when mKind is 1.
        TConnectManager.Self.Open(false);

	}

	/// <summary>
	/// 送出 刪除好友
	/// </summary>
	public static void Send_DelFriend_Msg(uint iMainID)
	{
        if (CSystem.sStandaloneFlag)
        {
            return;
        }

        TConnectManager.Self.Open(true);

		Debug.Log("Send_DelFriend_Msg");

		GSocket.Clear();

		TPacket.PushDWord(iMainID);

        GSocket.SendMsg((byte)GMsgType.Friend, (byte)GFriendSubMsg.DelFriend);
	}

	/// <summary>
	/// 接收 刪除好友
	/// </summary>
	public static void Rec_DelFriend_Msg(ref TNetMsg iMsg)
	{
		Debug.Log("Rec_DelFriend_Msg");

		byte Result = FirePanda_Extension.GetMsgToByte(iMsg);

		switch (Result)
		{
			case (byte)GMsgFriendAddResult.GMsgFriend_DEL_SUCCESS:		//刪除成功
				// Each delete result passes a friend-list callback as the third argument. Most
				// pass ToFriendList; DEL_ERR_1 passes Show.
				MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_DELfriend_001), string.Empty, TFriendListManager.Self.mUI.ToFriendList);
				break;
			case (byte)GMsgFriendAddResult.GMsgFriend_DEL_ERR_1:	//對方尚未決定是否成為好友
				MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_DELfriend_002), string.Empty, TFriendListManager.Self.mUI.Show);
				break;
			case (byte)GMsgFriendAddResult.GMsgFriend_DEL_ERR_2:
				MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_DELfriend_003), string.Empty, TFriendListManager.Self.mUI.ToFriendList);
				break;
			case (byte)GMsgFriendAddResult.GMsgFriend_DEL_ERR_3:	//你不是對方的好友
				MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_DELfriend_003), string.Empty, TFriendListManager.Self.mUI.ToFriendList);
				break;
            // DEL_ERR_4 shows nothing, and the receiver still calls Open(false) below.
            case (byte)GMsgFriendAddResult.GMsgFriend_DEL_ERR_4:
                break;
            case (byte)GMsgFriendAddResult.GMsgFriend_DEL_ERR_5:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_DELfriend_004), string.Empty, TFriendListManager.Self.mUI.ToFriendList);
                break;
			default:
				Debug.Log("錯誤訊息:" + Result);
				break;
		}
        TConnectManager.Self.Open(false);
	}
                             
	/// <summary>
	/// 送出搜尋陌生人
	/// </summary>
    public static void Send_SearchManData_Msg(byte ikind, int iManID, string iName)
    {
        Debug.Log("Send_SearchManData_Msg");
        
		GSocket.Clear();
        TPacket.PushByte(ikind);
        // ikind 1 searches by ID, pushed as a DWord. Any other ikind searches by name, pushed with
        // a word-length prefix. Example: ikind 0 with name "Ann" sends the kind byte, then the
        // length-prefixed name, and iManID is ignored.
        if (ikind == 1)
            TPacket.PushDWord(iManID);
        else
            TPacket.PushStringByWordLen(iName);
		

        GSocket.SendMsg((byte)GMsgType.Friend, (byte)GFriendSubMsg.Search);
	}

    public static void Rcv_SearchManData_Msg(ref TNetMsg iMsg)
    {
        Debug.Log("Rcv_SearchManData_Msg");

        byte Result = FirePanda_Extension.GetMsgToByte(iMsg); 	//result Code

        switch (Result)
        {
            case (byte)GMsgFriendAddResult.GMsgFriend_SEARCH_SUCCESS: //command success

                // When no search-result manager exists, its Init coroutine is started, wrapped in
                // Open(true, 1) and Open(false, 1). The fields are then assigned through
                // TFriendSearchEndManager.Self.
                if(TFriendSearchEndManager.Self == null)
                {
                    TConnectManager.Self.Open(true, 1);
                    MGameSys.DoStartCoroutine(TFriendSearchEndManager.Init());        //Friend Seach End UI Init 
                    TConnectManager.Self.Open(false, 1);
                }
         
                // Success fields arrive in this order: DWord ID, word level, word-length name,
                // then JSON monster data. Reordering these reads would misparse everything after
                // them.
                TFriendSearchEndManager.Self.mUI.mManID = FirePanda_Extension.GetMsgToDWord(iMsg); //main id

                // The ID label is the localized prefix text followed by the decimal ID.
                TFriendSearchEndManager.Self.mUI.mManIDText.text = TUITextManager.Self.GetUIText((int)TUIText.JS_FRIEND_001) + TFriendSearchEndManager.Self.mUI.mManID.ToString();

                TFriendSearchEndManager.Self.mUI.mLvNum.text = FirePanda_Extension.GetMsgToWord(iMsg).ToString().ToHtmlColor("#66ffff");   //lvl

                TFriendSearchEndManager.Self.mUI.mName.text = FirePanda_Extension.GetMsgToWordLenStr(iMsg);       //name

                TFriendSearchEndManager.Self.mUI.MData = FirePanda_Extension.GetMsgToJsonType<TFMonsterData>(iMsg, false);//Get monster data from json format

                // The result screen is started only after every field has been set.
                MGameSys.DoStartCoroutine(TFriendSearchEndManager.Self.mUI.ToFriendSearchEnd());
     
                break;

            case (byte)GMsgFriendAddResult.GMsgFriend_SEARCH_ERR_0:
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_FRIEND_002), string.Empty, null);
                }
                break;
            case (byte)GMsgFriendAddResult.GMsgFriend_SEARCH_ERR_1:  //Is a player, not found
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_ADDFRIEND_002), string.Empty, null);
                }
                break;
            default:
                {
                    Debug.Log("錯誤訊息:" + Result);
                }
                break;
        }
    }

	/// <summary>
	/// 取得其他玩家怪獸資訊
	/// </summary>
    public static void Send_GetPlayerMonsterData_Msg(int iMainID)
	{
		Debug.Log("Send_GetPlayerMonsterData_Msg");

		GSocket.Clear();

		TPacket.PushDWord(iMainID);

		GSocket.SendMsg((byte)GMsgType.Friend, (byte)GFriendSubMsg.GetMonData);
	}

	/// <summary>
	/// 取得其他玩家怪獸資訊
	/// </summary>
	public static void Rec_GetPlayerMonsterData_Msg(ref TNetMsg iMsg)
	{
		Debug.Log("Rec_GetPlayerMonsterData_Msg");

		byte Result = FirePanda_Extension.GetMsgToByte(iMsg);

		if (Result == (byte)GResultCode.Success)
        {
            // Other result codes are only logged, and mMonsterData stays unchanged.
            mMonsterData = FirePanda_Extension.GetMsgToJsonType<TFMonsterData>(iMsg, true);
        }
		else
		{
			Debug.Log("Result:" + Result);
		}
	}

	/// <summary>
	/// 取得隨機朋友列表
	/// </summary>
	public static void Send_GetRankPlayers_Msg(byte iCount)
	{
        // In standalone mode no request is sent. If the help screen exists, it is told its PvE
        // data is finished.
        if (CSystem.sStandaloneFlag)
        {
            if (TFriendHelpManager.Self != null)
            {
                TFriendHelpManager.Self.mUI.SetPVEDataFinish();
            }
            return;
        }

        TConnectManager.Self.Open(true);

		Debug.Log("Send_GetRankPlayers_Msg");

		GSocket.Clear();

		TPacket.PushByte(iCount);

		GSocket.SendMsg((byte)GMsgType.Friend, (byte)GFriendSubMsg.GetRank);
	}

	/// <summary>
	/// 取得隨機朋友列表
	/// </summary>
	public static void Rec_GetRankPlayers_Msg(ref TNetMsg iMsg)
	{
        // The stranger list is cleared before parsing, so a count of zero leaves it empty.
        TConnectManager.Self.Open(false);

        GManData.mStrangerData.Clear();

		Debug.Log("Rec_GetRankPlayers_Msg");

		// This first byte is the number of entries, not a success code.
		byte byResult = FirePanda_Extension.GetMsgToByte(iMsg);

		if (byResult > 0)
		{
			// Entries are moved into the receive temp buffer only when there is at least one. Each
			// entry is then read from TPacket.RecTempBuf.
			FirePanda_Extension.GetMsgToTemp(iMsg, true);
		}

		for (int i = 0; i < byResult; ++i)
		{
            TFMonsterInfoData sData = FirePanda_Extension.GetMsgToJsonType<TFMonsterInfoData>(TPacket.RecTempBuf, false);

			// Entries whose monster ID is 0 are skipped. For example, a count of 3 with one
			// zero-ID entry adds 2 entries.
			if (sData.FMonster.ID == 0)
			{
				continue;
			}

            GManData.mStrangerData.Add(sData);
		}
	}

    /// <summary>
    /// 接收友情邀請訊息
    /// </summary>
    public static void Rec_InviteBeFriend_Msg(ref TNetMsg iMsg)
    {
        Debug.Log("Rec_InviteBeFriend_Msg");

        // The invite carries the sender's ID as a DWord, then the name with a word-length prefix.
        // The ID is cast to int for storage.
        uint iID = FirePanda_Extension.GetMsgToDWord(iMsg);         //BeFriend MainID
        string iName = FirePanda_Extension.GetMsgToWordLenStr(iMsg);//BeFriend Name

        Debug.Log(iName);


        GManData.AddAskFriend(new TAskFriendBaseData() { ManID = (int)iID, Name = (WideChar16)iName });

        // If the main UI exists, the request count is shown at once. If the manager exists but its
        // UI does not, MMainUI.mFriendNumFlag is set instead. With no manager, only GManData is
        // updated.
        if (TMainUIManger.Self != null)
        {
            if (TMainUIManger.Self.mUI != null)
            {
                TMainUIManger.Self.mUI.SetFriendNum(GManData.mFriendAskData.Count);
            }
            else
            {
                MMainUI.mFriendNumFlag = true;
            }
        }
    }

	/// <summary>
	/// 送出 回覆友情邀請
	/// </summary>
	public static void Send_ReplyBeFriend_Msg(uint iMainID, byte iPromise)
	{
        // Standalone mode removes the selected request locally and shows the acceptance text,
        // whatever iPromise is, without contacting the server.
        if (CSystem.sStandaloneFlag)
        {
            GManData.DeleteAskFriend(GManData.mFriendAskData[TFriendMailManager.Self.mUI.mSelectIndex]);
            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_Invitefriends_001), string.Empty, TFriendMailManager.Self.mUI.Show);
            return;
        }
        TConnectManager.Self.Open(true);

		GSocket.Clear();

		TPacket.PushDWord(iMainID);
        TPacket.PushByte(iPromise);

        GSocket.SendMsg((byte)GMsgType.Friend, (byte)GFriendSubMsg.Promise);
	}

	/// <summary>
	/// 接收 回覆友情邀請
	/// </summary>
	public static void Rec_ReplyBeFriend_Msg(ref TNetMsg iMsg)
	{
        TConnectManager.Self.Open(false);

        // The request at the mail screen's selected index is removed before the result is read, so
        // it is dropped whatever the server answered. mSelectIndex must still point at the request
        // that was replied to.
        GManData.DeleteAskFriend(GManData.mFriendAskData[TFriendMailManager.Self.mUI.mSelectIndex]);

        byte Result = FirePanda_Extension.GetMsgToByte(iMsg);

        switch (Result)
        {
            // Every reply result reopens the mail screen through Show as the message-box callback.
            // Unknown codes are shown as the raw number.
            case (byte)GMsgFriendAddResult.GMsgFriend_ANSWER_NOT_OK_NO_ANSWER:
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_ADDFRIEND_001), string.Empty, TFriendMailManager.Self.mUI.Show);
                }  
                break;
            case (byte)GMsgFriendAddResult.GMsgFriend_ANSWER_NOT_OK_I_MY_ERR:   //I rejected being a friend with you
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_Invitefriends_002), string.Empty, TFriendMailManager.Self.mUI.Show);
                }     
                break;
            case (byte)GMsgFriendAddResult.GMsgFriend_ANSWER_NOT_OK_I_BEAR_ERR:     //He rejected play as a friend with you
                { 
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_Invitefriends_003), string.Empty, TFriendMailManager.Self.mUI.Show);
                }
                break;
            case (byte)GMsgFriendAddResult.GMsgFriend_ANSWER_NOT_OK_I_MY_FULL_ERR:
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_ADDFRIEND_004), string.Empty, TFriendMailManager.Self.mUI.Show);
                }
                break;
            case (byte)GMsgFriendAddResult.GMsgFriend_ANSWER_NOT_OK_I_BEAR_FULL_ERR:
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_ADDFRIEND_005), string.Empty, TFriendMailManager.Self.mUI.Show);
                }
                break;
            case (byte)GMsgFriendAddResult.GMsgFriend_ANSWER_NOT_OK_I_MY_STOP_ERR:
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_ADDFRIEND_006), string.Empty, TFriendMailManager.Self.mUI.Show);
                }
                break;
            case (byte)GMsgFriendAddResult.GMsgFriend_ANSWER_NOT_OK_I_BEAR_STOP_ERR:
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_FRIEND_002), string.Empty, TFriendMailManager.Self.mUI.Show);
                }
                break;
            case (byte)GMsgFriendAddResult.GMsgFriend_ANSWER_NOT_OK_I_BLACK_ERR:
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_ADDFRIEND_004), string.Empty, TFriendMailManager.Self.mUI.Show);
                }
                break;
            case (byte)GMsgFriendAddResult.GMsgFriend_ANSWER_OK:       //成功   
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_Invitefriends_001), string.Empty, TFriendMailManager.Self.mUI.Show);
                    Debug.Log("成功");
                }
                break;
            case(byte)GMsgFriendAddResult.GMsgFriend_ANSWER_NOT_OK:  // Reject  
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_Invitefriends_004), string.Empty, TFriendMailManager.Self.mUI.Show);
                    Debug.Log("拒絕");
                }
                break;
            default:
                {
                    MInfoBox.Self.ShowMessage("錯誤訊息:" + Result, string.Empty, TFriendMailManager.Self.mUI.Show);
                }
                break;
        }
	}

    public static void Send_EntertainCode_Msg(string iCode)
    {
        Debug.Log("Send_EntertainCode_Msg");

        TConnectManager.Self.Open(true);

        GSocket.Clear();

        // The code string is converted to a numeric ID by GManData.EntertainCodetoID and sent as a
        // four-byte int.
        TPacket.PushInt((int)GManData.EntertainCodetoID(iCode));

        GSocket.SendMsg((byte)GMsgType.Friend, (byte)GFriendSubMsg.EntertainCode);
    }

    public static void Rec_EntertainCode_Msg(ref TNetMsg iMsg)
    {
        TConnectManager.Self.Open(false);
        Debug.Log("Rec_EntertainCode_Msg");   
        byte iResult = FirePanda_Extension.GetMsgToByte(iMsg); 
        // Success is only logged. For the Else code, one more byte follows and is stored in
        // GManData.mPlayer.FCN. Other codes are ignored.
        if(iResult == (byte)GResultCode.Success)
        {
            Debug.Log("EntertainCode_Success");
        }
        else if (iResult == (byte)GResultCode.Else)
        {
            GManData.mPlayer.FCN = FirePanda_Extension.GetMsgToByte(iMsg);       
        }
    }

    public static void Send_CheckEntertainCode_Msg(string iCode)
    {
        Debug.Log("Send_CheckEntertainCode_Msg");

        TConnectManager.Self.Open(true);

        GSocket.Clear();

        TPacket.PushInt((int)GManData.EntertainCodetoID(iCode));

        GSocket.SendMsg((byte)GMsgType.Friend, (byte)GFriendSubMsg.CheckCode);
    }

    public static void Rec_CheckEntertainCode_Msg(ref TNetMsg iMsg)
    {
        TConnectManager.Self.Open(false);
        Debug.Log("Rec_CheckEntertainCode_Msg");

        // The reply starts with an int ahead of the result byte, so the int must be read first to
        // reach the result.
        int iCode = FirePanda_Extension.GetMsgToInt(iMsg);
        byte iResult = FirePanda_Extension.GetMsgToByte(iMsg);

        if (iResult == (byte)GResultCode.Success)
        {
            // A valid code moves the new-user guide to PlayerName_Step_2. Any other result shows
            // an error box and tells the name screen the check failed.
            MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.PlayerName_Step_2;
        }
        else
        {
            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_CREATE_ROLE_017), string.Empty, null);
            TCreatPlayerManager.Self.mPlayerNameUI.CheckCodeFail();
        }

    }

	public static void Send_SimulatePVP_Msg(uint iManId)
	{
        Debug.Log("Send_SimulationPVP_Msg");

        TConnectManager.Self.Open(true);

        GSocket.Clear();

        // The target man ID is the only field in the message.
        TPacket.PushDWord(iManId);

        GSocket.SendMsg((byte)GMsgType.Friend, (byte)GFriendSubMsg.SimulatePVP);
	}
}
