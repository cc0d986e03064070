// 共用訊息的子資料
public class TSubMsgCommonData
{
	// 取得玩家資料(1/120)的種類 (好友信件用)
	public enum EGETPLAYERDATA : ushort
	{
		FRIENDASK = (ushort)GMsgCommon.GetPlayerData.FriendAsk,
		FRIENDLIST = (ushort)GMsgCommon.GetPlayerData.FriendAll,
	}
}
