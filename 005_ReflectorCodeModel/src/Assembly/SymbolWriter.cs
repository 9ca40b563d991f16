/*
 * Writes one image debug directory entry at the stream's current position, followed by its raw
 * data bytes.
 */
using System;
using System.IO;
namespace Reflector.CodeModel.Assembly
{
	internal class SymbolWriter
	{
		/// <summary>
		/// Written field by field in declaration order as 4+4+2+2+4+4+4+4 = 28 bytes, which is why
		/// the raw data is placed 28 bytes past the start.
		/// </summary>
		private struct ImageDebugDirectory
		{
			public int Characteristics;
			public int TimeDateStamp;
			public short MajorVersion;
			public short MinorVersion;
			public int Type;
			public int SizeOfData;
			public int AddressOfRawData;
			public int PointerToRawData;
		}
		private SymbolWriter()
		{
		}
		public void Write(BinaryWriter writer, int dataTimeStamp, int fileBase, int virtualAddress)
		{
			int position = (int)writer.BaseStream.Position;
			SymbolWriter.ImageDebugDirectory directory = default(SymbolWriter.ImageDebugDirectory);
			uint dataSize = 0u;
			byte[] rawData = new byte[(int)dataSize];
			// The raw data starts right after the entry, and its address maps that file offset
			// into the image. For example, position 0x400, fileBase 0x200 and virtualAddress
			// 0x2000 give a pointer of 0x41C and an address of 0x221C.
			directory.PointerToRawData = position + 28;
			directory.AddressOfRawData = directory.PointerToRawData - fileBase + virtualAddress;
			writer.Write(directory.Characteristics);
			// The caller's timestamp is written in place of the struct's own field.
			writer.Write(dataTimeStamp);
			writer.Write((ushort)directory.MajorVersion);
			writer.Write((ushort)directory.MinorVersion);
			writer.Write(directory.Type);
			writer.Write(directory.SizeOfData);
			writer.Write(directory.AddressOfRawData);
			writer.Write(directory.PointerToRawData);
			writer.Write(rawData);
		}
	}
}
