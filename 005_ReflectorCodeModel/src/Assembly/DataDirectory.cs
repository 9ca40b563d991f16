using System;
using System.IO;

namespace Reflector.CodeModel.Assembly
{
    /// <summary>
    /// One directory entry of an executable file: a 32-bit address and a size, written in the same
    /// order they are read. (068_Reflector's copy of this class stays out: its ToString reads hidden
    /// strings no file holds; this one has the members the header readers and writer call.)
    /// </summary>
    internal class DataDirectory
    {
        private uint address;
        private int size;

        public DataDirectory(uint address, int size)
        {
            this.address = address;
            this.size = size;
        }

        public DataDirectory(BinaryReader reader)
        {
            this.address = reader.ReadUInt32();
            this.size = reader.ReadInt32();
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(this.address);
            writer.Write((UInt32)this.size);
        }

        public uint Address
        {
            get { return this.address; }
            set { this.address = value; }
        }

        public int Size
        {
            get { return this.size; }
            set { this.size = value; }
        }
    }
}
