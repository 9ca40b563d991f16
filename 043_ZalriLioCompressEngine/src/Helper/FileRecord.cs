/*
 * Holds one packed file's header entry and moves its bytes between disk and the shared data
 * stream. Entries are read back from a BinaryReader in any record version the constructor accepts,
 * and WriteStructure always writes them in the newest layout. The offset in m_DataPosition, set by
 * FlushDataToDisk, is what Extract later seeks to. A record marked Parented reuses another
 * record's offset and originator instead of storing its own copy. Whether version numbers are
 * stored depends only on the .exe or .dll extension of FileName, so reader and writer must see the
 * same name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZalriLio.Installer.Logging;

namespace ZalriLio.CompressEngine.Helper
{
    public class FileRecord
    {
        static readonly ILog Log = LogManager.GetLogger("FileRecord");
        /// <summary>
        /// The marker chooses the layout: 60636 records have no record version and are read as
        /// version 0; 60637 records are followed by an Int32 record version.
        /// </summary>
        const int Version1Marker = 60636;
        const int Version2Marker = 60637;
        /// <summary>
        /// Record version values start at 0, so FileRecordVersion4 has the value 3.
        /// </summary>
        const int FileRecordVersion1 = 0;
        const int FileRecordVersion2 = 1;
        const int FileRecordVersion3 = 2;
        const int FileRecordVersion4 = 3;    // adds InstallerOriginator & Product

        /// <summary>
        /// Byte offset of this file's data in the data stream. FlushDataToDisk sets it when
        /// writing, or it is copied from a primary record; Extract seeks to it.
        /// </summary>
        long m_DataPosition;

        internal FileRecord()
        {
            // Records read without product information fall into the default product *, which
            // DecompressFile uses to group its extraction threads.
            Product = "*";
        }

        internal FileRecord(BinaryReader reader) : this()
        {
            // Read File Identification Header
            var identifier = reader.ReadUInt16();
            if (identifier != Version1Marker 
                && identifier != Version2Marker)
                throw new ApplicationException("Could not read file");

            var recordVersion = 0;
            if (identifier == Version2Marker)
                recordVersion = reader.ReadInt32();

            if (recordVersion >= FileRecordVersion4)
            {
                InstallerOriginator = reader.ReadString();
                Product = reader.ReadString();
            }

            // Lengths are Int32 values, and the full path is one string, split below into FilePath
            // and FileName.
            FileLength = reader.ReadInt32();
            Flag = (FileFlag)reader.ReadUInt32();

            OriginalFileLength = reader.ReadInt32();

            var path = reader.ReadString();
            FilePath = Path.GetDirectoryName(path);
            FileName = Path.GetFileName(path);
            m_DataPosition = reader.ReadInt64();

            if (IsAssembly())
            {
                // On disk the order is Major, Minor, Build, Patch, the same order WriteStructure
                // uses.
                MajorVersion = reader.ReadInt32();
                MinorVersion = reader.ReadInt32();
                BuildVersion = reader.ReadInt32();
                PatchVersion = reader.ReadInt32();

                // Negative values keep only their low 16 bits, e.g. -1 becomes 65535.
                if (PatchVersion < 0) PatchVersion = PatchVersion & 0xffff;
                if (BuildVersion < 0) BuildVersion = BuildVersion & 0xffff;
                // Record version 0 stores the checksum as an Int64, turned into its decimal string
                // here; later versions store a string.
                Checksum = recordVersion == FileRecordVersion1 ? reader.ReadInt64().ToString() : reader.ReadString();
            }
            else if (recordVersion >= FileRecordVersion3)
            {
                // Non-assembly records carry a checksum only from record version 2 on; older ones
                // leave it null.
                Checksum = reader.ReadString();
            }
        }
        /// <summary>
        /// Builds a new record from a file on disk: both lengths are the file size, Product is *,
        /// and version numbers are read only for .exe and .dll files. The checksum is the Base64
        /// MD5 of the contents, and the data offset stays unset until FlushDataToDisk.
        /// </summary>
        internal FileRecord(string fileName, string targetPath) : this()
        {
            FileName = Path.GetFileName(fileName);
            FilePath = targetPath;

            using (var rawFile = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                OriginalFileLength = FileLength = (int)rawFile.Length;
            }

            if (IsAssembly())
            {
                var fileVersion = FileVersion.GetFileVersion(fileName);
                MajorVersion = fileVersion.Major;
                MinorVersion = fileVersion.Minor;
                PatchVersion = fileVersion.Patch;
                BuildVersion = fileVersion.Build;
            }

            Checksum = FileVersion.CalculateChecksumForFileContents(fileName);
        }

        [Flags]
        public enum FileFlag
        {
            None = 0,
            Deleted = 1,
            Parented = 2,
        }

        internal FileFlag Flag { get; set; }
        internal int FileLength { get; set; }

        internal int OriginalFileLength { get; }

        public List<string> FilesSkipped { get; } = new List<string>();

        /// <summary>
        /// Built as (Major, Minor, Patch, Build), so Patch sits in the third Version field.
        /// </summary>
        public Version Version => new Version(MajorVersion, MinorVersion, PatchVersion, BuildVersion);

        public string InstallerOriginator { get; set; }

        public string Product { get; set; }

        internal int MajorVersion { get; set; }
        internal int MinorVersion { get; set; }
        internal int BuildVersion { get; set; }
        internal int PatchVersion { get; set; }
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public string Checksum { get; set; }

        /// <summary>
        /// Makes this record share another record's stored bytes by taking its offset and
        /// originator; the Parented flag stops FlushDataToDisk from writing a second copy.
        /// </summary>
        public void ExtractContentsFromPrimaryLocation(FileRecord fileRecord)
        {
            Flag |= FileFlag.Parented;
            m_DataPosition = fileRecord.m_DataPosition;
            InstallerOriginator = fileRecord.InstallerOriginator;
        }

        internal void WriteStructure(BinaryWriter writerHeader)
        {
            // Always writes marker 60637 with record version 3, so older records are upgraded when
            // rewritten. BinaryWriter rejects null strings, so InstallerOriginator, Product and
            // Checksum must be set first.
            writerHeader.Write((UInt16)Version2Marker);
            writerHeader.Write(FileRecordVersion4);
            writerHeader.Write(InstallerOriginator);
            writerHeader.Write(Product);
            writerHeader.Write(FileLength);
            writerHeader.Write((uint)Flag);
            // Written unsigned but read back as Int32; the four bytes are the same either way.
            writerHeader.Write((uint)OriginalFileLength);

            var fileName = Path.Combine(FilePath, FileName);
            writerHeader.Write(fileName);
            writerHeader.Write(m_DataPosition);

            if (IsAssembly())
            {
                writerHeader.Write(MajorVersion);
                writerHeader.Write(MinorVersion);
                writerHeader.Write(BuildVersion);
                writerHeader.Write(PatchVersion);
            }

            writerHeader.Write(Checksum);
        }
        /// <summary>
        /// Get the file name for this FileRecord. This will ensure that the path we want to extract to exists.
        /// </summary>
        /// <param name="path">Root path for the file</param>
        /// <returns>Full file name</returns>
        internal string ToFileName(string path)
        {
            // A leading backslash on FilePath is dropped so Path.Combine treats it as relative,
            // e.g. FilePath \bin, path C:\out and FileName a.dll give C:\out\bin\a.dll.
            var fileName = FilePath;

            if (fileName[0] == '\\')
                fileName = fileName.Substring(1);

            string root;
            // With no root, the relative path is returned and no directory is checked or created.
            if (String.IsNullOrEmpty(path))
            {
                root = fileName;
            }
            else
            {
                root = Path.Combine(path, fileName);
                // The containment check runs before CreateDirectory, so a record path that
                // resolves outside path throws InvalidDataException before anything is created.
                EnsureWithinDirectory(path, Path.Combine(root, FileName));
                Installer.LongFileName.Directory.CreateDirectory(root);
            }

            return Path.Combine(root, FileName);
        }

        /// <summary>
        /// Both paths are made absolute, with .. segments resolved, and given exactly one trailing
        /// separator before a case-insensitive prefix test; C:\out\bin passes for base C:\out, but
        /// C:\output\x does not.
        /// </summary>
        static void EnsureWithinDirectory(string basePath, string targetPath)
        {
            var separators = new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            var baseFull = Path.GetFullPath(basePath).TrimEnd(separators) + Path.DirectorySeparatorChar;
            var targetFull = Path.GetFullPath(targetPath).TrimEnd(separators) + Path.DirectorySeparatorChar;
            if (!targetFull.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException("File record path '" + targetPath + "' lies outside the extraction directory '" + basePath + "'");
        }

        internal bool IsEqual(FileRecord info)
        {
            // Compares the name case-insensitively, plus the length, all four version numbers and
            // the checksum; FilePath, Product and originator are not compared, so identical files
            // in different folders count as equal.
            return (String.Compare(info.FileName, FileName, StringComparison.OrdinalIgnoreCase) == 0 &&
                    info.FileLength == FileLength &&
                    info.MajorVersion == MajorVersion &&
                    info.MinorVersion == MinorVersion &&
                    info.PatchVersion == PatchVersion &&
                    info.BuildVersion == BuildVersion &&
                    info.Checksum == Checksum);
        }

        /// <summary>
        /// Given a file record, and a data stream, extract to a filename
        /// </summary>
        /// <param name="targetFileName">the target to extract to. This is skipped if the file exists already</param>
        /// <param name="dataStream">The data Stream</param>
        internal bool Extract(string targetFileName, FileStream dataStream) 
        {
            var result = false;
            // An existing target counts as success and is left untouched.
            if (Installer.LongFileName.File.Exists(targetFileName))
            {
                Log.InfoFormat("Skipping existing file '{0}'", targetFileName);
                result = true;
            }
            else
            {
                dataStream.Seek(m_DataPosition, SeekOrigin.Begin);
                // Data is written to targetFileName.~1 first and then moved into place, so in this
                // path a partly written file never carries the target name.
                var tempName = targetFileName + ".~1";
                if (ExtractThisFile(dataStream, tempName))
                {
                    try
                    {
                        Installer.LongFileName.File.Move(tempName, targetFileName, false);
                        result = true;
                    }
                    catch (Exception e)
                    {
                        Log.Error("Failed to Move file " + tempName + " to " + targetFileName, e);
                    }
                }
                else
                {
                    // If the temp file is missing after writing, the data is read again from the
                    // same offset and written straight to the target.
                    Log.InfoFormat("Extracted direct to file {0} ", targetFileName);
                    dataStream.Seek(m_DataPosition, SeekOrigin.Begin);
                    result = ExtractThisFile(dataStream, targetFileName);
                }
            }
            return result;
        }
        /// <summary>
        /// Appends the source file at dataStream's current position and remembers that offset;
        /// parented records write nothing and keep the offset they were given. Always returns true.
        /// </summary>
        internal bool FlushDataToDisk(string sourceFileName, FileStream dataStream)
        {
            if ((Flag & FileFlag.Parented) == 0)
            {
                m_DataPosition = dataStream.Position;
                using (var inputStream = new FileStream(sourceFileName, FileMode.Open, FileAccess.Read))
                {
                    Pump(inputStream, dataStream);
                    inputStream.Close();
                }
            }
            return true;
        }
        static void Pump(Stream input, Stream output)
        {
            // Copies until Read returns 0, whatever the stream lengths.
            var bytes = new byte[16384];
            int n;
            while ((n = input.Read(bytes, 0, bytes.Length)) != 0)
            {
                output.Write(bytes, 0, n);
            }
        }
        /// <summary>
        /// Case-insensitive extension check; it decides whether version numbers appear in the
        /// stored record.
        /// </summary>
        bool IsAssembly()
        {
            var fileExtension = Path.GetExtension(FileName)?.ToLower();
            return fileExtension == ".exe" || fileExtension == ".dll";
        }

        /// <summary>
        /// Reads exactly FileLength bytes from the current position into one in-memory buffer,
        /// looping because Read may return fewer bytes than asked. A stream that ends early throws
        /// EndOfStreamException, which is logged and rethrown; false is returned only if the output
        /// file is absent afterward.
        /// </summary>
        bool ExtractThisFile(Stream dataStream, string tempName)
        {
            var extracted = false;
            try
            {
                using (var file = Installer.LongFileName.File.Open(tempName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    var data = new byte[FileLength];
                    var read = 0;
                    while (read < FileLength)
                    {
                        var n = dataStream.Read(data, read, FileLength - read);
                        if (n == 0)
                            throw new EndOfStreamException("Archive data ended before the recorded length of file " + tempName);
                        read += n;
                    }
                    file.Write(data, 0, data.Length);
                    file.Close();
                }
            }
            catch (Exception e)
            {
                Log.Error("Failed extraction on  file " + tempName, e);
                throw;
            }
            if (Installer.LongFileName.File.Exists(tempName) == false)
                Log.InfoFormat("Caution: File {0} does not exist", tempName);
            else
                extracted = true;
            return extracted;
        }

    }
}
