using System;
using System.Security.Cryptography;
using System.Text;

namespace KpopQuiz.Core.Services
{
	/// <summary>
	/// Encrypts settings text with AES, under a key derived from the password (PBKDF2 with a random
	/// salt). The result is Base64 of salt, IV and cipher text.
	/// </summary>
	public static class Crypto
	{
		const int SaltSize = 16;
		const int Iterations = 10000;

		static byte[] key(string password, byte[] salt)
		{
			return Rfc2898DeriveBytes.Pbkdf2(password, salt, Iterations, HashAlgorithmName.SHA256, 32);
		}

		public static string Encrypt(string text, string password)
		{
			var salt = RandomNumberGenerator.GetBytes(SaltSize);
			using (var aes = Aes.Create())
			{
				aes.Key = key(password, salt);
				var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
				var result = new byte[SaltSize + aes.IV.Length + cipher.Length];
				salt.CopyTo(result, 0);
				aes.IV.CopyTo(result, SaltSize);
				cipher.CopyTo(result, SaltSize + aes.IV.Length);
				return Convert.ToBase64String(result);
			}
		}

		public static string Decrypt(string text, string password)
		{
			var data = Convert.FromBase64String(text);
			using (var aes = Aes.Create())
			{
				int ivSize = aes.BlockSize / 8;
				aes.Key = key(password, data.AsSpan(0, SaltSize).ToArray());
				var plain = aes.DecryptCbc(data.AsSpan(SaltSize + ivSize), data.AsSpan(SaltSize, ivSize));
				return Encoding.UTF8.GetString(plain);
			}
		}
	}
}
