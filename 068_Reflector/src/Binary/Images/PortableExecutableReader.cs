/*
 * Parses the headers of a portable executable image from a stream and keeps each section's address
 * mapping, so that relative virtual addresses can be turned into file offsets. The constructor
 * checks, in order, the minimum length, the signature at offset 0, the header offset stored at
 * byte 60, the signature at that offset, the machine value and the optional header size. Any
 * failure throws InvalidOperationException. Each section is then read as a 40-byte entry that
 * starts right after the optional header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using App.Resources;
using Signatures;

namespace Binary.Images
{
	internal sealed class PortableExecutableReader
	{
		public PortableExecutableReader(Stream stream)
		{
			this.isPe32 = true;
			this.sections = new List<PortableExecutableReader.SectionHeader>();
			if (stream == null)
			{
				throw new ArgumentNullException(StringTable2.ReadSegment223592x20());
			}
			this.stream = stream;
			if (this.stream.Length < 224L)
			{
				throw new InvalidOperationException(StringTable2.ReadSegment223256x70());
			}
			if (StreamExtensions.ReadUInt16At(this.stream, 0L) != 23117)
			{
				throw new InvalidOperationException(StringTable2.ReadSegment222228x42());
			}
			this.peHeaderOffset = StreamExtensions.ReadUInt32At(this.stream, 60L);
			// The header offset must be at least 64 and must leave at least 224 bytes before the
			// end of the stream.
			if ((ulong)this.peHeaderOffset < 64UL || (long)((ulong)this.peHeaderOffset) > this.stream.Length - 224L)
			{
				throw new InvalidOperationException(StringTable2.ReadSegment222228x42());
			}
			if (StreamExtensions.ReadUInt32At(this.stream, (long)this.peHeaderOffset) != 17744UL)
			{
				throw new InvalidOperationException(StringTable2.ReadSegment222228x42());
			}
			ushort machine = StreamExtensions.ReadUInt16At(this.stream, (long)(this.peHeaderOffset + 4U));
			// Only two machine values are accepted; the second one clears isPe32.
			if (machine != 332)
			{
				if (machine != 34404)
				{
					throw new InvalidOperationException(StringTable2.ReadSegment221468x68());
				}
				this.isPe32 = false;
			}
			ushort optionalHeaderSize = StreamExtensions.ReadUInt16At(this.stream, (long)(this.peHeaderOffset + 20U));
			if (optionalHeaderSize < 224)
			{
				throw new InvalidOperationException(StringTable2.ReadSegment220554x82());
			}
			ushort sectionCount = StreamExtensions.ReadUInt16At(this.stream, (long)(this.peHeaderOffset + 6U));
			// The section table starts 24 bytes past the header offset, followed by the optional
			// header's own size.
			long sectionTable = (long)(this.peHeaderOffset + 24U + optionalHeaderSize);
			for (int i = 0; i < (int)sectionCount; i++)
			{
				long sectionOffset = sectionTable + (long)(i * 40);
				// Within each entry, the virtual address is at +12, the virtual size at +16 and
				// the raw data pointer at +20.
				uint virtualAddress = StreamExtensions.ReadUInt32At(this.stream, sectionOffset + 12L);
				uint pointerToRawData = StreamExtensions.ReadUInt32At(this.stream, sectionOffset + 20L);
				uint virtualSize = StreamExtensions.ReadUInt32At(this.stream, sectionOffset + 16L);
				this.sections.Add(new PortableExecutableReader.SectionHeader(virtualAddress, pointerToRawData, virtualSize));
			}
		}

		/// <summary>
		/// Returns the offset inside the first section whose virtual range contains the address.
		/// Example: virtual address 8192, size 4096, raw pointer 1024, rva 8200 gives 1024 + 8 =
		/// 1032. An address outside every section throws.
		/// </summary>
		private long RvaToFileOffset(uint rva)
		{
			foreach (PortableExecutableReader.SectionHeader section in this.sections)
			{
				if (rva >= section.virtualAddress && rva < section.virtualAddress + section.virtualSize)
				{
					return (long)((ulong)(section.pointerToRawData + (rva - section.virtualAddress)));
				}
			}
			throw new InvalidOperationException(StringTable2.ReadSegment219242x134());
		}

		private readonly bool isPe32;

		private readonly Stream stream;

		private readonly uint peHeaderOffset;

		private readonly List<PortableExecutableReader.SectionHeader> sections;

		private class SectionHeader
		{
			public SectionHeader(uint virtualAddress, uint pointerToRawData, uint virtualSize)
			{
				this.virtualAddress = virtualAddress;
				this.pointerToRawData = pointerToRawData;
				this.virtualSize = virtualSize;
			}

			public readonly uint virtualAddress;

			public readonly uint pointerToRawData;

			public readonly uint virtualSize;
		}
	}
}
