using System;
using System.Linq;
using GameServer;
using Xunit;

// Soldiers and tools, stamina, soldier book, settings, account reset.
public class SoldierJobTests
{
	// A player past the tutorial, at the lobby with its buttons up: soldiers Sun Quan (slot 0, leader), Zhou Tai (2),
	// Lu Meng (3), Zhao Yun (5); tools Iron Sword (0), Leather Armor (1), an item (2); money, jewels and crystals.
	static GameRun Lobby(Action<TAccount> iSetup)
	{
		GameRun aRun = new GameRun();
		aRun.ToLobby(a =>
		{
			GMark.Is(ref a.mPlayer.GameMark, 1, true);
			a.mPlayer.Money = 10000;
			a.mPlayer.KeepData.Diamond = 100;
			a.mPlayer.MtarialAy = new byte[] { 5, 5, 5, 5, 5 };
			foreach (ushort aID in new ushort[] { 2, 3, 5 })
				GameRun.Server.AddSoldier(a.mPlayer, aID, 1);
			foreach (ushort aID in new ushort[] { 1, 4, 5 })
				GameRun.Server.AddTool(a.mPlayer, aID);
			iSetup(a);
		});
		aRun.Assert(aRun.WaitForObject("MainUi_Down/SoldierBtn"), "the lobby's buttons are not up");
		return aRun;
	}

	// The soldier list's icon of the soldier in the slot (its name holds the sort keys and the serial)
	static string Icon(GameRun iRun, TAccount iAccount, int iSlot)
	{
		string aKey = iAccount.mPlayer.ItemAy[iSlot].NumStack.ToString("0000000000") + "_Soldier/";
		iRun.Assert(iRun.WaitFor(aKey), "no icon for slot " + iSlot);
		string aLine = iRun.Screen().Split('\n').First(l => l.Contains(aKey));
		return aLine.Substring(aLine.IndexOf("Grid/"), aLine.IndexOf(aKey) + aKey.Length - 1 - aLine.IndexOf("Grid/"));
	}

	// The client's soldier in the slot
	static dynamic ClientItem(GameRun iRun, int iSlot)
	{
		return ((Array)iRun.Get("GManData.mPlayer.ItemAy")).GetValue(iSlot);
	}

	static void ToSoldierList(GameRun iRun, string iRow)
	{
		iRun.Tap("MainUi_Down/SoldierBtn");
		iRun.Tap("Soldier/Frame/" + iRow);
	}

	// The list (power-mix row), its sort button, a soldier's popup and its detail page
	[Fact]
	public void ListSortAndInspectASoldier()
	{
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a => aAcc = a))
		{
			ToSoldierList(aRun, "3_ToolBtn");
			aRun.Assert(aRun.WaitFor("SoldierList/Word_Info_2: 4 / 20") && aRun.WaitFor("RightBtn/Word: ID"), "no soldier list");
			aRun.Tap("MainUi_Title/RightBtn");
			aRun.Assert(aRun.WaitFor("RightBtn/Word: Series"), "the sort did not change");
			aRun.Tap(Icon(aRun, aAcc, 2));
			aRun.Assert(aRun.WaitFor("Word_SoldierName: Lu Meng") && aRun.WaitFor("Page_1/Word_HP_Num: 400") && aRun.WaitFor("Page_1/Word_ATK_Num: 120"), "no soldier popup");
			aRun.Assert(aRun.WaitFor("Page_1/Word_ATK: ATK") && aRun.WaitFor("Page_1/Word_ANA: RCV"), "the attack and recovery captions are swapped");
			aRun.Tap("SoldierInfo/Page_1/DetailBtn");
			aRun.Assert(aRun.WaitFor("MainUi_Title/Word_Title: Lu Meng") && aRun.WaitFor("AttackSkill/Word_Skill_1: Charge"), "no soldier detail");
		}
	}

	// Buy 5 soldier slots (30 jewels) and 5 tool slots (20); with too few jewels left the client refuses
	[Fact]
	public void ExpandTheBoxesWithJewels()
	{
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a => { aAcc = a; a.mPlayer.KeepData.Diamond = 45; }))
		{
			ToSoldierList(aRun, "3_ToolBtn");
			aRun.Tap("Grid/0003_0000_0000000000_Soldier");
			aRun.Assert(aRun.WaitFor("Buy 5 soldier slots for\\n30 jewels?"), "no soldier slot offer");
			aRun.Do("click InfoBox/SystemFrame/Button_2");
			aRun.Assert(aRun.WaitFor("SoldierList/Word_Info_2: 4 / 25"), "the soldier box did not grow");
			Assert.Equal(15u, aAcc.mPlayer.KeepData.Diamond);
			aRun.Do("click InfoBox/SystemFrame/Button_2", "click MainUi_Title/BackBtn");
			aRun.Tap("Soldier/Frame/4_SellSoldier");
			aRun.Tap("SoldierList/Frame/AddBtn");
			aRun.Do("click InfoBox/SystemFrame/Button_2");
			aRun.Assert(aRun.WaitFor("Not enough jewels"), "tool slots sold without the jewels");
			Assert.Equal(20, aAcc.mPlayer.MaxEBoxNum + aAcc.mPlayer.KeepData.BuyEBoxNum);
			Assert.Equal(15u, (uint)aRun.Get("GManData.mPlayer.KeepData.Diamond"));
		}
	}

	// Sell Zhou Tai and Lu Meng (SEC x Lv each: 200 + 200)
	[Fact]
	public void SellSoldiers()
	{
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a => aAcc = a))
		{
			ToSoldierList(aRun, "5_SoldierList");
			aRun.Tap(Icon(aRun, aAcc, 1));
			aRun.Tap(Icon(aRun, aAcc, 2));
			aRun.Assert(aRun.WaitFor("SellSoldier/Word_Select_Num: 400"), "no sale price");
			aRun.Tap("SellSoldier/OkBtn");
			aRun.Tap("SellSoldierConfirm/OkBtn");
			aRun.Assert(aRun.WaitFor("SellSoldier/Word_Own_Num: 2 / 20"), "the soldiers were not sold");
			Assert.Equal(10400, aAcc.mPlayer.Money);
			Assert.Equal(10400, aRun.Get("GManData.mPlayer.Money"));
			Assert.Equal(0, aAcc.mPlayer.ItemAy[1].ID + aAcc.mPlayer.ItemAy[2].ID);
		}
	}

	// Sun Quan eats Zhou Tai and Lu Meng through the list's popup and the power-mix screen
	static void MixSunQuan(GameRun iRun, TAccount iAcc)
	{
		ToSoldierList(iRun, "3_ToolBtn");
		iRun.Tap(Icon(iRun, iAcc, 0));
		iRun.Tap("SoldierInfo/Page_1/MixBtn");
		iRun.Assert(iRun.WaitFor("Word_Title: Materials"), "no material choice");
		iRun.Tap(Icon(iRun, iAcc, 1));
		iRun.Tap(Icon(iRun, iAcc, 2));
		iRun.Tap("SellSoldier/OkBtn");
		iRun.Assert(iRun.WaitFor("PowerMix/Word_MixEXP_Num: 400") && iRun.WaitFor("PowerMix/Word_Coin_Num: 200"), "no mix forecast");
	}

	// What the power-mix screen predicts (Lv 2 and its HP) is what the server grants
	[Fact]
	public void PowerMixGrantsWhatTheScreenPredicts()
	{
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a => aAcc = a))
		{
			MixSunQuan(aRun, aAcc);
			aRun.Assert(aRun.WaitFor("PowerMix/Word_LV_Num: <color=#80FC7A>2</color>"), "no predicted level");
			string aHp = aRun.Screen().Split('\n').First(l => l.Contains("PowerMix/Word_HP_Num:")).Split('>')[1].Split('<')[0];
			aRun.Tap("PowerMix/MixBtn");
			aRun.Assert(aRun.WaitFor("MixEnd/Word_LV_Num_2: 2") && aRun.WaitFor("MixEnd/Word_HP_Num_2: " + aHp), "the mix ended otherwise");
			TSaveItem aSun = aAcc.mPlayer.ItemAy[0];
			Assert.Equal(((byte)2, 400u, 9800), (aSun.Lv, aSun.Experience, aAcc.mPlayer.Money));
			Assert.Equal((2, 400, 9800), ((int)ClientItem(aRun, 0).Lv, (int)ClientItem(aRun, 0).Experience, (int)aRun.Get("GManData.mPlayer.Money")));
			Assert.Equal(0, aAcc.mPlayer.ItemAy[1].ID + aAcc.mPlayer.ItemAy[2].ID);
		}
	}

	// The server refuses a mix the player cannot pay for; the client shows why and keeps the materials
	[Fact]
	public void PowerMixWithoutTheMoneyIsRefused()
	{
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a => { aAcc = a; a.mPlayer.Money = 100; }))
		{
			MixSunQuan(aRun, aAcc);
			aRun.Tap("PowerMix/MixBtn");
			aRun.Assert(aRun.WaitFor("Not enough gold."), "the mix was not refused");
			Assert.Equal(((byte)1, 100, (ushort)2), (aAcc.mPlayer.ItemAy[0].Lv, aAcc.mPlayer.Money, aAcc.mPlayer.ItemAy[1].ID));
		}
	}

	// Shu Recruit (232) evolves into 233 with its two materials (41, 42) for STAR x 100 x MLLV = 2000; the
	// animation shows the soldier before (233's EID) and after
	[Fact]
	public void EvolveASoldier()
	{
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a => { aAcc = a; foreach (ushort aID in new ushort[] { 232, 41, 42 }) GameRun.Server.AddSoldier(a.mPlayer, aID, 1); }))
		{
			ToSoldierList(aRun, "3_ToolBtn");
			aRun.Tap(Icon(aRun, aAcc, 4));
			aRun.Tap("SoldierInfo/Page_1/UpBtn");
			aRun.Assert(aRun.WaitFor("PowerMixPro/MixBtn/Word_Coins_Num: <color=#66ffff>2000</color>"), "no evolve cost");
			aRun.Tap("PowerMixPro/MixBtn");
			aRun.Assert(aRun.WaitFor("MixEnd/Word_HP_Num_2: 400"), "no evolve result");
			Assert.Equal((ushort)233, aAcc.mPlayer.ItemAy[4].ID);
			Assert.Equal(233, (int)ClientItem(aRun, 4).ID);
			Assert.Equal(8000, aAcc.mPlayer.Money);
			Assert.Equal(8000, aRun.Get("GManData.mPlayer.Money"));
			Assert.Equal((232, 233), ((int)aRun.Get("TSoldierPowerMixManager.Self.mAnimationUI.mSoldierAvatar.mNPCID"), (int)aRun.Get("TSoldierPowerMixManager.Self.mAnimationUI.mSoldierAvatar2.mNPCID")));
			Assert.DoesNotContain("Exception", aRun.Log.ToString());
		}
	}

	// Put Lu Meng in team 1, pick team 2 to fight with, leave: the server keeps both
	[Fact]
	public void BuildTeams()
	{
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a => aAcc = a))
		{
			ToSoldierList(aRun, "1_TeamBuild");
			aRun.Assert(aRun.WaitFor("TeamBuild/Frame/Word_TotalCost_Num: <color=#FFFF99>8/21</color>"), "no team build");
			aRun.Tap("Team0/Soldier1");
			aRun.Assert(aRun.WaitFor("_Soldier/Word: Remove"), "no soldier list");
			aRun.Do("wait 1");
			aRun.Tap(Icon(aRun, aAcc, 2));
			aRun.Assert(aRun.WaitFor("Page_2/Word_SoldierName: Lu Meng"), "no soldier popup");
			aRun.Tap("SoldierInfo/Page_2/OkBtn");
			aRun.Assert(aRun.WaitFor("TeamBuild/Frame/Word_TotalCost_Num: <color=#FFFF99>14/21</color>"), "Lu Meng did not join");
			aRun.Do("click TeamBuild/Frame/PageBtn_2", "click MainUi_Title/BackBtn");
			aRun.Assert(aRun.WaitUntil(() => aAcc.mPlayer.FightTeamIDX == 1), "the fight team did not change");
			Assert.Equal(new byte[] { 1, 3, 0, 0, 0 }, aAcc.mPlayer.TeamDataAy[0].DataAy);
			aRun.Assert(aRun.WaitUntil(() => (byte)aRun.Get("GManData.mPlayer.FightTeamIDX") == 1), "the client did not change its fight team");
		}
	}

	// Lu Meng takes up the Iron Sword (ATK 120 + 20), then takes every tool off
	[Fact]
	public void EquipAndUnequipATool()
	{
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a => aAcc = a))
		{
			ToSoldierList(aRun, "3_ToolBtn");
			aRun.Tap(Icon(aRun, aAcc, 2));
			aRun.Tap("SoldierInfo/Page_1/ToolBtn");
			aRun.Assert(aRun.WaitFor("SoldierToolInfo/Frame/Word_Green_Num: 120"), "no equipment screen");
			aRun.Tap("SoldierToolInfo/Tool0");
			aRun.Tap("SoldierList/Frame/Tool0");
			aRun.Assert(aRun.WaitFor("SoldierToolInfo/Frame/Word_Green_Num: 140"), "the sword was not equipped");
			Assert.Equal((ushort)1, aAcc.mPlayer.ItemAy[2].EquipAy[0]);
			aRun.Tap("MainUi_Title/RightBtn");
			aRun.Assert(aRun.WaitFor("SoldierToolInfo/Frame/Word_Green_Num: 120"), "the sword was not taken off");
			Assert.Equal((ushort)0, aAcc.mPlayer.ItemAy[2].EquipAy[0]);
		}
	}

	// The tool list's sort, a tool's popup and its power-up by one level (500 money, 1 crystal, ATK 20 -> 30);
	// the next level is over the player's level: the server refuses and the client says so
	[Fact]
	public void SortAndPowerUpATool()
	{
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a => aAcc = a))
		{
			ToSoldierList(aRun, "4_SellSoldier");
			aRun.Tap("MainUi_Title/RightBtn");
			aRun.Assert(aRun.WaitFor("RightBtn/Word: ATK"), "the sort did not change");
			aRun.Tap("SoldierList/Frame/Tool0");
			aRun.Assert(aRun.WaitFor("Page_2/Word_SoldierName: Iron Sword"), "no tool popup");
			aRun.Tap("SoldierInfo/Page_2/DetailBtn");
			aRun.Assert(aRun.WaitFor("Frame_3/Word_ATK_Num: <color=#0022FF>30</color>") && aRun.WaitFor("MixBtn/Word_Coins_Num: 500"), "no power-up forecast");
			aRun.Tap("PowerMixPro/MixBtn");
			aRun.Do("click InfoBox/SystemFrame/Button_2");
			aRun.Assert(aRun.WaitFor("Tool powered up!"), "no power-up");
			Assert.Equal(((byte)1, 9500, (byte)4), (aAcc.mPlayer.EItemAy[0].AddLv, aAcc.mPlayer.Money, aAcc.mPlayer.MtarialAy[0]));
			Assert.Equal(9500, aRun.Get("GManData.mPlayer.Money"));
			aRun.Do("click InfoBox/SystemFrame/Button_2");
			aRun.Assert(aRun.WaitFor("MixBtn/Word_Coins_Num: 1000"), "no forecast for the next level");
			aRun.Do("click PowerMixPro/MixBtn", "click InfoBox/SystemFrame/Button_2");
			aRun.Assert(aRun.WaitFor("The target level is too\\nhigh."), "a power-up over the player's level was let through");
			Assert.Equal((byte)1, aAcc.mPlayer.EItemAy[0].AddLv);
		}
	}

	// Decompose the armor alone, then the sword and the item together; the crystals come as the screens show
	[Fact]
	public void DecomposeTools()
	{
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a => aAcc = a))
		{
			ToSoldierList(aRun, "4_SellSoldier");
			aRun.Assert(aRun.WaitFor("SoldierList/Word_Info_2: 3/20"), "no tool list");
			aRun.Tap("SoldierList/Frame/Tool1");
			aRun.Tap("SoldierInfo/Page_2/CancelBtn");
			aRun.Assert(aRun.WaitFor("SoldierSubIcon_1/SoldierFrame/Num: 1"), "no decompose forecast");
			aRun.Tap("PowerMixPro/MixBtn");
			aRun.Do("click InfoBox/SystemFrame/Button_2");
			aRun.Assert(aRun.WaitFor("Decompose complete!"), "the armor was not decomposed");
			Assert.Equal(((ushort)0, (byte)6), (aAcc.mPlayer.EItemAy[1].ID, aAcc.mPlayer.MtarialAy[1]));
			aRun.Do("click InfoBox/SystemFrame/Button_2");
			aRun.Assert(aRun.WaitFor("SoldierList/Word_Info_2: 2/20"), "not back at the tool list");
			aRun.Do("wait 1", "click MainUi_Title/BackBtn");
			aRun.Assert(aRun.WaitFor("MainUi_Title/Word_Title: Soldiers"), "no soldier menu");
			aRun.Tap("Soldier/Frame/6_MassDecompose");
			aRun.Assert(aRun.WaitFor("SellSoldier/Word_Select_Num: 0 / 10"), "no mass decompose list");
			aRun.Tap("SoldierList/Frame/Tool0");
			aRun.Tap("SoldierList/Frame/Tool2");
			aRun.Tap("SellSoldier/OkBtn");
			aRun.Tap("Dismantle/OkBtn");
			aRun.Assert(aRun.WaitFor("Decompose complete!"), "the tools were not decomposed");
			Assert.Equal(0, aAcc.mPlayer.EItemAy.Count(e => e.ID != 0));
			Assert.Equal(aAcc.mPlayer.MtarialAy, (byte[])aRun.Get("GManData.mPlayer.MtarialAy"));
		}
	}

	// A Feast (100 stamina) from the stamina popup; with none left the server refuses
	[Fact]
	public void RefillStamina()
	{
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a => { aAcc = a; a.mPlayer.UGEAy[2] = 1; a.mPlayer.Energy = 10; }))
		{
			aRun.Tap("STA/STABtn");
			aRun.Tap("STAInfo/Frame/UseBtn");
			aRun.Assert(aRun.WaitFor("Word_STA_Num: 110/120"), "no stamina");
			Assert.Equal(((ushort)110, (byte)0), (aAcc.mPlayer.Energy, aAcc.mPlayer.UGEAy[2]));
			aRun.Tap("STAInfo/Frame/UseBtn");
			aRun.Assert(aRun.WaitFor("Nothing changed."), "a missing item was used");
			Assert.Equal((ushort)110, aRun.Get("GManData.mPlayer.Energy"));
		}
	}

	// The book numbers soldiers by MCN and shows the lord chosen at creation (NO.1) as had; a soldier the player
	// has opens its detail page, whose fight power is labelled so
	[Fact]
	public void SoldierBook()
	{
		using (GameRun aRun = Lobby(a => { }))
		{
			aRun.Tap("Other/OtherBtn");
			aRun.Tap("ShowCode/Frame/Frame_2");
			aRun.Assert(aRun.WaitFor("Grid/SoldierFrame2/SoldierFrame/LV: NO.3") && aRun.WaitFor("Word_Title#1: Soldier Book"), "no soldier book");
			Assert.Equal(1, GameRun.Member(((Array)aRun.Get("TSoldierBookManager.Self.mUI.m_Soldier")).GetValue(0), "mIdx"));
			aRun.Tap("Grid/SoldierFrame2");
			aRun.Assert(aRun.WaitFor("Word_Array: NO.3") && aRun.WaitFor("Word_Title#1: Lu Meng") && aRun.WaitFor("InfoList/Word_MaxLV: Power:"), "no detail from the book");
		}
	}

	// Music off (settings) and other players hidden (game settings) hold in the next run on the same folder
	[Fact]
	public void SettingsHoldInTheNextRun()
	{
		string aUserPath, aDevice;
		using (GameRun aRun = Lobby(a => { }))
		{
			aUserPath = aRun.UserPath;
			aDevice = aRun.DeviceID;
			aRun.Tap("Other/OtherBtn");
			aRun.Tap("ShowCode/Frame/Frame_4");
			aRun.Tap("Setting/Frame/BGM/OffBtn");
			aRun.Tap("Setting/Frame/BackBtn");
			aRun.Tap("ShowCode/Frame/Frame_5");
			aRun.Tap("GameSetting/Frame/BGM/OffBtn");
			aRun.Tap("GameSetting/Frame/BackBtn");
			aRun.Assert(aRun.WaitFor("Frame_5/Word_TitleName"), "no other menu");
			Assert.False((bool)aRun.Get("MMusic.Self.mPlayMusic"));
		}
		using (GameRun aRun = new GameRun(aUserPath, aDevice))
		{
			aRun.ToTitle();
			Assert.False((bool)aRun.Call("TSettingManager.Self", "isMusicOn"));
			Assert.False((bool)aRun.Get("MMusic.Self.mPlayMusic"));
			Assert.False((bool)aRun.Call("TGameSettingManager.Self", "isOtherPlayer"));
		}
	}

	// Typing RESET deletes the player on the server and goes back to the title
	[Fact]
	public void ResetTheAccount()
	{
		TAccount aAcc = null;
		using (GameRun aRun = Lobby(a => aAcc = a))
		{
			aRun.Tap("Other/OtherBtn");
			aRun.Tap("ShowCode/Frame/Frame_3");
			aRun.Do("type Reset/Word_Name RESET");
			aRun.Tap("Reset/OkBtn");
			aRun.Assert(aRun.WaitForObject("StartBtn"), "no title after the reset");
			Assert.False(aAcc.mHavePlayer);
		}
	}
}
