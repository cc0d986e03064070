using System;
using System.Linq;
using GameServer;
using Xunit;

// PvE stages, castle war and arena, gifts, tutorial, story playback.
public class BattleJobTests
{
	// A player past the tutorial at level 23 (no level-up on the first stages), at the lobby with its buttons up
	static GameRun Lobby(Action<TAccount> iSetup = null, double iHour = 10)
	{
		SetClock(iHour);
		GameRun aRun = new GameRun();
		aRun.ToLobby(a =>
		{
			GMark.Is(ref a.mPlayer.GameMark, 1, true);
			a.mPlayer.LV = 23;
			iSetup?.Invoke(a);
		});
		aRun.Assert(aRun.WaitForObject("MainUi_Down/FightBtn"), "the lobby's buttons are not up");
		return aRun;
	}

	// The server's clock, the run's state: a Thursday at iHour, so that no test depends on the machine's day or hour
	static void SetClock(double iHour)
	{
		TServer.sClockShift = new DateTime(2026, 12, 10).AddHours(iHour) - DateTime.Now;
	}

	// Lobby -> chapter -> the first stage's helper list
	static void ToFriendHelp(GameRun iRun)
	{
		iRun.Tap("MainUi_Down/FightBtn");
		iRun.Assert(iRun.WaitFor("Yellow Turban Rebellion"), "no chapter list");
		iRun.Do("wait 1");
		iRun.Tap("MainWar/Frame/Frame");
		iRun.Assert(iRun.WaitFor("Village Gate"), "no stage list");
		iRun.Do("wait 1");
		iRun.Tap("SecondWar/Frame/Frame");
		iRun.Assert(iRun.WaitFor("FriendHelp/Frame/Frame/Word_PlayerName"), "no helper list");
		iRun.Do("wait 1");
	}

	// A stranger helps on the first stage; its story plays, the battle is won by auto-play,
	// the reward is the server's, and the helper is asked to be a friend.
	[Fact]
	public void StageWithAStrangerHelperGivesItsRewardAndAsksTheHelperAsFriend()
	{
		string aAllyDevice = Guid.NewGuid().ToString("N");
		TAccount aAlly = GameRun.Server.AddPlayer(aAllyDevice, aAllyDevice, "Ally", 9);
		aAlly.mPlayer.LV = 27;
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a => { aAcc = a; a.mPlayer.LV = 27; a.mPlayer.ItemAy[0].Lv = 40; a.mPlayer.TeamDataAy[1] = new TTeamDataType2(new byte[5]); }))
		{
			ToFriendHelp(aRun);
			aRun.Tap("MainUi_Title/RightBtn");      // refresh: strangers near the player's level
			aRun.Assert(aRun.WaitFor("/Word_PlayerName: <color=#ffffffff>Ally"), "the stranger is not offered");
			string aRow = aRun.Screen().Split('\n').First(l => l.Contains("/Word_PlayerName: <color=#ffffffff>Ally"));
			aRun.Do("wait 1");
			aRun.Tap(aRow.Substring(aRow.IndexOf("FriendHelp/"), aRow.IndexOf("/Word_PlayerName") - aRow.IndexOf("FriendHelp/")));
			aRun.Tap("SoldierInfo/Page_2/OkBtn");
			aRun.Assert(aRun.WaitFor("WarConfirm/Word_SecondWar: <color=#000000>Village Gate"), "no team confirmation");
			aRun.Do("wait 1");
			aRun.Tap("WarConfirm/PageBtn_2");       // a team with no leader: no leader skill
			aRun.Assert(aRun.WaitFor("WarConfirm/Word_LSKName_1: <color=#FFFF66ff>None"), "the team without a leader does not show");
			aRun.Tap("WarConfirm/PageBtn_1");
			aRun.Tap("WarConfirm/OkBtn");

			foreach (string aLine in new[] { "Rebels are", "Leave it to", "Charge!" })
			{
				aRun.Assert(aRun.WaitFor(aLine), "the story does not show " + aLine);
				aRun.Do("wait 1.5", "click PlotPlane/InfoFrame_1_1");
			}
			aRun.Assert(aRun.WaitUntil(() => State(aRun) == "WaitSelectAuto"), "no auto or manual choice");
			aRun.Tap("AutoFight(Clone)/FightBtn_1");
			aRun.Assert(aRun.WaitFor("ClearReward/Word_SecondWar", 300), "no clear reward");
			TMissonResultSave aBonus = FromGame<TMissonResultSave>(aRun.Get("GMsgWar.mBonusData"));
			aRun.Assert(aRun.WaitFor("Word_Coins_Num: <color=#000000>" + aBonus.MN + "<"), "the reward screen does not show the money");
			aRun.Assert(aRun.WaitFor("AddHelpFriend/Word_PlayerName: Ally"), "the helper is not offered as a friend");
			aRun.Tap("AddHelpFriend/OkBtn");
			aRun.Assert(aRun.WaitUntil(() => Array.IndexOf(aAlly.mPlayer.ASKFAy, aAcc.mPlayer.ManID) >= 0, 10), "the helper got no friend request");
			aRun.Assert(aRun.WaitFor("Word_Coin_Num: " + aAcc.mPlayer.Money), "the lobby does not show the new money");
			Assert.Equal(102, aAcc.mPlayer.NFID);
			Assert.Equal(5u, aAcc.mPlayer.FShip);
			Assert.Equal(aBonus.EXP, (int)aAcc.mPlayer.EXP);
		}
	}

	// A friend helps on the first stage (the server finds it by its friend list index) and the win gives the
	// friend points of a friend not helped today; its level-up (Lv 24 -> 25) adds that level's row (leadership +2, friend slots +1)
	[Fact]
	public void StageWithAFriendHelperGivesItsFriendPoints()
	{
		string aPalDevice = Guid.NewGuid().ToString("N");
		TAccount aPal = GameRun.Server.AddPlayer(aPalDevice, aPalDevice, "Pal", 9);
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a => { aAcc = a; a.mPlayer.LV = 24; a.mPlayer.EXP = 57599; a.mPlayer.ItemAy[0].Lv = 40; a.mPlayer.FriendAy = new[] { new TBaseFriendDataType { ManID = aPal.mPlayer.ManID } }; }))
		{
			ToFriendHelp(aRun);
			aRun.Assert(aRun.WaitFor("Pal"), "the friend is not offered");
			string aRow = aRun.Screen().Split('\n').First(l => l.Contains("/Word_PlayerName: ") && l.Contains("Pal"));
			IntoStage(aRun, aRow.Substring(aRow.IndexOf("FriendHelp/"), aRow.IndexOf("/Word_PlayerName") - aRow.IndexOf("FriendHelp/")));
			aRun.Tap("AutoFight(Clone)/FightBtn_1");
			aRun.Assert(aRun.WaitFor("ClearReward/Word_SecondWar", 300), "no clear reward " + State(aRun));
			Assert.Equal(20u, aAcc.mPlayer.FShip);
			aRun.Assert(aRun.WaitUntil(() => (ushort)aRun.Get("GManData.mPlayer.LV") == 25), "the client does not level up");
			Assert.Equal((23, 21, 23, 21), ((int)aAcc.mPlayer.LeadPower, (int)aAcc.mPlayer.MaxFNum, (int)(ushort)aRun.Get("GManData.mPlayer.LeadPower"), (int)(byte)aRun.Get("GManData.mPlayer.MaxFNum")));
		}
	}

	// The helper list shows its first five rows; a drag scrolls it up a row, and the third friend, the last row,
	// helps on the stage (the server takes its index)
	[Fact]
	public void StageWithTheLastFriendOfAScrolledHelperListStarts()
	{
		TBaseFriendDataType[] aPals = new TBaseFriendDataType[3];
		for (int i = 0; i < aPals.Length; i++)
		{
			string aDevice = Guid.NewGuid().ToString("N");
			aPals[i].ManID = GameRun.Server.AddPlayer(aDevice, aDevice, "Pal" + (i + 1), 9).mPlayer.ManID;
		}
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a => { aAcc = a; a.mPlayer.ItemAy[0].Lv = 40; a.mPlayer.FriendAy = aPals; }))
		{
			ToFriendHelp(aRun);
			aRun.Assert(!aRun.Screen().Contains("Pal3"), "the last friend shows before the list scrolls");
			aRun.Do("drag FriendHelp/Frame/Frame1 FriendHelp/Frame/Frame");
			aRun.Assert(aRun.WaitFor("FriendHelp/Frame/Frame5/Word_PlayerName: <color=#ffffffff>Pal3"), "the drag does not bring the last friend");
			IntoStage(aRun, "FriendHelp/Frame/Frame5");
			Assert.Equal(3, GameRun.Server.mWarRunAy[aAcc].mFriendIdx);
		}
	}

	// The helper row iRow taken, the team confirmed, the story skipped: the battle asks for auto or manual play
	static void IntoStage(GameRun iRun, string iRow)
	{
		iRun.Tap(iRow);
		iRun.Tap("SoldierInfo/Page_2/OkBtn");
		iRun.Assert(iRun.WaitFor("Team 1"), "no team confirmation");
		iRun.Do("wait 1");
		iRun.Tap("WarConfirm/OkBtn");
		iRun.Assert(iRun.WaitFor("Rebels are"), "no story");
		iRun.Tap("PuzzleUI(Clone)/Skip");
		iRun.Assert(iRun.WaitUntil(() => State(iRun) == "WaitSelectAuto"), "the story is not skipped");
	}

	static string State(GameRun iRun)
	{
		return iRun.Get("Puzzle.Self") == null ? null : iRun.Get("Puzzle.Self.mState").ToString();
	}

	// A battle whose story is skipped and that is given up from the pause menu grants nothing; a stage
	// the server finds the stamina short for is refused with the client's message, and the player stays in the lobby.
	[Fact]
	public void GivingUpGrantsNothingAndTheServerRefusesAStageWithoutStamina()
	{
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a => aAcc = a))
		{
			ToFriendHelp(aRun);
			IntoStage(aRun, "FriendHelp/Frame/Frame");
			aRun.Tap("AutoFight(Clone)/FightBtn_2");
			aRun.Assert(aRun.WaitUntil(() => State(aRun) == "WaitDrag"), "no turn");
			aRun.Tap("PuzzleUI(Clone)/Menu");
			aRun.Assert(aRun.WaitFor("PauseGame/Word_SecondWar: <color=#FF9999ff>Village Gate Battle 1/"), "no pause menu");
			aRun.Tap("PauseGame/GiveUpBtn");
			aRun.Tap("InfoBox/SystemFrame/Button_2");
			aRun.Assert(aRun.WaitUntil(() => aRun.Get("MMapChanSys.Self.mScene").ToString() == "Lobby") && aRun.WaitForObject("MainUi_Down/FightBtn"), "giving up does not lead to the lobby");
			Assert.Equal(0, aAcc.mPlayer.Money);
			Assert.Equal(101, aAcc.mPlayer.NFID);
			Assert.Equal(120, aAcc.mPlayer.Energy);

			aAcc.mPlayer.Energy = 2;
			aRun.Do("wait 2");
			ToFriendHelp(aRun);
			aRun.Tap("FriendHelp/Frame/Frame");
			aRun.Tap("SoldierInfo/Page_2/OkBtn");
			aRun.Assert(aRun.WaitFor("Team 1"), "no team confirmation");
			aRun.Do("wait 1");
			aRun.Tap("WarConfirm/OkBtn");
			aRun.Assert(aRun.WaitFor("Main_Word: <color=#FFFFFF>Not enough stamina."), "the refusal is not shown");
			aRun.Do("wait 3");
			Assert.Equal("Lobby", aRun.Get("MMapChanSys.Self.mScene").ToString());
			Assert.Equal(2, (int)(ushort)aRun.Get("GManData.mPlayer.Energy"));
		}
	}

	// The arena lists the players ranked above; a challenge replays the fight, a win takes the rival's rank and
	// gives reputation, uses a challenge and starts a cooldown, which blocks the next challenge until it is bought off
	// with jewels; the fight can be watched again from the history.
	[Fact]
	public void ArenaChallengeTakesTheRankAndTheCooldownIsBoughtOff()
	{
		string aRivalDevice = Guid.NewGuid().ToString("N");
		TAccount aRival = GameRun.Server.AddPlayer(aRivalDevice, aRivalDevice, "Rival", 9);
		TAccount aAcc = null;
		// the day's login gifts taken: the activity button (made after the arena's from its copy) stays away
		using (GameRun aRun = Lobby(a => { aAcc = a; a.mPlayer.KeepData.Diamond = 100; a.mPlayer.ItemAy[0].Lv = 10; a.mPlayer.KeepData.LoginGiftMark = 0; }))
		{
			aRun.Tap("MainUi_Up/UpBtn/PVPBtn");
			aRun.Assert(aRun.WaitFor("Word_Name: Rival") && aRun.WaitFor("Challenges left: <color=#FFFF99>15<"), "the arena does not list the rival");
			int aRank = GameRun.Server.mPvPRankAy.IndexOf(aAcc) + 1;
			Assert.Equal(aRank - 1, GameRun.Server.mPvPRankAy.IndexOf(aRival) + 1);
			aRun.Do("wait 1");
			aRun.Tap("PlayerChoose/Frame/PVPBtn");
			aRun.Assert(aRun.WaitUntil(() => State(aRun) != null) && aRun.WaitFor("History/Word_You: YouJust now challenged <color=#99FF00>Rival</color> <color=#00FFFF>Success", 120), "no fight, or no history of it");
			aRun.Assert(aRun.WaitFor("My rank:" + (aRank - 1)) && aRun.WaitFor("Challenges left: <color=#FFFF99>14<") && aRun.WaitFor("Reputation:10"), "the win does not show");
			Assert.Equal(aRank, GameRun.Server.mPvPRankAy.IndexOf(aRival) + 1);

			aRun.Do("wait 1");
			aRun.Tap("PlayerChoose/Frame/PVPBtn");
			aRun.Assert(aRun.WaitFor("Reset the PvP cooldown for"), "the cooldown does not stop the challenge");
			aRun.Tap("InfoBox/SystemFrame/Button_2");
			aRun.Assert(aRun.WaitFor("PvP cooldown reset."), "the cooldown is not bought off");
			Assert.InRange(aAcc.mPlayer.KeepData.Diamond, 89u, 99u);
			Assert.Equal(aAcc.mPlayer.KeepData.Diamond, (uint)aRun.Get("GManData.mPlayer.KeepData.Diamond"));
			Assert.Equal(0f, (float)aRun.Get("TPVPTime.mCDSecond"));

			aRun.Do("wait 1", "click InfoBox/SystemFrame/Button_2", "wait 1");
			aRun.Tap("PVP_3/History");
			aRun.Assert(aRun.WaitUntil(() => State(aRun) != null) && aRun.WaitUntil(() => State(aRun) == null, 120) && aRun.WaitFor("PVP_3/History/Word_You"), "the fight is not replayed");
			Assert.Equal(2, aRun.Log.ToString().Split("Rec_IntoSiegePVP_Msg").Length - 1);
		}
	}

	// A player out of challenges buys five more and can challenge at once (the purchase ends the cooldown)
	[Fact]
	public void ArenaChallengesBoughtCanBeFought()
	{
		foreach (string aName in new[] { "Rival", "Rival2" })
		{
			string aDevice = Guid.NewGuid().ToString("N");
			GameRun.Server.AddPlayer(aDevice, aDevice, aName, 9);
		}
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a => { aAcc = a; a.mPlayer.KeepData.Diamond = 100; a.mPlayer.ItemAy[0].Lv = 10; a.mPlayer.KeepData.LoginGiftMark = 0; }))
		{
			aRun.Tap("MainUi_Up/UpBtn/PVPBtn");
			aRun.Assert(aRun.WaitFor("Challenges left: <color=#FFFF99>15<"), "no arena");
			GameRun.Server.mPvPAy[aAcc].mChallengeNum = 14;
			aRun.Tap("MainUi_Title/BackBtn");
			aRun.Do("wait 1");
			aRun.Tap("MainUi_Up/UpBtn/PVPBtn");
			aRun.Assert(aRun.WaitFor("Challenges left: <color=#FFFF99>1<"), "the arena does not show the last challenge");
			aRun.Do("wait 1");
			aRun.Tap("PlayerChoose/Frame/PVPBtn");
			aRun.Assert(aRun.WaitUntil(() => State(aRun) != null) && aRun.WaitFor("History/Word_You: YouJust now challenged", 120) && aRun.WaitFor("Challenges +5"), "no fight, or challenges left");
			aRun.Do("wait 1");
			aRun.Tap("PlayerChoose/Frame/PVPBtn");
			aRun.Assert(aRun.WaitFor("Buy 5 more challenges for"), "no offer of challenges");
			aRun.Tap("InfoBox/SystemFrame/Button_2");
			aRun.Assert(aRun.WaitFor("Challenges left: <color=#FFFF99>5<"), "the challenges are not bought");
			aRun.Do("wait 1", "click InfoBox/SystemFrame/Button_2", "wait 1");
			aRun.Tap("PlayerChoose/Frame/PVPBtn");
			aRun.Assert(aRun.WaitUntil(() => aRun.Log.ToString().Split("Rec_IntoSiegePVP_Msg").Length == 3, 30), "the bought challenge is not fought");
		}
	}

	// A friend helps in the castle: the server takes the friend's index and the floor's battle starts
	[Fact]
	public void CastleFloorWithAFriendHelperStarts()
	{
		string aPalDevice = Guid.NewGuid().ToString("N");
		TAccount aPal = GameRun.Server.AddPlayer(aPalDevice, aPalDevice, "Pal", 9);
		GameRun.Server.mAccountAy.Remove(aPal);
		GameRun.Server.mAccountAy.Insert(0, aPal);      // the first of the players the castle offers as helpers
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a => { aAcc = a; a.mPlayer.FriendAy = new[] { new TBaseFriendDataType { ManID = aPal.mPlayer.ManID } }; }))
		{
			aRun.Tap("MainUi_Up/UpBtn/GoFightBtn");
			aRun.Do("wait 3");
			aRun.Tap("MainUi_Up/UpBtn/AttackBtn");
			aRun.Assert(aRun.WaitFor("Main Team"), "no castle team choice");
			aRun.Do("wait 1");
			aRun.Tap("MainUi_Title/RightBtn");     // refresh: the players offered as helpers
			aRun.Tap("FriendSelect/Frame/Frame2");
			aRun.Assert(aRun.WaitFor("Enemy power"), "no castle team");
			aRun.Do("wait 1");
			aRun.Tap("PVPTeamBuild/OkBtn");
			aRun.Assert(aRun.WaitUntil(() => aRun.Get("Puzzle.Self") != null && aRun.Get("Puzzle.Self.mSiegePvEState").ToString() == "Prepare", 120), "the battle with the friend does not start");
			Assert.Equal(1, GameRun.Server.mWarRunAy[aAcc].mFriendIdx);
		}
	}

	// The arena settles at midnight; a player ranked with an award finds it on the arena button and takes it once
	[Fact]
	public void ArenaAwardOfTheMidnightRankIsTakenFromTheLobby()
	{
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a =>
		{
			aAcc = a;
			a.mPlayer.KeepData.LoginGiftMark = 0;
			GameRun.Server.mPvPAy[a] = new TServer.TPvPRecord();    // first in the arena
			GameRun.Server.mPvPRankAy.Insert(0, a);
		}))
		{
			aRun.Tap("MainUi_Up/UpBtn/PVPBtn");
			aRun.Assert(aRun.WaitFor("My rank:1"), "the arena does not open");
			SetClock(24.2);     // past midnight: the arena settles
			aRun.Tap("MainUi_Title/BackBtn");
			aRun.Assert(aRun.WaitUntil(() => (string)aRun.Get("TMainUIManger.Self.mUI.mPVPBtnPic.spriteName") == "GiftBtn"), "the arena button does not show the award");
			aRun.Tap("MainUi_Up/UpBtn/PVPBtn");
			aRun.Assert(aRun.WaitFor("You placed N\\no.1 in PvP!\\nYour reward:\\n10 Merit，\\n5000 Gold，\\n500 Silver，\\n100 Reputation"), "the award is not shown");
			aRun.Assert(aRun.WaitFor("Word_Coin_Num: 5000"), "the lobby does not show the award's gold");
			Assert.Equal(5000, aAcc.mPlayer.Money);
			Assert.Equal(500, aAcc.mPlayer.SMoney);
			Assert.Equal(10, aAcc.mPlayer.GBrand);
			Assert.Equal(100u, aAcc.mPlayer.Reputation);
			aRun.Do("wait 1", "click TeachPage", "wait 2");
			aRun.Tap("MainUi_Up/UpBtn/PVPBtn");
			aRun.Assert(aRun.WaitFor("My rank:1"), "the arena does not open after the award");
			Assert.Equal(5000, aAcc.mPlayer.Money);
		}
		SetClock(10);
	}

	// In the castle the main team takes a floor's stages; the win gives its reputation and silver, opens the
	// next floor and makes the floor's prize box ready, which gives its prize once and is then refused.
	[Fact]
	public void CastleFloorWinOpensTheNextFloorAndItsPrizeBoxOnce()
	{
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a =>
		{
			aAcc = a;
			a.mPlayer.ItemAy[0].ID = 9;
			a.mPlayer.ItemAy[0].Lv = 40;
			for (int i = 0; i < 4; i++)
				GameRun.Server.AddSoldier(a.mPlayer, 9, 40);
			a.mPlayer.DBattleTeam = new byte[] { 1, 2, 3, 4, 5, 0, 0, 0, 0, 0 };
			a.mPlayer.LeadPower = 100;
		}))
		{
			aRun.Tap("MainUi_Up/UpBtn/GoFightBtn");
			aRun.Do("wait 3");
			aRun.Tap("MainUi_Up/UpBtn/AttackBtn");
			aRun.Assert(aRun.WaitFor("Main Team"), "no castle team choice");
			aRun.Do("wait 1");
			aRun.Tap("FriendSelect/Frame/Frame1");
			aRun.Assert(aRun.WaitFor("Enemy power"), "no castle team");
			aRun.Do("wait 1");
			aRun.Tap("PVPTeamBuild/OkBtn");
			for (int aStage = 0; aStage < 2; aStage++)
			{
				aRun.Assert(aRun.WaitUntil(() => aRun.Get("Puzzle.Self") != null && aRun.Get("Puzzle.Self.mSiegePvEState").ToString() == "Prepare", 120), "stage " + aStage + " does not wait for its start");
				aRun.Tap("Puzzle/StartBtn");
			}
			aRun.Assert(aRun.WaitFor("Word_SecondWar: <color=#000000>Gate of Xuchang~", 240), "no castle reward");
			aRun.Assert(aRun.WaitFor("Word_Coins_Num: <color=#000000>100<") && aRun.WaitFor("Word_EXP_Num: <color=#000000>10<"), "the reward shows no silver or reputation");
			aRun.Do("wait 1");
			aRun.Tap("ClearReward/WhiteBg");
			aRun.Assert(aRun.WaitForObject("MainUi_Down/KachaBtn"), "no castle lobby");
			Assert.Equal(40101, aAcc.mPlayer.NPID);
			Assert.Equal(10u, aAcc.mPlayer.Reputation);
			Assert.Equal(100, aAcc.mPlayer.SMoney);

			aRun.Do("wait 1");
			aRun.Tap("MainUi_Down/KachaBtn");
			aRun.Assert(aRun.WaitFor("Castle Prizes"), "no prize list");
			aRun.Do("wait 1");
			aRun.Tap("Frame/Frame#1");     // the castle row; the hero row is Frame#2
			aRun.Tap("WarPrizeDetail/BoxBtn_1");
			aRun.Assert(aRun.WaitFor("WarPrizeEnd/Word_Gold_Num: 100") && aRun.WaitFor("WarPrizeEnd/Word_Silver_Num: 50"), "the box gives no prize");
			aRun.Tap("WarPrizeEnd/OkBtn");
			Assert.Equal(150, aAcc.mPlayer.SMoney);
			aRun.Do("wait 1");
			aRun.Tap("WarPrizeDetail/BoxBtn_1");
			aRun.Assert(aRun.WaitFor("Main_Word: <color=#FFFFFF>There is no prize box"), "a spent box is not refused");
		}
	}

	// A new player's day starts a login gift series: the teacher of the activity button hands out its first gift;
	// the next one needs its minutes of play on the server's clock, and asked for earlier it is refused with the time left.
	[Fact]
	public void LoginGiftIsGivenOnceAndTheNextWaitsForItsTime()
	{
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a => aAcc = a))
		{
			aRun.Tap("MainUi_Up/UpBtn/PVPBtn");     // the activity button, made after the arena's from its copy
			aRun.Assert(aRun.WaitFor("TeachPage/Text(Clone): <color=#000000>Today's login gift"), "no teacher");
			aRun.Do("wait 1", "click TeachPage");
			aRun.Assert(aRun.WaitFor("10000 Gold、\\n30 Jewels"), "the teacher does not show the gift");
			aRun.Do("wait 1", "click TeachPage");
			aRun.Assert(aRun.WaitFor("Word_Coin_Num: 10000") && aRun.WaitFor("Word_Jewel_Num: 30"), "the gift is not given");
			Assert.Equal(10000, aAcc.mPlayer.Money);
			Assert.Equal(254, aAcc.mPlayer.KeepData.LoginGiftMark);

			aRun.Do("wait 130");    // the client's two minutes of play pass; the server's clock has not
			aRun.Tap("MainUi_Up/UpBtn/PVPBtn");
			aRun.Do("wait 2", "click TeachPage", "wait 2");
			aRun.Assert(aRun.WaitFor("Main_Word: <color=#FFFFFF>The activity gift is not\\nready yet."), "the early gift is not refused");
			Assert.Equal(254, aAcc.mPlayer.KeepData.LoginGiftMark);
			Assert.Equal(10000, aAcc.mPlayer.Money);
		}
	}

	// Stamina comes back a point each 5 minutes of the server's clock: a player who spent it logs in 7.5 minutes
	// later with a point back and the time left to the next, and enters the first stage with it
	[Fact]
	public void StaminaComesBackEachFiveMinutesAndEntersAStage()
	{
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a => { aAcc = a; a.mPlayer.Energy = 2; SetClock(10.125); }))
		{
			aRun.Assert(aRun.WaitFor("Word_STA_Num: 3/120") && aRun.WaitFor("Word_Time_Num: 02:"), "no point back, or not the time to the next");
			ToFriendHelp(aRun);
			IntoStage(aRun, "FriendHelp/Frame/Frame");
			Assert.Equal(3, aAcc.mPlayer.Energy);
		}
		SetClock(10);
	}

	// The day's counts turn on the server's clock: a player who used them before midnight finds
	// them reset (as the client resets them at 4:00 and 0:00) and a fresh login gift series at its log-in after 4:00
	[Fact]
	public void DayCountsAreResetAtTheNextLogInAfterFour()
	{
		TAccount aAcc = null;
		GameRun aRun = Lobby(a =>
		{
			aAcc = a;
			a.mPlayer.BEC = a.mPlayer.NPNum = a.mPlayer.SPNum = a.mPlayer.HPNum = a.mPlayer.YHSPNum = a.mPlayer.RFCTN = a.mPlayer.BPVPCHNum = 2;
			a.mPlayer.PushMapTBoxMark[0] = a.mPlayer.DayMark[0] = 3;
			a.mPlayer.KeepData.LoginGiftMark = 0;
		}, 23.9);
		aRun.Dispose();
		SetClock(28.1);
		using (aRun = SocialJobTests.Again(aRun))
		{
			TBaseType aPlayer = FromGame<TBaseType>(aRun.Get("GManData.mPlayer"));
			foreach (TBaseType aSeen in new[] { aAcc.mPlayer, aPlayer })
			{
				Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 0, 0 }, new int[] { aSeen.BEC, aSeen.NPNum, aSeen.SPNum, aSeen.HPNum, aSeen.YHSPNum, aSeen.RFCTN, aSeen.BPVPCHNum, aSeen.DFNum });
				Assert.Equal((255, 255, 0, 255), (aSeen.PushMapTBoxMark[0], aSeen.PushMapTBoxMark[1], aSeen.DayMark[0], aSeen.KeepData.LoginGiftMark));
			}
		}
		SetClock(10);
	}

	// From noon the activity button gives its gift once a day; then it opens the limited-time stages
	[Fact]
	public void NoonActivityGiftIsGivenOnceAndThenOpensTheLimitedStages()
	{
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a => { aAcc = a; a.mPlayer.KeepData.LoginGiftMark = 0; }, 12.1))
		{
			aRun.Tap("MainUi_Up/UpBtn/PVPBtn");     // the activity button, made after the arena's from its copy
			aRun.Do("wait 2", "click TeachPage", "wait 2");
			aRun.Assert(aRun.WaitFor("Word_Jewel_Num: 30"), "the activity gift is not given");
			Assert.Equal(30u, aAcc.mPlayer.KeepData.Diamond);
			Assert.Equal(2, aAcc.mPlayer.UGEAy[0]);
			aRun.Do("wait 2");
			aRun.Tap("MainUi_Up/UpBtn/PVPBtn");
			aRun.Assert(aRun.WaitFor("MainWar/Frame/Frame/Word_WarName: <color=#ffff99>Treasure Raid"), "the taken gift's button does not open the limited-time stages");
		}
		SetClock(10);
	}

	// Lobby -> the limited-time chapters (the battle list's kind button) -> its first stage's team confirmation
	static void ToLimitedStage(GameRun iRun)
	{
		iRun.Assert(iRun.WaitUntil(() => iRun.Get("MMapChanSys.Self.mScene").ToString() == "Lobby"), "no lobby");
		iRun.Tap("MainUi_Down/FightBtn");
		iRun.Assert(iRun.WaitFor("MainWar/Frame/Frame/Word_WarName"), "no chapter list");
		iRun.Do("wait 1");
		if (!iRun.Screen().Contains("Treasure Raid"))     // the list shows the kind last chosen
			iRun.Tap("MainUi_Title/RightBtn");
		iRun.Assert(iRun.WaitFor("Treasure Raid"), "no limited-time chapter");
		iRun.Do("wait 1");
		iRun.Tap("MainWar/Frame/Frame");
		iRun.Assert(iRun.WaitFor("Bandit Hoard"), "no limited-time stage");
		iRun.Do("wait 1");
		iRun.Tap("SecondWar/Frame/Frame1");
		iRun.Assert(iRun.WaitFor("FriendHelp/Frame/Frame/Word_PlayerName"), "no helper list");
		iRun.Do("wait 1");
		iRun.Tap("FriendHelp/Frame/Frame");
		iRun.Tap("SoldierInfo/Page_2/OkBtn");
		iRun.Assert(iRun.WaitFor("WarConfirm/Word_SecondWar: <color=#000000>Bandit Hoard"), "no team confirmation");
		iRun.Do("wait 1");
	}

	// A VIP sweeps a limited-time stage played once today: the reward comes without a battle; the next sweep waits
	// for its cooldown or pays it in jewels; the stage's plays a day run out.
	[Fact]
	public void LimitedStageSweepPaysItsCooldownAndEndsWithThePlays()
	{
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a =>
		{
			aAcc = a;
			a.mPlayer.KeepData.AddDia = 60;
			a.mPlayer.KeepData.VIP = 1;
			a.mPlayer.KeepData.Diamond = 50;
			a.mPlayer.BPSAy[0] = new TBonusPlaySaveData { WID = 20001, Count = 1 };
		}))
		{
			ToLimitedStage(aRun);
			aRun.Tap("WarConfirm/mClearStageBtn");
			aRun.Assert(aRun.WaitFor("ClearReward/Word_SecondWar: <color=#000000>Bandit Hoard~", 300), "no sweep reward");
			aRun.Assert(aRun.WaitFor("Word_Coins_Num: <color=#000000>" + FromGame<TMissonResultSave>(aRun.Get("GMsgWar.mBonusData")).MN + "<"), "the sweep reward shows no money");
			Assert.Equal(2, aAcc.mPlayer.BPSAy[0].Count);
			Assert.Equal(115, aAcc.mPlayer.Energy);
			aRun.Do("wait 1");
			aRun.Tap("ClearReward/WhiteBg");

			ToLimitedStage(aRun);
			aRun.Tap("WarConfirm/mClearStageBtn");
			aRun.Assert(aRun.WaitFor("Sweep cooldown: 10 min.\\nPay 10 jewels"), "the cooldown does not stop the sweep");
			aRun.Tap("InfoBox/SystemFrame/Button_2");
			aRun.Assert(aRun.WaitFor("ClearReward/Word_SecondWar: <color=#000000>Bandit Hoard~", 300), "the paid sweep gives no reward");
			Assert.Equal(40u, aAcc.mPlayer.KeepData.Diamond);
			Assert.Equal(3, aAcc.mPlayer.BPSAy[0].Count);
			aRun.Do("wait 1");
			aRun.Tap("ClearReward/WhiteBg");

			aRun.Assert(aRun.WaitUntil(() => aRun.Get("MMapChanSys.Self.mScene").ToString() == "Lobby"), "no lobby");
			aRun.Tap("MainUi_Down/FightBtn");
			aRun.Tap("MainWar/Frame/Frame");
			aRun.Assert(aRun.WaitFor("Frame1/Reqution: <color=#FFFFFF> challenged: none left"), "the plays are not counted");
			aRun.Do("wait 1");
			aRun.Tap("SecondWar/Frame/Frame1");
			aRun.Assert(aRun.WaitFor("No plays left today for\\nthis stage."), "a stage played out is not refused");
		}
	}

	// The battle list's kind button goes from the normal to the limited-time and the hero stages and back; a hero
	// stage needs its reputation; one fought with a stage helper pays the helper's gold and gives the server's reward.
	[Fact]
	public void HeroStageIsFoughtWithAStageHelperFromTheThirdKindOfList()
	{
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a => { aAcc = a; a.mPlayer.Reputation = 1500; a.mPlayer.Money = 1000; a.mPlayer.ItemAy[0].Lv = 40; }))
		{
			aRun.Tap("MainUi_Down/FightBtn");
			foreach (string aChapter in new[] { "Yellow Turban Rebellion", "Treasure Raid", "Heroes of Jing", "Yellow Turban Rebellion", "Treasure Raid", "Heroes of Jing" })
			{
				if (aChapter != "Yellow Turban Rebellion" || aRun.Screen().Contains("Heroes"))
					aRun.Tap("MainUi_Title/RightBtn");
				aRun.Assert(aRun.WaitFor("MainWar/Frame/Frame/Word_WarName: <color=#ffff99>" + aChapter), "the kind button does not lead to " + aChapter);
				aRun.Do("wait 1");
			}
			aRun.Tap("MainWar/Frame/Frame");
			aRun.Assert(aRun.WaitFor("SecondWar/Frame/Frame/Word_WarName: <color=#ffff99>Zhang Fei's Trial"), "no hero stages");
			aRun.Do("wait 1");
			aRun.Tap("SecondWar/Frame/Frame");
			aRun.Assert(aRun.WaitFor("Not enough reputation."), "a hero stage above the reputation is not refused");
			aRun.Do("wait 1", "click InfoBox/SystemFrame/Button_2", "wait 1");
			aRun.Tap("SecondWar/Frame/Frame1");
			aRun.Assert(aRun.WaitFor("FriendHelp/Frame/Frame/Word_PlayerName"), "no stage helpers");
			aRun.Do("wait 1");
			aRun.Tap("FriendHelp/Frame/Frame");
			aRun.Tap("SoldierInfo/Page_2/OkBtn");
			aRun.Assert(aRun.WaitFor("WarConfirm/Word_SecondWar: <color=#000000>Guan Yu's Trial"), "no team confirmation");
			aRun.Do("wait 1");
			aRun.Tap("WarConfirm/OkBtn");
			aRun.Tap("Speed(Clone)/Speed");        // the hero stage plays itself; its speed button runs it faster
			Assert.Equal(1, (int)(byte)aRun.Get("Puzzle.Self.mAllFightSpeed.PvEFightSpeedIdx"));
			aRun.Assert(aRun.WaitFor("ClearReward/Word_SecondWar: <color=#000000>Guan Yu's Trial~", 300), "no clear reward");
			TMissonResultSave aBonus = FromGame<TMissonResultSave>(aRun.Get("GMsgWar.mBonusData"));
			aRun.Assert(aRun.WaitFor("Word_Coins_Num: <color=#000000>" + aBonus.MN + "<"), "the reward screen does not show the money");
			Assert.Equal(500 + aBonus.MN, aAcc.mPlayer.Money);
			Assert.Equal(110, aAcc.mPlayer.Energy);
		}
	}

	// A new player's tutorial (lord Liu Bei, whose wood team gets no orb of its element from the guided drags)
	// leads to its first battle; its guided drags clear lines on the fixed board of
	// the teaching table (the line search, the fall and the refill of UpdatePvEState's Determine and Down states), the
	// battle is won and the tutorial's reward shows. The tutorial goes on on the client's own data: the first award
	// (the lord's weapon) is equipped, a second battle teaches the enemies' count and the lord's skill, two more awards,
	// a power mix with the lord's copy; picking a recruit machine ends it, and the server gives the beginner's data.
	[Fact]
	public void TutorialRunsFromItsBattlesAndAwardsToTheFirstRecruit()
	{
		SetClock(10);
		TAccount aAcc = null;
		using (GameRun aRun = new GameRun())
		{
			aRun.ToLobby(a => aAcc = a, "Tester", 9);
			aRun.Assert(aRun.WaitFor("Tap Fight to go to"), "no tutorial in the lobby");
			aRun.Tap("MainUi_Down/FightBtn");
			foreach (string[] aStep in new[] { new[] { "Training Grounds", "MainWar/Frame/Frame" }, new[] { "Drill 1", "SecondWar/Frame/Frame" },
				new[] { "Tutor", "FriendHelp/Frame/Frame" }, new[] { "Details", "SoldierInfo/Page_2/OkBtn" }, new[] { "Team 1", "WarConfirm/OkBtn" } })
			{
				aRun.Assert(aRun.WaitFor(aStep[0]), "no " + aStep[0]);
				aRun.Do("wait 1");
				aRun.Tap(aStep[1]);
			}
			aRun.Assert(aRun.WaitUntil(() => State(aRun) == "WaitSelectAuto"), "no auto or manual choice");
			aRun.Tap("AutoFight(Clone)/FightBtn_2");
			aRun.Assert(aRun.WaitFor("Drag an orb"), "the teacher does not teach the drag");
			for (int i = 0; i < 4; i++)
				aRun.Do("wait 2", "click HowToPlay/Teacher");
			aRun.Do("wait 2");
			Assert.Equal("HDRRHR DDGLDB GHBHRD DBGLBH DLRLBH", Board(aRun));

			// three fires in the top row vanish; the teaching table drops dark, light and wood into the gap
			aRun.Do("drag ElementBtn5 ElementBtn4");
			aRun.Assert(aRun.WaitFor("Heart orbs"), "the first drag does not end its turn");
			Assert.Equal("HDDLGH DDGLDB GHBHRD DBGLBH DLRLBH", Board(aRun));

			// four darks down the left column vanish, the heart above falls to the bottom, four new orbs fill the top
			aRun.Do("wait 1", "click Wall01/Enemy1", "wait 2", "drag ElementBtn7 ElementBtn13 ElementBtn12");
			aRun.Assert(aRun.WaitFor("Tap a soldier"), "the second drag does not end its turn");
			Assert.Equal("BDDLGH GHGLDB BGBHRD BBGLBH HLRLBH", Board(aRun));

			aRun.Do("wait 1", "click HowToPlay/Teacher", "wait 2", "drag ElementBtn25 ElementBtn26 ElementBtn20 ElementBtn14 ElementBtn15");
			aRun.Assert(aRun.WaitFor("ClearReward/Word_SecondWar: <color=#000000>Drill 1~"), "no tutorial reward");
			aRun.Assert(aRun.WaitFor("Word_EXP_Num: <color=#000000>16<"), "the tutorial reward shows no experience");
			aRun.Assert(aRun.WaitUntil(() => aRun.Get("MNewUserGuide.Self.mStep").ToString() == "Lobby_Step_Run2_1"), "the tutorial does not go on in the lobby");

			aRun.Tap("MainUi_Up/UpBtn/GiftBtn");
			TakeFirstAward(aRun, "Equip your lord's new\\nweapon. Tap Soldiers.");
			foreach (string aTap in new[] { "MainUi_Down/SoldierBtn", "Soldier/Frame/3_ToolBtn", "Grid/0001_0009_0000000000_Soldier", "SoldierInfo/Page_1/ToolBtn", "SoldierToolInfo/Tool0", "SoldierList/Frame/Tool0" })
				aRun.Do("wait 2", "click " + aTap);
			aRun.Assert(aRun.WaitFor("Let's fight again.\\nTap Fight.") && aRun.WaitFor("Word_Water_Num: 44"), "the weapon is not equipped");

			aRun.Tap("MainUi_Down/FightBtn");
			foreach (string aTap in new[] { "MainWar/Frame/Frame", "SecondWar/Frame/Frame", "FriendHelp/Frame/Frame", "SoldierInfo/Page_2/OkBtn", "WarConfirm/OkBtn" })
				aRun.Do("wait 2", "click " + aTap);
			aRun.Assert(aRun.WaitUntil(() => State(aRun) == "WaitSelectAuto"), "no second battle");
			aRun.Tap("AutoFight(Clone)/FightBtn_2");
			aRun.Assert(aRun.WaitFor("Enemies attack when"), "the teacher does not teach the enemies' count");
			aRun.Do("wait 2", "click HowToPlay/Teacher", "wait 2", "drag ElementBtn23 ElementBtn22 ElementBtn21 ElementBtn15 ElementBtn9 ElementBtn3 ElementBtn2");
			aRun.Assert(aRun.WaitFor("Use the element"), "the third guided drag does not end its turn");
			aRun.Do("wait 2", "click HowToPlay/Teacher", "wait 2", "drag ElementBtn20 ElementBtn19");
			aRun.Assert(aRun.WaitFor("Your lord's skill is"), "the teacher does not teach the skill");
			aRun.Do("wait 2", "click PetBtn0/SoldierFrame");
			aRun.Tap("InfoBox/SystemFrame/Button_2");
			aRun.Assert(aRun.WaitFor("ClearReward/Word_SecondWar: <color=#000000>Drill 2~") && aRun.WaitFor("Word_EXP_Num: <color=#000000>30<"), "the skill does not win the second battle");

			aRun.Assert(aRun.WaitUntil(() => aRun.Get("MNewUserGuide.Self.mStep").ToString() == "Lobby_Step_Run2_1"), "the tutorial does not go on after the second battle");
			aRun.Tap("MainUi_Up/UpBtn/GiftBtn");
			TakeFirstAward(aRun, "Newcomer gift");
			TakeFirstAward(aRun, "Now make your\\nsoldiers stronger.");
			foreach (string aTap in new[] { "MainUi_Down/SoldierBtn", "Soldier/Frame/3_ToolBtn", "Grid/0001_0009_0000000000_Soldier", "SoldierInfo/Page_1/MixBtn", "Grid/0002_0009_0000000000_Soldier", "SellSoldier/OkBtn" })
				aRun.Do("wait 2", "click " + aTap);
			aRun.Assert(aRun.WaitFor("Press Mix to power up"), "the lord's copy is not the mix's material");
			aRun.Do("wait 1", "click HowToPlay/Teacher", "wait 2", "click PowerMix/MixBtn");
			aRun.Assert(aRun.WaitFor("Your lord grew"), "no mix");
			aRun.Do("wait 2", "click HowToPlay/Teacher", "wait 2", "click HowToPlay/Teacher");
			aRun.Assert(aRun.WaitFor("recruit new heroes"), "no recruit lesson");
			aRun.Tap("MainUi_Down/KachaBtn");
			aRun.Assert(aRun.WaitForObject("Kacha_2/Frame/Frame_1") && aRun.WaitUntil(() => !aRun.Screen().Contains("LoadText")), "no recruit screen");
			aRun.Do("click Kacha_2/Frame/Frame_1");
			aRun.Assert(aRun.WaitUntil(() => GMark.Is(aAcc.mPlayer.GameMark, 1)), "the tutorial's end is not sent");
			aRun.Assert(aRun.WaitUntil(() => (ushort)aRun.Get("GManData.mPlayer.LV") == 3), "the client does not take the beginner's data");
			// the beginner's data: Lv 3, an edict, the role's soldiers in a team of five
			Assert.Equal((3, 1, 232, 5), (aAcc.mPlayer.LV, (int)aAcc.mPlayer.Edicts, (int)aAcc.mPlayer.ItemAy[1].ID, (int)aAcc.mPlayer.TeamDataAy[0].DataAy[4]));
			// that team fits the beginner's leadership: the first stage after the tutorial starts
			aRun.Tap("KachaLobby/BackBtn");
			ToFriendHelp(aRun);
			IntoStage(aRun, "FriendHelp/Frame/Frame");
		}
	}

	// The award list's first row taken, its message closed
	static void TakeFirstAward(GameRun iRun, string iNext)
	{
		iRun.Assert(iRun.WaitForObject("Award/Frame/Frame#1/Word_PlayerName"), "no award");
		iRun.Do("wait 1", "click Award/Frame/Frame#1");
		iRun.Tap("InfoBox/SystemFrame/Button_2");
		iRun.Assert(iRun.WaitFor(iNext), "the award does not lead to " + iNext);
	}

	// The board's rows, top to bottom, one letter an orb: G wood, R fire, B water, D dark, L light, H heart
	static string Board(GameRun iRun)
	{
		Array aBoard = (Array)iRun.Get("Puzzle.Self.mElement");
		string aRows = "";
		for (int j = 5; j < 10; j++)
		{
			for (int i = 0; i < 6; i++)
				aRows += "GRBDLH"[(int)aBoard.GetValue(i, j) - 1];
			aRows += j < 9 ? " " : "";
		}
		return aRows;
	}

	// A game struct read across the load contexts, by its JSON
	static T FromGame<T>(object iGameValue)
	{
		return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(Newtonsoft.Json.JsonConvert.SerializeObject(iGameValue));
	}
}
