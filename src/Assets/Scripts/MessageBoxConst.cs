// 訊息框(MMessageBox)的版面大小
public static class MessageBoxConst
{
	public const int FontWidth = 8;
	public const int FontHigh = 20;
	public const int FontHighGap = 4;
	public const int BtnWidth = 80;
	public const int BtnHigh = 30;
	public const int MessageFrameWidth = 10;
	public const int MessageFrameHigh = 10;
}
