// 隊伍調整完成後回到的介面
public enum ETeamUIBack
{
	PVPTeamBuild = 5,   // PvP隊伍
	DBPVPTeamBuild = 6, // 防守隊伍
}
