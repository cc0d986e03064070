using UnityEngine;

/// <summary>
/// 開啟網頁: 交給裝置的瀏覽器, 在此記錄於日誌
/// </summary>
public static class GEtcetraMgr
{
	public static void OpenWeb(string iUrl)
	{
		Debug.Log("OpenWeb " + iUrl);
	}
}
