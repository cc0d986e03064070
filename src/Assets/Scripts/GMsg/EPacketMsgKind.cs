// 訊息主編號 (GSocketMsg.Init 的註冊表)
public enum EPacketMsgKind : byte
{
	Login = 1,      // 登入與共用
	Main = 2,       // 大廳
	Item = 3,       // 武將道具
	Status = 4,     // 主角狀態
	GiftO = 8,      // 獎勵
}

public enum EPacketMsgSub_Login : byte
{
	Login = 71,
}

public enum EPacketMsgSub_Main : byte
{
	Main_Login = 1,     // 重新登入後回到大廳 (2/1 IntoLobby)
}

public enum EPacketMsgSub_Item : byte
{
	Item_ChangeTeam = 2,
	Item_ChangeTeamIdx = 4,
	Item_EquipTools = 8,
}

public enum EPacketMsgSub_Status : byte
{
	Status_GoPVP = 1,   // 回覆為 4/1 UpdatePowerValue
}

public enum EPacketMsgSub_GiftO : byte
{
	GiftBonus_GetBonus_1 = 1,
	GiftBonus_GetGift_2 = 2,    // 回覆為 8/3
	GiftBonus_PVPBonus = 6,
	GiftBonus_ActivityGift = 7,
}
