using UnityEngine;

/// <summary>
/// Android裝置效能判斷
/// </summary>
public static class GAndroidSystem
{
	// 記憶體1G以上用高畫質
	public static bool AndroidQuilty()
	{
		return SystemInfo.systemMemorySize >= 1024;
	}
}
