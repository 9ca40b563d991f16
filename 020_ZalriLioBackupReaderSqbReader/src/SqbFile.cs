using System;
using System.Collections.Generic;
using System.IO;
using ZalriLio.BackupReader.SqbReader.SmartAssemblyAttributes;

namespace ZalriLio.BackupReader.SqbReader
{
    /// <summary>
    /// Opens a backup file through one shared ExtentProvider and exposes one SqbStream per device;
    /// a file written as a single device yields exactly one stream.
    /// </summary>
    public sealed class SqbFile : IDisposable
    {
        [DoNotCaptureVariables]
        public static bool CheckPassword(String filename, String password)
        {
            // Checked up front so a missing file gives a clear FileNotFoundException.
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException(String.Format("File '{0}' not found", filename));
            }

            using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Make a *reasonable* limit on the size of the header.
                // These days, the header size is currently 1024 bytes.
                // But, if the SQB format changes in the future, then we might have to read more than 1024 bytes in order to get the full header.
                // This definitely shouldn't be more than 4096 bytes...
                Byte[] fileBytes = new Byte[HeaderFactory.MaxHeaderLength];

                int bytesRead = 0;
                // A single Read may return fewer bytes than asked, so keep reading until the
                // buffer is full or the file ends. A short file leaves the tail of the buffer
                // zero.
                while (bytesRead < fileBytes.Length)
                {
                    int bytesReadThisIteration = fileStream.Read(fileBytes, bytesRead, fileBytes.Length - bytesRead);
                    if (bytesReadThisIteration == 0)
                    {
                        break;
                    }
                    bytesRead += bytesReadThisIteration;
                }

                // A null header means no known header layout and no encryption mode matched with
                // this password.
                return HeaderFactory.GetHeader(fileBytes, password) != null;
            }
        }

        /// <summary>
        /// A cheap format test that decrypts nothing; it only looks at the clear-text marker after
        /// the encrypted first section.
        /// </summary>
        public static Boolean IsSqbFile(String filename)
        {
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException(String.Format("File '{0}' not found", filename));
            }

            using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Files shorter than the largest header are rejected outright, so a valid but
                // short older file also returns false here.
                if (fileStream.Length < HeaderFactory.MaxHeaderLength)
                {
                    return false;
                }

                Byte[] tvdiHeaderBytes = new byte[HeaderFactory.MaxHeaderLength];

                int bytesRead = 0;
                while (bytesRead < tvdiHeaderBytes.Length)
                {
                    int bytesReadThisIteration = fileStream.Read(tvdiHeaderBytes, bytesRead, tvdiHeaderBytes.Length - bytesRead);
                    if (bytesReadThisIteration == 0)
                    {
                        // Unexpected end of stream!
                        return false;
                    }
                    bytesRead += bytesReadThisIteration;
                }

                //The "ID_END" section should have a known value (SSBE or SSBF)
                const int ID_END_OFFSET = 507;
                // The marker is a length-prefixed string at offset 507, so its four characters
                // start one byte later, at 508.
                string asciiBufferForFastComparison = System.Text.Encoding.ASCII.GetString(tvdiHeaderBytes, ID_END_OFFSET + 1, 4);
                return asciiBufferForFastComparison == "SSBE" ||
                       asciiBufferForFastComparison == "SSBF";
            }
        }

        [DoNotCaptureVariables]
        public static SqbHeader GetHeader(String filename, ICollection<String> passwords)
        {
            // Throws PasswordProtectedException before the file is opened if no candidate password
            // matches.
            String password = GetPassword(filename, passwords);

            using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Make a *reasonable* limit on the size of the header.
                // These days, the header size is currently 1024 bytes.
                // But, if the SQB format changes in the future, then we might have to read more than 1024 bytes in order to get the full header.
                // This definitely shouldn't be more than 4096 bytes...
                Byte[] fileBytes = new Byte[HeaderFactory.MaxHeaderLength];

                int bytesRead = 0;
                while (bytesRead < fileBytes.Length)
                {
                    int bytesReadThisIteration = fileStream.Read(fileBytes, bytesRead, fileBytes.Length - bytesRead);
                    if (bytesReadThisIteration == 0)
                    {
                        break;
                    }
                    bytesRead += bytesReadThisIteration;
                }

                return HeaderFactory.GetHeader(fileBytes, password);
            }
        }

        /// <summary>
        /// Returns the first supplied password that opens the header, in collection order, and then
        /// tries the empty password. Each attempt reopens and rereads the file.
        /// </summary>
        [DoNotCaptureVariables]
        internal static String GetPassword(String filename, ICollection<String> passwords)
        {
            if (passwords != null)
            {
                foreach (String password in passwords)
                {
                    if (CheckPassword(filename, password))
                    {
                        return password;
                    }
                }
            }

            // Lets unencrypted files open even when passwords is null or holds no match.
            if (CheckPassword(filename, String.Empty))
            {
                return String.Empty;
            }

            throw new PasswordProtectedException(SqbStrings.Error_WrongPassword);
        }

        [DoNotCaptureVariables]
        public SqbFile(String filename, ICollection<String> passwords)
            : this(filename, GetPassword(filename, passwords))
        {
        }

        [DoNotCaptureVariables]
        public SqbFile(String filename, String password)
        {
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException("File not found");
            }

            m_ExtentProvider = new ExtentProvider(filename, password);

            // The device count only applies to multi-thread single-file backups. Every other file,
            // and any count of zero or less, gets one stream.
            int deviceCount = m_ExtentProvider.Header.VDIDeviceCount;
            if (deviceCount <= 0 || !m_ExtentProvider.Header.IsMultiThreadSingleFile) deviceCount = 1;

            m_Streams = new SqbStream[deviceCount];
            for (int i = 0; i < m_Streams.Length; i++)
            {
                m_Streams[i] = new SqbStream(m_ExtentProvider, i);
            }
        }

        private readonly ExtentProvider m_ExtentProvider;
        private SqbStream[] m_Streams;

        public SqbStream[] Streams
        {
            get { return m_Streams; }
        }

        /// <summary>
        /// The streams share the extent provider, so disposing here also ends their reads.
        /// </summary>
        public void Dispose()
        {
            m_ExtentProvider.Dispose();
        }
    }
}
