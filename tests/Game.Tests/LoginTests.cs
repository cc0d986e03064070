using System.Linq;
using GameServer;
using Xunit;

// Account IDs, logging in and back to login, player creation, staying connected.
public class LoginTests
{
	// On a later run the title offers "Log In": register an ID over the web face and log in with its game
	// account (an empty ID or password gets the web face's format refusal); on the next run log in with that ID and
	// password (a wrong password gets the web face's refusal).
	[Fact]
	public void RegisterAnIDThenLogInWithIt()
	{
		string aUserPath, aDevice, aAccount;
		using (GameRun aRun = new GameRun())
		{
			aUserPath = aRun.UserPath;
			aDevice = aRun.DeviceID;
			aRun.ToTitle();
		}
		string aName = "u" + aDevice.Substring(0, 8);
		using (GameRun aRun = new GameRun(aUserPath, aDevice))
		{
			aRun.ToTitle();
			aRun.Tap("Welcome/LoginBtn");
			aRun.Tap("IDSelect/MainFrame");
			aRun.Assert(aRun.WaitForObject("IDSet/InputWordID"), "no register screen");
			aRun.Do("click IDSet/SetBtn");
			aRun.Assert(aRun.WaitFor("6規格不符"), "an empty ID was taken");
			aRun.Do("click InfoBox/SystemFrame/Button_2", "type IDSet/InputWordID " + aName, "click IDSet/SetBtn");
			aRun.Assert(aRun.WaitFor("6規格不符"), "an empty password was taken");
			aRun.Do("click InfoBox/SystemFrame/Button_2", "type IDSet/InputWordPW secret1", "type IDSet/InputWordPW2 secret2", "click IDSet/SetBtn", "wait 2");
			aRun.Assert(!GameRun.Server.mAccountAy.Exists(a => a.mSignUpName == aName + "@SN"), "an ID was registered with a confirmation that differs");
			aRun.Assert(aRun.WaitFor("Word_PW: <color=#000000ff>*******<") && aRun.WaitFor("Word_PW2: <color=#000000ff>*******"), "the password shows on screen");
			aRun.Do("type IDSet/InputWordPW2 \b1", "click IDSet/SetBtn");
			aRun.Tap("ServerSelect/Frame_2");
			aRun.Assert(aRun.WaitFor("tell me your"), "the new account was not asked for a player");
			aAccount = (string)aRun.Get("GMsgLogin.sAccount");
			Assert.Equal(aName + "@SN", GameRun.Server.mAccountAy.Find(a => a.mAccount == aAccount).mSignUpName);
		}
		using (GameRun aRun = new GameRun(aUserPath, aDevice))
		{
			aRun.ToTitle();
			aRun.Tap("Welcome/LoginBtn");
			aRun.Tap("IDSelect/Frame/Frame");
			aRun.Tap("IDBind/Frame_1");
			aRun.Assert(aRun.WaitForObject("IDInput/InputWordID"), "no ID log-in screen");
			aRun.Do("type IDInput/InputWordID " + aName, "type IDInput/InputWordPW wrong12", "click IDInput/LogginBtn");
			aRun.Assert(aRun.WaitFor("5密碼或帳號有誤"), "a wrong password was let in");
			aRun.Assert(aRun.WaitFor("IDInput/InputWordPW/Word_PW: <color=#000000ff>*******<"), "the password shows on screen");
			aRun.Do("click InfoBox/SystemFrame/Button_2", "type IDInput/InputWordPW \b\b\b\b\b\b\bsecret1", "click IDInput/LogginBtn");
			aRun.Assert(aRun.WaitFor("ServerSelect/Frame_2/Word_2"), "no server select after the ID log-in");
			Assert.Equal(aAccount, aRun.Get("GMsgLogin.sAccount"));
		}
	}

	// "Other account" -> Facebook signs in through the plug-in; the first sign-in makes the account.
	[Fact]
	public void LogInWithFacebook()
	{
		string aUserPath, aDevice;
		using (GameRun aRun = new GameRun())
		{
			aUserPath = aRun.UserPath;
			aDevice = aRun.DeviceID;
			aRun.ToTitle();
		}
		using (GameRun aRun = new GameRun(aUserPath, aDevice))
		{
			aRun.ToTitle();
			aRun.Tap("Welcome/LoginBtn");
			aRun.Tap("IDSelect/Frame/Frame");
			aRun.Tap("IDBind/Frame_2");
			aRun.Assert(aRun.WaitFor("ServerSelect/Frame_2/Word_2"), "no server select after the Facebook sign-in");
			string aAccount = (string)aRun.Get("GMsgLogin.sAccount");
			Assert.Equal(aDevice + "@FB", GameRun.Server.mAccountAy.Find(a => a.mAccount == aAccount).mSignUpName);
		}
	}

	// A new account names its player (the random name deleted, a name typed, a friend's invite code), touches Liu
	// Bei, confirms, and enters the lobby as that player; the server made the player with Liu Bei's soldier and counted
	// the invitation.
	[Fact]
	public void CreateAPlayerWithAnInviteCode()
	{
		TAccount aFriend = GameRun.Server.AddPlayer("friend" + System.Guid.NewGuid().ToString("N"), "password1234", "Friend", 1);
		using (GameRun aRun = new GameRun())
		{
			ToPlayerName(aRun);
			string aName = "Zhang";
			aRun.Do("type PlayerName/Input#1 " + new string('\b', 8) + aName, "type PlayerName/Input#2 " + aRun.Call("GManData", "IDtoEntertainCode", aFriend.mPlayer.ManID), "click PlayerName/OkBtn");
			aRun.Assert(aRun.WaitFor("A fine name!"), "the name and code were not taken");
			for (int i = 0; i < 3; i++)
				aRun.Do("click Teacher", "wait 0.5");
			aRun.Assert(aRun.WaitFor("his story"), "no call to touch a lord");
			aRun.Do("click Npc9");
			aRun.Tap("SortInfo/OkBtn");
			aRun.Assert(aRun.WaitFor("Word_PlayerName: " + aName), "no lobby for the new player");
			TBaseType aPlayer = GameRun.Server.mAccountAy.Find(a => a.mAccount == aRun.DeviceID).mPlayer;
			Assert.Equal(aName, (string)aPlayer.Name);
			Assert.Equal(9, aPlayer.ItemAy[0].ID);
			Assert.Equal(1, GameRun.Server.mAccountAy.Find(a => a.mPlayer.ManID == aFriend.mPlayer.ManID).mPlayer.FCN);
		}
	}

	// The client refuses a name too short; the server refuses an invite code nobody has and a name that is taken;
	// the name screen stays.
	[Fact]
	public void CreateAPlayerRefusesABadCodeAndATakenName()
	{
		using (GameRun aRun = new GameRun())
		{
			ToPlayerName(aRun);
			aRun.Do("type PlayerName/Input#1 " + new string('\b', 8) + "Z", "click PlayerName/OkBtn");
			aRun.Assert(aRun.WaitFor("The name is too short."), "a one-letter name was taken");
			aRun.Do("click InfoBox/SystemFrame/Button_2", "click PlayerName/Random");
			aRun.Do("type PlayerName/Input ffff", "click PlayerName/OkBtn");
			aRun.Assert(aRun.WaitFor("That invite code is not"), "a code nobody has was taken");
			aRun.Do("click InfoBox/SystemFrame/Button_2");
			string aName = (string)aRun.Get("TCreatPlayerManager.Self.mPlayerNameUI.mInPutName.text");
			GameRun.Server.AddPlayer("taken" + System.Guid.NewGuid().ToString("N"), "password1234", aName, 1);
			aRun.Do("click PlayerName/OkBtn");
			aRun.Assert(aRun.WaitFor("That name is already taken"), "a taken name was let through");
			aRun.Assert(aRun.WaitForObject("PlayerName/OkBtn"), "the name screen went away");
		}
	}

	// A new device's account has no player: from the title to the name screen, built and ready.
	internal static void ToPlayerName(GameRun iRun)
	{
		iRun.ToTitle();
		iRun.Tap("StartBtn");
		iRun.Tap("ServerSelect/Frame_2");
		iRun.Assert(iRun.WaitFor("tell me your"), "no new-player guide");
		iRun.Do("click Teacher", "wait 0.5", "click Teacher");
		iRun.Assert(iRun.WaitFor("TitleWord: Name"), "no name screen");
	}

	// A wrong password (result 7) shows no box: the link is closed and the server select stays; a version the
	// server does not take gets the box.
	[Fact]
	public void LogInRefusesAWrongPasswordAndAnUnknownVersion()
	{
		using (GameRun aRun = new GameRun())
		{
			GameRun.Server.AddPlayer(aRun.DeviceID, "notthepassword", "Tester", 1);
			aRun.ToTitle();
			aRun.Tap("StartBtn");
			aRun.Tap("ServerSelect/Frame_2");
			aRun.Assert(aRun.WaitForLog("Password Error"), "no password refusal");
			aRun.Do("wait 1");
			Assert.DoesNotContain("InfoBox/", aRun.Screen());
			Assert.Contains("ServerSelect/Frame_2/Word_2", aRun.Screen());
			Assert.False((bool)aRun.Get("GSocketMsg.sIsConnect"));
		}
		string aVer = GameRun.Server.mVer;
		GameRun.Server.mVer = "9.9.9";
		try
		{
			using (GameRun aRun = new GameRun())
			{
				aRun.ToTitle();
				aRun.Tap("StartBtn");
				aRun.Tap("ServerSelect/Frame_2");
				aRun.Assert(aRun.WaitFor("Ver Error : 9.9.9"), "no box for an unknown version");
			}
		}
		finally { GameRun.Server.mVer = aVer; }
	}

	// The same account logging in on another device closes this one's link: the box, and back to login.
	[Fact]
	public void ALogInElsewhereSendsThisOneBackToLogin()
	{
		using (GameRun aFirst = new GameRun())
		{
			aFirst.ToLobby();
			aFirst.Assert(aFirst.WaitUntil(() => aFirst.Get("MMapChanSys.Self.mScene").ToString() == "Lobby"), "not in the lobby");
			using (GameRun aSecond = new GameRun(iDeviceID: aFirst.DeviceID))
			{
				aSecond.ToTitle();
				aSecond.Tap("StartBtn");
				aSecond.Tap("ServerSelect/Frame_2");
				aSecond.Assert(aSecond.WaitFor("Button_2/Word: Reconnect"), "no box for the account in use");
				aFirst.Assert(aFirst.WaitFor("Disconnect : 1"), "the first device was not told");
				aFirst.Assert(aFirst.WaitForObject("StartBtn"), "the first device is not back at the title");
				aSecond.Do("click InfoBox/SystemFrame/Button_2");
				aSecond.Assert(aSecond.WaitFor("Word_PlayerName: Tester"), "the second device did not get in");
			}
		}
	}

	// The heartbeat brings the server time; a link the server drops is made again by the next request, which
	// gets its answer; while the server cannot be reached the connecting overlay retries, then the box offers to
	// reconnect.
	[Fact]
	public void StayConnected()
	{
		using (GameRun aRun = new GameRun())
		{
			aRun.ToLobby();
			object aTime = aRun.Get("GManData.mSeverTime.DotNETDateTime");
			System.Threading.Thread.Sleep(1000);
			aRun.Do("wait 11");
			Assert.NotEqual(aTime, aRun.Get("GManData.mSeverTime.DotNETDateTime"));

			GameRun.Server.DropAll();
			aRun.Tap("MainUi_Down/FriendBtn");
			aRun.Tap("Friend/Frame/Frame");
			aRun.Assert(aRun.WaitFor("Word_Title: Friend Requests"), "the request after the lost link got no answer");

			aRun.Call("GSocket", "SetIPPort", "127.0.0.1:1", 0);
			GameRun.Server.DropAll();
			aRun.Do("click MainUi_Title/RightBtn");
			aRun.Assert(aRun.WaitFor("Connecting to the server"), "no connecting overlay");
			aRun.Assert(aRun.WaitFor("Button_2/Word: Reconnect", 40f), "no reconnect box");
			aRun.Call("GSocket", "SetIPPort", "127.0.0.1:" + GameRun.Server.mSocketPort, 0);
			aRun.Do("click InfoBox/SystemFrame/Button_2");
			aRun.Assert(aRun.WaitForLog("Kind=FriendAll"), "no answer after reconnecting");
		}
	}
}
