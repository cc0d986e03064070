// 訊息主編號 (玩家)
public enum eSendMsgIndex_Player : ushort
{
	eBase = 3,
	eGetStore = 6,
}

public enum eSendMsgIndex_PlayerBase : ushort
{
	eAddSTA = 9,
}

// 商店的副編號 (6 為復活, 直接寫在 GMsgStore)
public enum eSendMsgIndex_PlayerGetStore : ushort
{
	eServerStoreBuy = 1,
	eGetAssault = 2,
	eGetjewelry = 3,
	eGetLoginPrize = 4,
	eGetPrize = 5,
	eGetPoint = 8,
}
