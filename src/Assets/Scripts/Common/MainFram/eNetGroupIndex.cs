// 訊息主編號 (聊天): 直接傳給 GSocket.SendMsg
public static class eNetGroupIndex
{
	public const int SYSOP = 7;
}

// 聊天的副編號
public enum eMsgCommandGG
{
	CMD_SO = 1,
}
