// 點數卡儲值結果
public enum eRecBuyPointResult : byte
{
	eSuccess_Add = 0,       // 儲值成功
	eFail_NoSuchKind = 1,   // 沒有此種類
}
