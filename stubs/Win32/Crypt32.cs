// Stands in for crypt32.dll's DPAPI calls (CryptProtectData, CryptUnprotectData), which Mono on
// Linux does not have. A plain stand-in: the "protected" blob is the data behind a header naming
// the user (or the machine, with CRYPTPROTECT_LOCAL_MACHINE) and the entropy; nothing is
// encrypted. Unprotecting checks the header, as DPAPI refuses another user's blob or wrong entropy.
using System;
using System.IO;

namespace ZalriLio.Win32
{
    public static class Crypt32
    {
        private const string Magic = "crypt32 stand-in";
        private const int CRYPTPROTECT_LOCAL_MACHINE = 0x4;
        private const int ERROR_INVALID_DATA = 13;

        /// <summary>The error of the last failed call, as GetLastError would give it.</summary>
        public static int LastError;

        public static bool CryptProtectData(byte[] dataIn, byte[] entropy, int flags, out byte[] dataOut)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Magic);
            writer.Write(Owner(flags));
            writer.Write(Convert.ToBase64String(entropy ?? new byte[0]));
            writer.Write(dataIn.Length);
            writer.Write(dataIn);
            dataOut = stream.ToArray();
            return true;
        }

        public static bool CryptUnprotectData(byte[] dataIn, byte[] entropy, int flags, out byte[] dataOut)
        {
            dataOut = null;
            try
            {
                BinaryReader reader = new BinaryReader(new MemoryStream(dataIn));
                if (reader.ReadString() == Magic && reader.ReadString() == Owner(flags)
                    && reader.ReadString() == Convert.ToBase64String(entropy ?? new byte[0]))
                {
                    int length = reader.ReadInt32();
                    dataOut = reader.ReadBytes(length);
                    if (dataOut.Length == length)
                        return true;
                }
            }
            catch (Exception)
            {
            }
            dataOut = null;
            LastError = ERROR_INVALID_DATA;
            return false;
        }

        private static string Owner(int flags)
        {
            return (flags & CRYPTPROTECT_LOCAL_MACHINE) != 0 ? "machine" : Environment.UserDomainName + "\\" + Environment.UserName;
        }
    }
}
