using System;
using System.IO;

/// <summary>
/// 收到的一則訊息: 以 GetMsgTo* (FirePanda_Extension) 依序讀出內容
/// </summary>
public class TNetMsg
{
	public byte MsgNo;      // 命令編號
	public byte SubNo;      // 副命令編號
	public byte[] mData;
	public int mPos;        // 下一個要讀的位置

	public TNetMsg(byte iMsgNo, byte iSubNo, byte[] iData)
	{
		MsgNo = iMsgNo;
		SubNo = iSubNo;
		mData = iData;
	}

	// 取出 iCount 個位元組, 回傳其開始位置
	public int Take(int iCount)
	{
		if (mPos + iCount > mData.Length)
			throw new EndOfStreamException("TNetMsg " + MsgNo + "/" + SubNo + ": read past the end");
		mPos += iCount;
		return mPos - iCount;
	}

	// TDecodePacketProc: 從接收緩衝解出一個完整封包, 資料不足時回傳 false
	public static bool DecodePacket(ref TNetMsg oCmd, ref ByteArray iRecBuf)
	{
		if (iRecBuf.mLength < ByteArray.cHeaderLen)
			return false;
		int aLen = BitConverter.ToUInt16(iRecBuf.mData, 2);
		if (BitConverter.ToUInt16(iRecBuf.mData, 0) != ByteArray.cHeader || aLen < ByteArray.cHeaderLen)
			throw new InvalidDataException("bad packet header");
		if (iRecBuf.mLength < aLen)
			return false;
		byte[] aData = new byte[aLen - ByteArray.cHeaderLen];
		Buffer.BlockCopy(iRecBuf.mData, ByteArray.cHeaderLen, aData, 0, aData.Length);
		oCmd = new TNetMsg(iRecBuf.mData[4], iRecBuf.mData[5], aData);
		iRecBuf.Remove(aLen);
		return true;
	}

	// 讀取串流到結束, 每個完整封包交給 iOnMsg (客戶端與伺服器共用)
	public static void ReadPackets(Stream iStream, Action<TNetMsg> iOnMsg)
	{
		ByteArray aRecBuf = new ByteArray();
		byte[] aBuf = new byte[4096];
		TNetMsg aMsg = null;
		int aLen;
		while ((aLen = iStream.Read(aBuf, 0, aBuf.Length)) > 0)
		{
			aRecBuf.Push(aBuf, 0, aLen);
			while (DecodePacket(ref aMsg, ref aRecBuf))
				iOnMsg(aMsg);
		}
	}
}
