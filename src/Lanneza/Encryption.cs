/*
 * Encrypts strings to Base64 text and decrypts them back, using Rijndael in CBC mode with PKCS7
 * padding and one static key shared by every caller. SetKey replaces that key for all later calls,
 * so it must be set before Encrypt or Decrypt. Each call builds a new cipher from the current key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Lanneza {
	public static class Encryption {
		/// <summary>
		/// Its ASCII bytes form the cipher key, so it must be 32 single-byte characters.
		/// </summary>
		private static string key = "PLACEHOLDER_KEY_0123456789ABCDEF";

		public static void SetKey(string newKey)
		{
			// Keeps only the first 32 characters, so a longer key is cut. A shorter one makes
			// Substring throw ArgumentOutOfRangeException, and null throws NullReferenceException.
			key = newKey.Substring (0, 32);
		}

		public static string Encrypt(this string plainText)
		{
			// ASCII maps each character to one byte, so 32 characters give the 32-byte key.
			byte[] Key = Encoding.ASCII.GetBytes(key);
			byte[] encryptedBytes;
			//We store the encrypted values in a byte[] and later convert it to a Base64 string;

			RijndaelManaged rijndaelManaged = new RijndaelManaged();
			//Values: Key[32 bytes.  Not 32 chars], IV[16 bytes.  Not 16 chars]
			rijndaelManaged.Mode = CipherMode.CBC;

			rijndaelManaged.Padding = PaddingMode.PKCS7;

			// Decrypt builds the same 16-byte IV, which a round trip needs.
			ICryptoTransform transform = rijndaelManaged.CreateEncryptor(Key, new byte[16]);
			//A interface for creating encryptors

			using (MemoryStream memoryStream = new MemoryStream())
			{
				//Create a new MemoryStream so that we can hold our encrypted information in a byte array;
				using (CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write))
				{
					//Create a CryptoStream, pass it the MemoryStream, and tell it to transform stuff with our ICryptoTransform (This 
					//time it is in Encrypt mode)

					using (StreamWriter streamWriter = new StreamWriter(cryptoStream))
					{
						// StreamWriter writes UTF-8 by default, which matches the decoding in
						// Decrypt.
						streamWriter.Write(plainText);
						//Write all our encrypted data to the SteamWriter which writes it to the stream inside a encrypted format;
					}
					// Taken after the writer is disposed, which flushes the final padded block
					// into memoryStream. Reading earlier would lose that block.
					encryptedBytes = memoryStream.ToArray();
					//Make a new byte[] that holds all our encrypted information
				}
			}
			//This is returned. The inputString has been Encrypted and then transformed to a Base64 value;
			return Convert.ToBase64String (encryptedBytes);
		}


		public static string Decrypt(this string text)
		{
			// Throws FormatException if text is not Base64. SmartDBConn catches this to accept
			// unencrypted replies.
			byte[] bytes = Convert.FromBase64String (text);

			byte[] Key = Encoding.ASCII.GetBytes(key);

			RijndaelManaged rijndaelManaged = new RijndaelManaged();
			//Values: Key[32 bytes.  Not 32 chars], IV[16 bytes.  Not 16 chars]
			rijndaelManaged.Mode = CipherMode.CBC;

			rijndaelManaged.Padding = PaddingMode.PKCS7;

			ICryptoTransform transform = rijndaelManaged.CreateDecryptor(Key, new byte[16]);
			//A interface for creating Decryptors

			MemoryStream memoryStream = new MemoryStream(bytes);
			//We will read the encrypted values from the memoryStream

			CryptoStream csDecrypt = new CryptoStream(memoryStream, transform, CryptoStreamMode.Read);

			// PKCS7 only adds bytes, so the plaintext is never longer than the ciphertext and this
			// buffer always fits.
			byte[] fromEncrypt = new byte[bytes.Length];

			// A Read may return only part of the text, so read until the stream ends.
			int length = 0, read;
			// For example, 32 ciphertext bytes that hold 20 plaintext bytes give reads summing to
			// 20. Read then returns 0 and the loop ends.
			while ((read = csDecrypt.Read(fromEncrypt, length, fromEncrypt.Length - length)) > 0)
				length += read;

			memoryStream.Close();
			csDecrypt.Close();

			// Decodes only the filled bytes, so the unused tail of the buffer is left out.
			return Encoding.UTF8.GetString(fromEncrypt, 0, length);
		}		
	}
}
