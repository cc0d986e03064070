using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 帳號資料加解密 (AES, 十六進位字串)
/// </summary>
public static class GSecurity
{
	private static readonly byte[] cKey = MD5.HashData(Encoding.UTF8.GetBytes("LorleTix/PuzzleData"));

	public static string Encrypt(string iText)
	{
		using (Aes aAes = Aes.Create())
		{
			aAes.Key = cKey;
			return Convert.ToHexString(aAes.EncryptCbc(Encoding.UTF8.GetBytes(iText), cKey));
		}
	}

	public static string Decrypt(string iText)
	{
		using (Aes aAes = Aes.Create())
		{
			aAes.Key = cKey;
			return Encoding.UTF8.GetString(aAes.DecryptCbc(Convert.FromHexString(iText), cKey));
		}
	}
}
