// 取得玩家資料(1/120)的種類 (好友選擇畫面用)
public enum eMSG : ushort
{
	MSG_PLAYER_DATA_CHECK = (ushort)GMsgCommon.GetPlayerData.Base,
	REQUEST_PVP_RANK_LIST = (ushort)GMsgCommon.GetPlayerData.PVPFriend,
}
