// 領取體力失敗原因
public enum eReceiveEnergeType : byte
{
	etRTimeOver = 1,    // 時間已過
	etNotEnough = 2,    // 數量不足
}
