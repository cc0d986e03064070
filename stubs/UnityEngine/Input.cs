// Stand-in for the touch device (UnityEngine.Input, Touch, TouchPhase, KeyCode, IMECompositionMode,
// TouchScreenKeyboard): a host `click` shows one touch that begins in the next frame and ends in the one after.
namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None = 0, Escape = 27 }
	public enum IMECompositionMode { Auto, On, Off }
	public enum TouchScreenKeyboardType { Default }

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		internal static GameObject sTouched;  // the clicked object, hit by raycasts while its touch lasts
		internal static Vector3? sPoint;      // where raycasts hit it, if the click gave a point
		static bool sPending;
		static int sStep;                     // 1: the touch began this frame, 2: it ended this frame

		internal static void Click(GameObject iGo, Vector3? iPoint) { sTouched = iGo; sPoint = iPoint; sPending = true; sStep = 0; }
		internal static void NextFrame()
		{
			if (sPending) { sPending = false; sStep = 1; }
			else if (sStep == 1) sStep = 2;
			else { sStep = 0; sTouched = null; }
		}
		internal static void Clear() { sTouched = null; sPending = false; sStep = 0; }

		public static Vector3 mousePosition { get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f); } }
		public static int touchCount { get { return sStep > 0 ? 1 : 0; } }
		public static Touch GetTouch(int i)
		{
			return new Touch { position = mousePosition, phase = sStep == 1 ? TouchPhase.Began : TouchPhase.Ended };
		}
		public static bool GetMouseButtonDown(int iButton) { return iButton == 0 && sStep == 1; }
		public static bool GetKeyDown(KeyCode iKey) { return false; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static IMECompositionMode imeCompositionMode { get; set; }
	}

	public class TouchScreenKeyboard
	{
		public static bool hideInput { get; set; }
		public string text { get; set; }
		public bool done { get; set; }
		public static TouchScreenKeyboard Open(string iText, TouchScreenKeyboardType iType) { return new TouchScreenKeyboard { text = iText }; }
	}
}
