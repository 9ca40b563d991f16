namespace ZalriLio.Legacy.Serialization
{
    /// <summary>
    /// Encrypts the values the serializer writes as encrypted, with the same string cipher as the
    /// older serializer in ZalriLio.SQL.Shared, so either reads the other's files.
    /// </summary>
    internal static class Encryption
    {
        public static string EncryptString(string value)
        {
            return DesStringCipher.Encrypt(value);
        }

        /// <summary>
        /// An empty string when the value cannot be decrypted.
        /// </summary>
        public static string DecryptString(string value)
        {
            return DesStringCipher.Decrypt(value);
        }
    }
}
