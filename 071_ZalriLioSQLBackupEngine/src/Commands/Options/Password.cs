using System;
using SmartAssembly.Attributes;

namespace ZalriLio.SQLBackup.Engine.Commands.Options
{
    [DoNotCapture]
    public class Password
    {
        private const String c_TagOpenV0 = "<ENCRYPTEDPASSWORD>";
        private const String c_TagCloseV0 = "</ENCRYPTEDPASSWORD>";
        private const String c_TagOpenV1 = "<OBFUSCATEDPASSWORD>";
        private const String c_TagCloseV1 = "</OBFUSCATEDPASSWORD>";

        private readonly String m_EncryptedPasswordUntagged;
        readonly Version m_VersionOfSqlBackupServerComponents;

        // We don't assume anything about the client's product version. Instead, we use the server version and treat the 
        //  client version as the lowest version we will support.
        // The product version information does not exist in the server configuration yet, so assume the first server 
        //  version that added support for session password obfuscation.
        // Otherwise, we will just default to V0
        readonly Version SQB_VersionThatSupportsOfbfuscatedPassword = new Version(7, 7, 1, 0541);

        public Password(String possiblyEncryptedPassword, Version versionOfSqlBackupServerComponents)
        {
            m_VersionOfSqlBackupServerComponents = versionOfSqlBackupServerComponents;

            if (possiblyEncryptedPassword.StartsWith(c_TagOpenV0) && possiblyEncryptedPassword.EndsWith(c_TagCloseV0))
            {
                Int32 start = c_TagOpenV0.Length;
                // Payload length is the total minus both tags. For example, a 50-character V0
                // string with a 19-character open tag and a 20-character close tag leaves 11
                // characters.
                Int32 length = possiblyEncryptedPassword.Length - (c_TagOpenV0.Length + c_TagCloseV0.Length);
                m_EncryptedPasswordUntagged = possiblyEncryptedPassword.Substring(start, length);
            }
            else if (possiblyEncryptedPassword.StartsWith(c_TagOpenV1) && possiblyEncryptedPassword.EndsWith(c_TagCloseV1))
            {
                Int32 start = c_TagOpenV1.Length;
                Int32 length = possiblyEncryptedPassword.Length - (c_TagOpenV1.Length + c_TagCloseV1.Length);
                m_EncryptedPasswordUntagged = possiblyEncryptedPassword.Substring(start, length);
            }
            else
            {
                m_EncryptedPasswordUntagged = Encrypt(possiblyEncryptedPassword);
            }
        }

        private Int32 XmlPasswordFormatVersion
        {
            // This controls the format used when writing out the secret to a file.
            // If the command will execute on a server that supports an updated format,
            //  then use the updated format.
            // If we have no reference to the server, default to V0.
            get
            {
                Int32 result = 0;
                // A null server version compares as lower, so it falls back to V0.
                if (m_VersionOfSqlBackupServerComponents >= SQB_VersionThatSupportsOfbfuscatedPassword)
                    result = 1;

                return result;
            }
        }

        public Version SqbVersion
        {
            get
            {
                return m_VersionOfSqlBackupServerComponents;
            }
        }

        public String Encrypted
        {
            get
            {
                // The default case matches V1, so any later format number is still written with
                // the V1 tags.
                switch (XmlPasswordFormatVersion)
                {
                    case 0:
                        return c_TagOpenV0 + m_EncryptedPasswordUntagged + c_TagCloseV0;
                    case 1:
                        return c_TagOpenV1 + m_EncryptedPasswordUntagged + c_TagCloseV1;
                    default:
                        return c_TagOpenV1 + m_EncryptedPasswordUntagged + c_TagCloseV1;
                }
            }
        }

        /// <summary>
        /// Decoded every time it is read; the plain text is never stored in a field.
        /// </summary>
        public String Decrypted
        {
            get { return Decrypt(m_EncryptedPasswordUntagged); }
        }

        private static String Encrypt(String unencryptedPassword)
        {
            return EngineUtilities.ObfuscateAndBase64EncodeString(unencryptedPassword,
                EngineUtilities.StandardObfuscationKey);
        }

        private static String Decrypt(String encryptedPassword)
        {
            return EngineUtilities.Base64DecodeAndDeobfuscateString(encryptedPassword,
                EngineUtilities.StandardObfuscationKey);
        }
    }
}
