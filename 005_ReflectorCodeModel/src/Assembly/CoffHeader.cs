using System;
using System.IO;

namespace Reflector.CodeModel.Assembly
{
	/// <summary>
	/// The headers at the start of a portable executable file, as the module loader reads them:
	/// the MS-DOS stub's pointer to the PE signature, the COFF file header, the optional header
	/// (PE32 or PE32+, told apart by its magic Signature) and its data directories. The reader is
	/// left at the first section header.
	/// </summary>
	internal class CoffHeader
	{
		private ushort machine;
		private ushort numberOfSections;
		private ushort characteristics;
		private ushort signature;
		private int fileAlignment;
		private ushort subSystem;
		private DataDirectory resourceTable;
		private DataDirectory cliHeaderTable;

		public CoffHeader(BinaryReader reader)
		{
			Stream stream = reader.BaseStream;
			stream.Position = 0x3c;
			int peHeaderOffset = reader.ReadInt32();
			stream.Position = peHeaderOffset;
			if (reader.ReadUInt32() != 0x00004550) // "PE\0\0"
			{
				throw new BadImageFormatException("Invalid PE signature.");
			}

			// COFF file header.
			this.machine = reader.ReadUInt16();
			this.numberOfSections = reader.ReadUInt16();
			reader.ReadUInt32(); // TimeDateStamp
			reader.ReadUInt32(); // PointerToSymbolTable
			reader.ReadUInt32(); // NumberOfSymbols
			ushort optionalHeaderSize = reader.ReadUInt16();
			this.characteristics = reader.ReadUInt16();

			// Optional header.
			long optionalHeaderStart = stream.Position;
			this.signature = reader.ReadUInt16();
			bool pe32Plus = (this.signature == 0x20B);
			stream.Position = optionalHeaderStart + 36;
			this.fileAlignment = reader.ReadInt32();
			stream.Position = optionalHeaderStart + 68;
			this.subSystem = reader.ReadUInt16();

			// Data directories: 2 is the resource table, 14 the CLI header.
			stream.Position = optionalHeaderStart + (pe32Plus ? 112 : 96);
			DataDirectory[] directories = new DataDirectory[16];
			for (int i = 0; i < directories.Length; i++)
			{
				directories[i] = new DataDirectory(reader);
			}
			this.resourceTable = directories[2];
			this.cliHeaderTable = directories[14];

			stream.Position = optionalHeaderStart + optionalHeaderSize;
		}

		public ushort Machine
		{
			get { return this.machine; }
		}

		public ushort NumberOfSections
		{
			get { return this.numberOfSections; }
		}

		public ushort Characteristics
		{
			get { return this.characteristics; }
		}

		public ushort Signature
		{
			get { return this.signature; }
		}

		public int FileAlignment
		{
			get { return this.fileAlignment; }
		}

		public ushort SubSystem
		{
			get { return this.subSystem; }
		}

		public DataDirectory ResourceTable
		{
			get { return this.resourceTable; }
		}

		public DataDirectory CliHeaderTable
		{
			get { return this.cliHeaderTable; }
		}
	}
}
