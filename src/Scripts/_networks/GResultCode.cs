// 一般結果碼 (建立角色另有 Else + 1 ~ Else + 6, 與 10 伺服器斷線)
public enum GResultCode : byte
{
	Fail = 0,
	Success = 1,
	Else = 2,
}

// 好友訊息的結果碼 (加好友, 刪除, 搜尋, 回覆邀請各自一組)
public enum GMsgFriendAddResult : byte
{
	GMsgFriend_ADD_SUCCESS_SEND = 1,
	GMsgFriend_ADD_ERR_1,   // 輸入ID為自己本人
	GMsgFriend_ADD_ERR_2,   // 對方名單已滿
	GMsgFriend_ADD_ERR_3,   // 自己名單已滿
	GMsgFriend_ADD_ERR_4,   // 對方黑名單
	GMsgFriend_ADD_ERR_5,
	GMsgFriend_ADD_ERR_6,   // 送交友邀請超過30次
	GMsgFriend_ADD_ERR_7,   // 黑名單已滿
	GMsgFriend_ADD_ERR_8,   // 名單中無此隊員
	GMsgFriend_ADD_ERR_9,   // 清單查詢停止運作

	GMsgFriend_DEL_SUCCESS = 1,
	GMsgFriend_DEL_ERR_1,   // 對方尚未決定是否成為好友
	GMsgFriend_DEL_ERR_2,
	GMsgFriend_DEL_ERR_3,   // 你不是對方的好友
	GMsgFriend_DEL_ERR_4,
	GMsgFriend_DEL_ERR_5,

	GMsgFriend_SEARCH_SUCCESS = 1,
	GMsgFriend_SEARCH_ERR_0,
	GMsgFriend_SEARCH_ERR_1,    // 查無此玩家

	GMsgFriend_ANSWER_OK = 1,
	GMsgFriend_ANSWER_NOT_OK,   // 拒絕
	GMsgFriend_ANSWER_NOT_OK_NO_ANSWER,
	GMsgFriend_ANSWER_NOT_OK_I_MY_ERR,
	GMsgFriend_ANSWER_NOT_OK_I_BEAR_ERR,
	GMsgFriend_ANSWER_NOT_OK_I_MY_FULL_ERR,
	GMsgFriend_ANSWER_NOT_OK_I_BEAR_FULL_ERR,
	GMsgFriend_ANSWER_NOT_OK_I_MY_STOP_ERR,
	GMsgFriend_ANSWER_NOT_OK_I_BEAR_STOP_ERR,
	GMsgFriend_ANSWER_NOT_OK_I_BLACK_ERR,
}
