/// <summary>
/// 版本定義: 此版為Android台灣Google Play正式版
/// </summary>
public static class DefineCenter
{
	public static eDefineKind sDefineKind = System.Enum.Parse<eDefineKind>(System.Environment.GetEnvironmentVariable("GAME_CHANNEL") ?? "Puzzle_Android_TWGooglePlay");  // 渠道版本 (環境變數 GAME_CHANNEL)
	public static bool sDebugMode = false;              // 除錯模式
	public static bool sIsPvPTest = false;              // PvP測試
	public static bool sOpenFlurry = true;              // 開啟Flurry統計
	public static bool sIsFTPDownload = true;           // 由伺服器下載更新資源
	public static bool sIsFallDownload = false;         // 一律下載完整資源(不詢問大小包)
	public static bool sIsJapan = false;                // 日本版
	public static bool IsServerLanguageUTF8 = true;     // 伺服器文字為UTF8
	public static string sProductName = "Puzzle_TW_";   // 產品名稱(統計事件前綴)
	public static string sBundleVer = CSystem.Ver;      // 版本號
}
