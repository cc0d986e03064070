using System.Text;

/// <summary>
/// Big5編碼: 計算字串的Big5長度用
/// </summary>
public static class GBig5Fun
{
	public static Encoding sBig5;

	public static void Init()
	{
		Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
		sBig5 = Encoding.GetEncoding(950);
	}
}
