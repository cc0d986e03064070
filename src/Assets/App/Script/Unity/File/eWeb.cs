// TFileWeb網址表的位置
public static class eWeb
{
	public const int fackBook = 2;  // 粉絲團
	public const int Mine = 3;      // 會員專區(帶玩家ID)
	public const int Email = 5;     // 客服信箱
}
