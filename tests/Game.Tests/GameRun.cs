// Runs the game as Program.cs starts it, in an assembly load context of its own (so every run starts with the
// game's static state fresh), on a fresh user folder, and drives it with the host lines of DESIGN.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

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

	readonly GameContext mContext = new GameContext();
	readonly Assembly mGame;
	readonly Type mHost;
	public readonly StringWriter Log = new StringWriter();
	public readonly string UserPath;

	public GameRun(string iUserPath = null, string iGameHost = null)
	{
		UserPath = iUserPath ?? Directory.CreateTempSubdirectory("game-user").FullName;
		mGame = mContext.LoadFromAssemblyName(new AssemblyName("Game"));
		mHost = mContext.LoadFromAssemblyName(new AssemblyName("UnityEngine")).GetType("UnityEngine.Host");
		SetHost("Output", Log);
		SetHost("UserPath", UserPath);
		SetHost("DataPath", Path.Combine(AppContext.BaseDirectory, "Assets"));
		if (iGameHost != null)
			SetHost("GameHost", iGameHost);
		Host("Reset");
		mGame.GetType("Program").GetMethod("Start").Invoke(null, null);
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

	public string Screen() { return string.Join("\n", (List<string>)Host("Screen")); }

	// Runs frames until the screen shows iText; false if it does not within iSeconds of game time.
	public bool WaitFor(string iText, float iSeconds = 60f)
	{
		return (bool)Host("WaitUntil", (Func<bool>)(() => Screen().Contains(iText)), iSeconds);
	}

	// A static field or property of the game, by type and member name ("GManData", "mPlayer").
	public object Static(string iType, string iMember)
	{
		Type aType = mGame.GetType(iType);
		FieldInfo aField = aType.GetField(iMember, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
		return aField != null ? aField.GetValue(null) : aType.GetProperty(iMember, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	public void Dispose()
	{
		Host("Quit");
		Host("Reset");
		mContext.Unload();
	}
}
