using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// 資料以XML存檔/讀檔, 存在XmlSaveLoadSet.mPath設定的存檔路徑下
/// </summary>
public static class XmlSaveLoad<T>
{
	// 依存檔種類取得目錄
	static string GetFolder(EXMLKind iKind)
	{
		switch (iKind)
		{
			case EXMLKind.Temporary: return Application.temporaryCachePath + "/" + XmlSaveLoadSet.mPath;
			case EXMLKind.Resource: return Application.dataPath + "/Resources";
			default: return Application.persistentDataPath + "/" + XmlSaveLoadSet.mPath;
		}
	}

	static T Load(string iFile, params Type[] iExtraTypes)
	{
		if (!File.Exists(iFile)) return default(T);
		using (StreamReader aReader = new StreamReader(iFile))
		{
			return (T)new XmlSerializer(typeof(T), iExtraTypes).Deserialize(aReader);
		}
	}

	static void Save(string iFile, T iData)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(iFile));
		using (StreamWriter aWriter = new StreamWriter(iFile))
		{
			new XmlSerializer(typeof(T)).Serialize(aWriter, iData);
		}
	}

	public static T LoadXml(string iPath)
	{
		return LoadXml(EXMLKind.Temporary, iPath);
	}
	public static void SaveXML(string iPath, T iData)
	{
		SaveXML(EXMLKind.Temporary, iPath, iData);
	}

	public static T LoadXml(EXMLKind iKind, string iPath)
	{
		return Load(GetFolder(iKind) + "/" + iPath);
	}
	public static void SaveXML(EXMLKind iKind, string iPath, T iData)
	{
		Save(GetFolder(iKind) + "/" + iPath, iData);
	}

	// iMode: 版本, 目前只有0
	public static T LoadXml(EXMLKind iKind, string iPath, int iMode)
	{
		return LoadXml(iKind, iPath);
	}
	public static void SaveXML(EXMLKind iKind, string iPath, T iData, int iMode)
	{
		SaveXML(iKind, iPath, iData);
	}

	// 由指定目錄讀檔(開發用資料)
	public static T LoadXmlToPC(string iPath, string iFile, int iMode, params Type[] iExtraTypes)
	{
		return Load(iPath + "/" + iFile, iExtraTypes);
	}

	// 以鍵值存檔: 每個鍵一個檔案
	public static T LoadXmlFromPlayerPrefs(string iKey)
	{
		return LoadXml(iKey + ".xml");
	}
	public static void SaveXMLToPlayerPrefs(T iData, string iKey)
	{
		SaveXML(iKey + ".xml", iData);
	}
}
