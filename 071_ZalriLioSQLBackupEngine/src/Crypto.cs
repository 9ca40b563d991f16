/*
 * Encrypts and decrypts short strings with DES for storage as text, as ConnectionInformation does
 * with remembered passwords. The string overloads turn UTF-8 text into Base64 ciphertext and back.
 * They pass null or empty input through unchanged and wrap any failure other than out-of-memory or
 * stack overflow in CryptoException. The byte overloads push data through a CryptoStream into a
 * MemoryStream. Each call takes a fresh provider from GetCryptoServiceProvider with the same
 * constant key and IV, so the output of Encrypt can be reversed by Decrypt.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ZalriLio.SQLBackup.Engine
{
	internal class Crypto
	{
		internal static byte[] Encrypt(string source, Encoding encoding)
		{
			DESCryptoServiceProvider cryptoServiceProvider = GetCryptoServiceProvider();
			MemoryStream memoryStream = null;
			CryptoStream cryptoStream = null;
			try
			{
				memoryStream = new MemoryStream();
				cryptoStream = new CryptoStream(memoryStream, cryptoServiceProvider.CreateEncryptor(), CryptoStreamMode.Write);
				byte[] bytes = encoding.GetBytes(source);
				cryptoStream.Write(bytes, 0, bytes.Length);
				// FlushFinalBlock writes the last padded block, and without it the final bytes
				// would be missing. With DES's 8-byte blocks and the default PKCS7 padding, 5
				// input bytes give 8 output bytes and 8 give 16.
				cryptoStream.FlushFinalBlock();
				long length = memoryStream.Length;
				byte[] array = new byte[length];
				memoryStream.Seek(0L, SeekOrigin.Begin);
				memoryStream.Read(array, 0, (int)length);
				return array;
			}
			finally
			{
				if (cryptoStream != null)
				{
					cryptoStream.Close();
				}
				if (memoryStream != null)
				{
					memoryStream.Close();
				}
			}
		}

		internal static string Decrypt(byte[] source, Encoding encoding)
		{
			DESCryptoServiceProvider cryptoServiceProvider = GetCryptoServiceProvider();
			MemoryStream memoryStream = null;
			CryptoStream cryptoStream = null;
			try
			{
				memoryStream = new MemoryStream();
				// The ciphertext is written into a decryptor, and FlushFinalBlock removes the
				// padding. Input of the wrong length or with bad padding throws there, and the
				// string overload wraps that in CryptoException.
				cryptoStream = new CryptoStream(memoryStream, cryptoServiceProvider.CreateDecryptor(), CryptoStreamMode.Write);
				cryptoStream.Write(source, 0, source.Length);
				cryptoStream.FlushFinalBlock();
				long length = memoryStream.Length;
				byte[] array = new byte[length];
				memoryStream.Seek(0L, SeekOrigin.Begin);
				memoryStream.Read(array, 0, (int)length);
				return encoding.GetString(array);
			}
			finally
			{
				if (cryptoStream != null)
				{
					cryptoStream.Close();
				}
				if (memoryStream != null)
				{
					memoryStream.Close();
				}
			}
		}

		internal static string Encrypt(string plaintext)
		{
			try
			{
				// Null or empty text is returned as is, so it never reaches DES or Base64.
				if (plaintext == null || plaintext.Length == 0)
				{
					return plaintext;
				}
				byte[] array = Encrypt(plaintext, Encoding.UTF8);
				return Convert.ToBase64String(array, 0, array.Length);
			}
			catch (OutOfMemoryException)
			{
				// These two are rethrown unchanged, so only other failures become CryptoException.
				throw;
			}
			catch (StackOverflowException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new CryptoException(ex);
			}
		}

		internal static string Decrypt(string ciphertext)
		{
			try
			{
				if (ciphertext == null || ciphertext.Length == 0)
				{
					return ciphertext;
				}
				// Text that is not valid Base64 makes FromBase64String throw, and that failure is
				// wrapped in CryptoException below.
				return Decrypt(Convert.FromBase64String(ciphertext), Encoding.UTF8);
			}
			catch (OutOfMemoryException)
			{
				throw;
			}
			catch (StackOverflowException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new CryptoException(ex);
			}
		}

		private static DESCryptoServiceProvider GetCryptoServiceProvider()
		{
			DESCryptoServiceProvider obj = new DESCryptoServiceProvider
			{
				Key = new byte[8] { 1, 2, 3, 4, 5, 6, 7, 8 },
				IV = new byte[8] { 8, 7, 6, 5, 4, 3, 2, 1 }
			};
			return obj;
		}
	}
}
