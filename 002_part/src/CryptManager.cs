using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encryption of the web protocol's bodies: AES-256 in CBC mode with PKCS7 padding over the UTF-8
/// text, with the key and IV below, carried as base64 text. The web server uses the same scheme.
/// </summary>
public static class CryptManager
{
	const string KEY = "Xq7m2Lp9Rv4Tz8Kc1Nw6Hb3Jd5Fg0Ys2";
	const string IV = "Ue4Pa9Wk2Mz7Qr1c";

	static Aes CreateAes()
	{
		Aes aes = Aes.Create();
		aes.Key = Encoding.ASCII.GetBytes(KEY);
		aes.IV = Encoding.ASCII.GetBytes(IV);
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		return aes;
	}

	public static string EncryptString(string text)
	{
		using (Aes aes = CreateAes())
		using (ICryptoTransform encryptor = aes.CreateEncryptor())
		{
			byte[] data = Encoding.UTF8.GetBytes(text);
			return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
		}
	}

	public static string DecryptString(string text)
	{
		using (Aes aes = CreateAes())
		using (ICryptoTransform decryptor = aes.CreateDecryptor())
		{
			byte[] data = Convert.FromBase64String(text);
			return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
		}
	}
}
