using UnityEngine;

/// <summary>
/// 本機推播: 裝置的通知系統, 在此記錄於日誌
/// </summary>
public static class GPutTalk
{
	public static void Add(int iSec, string iMsg, string iBtn)
	{
		Debug.Log("PutTalk in " + iSec + "s: " + iMsg + " [" + iBtn + "]");
	}
}
