using System;
using System.Text;
using Newtonsoft.Json;

namespace FirePanda
{
	// FirePanda 的命名空間 (GMsgFriend, GMsgWar 引用), 讀取函式放在全域的 FirePanda_Extension
}

/// <summary>
/// TNetMsg 的讀取函式: iMsg.GetMsgToByte() 或 FirePanda_Extension.GetMsgToByte(iMsg), 依序讀出
/// </summary>
public static class FirePanda_Extension
{
	public static byte GetMsgToByte(this TNetMsg iMsg)
	{
		return iMsg.mData[iMsg.Take(1)];
	}

	public static ushort GetMsgToWord(this TNetMsg iMsg)
	{
		return BitConverter.ToUInt16(iMsg.mData, iMsg.Take(2));
	}

	public static uint GetMsgToDWord(this TNetMsg iMsg)
	{
		return BitConverter.ToUInt32(iMsg.mData, iMsg.Take(4));
	}

	public static int GetMsgToInt(this TNetMsg iMsg)
	{
		return BitConverter.ToInt32(iMsg.mData, iMsg.Take(4));
	}

	public static ulong GetMsgToUInt64(this TNetMsg iMsg)
	{
		return BitConverter.ToUInt64(iMsg.mData, iMsg.Take(8));
	}

	// WORD 長度(位元組數) + 文字
	public static string GetMsgToWordLenStr(this TNetMsg iMsg)
	{
		int aLen = iMsg.GetMsgToWord();
		return THandleMsg.Encoding.GetString(iMsg.mData, iMsg.Take(aLen), aLen);
	}

	// DWORD 長度 + 資料 (iIsZip: zlib 壓縮)
	static byte[] GetMsgToBlock(TNetMsg iMsg, bool iIsZip)
	{
		int aLen = (int)iMsg.GetMsgToDWord();
		byte[] aAy = new byte[aLen];
		Buffer.BlockCopy(iMsg.mData, iMsg.Take(aLen), aAy, 0, aLen);
		return iIsZip ? ByteArray.Unzip(aAy) : aAy;
	}

	// 一段 JSON 文字, 欄位名稱與型別的欄位相同
	public static T GetMsgToJsonType<T>(this TNetMsg iMsg, bool iIsZip = false)
	{
		return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(GetMsgToBlock(iMsg, iIsZip)));
	}

	// 一段(壓縮的)資料放到 TPacket.TempBuf, 之後從那裡讀
	public static void GetMsgToTemp(this TNetMsg iMsg, bool iIsZip)
	{
		TPacket.TempBuf = new TNetMsg(iMsg.MsgNo, iMsg.SubNo, GetMsgToBlock(iMsg, iIsZip));
	}
}
