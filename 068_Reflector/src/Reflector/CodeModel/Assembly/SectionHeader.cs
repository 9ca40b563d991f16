/*
 * Holds one PE section header, the 40-byte record that names a section and places it both in
 * memory (virtual address and size) and in the file (raw data address and size). It can be read
 * from or written to a binary stream field by field in the same order. It can also be built from a
 * name and characteristics, with the other fields zero until they are set. GetVirtualAddress turns
 * a relative virtual address into a file offset when the address falls inside this section.
 */
using System;
using System.IO;
using System.Text;

namespace Reflector.CodeModel.Assembly
{
    internal class SectionHeader
    {
        public SectionHeader(string name, int characteristics)
        {
            this.name = name;
            this.characteristics = characteristics;
        }

        public SectionHeader(BinaryReader reader)
        {
            // The name field is always 8 bytes; trailing NUL padding is trimmed, so shorter names
            // compare as plain strings.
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
            // GetBytes writes into a fixed 8-byte buffer and leaves unused bytes zero; a name
            // longer than 8 characters makes it throw instead of being truncated.
            byte[] trimmedName = new byte[8];
            Encoding.ASCII.GetBytes(this.name, 0, this.name.Length, trimmedName, 0);
            writer.Write(trimmedName);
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

        public int Size
        {
            get
            {
                return SectionHeader.HeaderSize;
            }
        }

        public int GetVirtualAddress(uint virtualAddress)
        {
            // The sum is computed as long (uint plus int), so it cannot wrap. The range is bounded
            // by the raw data size, not the virtual size. Example: virtual address 0x2000, raw
            // address 0x400 and raw size 0x1000 map 0x2010 to 0x410, while 0x3000 lies outside and
            // gives -1.
            if ((virtualAddress >= this.virtualAddress) && (virtualAddress < (this.virtualAddress + this.rawDataSize)))
                return (int)(this.rawDataAddress + (virtualAddress - this.virtualAddress));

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
            return "name '" + this.name + "': virtual address 0x" + this.virtualAddress.ToString("X8") + ":" + this.virtualSize + ", raw address 0x" + this.rawDataAddress.ToString("X8") + ":" + this.rawDataSize;
        }

        /// <summary>
        /// Matches the bytes read and written above: 8 for the name, 6 × 4 for the next six fields,
        /// 2 × 2 for the two counts and 4 for characteristics, 40 in all.
        /// </summary>
        private const int HeaderSize = 40;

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
