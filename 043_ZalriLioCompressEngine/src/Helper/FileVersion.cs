using System;
using System.IO;
using System.Security.Cryptography;
using System.Diagnostics;

namespace ZalriLio.CompressEngine.Helper
{

    /// <summary>
    /// FileVersion is a friendly wrapper class for reading the version information of a file.
    /// Use FileVersion.GetFileVersion(filename) to create an instance.
    /// </summary>
    public sealed class FileVersion
    {
        private FileVersion()
        {
            // private constructor. To create an object, use FileVersion.GetFileVersion(filename)
        }

        public int Patch { get; private set; }

        public int Major { get; private set; }

        public int Minor { get; private set; }

        public int Build { get; private set; }


        /// <summary>
        /// Calculate a checksum (MD5) for the given file content
        /// </summary>
        /// <param name="fileName">The file to calculate the checksum bytes for</param>
        /// <remarks>
        /// This checksum is not an actual definition of the file as a whole
        /// as the file times are not included
        /// the file size is embedded as part of the FileRecord
        /// it's primarily used to help keep different FileRecords object the same
        /// </remarks>
        /// <returns>A string that reperesents the checksum - in a readable format - as a string.</returns>
        public static string CalculateChecksumForFileContents(string fileName)
        {
            byte[] checksum;
            using (var rawFile = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                checksum = md5.ComputeHash(rawFile);
            }

            return Convert.ToBase64String(checksum, Base64FormattingOptions.None);
        }

        /// <summary>
        /// Reads the file version of the given filename.
        /// </summary>
        /// <param name="fileName">the filename to get the file version information for.</param>
        /// <returns></returns>
        internal static FileVersion GetFileVersion(string fileName)
        {
            var result = new FileVersion();

            try
            {
                var versionInformation = FileVersionInfo.GetVersionInfo(fileName);
                result.Major = versionInformation.FileMajorPart;
                result.Minor = versionInformation.FileMinorPart;
                result.Patch = versionInformation.FileBuildPart;
                result.Build = versionInformation.FilePrivatePart;
            }
            catch (FileNotFoundException)
            {
                throw;
            }
            catch
            {
                // not viewable
            }

            return result;
        }
    }
}
