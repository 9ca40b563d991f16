/*
 * Describes one metadata stream header: an offset, a length and a NUL-terminated ASCII name padded
 * to four bytes. The type can read, write and size such a header.
 */
using System;
using System.IO;
using System.Text;

namespace Reflector.CodeModel.Assembly
{
	internal class MetaDataStreamHeader
	{
		private int offset;
		private int length;
		private string name;

		/// <summary>
		/// Offset stays 0 here until it is set through the Offset property.
		/// </summary>
		public MetaDataStreamHeader(string name, int length)
		{
			this.name = name;
			this.length = length;
		}

		public MetaDataStreamHeader(BinaryReader reader)
		{
			offset = reader.ReadInt32();
			length = reader.ReadInt32();
			int start = (int) reader.BaseStream.Position;
			byte[] nameBytes = new byte[32];
			int index = 0;
			byte current;
			// Names longer than 32 bytes throw, and the terminating NUL is consumed by the loop.
			while ((current = reader.ReadByte()) != 0)
			{
				if (index >= nameBytes.Length)
					throw new InvalidOperationException("Invalid stream header name in Metadata header.");
				nameBytes[index++] = current;
			}
			index++;
			this.name = Encoding.ASCII.GetString(nameBytes).Trim('\0');
			// Padding is counted from the start of the name: "#~" uses 3 bytes, so one more is
			// skipped, and "#Strings" uses 9, so three are.
			int extra = (int) (reader.BaseStream.Position - start & 3);
			if (extra != 0)
				reader.BaseStream.Position += 4 - extra;
		}

		public void Write(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(offset);
			writer.Write(length);

			byte[] nameBytes = Encoding.ASCII.GetBytes(name);
			writer.Write(nameBytes);
			writer.Write((byte) 0);

			while ((writer.BaseStream.Length % 4) != 0)
				writer.Write((byte) 0);
		}

		public int Size
		{
			get
			{
				// Eight bytes of offset and length, plus the name and its NUL, rounded up to a
				// multiple of 4; "#Strings" gives 17, which becomes 20.
				int size = 8 + this.Name.Length + 1;
				while (size % 4 != 0)
					size++;
				return size;
			}
		}

		public string Name{get{return this.name;}}

		public int Offset
		{
			get{return this.offset;}
			set{this.offset = value;}
		}

		public int Length{get{return this.length;}}
	}
}
