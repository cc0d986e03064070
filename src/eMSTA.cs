// 領取體力禮物的狀態
public enum eMSTA : byte
{
	eNone = 0,          // 沒有禮物
	eTimeOver = 1,      // 時間已過
	eAllRecive = 2,     // 已全部領取
}
