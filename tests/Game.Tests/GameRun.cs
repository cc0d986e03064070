// Runs the game as Program.cs starts it, in an assembly load context of its own (so every run starts with the
// game's static state fresh), on a fresh user folder, and drives it with the host lines of DESIGN.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using GameServer;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameRun : IDisposable
{
	sealed class GameContext : AssemblyLoadContext
	{
		public GameContext() : base(true) { }
		protected override Assembly Load(AssemblyName iName)
		{
			if (iName.Name != "Game" && iName.Name != "UnityEngine")
				return null;
			return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, iName.Name + ".dll"));
		}
	}

	// XmlSerializer's generated code for a List<T> of the game's types lands in a non-collectible assembly, which may
	// not reference the game loaded in a collectible context: serialize by reflection (what the game saves is the same).
	static GameRun()
	{
		typeof(System.Xml.Serialization.XmlSerializer).GetProperty("Mode", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 1);
	}

	// The game server's stand-in, in this process on free loopback ports, shared by every run.
	static TServer sServer;
	public static TServer Server { get { return sServer ?? (sServer = TServer.Start(0, 0)); } }

	// The shipped data (src/Assets/StreamingAssets, copied beside the game).
	public static readonly string ShippedData = Path.Combine(AppContext.BaseDirectory, "Assets");

	readonly GameContext mContext = new GameContext();
	readonly Assembly mGame;
	readonly Type mHost;
	public readonly StringWriter Log = new StringWriter();
	public readonly string UserPath;
	public readonly string DeviceID;

	// A new device (its own id, so its own default account) on a fresh user folder, unless they are given.
	public GameRun(string iUserPath = null, string iDeviceID = null, string iGameHost = null, string iDataPath = null)
	{
		UserPath = iUserPath ?? Directory.CreateTempSubdirectory("game-user").FullName;
		DeviceID = iDeviceID ?? Guid.NewGuid().ToString("N");
		mGame = mContext.LoadFromAssemblyName(new AssemblyName("Game"));
		Assembly aEngine = mContext.LoadFromAssemblyName(new AssemblyName("UnityEngine"));
		mHost = aEngine.GetType("UnityEngine.Host");
		aEngine.GetType("UnityEngine.SystemInfo").GetProperty("deviceUniqueIdentifier").SetValue(null, DeviceID);
		SetHost("Output", Log);
		SetHost("UserPath", UserPath);
		SetHost("DataPath", iDataPath ?? ShippedData);
		SetHost("GameHost", iGameHost ?? "127.0.0.1:" + Server.mWebPort);
		Host("Reset");
		SetHost("BetweenFrames", (Action)Settle);
		mGame.GetType("Program").GetMethod("Start").Invoke(null, null);
	}

	// After each frame, waits (a real 10 s at most) until the server has read and answered every message and the game's
	// socket has read every answer or finished connecting: the game gets each answer in the frame after its request,
	// however busy the machine.
	void Settle()
	{
		Type aSocket = mGame.GetType("GSocket");
		var aEvents = (System.Collections.ICollection)aSocket.GetField("mEventAy", cAll).GetValue(null);
		for (var aClock = System.Diagnostics.Stopwatch.StartNew(); aClock.ElapsedMilliseconds < 10000; System.Threading.Thread.Sleep(1))
		{
			var aClient = (System.Net.Sockets.TcpClient)aSocket.GetField("mClient", cAll).GetValue(null);
			bool aLinking;
			lock (aEvents)
				aLinking = aClient != null && !aClient.Connected && aEvents.Count == 0;
			if (!aLinking && (aClient == null || TServer.Unread(aClient) == 0) && Server.Idle())
				return;
		}
	}

	void SetHost(string iField, object iValue) { mHost.GetField(iField).SetValue(null, iValue); }
	object Host(string iMethod, params object[] iArgs) { return mHost.GetMethod(iMethod).Invoke(null, iArgs); }

	// Host lines, one frame after each, as the program's frame loop runs them.
	public void Do(params string[] iLines)
	{
		foreach (string aLine in iLines)
		{
			Host("Execute", aLine);
			Host("Frame");
		}
	}

	// From the first start to the title screen: the install-size choice (first run only), the asset update, the
	// server list, the login cutscene.
	public void ToTitle()
	{
		MethodInfo aActive = mHost.GetMethod("Active");
		Host("WaitUntil", (Func<bool>)(() => aActive.Invoke(null, new object[] { "StartBtn" }) != null || aActive.Invoke(null, new object[] { "InstallMode/Button_1" }) != null), 60f);
		if (aActive.Invoke(null, new object[] { "InstallMode/Button_1" }) != null)
			Do("click InstallMode/Button_1");
		Assert(WaitForObject("StartBtn"), "no title screen");
	}

	// Logs in with this device's default account, which already has a player named iName, up to the lobby.
	public void ToLobby(string iName = "Tester") { ToLobby(null, iName); }

	// As ToLobby; iSetup first changes the player on the server (soldiers, tools, money, marks); iLord: the lord chosen
	// at creation.
	public void ToLobby(Action<TAccount> iSetup, string iName = "Tester", ushort iLord = 1)
	{
		TAccount aAccount = Server.AddPlayer(DeviceID, new string(DeviceID.ToCharArray().Reverse().ToArray()), iName, iLord);
		iSetup?.Invoke(aAccount);
		ToTitle();
		Tap("StartBtn");
		Tap("ServerSelect/Frame_2");
		Assert(WaitFor(iName), "no lobby");
	}

	// Waits until an object at iPath is active, then taps it.
	public void Tap(string iPath, float iSeconds = 60f)
	{
		Assert(WaitForObject(iPath, iSeconds), "nothing to tap at " + iPath);
		Do("click " + iPath);
	}

	public bool WaitForObject(string iPath, float iSeconds = 60f)
	{
		MethodInfo aActive = mHost.GetMethod("Active");
		return (bool)Host("WaitUntil", (Func<bool>)(() => aActive.Invoke(null, new object[] { iPath }) != null), iSeconds);
	}

	public void Assert(bool iOk, string iWhat)
	{
		if (!iOk)
			throw new Xunit.Sdk.XunitException(iWhat + "\n" + Screen() + "\n" + Log);
	}

	public string Screen() { return string.Join("\n", (List<string>)Host("Screen")); }

	// Runs frames until the screen shows iText; false if it does not within iSeconds of game time.
	public bool WaitFor(string iText, float iSeconds = 60f)
	{
		return (bool)Host("WaitUntil", (Func<bool>)(() => Screen().Contains(iText)), iSeconds);
	}

	// Runs frames until iCond holds.
	public bool WaitUntil(Func<bool> iCond, float iSeconds = 60f)
	{
		return (bool)Host("WaitUntil", iCond, iSeconds);
	}

	// Runs frames until the log holds iText.
	public bool WaitForLog(string iText, float iSeconds = 60f)
	{
		return (bool)Host("WaitUntil", (Func<bool>)(() => Log.ToString().Contains(iText)), iSeconds);
	}

	const BindingFlags cAll = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

	// The game's state by a path of fields and properties from a type: "GManData.mPlayer.Name".
	public object Get(string iPath)
	{
		string[] aParts = iPath.Split('.');
		object aObj = null;
		Type aType = mGame.GetType(aParts[0]);
		for (int i = 1; i < aParts.Length; i++)
		{
			FieldInfo aField = aType.GetField(aParts[i], cAll);
			aObj = aField != null ? aField.GetValue(aObj) : aType.GetProperty(aParts[i], cAll).GetValue(aObj);
			aType = aObj?.GetType();
		}
		return aObj;
	}

	// A member of a game object by a path of fields and properties: Member(aSoldier, "Data.ID").
	public static object Member(object iObj, string iPath)
	{
		foreach (string aPart in iPath.Split('.'))
		{
			FieldInfo aField = iObj.GetType().GetField(aPart, cAll);
			iObj = aField != null ? aField.GetValue(iObj) : iObj.GetType().GetProperty(aPart, cAll).GetValue(iObj);
		}
		return iObj;
	}

	// Calls a method of the object at iPath (or a static one of the type iPath names).
	public object Call(string iPath, string iMethod, params object[] iArgs)
	{
		object aObj = iPath.Contains('.') ? Get(iPath) : null;
		Type aType = aObj != null ? aObj.GetType() : mGame.GetType(iPath);
		return aType.GetMethod(iMethod, cAll).Invoke(aObj, iArgs);
	}

	public void Dispose()
	{
		Host("Quit");
		Host("Reset");
		mContext.Unload();
	}
}
