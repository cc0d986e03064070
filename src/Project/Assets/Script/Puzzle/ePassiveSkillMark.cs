// 直接當陣列索引用的效果編號 (與PuzzleSmallSkill.ePassive同一組編號)
public static class ePassiveSkillMark
{
	public const int UpOneSecond = 177;     // mPassive: 轉珠時間加長(秒)
	public const int FastTurn = 178;        // mBuff: 時間內可連續轉珠(秒)
}
