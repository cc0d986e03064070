/// <summary>
/// 旗標: 以位元記錄的開關 (byte / byte[] / uint)
/// </summary>
public static class GMark
{
	// 玩家GameMark的旗標位置
	public enum EMark
	{
		NewPlayer = 1,          // 新手教學已完成
	}

	public const int InitMethod2 = (int)EMark.NewPlayer; // 新手教學的轉珠引導

	public static bool Is(this byte iMark, int iIdx)
	{
		return (iMark & (1 << iIdx)) != 0;
	}
	public static bool Is(uint iMark, long iIdx)
	{
		return (iMark & (1u << (int)iIdx)) != 0;
	}
	public static bool Is(this byte[] iMark, int iIdx)
	{
		return Is(iMark[iIdx / 8], iIdx % 8);
	}
	public static bool Is(byte[] iMark, uint iIdx)
	{
		return Is(iMark, (int)iIdx);
	}
	public static bool Is(byte[] iMark, eGameMark iIdx)
	{
		return Is(iMark, (int)iIdx);
	}

	// 設定旗標, 回傳設定後的值
	public static bool Is(ref byte iMark, int iIdx, bool iOn)
	{
		if (iOn) iMark |= (byte)(1 << iIdx);
		else iMark &= (byte)~(1 << iIdx);
		return iOn;
	}
	public static bool Is(ref byte[] iMark, int iIdx, bool iOn)
	{
		return Is(ref iMark[iIdx / 8], iIdx % 8, iOn);
	}
}
