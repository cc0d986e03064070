// 每日清除旗標(DayMark)的位置
public enum EDayMark
{
	ActivityFirst = 0,  // 第一時段活動禮物已領
	ActivitySecond = 1, // 第二時段活動禮物已領
}
