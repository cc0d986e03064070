/// <summary>
/// 資源根目錄路徑 [螢幕種類][語言]
/// </summary>
public static class GResources
{
	public static string[][] mLoadPathAy;
}
