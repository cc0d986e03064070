/*
 * Holds one shared folder name used as the save path for user data.
 */
using System.Xml.Serialization;
using System.Security.Cryptography;
using UnityEngine;

public static class XmlSaveLoadSet
{
	/// <summary>
	/// 這條路徑是用來存擋UserData的路徑
	/// </summary>
	public static string mPath = "GamerBundle";   // 存檔路徑
}
