using System;
using System.Security.Cryptography;
using System.Text;

namespace ZalriLio.BackupReader.SqbReader
{
    /// <summary>
    /// AES in counter mode, as the encrypted headers and extents use it: the key comes from the
    /// password (and, from version 5, the header's salt); a section is decrypted by XORing it with
    /// the AES encryption of a 16-byte counter that advances by one per block. Encrypting is the
    /// same operation.
    /// </summary>
    internal static class AES
    {
        public const int AESBlockSizeInBytes = 16;

        private const int c_KeyDerivationIterations = 1000;

        /// <summary>
        /// Derives the key for mode from password and salt (null before version 5). counter is the
        /// fixed counter the extents share, or null where each extent has its own (version 4).
        /// </summary>
        public static void GetKeys(String password, byte[] salt, out byte[] key, out byte[] counter, TVDIEncryptionMode mode)
        {
            int keyLength;
            switch (mode)
            {
                case TVDIEncryptionMode.Enc128v4:
                case TVDIEncryptionMode.Enc128v5:
                    keyLength = 16;
                    break;
                case TVDIEncryptionMode.Enc256v3:
                case TVDIEncryptionMode.Enc256v4:
                case TVDIEncryptionMode.Enc256v5:
                    keyLength = 32;
                    break;
                default:
                    throw new ArgumentException("No key is derived for encryption mode " + mode, "mode");
            }

            byte[] derived;
            using (GenericRfc2898DeriveBytes deriveBytes = new GenericRfc2898DeriveBytes(
                new HMACSHA1(Encoding.UTF8.GetBytes(password ?? String.Empty)), salt ?? new byte[0], c_KeyDerivationIterations))
            {
                derived = deriveBytes.GetBytes(keyLength + AESBlockSizeInBytes);
            }

            key = new byte[keyLength];
            Buffer.BlockCopy(derived, 0, key, 0, keyLength);

            if (mode == TVDIEncryptionMode.Enc128v4 || mode == TVDIEncryptionMode.Enc256v4)
            {
                counter = null;
            }
            else
            {
                counter = new byte[AESBlockSizeInBytes];
                Buffer.BlockCopy(derived, keyLength, counter, 0, AESBlockSizeInBytes);
            }
        }

        /// <summary>
        /// Decrypts length bytes of data from offset in place. counter is advanced past the blocks
        /// used.
        /// </summary>
        public static void DecryptBlock(byte[] data, int offset, int length, byte[] key, byte[] counter)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                aes.Key = key;
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] keyStream = new byte[AESBlockSizeInBytes];
                    for (int done = 0; done < length; done += AESBlockSizeInBytes)
                    {
                        encryptor.TransformBlock(counter, 0, AESBlockSizeInBytes, keyStream, 0);
                        int blockLength = Math.Min(AESBlockSizeInBytes, length - done);
                        for (int i = 0; i < blockLength; i++)
                        {
                            data[offset + done + i] ^= keyStream[i];
                        }
                        Increment(counter);
                    }
                }
            }
        }

        public static byte[] GetCounterForFirstHalfOfHeader()
        {
            byte[] counter = new byte[AESBlockSizeInBytes];
            counter[0] = 1;
            return counter;
        }

        public static byte[] GetCounterForSecondHalfOfHeader()
        {
            byte[] counter = new byte[AESBlockSizeInBytes];
            counter[0] = 2;
            return counter;
        }

        /// <summary>
        /// The counter of one extent, from its device (part) number and its index on that device.
        /// </summary>
        public static byte[] GetCounterForExtent(Extent extent)
        {
            byte[] counter = new byte[AESBlockSizeInBytes];
            counter[0] = 3;
            counter[1] = (byte)extent.deviceNumber;
            byte[] index = BitConverter.GetBytes(extent.deviceExtentIndex);
            Buffer.BlockCopy(index, 0, counter, 2, index.Length);
            return counter;
        }

        // The counter is big-endian: the last byte moves fastest.
        private static void Increment(byte[] counter)
        {
            for (int i = counter.Length - 1; i >= 0; i--)
            {
                if (++counter[i] != 0)
                {
                    break;
                }
            }
        }
    }
}
