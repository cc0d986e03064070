// The game server's stand-in: soldiers, tools and teams (main 3), read against the game's shipped data tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace GameServer
{
	public partial class TServer
	{
		Dictionary<string, Array> mTableAy = new Dictionary<string, Array>();

		// A shipped data table (Assets/StreamingAssets/.../NAME.xml), read as the game reads it
		T[] Table<T>(string iName)
		{
			if (!mTableAy.ContainsKey(iName))
			{
				string aFile = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets"), iName + ".xml", SearchOption.AllDirectories)[0];
				using (FileStream aStream = File.OpenRead(aFile))
					mTableAy[iName] = (T[])new XmlSerializer(typeof(T[])).Deserialize(aStream);
			}
			return (T[])mTableAy[iName];
		}

		TFileMonsterDataC MonsterData(int iID)
		{
			return Array.Find(Table<TFileMonsterDataC>("SangoGemMonsterC"), m => m.ID == iID);
		}

		TFileEquipDataC EquipData(int iID)
		{
			return Array.Find(Table<TFileEquipDataC>("SangoGemEquipItemC"), e => e.ID == iID);
		}

		// The fight team's leader and its weapon: soldier ID << 16 | weapon ID
		static uint LeaderKey(TBaseType iPlayer)
		{
			TSaveItem aLeader = Leader(iPlayer);
			return (uint)aLeader.ID << 16 | (aLeader.EquipAy[0] == 0 ? 0u : iPlayer.EItemAy[aLeader.EquipAy[0] - 1].ID);
		}

		// The lobby sees a new leader (2/4: D ManID, W soldier, W weapon) when the fight team's leader changes
		void LeaderChanged(TSession iSession, uint iOldKey)
		{
			uint aKey = LeaderKey(iSession.mAccount.mPlayer);
			if (!iSession.mInLobby || aKey == iOldKey)
				return;
			ByteArray aData = new ByteArray();
			aData.PushDWord(iSession.mAccount.mPlayer.ManID);
			aData.PushWord((ushort)(aKey >> 16));
			aData.PushWord((ushort)aKey);
			Broadcast(iSession, 2, 4, aData);
		}

		// TSellDataType / TDecomposeDataType as PushType writes them: B count, W n + n x W slot, W n + n x D serial
		static void ReadSlots(TNetMsg iMsg, out int oNum, out ushort[] oIdxAy, out uint[] oNoAy)
		{
			oNum = iMsg.GetMsgToByte();
			oIdxAy = new ushort[iMsg.GetMsgToWord()];
			for (int i = 0; i < oIdxAy.Length; i++)
				oIdxAy[i] = iMsg.GetMsgToWord();
			oNoAy = new uint[iMsg.GetMsgToWord()];
			for (int i = 0; i < oNoAy.Length; i++)
				oNoAy[i] = iMsg.GetMsgToDWord();
		}

		// 3/1: TSellDataType (B count, W 10 + 10 x W item index, W 10 + 10 x D serial) -> B 1 (money SEC x LV each)
		// or B 2, B 1 (data error)
		void RecSellSoldier(TSession iSession, TNetMsg iMsg)
		{
			int aNum;
			ushort[] aIdxAy;
			uint[] aNoAy;
			ReadSlots(iMsg, out aNum, out aIdxAy, out aNoAy);
			TSaveItem[] aItemAy = iSession.mAccount.mPlayer.ItemAy;
			for (int i = 0; i < aNum; i++)
				if (aIdxAy[i] >= aItemAy.Length || aItemAy[aIdxAy[i]].ID == 0 || aItemAy[aIdxAy[i]].NumStack != aNoAy[i])
				{
					iSession.Send(3, 1, Data(2, 1));
					return;
				}
			for (int i = 0; i < aNum; i++)
			{
				TSaveItem aItem = aItemAy[aIdxAy[i]];
				iSession.mAccount.mPlayer.Money += MonsterData(aItem.ID).SEC * aItem.Lv;
				RemoveItem(iSession.mAccount.mPlayer, aIdxAy[i]);
			}
			iSession.Send(3, 1, Data(1));
		}

		// As GManData.RemoveItem: the slot empties and its tools are free again
		static void RemoveItem(TBaseType iPlayer, int iIdx)
		{
			iPlayer.ItemAy[iIdx].ID = 0;
			foreach (ushort aEquip in iPlayer.ItemAy[iIdx].EquipAy)
				if (aEquip != 0)
					GMark.Is(ref iPlayer.EItemAy[aEquip - 1].Mark, 0, false);
		}

		// 3/2: B team (0-4; 5 PvP team, 6 defence team), B n, n x W item slot (1-based) -> B 1, or B 0, B 1
		void RecTeamBuild(TSession iSession, TNetMsg iMsg)
		{
			int aTeam = iMsg.GetMsgToByte();
			byte[] aSlotAy = new byte[aTeam == (int)ETeamUIBack.DBPVPTeamBuild ? 10 : 5];
			int aCount = iMsg.GetMsgToByte();
			TBaseType aPlayer = iSession.mAccount.mPlayer;
			bool aIsOK = aTeam <= (int)ETeamUIBack.DBPVPTeamBuild && aCount > 0 && aCount <= aSlotAy.Length;
			for (int i = 0; i < aCount; i++)
			{
				int aSlot = iMsg.GetMsgToWord();
				aIsOK &= aSlot > 0 && aSlot <= aPlayer.ItemAy.Length && aPlayer.ItemAy[aSlot - 1].ID != 0;
				if (i < aSlotAy.Length)
					aSlotAy[i] = (byte)aSlot;
			}
			if (!aIsOK)
			{
				iSession.Send(3, 2, Data(0, 1));
				return;
			}
			uint aOldLeader = LeaderKey(aPlayer);
			if (aTeam == (int)ETeamUIBack.PVPTeamBuild)
				iSession.mAccount.mPlayer.PvPTeam = aSlotAy;
			else if (aTeam == (int)ETeamUIBack.DBPVPTeamBuild)
				iSession.mAccount.mPlayer.DBattleTeam = aSlotAy;
			else
				iSession.mAccount.mPlayer.TeamDataAy[aTeam].DataAy = aSlotAy;
			iSession.Send(3, 2, Data(1));
			LeaderChanged(iSession, aOldLeader);
		}

		// 3/4: B team to fight with -> B 1, or B 0, B 1
		void RecChangeTeam(TSession iSession, TNetMsg iMsg)
		{
			byte aTeam = iMsg.GetMsgToByte();
			if (aTeam >= iSession.mAccount.mPlayer.TeamDataAy.Length)
			{
				iSession.Send(3, 4, Data(0, 1));
				return;
			}
			uint aOldLeader = LeaderKey(iSession.mAccount.mPlayer);
			iSession.mAccount.mPlayer.FightTeamIDX = aTeam;
			iSession.Send(3, 4, Data(1));
			LeaderChanged(iSession, aOldLeader);
		}

		// 3/8: W item index, B 1 equip (W tool index) / 2 take off (W tool kind) -> B 1, or B 0, B 1
		void RecItemEquip(TSession iSession, TNetMsg iMsg)
		{
			int aItemIdx = iMsg.GetMsgToWord();
			byte aKind = iMsg.GetMsgToByte();
			int aValue = iMsg.GetMsgToWord();
			TBaseType aPlayer = iSession.mAccount.mPlayer;
			int aSlot = aKind == 2 ? aValue : aValue < aPlayer.EItemAy.Length && aPlayer.EItemAy[aValue].ID != 0 ? EquipData(aPlayer.EItemAy[aValue].ID).Kind - 1 : -1;
			if (aItemIdx >= aPlayer.ItemAy.Length || aPlayer.ItemAy[aItemIdx].ID == 0 || aSlot < 0 || aSlot > 2 || (aKind == 1 && GMark.Is(aPlayer.EItemAy[aValue].Mark, 0)))
			{
				iSession.Send(3, 8, Data(0, 1));
				return;
			}
			uint aOldLeader = LeaderKey(aPlayer);
			ushort[] aEquipAy = aPlayer.ItemAy[aItemIdx].EquipAy;
			if (aEquipAy[aSlot] != 0)
				GMark.Is(ref aPlayer.EItemAy[aEquipAy[aSlot] - 1].Mark, 0, false);
			aEquipAy[aSlot] = 0;
			if (aKind == 1)
			{
				GMark.Is(ref aPlayer.EItemAy[aValue].Mark, 0, true);
				aEquipAy[aSlot] = (ushort)(aValue + 1);
			}
			iSession.Send(3, 8, Data(1));
			LeaderChanged(iSession, aOldLeader);
		}
	}
}
