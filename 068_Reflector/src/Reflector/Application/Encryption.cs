/*
 * Reversible string transform using TripleDES in ECB mode with a key that is hard-coded
 * identically in both methods. Encrypt turns the UTF-16 bytes of the string into Base64
 * ciphertext, and Decrypt reverses each step. Null or empty input is returned unchanged. The key
 * and mode must stay the same in both methods, or Decrypt will fail on values written by Encrypt.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Reflector.Application
{
    internal sealed class Encryption
    {
        public static string Encrypt(string value)
        {
            if (value != null && value.Length > 0)
            {
                // A new provider is built on each call, so no state is shared between calls.
                SymmetricAlgorithm symmetricAlgorithm = new TripleDESCryptoServiceProvider();
                // placeholder key
                symmetricAlgorithm.Key = new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c, 0x0d, 0x0e, 0x0f };
                symmetricAlgorithm.Mode = CipherMode.ECB;
                byte[] valueBytes = Encoding.Unicode.GetBytes(value);
                // The algorithm pads to 8-byte blocks. For example, "ab" gives 4 UTF-16 bytes,
                // which pad to 8 bytes and encode as 12 Base64 characters.
                return Convert.ToBase64String(symmetricAlgorithm.CreateEncryptor().TransformFinalBlock(valueBytes, 0, valueBytes.Length));
            }
            else
                return value;
        }

        public static string Decrypt(string value)
        {
            if (value != null && value.Length > 0)
            {
                SymmetricAlgorithm symmetricAlgorithm = new TripleDESCryptoServiceProvider();
                // placeholder key
                symmetricAlgorithm.Key = new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c, 0x0d, 0x0e, 0x0f };
                symmetricAlgorithm.Mode = CipherMode.ECB;
                // Input that is not valid Base64 throws here. Ciphertext from a different key or
                // mode typically fails in TransformFinalBlock.
                byte[] valueBytes = Convert.FromBase64String(value);
                return Encoding.Unicode.GetString(symmetricAlgorithm.CreateDecryptor().TransformFinalBlock(valueBytes, 0, valueBytes.Length));
            }
            else
                return value;
        }
    }
}
