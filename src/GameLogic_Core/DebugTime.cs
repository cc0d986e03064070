using System.Diagnostics;

/// <summary>
/// 讀取時間量測: Start開始計時, ShowTime輸出經過的時間
/// </summary>
public static class DebugTime
{
	private static Stopwatch mWatch = new Stopwatch();

	public static void Start()
	{
		mWatch.Reset();
		mWatch.Start();
	}

	public static void ShowTime(string iTag)
	{
		UnityEngine.Debug.Log(iTag + " : " + mWatch.ElapsedMilliseconds + " ms");
	}
}
