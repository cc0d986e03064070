// The game server's stand-in: log-in, player creation, player data (1/120), the player's time (stamina, the day's
// counts), heartbeat, reset and the lobby (main 2).
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class TServer
	{
		static readonly ushort[] cFirstSoldierAy = { 9, 1, 5 };  // by the role picked (MSelectBtnUI: Liu Bei, Sun Quan, Cao Cao)

		// 1/71: S version, S account, S password, S checksum, B 0 -> B result, D ManID (13: S server version)
		void RecLogin(TSession iSession, TNetMsg iMsg)
		{
			string aVer = iMsg.GetMsgToWordLenStr();
			string aAccount = iMsg.GetMsgToWordLenStr();
			string aPassword = iMsg.GetMsgToWordLenStr();
			string aCheck = iMsg.GetMsgToWordLenStr();
			ByteArray aData = new ByteArray();
			if (aVer != mVer)
			{
				aData.PushByte(13);
				aData.PushDWord(0);
				aData.PushStringByWordLen(mVer);
				iSession.Send(1, 71, aData);
				return;
			}
			TAccount aAcc = FindAccount(aAccount) ?? NewAccount(aAccount, aPassword);
			TSession aOther = FindSession(aAcc);
			byte aResult;
			if (aCheck != (aPassword.Substring(0, 4) + aAccount.Substring(4, 6) + aPassword.Substring(aPassword.Length - 4, 4) + "<LOGIN_SALT>").ToMD5().ToLower())
				aResult = 9;            // Login Fail
			else if (aAcc.mPassword != aPassword)
				aResult = 7;            // Password Error
			else if (aOther != null && aOther != iSession)
			{
				aResult = 6;            // Player Have Login: the other link is closed, the client tries again
				aOther.Send(1, 8, Data(1));
				aOther.mClient.Close();
			}
			else
			{
				iSession.mAccount = aAcc;
				aResult = aAcc.mHavePlayer ? (byte)1 : (byte)3;   // 3: no player yet
			}
			aData.PushByte(aResult);
			aData.PushDWord(aResult == 1 ? aAcc.mPlayer.ManID : 0);
			iSession.Send(1, 71, aData);
		}

		// 1/6: S name -> B Success / Fail (taken) / Else (not allowed)
		void RecCheckName(TSession iSession, TNetMsg iMsg)
		{
			iSession.Send(1, 6, Data((byte)CheckName(iMsg.GetMsgToWordLenStr())));
		}

		GResultCode CheckName(string iName)
		{
			if (iName.Trim().Length == 0 || iName.Length > 6 || iName.IndexOfAny(new[] { '<', '>', '|', '@', ' ' }) >= 0)
				return GResultCode.Else;
			return mAccountAy.Exists(a => a.mHavePlayer && (string)a.mPlayer.Name == iName) ? GResultCode.Fail : GResultCode.Success;
		}

		// 1/72: TCreateRole (Name, ManID, Sex, Feature, PlayerKind = the role picked) -> B result, W first soldier
		void RecCreateRole(TSession iSession, TNetMsg iMsg)
		{
			char[] aName = new char[iMsg.GetMsgToWord()];
			for (int i = 0; i < aName.Length; i++)
				aName[i] = (char)iMsg.GetMsgToWord();
			iMsg.GetMsgToDWord();
			iMsg.GetMsgToByte();
			iMsg.GetMsgToByte();
			byte aRole = iMsg.GetMsgToByte();
			string aNameStr = new string(aName);
			GResultCode aCheck = CheckName(aNameStr);
			int aResult;
			if (iSession.mAccount == null)
				aResult = (int)GResultCode.Else;            // 未建立帳號
			else if (iSession.mAccount.mHavePlayer)
				aResult = (int)GResultCode.Else + 3;        // 已創角
			else if (aCheck == GResultCode.Fail)
				aResult = (int)GResultCode.Else + 1;        // 名稱重複
			else if (aCheck == GResultCode.Else)
				aResult = (int)GResultCode.Else + 6;        // 名稱不合規定
			else
				aResult = (int)GResultCode.Success;
			ByteArray aData = Data((byte)aResult);
			if (aResult == (int)GResultCode.Success)
			{
				ushort aSoldier = aRole < cFirstSoldierAy.Length ? cFirstSoldierAy[aRole] : cFirstSoldierAy[0];
				CreatePlayer(iSession.mAccount, aNameStr, aSoldier);
				aData.PushWord(aSoldier);
			}
			iSession.Send(1, 72, aData);
		}

		// A new player: the first soldier leads every team
		void CreatePlayer(TAccount iAccount, string iName, ushort iFirstSoldierID)
		{
			TBaseType aPlayer = new TBaseType();
			aPlayer.ManID = mNextManID++;
			aPlayer.Name = iName;
			aPlayer.KeepData.Account = iAccount.mAccount;
			aPlayer.KeepData.LoginTime = Now();
			aPlayer.KeepData.tempAy = new byte[0];
			aPlayer.LV = 1;
			aPlayer.Energy = 120;
			aPlayer.MaxEnergy = 120;
			aPlayer.CheckEnergyTime = Now();
			aPlayer.BronTime = Now();
			aPlayer.LoginGiftTime = Now();
			aPlayer.KeepData.LoginGiftMark = 255;   // the first day's login gift series
			aPlayer.LeadPower = 21;
			aPlayer.MaxFNum = 20;
			aPlayer.DFNum = 3;
			aPlayer.NFID = 101;
			aPlayer.NPID = 40001;
			aPlayer.GameMark = new byte[32];
			aPlayer.UGEAy = new byte[32];
			aPlayer.DayMark = new byte[8];
			aPlayer.BClearMK = new byte[32];
			aPlayer.BPMAy = new byte[32];
			aPlayer.FGMark = new byte[8];
			aPlayer.PushMapTBoxMark = new byte[32];
			aPlayer.MtarialAy = new byte[5];
			aPlayer.FriendAy = new TBaseFriendDataType[0];
			aPlayer.ASKFAy = new uint[0];
			aPlayer.BPSAy = new TBonusPlaySaveData[2];       // a slot for each limited-time world (SangoGemMBonusTimeC UseIDX)
			aPlayer.MaxBoxNum = 20;
			aPlayer.MaxEBoxNum = 20;
			aPlayer.ItemAy = new TSaveItem[211];
			for (int i = 0; i < aPlayer.ItemAy.Length; i++)
				aPlayer.ItemAy[i] = new TSaveItem(true);
			aPlayer.ItemAy[0].ID = iFirstSoldierID;
			aPlayer.ItemAy[0].NumStack = 1;
			aPlayer.EItemAy = new TSaveEItem[311];
			aPlayer.TeamDataAy = new TTeamDataType2[5];
			for (int i = 0; i < aPlayer.TeamDataAy.Length; i++)
				aPlayer.TeamDataAy[i] = new TTeamDataType2(new byte[] { 1, 0, 0, 0, 0 });
			aPlayer.PvPTeam = new byte[] { 1, 0, 0, 0, 0 };
			aPlayer.DBattleTeam = new byte[10];
			aPlayer.DBattleTeam[0] = 1;
			iAccount.mPlayer = aPlayer;
			iAccount.mHavePlayer = true;
			iAccount.mDayTime = Clock();
			Collect(iAccount, iFirstSoldierID);
		}

		// 1/77, 1/79: B 1 (1/79 also ends the new-player teaching: the player gets the beginner's data)
		void RecCreateLookAnimaFin(TSession iSession, TNetMsg iMsg)
		{
			iSession.Send(1, 77, Data(1));
		}

		void RecNewPlayerTeachFin(TSession iSession, TNetMsg iMsg)
		{
			BeginnerData(ref iSession.mAccount.mPlayer);
			iSession.Send(1, 79, Data(1));
		}

		// 1/51: the heartbeat -> the server time
		void RecConnectCheck(TSession iSession, TNetMsg iMsg)
		{
			ByteArray aData = new ByteArray();
			aData.PushJson(Now(), false);
			iSession.Send(1, 51, aData);
		}

		// 1/122: B switch -> B switch, B value (4: the jewel store, which the end of the new-player teaching opens)
		void RecControlSwitch(TSession iSession, TNetMsg iMsg)
		{
			byte aKind = iMsg.GetMsgToByte();
			if (aKind == 4)
				iSession.mAccount.mStoredValue = true;
			iSession.Send(1, 122, Data(aKind, (byte)(aKind == 4 ? 1 : 0)));
		}

		// What the server's clock keeps for the player, brought up to date before each of the player's messages: a stamina
		// point back each 5 minutes since CheckEnergyTime up to MaxEnergy (TEngeryTime; what items put above it stays), and
		// the day's counts reset as the client resets them at 4:00 (GManData.Reset4ClockData; with the arena's challenges
		// and the day's marks) and at 0:00 (Reset12ClockData)
		const int cEnergySec = 300;
		void KeepTime(TAccount iAccount)
		{
			ref TBaseType aPlayer = ref iAccount.mPlayer;
			DateTime aNow = Clock();
			int aPoints = (int)((aNow - aPlayer.CheckEnergyTime.DotNETDateTime).TotalSeconds / cEnergySec);
			if (aPlayer.Energy + Math.Max(aPoints, 0) >= aPlayer.MaxEnergy)
			{
				aPlayer.Energy = Math.Max(aPlayer.Energy, aPlayer.MaxEnergy);
				aPlayer.CheckEnergyTime = Now();
			}
			else if (aPoints > 0)
			{
				aPlayer.Energy += (ushort)aPoints;
				aPlayer.CheckEnergyTime.AddSeconds(aPoints * cEnergySec);
			}
			if (aNow.AddHours(-4).Date > iAccount.mDayTime.AddHours(-4).Date)
			{
				aPlayer.BEC = 0;
				aPlayer.NPNum = 0;
				aPlayer.SPNum = 0;
				aPlayer.HPNum = 0;
				aPlayer.YHSPNum = 0;
				aPlayer.RFCTN = 0;
				aPlayer.PushMapTBoxMark[0] = 255;
				aPlayer.PushMapTBoxMark[1] = 255;
				aPlayer.BPVPCHNum = 0;
				Array.Clear(aPlayer.DayMark, 0, aPlayer.DayMark.Length);
				if (mPvPAy.ContainsKey(iAccount))
					mPvPAy[iAccount].mChallengeNum = 0;
			}
			if (aNow.Date > iAccount.mDayTime.Date)
				aPlayer.DFNum = 0;
			iAccount.mDayTime = aNow;
		}

		// 1/5: the account's player is deleted -> B 1
		void RecReset(TSession iSession, TNetMsg iMsg)
		{
			LeaveLobby(iSession);
			iSession.mAccount.mHavePlayer = false;
			iSession.mAccount.mPlayer = default(TBaseType);
			iSession.Send(1, 5, Data(1));
		}

		// 1/120: W kind, B value -> W kind, B value, B count, count x (W part, part data); kind 1 also enters the lobby
		void RecGetPlayerData(TSession iSession, TNetMsg iMsg)
		{
			GMsgCommon.GetPlayerData aKind = (GMsgCommon.GetPlayerData)iMsg.GetMsgToWord();
			byte aValue = iMsg.GetMsgToByte();
			List<GMsgCommon.GetPlayerData> aPartAy = new List<GMsgCommon.GetPlayerData>();
			switch (aKind)
			{
				case GMsgCommon.GetPlayerData.Login:
					ref TBaseType aPlayer = ref iSession.mAccount.mPlayer;
					if (aPlayer.LoginGiftTime.DotNETDateTime.Date < Clock().Date)     // the day's first log-in: a fresh login gift series
					{
						aPlayer.KeepData.LoginGiftMark = 255;
						aPlayer.LoginGiftTime = Now();
					}
					aPartAy.AddRange(new[] { GMsgCommon.GetPlayerData.Login, GMsgCommon.GetPlayerData.Energy, GMsgCommon.GetPlayerData.FriendList, GMsgCommon.GetPlayerData.FriendAsk, GMsgCommon.GetPlayerData.GiftData });
					break;
				case GMsgCommon.GetPlayerData.FriendHelp:
				case GMsgCommon.GetPlayerData.FriendList:
					aPartAy.Add(GMsgCommon.GetPlayerData.FriendList);
					break;
				case GMsgCommon.GetPlayerData.FriendAll:
					aPartAy.AddRange(new[] { GMsgCommon.GetPlayerData.FriendList, GMsgCommon.GetPlayerData.FriendAsk });
					break;
				case GMsgCommon.GetPlayerData.BonusData:
					aPartAy.Add(GMsgCommon.GetPlayerData.GiftData);
					break;
				case GMsgCommon.GetPlayerData.Energy:
				case GMsgCommon.GetPlayerData.GiftData:
				case GMsgCommon.GetPlayerData.FriendAsk:
				case GMsgCommon.GetPlayerData.PVPFriend:
				case GMsgCommon.GetPlayerData.EliteHelp:
					aPartAy.Add(aKind);
					break;
				default:    // Base, Item, PowerMix, Gem, RegisterBonus: the player as the server has it
					aPartAy.Add(GMsgCommon.GetPlayerData.Base);
					break;
			}
			ByteArray aData = new ByteArray();
			aData.PushWord((ushort)aKind);
			aData.PushByte(aValue);
			aData.PushByte((byte)aPartAy.Count);
			foreach (GMsgCommon.GetPlayerData aPart in aPartAy)
			{
				aData.PushWord((ushort)aPart);
				PushPlayerData(aData, iSession.mAccount, aPart);
			}
			iSession.Send(1, 120, aData);
			if (aKind == GMsgCommon.GetPlayerData.Login)
				EnterLobby(iSession);
		}

		void PushPlayerData(ByteArray iData, TAccount iAccount, GMsgCommon.GetPlayerData iPart)
		{
			TBaseType aPlayer = iAccount.mPlayer;
			switch (iPart)
			{
				case GMsgCommon.GetPlayerData.Login:
					iData.PushJson(aPlayer, true);
					iData.PushByte((byte)(iAccount.mStoredValue ? 1 : 0));
					iData.PushByte(1);
					iData.PushJson(iAccount.mSeeCollectAy, false);
					iData.PushJson(iAccount.mHaveCollectAy, false);
					break;
				case GMsgCommon.GetPlayerData.Base:
					iData.PushJson(aPlayer, true);
					break;
				case GMsgCommon.GetPlayerData.Energy:
					iData.PushJson(Now(), false);
					iData.PushWord(aPlayer.Energy);
					iData.PushByte(aPlayer.MaxEnergy);
					iData.PushInt(aPlayer.Energy >= aPlayer.MaxEnergy ? cEnergySec : (int)Math.Ceiling(cEnergySec - (Clock() - aPlayer.CheckEnergyTime.DotNETDateTime).TotalSeconds));
					break;
				case GMsgCommon.GetPlayerData.FriendList:
					iData.PushByte((byte)aPlayer.FriendAy.Length);
					for (int i = 0; i < aPlayer.FriendAy.Length; i++)
					{
						iData.PushByte((byte)i);
						iData.PushJson(FriendInfo(PlayerOf(aPlayer.FriendAy[i].ManID)), false);
					}
					break;
				case GMsgCommon.GetPlayerData.FriendAsk:
					iData.PushByte((byte)aPlayer.ASKFAy.Length);
					foreach (uint aManID in aPlayer.ASKFAy)
					{
						TBaseType aAsker = PlayerOf(aManID);
						TSaveItem aLeader = Leader(aAsker);
						iData.PushJson(new TAskFriendBaseData { ManID = (int)aManID, Name = aAsker.Name, LV = aAsker.LV, MID = aLeader.ID, MLV = aLeader.Lv, LastT = aAsker.KeepData.LoginTime }, false);
					}
					break;
				case GMsgCommon.GetPlayerData.GiftData:
					iData.PushByte((byte)(iAccount.mGiftAy.Count > 0 ? 1 : 0));
					iData.PushByte((byte)iAccount.mGiftAy.Count);
					foreach (TGiftType aGift in iAccount.mGiftAy)
						iData.PushJson(aGift, false);
					break;
				case GMsgCommon.GetPlayerData.PVPFriend:    // up to 10 other players and their PvP teams
					List<TAccount> aRivalAy = mAccountAy.FindAll(a => a.mHavePlayer && a != iAccount);
					if (aRivalAy.Count > 10)
						aRivalAy.RemoveRange(10, aRivalAy.Count - 10);
					iData.PushByte((byte)aRivalAy.Count);
					foreach (TAccount aRival in aRivalAy)
					{
						TFriendPVPTeamInfoData aInfo = new TFriendPVPTeamInfoData(true);
						aInfo.Friend = new TFightFriendData(aRival.mPlayer.ManID, aRival.mPlayer.Name, aRival.mPlayer.LV);
						for (int i = 0; i < aInfo.FMonsterAy.Length; i++)
							aInfo.FMonsterAy[i] = Monster(aRival.mPlayer, aRival.mPlayer.PvPTeam[i]);
						iData.PushJson(aInfo, false);
					}
					break;
				case GMsgCommon.GetPlayerData.EliteHelp:
					iData.PushByte(aPlayer.YHSPNum);
					break;
			}
		}

		TBaseType PlayerOf(uint iManID)
		{
			TAccount aAccount = mAccountAy.Find(a => a.mHavePlayer && a.mPlayer.ManID == iManID);
			return aAccount == null ? default(TBaseType) : aAccount.mPlayer;
		}

		// The leader of the player's fight team
		static TSaveItem Leader(TBaseType iPlayer)
		{
			if (iPlayer.TeamDataAy == null)
				return new TSaveItem(true);
			return iPlayer.ItemAy[iPlayer.TeamDataAy[iPlayer.FightTeamIDX].DataAy[0] - 1];
		}

		// A friend and the soldier that leads the friend's fight team
		static TFMonsterInfoData FriendInfo(TBaseType iPlayer)
		{
			TFMonsterInfoData aInfo = new TFMonsterInfoData(true);
			aInfo.Friend = new TFightFriendData(iPlayer.ManID, iPlayer.Name, iPlayer.LV);
			if (iPlayer.TeamDataAy != null)
				aInfo.FMonster = Monster(iPlayer, iPlayer.TeamDataAy[iPlayer.FightTeamIDX].DataAy[0]);
			return aInfo;
		}

		// The soldier in the player's item slot (1-based; 0: none) with its equipment
		static TFMonsterData Monster(TBaseType iPlayer, int iSlot)
		{
			TFMonsterData aData = new TFMonsterData();
			aData.EDataAy = new TFMonsterEquipData[3];
			if (iSlot == 0)
				return aData;
			TSaveItem aItem = iPlayer.ItemAy[iSlot - 1];
			aData.ID = aItem.ID;
			aData.LV = aItem.Lv;
			aData.FWP = aItem.FWP;
			aData.EMK = aItem.EMK;
			aData.Mark = aItem.Mark;
			for (int i = 0; i < aData.EDataAy.Length; i++)
				if (aItem.EquipAy[i] != 0)
					aData.EDataAy[i] = iPlayer.EItemAy[aItem.EquipAy[i] - 1];
			return aData;
		}

		// 2/1 (also after the log-in's player data): the lobby's players to this one, this one to the others
		void EnterLobby(TSession iSession)
		{
			List<TSession> aOtherAy = mSessionAy.FindAll(s => s.mInLobby && s != iSession);
			ByteArray aData = Data((byte)aOtherAy.Count);
			foreach (TSession aOther in aOtherAy)
				PushLobbyPlayer(aData, aOther.mAccount.mPlayer);
			iSession.Send(2, 1, aData);
			if (!iSession.mInLobby)
			{
				iSession.mInLobby = true;
				ByteArray aEnter = new ByteArray();
				PushLobbyPlayer(aEnter, iSession.mAccount.mPlayer);
				Broadcast(iSession, 2, 7, aEnter);
			}
			if (mBulletinAy.Count > 0)
			{
				ByteArray aBulletin = Data((byte)mBulletinAy.Count);
				foreach (string aLine in mBulletinAy)
					aBulletin.PushStringByWordLen(aLine);
				iSession.Send(7, 3, aBulletin);
			}
		}

		// D ManID, S name, W soldier, W weapon, B awakened card
		static void PushLobbyPlayer(ByteArray iData, TBaseType iPlayer)
		{
			uint aKey = LeaderKey(iPlayer);
			iData.PushDWord(iPlayer.ManID);
			iData.PushStringByWordLen(iPlayer.Name);
			iData.PushWord((ushort)(aKey >> 16));
			iData.PushWord((ushort)aKey);
			iData.PushByte((byte)(GMark.Is(Leader(iPlayer).Mark, 1) ? 1 : 0));
		}

		void LeaveLobby(TSession iSession)
		{
			if (!iSession.mInLobby)
				return;
			iSession.mInLobby = false;
			ByteArray aData = new ByteArray();
			aData.PushDWord(iSession.mAccount.mPlayer.ManID);
			Broadcast(iSession, 2, 8, aData);
		}

		// To every other player in the lobby
		void Broadcast(TSession iFrom, int iMsgNo, int iSubNo, ByteArray iData)
		{
			foreach (TSession aSession in mSessionAy)
				if (aSession.mInLobby && aSession != iFrom)
					aSession.Send(iMsgNo, iSubNo, iData);
		}

		// 2/2 -> B 1
		void RecExitLobby(TSession iSession, TNetMsg iMsg)
		{
			LeaveLobby(iSession);
			iSession.Send(2, 2, Data(1));
		}

		// 2/3: I x, I y, I z -> the others: D ManID, I x, I y, I z
		void RecMove(TSession iSession, TNetMsg iMsg)
		{
			ByteArray aData = new ByteArray();
			aData.PushDWord(iSession.mAccount.mPlayer.ManID);
			for (int i = 0; i < 3; i++)
				aData.PushInt(iMsg.GetMsgToInt());
			Broadcast(iSession, 2, 3, aData);
		}

		// 2/6: B status icon -> the others: D ManID, B icon
		void RecPlayerAction(TSession iSession, TNetMsg iMsg)
		{
			ByteArray aData = new ByteArray();
			aData.PushDWord(iSession.mAccount.mPlayer.ManID);
			aData.PushByte(iMsg.GetMsgToByte());
			Broadcast(iSession, 2, 6, aData);
		}
	}
}
