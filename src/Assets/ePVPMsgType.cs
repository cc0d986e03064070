// PVP 訊息(13/1)的子類別: 直接傳給 GMsgPVP.Send_PVP_Msg
public static class ePVPMsgType
{
	public const byte Req_Into = 1;         // 挑戰(玩家排名)
	public const byte Req_OUT = 3;          // 離開
	public const byte Req_WarRecord = 4;    // 戰鬥紀錄
}
