using UnityEngine;

/// <summary>
/// 遊戲的除錯訊息輸出
/// </summary>
public static class Console
{
	public static void Print(string iText)
	{
		Debug.Log(iText);
	}
}
