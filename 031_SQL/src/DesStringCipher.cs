/*
 * Turns a string into Base64 text of its DES-encrypted UTF-8 bytes and back again, with the same
 * fixed 8-byte key and IV in both methods, so Decrypt undoes Encrypt.
 */
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;

[EditorBrowsable(EditorBrowsableState.Never)]
partial class DesStringCipher 
{
	#region core Encryption methods
	//Encrypt a string
	internal static string Encrypt(string strText)
	{
		//Declare variables.
		DESCryptoServiceProvider objDes = new DESCryptoServiceProvider();
        //8 bytes
        objDes.Key = new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };
        //8 bytes
        objDes.IV = new byte[] { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };

        MemoryStream strmToMem = new MemoryStream();

		// In Write mode every byte written to the crypto stream is encrypted into strmToMem.
		CryptoStream strmToEncrypt = new CryptoStream(strmToMem, objDes.CreateEncryptor(),
													  CryptoStreamMode.Write);

		byte[] bytIn = System.Text.Encoding.UTF8.GetBytes(strText);
		strmToEncrypt.Write(bytIn, 0, bytIn.Length);
		// FlushFinalBlock pads and writes the last block, so output is a multiple of 8 bytes: 5
		// input bytes give 8, 8 give 16, which Base64 turns into 24 characters.
		strmToEncrypt.FlushFinalBlock();

		byte[] strBytResult = new byte[strmToMem.Length];
		// Writing left the position at the end, so it is rewound before reading.
		strmToMem.Seek(0, SeekOrigin.Begin);
		strmToMem.Read(strBytResult, 0, (int) strmToMem.Length);
		strmToMem.Close();

		return System.Convert.ToBase64String(strBytResult);

	}

	//Decrypt a string
	internal static string Decrypt(string strText)
	{

		string sDecrStr = string.Empty;

		// Bad Base64, a null argument or a padding error all return an empty string, the same
		// result as decrypting an encrypted empty string.
		try
		{
			byte[] strBytIn = System.Convert.FromBase64String(strText);

            DESCryptoServiceProvider objDes = new DESCryptoServiceProvider();
            //8 bytes
            objDes.Key = new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };
            //8 bytes
            objDes.IV = new byte[] { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };

			MemoryStream strmToDecryptedMem = new MemoryStream();

			CryptoStream strmToDecrypt = new CryptoStream(strmToDecryptedMem, objDes.CreateDecryptor(),
														  CryptoStreamMode.Write);

			strmToDecrypt.Write(strBytIn, 0, strBytIn.Length);
			strmToDecrypt.FlushFinalBlock();

			byte[] strBytOut = new byte[strmToDecryptedMem.Length];
			strmToDecryptedMem.Seek(0, SeekOrigin.Begin);
			strmToDecryptedMem.Read(strBytOut, 0, (int) strmToDecryptedMem.Length);

			sDecrStr = System.Text.Encoding.UTF8.GetString(strBytOut);

			strmToDecryptedMem.Close();

			return sDecrStr;
		}
		catch
		{
			return ""; 
		}
	}
	#endregion

}
