// 戰役種類(戰役表的WKD)
public enum eWarKind : byte
{
	kWarKindNormal = 0,     // 一般戰役
	kWarKindTimeLimit = 1,  // 限時戰役
}
