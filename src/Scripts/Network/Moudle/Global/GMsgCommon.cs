using System;
using UnityEngine;

/// <summary>
/// 共用訊息: 登入後的玩家資料(1/120), 連線檢查, 重置帳號, 大廳中的其他玩家(2/*)
/// </summary>
public class GMsgCommon
{
	// 取得玩家資料(1/120)的種類; 回覆中的資料段也以此編號
	public enum GetPlayerData : ushort
	{
		Login = 1,          // 登入: 全部資料, 然後進大廳
		Energy = 2,         // 伺服器時間與體力
		FriendHelp = 3,     // 好友援軍
		Base = 4,           // 玩家資料(武將, 道具, 隊伍, 金錢...)
		FriendList = 5,     // 好友名單
		GiftData = 6,       // 禮物
		BonusData = 7,      // 獎勵
		Item = 8,           // 道具欄
		PowerMix = 9,       // 強化失敗後
		FriendAsk = 10,     // 好友邀請
		FriendAll = 11,     // 好友名單與邀請
		PVPFriend = 12,     // PVP 對手
		Gem = 15,           // 儲值後的寶石
		RegisterBonus2 = 17,
		RegisterBonus1 = 19,
		EliteHelp = 20,     // 精英援軍數
	}

	//=========================================================//
	// 送出                                                    //
	//=========================================================//
	public static void Send_Reset_Msg()
	{
		GSocket.Clear();
		GSocket.SendMsg(1, 5);
	}

	// 連線檢查(每10秒), 只在連線中送出
	public static void Send_ConnectCheck_Msg()
	{
		GSocket.Clear();
		GSocket.SendMsgDontConnect(1, 51);
	}

	public static void Send_CreateLookAnimaFin_Msg()
	{
		GSocket.Clear();
		GSocket.SendMsg(1, 77);
	}

	public static void Send_NewPlayerTeachFin_Msg()
	{
		GSocket.Clear();
		GSocket.SendMsg(1, 79);
	}

	public static void Send_GetPlayerData_Msg(ushort iKind, byte iValue = 0)
	{
		if (TConnectManager.Self != null)
			TConnectManager.Self.Open(true);
		GSocket.Clear();
		TPacket.PushWord(iKind);
		TPacket.PushByte(iValue);
		GSocket.SendMsg(1, 120);
	}

	public static void Send_ControlSwitch_Msg(byte iKind)
	{
		GSocket.Clear();
		TPacket.PushByte(iKind);
		GSocket.SendMsg(1, 122);
	}

	public static void Send_ExitLobby_Msg()
	{
		GSocket.Clear();
		GSocket.SendMsg(2, 2);
	}

	public static void Send_Move_Msg(Vector3 iPoint)
	{
		GSocket.Clear();
		TPacket.PushInt(BitConverter.SingleToInt32Bits(iPoint.x));
		TPacket.PushInt(BitConverter.SingleToInt32Bits(iPoint.y));
		TPacket.PushInt(BitConverter.SingleToInt32Bits(iPoint.z));
		GSocket.SendMsgDontConnect(2, 3);
	}

	public static void Send_PlayerAction_Msg(StatusIcon iIcon)
	{
		GSocket.Clear();
		TPacket.PushByte((byte)iIcon);
		GSocket.SendMsgDontConnect(2, 6);
	}

	//=========================================================//
	// 接收                                                    //
	//=========================================================//

	// 帳號重置: B 結果 (1 成功: 回到登入)
	public static void Rec_Reset_Msg(ref TNetMsg iMsg)
	{
		byte aResult = iMsg.GetMsgToByte();
		if (aResult != 1)
		{
			MInfoBox.Self.ShowMessage("Reset Fail : " + aResult, TUITextManager.Self.GetUIText(100004));
			return;
		}
		ToLogin();
	}

	// 伺服器中斷連線: B 原因
	public static void Rec_DisonnectKind_Msg(ref TNetMsg iMsg)
	{
		byte aKind = iMsg.GetMsgToByte();
		Debug.Log("Disconnect Kind : " + aKind);
		MInfoBox.Self.ShowMessage("Disconnect : " + aKind, TUITextManager.Self.GetUIText(100004));
		ToLogin();
	}

	// 連線檢查的回覆: 伺服器時間
	public static void Rec_ConnectReturn_Msg(ref TNetMsg iMsg)
	{
		SetSeverTime(iMsg.GetMsgToJsonType<TDateTime>());
	}

	// 伺服器時間; 活動禮物的時段以當天的時數計 (TActivityGiftTime.mActTime)
	static void SetSeverTime(TDateTime iTime)
	{
		GManData.mSeverTime = iTime;
		TActivityGiftTime.mActTime = (float)iTime.DotNETDateTime.TimeOfDay.TotalHours;
	}

	// 帳號綁定: S 帳號
	public static void Rec_BindingAcount_Msg(ref TNetMsg iMsg)
	{
		GManData.mPlayer.KeepData.Account = iMsg.GetMsgToWordLenStr();
	}

	// 建立角色的動畫看完: B 結果, 之後取得玩家資料進大廳
	public static void Rec_CreateLookAnimaFin_Msg(ref TNetMsg iMsg)
	{
		if (iMsg.GetMsgToByte() == 1)
			Send_GetPlayerData_Msg((ushort)GetPlayerData.Login, 1);
	}

	// 新手教學完成: B 結果
	public static void Rec_NewPlayerTeachFin_Msg(ref TNetMsg iMsg)
	{
		if (iMsg.GetMsgToByte() != 1)
			return;
		GManData.SetBeginnerData();
		if (MMapChanSys.Self.mScene == EScene.Game)
			MGameSys.DoStartCoroutine(MMapChanSys.Self.ToLobby());
	}

	// 玩家資料: W 種類, B 值, B 資料段數, 每段 W 段編號 + 內容
	public static void Rec_GetPlayerData_Msg(ref TNetMsg iMsg)
	{
		if (TConnectManager.Self != null)
			TConnectManager.Self.Open(false);
		GetPlayerData aKind = (GetPlayerData)iMsg.GetMsgToWord();
		byte aValue = iMsg.GetMsgToByte();
		bool aAfterWar = aKind == GetPlayerData.Base && aValue == 2 && MMapChanSys.Self.mScene == EScene.Game;    // 戰鬥獎勵後: 結算畫面播完才由(4,3)更新
		for (int i = aAfterWar ? 0 : iMsg.GetMsgToByte(); i > 0; i--)
			ReadPlayerData(iMsg, (GetPlayerData)iMsg.GetMsgToWord());
		Console.Print("Rec001_120 Kind=" + aKind + " Value=" + aValue);

		switch (aKind)
		{
			case GetPlayerData.Login:
				if (MMapChanSys.Self.mScene == EScene.Login)
				{
					GMsgChat.Send_OfflineFrequencies_Msg();     // 本機存的密語與封鎖名單, 離線時收到的密語
					TLoginManager.Self.mUI.ToLobby();
				}
				break;
			case GetPlayerData.FriendHelp:
			case GetPlayerData.FriendList:
			case GetPlayerData.FriendAll:
				if (TFriendListManager.Self != null && TFriendListManager.Self.mUI.gameObject.activeSelf)
					MGameSys.DoStartCoroutine(TFriendListManager.Self.mUI.RefreshList());
				if (TFriendHelpManager.Self != null && TFriendHelpManager.Self.mUI.gameObject.activeSelf)
					MGameSys.DoStartCoroutine(TFriendHelpManager.Self.mUI.SetPVEDataFinish());
				if (aKind == GetPlayerData.FriendAll && TFriendMailManager.Self != null && TFriendMailManager.Self.mUI.gameObject.activeSelf)
					MGameSys.DoStartCoroutine(TFriendMailManager.Self.mUI.SetContent());
				break;
			case GetPlayerData.FriendAsk:
				if (TFriendMailManager.Self != null)
					MGameSys.DoStartCoroutine(TFriendMailManager.Self.mUI.SetContent());
				break;
			case GetPlayerData.GiftData:
			case GetPlayerData.BonusData:
				if (TAwardManager.Self != null)
					MGameSys.DoStartCoroutine(TAwardManager.Self.mUI.ShowProcess());
				break;
			case GetPlayerData.PVPFriend:
				if (TFriendSelectManager.Self != null && TFriendSelectManager.Self.mUI.gameObject.activeSelf)
					MGameSys.DoStartCoroutine(TFriendSelectManager.Self.mUI.SetPVPDataFinish());
				break;
			case GetPlayerData.Gem:
				if (aValue == 1)
					TStoreKitManager.BuyFinish();
				break;
			case GetPlayerData.Base:
				if (aAfterWar)
					MGameSys.DoStartCoroutine(MMapChanSys.Self.ToLobby());
				break;
		}
	}

	// 一段玩家資料
	static void ReadPlayerData(TNetMsg iMsg, GetPlayerData iKind)
	{
		switch (iKind)
		{
			case GetPlayerData.Login:       // 玩家, 儲值過, 流水號, 圖鑑
				SetPlayer(iMsg.GetMsgToJsonType<TBaseType>(true));
				GManData.mIsStoredValue = iMsg.GetMsgToByte() != 0;
				GManData.mDBID = iMsg.GetMsgToByte();
				GManData.mSeeSCollectAy = iMsg.GetMsgToJsonType<byte[]>();
				GManData.mHaveSCollectAy = iMsg.GetMsgToJsonType<byte[]>();
				if (!GMark.Is(GManData.mPlayer.GameMark, 1))
				{
					GManData.mFirstSoldierID = GManData.mPlayer.ItemAy[0].ID;
					GManData.SetNewbieTeachData();
				}
				break;
			case GetPlayerData.Base:        // 玩家 (旗標由本機保留; 新手教學用本機的資料, 見 SetNewbieTeachData)
				TBaseType aPlayer = iMsg.GetMsgToJsonType<TBaseType>(true);
				aPlayer.GameMark = GManData.mPlayer.GameMark;
				if (GMark.Is(aPlayer.GameMark, 1))
					SetPlayer(aPlayer);
				break;
			case GetPlayerData.Energy:      // 伺服器時間, W 體力, B 上限, I 下一點的秒數
				SetSeverTime(iMsg.GetMsgToJsonType<TDateTime>());
				GManData.mPlayer.Energy = iMsg.GetMsgToWord();
				GManData.mPlayer.MaxEnergy = iMsg.GetMsgToByte();
				MGameSys.Self.mEngeryTime.Init(iMsg.GetMsgToInt());
				break;
			case GetPlayerData.FriendList:  // B 數量, 每位 B 編號 + 好友與出戰武將
				GManData.mFriendData.Clear();
				GManData.mFriendIndex.Clear();
				GManData.mPlayer.NowFNum = 0;
				for (int i = iMsg.GetMsgToByte(); i > 0; i--)
				{
					byte aIndex = iMsg.GetMsgToByte();
					GManData.AddFriend(iMsg.GetMsgToJsonType<TFMonsterInfoData>(), aIndex);
				}
				break;
			case GetPlayerData.FriendAsk:   // B 數量, 每位邀請者
				GManData.mFriendAskData.Clear();
				for (int i = iMsg.GetMsgToByte(); i > 0; i--)
					GManData.mFriendAskData.Add(iMsg.GetMsgToJsonType<TAskFriendBaseData>());
				if (TMainUIManger.Self != null)
					TMainUIManger.Self.mUI.SetFriendNum(GManData.mFriendAskData.Count);
				break;
			case GetPlayerData.GiftData:    // B 有禮物, B 數量, 每個禮物
				GManData.mIsGift = iMsg.GetMsgToByte() != 0;
				GManData.mGiftList.Clear();
				for (int i = iMsg.GetMsgToByte(); i > 0; i--)
					GManData.mGiftList.Add(iMsg.GetMsgToJsonType<TGiftType>());
				break;
			case GetPlayerData.PVPFriend:   // B 數量, 每位對手與隊伍
				GManData.mPVPFriendData.Clear();
				for (int i = iMsg.GetMsgToByte(); i > 0; i--)
					GManData.AddPVPFriend(iMsg.GetMsgToJsonType<TFriendPVPTeamInfoData>());
				break;
			case GetPlayerData.EliteHelp:   // B 精英援軍數
				GManData.mPlayer.YHSPNum = iMsg.GetMsgToByte();
				break;
		}
	}

	static void SetPlayer(TBaseType iPlayer)
	{
		GManData.mPlayer = iPlayer;
		GManData.SetVIP();
		GManData.SetMaxItemNum();
		GManData.SetNowItemCount();
		GManData.SetMaxEItemNum();
		GManData.SetNowEItemCount();
		GManData.mItemDataChanged = true;
		GManData.mEItemDataChanged = true;
		GManData.mIsSoldierAyRefresh = true;
	}

	// 控制開關的回覆: B 種類, B 值 (4: 是否儲值過)
	public static void Rec_ControlSwitch_Msg(ref TNetMsg iMsg)
	{
		byte aKind = iMsg.GetMsgToByte();
		byte aValue = iMsg.GetMsgToByte();
		if (aKind == 4)
			GManData.mIsStoredValue = aValue != 0;
	}

	// 伺服器關閉某項功能: B 功能, S 說明
	public static void Rec_CloseFunction_Msg(ref TNetMsg iMsg)
	{
		byte aKind = iMsg.GetMsgToByte();
		Debug.Log("Close Function : " + aKind);
		MInfoBox.Self.ShowMessage(iMsg.GetMsgToWordLenStr());
	}

	// 大廳中的玩家: B 數量, 每位玩家
	public static void Rec_IntoLobby_Msg(ref TNetMsg iMsg)
	{
		GPlayersData.mPlayerAy.Clear();
		for (int i = iMsg.GetMsgToByte(); i > 0; i--)
			AddLobbyPlayer(iMsg);
	}

	public static void Rec_ExitLobby_Msg(ref TNetMsg iMsg)
	{
		GPlayersData.mPlayerAy.Clear();
	}

	// D 玩家, I x, I y, I z (float 的位元)
	public static void Rec_Move_Msg(ref TNetMsg iMsg)
	{
		uint aManID = iMsg.GetMsgToDWord();
		Vector3 aPos = new Vector3(BitConverter.Int32BitsToSingle(iMsg.GetMsgToInt()), BitConverter.Int32BitsToSingle(iMsg.GetMsgToInt()), BitConverter.Int32BitsToSingle(iMsg.GetMsgToInt()));
		if (MNpcManager.Self != null)
			MNpcManager.Self.PlayerMove(aManID, aPos);
	}

	// D 玩家, W 武將, W 武器
	public static void Rec_ChangePlayerSoldier_Msg(ref TNetMsg iMsg)
	{
		uint aManID = iMsg.GetMsgToDWord();
		ushort aSoldierID = iMsg.GetMsgToWord();
		GPlayersData.SetSoldierID(aManID, aSoldierID, iMsg.GetMsgToWord());
	}

	// D 玩家, W 武器
	public static void Rec_ChangePlayerWeapon_Msg(ref TNetMsg iMsg)
	{
		uint aManID = iMsg.GetMsgToDWord();
		GPlayersData.SetWeaponID(aManID, iMsg.GetMsgToWord());
	}

	// D 玩家, B 狀態圖標
	public static void Rec_PlayerAction_Msg(ref TNetMsg iMsg)
	{
		uint aManID = iMsg.GetMsgToDWord();
		byte aIcon = iMsg.GetMsgToByte();
		if (MNpcManager.Self != null)
			MNpcManager.Self.SetStatusIcon(aManID, aIcon);
	}

	public static void Rec_OtherPlayerEnterLobby_Msg(ref TNetMsg iMsg)
	{
		AddLobbyPlayer(iMsg);
	}

	// D 玩家
	public static void Rec_OtherPlayerLeaveLobby_Msg(ref TNetMsg iMsg)
	{
		uint aManID = iMsg.GetMsgToDWord();
		GPlayersData.RemovePlayer(aManID);
		if (MNpcManager.Self != null)
			MNpcManager.Self.RemovePlayer(aManID);
	}

	// D 玩家, S 名稱, W 武將, W 武器, B 覺醒卡
	static void AddLobbyPlayer(TNetMsg iMsg)
	{
		TPlayerData aData = new TPlayerData(iMsg.GetMsgToDWord(), iMsg.GetMsgToWordLenStr(), iMsg.GetMsgToWord(), iMsg.GetMsgToWord(), iMsg.GetMsgToByte() != 0);
		GPlayersData.AddPlayer(aData);
		if (MNpcManager.Self != null)
			MNpcManager.Self.CreatPlayer(aData.MainID, aData.Name, aData.SoldierID, aData.WeaponID, aData.FCard);
	}

	// 回到登入畫面 (中斷連線, 清除玩家資料)
	static void ToLogin()
	{
		GSocket.Disconnect();
		GManData.Reset();
		GPlayersData.mPlayerAy.Clear();
		MGameSys.DoStartCoroutine(MMapChanSys.Self.ToLogin());
	}
}
