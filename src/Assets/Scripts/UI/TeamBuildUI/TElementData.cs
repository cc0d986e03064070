// 屬性(與怪物表的EME相同)
public static class TElementData
{
	public enum EElement
	{
		Green = 1,  // 木
		Fire = 2,   // 火
		Water = 3,  // 水
		Dark = 4,   // 暗
		Light = 5,  // 光
	}
}
