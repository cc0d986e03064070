// The game server's stand-in: soldier and tool growth (power-mix, evolve, tool mix and decompose), stamina refills.
// The rules are the game's own (Puzzle.CalcEatExperience, CalcEatCost, CalcExperience, CalcCurrentLv, the data tables),
// so what a screen predicts is what the server grants.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class TServer
	{
		uint mNextSerial = 1001;        // the serial of a new soldier (NumStack) or tool (No)

		// A new soldier in the first free slot, as a battle or a draw gives it, able to use its own weapon kind (EQK)
		// and seen and had in the soldier book; its slot index
		public int AddSoldier(TBaseType iPlayer, ushort iID, byte iLv)
		{
			int aIdx = Array.FindIndex(iPlayer.ItemAy, i => i.ID == 0);
			iPlayer.ItemAy[aIdx] = new TSaveItem(true) { ID = iID, Lv = iLv, NumStack = mNextSerial++ };
			GMark.Is(ref iPlayer.ItemAy[aIdx].EMK, MonsterData(iID).EQK - 1, true);
			Collect(mAccountAy.Find(a => a.mHavePlayer && a.mPlayer.ManID == iPlayer.ManID), iID);
			return aIdx;
		}

		// The soldier book's marks (by the soldier's book number, MCN)
		void Collect(TAccount iAccount, int iID)
		{
			GMark.Is(ref iAccount.mSeeCollectAy, MonsterData(iID).MCN - 1, true);
			GMark.Is(ref iAccount.mHaveCollectAy, MonsterData(iID).MCN - 1, true);
		}

		// A new tool in the first free slot; its slot index
		public int AddTool(TBaseType iPlayer, ushort iID)
		{
			int aIdx = Array.FindIndex(iPlayer.EItemAy, e => e.ID == 0);
			iPlayer.EItemAy[aIdx] = new TSaveEItem { ID = iID, No = mNextSerial++ };
			return aIdx;
		}

		// W slot, D serial, B n, n x (W slot, D serial): the main soldier's slot, then the materials' (-1: no such soldier)
		static List<int> ReadMix(TBaseType iPlayer, TNetMsg iMsg)
		{
			List<int> aIdxAy = new List<int> { SoldierAt(iPlayer, iMsg.GetMsgToWord(), iMsg.GetMsgToDWord()) };
			for (int i = iMsg.GetMsgToByte(); i > 0; i--)
				aIdxAy.Add(SoldierAt(iPlayer, iMsg.GetMsgToWord(), iMsg.GetMsgToDWord()));
			return aIdxAy;
		}

		static int SoldierAt(TBaseType iPlayer, int iIdx, uint iSerial)
		{
			return iIdx < iPlayer.ItemAy.Length && iPlayer.ItemAy[iIdx].ID != 0 && iPlayer.ItemAy[iIdx].NumStack == iSerial ? iIdx : -1;
		}

		// Is the soldier in a team (PvE, PvP or defence)
		static bool InTeam(TBaseType iPlayer, int iIdx)
		{
			return iPlayer.TeamDataAy.Any(t => t.DataAy.Contains((byte)(iIdx + 1))) || iPlayer.PvPTeam.Contains((byte)(iIdx + 1)) || iPlayer.DBattleTeam.Contains((byte)(iIdx + 1));
		}

		// The highest level the soldier reaches now: NLLV and LLVR more for each awakened weapon kind (EMK), up to MLLV
		static int MaxLv(TFileMonsterDataC iData, byte iEMK)
		{
			int aCount = 0;
			for (int i = 0; i < 8; i++)
				if (GMark.Is(iEMK, i))
					aCount++;
			return Math.Min(iData.NLLV + aCount * iData.LLVR, iData.MLLV);
		}

		// 3/6 (mix) and 3/7 (evolve): the main soldier and its materials -> B 1, the main soldier after (JSON);
		// or B 255, B reason (1 no materials, 2 not enough money, 3 max level, 6 material in a team, 7 material not found,
		// 8 soldier not found, 9 too many materials, 10 cannot evolve, 12 wrong evolution materials)
		void RecPowerMix(TSession iSession, TNetMsg iMsg, bool iIsEvolve)
		{
			TBaseType aPlayer = iSession.mAccount.mPlayer;
			List<int> aSubAy = ReadMix(aPlayer, iMsg);
			int aMainIdx = aSubAy[0];
			aSubAy.RemoveAt(0);
			TSaveItem aMain = aMainIdx < 0 ? new TSaveItem(true) : aPlayer.ItemAy[aMainIdx];
			TFileMonsterDataC aData = MonsterData(aMain.ID);
			int aCost = 0;
			int aError = aMainIdx < 0 ? 8 : aSubAy.Count == 0 ? 1 : aSubAy.Count > 5 ? 9 : aSubAy.Contains(-1) || aSubAy.Contains(aMainIdx) ? 7
				: aSubAy.Any(i => InTeam(aPlayer, i)) ? 6 : 0;
			if (aError == 0 && iIsEvolve)
			{
				TFileMonsterDataC aNew = MonsterData(aData.PID);
				aCost = aData.STAR * 100 * aData.MLLV;
				if (aData.PID == 0)
					aError = 10;
				else if (!aNew.UIDAy.Where(i => i > 0).OrderBy(i => i).SequenceEqual(aSubAy.Select(i => (int)aPlayer.ItemAy[i].ID).OrderBy(i => i)))
					aError = 12;
				else
				{
					// 超過進化前(NLLV)所需的經驗值帶到進化後
					int aExtra = (int)aMain.Experience - Puzzle.CalcExperience((int)aData.EXP, aData.NLLV);
					aMain.ID = (ushort)aData.PID;
					aMain.Lv = (byte)(aExtra >= 0 ? Puzzle.CalcCurrentLv(aExtra, (int)aNew.EXP) : 1);
					aMain.Experience = (uint)Math.Max(aExtra, 0);
					aMain.EMK = 0;
					aMain.FWP = 0;
				}
			}
			else if (aError == 0)
			{
				int aMaxLv = MaxLv(aData, aMain.EMK);
				int aExp = 0;
				foreach (int aIdx in aSubAy)
				{
					TSaveItem aSub = aPlayer.ItemAy[aIdx];
					TFileMonsterDataC aSubData = MonsterData(aSub.ID);
					aExp += Puzzle.CalcEatExperience(aSub.Lv, aSubData.BEE, aData.EME == aSubData.EME);
					aCost += Puzzle.CalcEatCost(aMain.Lv, aData.STAR, aSub.HPLv + aSub.RHPLv + aSub.ATKLv);
					if (aSubData.SEM == aData.SEM)
						aMain.EMK |= aSub.EMK;
				}
				if (aMain.Lv >= aMaxLv)
					aError = 3;
				aMain.Experience = (uint)Math.Min(aMain.Experience + aExp, Puzzle.CalcExperience((int)aData.EXP, aMaxLv));
				aMain.Lv = (byte)Math.Max(aMain.Lv, Math.Min(Puzzle.CalcCurrentLv((int)aMain.Experience, (int)aData.EXP), aMaxLv));
			}
			if (aError == 0 && aCost > aPlayer.Money)
				aError = 2;
			if (aError != 0)
			{
				iSession.Send(3, iIsEvolve ? 7 : 6, Data(255, (byte)aError));
				return;
			}
			uint aOldLeader = LeaderKey(aPlayer);
			iSession.mAccount.mPlayer.Money -= aCost;
			aPlayer.ItemAy[aMainIdx] = aMain;
			Collect(iSession.mAccount, aMain.ID);
			foreach (int aIdx in aSubAy)
				RemoveItem(aPlayer, aIdx);
			ByteArray aReply = Data(1);
			aReply.PushJson(aMain, false);
			iSession.Send(3, iIsEvolve ? 7 : 6, aReply);
			LeaderChanged(iSession, aOldLeader);
		}

		// 3/9: B stamina item (0-2) -> B eSRe_Sus, B item (the item's ReplyCount added to the stamina);
		// or B eSRe_Lack, B eNone (none left)
		void RecAddSTA(TSession iSession, TNetMsg iMsg)
		{
			byte aKind = iMsg.GetMsgToByte();
			TBaseType aPlayer = iSession.mAccount.mPlayer;
			if (aKind >= 3 || aPlayer.UGEAy[aKind] == 0)
			{
				iSession.Send(3, 9, Data((byte)eSRetMsg.eSRe_Lack, (byte)eMSTA.eNone));
				return;
			}
			aPlayer.UGEAy[aKind]--;
			iSession.mAccount.mPlayer.Energy += (ushort)Array.Find(Table<TEnergyItemData>("SangoGemEnergyItem"), e => e.Index == aKind + 1).ReplyCount;
			iSession.Send(3, 9, Data((byte)eSRetMsg.eSRe_Sus, aKind));
		}

		TWeaponRefineStatusAdd RefineData(int iLv)
		{
			return Array.Find(Table<TWeaponRefineStatusAdd>("SangoGemWeaponRefineStatusAddC"), r => r.LV == iLv);
		}

		static int ToolAt(TBaseType iPlayer, int iIdx, uint iNo)
		{
			return iIdx < iPlayer.EItemAy.Length && iPlayer.EItemAy[iIdx].ID != 0 && iPlayer.EItemAy[iIdx].No == iNo ? iIdx : -1;
		}

		// 3/10: W tool slot, D serial, W target level -> B 1, the tool (JSON); or B 255, B reason (1 not found, 3 wrong
		// level, 8 over the star's cap or the player's level, 9 not above its level, 12 not enough money, 14 not enough crystals).
		// The money and crystals are the refine table's totals at the target level less those at the tool's level.
		void RecToolPowerMix(TSession iSession, TNetMsg iMsg)
		{
			TBaseType aPlayer = iSession.mAccount.mPlayer;
			int aIdx = ToolAt(aPlayer, iMsg.GetMsgToWord(), iMsg.GetMsgToDWord());
			int aTarget = iMsg.GetMsgToWord();
			TSaveEItem aTool = aIdx < 0 ? new TSaveEItem() : aPlayer.EItemAy[aIdx];
			TWeaponRefineStatusAdd aNow = RefineData(aTool.AddLv), aAfter = RefineData(aTarget);
			int aCost = aAfter.TotalCost - aNow.TotalCost;
			int aError = aIdx < 0 ? 1 : aAfter.TotalCrystalCost == null ? 3 : aTarget > Math.Min(aPlayer.LV, EquipData(aTool.ID).StarLv * 20 - 1) ? 8
				: aTarget <= aTool.AddLv ? 9 : aCost > aPlayer.Money ? 12 : 0;
			for (int i = 0; i < 5 && aError == 0; i++)
				if (aAfter.TotalCrystalCost[i] - aNow.TotalCrystalCost[i] > aPlayer.MtarialAy[i])
					aError = 14;
			if (aError != 0)
			{
				iSession.Send(3, 10, Data(255, (byte)aError));
				return;
			}
			for (int i = 0; i < 5; i++)
				aPlayer.MtarialAy[i] -= (byte)(aAfter.TotalCrystalCost[i] - aNow.TotalCrystalCost[i]);
			iSession.mAccount.mPlayer.Money -= aCost;
			aPlayer.EItemAy[aIdx].AddLv = (byte)aTarget;
			ByteArray aReply = Data(1);
			aReply.PushJson(aPlayer.EItemAy[aIdx], false);
			iSession.Send(3, 10, aReply);
		}

		// A tool broken down: it leaves the box; its crystals (the refine table's DecomposeBonus at its level and the
		// tool star's share, TWeaponRefineData.C_WeaponDecomposeGet(_Flash)) go to the player's, up to 255 each
		void Decompose(TBaseType iPlayer, int iIdx)
		{
			TSaveEItem aTool = iPlayer.EItemAy[iIdx];
			int[,] aGetAy = GMark.Is(aTool.Mark, 1) ? TWeaponRefineData.C_WeaponDecomposeGet_Flash : TWeaponRefineData.C_WeaponDecomposeGet;
			for (int i = 0; i < 5; i++)
				iPlayer.MtarialAy[i] = (byte)Math.Min(255, iPlayer.MtarialAy[i] + RefineData(aTool.AddLv).DecomposeBonus[i] + aGetAy[EquipData(aTool.ID).StarLv - 1, i]);
			iPlayer.EItemAy[iIdx].ID = 0;
		}

		// 3/11: W tool slot, D serial -> B 1; or B 255, B reason (1 not found, 6 equipped)
		void RecToolDecompose(TSession iSession, TNetMsg iMsg)
		{
			TBaseType aPlayer = iSession.mAccount.mPlayer;
			int aIdx = ToolAt(aPlayer, iMsg.GetMsgToWord(), iMsg.GetMsgToDWord());
			int aError = aIdx < 0 ? 1 : GMark.Is(aPlayer.EItemAy[aIdx].Mark, 0) ? 6 : 0;
			if (aError == 0)
				Decompose(aPlayer, aIdx);
			iSession.Send(3, 11, aError == 0 ? Data(1) : Data(255, (byte)aError));
		}

		// 3/12: TDecomposeDataType (B count, W 10 + 10 x W tool slot, W 10 + 10 x D serial) -> B 1; or B 255, B reason
		void RecToolMassDecompose(TSession iSession, TNetMsg iMsg)
		{
			TBaseType aPlayer = iSession.mAccount.mPlayer;
			int aNum;
			ushort[] aIdxAy;
			uint[] aNoAy;
			ReadSlots(iMsg, out aNum, out aIdxAy, out aNoAy);
			int aError = 0;
			for (int i = 0; i < aNum && aError == 0; i++)
				aError = ToolAt(aPlayer, aIdxAy[i], aNoAy[i]) < 0 ? 1 : GMark.Is(aPlayer.EItemAy[aIdxAy[i]].Mark, 0) ? 6 : 0;
			for (int i = 0; i < aNum && aError == 0; i++)
				Decompose(aPlayer, aIdxAy[i]);
			iSession.Send(3, 12, aError == 0 ? Data(1) : Data(255, (byte)aError));
		}
	}
}
