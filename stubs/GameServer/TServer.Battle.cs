// The game server's stand-in: battles and what they give (main 5: PvE, limited-time and hero stages and their sweep,
// castle floors, arena fights), the arena and its midnight awards (13/1, 11/59, 8/6), the castle's revives and prize
// boxes, the login and activity gifts (6/4-6/6, 8/7), the store buys of these screens and the tutorial's end. Stages,
// monsters and rewards come from the shipped tables the client reads (SangoGemNormalWarC, SangoGemMBonusTimeC,
// SangoGemYYWarC, SangoGemMMosC, SangoGemDMMonsterC, SangoGemPushMapWarC, SangoGemPStatusAddC, SangoGemPVPRankAward),
// so what the battle shows is what the server grants.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class TServer
	{
		// A PvE battle the player is in: the stages sent to the client, and what winning it gives
		public class TWarRun
		{
			public int mWarID;
			public TMissonResultType mData;
			public int mFriendIdx;      // the helper's index in the friend list + 1; 0 a stranger or an NPC
			public int mReviveNum;      // castle soldiers revived in this battle
		}
		public Dictionary<TAccount, TWarRun> mWarRunAy = new Dictionary<TAccount, TWarRun>();

		TFileWarDataC WarData(int iID)
		{
			return Array.Find(Table<TFileWarDataC>("SangoGemNormalWarC"), w => w.ID == iID);
		}

		TFileMMonDataC MMonData(int iID)
		{
			return Array.Find(Table<TFileMMonDataC>("SangoGemMMosC"), m => m.ID == iID);
		}

		// The energy a stage takes: a normal stage half on weekends (as the client counts it)
		static int WarEnergy(TFileWarDataC iWar)
		{
			DayOfWeek aDay = Clock().DayOfWeek;
			return iWar.ID < 20000 && (aDay == DayOfWeek.Saturday || aDay == DayOfWeek.Sunday) ? iWar.ENG / 2 : iWar.ENG;
		}

		// A limited-time stage's row (SangoGemMBonusTimeC; MID 0 for other stages)
		TFileMissonBonusTimeC BonusTime(int iWarID)
		{
			return Array.Find(Table<TFileMissonBonusTimeC>("SangoGemMBonusTimeC"), b => b.MID == iWarID);
		}

		// The plays of a limited-time stage (its BPSAy slot counts the stage played last in its world)
		static int Plays(TBaseType iPlayer, TFileMissonBonusTimeC iBonus)
		{
			TBonusPlaySaveData aSlot = iPlayer.BPSAy[iBonus.UseIDX - 1];
			return aSlot.WID == iBonus.MID ? aSlot.Count : 0;
		}

		Dictionary<TAccount, DateTime> mSweepCDAy = new Dictionary<TAccount, DateTime>();  // the VIP sweep's cooldown
		const int cSweepCDMin = 10;

		// 5/1: I stage, B helper (friend list index + 1; 0 a stranger or an NPC), B sweep -> B 1, J TMissonResultType (stage i
		// fights the monster WAAy[i], the last one the boss group with the stage's id (SangoGemDMMonsterC, stage MK bit 0);
		// per monster MK bit 0 a treasure, bit 1 the soldier joins); or B 2, B reason
		// (0 not open, 1 no such stage, 2 energy, 3 soldier box full, 5 no such friend). A limited-time stage is open in its
		// time and for MUseNum plays; its VIP sweep (VipLv, once played, out of cooldown) first sends B 3, B 1, B cooldown
		// minutes, and the battle is not fought.
		void RecIntoNormalWar(TSession iSession, TNetMsg iMsg)
		{
			int aWarID = iMsg.GetMsgToInt();
			int aFriendIdx = iMsg.GetMsgToByte();
			bool aSweep = iMsg.GetMsgToByte() == 1;
			TAccount aAccount = iSession.mAccount;
			TBaseType aPlayer = aAccount.mPlayer;
			TFileWarDataC aWar = WarData(aWarID);
			TFileMissonBonusTimeC aBonus = BonusTime(aWarID);
			DateTime aSweepCD;
			mSweepCDAy.TryGetValue(aAccount, out aSweepCD);
			int aReason = aWar.ID == 0 ? 1
				: aWarID > aPlayer.NFID && aWarID < 9000 ? 0
				: aBonus.MID != 0 && (Clock() < aBonus.StartT.DotNETDateTime || Clock() > aBonus.EndT.DotNETDateTime || Plays(aPlayer, aBonus) >= aBonus.MUseNum) ? 0
				: aSweep && (aBonus.MID == 0 || aBonus.VipLv >= 99 || aPlayer.KeepData.VIP < aBonus.VipLv || Plays(aPlayer, aBonus) == 0 || aSweepCD > Clock()) ? 0
				: WarEnergy(aWar) > aPlayer.Energy ? 2
				: FreeSoldierSlots(aPlayer) <= 0 ? 3
				: aFriendIdx > aPlayer.FriendAy.Length ? 5 : -1;
			if (aReason >= 0)
			{
				iSession.Send(5, 1, Data(2, (byte)aReason));
				return;
			}
			TMissonResultType aData = StageGroups(aWarID, aWar.WAN, aWar.WAAy);
			for (int i = 0; i < aWar.WAN; i++)
				aData.DataAy[i].DataAy[0].MK = (byte)((i == aWar.WAN - 1 ? 0 : mRandom.Next(3) == 0 ? 1 : 0) | (mRandom.Next(4) == 0 ? 2 : 0));
			mWarRunAy[aAccount] = new TWarRun { mWarID = aWarID, mData = aData, mFriendIdx = aFriendIdx };
			if (aSweep)
			{
				mSweepCDAy[aAccount] = Clock().AddMinutes(cSweepCDMin);
				iSession.Send(5, 1, Data(3, 1, cSweepCDMin));
			}
			ByteArray aReply = Data(1);
			aReply.PushJson(aData, false);
			iSession.Send(5, 1, aReply);
		}

		// 5/2: I stage -> B 1, B 1 (3 a hero stage), J TMissonResultSave (the stage's money and experience, the soldiers
		// that joined); the energy (and a hero stage's helper gold or jewels) is taken, a limited-time stage's play counted,
		// a first clear opens the next stage, the player may level up. B 0 when no battle is on.
		void RecGetWarBonus(TSession iSession, TNetMsg iMsg)
		{
			int aWarID = iMsg.GetMsgToInt();
			TAccount aAccount = iSession.mAccount;
			TWarRun aRun;
			if (!mWarRunAy.TryGetValue(aAccount, out aRun) || aRun.mWarID != aWarID)
			{
				iSession.Send(5, 2, Data(0));
				return;
			}
			mWarRunAy.Remove(aAccount);
			if (aRun.mData.ID >= 40000)
			{
				SiegeBonus(iSession, aRun);
				return;
			}
			ref TBaseType aPlayer = ref aAccount.mPlayer;
			TFileWarDataC aWar = WarData(aWarID);
			TMissonResultSave aBonus = new TMissonResultSave { WID = aWarID, ITAy = new TMissonResultItem[10] };
			int aCoin = aRun.mData.Bonus == 1 ? 2 : 1;
			int aItemNum = 0;
			foreach (TMRMonsterType2 aStage in aRun.mData.DataAy)
				foreach (TMRMonsterType aMon in aStage.DataAy)
				{
					if (aMon.ID == 0)
						continue;
					TFileMMonDataC aData = MMonData(aMon.ID);
					if (GMark.Is(aStage.MK, 0))
					{
						TFileDMonsterDataC aBoss = Array.Find(Table<TFileDMMonsterDataC>("SangoGemDMMonsterC"), d => d.ID == aMon.ID).MDataAy[0];
						aData = new TFileMMonDataC { MID = aBoss.MID, EXP = aBoss.EXP, MN = aBoss.MN, BMN = aBoss.BMN };
					}
					aBonus.EXP += aData.EXP;
					aBonus.MN += (aData.MN + (GMark.Is(aMon.MK, 0) ? aData.BMN : 0)) * aCoin;
					if (GMark.Is(aMon.MK, 1) && aItemNum < aBonus.ITAy.Length)
					{
						int aIdx = AddSoldier(aPlayer, aData.MID, 1);
						aBonus.ITAy[aItemNum++] = new TMissonResultItem { ID = aData.MID, LV = 1, No = aPlayer.ItemAy[aIdx].NumStack };
					}
				}
			bool aYY = aWarID >= 30000;
			TFileYYWarDataC aYYWar = Array.Find(Table<TFileYYWarDataC>("SangoGemYYWarC"), w => w.MID == aWarID);
			aPlayer.Money += aBonus.MN - (aYY && aRun.mFriendIdx < 4 ? aYYWar.NMN : 0);
			if (aYY && aRun.mFriendIdx == 4)
			{
				aPlayer.KeepData.Diamond -= (uint)EliteHelperPrice(aPlayer);
				aPlayer.YHSPNum++;
			}
			if (!aYY)
				aPlayer.FShip += (uint)HelperPoints(ref aPlayer, aRun.mFriendIdx);
			aPlayer.Energy = (ushort)Math.Max(aPlayer.Energy - (aYY ? aYYWar.ENG : WarEnergy(aWar)), 0);
			if (aWarID == aPlayer.NFID && aWar.NID != 0)
				aPlayer.NFID = (ushort)aWar.NID;
			TFileMissonBonusTimeC aBonusTime = BonusTime(aWarID);
			if (aBonusTime.MID != 0)
				aPlayer.BPSAy[aBonusTime.UseIDX - 1] = new TBonusPlaySaveData { WID = aWarID, Count = (byte)(Plays(aPlayer, aBonusTime) + 1) };
			AddExp(ref aPlayer, aBonus.EXP);
			ByteArray aReply = Data(1, (byte)(aYY ? 3 : 1));
			aReply.PushJson(aBonus, false);
			iSession.Send(5, 2, aReply);
		}

		// Friend points for the helper (as the clear-reward screen counts them): 5 for a stranger or an NPC; for a friend
		// 10, 15 or 20 when last helped 1, 11 or 21 hours ago
		static int HelperPoints(ref TBaseType iPlayer, int iFriendIdx)
		{
			if (iFriendIdx == 0)
				return 5;
			ref TBaseFriendDataType aFriend = ref iPlayer.FriendAy[iFriendIdx - 1];
			double aHours = (Clock() - aFriend.LastUT.DotNETDateTime).TotalHours;
			if (aHours < 1)
				return 0;
			aFriend.LastUT = Now();
			return aHours < 11 ? 10 : aHours < 21 ? 15 : 20;
		}

		// The player's experience; a level takes its SangoGemPStatusAddC row's EXP (as GManData.SetExp counts it), and each
		// level reached adds its row (energy, boxes, leadership, friends)
		void AddExp(ref TBaseType iPlayer, int iExp)
		{
			iPlayer.EXP += (uint)iExp;
			TFilePlayerStatusAddC[] aTable = Table<TFilePlayerStatusAddC>("SangoGemPStatusAddC");
			for (int aLv = iPlayer.LV; Array.Exists(aTable, r => r.LV == aLv + 1) && iPlayer.EXP >= Array.Find(aTable, r => r.LV == aLv).EXP; aLv = iPlayer.LV)
			{
				iPlayer.EXP -= Array.Find(aTable, r => r.LV == aLv).EXP;
				iPlayer.LV++;
				TFilePlayerStatusAddC aNew = Array.Find(aTable, r => r.LV == aLv + 1);
				iPlayer.MaxEnergy += (byte)aNew.POG;
				iPlayer.Energy += aNew.POG;
				iPlayer.MaxBoxNum += (byte)aNew.SLG;
				iPlayer.MaxEBoxNum += aNew.EQG;
				iPlayer.LeadPower += aNew.LPG;
				iPlayer.MaxFNum += (byte)aNew.FRG;
			}
		}

		// The arena: the players in rank order (rank 1 first), and each one's challenges, cooldown and fights
		public class TPvPRecord
		{
			public int mChallengeNum;
			public DateTime mCDEnd;
			public List<TPvPFight> mFightAy = new List<TPvPFight>();
			public int mAwardRank;      // the rank of the last settlement that has an award (SangoGemPVPRankAward), 0 none
			public DateTime mAwardEnd;  // until when the award may be taken
		}
		public class TPvPFight
		{
			public string mRival;
			public ePVPResult mResult;
			public TDateTime mTime;
			public bool mLeftWin;
			public int[] mSeed;
			public TPushFightHum[] mLeft, mRight;
		}
		public List<TAccount> mPvPRankAy = new List<TAccount>();
		public Dictionary<TAccount, TPvPRecord> mPvPAy = new Dictionary<TAccount, TPvPRecord>();
		Dictionary<TSession, int> mPvPSentAy = new Dictionary<TSession, int>();   // fights already shown to the session

		DateTime mPvPSettled;   // the arena's last settlement (each midnight; the first is the day the arena is first asked for)

		// A player's arena record; players not ranked yet join at the bottom, in the order they were made. Each midnight
		// passed settles the arena: the players whose rank has an award may take it for a day.
		TPvPRecord PvP(TAccount iAccount)
		{
			foreach (TAccount aAccount in mAccountAy)
				if (aAccount.mHavePlayer && !mPvPAy.ContainsKey(aAccount))
				{
					mPvPAy[aAccount] = new TPvPRecord();
					mPvPRankAy.Add(aAccount);
				}
			if (mPvPSettled == default(DateTime))
				mPvPSettled = Clock().Date;
			while (mPvPSettled < Clock().Date)
			{
				mPvPSettled = mPvPSettled.AddDays(1);
				for (int i = 0; i < mPvPRankAy.Count; i++)
				{
					mPvPAy[mPvPRankAy[i]].mAwardRank = PvPAward(i + 1).Rank;
					mPvPAy[mPvPRankAy[i]].mAwardEnd = mPvPSettled.AddDays(1);
				}
			}
			return mPvPAy[iAccount];
		}

		TPVPRankAwardData PvPAward(int iRank)
		{
			return Array.Find(Table<TPVPRankAwardData>("SangoGemPVPRankAward"), r => r.Rank == iRank);
		}

		// 8/6: the arena award of the last settlement -> B 1 (its gold, silver, merit and reputation), or B 2 when there is
		// none to take
		void RecPVPBonus(TSession iSession, TNetMsg iMsg)
		{
			TPvPRecord aRecord = PvP(iSession.mAccount);
			ref TBaseType aPlayer = ref iSession.mAccount.mPlayer;
			bool aOk = aRecord.mAwardRank != 0 && aRecord.mAwardEnd > Clock();
			if (aOk)
			{
				TPVPRankAwardData aAward = PvPAward(aRecord.mAwardRank);
				aPlayer.Money += aAward.Money;
				aPlayer.SMoney += aAward.SMoney;
				aPlayer.GBrand = (byte)(aPlayer.GBrand + aAward.GBrand);
				aPlayer.Reputation += (uint)aAward.Reputation;
				aRecord.mAwardRank = 0;
			}
			iSession.Send(8, 6, Data((byte)(aOk ? 1 : 2)));
		}

		// Challenges a day by VIP (TPVPTime.GetChallengeNum), and the ones bought (5 each)
		static int ChallengeMax(TBaseType iPlayer)
		{
			return (iPlayer.KeepData.VIP == 0 ? 15 : iPlayer.KeepData.VIP < 3 ? 20 : 30) + iPlayer.BPVPCHNum * 5;
		}

		// A team as the battle loads it: the soldiers in the slots (1-based, 0 empty) with their tools
		static TPushFightHum[] FightTeam(TBaseType iPlayer, byte[] iSlotAy)
		{
			TPushFightHum[] aTeam = new TPushFightHum[PuzzleConst.MaxPet];
			for (int i = 0; i < aTeam.Length; i++)
			{
				aTeam[i].EquipAy = new TPushFightEquip[3];
				if (i >= iSlotAy.Length || iSlotAy[i] == 0)
					continue;
				TSaveItem aItem = iPlayer.ItemAy[iSlotAy[i] - 1];
				aTeam[i] = new TPushFightHum { ID = aItem.ID, Lv = aItem.Lv, FWP = aItem.FWP, EMK = aItem.EMK, Mark = aItem.Mark, EquipAy = new TPushFightEquip[3] };
				for (int j = 0; j < 3; j++)
					if (aItem.EquipAy[j] != 0)
						aTeam[i].EquipAy[j] = iPlayer.EItemAy[aItem.EquipAy[j] - 1];
			}
			return aTeam;
		}

		// A team's strength: its soldiers' HP and attack at their levels (Puzzle.CalcStats) and their tools'
		int Strength(TPushFightHum[] iTeam)
		{
			int aSum = 0;
			foreach (TPushFightHum aHum in iTeam)
			{
				if (aHum.ID == 0)
					continue;
				TFileMonsterDataC aData = MonsterData(aHum.ID);
				aSum += Puzzle.CalcStats(aData.HP, aData.MHP, aData.HPM, aHum.Lv, aData.MLV, aHum.Mark) + Puzzle.CalcStats(aData.ATB, aData.MAT, aData.ATM, aHum.Lv, aData.MLV, aHum.Mark);
				foreach (TPushFightEquip aEquip in aHum.EquipAy)
					if (aEquip.ID != 0)
						aSum += EquipData(aEquip.ID).AValue;
			}
			return aSum;
		}

		// A fight between two teams: the stronger wins (the challenger on a tie); the replay's random-table seed
		// (page 0: the shipped table has one page of the five the client could read)
		TPvPFight Fight(TAccount iLeft, TAccount iRight)
		{
			TPvPFight aFight = new TPvPFight { mRival = iRight.mPlayer.Name, mTime = Now(), mSeed = new[] { 0, mRandom.Next(1, 100), mRandom.Next(10000) } };
			aFight.mLeft = FightTeam(iLeft.mPlayer, iLeft.mPlayer.PvPTeam);
			aFight.mRight = FightTeam(iRight.mPlayer, iRight.mPlayer.DBattleTeam);
			aFight.mLeftWin = Strength(aFight.mLeft) >= Strength(aFight.mRight);
			aFight.mResult = aFight.mLeftWin ? ePVPResult.IWin : ePVPResult.IFailure;
			return aFight;
		}

		// 5/7: B 1, B win, I page, I step, I start (the replay's random table), J own team, J rival team
		static void SendFight(TSession iSession, TPvPFight iFight)
		{
			ByteArray aData = Data(1, (byte)(iFight.mLeftWin ? 1 : 0));
			foreach (int aSeed in iFight.mSeed)
				aData.PushInt(aSeed);
			aData.PushJson(iFight.mLeft, false);
			aData.PushJson(iFight.mRight, false);
			iSession.Send(5, 7, aData);
		}

		// 13/1 sub 3: S rival, B result, J time; each fight once a session
		void SendNewFights(TSession iSession, TPvPRecord iRecord)
		{
			int aSent;
			mPvPSentAy.TryGetValue(iSession, out aSent);
			for (; aSent < iRecord.mFightAy.Count; aSent++)
			{
				TPvPFight aFight = iRecord.mFightAy[aSent];
				ByteArray aData = Data(3);
				aData.PushStringByWordLen(aFight.mRival);
				aData.PushByte((byte)aFight.mResult);
				aData.PushJson(aFight.mTime, true);
				iSession.Send(13, 1, aData);
			}
			mPvPSentAy[iSession] = aSent;
		}

		// 13/1: B kind. 1 D rank: challenge the player at that rank (sub 3 the fight, sub 1 B result: 1 done, 2 no
		// challenges left, 3 cooling down, 5 no such rival; then 5/7 the replay; a win takes the rival's rank when it is
		// better; +10 reputation and silver); 2 B open the arena (sub 2 status: B challenges, B cooldown minutes, D next
		// settlement, D award deadline, B award rank, B 0; sub 3 new fights; with the screen sub 4 the five players ranked
		// above); 3 the status (sub 2); 4 B n: replay the n-th of the fights the screen lists.
		void RecPVP(TSession iSession, TNetMsg iMsg)
		{
			byte aKind = iMsg.GetMsgToByte();
			TAccount aAccount = iSession.mAccount;
			TPvPRecord aRecord = PvP(aAccount);
			if (aKind == 1)
			{
				int aRank = (int)iMsg.GetMsgToDWord();
				TAccount aRival = aRank >= 1 && aRank <= mPvPRankAy.Count ? mPvPRankAy[aRank - 1] : null;
				byte aResult = aRecord.mChallengeNum >= ChallengeMax(aAccount.mPlayer) ? (byte)2 : aRecord.mCDEnd > Clock() ? (byte)3
					: aRival == null || aRival == aAccount ? (byte)5 : (byte)1;
				if (aResult == 1)
				{
					TPvPFight aFight = Fight(aAccount, aRival);
					aRecord.mFightAy.Add(aFight);
					TPvPFight aDefence = new TPvPFight { mRival = aAccount.mPlayer.Name, mTime = aFight.mTime, mSeed = aFight.mSeed, mLeft = aFight.mLeft, mRight = aFight.mRight,
						mLeftWin = aFight.mLeftWin, mResult = aFight.mLeftWin ? ePVPResult.RivalWin : ePVPResult.RivalFailure };
					PvP(aRival).mFightAy.Add(aDefence);
					int aMine = mPvPRankAy.IndexOf(aAccount);
					if (aFight.mLeftWin && aRank - 1 < aMine)
					{
						mPvPRankAy[aMine] = aRival;
						mPvPRankAy[aRank - 1] = aAccount;
					}
					aRecord.mChallengeNum++;
					if (!aFight.mLeftWin || aAccount.mPlayer.KeepData.VIP <= 3)
						aRecord.mCDEnd = Clock().AddMinutes(10);
					aAccount.mPlayer.Reputation += 10;
					aAccount.mPlayer.SMoney += 10;
					SendNewFights(iSession, aRecord);
				}
				iSession.Send(13, 1, Data(1, aResult));
				if (aResult == 1)
					SendFight(iSession, aRecord.mFightAy[aRecord.mFightAy.Count - 1]);
				return;
			}
			if (aKind == 4)
			{
				int aSent;
				mPvPSentAy.TryGetValue(iSession, out aSent);
				int aIdx = aSent - Math.Min(aSent, MPVPUI.mMaxCount) + iMsg.GetMsgToByte() - 1;
				if (aIdx >= 0 && aIdx < aSent)
					SendFight(iSession, aRecord.mFightAy[aIdx]);
				else
					iSession.Send(5, 7, Data(2, 2));
				return;
			}
			bool aOpen = aKind == 2 && iMsg.GetMsgToByte() != 0;
			bool aAward = aRecord.mAwardRank != 0 && aRecord.mAwardEnd > Clock();
			ByteArray aData = Data(2, (byte)Math.Max(aRecord.mChallengeNum - aAccount.mPlayer.BPVPCHNum * 5, 0), (byte)Math.Ceiling(Math.Max((aRecord.mCDEnd - Clock()).TotalMinutes, 0)));
			aData.PushDWord((uint)new DateTimeOffset(mPvPSettled.AddDays(1)).ToUnixTimeSeconds());
			aData.PushDWord(aAward ? (uint)new DateTimeOffset(aRecord.mAwardEnd).ToUnixTimeSeconds() : 0);
			aData.PushByte((byte)(aAward ? aRecord.mAwardRank : 0));
			aData.PushByte(0);
			iSession.Send(13, 1, aData);
			SendNewFights(iSession, aRecord);
			if (!aOpen)
				return;
			int aMyRank = mPvPRankAy.IndexOf(aAccount) + 1;
			aData = Data(4);
			aData.PushDWord((uint)aMyRank);
			int aFirst = Math.Max(aMyRank - 1 - MPVPUI.mMaxCount, 0);
			for (int i = aFirst; i < aFirst + MPVPUI.mMaxCount; i++)
			{
				TAccount aRival = i < mPvPRankAy.Count && mPvPRankAy[i] != aAccount ? mPvPRankAy[i] : null;
				aData.PushDWord((uint)(aRival == null ? 0 : i + 1));
				aData.PushWord(aRival == null ? (ushort)0 : aRival.mPlayer.LV);
				aData.PushStringByWordLen(aRival == null ? "" : (string)aRival.mPlayer.Name);
				aData.PushJson(aRival == null ? new TFMonsterData { EDataAy = new TFMonsterEquipData[3] } : Monster(aRival.mPlayer, aRival.mPlayer.DBattleTeam[0]), false);
			}
			aData.PushInt(aMyRank);
			for (int i = aFirst; i < aFirst + MPVPUI.mMaxCount; i++)
				aData.PushDWord(i < mPvPRankAy.Count && mPvPRankAy[i] != aAccount ? mPvPRankAy[i].mPlayer.ManID : 0);
			iSession.Send(13, 1, aData);
		}

		// 11/59: D ManID -> 5/7: a practice fight with that player's defence team (nothing changes); B 2, B 2 if no such player
		void RecSimulatePVP(TSession iSession, TNetMsg iMsg)
		{
			TAccount aRival = AccountOf(iMsg.GetMsgToDWord());
			if (aRival == null)
				iSession.Send(5, 7, Data(2, 2));
			else
				SendFight(iSession, Fight(iSession.mAccount, aRival));
		}

		// The store buys of the battle screens (6/1): the arena's and the sweep's cooldowns (a jewel a minute left), the castle
		// war back to its first floor (GManData.PVPResetNeedDimond: free once, then more jewels and VIP a time), the castle or
		// hero prize boxes made ready again (jewels by the refreshes made, as MWarPrizeDetail.GetResetBoxCost, a number a day
		// by VIP); -1: not for sale now
		int BattleBuyPrice(TAccount iAccount, eBuyType iKind)
		{
			TPvPRecord aRecord = PvP(iAccount);
			switch (iKind)
			{
				case eBuyType.btPVPCD:
					return aRecord.mCDEnd > Clock() ? (int)Math.Ceiling((aRecord.mCDEnd - Clock()).TotalMinutes) : -1;
				case eBuyType.btPVPReset:
					int aNum = iAccount.mPlayer.NPNum;
					return aNum <= 6 && iAccount.mPlayer.KeepData.VIP >= new[] { 0, 2, 3, 5, 6, 7, 8 }[aNum] ? new[] { 0, 30, 50, 80, 120, 170, 230 }[aNum] : -1;
				case eBuyType.btClearStageCD:
					DateTime aSweepCD;
					return mSweepCDAy.TryGetValue(iAccount, out aSweepCD) && aSweepCD > Clock() ? (int)Math.Ceiling((aSweepCD - Clock()).TotalMinutes) : -1;
				case eBuyType.btWarPriceRefresh:
				case eBuyType.btWarPriceRefreshDia:
					TBaseType aPlayer = iAccount.mPlayer;
					return aPlayer.RFCTN < new byte[] { 1, 1, 2, 2, 3, 3, 4, 5, 6, 6, 6 }[aPlayer.KeepData.VIP] ? new[] { 0, 50, 80, 120, 170, 230 }[aPlayer.RFCTN] : -1;
			}
			return -1;
		}

		void BattleBuy(TAccount iAccount, eBuyType iKind)
		{
			switch (iKind)
			{
				case eBuyType.btPVPCD:
					PvP(iAccount).mCDEnd = Clock();
					break;
				case eBuyType.btClearStageCD:
					mSweepCDAy.Remove(iAccount);
					break;
				case eBuyType.btPVPReset:
					iAccount.mPlayer.NPID = 40001;
					iAccount.mPlayer.NPNum++;
					break;
				case eBuyType.btWarPriceRefresh:
				case eBuyType.btWarPriceRefreshDia:
					iAccount.mPlayer.RFCTN++;
					for (int i = 0; i < 5; i++)
						GMark.Is(ref iAccount.mPlayer.PushMapTBoxMark, i + (iKind == eBuyType.btWarPriceRefresh ? 0 : 5), true);
					break;
			}
		}

		// 5/3: I floor (the player's NPID), B PvP friend (index + 1, 0 none), B auto with a friend -> B 1, J TMissonResultType
		// (stage i fights the SangoGemDPushMapMonsterC group WAAy[i] of the floor's SangoGemPushMapWarC row); or B 2, B
		// reason (1 not this floor, 2 soldier box full, 3 no such friend)
		void RecIntoSiegeWar(TSession iSession, TNetMsg iMsg)
		{
			int aWarID = iMsg.GetMsgToInt();
			int aFriendIdx = iMsg.GetMsgToByte();
			iMsg.GetMsgToByte();
			TAccount aAccount = iSession.mAccount;
			TBaseType aPlayer = aAccount.mPlayer;
			TFilePushMapWarC aWar = Array.Find(Table<TFilePushMapWarC>("SangoGemPushMapWarC"), w => w.ID == aWarID);
			int aReason = aWar.ID == 0 || aWarID != aPlayer.NPID ? 1
				: FreeSoldierSlots(aPlayer) <= 0 ? 2
				: aFriendIdx > aPlayer.FriendAy.Length ? 3 : -1;
			if (aReason >= 0)
			{
				iSession.Send(5, 3, Data(2, (byte)aReason));
				return;
			}
			TMissonResultType aData = new TMissonResultType { ID = aWarID, DataAy = new TMRMonsterType2[10] };
			for (int i = 0; i < aData.DataAy.Length; i++)
			{
				aData.DataAy[i].DataAy = new TMRMonsterType[5];
				if (i < aWar.WAAy.Length)
					aData.DataAy[i].DataAy[0].ID = aWar.WAAy[i];
			}
			mWarRunAy[aAccount] = new TWarRun { mWarID = aWarID, mData = aData, mFriendIdx = aFriendIdx };
			ByteArray aReply = Data(1);
			aReply.PushJson(aData, false);
			iSession.Send(5, 3, aReply);
		}

		// 5/2 for a castle floor: B 1, B 2, J TPMissonResult (the floor's reputation and silver); the next floor opens, and
		// a first clear makes the floor's prize box (CBox) ready
		void SiegeBonus(TSession iSession, TWarRun iRun)
		{
			ref TBaseType aPlayer = ref iSession.mAccount.mPlayer;
			TFilePushMapWarC[] aTable = Table<TFilePushMapWarC>("SangoGemPushMapWarC");
			TFilePushMapWarC aWar = Array.Find(aTable, w => w.ID == iRun.mWarID);
			TPMissonResult aBonus = new TPMissonResult { WID = aWar.ID, Reputation = aWar.Reputation, SMN = aWar.SMoney, MaterialAy = new byte[5], ITAy = new TMissonResultItem[10] };
			aPlayer.Reputation += aWar.Reputation;
			aPlayer.SMoney += aWar.SMoney;
			if (aWar.ID > aPlayer.NPID2)
			{
				aPlayer.NPID2 = (ushort)aWar.ID;
				GMark.Is(ref aPlayer.PushMapTBoxMark, aWar.CBox - 1, true);     // the floor's prize box opens
			}
			if (Array.Find(aTable, w => w.ID == aWar.NID).Kind == 2)
				aPlayer.NPID = (ushort)aWar.NID;
			ByteArray aReply = Data(1, 2);
			aReply.PushJson(aBonus, false);
			iSession.Send(5, 2, aReply);
		}

		// 6/5: B box (1-5 castle, 6-10 hero prizes; the floors cleared open up to their CBox) -> B eSRe_Sus, J (zipped) TPMBoxResult (money and silver by the box,
		// a crystal), the box is spent; or B eSRe_Lack, B eExpLack.ThereNotwarPrizeBox when the box is not ready
		void RecGetPrizeBox(TSession iSession, TNetMsg iMsg)
		{
			byte aBox = iMsg.GetMsgToByte();
			ref TBaseType aPlayer = ref iSession.mAccount.mPlayer;
			ushort aCleared = aPlayer.NPID2;
			int aUnlock = Array.Find(Table<TFilePushMapWarC>("SangoGemPushMapWarC"), w => w.ID == aCleared).CBox;
			if (aBox < 1 || aBox > aUnlock || !GMark.Is(aPlayer.PushMapTBoxMark, aBox - 1))
			{
				iSession.Send(6, 5, Data((byte)eSRetMsg.eSRe_Lack, (byte)eExpLack.ThereNotwarPrizeBox));
				return;
			}
			GMark.Is(ref aPlayer.PushMapTBoxMark, aBox - 1, false);
			TPMBoxResult aPrize = new TPMBoxResult { ID = aBox, MN = 100 * aBox, SMN = 50 * aBox, MaterialAy = new byte[5] };
			aPrize.MaterialAy[mRandom.Next(5)] = 1;
			aPlayer.Money += aPrize.MN;
			aPlayer.SMoney += aPrize.SMN;
			for (int i = 0; i < 5; i++)
				aPlayer.MtarialAy[i] = (byte)Math.Min(aPlayer.MtarialAy[i] + aPrize.MaterialAy[i], 255);
			ByteArray aReply = Data((byte)eSRetMsg.eSRe_Sus);
			aReply.PushJson(aPrize, true);
			iSession.Send(6, 5, aReply);
		}

		// 6/4: the next login gift (the lowest day in KeepData.LoginGiftMark, MNoviceTeachUI.mLoginGift) once its minutes of
		// play since the last gift (LoginGiftTime) have passed -> B eSRe_Sus, B day; or B eSRe_Lack, B etRTimeOver, W seconds
		// left; or B eSRe_Lack, B etNotEnough when no gift is left
		void RecLoginGift(TSession iSession, TNetMsg iMsg)
		{
			ref TBaseType aPlayer = ref iSession.mAccount.mPlayer;
			int aDay = 0;
			while (aDay < 8 && !GMark.Is(aPlayer.KeepData.LoginGiftMark, aDay))
				aDay++;
			if (aDay == 8)
			{
				iSession.Send(6, 4, Data((byte)eSRetMsg.eSRe_Lack, (byte)eReceiveEnergeType.etNotEnough));
				return;
			}
			TLoginGift aGift = MNoviceTeachUI.mLoginGift[aDay];
			double aLeft = (aPlayer.LoginGiftTime.DotNETDateTime.AddMinutes(aGift.LoginMin) - Clock()).TotalSeconds;
			if (aLeft > 0)
			{
				ByteArray aWait = Data((byte)eSRetMsg.eSRe_Lack, (byte)eReceiveEnergeType.etRTimeOver);
				aWait.PushWord((ushort)Math.Ceiling(aLeft));
				iSession.Send(6, 4, aWait);
				return;
			}
			GMark.Is(ref aPlayer.KeepData.LoginGiftMark, aDay, false);
			aPlayer.LoginGiftTime = Now();
			aPlayer.Money += aGift.Money;
			aPlayer.KeepData.Diamond += (uint)aGift.Diamond;
			aPlayer.SMoney += aGift.SMoney;
			iSession.Send(6, 4, Data((byte)eSRetMsg.eSRe_Sus, (byte)(aDay + 1)));
		}

		// 8/7: B 1 the noon or 2 the evening activity gift (the client keeps the hours) -> B 1 (30 jewels, 2 energy items,
		// the day's mark), or B 2 when already taken today
		void RecActivityGift(TSession iSession, TNetMsg iMsg)
		{
			int aKind = iMsg.GetMsgToByte();
			ref TBaseType aPlayer = ref iSession.mAccount.mPlayer;
			int aMark = aKind == 1 ? (int)EDayMark.ActivityFirst : (int)EDayMark.ActivitySecond;
			bool aOk = (aKind == 1 || aKind == 2) && !GMark.Is(aPlayer.DayMark, aMark);
			if (aOk)
			{
				aPlayer.KeepData.Diamond += 30;
				aPlayer.UGEAy[0] = (byte)Math.Min(aPlayer.UGEAy[0] + 2, 255);
				GMark.Is(ref aPlayer.DayMark, aMark, true);
			}
			iSession.Send(8, 7, Data((byte)(aOk ? 1 : 2)));
		}

		// 6/6: B soldier's place -> B eSRe_Sus: a castle soldier revived (as PuzzlePvPPet.GetReviveCost: the first three
		// for 1,000, 2,000, 3,000 gold, then jewels; the later ones need VIP); or B eSRe_Lack, B 2 jewels, 3 gold, 4 not now
		void RecRevive(TSession iSession, TNetMsg iMsg)
		{
			iMsg.GetMsgToByte();
			TWarRun aRun;
			ref TBaseType aPlayer = ref iSession.mAccount.mPlayer;
			int aCost = 0;
			byte aLack = !mWarRunAy.TryGetValue(iSession.mAccount, out aRun) || aRun.mData.ID < 40000 || aRun.mReviveNum > 9
				|| aPlayer.KeepData.VIP < new byte[] { 0, 0, 0, 2, 5, 5, 6, 6, 7, 7 }[aRun.mReviveNum] ? (byte)4 : (byte)0;
			if (aLack == 0)
			{
				aCost = new[] { 1000, 2000, 3000, 10, 20, 20, 40, 40, 80, 120 }[aRun.mReviveNum];
				aLack = aRun.mReviveNum < 3 ? (aPlayer.Money < aCost ? (byte)3 : (byte)0) : (aPlayer.KeepData.Diamond < aCost ? (byte)2 : (byte)0);
			}
			if (aLack != 0)
			{
				iSession.Send(6, 6, Data((byte)eSRetMsg.eSRe_Lack, aLack));
				return;
			}
			if (aRun.mReviveNum < 3)
				aPlayer.Money -= aCost;
			else
				aPlayer.KeepData.Diamond -= (uint)aCost;
			aRun.mReviveNum++;
			iSession.Send(6, 6, Data((byte)eSRetMsg.eSRe_Sus));
		}

		// The player data the tutorial leaves (the tutorial runs on the client's own copy): the game's own rule
		// (GManData.SetBeginnerData) run on the server's copy of the player, as the client runs it at the tutorial's end
		void BeginnerData(ref TBaseType iPlayer)
		{
			if (TEquip.Self == null)
			{
				new TEquip().mData = new TSortMgr<TFileEquipDataC>();
				foreach (TFileEquipDataC aEquip in Table<TFileEquipDataC>("SangoGemEquipItemC"))
					TEquip.Self.mData.Add(aEquip.ID, aEquip);
			}
			GManData.mPlayer = iPlayer;
			GManData.mFirstSoldierID = iPlayer.ItemAy[0].ID;
			GManData.mIsStoredValue = true;     // else it sends the client's jewel-store switch
			GManData.SetBeginnerData();
			iPlayer = GManData.mPlayer;
		}

		// A stage's enemy groups as 5/1 and 5/6 send them: iWan groups, the last the boss group with the stage's id
		static TMissonResultType StageGroups(int iWarID, int iWan, ushort[] iGroupAy)
		{
			TMissonResultType aData = new TMissonResultType { ID = iWarID, DataAy = new TMRMonsterType2[10] };
			for (int i = 0; i < aData.DataAy.Length; i++)
			{
				aData.DataAy[i].DataAy = new TMRMonsterType[5];
				if (i >= iWan)
					continue;
				bool aBoss = i == iWan - 1;
				aData.DataAy[i].MK = (byte)(aBoss ? 1 : 0);
				aData.DataAy[i].DataAy[0].ID = aBoss ? iWarID : iGroupAy[i];
			}
			return aData;
		}

		// 5/6: I hero stage (SangoGemYYWarC), B helper (its index in the stage's HMT: 0-3 for the stage's gold, 4 the elite
		// helper for jewels), B sweep -> as 5/1 (the last stage is the boss group with the stage's id); or B 2, B reason (1 no
		// such stage, 2 energy, 3 gold for the helper, 4 VIP, 5 no such helper, 6 reputation, 7 no elite helper left, 8 jewels
		// for the elite helper, 9 soldier box full)
		void RecIntoYYWar(TSession iSession, TNetMsg iMsg)
		{
			int aWarID = iMsg.GetMsgToInt();
			int aHelper = iMsg.GetMsgToByte();
			iMsg.GetMsgToByte();
			TAccount aAccount = iSession.mAccount;
			TBaseType aPlayer = aAccount.mPlayer;
			TFileYYWarDataC aWar = Array.Find(Table<TFileYYWarDataC>("SangoGemYYWarC"), w => w.MID == aWarID);
			int aReason = aWar.MID == 0 ? 1 : aPlayer.KeepData.VIP < aWar.VLM ? 4 : aPlayer.Reputation < aWar.RLMS ? 6
				: aWar.ENG > aPlayer.Energy ? 2 : aHelper >= aWar.HMT.Length || aWar.HMT[aHelper].MID == 0 ? 5 : aHelper < 4 && aPlayer.Money < aWar.NMN ? 3
				: aHelper == 4 && EliteHelperPrice(aPlayer) == 0 ? 7 : aHelper == 4 && aPlayer.KeepData.Diamond < EliteHelperPrice(aPlayer) ? 8
				: FreeSoldierSlots(aPlayer) <= 0 ? 9 : -1;
			if (aReason >= 0)
			{
				iSession.Send(5, 6, Data(2, (byte)aReason));
				return;
			}
			TMissonResultType aData = StageGroups(aWarID, aWar.WAN, aWar.WAAy);
			mWarRunAy[aAccount] = new TWarRun { mWarID = aWarID, mData = aData, mFriendIdx = aHelper };
			ByteArray aReply = Data(1);
			aReply.PushJson(aData, false);
			iSession.Send(5, 6, aReply);
		}

		// The elite helper (a hero stage's HMT[4]) in jewels by its uses today and the VIP level, as
		// GManData.BuyYYHelpNeedDimond counts it; 0 when none is left
		static int EliteHelperPrice(TBaseType iPlayer)
		{
			int aTier = Array.FindIndex(new[] { 1, 2, 3, 5, 10, 15, 20, 25, 30 }, n => iPlayer.YHSPNum < n);
			return aTier >= 0 && iPlayer.KeepData.VIP >= aTier ? new[] { 10, 20, 40, 40, 80, 120, 160, 200, 240 }[aTier] : 0;
		}
	}
}
