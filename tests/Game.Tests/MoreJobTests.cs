using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using GameServer;
using Xunit;

// Spar with a friend, chat (group channel, linked soldier), gacha draws, jewels by in-app purchase
// (Google Play, MyCard East), prepaid card pages.
public class MoreJobTests
{
	// Logged in past the new-player teaching, the lobby loaded
	static GameRun InLobby(string iName, Action<TAccount> iSetup = null)
	{
		GameRun aRun = new GameRun();
		aRun.ToLobby(a => { GMark.Is(ref a.mPlayer.GameMark, 1, true); iSetup?.Invoke(a); }, iName);
		aRun.Assert(aRun.WaitUntil(() => aRun.Get("MMapChanSys.Self.mScene").ToString() == "Lobby"), "the lobby did not finish loading");
		return aRun;
	}

	static TAccount Account(GameRun iRun) { return GameRun.Server.mAccountAy.Find(a => a.mAccount == iRun.DeviceID); }

	// A machine row of the recruit screen, then its machine in the 3D lobby (each once the loading screen is gone)
	static void ToMachine(GameRun iRun, string iRow)
	{
		iRun.Assert(iRun.WaitForObject("Kacha_2/Frame/" + iRow) && iRun.WaitUntil(() => !iRun.Screen().Contains("LoadText")), "no recruit screen");
		iRun.Do("click Kacha_2/Frame/" + iRow);
		iRun.Assert(iRun.WaitFor("KachaLobby/Word_Title: ") && iRun.WaitUntil(() => !iRun.Screen().Contains("LoadText")), "no machine");
		iRun.Tap("KachaLobby/KachaBtn");
	}

	// A rare draw for 150 jewels shows the soldier the server gave and counts a merit; back in the lobby
	// the soldier is in the player's box. Another player's chat announces it in the system channel (the group
	// channel lists no one), and the message opens the soldier's detail.
	[Fact]
	public void RareDrawRecruitsASoldierThatTheChatLinks()
	{
		using (GameRun aAnn = InLobby("Ann"))
		using (GameRun aBob = InLobby("Bob", a => a.mPlayer.KeepData.Diamond = 500))
		{
			aBob.Tap("MainUi_Down/KachaBtn");
			ToMachine(aBob, "Frame_1");
			aBob.Assert(aBob.WaitFor("Spend 150 jewels for a\\nrare draw?"), "no draw offer");
			aBob.Do("click InfoBox/SystemFrame/Button_2");
			aBob.Assert(aBob.WaitFor("Word_Jewel_Num: 350"), "the jewels are not taken");
			TSaveItem aGot = Account(aBob).mPlayer.ItemAy[1];
			string aName = (string)aBob.Call("TUITextManager.Self", "GetUIText", GameRun.Member(aBob.Call("TFileMonster.Self.mMonster", "FindData", aGot.ID), "NameID"));
			aBob.Assert(aGot.ID != 0 && aBob.WaitFor("KachaOpen/Word: " + aName), "the drawn soldier is not shown");
			aBob.Do("click KachaTouchScreen");
			aBob.Tap("KachaLobby/BackBtn");
			aBob.Assert(aBob.WaitFor("Frame_1/Word_Num: 1/10"), "no merit for the draw");
			aBob.Tap("MainUi_Title/BackBtn");
			aBob.Assert(aBob.WaitUntil(() => (ushort)GameRun.Member(((Array)aBob.Get("GManData.mPlayer.ItemAy")).GetValue(1), "ID") == aGot.ID), "the soldier is not in the box");

			aAnn.Tap("MainUi_System");
			aAnn.Tap("ChatPage/Down/GroupBtn");
			aAnn.Assert(aAnn.WaitFor("ChatPage/Up/Word_Title: Group"), "no group channel");
			aAnn.Tap("ChatPage/Down/SystemBtn");
			aAnn.Assert(aAnn.WaitFor("Word_Talk: Congratulations! Bob\\ngot " + aName + "."), "the draw is not announced");
			aAnn.Do("click ChatPage/Frame/0");
			aAnn.Assert(aAnn.WaitFor("MainUi_Title/Word_Title: " + aName), "the link does not open the soldier");
		}
	}

	// Three friend-point ten-draws (1,000 points each) and three rare ten-draws (1,500 jewels, VIP 3, 11 soldiers)
	// give only the book's soldiers, each shown with its level and picture, into the player's box (the soldier table
	// also holds stages' formations and the level-up screen's portraits, never drawn).
	[Fact]
	public void TenDrawsGiveTheBooksSoldiers()
	{
		using (GameRun aRun = InLobby("Bob", a => { a.mPlayer.FShip = 3000; a.mPlayer.KeepData.Diamond = 4500; a.mPlayer.KeepData.AddDia = 1000;
			a.mPlayer.KeepData.VIP = 3; a.mPlayer.MaxBoxNum = 70; a.mPlayer.MaxEBoxNum = 70; }))
		{
			aRun.Tap("MainUi_Down/KachaBtn");
			foreach (string aMachine in new[] { "Frame_3", "Frame_3", "Frame_3", "Frame_2/OkBtn", "Frame_2/OkBtn", "Frame_2/OkBtn" })
			{
				ToMachine(aRun, aMachine);
				aRun.Assert(aRun.WaitFor(aMachine == "Frame_3" ? "Spend 1,000 friend points\\nfor 10 draws?" : "Spend 1,500 jewels for 10"), "no ten-draw offer");
				aRun.Do("click InfoBox/SystemFrame/Button_2");
				aRun.Assert(aRun.WaitFor("Icon_0/SoldierFrame/LV"), "no draw shown");
				aRun.Do("wait 3");     // the icons fly in, then a touch closes them
				Assert.Equal(aMachine == "Frame_3" ? 10 : 11, aRun.Screen().Split('\n').Count(l => l.EndsWith("/SoldierFrame/LV: LV:1")));
				aRun.Do("click KachaTouchScreen");
				aRun.Tap("KachaLobby/BackBtn");
			}
			TSaveItem[] aBox = Array.FindAll(Account(aRun).mPlayer.ItemAy, s => s.ID != 0);
			Assert.Equal(64, aBox.Length);
			foreach (TSaveItem aSoldier in aBox)
				Assert.True((int)GameRun.Member(aRun.Call("TFileMonster.Self.mMonster", "FindData", aSoldier.ID), "MCN") > 0, "drew " + aSoldier.ID);
		}
	}

	// The machine refuses a draw without the jewels, ten draws below VIP 3, and a draw into a full soldier box
	// (offering slots); the server takes nothing.
	[Fact]
	public void DrawRefusals()
	{
		using (GameRun aRun = InLobby("Bob", a => { a.mPlayer.KeepData.Diamond = 100; a.mPlayer.FShip = 100; a.mPlayer.MaxBoxNum = 1; }))
		{
			aRun.Tap("MainUi_Down/KachaBtn");
			ToMachine(aRun, "Frame_1");
			aRun.Assert(aRun.WaitFor("Not enough jewels."), "a draw without the jewels");
			aRun.Do("click InfoBox/SystemFrame/Button_2", "click KachaLobby/BackBtn");
			ToMachine(aRun, "Frame_2/OkBtn");
			aRun.Assert(aRun.WaitFor("This needs VIP 3."), "ten draws below VIP 3");
			aRun.Do("click InfoBox/SystemFrame/Button_2", "click KachaLobby/BackBtn");
			ToMachine(aRun, "Frame_3");
			aRun.Tap("InfoBox/SystemFrame/Button_2");
			aRun.Assert(aRun.WaitFor("The soldier box is full."), "a draw into a full box");
			TBaseType aPlayer = Account(aRun).mPlayer;
			Assert.Equal((100u, 100u, (ushort)0), (aPlayer.KeepData.Diamond, aPlayer.FShip, aPlayer.ItemAy[1].ID));
		}
	}

	// The jewel store lists the Play products; an unpaid purchase is refused; a paid one (PayEachPurchase) is
	// verified by the server, which grants its jewels once: the same order again and a hand-made receipt are refused.
	[Fact]
	public void BuyJewelsOnlyWithAPaidReceipt()
	{
		using (GameRun aRun = InLobby("Bob", a => { a.mStoredValue = true; a.mPlayer.KeepData.Diamond = 5; }))
		{
			TKeepData Keep() => Account(aRun).mPlayer.KeepData;
			aRun.Tap("MainUi_Down/StoreBtn");
			aRun.Tap("Store/Frame/Frame_2");
			aRun.Assert(aRun.WaitFor("Word_Jewel: <color=#FFFF99>android.lorletix.puzzle.dm4000 </color>"), "no products");
			aRun.Tap("JewelStore/Frame/Frame_Banner/OkBtn");     // the 64 jewels
			aRun.Assert(aRun.WaitFor("The purchase could not be\\ncompleted."), "an unpaid purchase is not refused");
			Assert.Equal(5u, Keep().Diamond);

			aRun.Do("click InfoBox/SystemFrame/Button_2");
			PayEachPurchase(aRun);
			aRun.Tap("JewelStore/Frame/Frame_Banner/OkBtn");
			aRun.Assert(aRun.WaitFor("Purchase complete!") && aRun.WaitFor("Word_Jewel_Num: 69"), "the paid purchase is not granted");
			Assert.Equal((69u, 64u, (byte)1), (Keep().Diamond, Keep().AddDia, Keep().VIP));

			aRun.Do("click InfoBox/SystemFrame/Button_2");
			aRun.Tap("JewelStore/Frame/Frame_Banner/OkBtn");
			aRun.Assert(aRun.WaitFor("This purchase was cancelled."), "the same order is granted again");

			string aUid = Account(aRun).mPlayer.ManID.ToString(), aOrder = "order.1";
			Dictionary<string, string> aForm = new Dictionary<string, string> { { "uid", aUid }, { "serverno", "1" }, { "flow", "1" },
				{ "signature", aOrder }, { "message", "{\"orderId\":\"" + aOrder + "\",\"productId\":\"android.lorletix.puzzle.dm4000\"}" },
				{ "hash", (aUid + "11" + aOrder + "YOUR_PURCHASE_HASH_KEY").ToMD5().ToLower() } };
			using (HttpClient aHttp = new HttpClient())
				Assert.Equal("4", aHttp.PostAsync("http://127.0.0.1:" + GameRun.Server.mWebPort + "/googleaddpoint.aspx", new FormUrlEncodedContent(aForm)).Result.Content.ReadAsStringAsync().Result);
			Assert.Equal(69u, Keep().Diamond);
		}
	}

	// Google Play as a test has it: every purchase of this run is paid, with one order that the server has
	// registered as paid (the billing stand-in answers unpaid).
	static void PayEachPurchase(GameRun iRun)
	{
		string aOrder = "GPA." + Guid.NewGuid().ToString("N");
		lock (GameRun.Server)
			GameRun.Server.mPaidOrderAy.Add(aOrder);
		Assembly aGame = iRun.Get("TJewelStoreManager.Self.mUI").GetType().Assembly;
		Type aPurchaseType = aGame.GetType("GooglePurchase");
		MethodInfo aLater = aGame.GetType("PluginCallback").GetMethod("Later");
		MethodInfo aSucceeded = aGame.GetType("GoogleIABManager").GetMethod("PurchaseSucceeded", BindingFlags.NonPublic | BindingFlags.Static);
		Action<string> aPaid = iSku =>
		{
			object aPurchase = Activator.CreateInstance(aPurchaseType);
			aPurchaseType.GetProperty("productId").SetValue(aPurchase, iSku);
			aPurchaseType.GetProperty("signature").SetValue(aPurchase, "signed." + aOrder);
			aPurchaseType.GetProperty("originalJson").SetValue(aPurchase, "{\"orderId\":\"" + aOrder + "\",\"productId\":\"" + iSku + "\"}");
			aLater.Invoke(null, new object[] { (Action)(() => aSucceeded.Invoke(null, new[] { aPurchase })) });
		};
		aGame.GetType("GoogleIAB").GetField("sPurchase", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, aPaid);
	}

	// A run of the build for the channel iChannel (GAME_CHANNEL, an eDefineKind member)
	static void OnChannel(string iChannel, Action iRun)
	{
		Environment.SetEnvironmentVariable("GAME_CHANNEL", iChannel);
		try { iRun(); }
		finally { Environment.SetEnvironmentVariable("GAME_CHANNEL", null); }
	}

	// A card channel's store lists its card entries (TWMyCard: MyCard; Debug: MyCard, Dragon card, 98X); each
	// opens its card page with the card values of its table; Confirm sends nothing while a field is empty, and with
	// both the card company refuses the card: nothing is granted.
	[Fact]
	public void PointCardsAreRefused()
	{
		foreach ((string aChannel, string[] aCards) in new[] { ("Puzle_Android_TWMyCard", new[] { "MyCard" }),
			("Puzle_Android_Debug", new[] { "MyCard", "Dragon Card", "98X Card" }) })
			OnChannel(aChannel, () =>
			{
				using (GameRun aRun = InLobby("Bob", a => a.mPlayer.KeepData.Diamond = 5))
				{
					aRun.Tap("MainUi_Down/StoreBtn");
					for (int i = 0; i < aCards.Length; i++)
					{
						aRun.Assert(aRun.WaitFor("Word_TitleName: <color=#FFFF99>" + aCards[i] + "Confirm"), "no " + aCards[i] + " entry on " + aChannel);
						aRun.Tap("Store/Frame/Frame_2#" + (i + 1));
						aRun.Assert(aRun.WaitFor(aCards[i] + "  150  points，Buy  60   Jewels"), "no " + aCards[i] + " values");
						aRun.Do("type MyCardList/InputCardID 1234", "click MyCardList/Btn#1");
						aRun.Assert(!aRun.WaitFor("Wrong card number", 1), "a card was sent without its password");
						aRun.Do("type MyCardList/InputPassword 99", "click MyCardList/Btn#1");
						aRun.Assert(aRun.WaitFor("Wrong card number or\\npassword."), "the " + aCards[i] + " is not refused");
						aRun.Do("click InfoBox/SystemFrame/Button_2", "click MainUi_Title/BackBtn");
					}
					Assert.Equal(5u, Account(aRun).mPlayer.KeepData.Diamond);
				}
			});
	}

	// On MyCard East: the jewel entry calls the Java billing, whose page closes unpaid; back in focus the store
	// asks the server for its jewels, which are unchanged.
	[Fact]
	public void MyCardEastJewelsEndUnpaid()
	{
		OnChannel("Puzle_Android_TWMyCardEast", () =>
		{
			using (GameRun aRun = InLobby("Bob", a => { a.mStoredValue = true; a.mPlayer.KeepData.Diamond = 5; }))
			{
				aRun.Tap("MainUi_Down/StoreBtn");
				aRun.Tap("Store/Frame/Frame_2");
				aRun.Assert(aRun.WaitForLog("currentActivity.StartBilling(YOUR_BILLING_APP_ID, " + Account(aRun).mPlayer.ManID), "no Java billing");
				aRun.Assert(aRun.WaitForLog("Rec001_120 Kind=Gem Value=2"), "the jewels are not asked for after the billing");
				Assert.Equal(5u, Account(aRun).mPlayer.KeepData.Diamond);
			}
		});
	}

	// "Spar" in the friend list replays a practice fight with the friend's defence team and comes back to the
	// friend list; nothing changes on the server. Both teams are led by Sun Quan, whose formation deals his element.
	[Fact]
	public void SparWithAFriend()
	{
		string aDevice = Guid.NewGuid().ToString("N");
		TAccount aPal = GameRun.Server.AddPlayer(aDevice, aDevice, "Pal", 1);
		using (GameRun aRun = InLobby("Bob", a =>
		{
			a.mPlayer.FriendAy = new[] { new TBaseFriendDataType { ManID = aPal.mPlayer.ManID } };
			aPal.mPlayer.FriendAy = new[] { new TBaseFriendDataType { ManID = a.mPlayer.ManID } };
		}))
		{
			aRun.Tap("MainUi_Down/FriendBtn");
			aRun.Tap("Friend/Frame/Frame3");
			aRun.Tap("FriendList/Frame/Frame/SimulatePVPBtn");
			aRun.Assert(aRun.WaitUntil(() => aRun.Get("Puzzle.Self") != null), "no fight");
			aRun.Assert(aRun.WaitUntil(() => aRun.Get("Puzzle.Self") == null, 120) && aRun.WaitFor("FriendList/Frame/Frame/Word_PlayerName: Pal"), "not back to the friend list");
			Assert.Equal("Lobby", aRun.Get("MMapChanSys.Self.mScene").ToString());
			Assert.Equal((0u, 0u), (Account(aRun).mPlayer.Reputation, aPal.mPlayer.Reputation));
		}
	}
}
