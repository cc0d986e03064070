/*
 * Holds system settings saved as XML in PlayerPrefs, loaded on first use. When Att comes back null
 * it falls back to mQuality 0xFF and a 124-byte Att. mData is public, so callers edit its fields
 * and then call Save.
 */
using System;
using UnityEngine;

[Serializable]
public struct TGameSysDataType {
	public byte mQuality;
	public byte[] Att;
	public TGameSysDataType(bool iCheck) {
		mQuality = (byte)0xFF;
		Att = new byte[124];
	}
}

public static class GGameSysData {
	private const string cSaveKey = "GameSysData";
	public static TGameSysDataType mData;

	static GGameSysData() {
		mData = XmlSaveLoad<TGameSysDataType>.LoadXmlFromPlayerPrefs(cSaveKey);
		if (mData.Att == null) {
			mData = new TGameSysDataType(true);
		}
	}

	public static void Save() {
		XmlSaveLoad<TGameSysDataType>.SaveXMLToPlayerPrefs(mData, cSaveKey);
	}
}
