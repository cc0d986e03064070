// The engine stand-in's host: the frame loop, and the host lines that stand in for the screen and the touch device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Host
	{
		public static TextWriter Output = System.Console.Out;
		public static string DataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(AppContext.BaseDirectory, "Assets");
		public static string UserPath = Environment.GetEnvironmentVariable("GAME_USER_PATH")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PuzzleRPG");
		public static string GameHost = Environment.GetEnvironmentVariable("GAME_HOST") ?? "127.0.0.1:15801";
		public static int RealMsPerFrame = 2;
		// A host's wait for the world outside the frame loop (a test host: its in-process server), after every frame
		public static Action BetweenFrames;
		public static bool QuitRequested;
		static readonly object sLock = new object();
		static float sFixedTime;

		internal static void Print(string iLine) { lock (sLock) Output.WriteLine(iLine); }

		// Reads host lines until the end of the input or `quit`, one frame after each; then quits.
		public static void Run(TextReader iInput)
		{
			string aLine;
			while (!QuitRequested && (aLine = iInput.ReadLine()) != null)
			{
				Execute(aLine);
				Frame();
			}
			Quit();
		}

		// The program's end: OnApplicationQuit to every behaviour, then every object is destroyed.
		public static void Quit()
		{
			foreach (MonoBehaviour aMb in MonoBehaviour.sAll.ToArray()) if (aMb.mAwoken) aMb.Call("OnApplicationQuit");
			foreach (GameObject aGo in GameObject.sAll.ToArray()) if (aGo.transform.mParent == null) aGo.DestroyNow(true);
		}

		public static void Execute(string iLine)
		{
			string aLine = iLine.Trim();
			int aSpace = aLine.IndexOf(' ');
			string aCmd = aSpace < 0 ? aLine : aLine.Substring(0, aSpace);
			string aArg = aSpace < 0 ? "" : aLine.Substring(aSpace + 1).Trim();
			switch (aCmd)
			{
				case "": break;
				case "click": Click(aArg); break;
				case "drag": Drag(aArg.Split(' ', StringSplitOptions.RemoveEmptyEntries)); break;
				case "type":
					int aCut = aArg.IndexOf(' ');
					GameObject aGo = Target(aCut < 0 ? aArg : aArg.Substring(0, aCut));
					if (aGo != null) aGo.Send("OnInput", aCut < 0 ? "" : aArg.Substring(aCut + 1), true, SendMessageOptions.DontRequireReceiver);
					break;
				case "wait":
					if (float.TryParse(aArg, NumberStyles.Float, CultureInfo.InvariantCulture, out float aSeconds)) Wait(aSeconds);
					else Print("host: bad wait: " + iLine);
					break;
				case "screen":
					foreach (string aText in Screen()) Print(aText);
					Print("--");
					break;
				case "quit": Application.Quit(); break;
				default: Print("host: unknown line: " + iLine); break;
			}
		}

		// The active object whose path is PATH or ends with "/PATH"; the most recently created if several. A name in PATH
		// may carry "#N" as `screen` shows it: the Nth of the active objects of that name under its parent.
		static GameObject Target(string iPath)
		{
			GameObject aGo = Active(iPath);
			if (aGo == null) Print("host: no active object at " + iPath);
			return aGo;
		}

		public static GameObject Active(string iPath)
		{
			string[] aNames = iPath.Split('/');
			for (int i = GameObject.sAll.Count - 1; i >= 0; i--)
			{
				GameObject aGo = GameObject.sAll[i];
				if (aGo.activeInHierarchy && Ends(aGo, aNames)) return aGo;
			}
			return null;
		}

		static bool Ends(GameObject iGo, string[] iNames)
		{
			for (int i = iNames.Length - 1; i >= 0; i--, iGo = iGo.transform.mParent?.gameObject)
			{
				if (iGo == null) return false;
				string aName = iNames[i];
				int aCut = aName.LastIndexOf('#');
				if (aCut > 0 && int.TryParse(aName.Substring(aCut + 1), out int aAt))
				{
					if (iGo.name != aName.Substring(0, aCut) || Place(iGo, Siblings(iGo), true) != aAt) return false;
				}
				else if (iGo.name != aName) return false;
			}
			return true;
		}

		static List<GameObject> Siblings(GameObject iGo)
		{
			Transform aParent = iGo.transform.mParent;
			return aParent == null ? GameObject.sAll.FindAll(g => g.transform.mParent == null) : aParent.mChildren.ConvertAll(t => t.gameObject);
		}

		// The place (from 1) of an object among the active siblings of its name, in `screen` order; 0 if it is the only
		// one, unless iAlways.
		static int Place(GameObject iGo, List<GameObject> iSiblings, bool iAlways)
		{
			int aCount = 0, aAt = 0;
			foreach (GameObject aGo in iSiblings)
			{
				if (aGo.name != iGo.name || !aGo.activeInHierarchy) continue;
				aCount++;
				if (aGo == iGo) aAt = aCount;
			}
			return aCount > 1 || iAlways ? aAt : 0;
		}

		// The name with its place ("NAME#N") if active siblings share it
		static string Shown(GameObject iGo, List<GameObject> iSiblings)
		{
			int aAt = Place(iGo, iSiblings, false);
			return aAt > 0 ? iGo.name + "#" + aAt : iGo.name;
		}

		// `click PATH [X Y Z]`: a tap on the object at PATH; 3D raycasts hit it at the world point X Y Z if given.
		static void Click(string iArg)
		{
			string[] aWords = iArg.Split(' ');
			Vector3? aPoint = null;
			int n = aWords.Length;
			if (n > 3 && float.TryParse(aWords[n - 3], NumberStyles.Float, CultureInfo.InvariantCulture, out float aX)
				&& float.TryParse(aWords[n - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out float aY)
				&& float.TryParse(aWords[n - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out float aZ))
				aPoint = new Vector3(aX, aY, aZ);
			string aPath = aPoint == null ? iArg : string.Join(" ", aWords, 0, n - 3);
			GameObject aGo = Target(aPath);
			if (aGo == null) return;
			var aCol = (Collider)aGo.FindComp(typeof(Collider));
			if (aCol != null && !aCol.enabled) { Print("host: " + aPath + " has a disabled collider: the tap does not reach it"); return; }
			Input.Click(aGo, aPoint);
			aGo.Send("OnPress", true, true, SendMessageOptions.DontRequireReceiver);
			aGo.Send("OnPress", false, true, SendMessageOptions.DontRequireReceiver);
			aGo.Send("OnClick", null, false, SendMessageOptions.DontRequireReceiver);
		}

		static void Drag(string[] iPaths)
		{
			var aGos = new List<GameObject>();
			foreach (string aPath in iPaths)
			{
				GameObject aGo = Target(aPath);
				if (aGo == null) return;
				aGos.Add(aGo);
			}
			if (aGos.Count == 0) return;
			// the touch goes to where each object is as it begins (a list that it drags moves them)
			List<Vector3> aAt = aGos.ConvertAll(g => g.transform.position);
			const SendMessageOptions aDont = SendMessageOptions.DontRequireReceiver;
			aGos[0].Send("OnPress", true, true, aDont);
			for (int i = 1; i < aGos.Count; i++)
			{
				Frame();
				aGos[i - 1].Send("OnTouchHover", false, true, aDont);
				aGos[i].Send("OnTouchHover", true, true, aDont);
				// NGUI's OnDrag(delta): the move in screen pixels, the screen's height being 2 world units (the UI's camera)
				aGos[0].Send("OnDrag", (Vector2)((aAt[i] - aAt[i - 1]) * (UnityEngine.Screen.height / 2f)), true, aDont);
			}
			Frame();
			aGos[aGos.Count - 1].Send("OnDrop", aGos[0], true, aDont);
			Frame();
			aGos[0].Send("OnPress", false, true, aDont);
		}

		// "path: text" of every shown TextMesh or UILabel, in hierarchy order; a path names a row that shares it as NAME#N.
		public static List<string> Screen()
		{
			var aLines = new List<string>();
			List<GameObject> aRoots = GameObject.sAll.FindAll(g => g.transform.mParent == null && g.activeInHierarchy);
			foreach (GameObject aRoot in aRoots) Screen(aRoot, Shown(aRoot, aRoots), aLines);
			return aLines;
		}

		static void Screen(GameObject iGo, string iPath, List<string> oLines)
		{
			foreach (Component aComp in iGo.mComps)
			{
				string aText = ShownText(aComp);
				if (!string.IsNullOrEmpty(aText)) oLines.Add(iPath + ": " + aText.Replace("\r", "").Replace("\n", "\\n"));
			}
			List<GameObject> aChildren = iGo.transform.mChildren.ConvertAll(t => t.gameObject);
			foreach (GameObject aChild in aChildren)
				if (aChild.ActiveInTree) Screen(aChild, iPath + "/" + Shown(aChild, aChildren), oLines);
		}

		static string ShownText(Component iComp)
		{
			if (iComp.mDestroyed) return null;
			if (iComp is TextMesh aMesh) return aMesh.text;
			Type aType = iComp.GetType();
			while (aType != null && aType.Name != "UILabel") aType = aType.BaseType;
			if (aType == null || !((Behaviour)iComp).enabled) return null;
			PropertyInfo aProp = aType.GetProperty("text");
			return (string)(aProp != null ? aProp.GetValue(iComp) : aType.GetField("text")?.GetValue(iComp));
		}

		// One frame (1/30 s of game time).
		public static void Frame()
		{
			Time.sFrame++;
			Input.NextFrame();
			MonoBehaviour[] aMbs = MonoBehaviour.sAll.ToArray();
			foreach (MonoBehaviour aMb in aMbs)
				if (aMb.Running && !aMb.mStarted) { aMb.mStarted = true; aMb.Call("Start"); }
			Each(aMbs, "Update");
			Coroutine.RunFrame();
			CoreInvoke.RunDue();
			Each(aMbs, "LateUpdate");
			if (Time.fixedDeltaTime > 0)
				for (sFixedTime += Math.Min(Time.deltaTime, Time.maximumDeltaTime); sFixedTime >= Time.fixedDeltaTime - 1e-6f; sFixedTime -= Time.fixedDeltaTime)
					Each(aMbs, "FixedUpdate");
			Object.FlushDestroys();
			Time.sTime += Time.deltaTime;
			if (RealMsPerFrame > 0) Thread.Sleep(RealMsPerFrame);
			BetweenFrames?.Invoke();
		}
		static void Each(MonoBehaviour[] iMbs, string iMethod)
		{
			foreach (MonoBehaviour aMb in iMbs) if (aMb.Running && aMb.mStarted) aMb.Call(iMethod);
		}

		public static void Wait(float iSeconds)
		{
			for (int n = (int)Math.Ceiling(iSeconds * 30f - 1e-3f); n > 0 && !QuitRequested; n--) Frame();
		}

		public static bool WaitUntil(Func<bool> iCond, float iMaxSeconds)
		{
			for (int n = (int)Math.Ceiling(iMaxSeconds * 30f - 1e-3f); n > 0; n--)
			{
				if (iCond()) return true;
				Frame();
			}
			return iCond();
		}

		// Destroys every object without calling game code and clears time, input, coroutines and invokes.
		public static void Reset()
		{
			foreach (GameObject aGo in GameObject.sAll.ToArray()) aGo.DestroyNow(false);
			GameObject.sAll.Clear();
			MonoBehaviour.sAll.Clear();
			Coroutine.sAll.Clear();
			CoreInvoke.sAll.Clear();
			Object.sToDestroy.Clear();
			Time.sTime = 0; Time.sFrame = 0; sFixedTime = 0;
			Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f; Time.maximumDeltaTime = 1f / 3f;
			Input.Clear();
			QuitRequested = false;
		}
	}
}
