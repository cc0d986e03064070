// Stands in for Unity's device and platform types: Screen (a 640x960 portrait phone), QualitySettings, SystemInfo,
// RuntimePlatform, the immediate-mode GUI (never drawn), ScriptableObject and the Android Java bridge (no Java side).
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 960;
		public static float dpi { get; set; } = 326;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class QualitySettings
	{
		static int sLevel = 2;
		public static int masterTextureLimit { get; set; }
		public static int GetQualityLevel() { return sLevel; }
		public static void SetQualityLevel(int iLevel) { sLevel = iLevel; }
	}

	public static class SystemInfo
	{
		// stable for this machine and user: the game signs in with it as the default account
		public static string deviceUniqueIdentifier { get; set; } =
			Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
		public static int systemMemorySize { get { return 2048; } }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	// OnGUI is never called by the engine; these answer as an untouched GUI would
	public static class GUI
	{
		public static bool Button(Rect iRect, string iText) { return false; }
		public static void Label(Rect iRect, string iText) { }
		public static void Box(Rect iRect, string iText) { }
		public static string TextField(Rect iRect, string iText) { return iText; }
	}

	public class ScriptableObject : Object { }

	// the Java side is not here: a call is only written to the log (so a Java billing call is never paid); StartBilling
	// (MyCard East's billing page) covers the game and is closed unpaid: a BillingPage below
	public class AndroidJavaObject : IDisposable
	{
		protected string mName;
		public AndroidJavaObject(string iName) { mName = iName; }
		public ReturnType GetStatic<ReturnType>(string iField) { return (ReturnType)(object)new AndroidJavaObject(mName + "." + iField); }
		public void Call(string iMethod, params object[] iArgs)
		{
			Debug.Log("AndroidJava " + mName + "." + iMethod + "(" + string.Join(", ", iArgs) + ")");
			if (iMethod == "StartBilling") new GameObject("BillingPage").AddComponent<BillingPage>();
		}
		public void Dispose() { }
	}

	// A Java billing page over the game for a frame, closed with nothing paid: as Unity does when an activity covers
	// the game and goes, every active object is told the game lost and regained its focus (OnApplicationFocus).
	class BillingPage : MonoBehaviour
	{
		void Update()
		{
			foreach (bool aFocus in new[] { false, true })
				foreach (GameObject aGo in GameObject.sAll.ToArray())
					if (aGo.activeInHierarchy) aGo.Send("OnApplicationFocus", aFocus, true, SendMessageOptions.DontRequireReceiver);
			Destroy(gameObject);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string iClassName) : base(iClassName) { }
	}
}
