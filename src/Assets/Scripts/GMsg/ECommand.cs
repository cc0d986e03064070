// 訊息主編號 (戰鬥)
public enum ECommand
{
	War = 5,
}

// 各主編號的副編號
public static class EMsg
{
	public enum Command_War
	{
		NormalIn = 1,
		NormalReward = 2,
		SiegeIn = 3,
		ResetMap = 5,
		YY = 6,
		PVP_In = 7,
	}
}
