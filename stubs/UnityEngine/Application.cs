// Stand-ins for UnityEngine.Application, Time, Debug, SendMessageOptions and RequireComponent.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string dataPath { get { return Host.DataPath; } }
		public static string temporaryCachePath { get { return UserDir("cache"); } }
		public static string persistentDataPath { get { return UserDir("data"); } }
		static string UserDir(string iName) { return Directory.CreateDirectory(Path.Combine(Host.UserPath, iName)).FullName; }
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate { get; set; } = -1;
		public static void Quit() { Host.QuitRequested = true; }
		// No scene is ever loaded: the game builds its screens itself.
		public static AsyncOperation LoadLevelAsync(string iLevel) { return new AsyncOperation(); }
	}

	// Game time: every frame is 1/30 s, scaled by timeScale.
	public static class Time
	{
		internal static float sTime;
		internal static int sFrame;
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get { return timeScale / 30f; } }
		public static float time { get { return sTime; } }
		public static int frameCount { get { return sFrame; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
	}

	public static class Debug
	{
		public static void Log(object iMessage) { Host.Print(iMessage == null ? "Null" : iMessage.ToString()); }
		public static void LogWarning(object iMessage) { Log("Warning: " + iMessage); }
		public static void LogError(object iMessage) { Log("Error: " + iMessage); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type iType) { m_Type0 = iType; }
	}
}
