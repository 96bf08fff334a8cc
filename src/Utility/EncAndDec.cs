using System;
using System.Security.Cryptography;
using System.Text;

namespace EVRALIX.Utilities
{
	/// <summary>
	/// The cipher of a stored passphrase (UserAgreement): RC2 in CBC mode with the caller's 8-byte key and IV,
	/// the text as UTF-8 bytes and the cipher text as Base64. Decrypt gives back what Encrypt was given.
	/// </summary>
	public static class EncAndDec
	{
		public static string Encrypt(string text, byte[] key, byte[] iv)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}

			using (RC2 rc2 = RC2.Create())
			using (ICryptoTransform transform = rc2.CreateEncryptor(key, iv))
			{
				byte[] plain = Encoding.UTF8.GetBytes(text);
				return Convert.ToBase64String(transform.TransformFinalBlock(plain, 0, plain.Length));
			}
		}

		public static string Decrypt(string text, byte[] key, byte[] iv)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}

			using (RC2 rc2 = RC2.Create())
			using (ICryptoTransform transform = rc2.CreateDecryptor(key, iv))
			{
				byte[] cipher = Convert.FromBase64String(text);
				return Encoding.UTF8.GetString(transform.TransformFinalBlock(cipher, 0, cipher.Length));
			}
		}
	}
}
