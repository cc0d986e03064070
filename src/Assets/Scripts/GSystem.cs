using UnityEngine;

/// <summary>
/// 裝置資訊
/// </summary>
public static class GSystem
{
	// 螢幕對角線尺寸(英吋)
	public static float ViewSize
	{
		get { return Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi; }
	}
}
