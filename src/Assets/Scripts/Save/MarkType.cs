// 玩家GameMark的旗標位置
public enum MarkType : uint
{
	NewUserGuide = (uint)GMark.EMark.NewPlayer,   // 新手引導
}
