using System.Text;

/// <summary>
/// 訊息文字的編碼設定 (MGameSys 依 DefineCenter.IsServerLanguageUTF8 設定)
/// </summary>
public static class THandleMsg
{
	public static EExtLanguage sLanguage;

	static THandleMsg()
	{
		System.Text.Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
	}

	// UTF8, 或 ASCII: 伺服器的 Big5 內碼
	public static System.Text.Encoding Encoding
	{
		get { return sLanguage == EExtLanguage.UTF8 ? System.Text.Encoding.UTF8 : System.Text.Encoding.GetEncoding(950); }
	}
}
