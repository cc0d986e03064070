// The game server's stand-in: the store paid in game currency (main 6); real-money purchases are never granted.
using System;
using System.Linq;

namespace GameServer
{
	public partial class TServer
	{
		// 6/1: B buy kind -> B eSRe_Sus, B kind, D diamonds left; or B eSRe_Lack, B kind (not enough, or over the limit)
		void RecStoreBuy(TSession iSession, TNetMsg iMsg)
		{
			byte aKind = iMsg.GetMsgToByte();
			TAccount aAccount = iSession.mAccount;
			TKeepData aKeep = aAccount.mPlayer.KeepData;
			int aPrice = -1;
			switch ((eBuyType)aKind)
			{
				case eBuyType.btEnerge:
					byte aVIP = aKeep.VIP;
					if (aAccount.mPlayer.BEC < (aVIP == 0 ? 1 : aVIP < 4 ? 4 : aVIP < 6 ? 10 : aVIP < 8 ? 20 : 40))
						aPrice = aAccount.mPlayer.BEC < 4 ? 40 : aAccount.mPlayer.BEC < 10 ? 80 : aAccount.mPlayer.BEC < 20 ? 120 : aAccount.mPlayer.BEC < 30 ? 160 : 200;
					break;
				case eBuyType.btSItemBox:
					if (aKeep.BuyBoxNum < CSystem.sItemBuyLimit)
						aPrice = (aKeep.BuyBoxNum / 5 / 4 + 1) * 30;
					break;
				case eBuyType.btEItemBox:
					if (aKeep.BuyEBoxNum < CSystem.sEItemBuyLimit)
						aPrice = (aKeep.BuyEBoxNum / 5 / 6 + 1) * 20;
					break;
				case eBuyType.btPVPChanllege:
					aPrice = 30;
					break;
				default:
					aPrice = BattleBuyPrice(aAccount, (eBuyType)aKind);
					break;
			}
			if (aPrice < 0 || aPrice > aKeep.Diamond)
			{
				iSession.Send(6, 1, Data((byte)eSRetMsg.eSRe_Lack, aKind));
				return;
			}
			aAccount.mPlayer.KeepData.Diamond -= (uint)aPrice;
			switch ((eBuyType)aKind)
			{
				case eBuyType.btEnerge:
					aAccount.mPlayer.BEC++;
					aAccount.mPlayer.Energy = aAccount.mPlayer.MaxEnergy;
					break;
				case eBuyType.btSItemBox:
					aAccount.mPlayer.KeepData.BuyBoxNum += 5;
					break;
				case eBuyType.btEItemBox:
					aAccount.mPlayer.KeepData.BuyEBoxNum += 5;
					break;
				case eBuyType.btPVPChanllege:
					aAccount.mPlayer.BPVPCHNum++;
					PvP(aAccount).mCDEnd = Clock();
					break;
				default:
					BattleBuy(aAccount, (eBuyType)aKind);
					break;
			}
			ByteArray aData = Data((byte)eSRetMsg.eSRe_Sus, aKind);
			aData.PushDWord(aAccount.mPlayer.KeepData.Diamond);
			iSession.Send(6, 1, aData);
		}

		Random mRandom = new Random();

		// 6/2: B draw (1 rare: an edict, else 150 jewels; 2 friend 100 points; 3 silver 1,000; 4 and 7 rare x10 for
		// 1,500 jewels, VIP 3, one more free; 5 friend x10; 6 silver x10) -> B eSRe_Sus, B reply kind (1 edict,
		// 4 jewels, 5 rare x11, 2 / 6 friend, 3 / 7 silver), W price, n x (W soldier, W weapon, B bonus marks,
		// B card mark); or B eSRe_Lack, B reason (1 jewels, 2 friend points, 3 silver, 4 soldier box, 5 tool box,
		// 6 VIP). A soldier comes with a weapon; silver draws give weapons only; the soldiers of a rare draw are announced.
		// Only the book's soldiers (MCN) are drawn: the other rows are stages' formations (9001, 9002) and portraits.
		void RecCapsuleToy(TSession iSession, TNetMsg iMsg)
		{
			byte aDraw = iMsg.GetMsgToByte();
			ref TBaseType aPlayer = ref iSession.mAccount.mPlayer;
			bool aEdict = aDraw == 1 && aPlayer.Edicts > 0;
			bool aTen = aDraw >= 4;
			byte aKind = aEdict ? (byte)1 : aDraw == 1 ? (byte)4 : aDraw == 4 || aDraw == 7 ? (byte)5 : aDraw == 5 ? (byte)6 : aDraw == 6 ? (byte)7 : aDraw;
			int aCount = aKind == 5 ? 11 : aTen ? 10 : 1;
			bool aSoldier = aKind != 3 && aKind != 7;
			uint aPrice = aEdict ? 1u : aKind == 4 ? 150u : aKind == 5 ? 1500u : aKind == 2 ? 100u : aKind == 6 ? 1000u : aKind == 3 ? 1000u : 10000u;
			uint aHave = aEdict ? aPlayer.Edicts : aKind == 4 || aKind == 5 ? aPlayer.KeepData.Diamond : aKind == 2 || aKind == 6 ? aPlayer.FShip : (uint)Math.Max(aPlayer.SMoney, 0);
			int aLack = aDraw == 0 || aDraw > 7 ? 1 : aKind == 5 && aPlayer.KeepData.VIP < 3 ? 6 : aHave < aPrice ? (aKind == 4 || aKind == 5 ? 1 : aKind == 2 || aKind == 6 ? 2 : 3)
				: aSoldier && FreeSoldierSlots(aPlayer) < aCount ? 4
				: FreeToolSlots(aPlayer) < aCount ? 5 : 0;
			if (aLack != 0)
			{
				iSession.Send(6, 2, Data((byte)eSRetMsg.eSRe_Lack, (byte)aLack));
				return;
			}
			if (aEdict)
				aPlayer.Edicts--;
			else if (aKind == 4 || aKind == 5)
			{
				aPlayer.KeepData.Diamond -= aPrice;
				aPlayer.GBrand += (byte)aCount;
				aPlayer.Edicts += (ushort)(aPlayer.GBrand / 10);
				aPlayer.GBrand %= 10;
				if (aKind == 5)
					aPlayer.UGEAy[1] = (byte)Math.Min(aPlayer.UGEAy[1] + 2, 255);
			}
			else if (aKind == 2 || aKind == 6)
				aPlayer.FShip -= aPrice;
			else
				aPlayer.SMoney -= (int)aPrice;
			ByteArray aData = Data((byte)eSRetMsg.eSRe_Sus, aKind);
			aData.PushWord((ushort)aPrice);
			TFileMonsterDataC[] aMonsterAy = Table<TFileMonsterDataC>("SangoGemMonsterC").Where(m => m.MCN > 0 && (aKind == 2 || aKind == 6 ? m.STAR <= 2 : m.STAR >= 3)).ToArray();
			TFileEquipDataC[] aEquipAy = Table<TFileEquipDataC>("SangoGemEquipItemC");
			for (int i = 0; i < aCount; i++)
			{
				ushort aID = aSoldier ? (ushort)aMonsterAy[mRandom.Next(aMonsterAy.Length)].ID : (ushort)0;
				ushort aWeapon = (ushort)aEquipAy[mRandom.Next(aEquipAy.Length)].ID;
				if (aSoldier)
					AddSoldier(aPlayer, aID, 1);
				AddTool(aPlayer, aWeapon);
				aData.PushWord(aID);
				aData.PushWord(aWeapon);
				aData.PushByte(0);
				aData.PushByte(0);
				if (aKind == 1 || aKind == 4 || aKind == 5)
					Announce(aPlayer, aID);
			}
			iSession.Send(6, 2, aData);
		}

		// 7/1 to every player: B System, I 220001 ("%Name% recruited %Item%!"), B 1, S name, B nMonster, W soldier, B card
		// mark, D ManID: a soldier from a rare draw, which the chat links to its detail
		void Announce(TBaseType iPlayer, ushort iSoldierID)
		{
			ByteArray aData = Data((byte)eChatChannel.System);
			aData.PushInt(220001);
			aData.PushByte(1);
			aData.PushStringByWordLen(iPlayer.Name);
			aData.PushByte((byte)ePickItemType.nMonster);
			aData.PushWord(iSoldierID);
			aData.PushByte(0);
			aData.PushDWord(iPlayer.ManID);
			foreach (TSession aSession in mSessionAy)
				if (aSession.mAccount != null && aSession.mAccount.mHavePlayer)
					aSession.Send(7, 1, aData);
		}

		// the free places in the soldier box and in the tool box
		static int FreeSoldierSlots(TBaseType iPlayer)
		{
			return iPlayer.MaxBoxNum + iPlayer.KeepData.BuyBoxNum - iPlayer.ItemAy.Count(i => i.ID != 0);
		}

		static int FreeToolSlots(TBaseType iPlayer)
		{
			return iPlayer.MaxEBoxNum + iPlayer.KeepData.BuyEBoxNum - iPlayer.EItemAy.Count(e => e.ID != 0);
		}
	
		// 6/8: S card number, S password, W card kind -> B eFail_NoSuchKind, B 1 (wrong number or password): a prepaid
		// card is real money, which is never granted
		void RecBuyPoint(TSession iSession, TNetMsg iMsg)
		{
			iSession.Send(6, 8, Data((byte)eRecBuyPointResult.eFail_NoSuchKind, 1));
		}

		// 8/1: B bonus (SangoGemBonusPrizeC ID), W mark -> B 1 (the reward given, the mark set), 5 (already taken) or
		// 6 (condition not reached: 1 login days, 2 days in a row, 3 level, 4 jewels, 6 VIP, 7 friends, 10 reputation)
		void RecGetBonus(TSession iSession, TNetMsg iMsg)
		{
			byte aID = iMsg.GetMsgToByte();
			ushort aMark = iMsg.GetMsgToWord();
			ref TBaseType aPlayer = ref iSession.mAccount.mPlayer;
			TFileBonusPrizeDataC aRow = Array.Find(Table<TFileBonusPrizeDataC>("SangoGemBonusPrizeC"), b => b.ID == aID);
			TFileBonusData aItem = aRow.ItemAy == null ? default(TFileBonusData) : Array.Find(aRow.ItemAy, b => b.MarkID == aMark && aMark > 0);
			int aValue = aRow.RKind == 1 ? aPlayer.ADay : aRow.RKind == 2 ? aPlayer.CDay : aRow.RKind == 3 ? aPlayer.LV : aRow.RKind == 4 ? (int)aPlayer.KeepData.AddDia
				: aRow.RKind == 6 ? aPlayer.KeepData.VIP : aRow.RKind == 7 ? aPlayer.NowFNum : aRow.RKind == 10 ? (int)aPlayer.Reputation : -1;
			byte aResult = aItem.MarkID == 0 || aValue < aItem.RValue ? (byte)6 : GMark.Is(aPlayer.BPMAy, aMark - 1) ? (byte)5 : (byte)1;
			if (aResult == 1)
			{
				GMark.Is(ref aPlayer.BPMAy, aMark - 1, true);
				byte[] aGiftKindAy = { 0, 13, 1, 2, 3, 4, 5, 6 };     // the bonus reward kinds 1-7 as gift kinds
				if (aItem.IKind < aGiftKindAy.Length)
					Give(iSession.mAccount, aGiftKindAy[aItem.IKind], aItem.IValue);
				else if (aItem.IKind == 8)
					aPlayer.Reputation += (uint)aItem.IValue;
				else if (aItem.IKind == 9)
					aPlayer.MaxEnergy = (byte)Math.Min(aPlayer.MaxEnergy + aItem.IValue, CSystem.sEnergyLimit);
				else if (aItem.IKind == 10)
					aPlayer.FShip += (uint)aItem.IValue;
				else if (aItem.IKind == 11)
					aPlayer.LeadPower += (ushort)aItem.IValue;
				else if (aItem.IKind == 12)
					aPlayer.MaxFNum += (byte)aItem.IValue;
				else if (aItem.IKind <= 15)
					Give(iSession.mAccount, (byte)(aItem.IKind + 1), aItem.IValue);
			}
			iSession.Send(8, 1, Data(aResult));
		}

		// 8/2: B gift index -> 8/3: B 1 (given and gone from the list), 2 (no such gift), 10 (soldier box full), 6 (tool box full)
		void RecGetGift(TSession iSession, TNetMsg iMsg)
		{
			int aIdx = iMsg.GetMsgToByte();
			TAccount aAccount = iSession.mAccount;
			ref TBaseType aPlayer = ref aAccount.mPlayer;
			byte aResult = aIdx >= aAccount.mGiftAy.Count ? (byte)2
				: aAccount.mGiftAy[aIdx].Kind == 5 && FreeSoldierSlots(aPlayer) < 1 ? (byte)10
				: aAccount.mGiftAy[aIdx].Kind == 6 && FreeToolSlots(aPlayer) < 1 ? (byte)6 : (byte)1;
			if (aResult == 1)
			{
				Give(aAccount, aAccount.mGiftAy[aIdx].Kind, aAccount.mGiftAy[aIdx].Value1);
				aAccount.mGiftAy.RemoveAt(aIdx);
			}
			iSession.Send(8, 3, Data(aResult));
		}

		// A gift of the kind the award screen gives (MAwardUI.GetGiftResult): 1 money, 2 silver, 3 merit (ten make an
		// edict), 4 edicts, 5 soldier, 6 tool, 7-11 materials, 13 jewels, 14-16 energy items, 17 reputation
		void Give(TAccount iAccount, byte iKind, int iValue)
		{
			ref TBaseType aPlayer = ref iAccount.mPlayer;
			if (iKind == 1)
				aPlayer.Money += iValue;
			else if (iKind == 2)
				aPlayer.SMoney += iValue;
			else if (iKind == 3)
			{
				aPlayer.GBrand += (byte)iValue;
				aPlayer.Edicts += (ushort)(aPlayer.GBrand / 10);
				aPlayer.GBrand %= 10;
			}
			else if (iKind == 4)
				aPlayer.Edicts += (ushort)iValue;
			else if (iKind == 5)
				AddSoldier(aPlayer, (ushort)iValue, 1);
			else if (iKind == 6)
				AddTool(aPlayer, (ushort)iValue);
			else if (iKind >= 7 && iKind <= 11)
				aPlayer.MtarialAy[iKind - 7] = (byte)Math.Min(aPlayer.MtarialAy[iKind - 7] + iValue, 255);
			else if (iKind == 13)
				aPlayer.KeepData.Diamond += (uint)iValue;
			else if (iKind >= 14 && iKind <= 16)
				aPlayer.UGEAy[iKind - 14] = (byte)Math.Min(aPlayer.UGEAy[iKind - 14] + iValue, 255);
			else if (iKind == 17)
				aPlayer.Reputation += (uint)iValue;
		}
	}
}
