/*
 * Parses the 512-byte header layout with major version 2. GetHeader first rejects input whose
 * ID_END marker, read before any decryption, is not "SSBE". It then tries each mode in turn on a
 * fresh copy of the bytes: first no decryption, then AES over the first section with a key derived
 * from the password and an all-zero IV. The first attempt that passes validation becomes the
 * header; null means no mode fit. Extents later start from a clone of the counter produced
 * alongside the key.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using ZalriLio.BackupReader.SqbReader.SmartAssemblyAttributes;

namespace ZalriLio.BackupReader.SqbReader
{
    internal sealed class TVDIHeader : SqbHeaderInternal
    {
        private const int SERVER_OFFSET = 33;
        private const int INSTANCE_OFFSET = 82;
        private const int DATABASE_OFFSET = 131;
        private const int RESERVED1_OFFSET = 294;

        private const Byte c_MajorVersionExpected = 2;

        /// <summary>
        /// Set from AES.GetKeys only in the encrypted mode; otherwise null.
        /// </summary>
        private readonly byte[] m_StaticCounter;

        [DoNotCaptureVariables]
        private TVDIHeader(Byte[] decryptedBytes, byte[] key, byte[] staticCounter, TVDIEncryptionMode encryptionMode)
            : base(decryptedBytes, key, encryptionMode)
        {
            m_StaticCounter = staticCounter;
        }

        [DoNotCaptureVariables]
        public static TVDIHeader GetHeader(Byte[] bytes, String password)
        {
            // Throws instead of returning null, so a buffer that is too short is reported
            // differently from a password that does not fit.
            if (bytes.Length < MaxHeaderLength)
            {
                throw new System.ArgumentException("TVDIHeader needs at least " + MaxHeaderLength
                    + " bytes, but only " + bytes.Length + " were supplied!", "bytes");
            }

            // If the header has the wrong IDs in the unencrypted sections, then give up.
            if (!AreUnencryptedSectionsValid(bytes))
            {
                throw new System.ArgumentException("Does not appear to be a valid TVDIHeader!", "bytes");
            }

            TVDIEncryptionMode[] modes = new TVDIEncryptionMode[]
            {
                TVDIEncryptionMode.None,
                TVDIEncryptionMode.Enc256v3
            };

            byte[] decryptedBytes = new byte[MaxHeaderLength];
            foreach (var mode in modes)
            {
                // Recopies the file bytes on every attempt, so each mode is checked against the
                // bytes as they were read from the file.
                Buffer.BlockCopy(bytes, 0, decryptedBytes, 0, MaxHeaderLength);
                byte[] key;
                byte[] staticCounter;
                if (mode == TVDIEncryptionMode.Enc256v3)
                {
                    AES.GetKeys(password, null, out key, out staticCounter, mode);
                    // The IV is all zero for the header. Because the first section ends at byte
                    // 505, ID_END at 507 reads the same before and after decryption.
                    byte[] iv = new byte[AES.AESBlockSizeInBytes];
                    AES.DecryptBlock(decryptedBytes, c_FirstEncryptedSectionStart, c_FirstEncryptedSectionLength,
                        key, iv);
                }
                else
                {
                    key = null;
                    staticCounter = null;
                }

                // The unencrypted mode is tried first, so a plain file is accepted without
                // deriving any key.
                if (AreDecryptedSectionsValid(decryptedBytes))
                {
                    return new TVDIHeader(decryptedBytes, key, staticCounter, mode);
                }
            }

            // Returned when no mode produced a valid header, for example when an encrypted file is
            // read with the wrong password.
            return null;
        }

        /// <summary>
        /// Only ID_END is checked, since it lies outside the encrypted section. "SSBF" is not
        /// accepted for this layout.
        /// </summary>
        internal static Boolean AreUnencryptedSectionsValid(Byte[] bytes)
        {
            return MarshalPascalStringToString(Encoding.ASCII, bytes, ID_END_OFFSET) == "SSBE";
        }

        /// <summary>
        /// Accepts a candidate only if the major version byte is 2 and the decrypted ID equals the
        /// still-plain ID_END.
        /// </summary>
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
            get { return 512; }
        }

        public override int HeaderLength
        {
            get { return MaxHeaderLength; }
        }

        public override string Server
        {
            get { return MarshalPascalStringToString(Encoding.ASCII, m_DecryptedBytes, SERVER_OFFSET); }
        }

        public override string Database
        {
            get { return MarshalPascalStringToString(Encoding.ASCII, m_DecryptedBytes, DATABASE_OFFSET); }
        }

        /// <summary>
        /// A header of this layout always reports no multi-thread single file and exactly one
        /// device.
        /// </summary>
        public override Boolean IsMultiThreadSingleFile
        {
            get { return false; }
        }

        public override Byte VDIDeviceCount
        {
            get { return 1; }
        }

        /// <summary>
        /// Both product levels are fixed at 3.0 for this layout.
        /// </summary>
        public override System.Version ProductLevel
        {
            get { return new System.Version(3, 0); }
        }

        public override System.Version RequiredProductLevel
        {
            get { return new System.Version(3, 0); }
        }

        public override Boolean IsV6File
        {
            get { return false; }
        }

        /// <summary>
        /// Returns a fresh clone on each call, so a caller can change its copy without changing the
        /// counter that later extents start from. Every extent gets the same starting counter.
        /// </summary>
        public override byte[] GetCounterForExtent(Extent extent)
        {
            return this.m_StaticCounter == null ? null : this.m_StaticCounter.Clone() as byte[];
        }
    }
}
