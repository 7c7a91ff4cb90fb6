using System;
using System.Security.Cryptography;
using System.IO;

namespace AndroidFENVAREN.Services.Utility
{
	public class EncryptionService : IEncryptionService
	{
		/// <summary>
		/// Generates a fresh AES key and IV on every call; both are returned as Base64 and are
		/// needed to decrypt.
		/// </summary>
		public string Encrypt(string input, out string key, out string iv)
		{
			// Empty input is rejected along with null.
			if (input == null || input.Length <= 0)
			{
				throw new ArgumentNullException("input");
			}

			byte[] encrypted;

			using (var aes = new AesManaged())
			{
				var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

				using (var msEncrypt = new MemoryStream())
				{
					using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
					{
						using (var swEncrypt = new StreamWriter(csEncrypt))
						{
							swEncrypt.Write(input);
						}

						// Read only after the writer is disposed, which flushes the final padded
						// block into the stream.
						encrypted = msEncrypt.ToArray();
					}
				}

				key = Convert.ToBase64String(aes.Key);
				iv = Convert.ToBase64String(aes.IV);
			}

			// Return the encrypted bytes from the memory stream. 
			return Convert.ToBase64String(encrypted);
		}

		/// <summary>
		/// Key, IV and input must be the Base64 strings produced by Encrypt; a wrong key or IV
		/// throws or yields garbage.
		/// </summary>
		public string Decrypt(string input, string key, string iv)
		{
			if (input == null || input.Length <= 0)
			{
				throw new ArgumentNullException("input");
			}

			if (key == null || key.Length <= 0)
			{
				throw new ArgumentNullException("key");
			}

			if (iv == null || iv.Length <= 0)
			{
				throw new ArgumentNullException("iv");
			}

			string plaintext = null;

			// Create an AesManaged object 
			// with the specified key and IV. 
			using (var aes = new AesManaged())
			{
				aes.Key = Convert.FromBase64String(key);
				aes.IV = Convert.FromBase64String(iv);

				// Create a decrytor to perform the stream transform.
				var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

				// Create the streams used for decryption. 
				var encrypted = Convert.FromBase64String(input);

				using (var msDecrypt = new MemoryStream(encrypted))
				{
					using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
					{
						using (var srDecrypt = new StreamReader(csDecrypt))
						{
							// Read the decrypted bytes from the decrypting stream 
							// and place them in a string.
							plaintext = srDecrypt.ReadToEnd();
						}
					}
				}
			}

			return plaintext;
		}
	}
}
