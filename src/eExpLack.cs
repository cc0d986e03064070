// 戰利品寶箱錯誤
public enum eExpLack : byte
{
	ThereNotwarPrizeBox = 1,    // 沒有寶箱
	PrizeDataErr = 2,           // 資料錯誤
	PrizeInvalid = 3,           // 寶箱無效
}
