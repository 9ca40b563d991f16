/*
 * Parses the 1024-byte header layout with major version 4. It keeps the 512-byte base and adds a
 * block from byte 512 that holds the Unicode database name, product levels, salt, sizes and device
 * settings. GetHeader checks the plain markers: "SSBE" or "SSBF" at ID_END, and "SQB4" at both
 * ID_EXT and ID_EXT_END. It then tries five modes, each on a fresh copy of the bytes. These are no
 * decryption, two v4 modes that decrypt both encrypted sections with a password key and a zero IV,
 * and two v5 modes that use a salted key and a separate counter for each section. The first mode
 * that passes validation is returned; otherwise the result is null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using ZalriLio.BackupReader.SqbReader.SmartAssemblyAttributes;

namespace ZalriLio.BackupReader.SqbReader
{
    internal sealed class TVDIHeader4 : SqbHeaderInternal
    {
        private const int PADDING1_OFFSET = 33;
        private const int SERVER_EX_OFFSET = 294;
        /// <summary>
        /// The server field is 164 bytes of UTF-16, so it holds at most 82 characters and ends at
        /// 458, exactly where PADDING2 starts.
        /// </summary>
        private const int SERVER_EX_COUNT = 164;

        private const int PADDING2_OFFSET = 458;
        /// <summary>
        /// The extension block starts right after the 512 bytes shared with the older layout.
        /// ID_EXT at 512 and ID_EXT_END at 1019 both hold "SQB4" with a length byte, and 1019 + 1 +
        /// 4 ends exactly at byte 1024.
        /// </summary>
        private const int ID_EXT_OFFSET = 512;
        private const int PRODUCT_LEVEL_OFFSET = 517;
        private const int DATABASE_EX_OFFSET = 518;
        /// <summary>
        /// 518 + 258 = 776, where PADDING3 begins; this same span forms the second encrypted
        /// section.
        /// </summary>
        private const int DATABASE_EX_COUNT = 258;

        private const int PADDING3_OFFSET = 776;
        private const int COMPRESSED_DATA_SIZE = 973;
        private const int REQUIRED_PRODUCT_LEVEL_OFFSET = 981;
        private const int ENCRYPTION_TYPE_OFFSET = 982;

        /// <summary>
        /// The 16 salt bytes at 983 to 998 lie outside both encrypted sections, so GetHeader can
        /// read them from the raw bytes before any decryption.
        /// </summary>
        private const int SALT_OFFSET = 983;
        private const int SALT_COUNT = 16;

        private const int MAX_TRANSFER_SIZE_IN_64KB_BLOCKS_OFFSET = 999;
        private const int TOTAL_COMPRESSED_SIZE_OFFSET = 1000;
        private const int DATABASE_SIZE_OFFSET = 1008;

        private const int IS_MULTI_THREAD_SINGLE_FILE_OFFSET = 1016;
        private const int VDI_DEVICE_COUNT_OFFSET = 1017;

        private const int FAILOVER_LEVEL_OFFSET = 1018;
        private const int ID_EXT_END_OFFSET = 1019;

        // There are two sections within the SqbHeader that need decrypting, referred to as "first" and "second".
        // They don't go next to each other sequentially.

        private const int c_SecondEncryptedSectionStart = DATABASE_EX_OFFSET;
        private const int c_SecondEncryptedSectionLength = DATABASE_EX_COUNT;

        private const Byte c_MajorVersionExpected = 4;
        /// <summary>
        /// IsV6File compares RequiredProductLevel against this value; 6.0 and above count as true.
        /// </summary>
        private static readonly System.Version s_V6FileVersion = new System.Version(6, 0);

        /// <summary>
        /// Holds whatever AES.GetKeys returned as the counter, or null in the unencrypted mode.
        /// When it is null, GetCounterForExtent derives a counter for each extent instead.
        /// </summary>
        private readonly Byte[] m_StaticCounter;

        [DoNotCaptureVariables]
        private TVDIHeader4(Byte[] decryptedBytes, Byte[] key, byte[] staticCounter, TVDIEncryptionMode encryptionMode)
            : base(decryptedBytes, key, encryptionMode)
        {
            m_StaticCounter = staticCounter;
        }

        [DoNotCaptureVariables]
        public static TVDIHeader4 GetHeader(Byte[] bytes, String password)
        {
            // Callers must pass at least 1024 bytes; shorter input throws instead of returning
            // null.
            if (bytes.Length < MaxHeaderLength)
            {
                throw new System.ArgumentException("TVDIHeader4 needs at least " + MaxHeaderLength
                    + " bytes, but only " + bytes.Length + " were supplied!", "bytes");
            }

            // If the header has the wrong IDs in the unencrypted sections, then give up.
            if (!AreUnencryptedSectionsValid(bytes))
            {
                throw new System.ArgumentException("Does not appear to be a valid TVDIHeader4!", "bytes");
            }

            // The first mode that passes validation is used. Unencrypted comes first, so a plain
            // file needs no key derivation.
            TVDIEncryptionMode[] modes = new TVDIEncryptionMode[]
            {
                TVDIEncryptionMode.None,
                TVDIEncryptionMode.Enc128v4,
                TVDIEncryptionMode.Enc256v4,
                TVDIEncryptionMode.Enc128v5,
                TVDIEncryptionMode.Enc256v5
            };

            byte[] decryptedBytes = new byte[MaxHeaderLength];
            foreach (var mode in modes)
            {
                // Restores the file bytes before each attempt, so every mode decrypts the bytes as
                // they were read.
                Buffer.BlockCopy(bytes, 0, decryptedBytes, 0, MaxHeaderLength);
                byte[] key;
                byte[] counter;
                if (mode == TVDIEncryptionMode.Enc128v4 || mode == TVDIEncryptionMode.Enc256v4)
                {
                    AES.GetKeys(password, null, out key, out counter, mode);
                    byte[] iv = new byte[AES.AESBlockSizeInBytes];
                    AES.DecryptBlock(decryptedBytes, c_FirstEncryptedSectionStart, c_FirstEncryptedSectionLength,
                        key, iv);
                    // The v4 modes use the same key and the same all-zero IV for both sections,
                    // even though the sections are not next to each other.
                    AES.DecryptBlock(decryptedBytes, c_SecondEncryptedSectionStart, c_SecondEncryptedSectionLength,
                        key, iv);
                }
                else if (mode == TVDIEncryptionMode.Enc128v5 || mode == TVDIEncryptionMode.Enc256v5)
                {
                    // The V5 decryption works differently. Notice that they use different counters for each section.
                    byte[] salt = GetSalt(bytes);

                    // The salt read from the raw bytes feeds key derivation. Each section is then
                    // decrypted with its own counter, one for the first half of the header and one
                    // for the second.
                    AES.GetKeys(password, salt, out key, out counter, mode);
                    AES.DecryptBlock(decryptedBytes, c_FirstEncryptedSectionStart, c_FirstEncryptedSectionLength,
                        key, AES.GetCounterForFirstHalfOfHeader());
                    AES.DecryptBlock(decryptedBytes, c_SecondEncryptedSectionStart, c_SecondEncryptedSectionLength,
                        key, AES.GetCounterForSecondHalfOfHeader());
                }
                else
                {
                    key = null;
                    counter = null;
                }

                // Accepts only if the decrypted major version byte is 4 and the decrypted ID
                // matches ID_END at 507. ID_END sits between the two sections, so every mode
                // leaves it plain.
                if (AreDecryptedSectionsValid(decryptedBytes))
                {
                    return new TVDIHeader4(decryptedBytes, key, counter, mode);
                }
            }

            return null;
        }

        /// <summary>
        /// Checks only fields outside both encrypted sections, so it works before any password is
        /// tried. Unlike the 512-byte layout, it accepts "SSBF" as well as "SSBE".
        /// </summary>
        internal static Boolean AreUnencryptedSectionsValid(Byte[] bytes)
        {
            String ID_END = MarshalPascalStringToString(Encoding.ASCII, bytes, ID_END_OFFSET);
            String ID_EXT = MarshalPascalStringToString(Encoding.ASCII, bytes, ID_EXT_OFFSET);
            String ID_EXT_END = MarshalPascalStringToString(Encoding.ASCII, bytes, ID_EXT_END_OFFSET);
            return (ID_END == "SSBE" || ID_END == "SSBF") &&
                   ID_EXT == "SQB4" &&
                   ID_EXT == ID_EXT_END;
        }

        private static Boolean AreDecryptedSectionsValid(Byte[] decryptedBytes)
        {
            Byte majorVersion = decryptedBytes[MAJOR_VERSION_OFFSET];
            String ID = MarshalPascalStringToString(Encoding.ASCII, decryptedBytes, ID_OFFSET);
            String ID_END = MarshalPascalStringToString(Encoding.ASCII, decryptedBytes, ID_END_OFFSET);
            return majorVersion == c_MajorVersionExpected &&
                   ID == ID_END;
        }

        public static int MaxHeaderLength
        {
            get { return 1024; }
        }

        public override int HeaderLength
        {
            get { return MaxHeaderLength; }
        }

        private static Byte[] GetSalt(Byte[] bytes)
        {
            Byte[] salt = new byte[SALT_COUNT];
            Buffer.BlockCopy(bytes, SALT_OFFSET, salt, 0, SALT_COUNT);
            return salt;
        }

        /// <summary>
        /// Splits a one-byte level into major and minor digits: 52 becomes 5.2 and 60 becomes 6.0.
        /// </summary>
        private static System.Version MarshalIntegerToVersion(int versionInteger)
        {
            return new Version(versionInteger / 10, versionInteger % 10);
        }

        /// <summary>
        /// Every extent starts from a clone of the stored counter. Only when none was stored does
        /// AES.GetCounterForExtent build one from the extent.
        /// </summary>
        public override byte[] GetCounterForExtent(Extent extent)
        {
            if (this.m_StaticCounter != null)
            {
                return this.m_StaticCounter.Clone() as  byte[];
            }
            else
            {
                return AES.GetCounterForExtent(extent);
            }
        }

        public override string Server
        {
            get
            {
                // Encoding.Unicode is UTF-16 little-endian, and the null characters of the
                // fixed-width field are trimmed.
                return MarshalNullTerminatedStringToString(Encoding.Unicode, m_DecryptedBytes, SERVER_EX_OFFSET, SERVER_EX_COUNT);
            }
        }

        public string ID_EXT
        {
            get
            {
                return MarshalPascalStringToString(Encoding.ASCII, m_DecryptedBytes, ID_EXT_OFFSET);
            }
        }

        public override System.Version ProductLevel
        {
            get
            {
                // A stored 0 maps to 4.0; any other byte goes through MarshalIntegerToVersion.
                Byte productLevel = m_DecryptedBytes[PRODUCT_LEVEL_OFFSET];
                if (productLevel == 0) // 3.x without any 4.x function or above
                    return new System.Version(4, 0);
                else
                    return MarshalIntegerToVersion(productLevel);
            }
        }

        public override System.Version RequiredProductLevel
        {
            get
            {
                Byte requiredProductLevel = m_DecryptedBytes[REQUIRED_PRODUCT_LEVEL_OFFSET];
                if (requiredProductLevel == 0) // 3.x without any 4.x function or above
                    return new System.Version(4, 0);
                else
                    return MarshalIntegerToVersion(requiredProductLevel);
            }
        }

        public override Boolean IsV6File
        {
            // Because 0 maps to 4.0, only stored bytes of 60 or more make this true.
            get { return RequiredProductLevel >= s_V6FileVersion; }
        }

        public override string Database
        {
            get
            {
                // The database name lies in the second encrypted section, so it reads correctly
                // only when GetHeader decrypted that section with the right key.
                return MarshalNullTerminatedStringToString(Encoding.Unicode, m_DecryptedBytes, DATABASE_EX_OFFSET, DATABASE_EX_COUNT);
            }
        }

        public Int64 CompressedDataSize
        {
            get { return BitConverter.ToInt64(m_DecryptedBytes, COMPRESSED_DATA_SIZE); }
        }

        public Byte EncryptionType
        {
            get { return m_DecryptedBytes[ENCRYPTION_TYPE_OFFSET]; }
        }

        public Byte[] Salt
        {
            // Reads the salt again from the decrypted copy. The salt lies outside both encrypted
            // sections, so it matches the raw bytes.
            get { return GetSalt(m_DecryptedBytes); }
        }

        public Byte MaxTransferSizeIn64KbBlocks
        {
            get { return m_DecryptedBytes[MAX_TRANSFER_SIZE_IN_64KB_BLOCKS_OFFSET]; }
        }

        public Int64 TotalCompressedSize
        {
            get { return BitConverter.ToInt64(m_DecryptedBytes, TOTAL_COMPRESSED_SIZE_OFFSET); }
        }

        public Int64 DatabaseSize
        {
            get { return BitConverter.ToInt64(m_DecryptedBytes, DATABASE_SIZE_OFFSET); }
        }

        public override Boolean IsMultiThreadSingleFile
        {
            // Any nonzero byte counts as true.
            get { return m_DecryptedBytes[IS_MULTI_THREAD_SINGLE_FILE_OFFSET] != 0; }
        }

        public override Byte VDIDeviceCount
        {
            get { 
                Byte devCount = m_DecryptedBytes[VDI_DEVICE_COUNT_OFFSET];
                // A stored 0 is reported as 1, so callers always see at least one device.
                if (devCount <= 0) return 1;
                return devCount;
            }
        }

        public Byte FailOverLevel
        {
            get { return m_DecryptedBytes[FAILOVER_LEVEL_OFFSET]; }
        }

        public String ID_EXT_END
        {
            get
            {
                return MarshalPascalStringToString(Encoding.ASCII, m_DecryptedBytes, ID_EXT_END_OFFSET);
            }
        }
    }
}
