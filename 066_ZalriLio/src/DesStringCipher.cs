/*
 * Encrypts a string into DES bytes and decrypts such bytes back into a string. Both directions
 * build their provider from GetDESCryptoServiceProvider, so bytes from Encrypt come back only
 * through Decrypt with the same Encoding. Each call writes through a CryptoStream into a
 * MemoryStream and then copies the buffered result out.
 */
using System.Security.Cryptography;
using System.IO;
using System.Text;

internal partial class DesStringCipher
{
  private static DESCryptoServiceProvider GetDESCryptoServiceProvider()
  {
    DESCryptoServiceProvider deSCryptoServiceProvider = new DESCryptoServiceProvider();
    deSCryptoServiceProvider.Key = new byte[8] {0x01, 0x23, 0x45, 0x67, 0x89, 0xab, 0xcd, 0xef};
    deSCryptoServiceProvider.IV = new byte[8] {0x12, 0x34, 0x56, 0x78, 0x90, 0xab, 0xcd, 0xef};
    return deSCryptoServiceProvider;
  }

  internal static byte[] Encrypt(string value, Encoding encoding)
  {
    DESCryptoServiceProvider deSCryptoServiceProvider = GetDESCryptoServiceProvider();
    MemoryStream stream = null;
    CryptoStream stream2 = null;
    try
    {
      stream = new MemoryStream();
      stream2 = new CryptoStream(stream, deSCryptoServiceProvider.CreateEncryptor(), CryptoStreamMode.Write);
      byte[] bytes = encoding.GetBytes(value);
      stream2.Write(bytes, 0, bytes.Length);
      // FlushFinalBlock writes the last padded block; without it, the final partial block would be
      // missing from the stream and from its length.
      stream2.FlushFinalBlock();
      long length = stream.Length;
      byte[] buffer2 = new byte[length];
      // Writing left the position at the end, so it is rewound before Read copies every byte out.
      stream.Seek(0L, SeekOrigin.Begin);
      stream.Read(buffer2, 0, (int)length);
      return buffer2;
    }
    finally
    {
      if (stream2 != null)
        stream2.Close();
      if (stream != null)
        stream.Close();
    }
  }

  internal static string Decrypt(byte[] value, Encoding encoding)
  {
    DESCryptoServiceProvider deSCryptoServiceProvider = GetDESCryptoServiceProvider();
    MemoryStream stream = null;
    CryptoStream stream2 = null;
    try
    {
      stream = new MemoryStream();
      stream2 = new CryptoStream(stream, deSCryptoServiceProvider.CreateDecryptor(), CryptoStreamMode.Write);
      stream2.Write(value, 0, value.Length);
      stream2.FlushFinalBlock();
      long length = stream.Length;
      byte[] buffer2 = new byte[length];
      stream.Seek(0L, SeekOrigin.Begin);
      stream.Read(buffer2, 0, (int)length);
      return encoding.GetString(buffer2);
    }
    finally
    {
      if (stream2 != null)
        stream2.Close();
      if (stream != null)
        stream.Close();
    }
  }
}
