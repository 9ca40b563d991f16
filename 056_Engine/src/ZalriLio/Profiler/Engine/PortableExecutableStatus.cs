/*
 * Classifies a file by reading its headers once, inside the constructor. It checks the DOS and PE
 * signatures, reads the section table, follows the CLI header to the metadata root and parses the
 * runtime version text stored there. The result is a FileStatus, plus a Version for managed files,
 * and the boolean properties only interpret that status. Errors while opening or parsing are
 * caught and become status values. RvaToFileOffset needs the section table, which exists only
 * while GetFileInfo runs.
 */
using System;
using System.IO;

namespace ZalriLio.Profiler.Engine
{
    public sealed class PortableExecutableStatus
    {
        /// <summary>
        /// Open only during the constructor. Closing the BinaryReader also closes the FileStream it
        /// wraps.
        /// </summary>
        private BinaryReader br;
        public PortableExecutableStatus(string filePath)
        {
            FileStream fs;
            try
            {
                fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            }
            catch
            {                
                // The stream never opened, so this path returns before any reader exists and
                // nothing needs closing.
                status = FileStatus.UnableToOpenFile;
                return;
            }
            br = new BinaryReader(fs);
            try
            {
                GetFileInfo();
            }
            catch
            {
                // Catches any parse error, including end-of-stream reads and the
                // ApplicationExceptions thrown for bad signatures. The finally block still closes
                // the file.
                status = FileStatus.InvalidWin32FileFormat;
                return;
            }
            finally
            {
                // Runs on success as well, so the file is never held open after construction.
                Close();
            }
        }

        /// <summary>
        /// The version of the .NET runtime that this file needs to run, or null if it's not a .NET file.
        /// </summary>
        public Version DotNetVersion
        {
            get { return dotNetVersion; }
        }

        public FileStatus Status
        {
            get { return status; }
        }

        public bool Win32File
        {
            get
            {
                // True for a plain PE file and for both managed states.
                if (status == FileStatus.Win32File || 
                    status == FileStatus.DotNetFileAndInvalidRuntime ||
                    status == FileStatus.DotNetFileAndValidRuntime)
                    return true;

                return false;
            }
        }

        public bool DotNetFile
        {            
            get
            {
                if (status == FileStatus.DotNetFileAndInvalidRuntime ||
                    status == FileStatus.DotNetFileAndValidRuntime)
                    return true;

                return false;
            }
        }

        public bool DotNetFileAndValidRuntime
        {
            get
            {
                if (status == FileStatus.DotNetFileAndValidRuntime)
                    return true;

                return false;
            }
        }

        internal long RvaToFileOffset(uint virtAddr)
        {
            long fileAddr = 0;
            // Finds the section whose virtual range holds the address and rebases it onto that
            // section's raw data. For example, a section at virtual 0x2000, size 0x1000 and raw
            // pointer 0x400 maps 0x2050 to 0x450.
            for (int i = 0; i < _directorySections.Length; i++)
            {
                if (_directorySections[i].virtualAddress <= virtAddr &&
                   _directorySections[i].virtualAddress + _directorySections[i].virtualSize > virtAddr)
                {
                    fileAddr = _directorySections[i].pointerToRawData + (virtAddr - _directorySections[i].virtualAddress);
                    break;
                }
            }
            // An address outside every section leaves the offset at zero and throws.
            if (fileAddr == 0)
            {
                throw new ApplicationException("Invalid Virtual Address");
            }
            return fileAddr;
        }

        private void Close()
        {
            if (br != null)
            {
                br.Close();
            }
            // Clearing the table means RvaToFileOffset works only while GetFileInfo is running.
            _directorySections = null;
        }

        private class SectionHeader
        {
            public uint virtualSize;
            public uint virtualAddress;
            public uint sizeOfRawData;
            public uint pointerToRawData;
        }   
        private SectionHeader[] _directorySections;
        private void GetFileInfo()
        {
            UInt16 m1 = br.ReadUInt16(); // MZ
            if (m1 != 0x5A4D)
            {
                throw new ApplicationException("No MS2 Header");
            }
            // Skips to offset 60 of the DOS header, where the file offset of the PE signature is
            // stored.
            br.ReadBytes(58);
            UInt32 headerAddr = br.ReadUInt32();

            // 64 bytes have been read, so skipping headerAddr minus 64 lands on the PE signature.
            // An offset below 64 gives a negative count, and ReadBytes then throws.
            br.ReadBytes((int)headerAddr - 64);
            // headerAddr+64
            UInt32 peHeadSig = br.ReadUInt32();// PE\0\0
            if (peHeadSig != 0x00004550)
            {
                throw new ApplicationException("No PE Header");
            }
            // Walks the 20-byte COFF header: a 2-byte machine type, the section count, then 2 plus
            // 14 bytes of other fields. This leaves the stream at the optional header's magic.
            br.ReadBytes(2);
            Int32 numberOfSections = br.ReadInt16();
            br.ReadUInt16();
            br.ReadBytes(14);
            UInt16 pe32 = br.ReadUInt16();
            bool IMAGE_NT_OPTIONAL_HDR32_MAGIC;
            bool IMAGE_NT_OPTIONAL_HDR64_MAGIC;
            // 0x10b marks PE32 and 0x20b marks PE32+; any other magic is rejected.
            if (pe32 != 0x10b)
            {
                if (pe32 == 0x20b)
                {
                    IMAGE_NT_OPTIONAL_HDR64_MAGIC = true;
                    IMAGE_NT_OPTIONAL_HDR32_MAGIC = false;
                }
                else
                {
                    // No optional PE Header!
                    throw new ApplicationException("No Optional PE Header");
                }
            }
            else
            {
                IMAGE_NT_OPTIONAL_HDR64_MAGIC = false;
                IMAGE_NT_OPTIONAL_HDR32_MAGIC = true;
            }
            #region Optional PE Header

            // The magic took 2 bytes, so skipping 90 bytes reaches NumberOfRvaAndSizes at offset
            // 92. In PE32+ the wider fields add 16 bytes, so the skip is 106 and the field is at
            // offset 108.
            br.ReadBytes(90 + ((IMAGE_NT_OPTIONAL_HDR64_MAGIC) ? 16 : 0));
            Int32 rvaDirectories = br.ReadInt32();
            // Only a header with exactly 16 data directories is examined further. Any other count
            // is classed as a plain Win32 file.
            if (rvaDirectories != 16)
            {
                status = FileStatus.Win32File;
                return;
            }
            // Skips 208 - 92 - 4 = 112 bytes for PE32, or 224 - 108 - 4 = 112 bytes for PE32+.
            // This passes the first 14 eight-byte directory entries and stops at the CLI header
            // entry.
            br.ReadBytes((IMAGE_NT_OPTIONAL_HDR64_MAGIC ? 224 : 208) - (92 + ((IMAGE_NT_OPTIONAL_HDR64_MAGIC) ? 16 : 0)) - 4);
            UInt32 virtualAddrCLIHeader = br.ReadUInt32(); // position 208/224 (32bit/64bit)
            // A zero RVA means no CLI header, so the file is native.
            if (virtualAddrCLIHeader == 0)
            {
                status = FileStatus.Win32File;
                return;
            }
            // Skips the CLI entry's size and the last directory entry. The section table is read
            // right after this, so the code relies on the optional header ending here.
            br.ReadBytes(12);

            #endregion
            SectionHeader[] section = new SectionHeader[numberOfSections];
            // Each section header is 40 bytes; only the size, address and raw-data fields are
            // kept.
            for (int i = 0; i < numberOfSections; i++)
            {
                SectionHeader sect = new SectionHeader();
                br.ReadBytes(8); // Misc Name
                sect.virtualSize = br.ReadUInt32(); // Misc Physical Address / Virtual Size
                sect.virtualAddress = br.ReadUInt32(); // Virtual Address
                sect.sizeOfRawData = br.ReadUInt32(); // SizeOfRawData
                sect.pointerToRawData = br.ReadUInt32(); // PointerToRawData
                br.ReadBytes(16); // 40
                section[i] = sect; // Array.
            }
            _directorySections = section;
            // Initialize CLI Header
            br.BaseStream.Position = RvaToFileOffset(virtualAddrCLIHeader);
            // The metadata RVA sits 8 bytes into the CLI header, after its size and the two
            // runtime version numbers.
            br.ReadBytes(8 + 0);// HeaderSize+0 MajorRuntimeVersion+4 MinorRuntimeVersion+6
            UInt32 tableVMAD = br.ReadUInt32();// MetaDataVMAD+8 MetaDataSize+12
            br.BaseStream.Position = RvaToFileOffset(tableVMAD); // Get MetaData File Address!
            UInt32 metaDataMagicNumber = br.ReadUInt32(); // Signature+0
            // A wrong metadata signature throws, so the file is classed as invalid rather than as
            // a plain Win32 file.
            if (metaDataMagicNumber != 0x424A5342)
            {
                throw new ApplicationException("No Metadata Header");
            }
            br.ReadBytes(8); // MajorVersion+4 MinorVersion+6 Reserved+8
            UInt32 metaDataRVtString = br.ReadUInt32(); // Length+12;
            string metaDataRVt = string.Empty;
            // Every one of the Length bytes becomes one character of the version text.
            for (int i = 0; i < metaDataRVtString; i++)
            {
                metaDataRVt += (char)br.ReadByte();
            }
            // Drops the first character and appends a fourth component. If the bytes read are
            // v2.0.50727, this gives Version 2.0.50727.0. Text that Version cannot parse throws,
            // and the file is then classed as invalid.
            dotNetVersion = new Version(metaDataRVt.Substring(1) + ".0");
            // A major version of 3 or higher is treated as an invalid runtime, so text reading
            // v4.0.30319 gives DotNetFileAndInvalidRuntime, while 1.x and 2.x are valid.
            if (dotNetVersion.Major >= 3)
            {
                status = FileStatus.DotNetFileAndInvalidRuntime;
                return;
            }
            status = FileStatus.DotNetFileAndValidRuntime;    
        }

        private Version dotNetVersion;
        /// <summary>
        /// Stays at this value if parsing throws before any status is set.
        /// </summary>
        private FileStatus status = FileStatus.InvalidWin32FileFormat;
    }
}
