/*
 * Builds and sends the create-role and check-name requests under the CreateRole message type, and
 * handles their replies. Each sender calls TConnectManager.Self.Open(true, 0) before sending, and
 * the matching receiver calls Open(false, 0) before reading the one-byte result. A successful
 * create stores the first soldier ID, resets war data, updates the creation and cutscene UI, and
 * may chain friend-code and tutorial messages. Other results show a localized error box, and some
 * of them send the UI back to the name step.
 */
using UnityEngine;

/// <summary>
/// 角色建立
/// </summary>
public class GMsgCreatePlayer
{
	/// <summary>
	/// 送出建立角色訊息
	/// </summary>
	public static void Send_CreatePlayer_Msg(TCreateRole iData)
	{
		TConnectManager.Self.Open(true, 0);

		Console.Print("Send001-072");

		GSocket.Clear();

		// The whole TCreateRole value is serialized as the message body.
		TPacket.PushType<TCreateRole>(iData);

		GSocket.SendMsg(
			(byte)GMsgType.CreateRole, (byte)GCreateRoleSubMsg.CreateRole);
	}

	/// <summary>
	/// 接收角色建立訊息
	/// </summary>
	public static void Rec_CreatePlayer_Msg(ref TNetMsg iMsg)
	{
		TConnectManager.Self.Open(false, 0);
		byte Result = FirePanda_Extension.GetMsgToByte(iMsg);
		Console.Print("Rec001-072@" + Result);

		switch (Result)
		{
			case (byte)GResultCode.Success:
				// On success a word value follows the result byte. It must be read right after the
				// result, because fields come off the message in order.
				GManData.mFirstSoldierID = FirePanda_Extension.GetMsgToWord(iMsg);
				TFileWar.ResetData();
				
				TCreatPlayerManager.Self.mSortInfoUI.CreatRoleSucess();
				TCreatPlayerManager.Self.mSortInfoUI.bCreatePlayerSuccess = true;

				TCutsceneMgr.Self.mCutsceneUI.RewindPlayCutscene();
				// Sends the friend code only when the name screen's code field holds text. An
				// empty field skips the friend message.
				if (TCreatPlayerManager.Self.mPlayerNameUI.mInPutCode.text != string.Empty ||
					TCreatPlayerManager.Self.mPlayerNameUI.mInPutCode.text.Length > 0)
				{
					GMsgFriend.Send_EntertainCode_Msg(TCreatPlayerManager.Self.mPlayerNameUI.mInPutCode.text);
				}

				// The tutorial-finished message goes out only when CSystem.sNewPlayerFlag is
				// false.
				if (!CSystem.sNewPlayerFlag)
				{
					GMsgCommon.Send_NewPlayerTeachFin_Msg();
				}
				break;

			case (byte)GResultCode.Fail:
				Debug.Log("資料錯誤");
				MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_Create_ROLE_ERR_006), string.Empty, null);
				break;

			case (byte)GResultCode.Else:
				Debug.Log("未建立帳號");
				MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_Create_ROLE_ERR_007), string.Empty, null);
				break;

			case (byte)GResultCode.Else + 1:
				MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_Create_ROLE_ERR_008), string.Empty, null);
				// This failure and the Else + 6 failure both send the creation UI back to name
				// entry through SortInfoToPlayerName, guarded against a missing manager.
				if (TCreatPlayerManager.Self != null)
				{
					TCreatPlayerManager.Self.mSortInfoUI.SortInfoToPlayerName();
				}
				break;

			case (byte)GResultCode.Else + 2:
				Debug.Log("狀態錯誤");
				MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_Create_ROLE_ERR_009), string.Empty, null);
				break;

			case (byte)GResultCode.Else + 3:
				Debug.Log("已創角");
				MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_Create_ROLE_ERR_010), string.Empty, null);
				break;

			case (byte)GResultCode.Else + 4:
				Debug.Log("可創角數已滿");
				MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_Create_ROLE_MOB_001), string.Empty, null);
				break;

			case (byte)GResultCode.Else + 5:
				Debug.Log("腳色已存在無法創角");
				MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_Create_ROLE_MOB_002), string.Empty, null);
				break;
			case (byte)GResultCode.Else + 6:
				Debug.Log("角色名稱不能超過6個字");
				MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_Create_ROLE_MOB_003), string.Empty, null);
				if (TCreatPlayerManager.Self != null)
				{
					TCreatPlayerManager.Self.mSortInfoUI.SortInfoToPlayerName();
				}
				break;
			// This label is a literal, not derived from GResultCode, and C# rejects the switch if
			// it equals any other label. Unlike the other failures, it also closes the socket
			// after the message.
			case 10:
				Debug.Log("伺服器斷線");
				MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText((int)TUIText.JS_SYSTEM_001), string.Empty, null);
				GSocket.Disconnect();
				break;
			// Unknown results are only logged, with no message box.
			default:
				Debug.Log("001_072錯誤編號" + Result);
				break;
		}
	}

	/// <summary>
	/// 送出檢查暱稱訊息
	/// </summary>
	public static void Send_CheckName_Msg(string iName)
	{
		TConnectManager.Self.Open(true, 0);

		GSocket.Clear();

		// The name is pushed with a word-length prefix.
		TPacket.PushStringByWordLen(iName);

		Console.Print("Send001_006@" + iName);

		GSocket.SendMsg(
			(byte)GMsgType.CreateRole, (byte)GCreateRoleSubMsg.CheckName);
	}

	/// <summary>
	/// 接收檢查暱稱訊息
	/// </summary>
	public static void Rec_CheckName_Msg(ref TNetMsg iMsg)
	{
		TConnectManager.Self.Open(false, 0);

		byte Result = FirePanda_Extension.GetMsgToByte(iMsg);

		Console.Print("Rec001_006@" + Result);

		switch (Result)
		{
			case (byte)GResultCode.Success:
				TCreatPlayerManager.Self.mPlayerNameUI.CheckNameFinish();
				break;
			case (byte)GResultCode.Fail:
				// str is declared in this section and reused by the Else section, since C# switch
				// sections share one scope. Both failures grey the text with "#999999" on the name
				// label and also show it in a box.
				string str = TUITextManager.Self.GetUIText((int)TUIText.JS_Create_ROLE_ERR_008);
				TCreatPlayerManager.Self.mPlayerNameUI.mWordName.text = str.ToHtmlColor("#999999");
				MInfoBox.Self.ShowMessage(str, string.Empty, null);

				Debug.Log("名稱重複");
				break;
			case (byte)GResultCode.Else:
				str = TUITextManager.Self.GetUIText((int)TUIText.JS_Create_ROLE_MOB_007);
				TCreatPlayerManager.Self.mPlayerNameUI.mWordName.text = str.ToHtmlColor("#999999");
				MInfoBox.Self.ShowMessage(str, string.Empty, null);
				Debug.Log("內含非法文字");
				break;
			default:
				Debug.Log("錯誤編號" + Result);
				break;
		}
	}
}
