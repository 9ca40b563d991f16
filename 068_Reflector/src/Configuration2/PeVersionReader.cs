using System;
using System.IO;
using App.Resources;

namespace Configuration2
{
	/// <summary>
	///  Reads the headers of a Windows portable executable to find out whether it is a .NET assembly.
	/// </summary>
	internal class PeVersionReader
	{
		#region Class fields
		private readonly BinaryReader _fileBinaryReader;
		private SectionHeader[] _pSectionHeaders;
		private Version _Version = null;
		/// <summary>
		/// Starts as Failed, so a reader whose parse stops early without setting a state reports
		/// not managed.
		/// </summary>
		private ParseState _sigVerif = ParseState.Failed;
		#endregion

		#region Getter/Setter
		/// <summary>The runtime version stored in the metadata header.</summary>
		public Version GetVersion()
		{
			return _Version;
		}

		/// <summary>
		///  <para>Is the file read a .NET assembly ?</para>
		/// </summary>
		public bool IsDotNet()
		{
			return _sigVerif == ParseState.Managed || _sigVerif == ParseState.ManagedLegacy;
		}
		#endregion

		#region Constructor
		/// <summary>
		///  Read data from Windows NT family file.
		/// </summary>
		/// <param name="sFile">File path.</param>
		public PeVersionReader(string sFile)
		{
			// open the input stream
			FileStream fStream;
			try
			{
				fStream = new FileStream(sFile, FileMode.Open, FileAccess.Read);
			}
			catch
			{
				// The reader stays null here; Close checks for that, and IsDotNet reports false.
				_sigVerif = ParseState.CannotOpen;
				return;
			}
			_fileBinaryReader = new BinaryReader(fStream);

			// run the disassembly
			try
			{
				Read_File_Headers();
			}
			catch
			{
				_sigVerif = ParseState.Failed;
				return;
			}
			finally
			{
				// The file is closed and the section table dropped even when parsing succeeds, so
				// RvaToFileOffset works only during Read_File_Headers.
				Close();
			}
		}
		#endregion

		#region Class methodesS
		/// <summary>
		///  <para>RVA To Offset Convertes.</para>
		///  <para>Note: RVA Addresses can only be transformed into file offsets if the</para>
		///  <para>file is one that may be loaded into memory, such as an executable or a Microsoft</para>
		///  <para>Win32 DLL. RVAs have no meaning in Common Object File Format (COFF) OBJ files</para>
		///  <para>because sections are not yet located, as files have yet to be linked.</para>
		/// </summary>
		/// <param name="addr">Base adress.</param>
		/// <returns>RAV adress value.</returns>
		internal long RvaToFileOffset(uint addr)
		{
			long retVal = 0;
			// If sections overlap, the last matching section wins because the loop never breaks.
			for (int i = 0; i < _pSectionHeaders.Length; i++)
				if (_pSectionHeaders[i].VirtualAddress <= addr && _pSectionHeaders[i].VirtualAddress + _pSectionHeaders[i].VirtualSize > addr)
					retVal = _pSectionHeaders[i].RawPointer + addr - _pSectionHeaders[i].VirtualAddress;

			// Zero stands for "no section holds this RVA", so a real offset of zero would also be
			// rejected.
			if (retVal == 0)
				throw new System.ApplicationException((string)StringTable2.TextAt165022Len46());

			return retVal;
		}

		/// <summary>
		/// Close all binary stream
		/// </summary>
		private void Close()
		{
			if (_fileBinaryReader != null)
				_fileBinaryReader.Close();
			_pSectionHeaders = null;
		}

		/// <summary>
		///  Read file headers
		/// </summary>
		private void Read_File_Headers()
		{
			// test if the file is a portable executable
			_pSectionHeaders = null;

			ushort usMagic = _fileBinaryReader.ReadUInt16();
			if (usMagic != 0x5A4D)
				throw new System.ApplicationException((string)StringTable2.TextAt77844Len26());

			// Skips the rest of the 64-byte DOS header up to the e_lfanew field at offset 60 (2 +
			// 58 = 60).
			_fileBinaryReader.ReadBytes(58);

			uint peOffset = _fileBinaryReader.ReadUInt32();
			// Skips forward from offset 64 to the PE signature; an offset below 64 gives a
			// negative count, which throws and ends as Failed.
			_fileBinaryReader.ReadBytes((int)peOffset - 64);

			uint pe = _fileBinaryReader.ReadUInt32();
			if (pe != 0x00004550)
				throw new System.ApplicationException((string)StringTable2.TextAt164088Len24());

			_fileBinaryReader.ReadBytes(2);
			// Reads NumberOfSections; the skipped bytes around it are Machine and the remaining
			// COFF header fields.
			int iNumberOfSections = _fileBinaryReader.ReadInt16();
			_fileBinaryReader.ReadUInt16();

			_fileBinaryReader.ReadBytes(14);

			ushort optionalHeaderMagic = _fileBinaryReader.ReadUInt16();
			// Only the PE32 optional header is accepted; PE32+ (64-bit) files throw and are
			// reported as Failed, not native.
			if (optionalHeaderMagic != 0x010B)
				throw new System.ApplicationException((string)StringTable2.TextAt163634Len42());

			// The 90 bytes end at NumberOfRvaAndSizes in a PE32 optional header (offset 92).
			_fileBinaryReader.ReadBytes(90);
			int numberOfDirectories = _fileBinaryReader.ReadInt32();
			if (numberOfDirectories != 16)
			{
				_sigVerif = ParseState.NotManaged;
				return;
			}

			// 112 bytes skip the first 14 data directories (8 bytes each), landing on the CLR
			// runtime header entry.
			_fileBinaryReader.ReadBytes(112);
			uint rvaCLIHeader = _fileBinaryReader.ReadUInt32();
			if (rvaCLIHeader == 0)
			{
				_sigVerif = ParseState.NotManaged;
				return;
			}

			// Skips that directory's size and the final reserved directory (4 + 8 bytes), which
			// brings the reader to the section table.
			_fileBinaryReader.ReadBytes(12);
			_pSectionHeaders = new SectionHeader[iNumberOfSections];

			for (int i = 0; i < iNumberOfSections; i++)
			{
				SectionHeader pSectionHeader = new SectionHeader();
				// Each section header is 40 bytes: an 8-byte name, four fields read here, and 16
				// trailing bytes.
				_fileBinaryReader.ReadBytes(8);
				pSectionHeader.VirtualSize = _fileBinaryReader.ReadUInt32();
				pSectionHeader.VirtualAddress = _fileBinaryReader.ReadUInt32();
				pSectionHeader.RawSize = _fileBinaryReader.ReadUInt32();
				pSectionHeader.RawPointer = _fileBinaryReader.ReadUInt32();
				_fileBinaryReader.ReadBytes(16);
				_pSectionHeaders[i] = pSectionHeader;
			}

			_fileBinaryReader.BaseStream.Position = RvaToFileOffset(rvaCLIHeader);
			// Skips cb and the runtime major/minor words of the CLI header to reach the metadata
			// RVA.
			_fileBinaryReader.ReadBytes(8);

			uint rvaMetaData = _fileBinaryReader.ReadUInt32();
			_fileBinaryReader.BaseStream.Position = RvaToFileOffset(rvaMetaData);
			uint signature = _fileBinaryReader.ReadUInt32();
			// This is the metadata root signature "BSJB" read little-endian.
			if (signature != 0x424A5342)
				throw new System.ApplicationException((string)StringTable2.TextAt76516Len36());

			// Skips the major/minor version and the reserved field.
			_fileBinaryReader.ReadBytes(8);

			uint versionLength = _fileBinaryReader.ReadUInt32();
			string sText = string.Empty;

			// The version string is padded to a 4-byte multiple, so trailing NUL characters can be
			// appended here.
			for (int i = 0; i < versionLength; i++)
				sText += (char)_fileBinaryReader.ReadByte();

			// Drops the leading "v" and appends ".1"; for example, "v4.0.30319" becomes
			// 4.0.30319.1. A suffix after the build number, or NUL padding, makes the Version
			// constructor throw, which ends as Failed.
			_Version = new Version(sText.Substring(1) + ".1");

			// Runtime major 3 or above is Managed and older is ManagedLegacy; both count as .NET.
			if (_Version.Major >= 3)
				_sigVerif = ParseState.Managed;
			else
				_sigVerif = ParseState.ManagedLegacy;
		}
		#endregion

		#region Structures
		private class SectionHeader
		{
			public uint VirtualSize;
			public uint VirtualAddress;
			public uint RawSize;
			public uint RawPointer;
		}
		#endregion
	}
}
