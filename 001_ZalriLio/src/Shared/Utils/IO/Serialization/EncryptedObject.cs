/*
 * Wraps a string so that only its encrypted form is kept. The constructor encrypts the text with
 * DES, using a key and IV written into each method, and stores the Base64 ciphertext, which
 * ToString returns. The static Decrypt reverses this with the same key and IV, turning Base64 back
 * into the original text. XmlFormatter writes the ToString value with an encrypted marker and
 * calls Decrypt when reading it back.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ZalriLio.Shared.Utils.IO.Serialization
{
    /// <summary>
    /// Represents an encrypted object used to serialize sensitive information such as a connection string.
    /// </summary>
    public sealed class EncryptedObject
    {
        private readonly string m_Encrypted;

        /// <summary>
        /// Internal, so only code in this assembly creates instances, for example the formatter's
        /// converter when an entry is declared as EncryptedObject.
        /// </summary>
        internal EncryptedObject(string value)
        {
            m_Encrypted = Encrypt(value);
        }

        /// <summary>
        /// Returns an encrypted string of the object.
        /// </summary>
        public override string ToString()
        {
            return m_Encrypted;
        }

        private static string Encrypt(string value)
        {
            var key = new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };
            var iv = new byte[] { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };

            using (var provider = new DESCryptoServiceProvider() { Key = key, IV = iv })
            {
                using (var stream = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(stream, provider.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var bytes = Encoding.UTF8.GetBytes(value);
                        cryptoStream.Write(bytes, 0, bytes.Length);
                        // FlushFinalBlock writes the padded last block into the MemoryStream
                        // before its length is read. Without it the final block would be missing.
                        // For example, 5 UTF-8 bytes pad to one 8-byte block, which gives 12
                        // Base64 characters, and an empty string still gives one full block of
                        // padding.
                        cryptoStream.FlushFinalBlock();

                        var encrypted = new byte[stream.Length];
                        stream.Seek(0L, SeekOrigin.Begin);
                        stream.Read(encrypted, 0, (int)stream.Length);

                        return System.Convert.ToBase64String(encrypted);
                    }
                }
            }
        }

        internal static string Decrypt(string value)
        {
            try
            {
                // These must match the arrays in Encrypt byte for byte, or the padding check fails
                // while decrypting.
                var key = new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };
                var iv = new byte[] { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };

                using (var provider = new DESCryptoServiceProvider() { Key = key, IV = iv })
                {
                    using (var stream = new MemoryStream())
                    {
                        using (var cryptoStream = new CryptoStream(stream, provider.CreateDecryptor(), CryptoStreamMode.Write))
                        {
                            var bytes = System.Convert.FromBase64String(value);
                            cryptoStream.Write(bytes, 0, bytes.Length);
                            cryptoStream.FlushFinalBlock();

                            var decrypted = new byte[stream.Length];
                            stream.Seek(0L, SeekOrigin.Begin);
                            stream.Read(decrypted, 0, (int)stream.Length);

                            return Encoding.UTF8.GetString(decrypted);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any failure, such as input that is not Base64 or ciphertext that doesn't decrypt
                // under this key, is rethrown as a CryptographicException that carries the
                // original exception.
                throw new CryptographicException("The stored value could not be decrypted.", ex);
            }
            
        }
    }
}
