/*
 * Holds one PE data-directory entry, a 32-bit address and a 32-bit size, read from and written to
 * a binary stream in that order, 8 bytes in all. The size is kept signed but written as UInt32, so
 * its bits round-trip unchanged.
 */
using System;
using System.IO;
using System.Globalization;
using App.Resources;
namespace Reflector.CodeModel.Assembly
{
    internal class DataDirectory
    {
        private uint address;
        private int size;

        public DataDirectory(uint address, int size)
        {
            this.address = address;
            this.size = size;
        }

        public DataDirectory(System.IO.BinaryReader reader)
        {
            this.address = reader.ReadUInt32();
            this.size = reader.ReadInt32();
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(address);
            writer.Write((UInt32)this.size);
        }

        public uint Address
        {
            get { return address; }
            set { address = value; }
        }

        public int Size
        {
            get { return size; }
            set { size = value; }
        }
        public override string ToString()
        {
            // Formats both values as 8-digit uppercase hex; for example, address 0x2000 shows as
            // 00002000.
            return StringTable2.ReadFragment86Len2() + Address.ToString("X8", CultureInfo.InvariantCulture) + StringTable2.ReadFragment932Len4() + Size.ToString("X8", CultureInfo.InvariantCulture) + StringTable2.ReadFragment204Len2();
        }
    }
}
