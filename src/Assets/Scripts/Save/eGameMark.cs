// 玩家GameMark的旗標位置
public enum eGameMark
{
	IsFirstFight = (int)GMark.EMark.NewPlayer,   // 新手第一場戰鬥
	Carousel = (int)GMark.EMark.NewPlayer,       // 新手轉蛋
}
