// 好友訊息的子資料
public class TSubMsgFriendData
{
	// 搜尋玩家的方式 (11/5)
	public enum ESHFRIEND : byte
	{
		ID = 1,
		NAME = 2,
	}
}
