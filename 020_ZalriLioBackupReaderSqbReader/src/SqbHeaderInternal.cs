/*
 * Reads fields out of a header buffer that has already been decrypted, at fixed byte offsets, for
 * the header layouts that derive from it. A subclass passes the decrypted bytes, the key and the
 * encryption mode to the constructor once. Every property afterwards reads straight from that
 * buffer. Strings come either as ASCII prefixed by a length byte or as fixed-width fields with
 * their null characters trimmed. Fields that differ by layout are left abstract: server, database,
 * device count, product levels and the per-extent counter.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace ZalriLio.BackupReader.SqbReader
{
    internal abstract class SqbHeaderInternal : SqbHeader
    {
        protected const int ID_OFFSET = 0;
        protected const int MAJOR_VERSION_OFFSET = 5;
        private const int MINOR_VERSION_OFFSET = 6;
        private const int REVISION_OFFSET = 7;
        private const int BUILD_OFFSET = 8;
        private const int TOTAL_SIZE_OFFSET = 9;
        private const int BACKUP_START_OFFSET = 17;
        private const int BACKUP_END_OFFSET = 25;
        private const int PASS_HASH_OFFSET = 180;
        private const int FIRST_LSN_OFFSET = 184;
        private const int LAST_LSN_OFFSET = 210;
        private const int CHECKPOINT_LSN_OFFSET = 236;
        private const int DATABASE_BACKUP_LSN_OFFSET = 262;
        private const int GROUP_ID_OFFSET = 288;
        private const int GROUP_FILE_COUNT_OFFSET = 292;
        private const int GROUP_FILE_SEQUENCE_OFFSET = 293;
        private const int COMPRESSION_LEVEL_OFFSET = 505;
        private const int BACKUP_TYPE_OFFSET = 506;
        protected const int ID_END_OFFSET = 507;

        /// <summary>
        /// The first encrypted region covers bytes 0 to 505 and stops one byte short of
        /// BACKUP_TYPE_OFFSET. The backup type byte at 506 and the ID_END field at 507 therefore
        /// stay outside it.
        /// </summary>
        protected const int c_FirstEncryptedSectionStart = 0;
        protected const int c_FirstEncryptedSectionLength = 506;

        /// <summary>
        /// The array reference is stored as given, not copied, so this header reads whatever that
        /// array holds.
        /// </summary>
        protected readonly Byte[] m_DecryptedBytes;
        /// <summary>
        /// Null when the header was accepted in the unencrypted mode.
        /// </summary>
        protected readonly Byte[] m_Key;
        protected readonly TVDIEncryptionMode m_EncryptionMode;

        public const int VDISectionType = 1;

        public abstract string Server { get; }
        public abstract string Database { get; }
        public abstract Int32 HeaderLength { get; }
        public abstract Boolean IsMultiThreadSingleFile { get; }
        public abstract Byte VDIDeviceCount { get; }
        public abstract System.Version ProductLevel { get; }
        public abstract System.Version RequiredProductLevel { get; }
        public abstract Boolean IsV6File { get; }

        public abstract byte[] GetCounterForExtent(Extent extent);

        protected SqbHeaderInternal(Byte[] decryptedBytes, byte[] key, TVDIEncryptionMode encryptionMode)
        {
            m_DecryptedBytes = decryptedBytes;
            m_Key = key;
            m_EncryptionMode = encryptionMode;
        }

        /// <summary>
        /// Reads a string whose first byte holds its length, from 0 to 255. Example: bytes
        /// 4,'S','S','B','E' at offset 507 give stringStart 508 and a 4-character string ending at
        /// byte 511. If the declared length would run past the end of the buffer, it returns null
        /// instead of throwing.
        /// </summary>
        protected static String MarshalPascalStringToString(Encoding encoding, Byte[] buffer, int pascalStringOffset)
        {
            Byte stringLength = buffer[pascalStringOffset];
            int stringStart = pascalStringOffset + 1;

            if (stringStart + stringLength > buffer.Length)
            {
                // This is tolerable if we're trying to marshal a string.
                // If this is a problem, because the caller shouldn't be checking for null,
                // then we need to throw an exception instead.
                return null;
            }

            return encoding.GetString(buffer, stringStart, stringLength);
        }

        /// <summary>
        /// Decodes a field that is always stringMaxLength bytes wide and trims null characters from
        /// both ends. With Encoding.Unicode the width counts bytes, so 164 bytes hold at most 82
        /// characters.
        /// </summary>
        protected static String MarshalNullTerminatedStringToString(Encoding encoding, Byte[] buffer, int stringOffset, int stringMaxLength)
        {
            // need to trim off trailing nulls
            return encoding.GetString(buffer, stringOffset, stringMaxLength).Trim('\0');
        }

        protected String ID
        {
            get { return MarshalPascalStringToString(Encoding.ASCII, m_DecryptedBytes, ID_OFFSET); }
        }

        public Byte MajorVersion
        {
            get { return m_DecryptedBytes[MAJOR_VERSION_OFFSET]; }
        }

        public Byte MinorVersion
        {
            get { return m_DecryptedBytes[MINOR_VERSION_OFFSET]; }
        }

        public Byte Revision
        {
            get { return m_DecryptedBytes[REVISION_OFFSET]; }
        }

        public Byte Build
        {
            get { return m_DecryptedBytes[BUILD_OFFSET]; }
        }

        /// <summary>
        /// Reads eight bytes at offset 9 in the machine's byte order, as BitConverter does.
        /// </summary>
        public Int64 Size
        {
            get { return BitConverter.ToInt64(m_DecryptedBytes, TOTAL_SIZE_OFFSET); }
        }

        /// <summary>
        /// BackupStart and BackupEnd are raw doubles, returned without any conversion to a date.
        /// </summary>
        public Double BackupStart
        {
            get { return BitConverter.ToDouble(m_DecryptedBytes, BACKUP_START_OFFSET); }
        }

        public Double BackupEnd
        {
            get { return BitConverter.ToDouble(m_DecryptedBytes, BACKUP_END_OFFSET); }
        }

        public Int32 PassHash
        {
            get { return BitConverter.ToInt32(m_DecryptedBytes, PASS_HASH_OFFSET); }
        }

        public String FirstLsn
        {
            get { return MarshalPascalStringToString(Encoding.ASCII, m_DecryptedBytes, FIRST_LSN_OFFSET); }
        }

        public String LastLsn
        {
            get { return MarshalPascalStringToString(Encoding.ASCII, m_DecryptedBytes, LAST_LSN_OFFSET); }
        }

        public String CheckpointLsn
        {
            get { return MarshalPascalStringToString(Encoding.ASCII, m_DecryptedBytes, CHECKPOINT_LSN_OFFSET); }
        }

        public String DatabaseBackupLsn
        {
            get { return MarshalPascalStringToString(Encoding.ASCII, m_DecryptedBytes, DATABASE_BACKUP_LSN_OFFSET); }
        }

        public Byte GroupCount
        {
            get { return m_DecryptedBytes[GROUP_FILE_COUNT_OFFSET]; }
        }

        public Byte GroupIndex
        {
            get { return m_DecryptedBytes[GROUP_FILE_SEQUENCE_OFFSET]; }
        }

        public Int32 GroupID
        {
            get { return BitConverter.ToInt32(m_DecryptedBytes, GROUP_ID_OFFSET); }
        }

        public Byte CompressionLevel
        {
            get { return m_DecryptedBytes[COMPRESSION_LEVEL_OFFSET]; }
        }

        public Byte BackupType
        {
            get { return m_DecryptedBytes[BACKUP_TYPE_OFFSET]; }
        }

        /// <summary>
        /// The subclasses compare this marker against ID to decide whether a decryption attempt
        /// succeeded.
        /// </summary>
        public String ID_END
        {
            get { return MarshalPascalStringToString(Encoding.ASCII, m_DecryptedBytes, ID_END_OFFSET); }
        }

        public TVDIEncryptionMode EncryptionMode
        {
            get { return m_EncryptionMode; }
        }

        /// <summary>
        /// Returns the stored array itself, so a change made by a caller also changes this header's
        /// key.
        /// </summary>
        public byte[] Key
        {
            get { return m_Key; }
        }
    }
}
