/*
 * Holds a 125-byte block of game flags saved as XML in PlayerPrefs. It is loaded on first use and
 * replaced by a zeroed block when DataAy comes back null. Get and Set access one flag by EGameMark
 * through GMark, and Set writes to PlayerPrefs only when iIsSave is true.
 */
using System;
using UnityEngine;

[Serializable]
public struct TMarkDataType {
	public byte[] DataAy;
	public TMarkDataType(bool iCheck) {
		DataAy = new byte[125];
	}
}

// 遊戲相關的 Mark
public static class GGameMark {
	private const string cSaveKey = "GameMark";
	private static TMarkDataType mData;

	static GGameMark() {
		mData = XmlSaveLoad<TMarkDataType>.LoadXmlFromPlayerPrefs(cSaveKey);
		if (mData.DataAy == null) {
			mData = new TMarkDataType(true);
		}
	}

	public static void Save() {
		XmlSaveLoad<TMarkDataType>.SaveXMLToPlayerPrefs(mData, cSaveKey);
	}

	public static bool Get(EGameMark iID) {
		return GMark.Is(mData.DataAy, (int)iID);
	}
	
	public static void Set(EGameMark iID, bool iCheck, bool iIsSave) {
		GMark.Is(ref mData.DataAy, (int)iID, iCheck);
		if(iIsSave) {
			Save();
		}
	}
}
