// 加成時間種類(加成時間表的BKD)
public enum eBonusType : byte
{
	kTimeLimitWarKind = 1,  // 限時戰役開放時間
}
