using System;

/// <summary>
/// 雜項工具
/// </summary>
public static class GTool
{
	// 伺服器的秒數時間(1970起)轉成本地時間
	public static DateTime ConverDateTime(uint iTime)
	{
		return DateTimeOffset.FromUnixTimeSeconds(iTime).LocalDateTime;
	}
}
