// 玩家GameMark的旗標位置
public static class GameMark
{
	public const int FirstPlay_MaterialLv1_Flag_6 = (int)GMark.EMark.NewPlayer; // 新手合成教學
}
