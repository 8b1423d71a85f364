/*
 * Encrypts and decrypts with AES-128 in CBC mode. Each call builds a fresh algorithm from the key
 * string, transforms the whole buffer as one final block, and then disposes of the algorithm.
 */
namespace IxmeZa
{
	using System;
	using System.Security.Cryptography;
	using System.Text;

	// 번들 데이터(인코딩된 Json, CustomBinaryFile)의 AES-128 암복호화.
	// 키와 IV 는 KEY 의 UTF8 바이트 (16 바이트), CBC, PKCS7 패딩. 문자열은 Base64 로 주고받습니다.
	public static class AES
	{
		public const string KEY = "IxmeZaBundleKey1";
		public const int BlockSize = 16;

		private static SymmetricAlgorithm Create(string key)
		{
			var aes = Aes.Create();
			aes.KeySize = 128;
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			aes.Key = Encoding.UTF8.GetBytes(key);
			// The IV must be 16 bytes, so a key that does not encode to 16 UTF8 bytes fails here
			// or on the line above.
			aes.IV = Encoding.UTF8.GetBytes(key);
			return aes;
		}

		public static string Decrypt128(string text, string key)
		{
			using (var aes = Create(key))
			using (var decryptor = aes.CreateDecryptor())
			{
				var encrypted = Convert.FromBase64String(text.Trim());
				return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(encrypted, 0, encrypted.Length));
			}
		}

		public static int Encrypt128(byte[] src, int srcOffset, int length, byte[] dest, int destOffset)
		{
			using (var aes = Create(KEY))
			using (var encryptor = aes.CreateEncryptor())
			{
				// PKCS7 always adds padding: 20 input bytes become 32, and 16 become 32, so dest
				// needs that much room past destOffset.
				var encrypted = encryptor.TransformFinalBlock(src, srcOffset, length);
				Array.Copy(encrypted, 0, dest, destOffset, encrypted.Length);
				return encrypted.Length;
			}
		}

		public static int Decrypt128(byte[] src, int srcOffset, int length, byte[] dest, int destOffset)
		{
			using (var aes = Create(KEY))
			using (var decryptor = aes.CreateDecryptor())
			{
				var decrypted = decryptor.TransformFinalBlock(src, srcOffset, length);
				Array.Copy(decrypted, 0, dest, destOffset, decrypted.Length);
				return decrypted.Length;
			}
		}
	}
}
