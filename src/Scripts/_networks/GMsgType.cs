// 訊息主編號
public enum GMsgType : byte
{
	CreateRole = 1,
	Friend = 11,
}

// 建立角色的副編號
public enum GCreateRoleSubMsg : byte
{
	CheckName = 6,
	CreateRole = 72,
}

// 好友的副編號
public enum GFriendSubMsg : byte
{
	AddFriend = 1,
	DelFriend = 2,
	Search = 5,
	Promise = 9,
	GetRank = 55,
	GetMonData = 56,
	EntertainCode = 57,
	CheckCode = 58,
	SimulatePVP = 59,   // 回覆為 5/7 PVP_In
}
