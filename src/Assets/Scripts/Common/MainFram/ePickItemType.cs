// 聊天連結的物品種類
public enum ePickItemType : byte
{
	nMonster = 1,   // 寵物
	nItem = 2,      // 裝備
}
