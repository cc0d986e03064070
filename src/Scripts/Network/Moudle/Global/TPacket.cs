/// <summary>
/// 送出訊息的內容 (GSocket.Clear 後依序 Push, 再 GSocket.SendMsg), 與收到的暫存訊息
/// </summary>
public static class TPacket
{
	public static ByteArray sBuf = new ByteArray();
	public static TNetMsg TempBuf;          // FirePanda_Extension.GetMsgToTemp 解出的資料

	public static TNetMsg RecTempBuf
	{
		get { return TempBuf; }
	}

	public static void PushByte(byte iValue)
	{
		sBuf.PushByte(iValue);
	}

	public static void PushByte(bool iValue)
	{
		sBuf.PushByte(iValue ? (byte)1 : (byte)0);
	}

	public static void PushWord(ushort iValue)
	{
		sBuf.PushWord(iValue);
	}

	public static void PushDWord(uint iValue)
	{
		sBuf.PushDWord(iValue);
	}

	public static void PushDWord(int iValue)
	{
		sBuf.PushDWord((uint)iValue);
	}

	public static void PushInt(int iValue)
	{
		sBuf.PushInt(iValue);
	}

	public static void PushStringByWordLen(string iValue)
	{
		sBuf.PushStringByWordLen(iValue);
	}

	public static void PushType<T>(T iValue)
	{
		sBuf.PushType(iValue);
	}
}
