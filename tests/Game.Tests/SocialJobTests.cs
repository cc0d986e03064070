using System;
using System.Collections;
using System.Reflection;
using GameServer;
using Xunit;

// Lobby, friends, chat, gacha, store, awards and gifts, other menu.
public class SocialJobTests
{
	// A player past the new-player teaching (no guide in the lobby)
	static void Taught(TAccount iAccount)
	{
		GMark.Is(ref iAccount.mPlayer.GameMark, 1, true);
	}

	// Logged in and in the lobby, the loading done
	static GameRun InLobby(string iName, Action<TAccount> iSetup = null)
	{
		GameRun aRun = new GameRun();
		aRun.ToLobby(a => { Taught(a); iSetup?.Invoke(a); }, iName);
		aRun.Assert(aRun.WaitUntil(() => aRun.Get("MMapChanSys.Self.mScene").ToString() == "Lobby"), "the lobby did not finish loading");
		return aRun;
	}

	// The same device and user folder (of a run that was quit) started again and logged in with its player
	internal static GameRun Again(GameRun iRun)
	{
		GameRun aRun = new GameRun(iRun.UserPath, iRun.DeviceID);
		aRun.ToTitle();
		aRun.Tap("StartBtn");
		aRun.Tap("ServerSelect/Frame_1");
		aRun.Assert(aRun.WaitUntil(() => aRun.Get("MMapChanSys.Self.mScene").ToString() == "Lobby"), "no lobby");
		return aRun;
	}

	static uint ManID(GameRun iRun) { return (uint)iRun.Get("GManData.mPlayer.ManID"); }

	// The welcome bulletin holds the lobby until OK; the HUD shows the player; a second player (another
	// device) appears in the lobby and is seen walking where that player tapped.
	[Fact]
	public void EnterTheLobbyAndSeeAnotherPlayerWalk()
	{
		GameRun.Server.mBulletinAy.Add("Double rewards today!");
		GameRun aBob = new GameRun();
		try
		{
			aBob.ToLobby(a => { Taught(a); a.mPlayer.Money = 777; a.mPlayer.KeepData.Diamond = 55; }, "Bob");
			aBob.Assert(aBob.WaitFor("Welcome/Word: Double rewards today!"), "no bulletin");
			GameRun.Server.mBulletinAy.Clear();
			Assert.Equal("ToLobby", aBob.Get("MMapChanSys.Self.mScene").ToString());
			aBob.Do("click Welcome/OkBtn");
			aBob.Assert(aBob.WaitUntil(() => aBob.Get("MMapChanSys.Self.mScene").ToString() == "Lobby"), "OK did not finish the lobby");
			foreach (string aText in new[] { "Word_Rank_Num: 1", "Word_STA_Num: 120/120", "Word_Coin_Num: 777", "Word_Jewel_Num: 55" })
				Assert.Contains(aText, aBob.Screen());
			using (GameRun aAnn = InLobby("Ann"))
			{
				aBob.Assert(aBob.WaitFor("Name: <color=#ffff00>Ann</color>"), "Ann does not show in Bob's lobby");
				aAnn.Do("click Plane/TouchPlane 2 -22.38 13");
				uint aAnnID = ManID(aAnn);
				aBob.Assert(aBob.WaitUntil(() => EndPoint(aBob, aAnnID) == "(2.0, -22.4, 13.0)"), "Bob does not see Ann walk");
			}
		}
		finally
		{
			GameRun.Server.mBulletinAy.Clear();
			aBob.Dispose();
		}
	}

	// Where the lobby's avatar of iManID walks to
	static string EndPoint(GameRun iRun, uint iManID)
	{
		foreach (object aPlayer in (IList)iRun.Get("MNpcManager.Self.mPlayerList"))
			if ((uint)aPlayer.GetType().GetField("MainID").GetValue(aPlayer) == iManID)
			{
				object aMove = aPlayer.GetType().GetField("RoleMove").GetValue(aPlayer);
				return aMove.GetType().GetField("mEndPoints", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(aMove).ToString();
			}
		return null;
	}

	// Search a player by ID and ask; the other accepts from the requests; both see each other in the
	// friend list; "Chat" opens a private chat with the friend; delete takes the friend off both lists.
	[Fact]
	public void MakeAFriendChatAndDelete()
	{
		using (GameRun aBob = InLobby("Bob"))
		using (GameRun aAnn = InLobby("Ann"))
		{
			aAnn.Tap("MainUi_Down/FriendBtn");
			aAnn.Tap("Friend/Frame/Frame2");
			aAnn.Do("type FriendSearch/Frame/Input " + ManID(aBob), "click FriendSearch/Frame/SearchBtn");
			aAnn.Assert(aAnn.WaitFor("FriendSearchEnd/Frame/Word_PlayerName: Bob"), "Bob was not found");
			aAnn.Do("click FriendSearchEnd/OkBtn");
			aAnn.Assert(aAnn.WaitFor("Friend request sent."), "no request sent");

			aBob.Assert(aBob.WaitFor("FriendBtn/Word_1: 1"), "Bob sees no request");
			aBob.Tap("MainUi_Down/FriendBtn");
			aBob.Tap("Friend/Frame/Frame");
			aBob.Assert(aBob.WaitFor("Frame_Friend/Word_PlayerName: Ann"), "Ann's request is not listed");
			aBob.Do("click FriendMail/Frame/Frame_Friend/AddBtn");
			aBob.Assert(aBob.WaitFor("You are now friends!"), "accepting failed");
			aBob.Do("click InfoBox/SystemFrame/Button_2", "click MainUi_Title/BackBtn");
			aBob.Tap("Friend/Frame/Frame3");
			aBob.Assert(aBob.WaitFor("FriendList/Frame/Frame/Word_PlayerName: Ann"), "Ann is not in Bob's friend list");
			aBob.Do("click FriendList/Frame/Frame/ChatBtn");
			aBob.Assert(aBob.WaitFor("SecretChat/Word_Name: <color=#000000>Ann</color>"), "no private chat with Ann");

			aAnn.Do("click InfoBox/SystemFrame/Button_2", "click MainUi_Title/BackBtn");
			aAnn.Tap("Friend/Frame/Frame3");
			aAnn.Assert(aAnn.WaitFor("FriendList/Frame/Frame/Word_PlayerName: Bob"), "Bob is not in Ann's friend list");
			aAnn.Do("click FriendList/Frame/Frame/DelBtn");
			aAnn.Assert(aAnn.WaitFor("Friend removed."), "deleting failed");
			Assert.Empty(GameRun.Server.mAccountAy.Find(a => a.mAccount == aBob.DeviceID).mPlayer.FriendAy);
			Assert.Empty(GameRun.Server.mAccountAy.Find(a => a.mAccount == aAnn.DeviceID).mPlayer.FriendAy);
		}
	}

	// A search for nobody and a request to a player whose friend list is full are refused with their boxes.
	[Fact]
	public void FriendSearchAndRequestRefusals()
	{
		TAccount aFull = GameRun.Server.AddPlayer("full" + Guid.NewGuid().ToString("N"), "password1234", "Full", 1);
		aFull.mPlayer.MaxFNum = 0;
		using (GameRun aAnn = InLobby("Ann"))
		{
			aAnn.Tap("MainUi_Down/FriendBtn");
			aAnn.Tap("Friend/Frame/Frame2");
			aAnn.Do("type FriendSearch/Frame/Input 99999", "click FriendSearch/Frame/SearchBtn");
			aAnn.Assert(aAnn.WaitFor("That player cannot be added."), "a search for nobody found someone");
			aAnn.Do("click InfoBox/SystemFrame/Button_2", "type FriendSearch/Frame/Input \b\b\b\b\b" + aFull.mPlayer.ManID, "click FriendSearch/Frame/SearchBtn");
			aAnn.Tap("FriendSearchEnd/OkBtn");
			aAnn.Assert(aAnn.WaitFor("That player's friend list\\nis full."), "a full friend list took the request");
			Assert.Empty(aFull.mPlayer.ASKFAy);
		}
	}

	// World chat reaches the others' chat and marquee; a player asks another to be friends and another blocks
	// from a world message; a private
	// message to a player who is away is kept and comes at the next log-in, where the block list read back drops
	// it; the saved private chats are read back too (MChatUI.LoadDataFromXml, through
	// GMsgChat.Send_OfflineFrequencies_Msg at log-in).
	[Fact]
	public void ChatWorldBlockAndPrivate()
	{
		string aBobName = "B" + Guid.NewGuid().ToString("N").Substring(0, 5);     // private messages go by name
		GameRun aBob = InLobby(aBobName);
		GameRun aAnn = InLobby("Ann");
		try
		{
			Say(aBob, "Hi");
			aAnn.Assert(aAnn.WaitFor("MainUi_System/Word#1: [World] " + aBobName + "：Hi"), "Ann's marquee does not show Bob's words");
			Say(aAnn, "Hello all");
			aAnn.Assert(aAnn.WaitFor("ChatPage/Frame/0/Word_Talk: <color=#000000>Hi</color>"), "Bob's words are not in Ann's chat");
			aBob.Assert(aBob.WaitFor("Frame/1/Word_Talk: <color=#000000>Hello all</color>"), "Ann's words are not in Bob's chat");
			aAnn.Do("click ChatPage/Up/PlusBtn", "click Frame/0/PlusBtn");     // add mode, then Bob's message: ask Bob
			aAnn.Assert(aAnn.WaitFor("Friend request sent."), "no friend request from the chat");
			aAnn.Do("click InfoBox/SystemFrame/Button_2");
			aBob.Do("click ChatPage/Up/LockBtn", "click Frame/1/PlusBtn");     // lock mode, then Ann's message: block Ann
			Assert.Equal(1, aBob.Get("MChatUI.mLockFriendList.Count"));
			aBob.Dispose();

			aAnn.Do("click ChatPage/Frame/0");      // a message opens a private chat with its speaker
			aAnn.Assert(aAnn.WaitFor("SecretChat/Word_Name: <color=#000000>" + aBobName + "</color>"), "no private chat with Bob");
			Say(aAnn, "Are you there?");
			aAnn.Assert(aAnn.WaitUntil(() => (int)aAnn.Get("MChatUI.mPrivateDataList.Count") == 1), "the private message was not taken");

			aBob = Again(aBob);
			aBob.Assert(aBob.WaitForLog("Rec_Chat_Msg"), "the message kept while away did not come");
			Assert.Equal(1, aBob.Get("MChatUI.mLockFriendList.Count"));
			Assert.Equal(0, aBob.Get("MChatUI.mPrivateDataList.Count"));
			aAnn.Dispose();
			aAnn = Again(aAnn);
			Assert.Equal(1, aAnn.Get("MChatUI.mPrivateDataList.Count"));
		}
		finally
		{
			aAnn.Dispose();
			aBob.Dispose();
		}
	}

	// The secret store sells tool slots for jewels (the price shown is what the server takes); without the
	// jewels the store refuses before asking; the VIP screen lists the levels; "Point Cards" opens the card web page.
	[Fact]
	public void StoreSecretGoodsVIPAndCardPage()
	{
		using (GameRun aRun = InLobby("Bob", a => a.mPlayer.KeepData.Diamond = 25))
		{
			aRun.Tap("MainUi_Down/StoreBtn");
			aRun.Tap("Store/Frame/Frame_3");
			aRun.Assert(aRun.WaitFor("Word_Prize: Price: 20 Jewels"), "no tool slots for 20 jewels");
			aRun.Do("click SecretStore/Frame/Frame");       // the last row: 5 tool slots
			aRun.Assert(aRun.WaitFor("Purchase complete!"), "the purchase failed");
			aRun.Assert(aRun.WaitFor("Word_Jewel_Num: 5"), "the jewels were not taken");
			TAccount aAccount = GameRun.Server.mAccountAy.Find(a => a.mAccount == aRun.DeviceID);
			Assert.Equal(5u, aAccount.mPlayer.KeepData.BuyEBoxNum);
			aRun.Do("click InfoBox/SystemFrame/Button_2", "click SecretStore/Frame/Frame");
			aRun.Assert(aRun.WaitFor("Not enough jewels."), "no refusal without the jewels");
			Assert.Equal(5u, aAccount.mPlayer.KeepData.Diamond);

			aRun.Do("click InfoBox/SystemFrame/Button_2", "click MainUi_Title/BackBtn");
			aRun.Tap("Store/Frame/Frame_VIP");
			aRun.Assert(aRun.WaitFor("VIP_3/Word_List: Spend 600 jewels"), "no VIP levels");
			aRun.Do("click MainUi_Title/BackBtn");
			aRun.Tap("Store/Frame/Frame_4");
			aRun.Assert(aRun.WaitForLog("OpenWeb http://"), "the card page was not opened");
		}
	}

	// The awards list the bonuses whose condition is reached and the gifts waiting (titled by the web gift
	// list); taking each gives its reward on the client and on the server, and takes it off the list.
	[Fact]
	public void TakeAwardsAndGifts()
	{
		GameRun.Server.mGiftTitleAy.Add(new TGiftWebData { ID = 501, Tilte = "Launch gift" });
		using (GameRun aRun = InLobby("Bob", a => { a.mPlayer.LV = 10; a.mPlayer.ADay = 3; a.mGiftAy.Add(new TGiftType { Kind = 1, TextID = 501, Value1 = 1000 }); a.mGiftAy.Add(new TGiftType { Kind = 17, TextID = 501, Value1 = 2 }); }))
		{
			aRun.Tap("MainUi_Down/StoreBtn");
			aRun.Tap("Store/Frame/Frame_1");
			aRun.Assert(aRun.WaitFor("Word_PlayerName: <color=#ffff99>Launch gift</color>"), "no gift");
			aRun.Assert(aRun.WaitFor("Word_Info:  ReputationX2"), "gift kind 17 does not name the reputation it grants");
			foreach (string aReward in new[] { "KachaBtn/Word_1: 1", "Word_Jewel_Num: 50", "Word_Coin_Num: 5000", "Word_Coin_Num: 5000", "Word_Coin_Num: 6000" })
			{
				aRun.Do("click Award/Frame/Frame");     // the newest row: log in 3 days, Lv 5, Lv 10, then the gifts (reputation, gold)
				aRun.Assert(aRun.WaitFor("Reward received!"), "no reward for " + aReward);
				aRun.Assert(aRun.WaitFor(aReward), "the reward did not show: " + aReward);
				aRun.Do("click InfoBox/SystemFrame/Button_2");
			}
			TBaseType aPlayer = GameRun.Server.mAccountAy.Find(a => a.mAccount == aRun.DeviceID).mPlayer;
			Assert.Equal((1u, 50u, 6000, 2u, 2u), ((uint)aPlayer.Edicts, aPlayer.KeepData.Diamond, aPlayer.Money, aPlayer.Reputation, (uint)aRun.Get("GManData.mPlayer.Reputation")));
			Assert.Empty(GameRun.Server.mAccountAy.Find(a => a.mAccount == aRun.DeviceID).mGiftAy);
			Assert.DoesNotContain("Launch gift", aRun.Screen());
		}
	}

	// The other menu's customer service, e-mail and details open their web pages.
	[Fact]
	public void OtherMenuLinks()
	{
		using (GameRun aRun = InLobby("Bob"))
		{
			aRun.Tap("MainUi_Up/UpFrame/Other/OtherBtn");
			aRun.Assert(aRun.WaitFor("Word_YourCode: " + aRun.Call("GManData", "IDtoEntertainCode", ManID(aRun))), "no invite code");
			foreach (string aButton in new[] { "ShowCode/Frame/Frame_6", "ShowCode/Frame/Frame_7", "ShowCode/Frame/Frame_1/DetailBtn" })
				aRun.Do("click " + aButton);
			Assert.Equal(3, aRun.Log.ToString().Split("OpenWeb ").Length - 1);
			Assert.Contains("OpenWeb mailto:", aRun.Log.ToString());
		}
	}

	// Opens the chat if it is not open, and says iText in its channel
	static void Say(GameRun iRun, string iText)
	{
		if (!iRun.WaitForObject("ChatPage/Up/EnterBtn", 0.1f))
			iRun.Tap("MainUi_System");
		iRun.Assert(iRun.WaitForObject("ChatPage/Up/EnterBtn"), "no chat");
		iRun.Do("type ChatPage/Up/InputWord " + iText, "click ChatPage/Up/EnterBtn");
	}
}
