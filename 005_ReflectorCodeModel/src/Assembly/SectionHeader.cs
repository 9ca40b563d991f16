/*
 * Holds one 40-byte section header of a portable executable image. It is either read field by
 * field from a BinaryReader or built from a name and characteristics, and Write emits the fields
 * in the same order they are read. GetVirtualAddress maps an address inside the section onto a
 * file offset.
 */
using System;
using System.IO;
using System.Text;

namespace Reflector.CodeModel.Assembly
{
	internal class SectionHeader
	{
		/// <summary>
		/// Every field other than name and characteristics starts at zero until set through the
		/// properties.
		/// </summary>
		public SectionHeader(string name, int characteristics)
		{
			this.name = name;
			this.characteristics = characteristics;
		}
		public SectionHeader(BinaryReader reader)
		{
			// The name occupies exactly eight bytes. Trailing NUL padding is trimmed, so shorter
			// names come back without it.
			this.name = Encoding.ASCII.GetString(reader.ReadBytes(8), 0, 8).Trim('\0');
			this.virtualSize = reader.ReadInt32();
			this.virtualAddress = reader.ReadUInt32();
			this.rawDataSize = reader.ReadInt32();
			this.rawDataAddress = reader.ReadUInt32();
			this.pointerToRelocations = reader.ReadInt32();
			this.pointerToLineNumbers = reader.ReadInt32();
			this.numberOfRelocations = reader.ReadUInt16();
			this.numberOfLineNumbers = reader.ReadUInt16();
			this.characteristics = reader.ReadInt32();
		}

		public void Write(BinaryWriter writer)
		{
			// Pads the name with zeros to eight bytes. A name longer than eight characters makes
			// GetBytes throw because the buffer is too small.
			byte[] nameBuffer = new byte[8];
			Encoding.ASCII.GetBytes(this.name, 0, this.name.Length, nameBuffer, 0);
			writer.Write(nameBuffer);
			writer.Write(this.virtualSize);
			writer.Write(this.virtualAddress);
			writer.Write(this.rawDataSize);
			writer.Write(this.rawDataAddress);
			writer.Write(this.pointerToRelocations);
			writer.Write(this.pointerToLineNumbers);
			writer.Write(this.numberOfRelocations);
			writer.Write(this.numberOfLineNumbers);
			writer.Write(this.characteristics);
		}

		/// <summary>
		/// The eight name bytes plus seven 4-byte fields and two 2-byte fields make 40.
		/// </summary>
		public int Size
		{
			get
			{
				return 40;
			}
		}

		/// <summary>
		/// Returns a file offset for an address at or above virtualAddress and below virtualAddress
		/// plus rawDataSize, otherwise -1. For example, a section at 0x2000 with raw data at 0x400
		/// maps 0x2010 to 0x410. The range uses the raw size, not the virtual size.
		/// </summary>
		public int GetVirtualAddress(uint virtualAddress)
		{
			if (virtualAddress >= this.virtualAddress && virtualAddress < (this.virtualAddress + this.rawDataSize))
			{
				return (int) (this.rawDataAddress + (virtualAddress - this.virtualAddress));
			}
			return -1;
		}

		public string Name
		{
			get
			{
				return this.name;
			}
		}
		public uint VirtualAddress
		{
			get
			{
				return this.virtualAddress;
			}
			set
			{
				this.virtualAddress = value;
			}
		}
		public int VirtualSize
		{
			get
			{
				return this.virtualSize;
			}
			set
			{
				this.virtualSize = value;
			}
		}
		public uint RawDataAddress
		{
			get
			{
				return this.rawDataAddress;
			}
			set
			{
				this.rawDataAddress = value;
			}
		}
		public int RawDataSize
		{
			get
			{
				return this.rawDataSize;
			}
			set
			{
				this.rawDataSize = value;
			}
		}

		public override string ToString()
		{
			return "Name: '" + this.name + "' | Virtual: " + this.virtualAddress.ToString("X8") + "," + this.virtualSize.ToString("X8") + " | Raw: " + this.rawDataAddress.ToString("X8") + "," + this.rawDataSize.ToString("X8");
		}

		private string name;
		private int virtualSize;
		private uint virtualAddress;
		private int rawDataSize;
		private uint rawDataAddress;
		private int pointerToRelocations;
		private int pointerToLineNumbers;
		private ushort numberOfRelocations;
		private ushort numberOfLineNumbers;
		private int characteristics;
	}
}
