// 戰役種類(戰役表的WKD)
public enum eWarKind : byte
{
	kWarKindNormal = 0,     // 一般戰役
	kWarKindTimeLimit = 3,  // 限時戰役 (1 是精英關, MWarConfirmUI; 2 是新手教學關)
}
