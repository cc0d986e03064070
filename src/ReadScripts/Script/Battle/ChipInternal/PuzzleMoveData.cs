// 元素換位資料 (拖曳時由mSour換到mDest)
public struct PuzzleMoveData
{
	public sRange mSour;
	public sRange mDest;
}
