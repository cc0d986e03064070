using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;

/// <summary>
/// 可增長的位元組緩衝: 組送出的封包內容, 也存放接收中的資料 (小端序)
/// </summary>
public class ByteArray
{
	public const ushort cHeader = 0x5046;   // TGateHeader.Header 封包的開頭代碼
	public const int cHeaderLen = 6;        // TGateHeader 的長度: Header, PacketLen(含表頭), MsgNo, SubNo

	public byte[] mData = new byte[256];
	public int mLength;

	public void Clear()
	{
		mLength = 0;
	}

	public void Push(byte[] iData, int iIndex, int iCount)
	{
		if (mLength + iCount > mData.Length)
			Array.Resize(ref mData, Math.Max(mData.Length * 2, mLength + iCount));
		Buffer.BlockCopy(iData, iIndex, mData, mLength, iCount);
		mLength += iCount;
	}

	// 移除前面 iCount 個位元組 (已解出的封包)
	public void Remove(int iCount)
	{
		Buffer.BlockCopy(mData, iCount, mData, 0, mLength - iCount);
		mLength -= iCount;
	}

	public byte[] ToArray()
	{
		byte[] aAy = new byte[mLength];
		Buffer.BlockCopy(mData, 0, aAy, 0, mLength);
		return aAy;
	}

	public void PushByte(byte iValue)
	{
		Push(new byte[] { iValue }, 0, 1);
	}

	public void PushWord(ushort iValue)
	{
		Push(BitConverter.GetBytes(iValue), 0, 2);
	}

	public void PushDWord(uint iValue)
	{
		Push(BitConverter.GetBytes(iValue), 0, 4);
	}

	public void PushInt(int iValue)
	{
		Push(BitConverter.GetBytes(iValue), 0, 4);
	}

	// WORD 長度(位元組數) + 文字 (THandleMsg.sLanguage 的編碼)
	public void PushStringByWordLen(string iValue)
	{
		byte[] aAy = THandleMsg.Encoding.GetBytes(iValue ?? string.Empty);
		PushWord((ushort)aAy.Length);
		Push(aAy, 0, aAy.Length);
	}

	// DWORD 長度 + 資料 (iIsZip: zlib 壓縮)
	public void PushBlock(byte[] iData, bool iIsZip)
	{
		if (iIsZip)
			iData = Zip(iData);
		PushDWord((uint)iData.Length);
		Push(iData, 0, iData.Length);
	}

	public void PushJson(object iValue, bool iIsZip)
	{
		PushBlock(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(iValue)), iIsZip);
	}

	// 依宣告順序寫出結構的欄位: 陣列與字串前加 WORD 長度
	public void PushType(object iValue)
	{
		switch (iValue)
		{
			case null: PushWord(0); break;
			case byte aByte: PushByte(aByte); break;
			case bool aBool: PushByte(aBool ? (byte)1 : (byte)0); break;
			case char aChar: PushWord(aChar); break;
			case ushort aWord: PushWord(aWord); break;
			case uint aDWord: PushDWord(aDWord); break;
			case int aInt: PushInt(aInt); break;
			case string aStr: PushStringByWordLen(aStr); break;
			case Array aAy:
				PushWord((ushort)aAy.Length);
				foreach (object aObj in aAy)
					PushType(aObj);
				break;
			default:
				foreach (FieldInfo aField in iValue.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).OrderBy(f => f.MetadataToken))
					PushType(aField.GetValue(iValue));
				break;
		}
	}

	// 加上 TGateHeader 成為一個完整封包
	public byte[] ToPacket(int iMsgNo, int iSubNo)
	{
		byte[] aAy = new byte[cHeaderLen + mLength];
		BitConverter.GetBytes(cHeader).CopyTo(aAy, 0);
		BitConverter.GetBytes((ushort)aAy.Length).CopyTo(aAy, 2);
		aAy[4] = (byte)iMsgNo;
		aAy[5] = (byte)iSubNo;
		Buffer.BlockCopy(mData, 0, aAy, cHeaderLen, mLength);
		return aAy;
	}

	public static byte[] Zip(byte[] iData)
	{
		MemoryStream aOut = new MemoryStream();
		using (ZLibStream aZip = new ZLibStream(aOut, CompressionLevel.Optimal))
			aZip.Write(iData, 0, iData.Length);
		return aOut.ToArray();
	}

	public static byte[] Unzip(byte[] iData)
	{
		MemoryStream aOut = new MemoryStream();
		using (ZLibStream aZip = new ZLibStream(new MemoryStream(iData), CompressionMode.Decompress))
			aZip.CopyTo(aOut);
		return aOut.ToArray();
	}
}
