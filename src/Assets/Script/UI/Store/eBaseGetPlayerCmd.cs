// 取得玩家資料(1/120)的種類 (儲值用)
public enum eBaseGetPlayerCmd : ushort
{
	GetGemCount = (ushort)GMsgCommon.GetPlayerData.Gem,
}
