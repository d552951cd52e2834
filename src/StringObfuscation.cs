/*
 * Encrypts UTF-8 text with AES-256 in CBC mode with PKCS7 padding and returns Base64. The reverse
 * method undoes this, and both directions share one fixed key and IV.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;


public static class StringObfuscation
{
	// Placeholder: supply the real 32-byte key.
	static byte[] key = new byte[32];

	// Placeholder: supply the real 16-byte IV.
	static byte[] iv = new byte[16];

	static SymmetricAlgorithm createAlgorithm ()
	{
		var algorithm = new AesManaged();
		// Default values
		algorithm.Mode = CipherMode.CBC;
		algorithm.Padding = PaddingMode.PKCS7;
		
		algorithm.BlockSize = 128;
		// Sizes are set before Key and IV, whose lengths of 32 and 16 bytes must match them, or
		// the assignment throws.
		algorithm.KeySize = 256;
		
		algorithm.Key = key;
		algorithm.IV = iv;

		return algorithm;
	}


	public static string Obfuscate (string orig)
	{

		var encryptor = createAlgorithm ();

		string result = null;
		using(var encryptTransform = encryptor.CreateEncryptor())
		{
			var plainText = Encoding.UTF8.GetBytes(orig);
			// TransformFinalBlock handles the whole input in one call, padding included.
			result = Convert.ToBase64String(encryptTransform.TransformFinalBlock(plainText, 0, plainText.Length));
		}

		return result;
	}

	public static string Deobfuscate (string orig)
	{
		var decryptor = createAlgorithm ();

		// Text that is not valid Base64 throws FormatException here.
		byte[] cipherText = Convert.FromBase64String (orig);

		string result = null;
		using(var decryptTransform = decryptor.CreateDecryptor())
		{
			using (var memStream = new MemoryStream(decryptTransform.TransformFinalBlock(cipherText, 0, cipherText.Length)))
			using (StreamReader sr2 = new StreamReader(memStream))
			{
				result = sr2.ReadToEnd();
			}
		}
		return result;
	}
}
