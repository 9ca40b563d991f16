/*
 * Lists the compression formats a file header can name; DecompressFile reads this value as a
 * UInt32 and asks a factory for the matching compressor.
 */
using System.IO;
using System.Security.Cryptography;
using ZalriLio.CompressEngine.Helper;
using ZalriLio.Installer.CompressionInterfaces;
using ZalriLio.Installer.Logging;
using ZalriLio.Installer.LongFileName;
using File = System.IO.File;
using Path = System.IO.Path;

namespace ZalriLio.CompressEngine
{
    public enum CompressionStyle
    {
        None = 0,
        Native = 1,
        Lzma7Zip = 2,
        GZipStream = 3
    }
}
