/// <summary>
/// Reads CLI metadata from a PE image in the constructor and builds name arrays plus TypeRecord and
/// MethodRecord objects. The constructor first follows the header offset and fills the section
/// table. It then locates the metadata root and its streams, loads the string heap, and walks
/// several metadata tables in a fixed order. The helpers RVAToOffset, GetString and ReadBlobStream
/// rely on RVATable, stringHeap and blobHeader being set first. Signature and attribute text is
/// built by MetadataFormatter, which is passed this reader. Compare checks two readers' assembly
/// names and sorted type records, throwing PeFormatException on the first difference.
/// </summary>
internal class PeMetadataReader
{
	/// <summary>
	/// Section rows used to turn RVAs into file offsets; filled by the constructor before any
	/// instance RVAToOffset call.
	/// </summary>
	private PeMetadataReader.SectionHeader[] RVATable;

	private byte[] stringHeap;

	private PeMetadataReader.StreamHeader stringsHeader;

	private PeMetadataReader.StreamHeader blobHeader;

	private string[] assemblyRefNames;

	private string[] typeNames;

	private string[] assemblyNames;

	private TypeRecord[] typeDefTable;

	private TypeRecord[] typeRefTable;

	private TypeRecord[] typeSpecTable;

	private MethodRecord[] methodDefTable;

	private static System.Text.Encoding UTF8;

	static PeMetadataReader()
	{
		PeMetadataReader.UTF8 = new System.Text.UTF8Encoding();
	}

	/// <summary>
	/// Scans sections linearly; an RVA matches when VirtualAddress &lt;= rva &lt; VirtualAddress +
	/// SizeOfRawData. For example, a section at 0x2000 with raw data at 0x400 maps rva 0x2010 to
	/// 0x410; an RVA in no section throws.
	/// </summary>
	private uint RVAToOffset(uint rva)
	{
		int i = 0;
		while (i < this.RVATable.Length)
		{
			if (rva < this.RVATable[i].VirtualAddress || rva >= this.RVATable[i].VirtualAddress + this.RVATable[i].SizeOfRawData)
			{
				i++;
				continue;
			}
			else
			{
				uint num = this.RVATable[i].PointerToRawData + rva - this.RVATable[i].VirtualAddress;
				return num;
			}
		}
		throw new PeFormatException("Corrupt RVA");
	}

	/// <summary>
	/// Joins the attribute text for the coded value and the formatted method signature with one
	/// space.
	/// </summary>
	private string NameSigCombo(ushort codedIndex, byte[] blobIndex)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		MetadataFormatter.AppendMethodAttributes(codedIndex, stringBuilder);
		stringBuilder.Append(" ");
		stringBuilder.Append(MetadataFormatter.FormatMethodSignature(this, blobIndex));
		return stringBuilder.ToString();
	}

	private string MemberRefParent(byte[] blobIndex)
	{
		return MetadataFormatter.FormatMethodDetails(this, blobIndex);
	}

	/// <summary>
	/// Like NameSigCombo, but uses the field attribute and field signature formatters.
	/// </summary>
	private string MemberRefParentName(ushort codedIndex, byte[] blobIndex)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		MetadataFormatter.AppendFieldAttributes(codedIndex, stringBuilder);
		stringBuilder.Append(" ");
		stringBuilder.Append(MetadataFormatter.FormatFieldSignature(this, blobIndex));
		return stringBuilder.ToString();
	}

	internal string GetQualifiedName(uint idx)
	{
		// The uint comparison bounds-checks the index so that out-of-range values raise
		// PeFormatException instead of an array exception.
		if (idx >= (uint)this.typeNames.Length)
		{
			throw new PeFormatException("Corrupt TypeDef index");
		}
		return this.typeNames[(int)(idx)];
	}

	internal string GetTypeName(uint idx)
	{
		if (idx >= (uint)this.assemblyRefNames.Length)
		{
			throw new PeFormatException("Corrupt TypeRef index");
		}
		return this.assemblyRefNames[(int)(idx)];
	}

	internal PeMetadataReader(System.IO.BinaryReader binRead)
	{
		try
		{
			uint num;
			ushort num2;
			ushort num3;
			uint num4;
			uint num5;
			// The static overload returns the uint stored 60 bytes into the image; every header
			// read below is relative to this base.
			num = PeMetadataReader.RVAToOffset(0u, binRead);
			binRead.BaseStream.Position = (long)num;
			if (binRead.ReadUInt32() != 17744u)
			{
				throw new PeFormatException("Corrupt PE file header");
			}
			binRead.BaseStream.Position = (long)(num + 4u);
			if (binRead.ReadUInt16() != 332)
			{
				throw new PeFormatException("Only x86 assemblies are currently supported");
			}
			binRead.BaseStream.Position = (long)(num + 6u);
			num2 = binRead.ReadUInt16();
			binRead.BaseStream.Position = (long)(num + 20u);
			// num3 is the optional header size; section rows begin right after it, at num4 + num3.
			num3 = binRead.ReadUInt16();
			num4 = num + 24u;
			num5 = num4 + (uint)num3;
			binRead.BaseStream.Position = (long)(num4 + 92u);
			// Requires at least 16 directory entries and an optional header of at least 96 + 8
			// bytes per entry.
			uint num11 = binRead.ReadUInt32();
			if (num11 < 16u)
			{
				throw new PeFormatException("Corrupt PE optional header [1]");
			}
			if ((uint)num3 < 96u + num11 * 8u)
			{
				throw new PeFormatException("Corrupt PE optional header [2]");
			}
			binRead.BaseStream.Position = (long)(num4 + 208u);
			// Reads an RVA at +208 in the optional header; the uint 8 bytes into that location is
			// then taken as the metadata root RVA.
			uint num12 = binRead.ReadUInt32();
			binRead.BaseStream.Position = (long)num5;
			this.RVATable = new PeMetadataReader.SectionHeader[num2];
			for (int i = 0; i < num2; i++)
			{
				// Section rows are 40 bytes each; the three uints starting at byte 12 become
				// VirtualAddress, SizeOfRawData and PointerToRawData.
				binRead.BaseStream.Position = num5 + 40 * i + 12L;
				this.RVATable[i] = new PeMetadataReader.SectionHeader(binRead.ReadUInt32(), binRead.ReadUInt32(), binRead.ReadUInt32());
			}
			uint num13 = this.RVAToOffset(num12);
			binRead.BaseStream.Position = (long)(num13 + 8u);
			uint num14 = binRead.ReadUInt32();
			uint num15 = this.RVAToOffset(num14);
			binRead.BaseStream.Position = (long)num15;
			if (binRead.ReadUInt32() != 1112167234u)
			{
				throw new PeFormatException("Corrupt metadata header [1]");
			}
			binRead.BaseStream.Position = (long)(num15 + 12u);
			uint num17 = binRead.ReadUInt32();
			// Skips the version string rounded up to a multiple of 4, plus 2 bytes, to reach the
			// stream count. A length of 10 skips 12 + 2 = 14 bytes.
			binRead.BaseStream.Position += num17 + ((num17 % 4u == 0u) ? 0u : (4u - num17 % 4u)) + 2u;
			ushort num18 = binRead.ReadUInt16();
			PeMetadataReader.StreamHeader tablesHeader = null;
			for (int i = 0; i < num18; i++)
			{
				PeMetadataReader.StreamHeader streamHeader = new PeMetadataReader.StreamHeader();
				// Stream offsets are stored as absolute file positions by adding the metadata root
				// offset.
				streamHeader.Offset = num15 + binRead.ReadUInt32();
				streamHeader.Size = binRead.ReadUInt32();
				// Reads name characters up to a terminator or 1024 chars; the name plus terminator
				// is then padded to 4 bytes. For "#~", 3 bytes are followed by 1 byte of padding.
				char[] array = new char[1024];
				int num8;
				for (num8 = 0; num8 < 1024; num8++)
				{
					char c = binRead.ReadChar();
					array[num8] = c;
					if (c == '\0')
					{
						break;
					}
				}
				streamHeader.Name = new string(array, 0, num8);
				if ((streamHeader.Name.Length + 1) % 4 != 0)
				{
					binRead.BaseStream.Position += (long)(4 - (streamHeader.Name.Length + 1) % 4);
				}
				if (streamHeader.Name == "#~")
				{
					tablesHeader = streamHeader;
				}
				else if (streamHeader.Name == "#Strings")
				{
					this.stringsHeader = streamHeader;
				}
				else if (streamHeader.Name == "#Blob")
				{
					this.blobHeader = streamHeader;
				}
			}
			// All three streams are required; streams with other names are ignored.
			if (tablesHeader == null || this.stringsHeader == null || this.blobHeader == null)
			{
				throw new PeFormatException("Corrupt metadata header [2]");
			}
			binRead.BaseStream.Position = (long)this.stringsHeader.Offset;
			this.stringHeap = binRead.ReadBytes((int)this.stringsHeader.Size);
			binRead.BaseStream.Position = (long)tablesHeader.Offset;
			// Row width in bytes for each table number, used only to compute table start offsets;
			// zero entries add nothing.
			uint[] array2 = new uint[]
			{
				10u,
				6u,
				14u,
				2u,
				6u,
				2u,
				14u,
				2u,
				6u,
				4u,
				6u,
				6u,
				6u,
				4u,
				6u,
				8u,
				6u,
				2u,
				4u,
				2u,
				6u,
				4u,
				2u,
				6u,
				6u,
				6u,
				2u,
				2u,
				8u,
				6u,
				8u,
				4u,
				22u,
				4u,
				12u,
				20u,
				6u,
				14u,
				8u,
				14u,
				12u,
				4u,
				8u,
				8u,
				0u,
				0u,
				0u,
				0u,
				0u,
				0u,
				0u,
				0u,
				0u,
				0u,
				0u,
				0u,
				0u,
				0u,
				0u,
				0u,
				0u,
				0u,
				0u,
				0u
			};
			binRead.BaseStream.Position = (long)(tablesHeader.Offset + 8u);
			// A 64-bit mask at +8 marks the present tables; one uint row count per set bit follows
			// at +24.
			ulong num21 = binRead.ReadUInt64();
			binRead.BaseStream.Position = (long)(tablesHeader.Offset + 24u);
			uint[] array3 = new uint[64];
			uint num22 = 0u;
			for (int num9 = 0; num9 < 64; num9++)
			{
				if ((num21 >> num9 & 1uL) == 1uL)
				{
					array3[num9] = binRead.ReadUInt32();
					num22 += 1u;
				}
				else
				{
					array3[num9] = 0u;
				}
			}
			uint[] array4 = new uint[64];
			// The first table starts after the row counts, and each later one starts at the
			// previous start + rows × width. One row of width 10 at X puts table 1 at X + 10.
			array4[0] = tablesHeader.Offset + 24u + 4u * num22;
			for (int i = 1; i < 64; i++)
			{
				array4[i] = array4[i - 1] + array3[i - 1] * array2[i - 1];
			}
			if (tablesHeader.Size < array4[63] + array3[63] * array2[63] - tablesHeader.Offset)
			{
				throw new PeFormatException("Corrupt metadata tables header");
			}
			binRead.BaseStream.Position = (long)array4[1];
			this.assemblyRefNames = new string[array3[1]];
			// Each row skips 2 bytes and reads two string indices; the name is "second.first", or
			// just the first when the second is empty.
			for (int i = 0; i < array3[1]; i++)
			{
				binRead.BaseStream.Position += 2L;
				string text = this.GetString(binRead.ReadUInt16());
				string text2 = this.GetString(binRead.ReadUInt16());
				this.assemblyRefNames[i] = ((text2 == "") ? text : (text2 + "." + text));
			}
			binRead.BaseStream.Position = (long)array4[2];
			this.typeNames = new string[array3[2]];
			this.typeDefTable = new TypeRecord[array3[2]];
			// Sized to row count + 1, so the 1-based positions checked below, up to Length, land
			// at slot position − 1.
			this.typeRefTable = new TypeRecord[(int)array3[6] + 1];
			this.typeSpecTable = new TypeRecord[(int)array3[4] + 1];
			for (int i = 0; i < array3[2]; i++)
			{
				uint num23 = binRead.ReadUInt32();
				ushort num24 = binRead.ReadUInt16();
				string typeName = this.GetString(num24);
				ushort num25 = binRead.ReadUInt16();
				string typeName2 = this.GetString(num25);
				binRead.BaseStream.Position += 2L;
				ushort num26 = binRead.ReadUInt16();
				ushort num27 = binRead.ReadUInt16();
				// The last two ushorts are 1-based slots; zero or past-the-end values throw. Each
				// type is stored at both slots so that later loops can find owners by row.
				if (num27 == 0 || num27 > this.typeRefTable.Length || num26 == 0 || num26 > this.typeSpecTable.Length)
				{
					throw new PeFormatException("Corrupt TypeDef table");
				}
				string sig = MetadataFormatter.FormatTypeAttributes(num23);
				this.typeNames[i] = ((typeName2 == "") ? typeName : (typeName2 + "." + typeName));
				// Bit 1048576 of the flags uint is the first TypeRecord argument; the flags are
				// also formatted as text.
				this.typeDefTable[i] = new TypeRecord((num23 & 1048576u) != 0u, sig, typeName2, typeName);
				this.typeRefTable[num27 - 1] = this.typeDefTable[i];
				this.typeSpecTable[num26 - 1] = this.typeDefTable[i];
			}
			binRead.BaseStream.Position = (long)array4[6];
			this.methodDefTable = new MethodRecord[(int)array3[8] + 1];
			for (int i = 0; i < array3[6]; i++)
			{
				// ReadBlobStream restores the stream position, so the ushort read after it
				// continues within the same row.
				binRead.BaseStream.Position += 6L;
				ushort codedIndex = binRead.ReadUInt16();
				ushort num28 = binRead.ReadUInt16();
				string name = this.GetString(num28);
				ushort nameOffset = binRead.ReadUInt16();
				byte[] blobIndex = this.ReadBlobStream(nameOffset, binRead);
				ushort num29 = binRead.ReadUInt16();
				MethodRecord method = new MethodRecord();
				method.nameAndSig = this.NameSigCombo(codedIndex, blobIndex);
				method.typeName = name;
				method.sigOrFileName = this.MemberRefParent(blobIndex);
				// num29 picks a 1-based methodDefTable slot; zero or out-of-range values are
				// skipped without error.
				if (num29 != 0 && num29 <= this.methodDefTable.Length)
				{
					this.methodDefTable[num29 - 1] = method;
				}
				TypeRecord owner = null;
				// The owner is the nearest filled typeRefTable slot at or below i. With types in
				// slots 0 and 3, rows 0–2 go to slot 0 and row 3 goes to slot 3; if no slot is
				// found, it throws.
				for (int num30 = i; num30 >= 0 && owner == null; num30--)
				{
					owner = this.typeRefTable[num30];
				}
				if (owner == null)
				{
					throw new PeFormatException("Corrupt MethodDef table");
				}
				owner.AddMethod(method);
			}
			binRead.BaseStream.Position = (long)array4[4];
			for (int i = 0; i < array3[4]; i++)
			{
				ushort codedIndex2 = binRead.ReadUInt16();
				ushort num31 = binRead.ReadUInt16();
				string typeName3 = this.GetString(num31);
				ushort nameOffset2 = binRead.ReadUInt16();
				byte[] blobIndex2 = this.ReadBlobStream(nameOffset2, binRead);
				string name2 = this.MemberRefParentName(codedIndex2, blobIndex2);
				TypeRecord owner = null;
				// Same downward nearest-slot lookup, here in typeSpecTable, for each row of table
				// 4.
				for (int num30 = i; num30 >= 0 && owner == null; num30--)
				{
					owner = this.typeSpecTable[num30];
				}
				if (owner == null)
				{
					throw new PeFormatException("Corrupt Field table");
				}
				owner.AddMemberRef(name2, typeName3);
			}
			binRead.BaseStream.Position = (long)array4[32];
			this.assemblyNames = new string[array3[32]];
			for (int i = 0; i < array3[32]; i++)
			{
				// Skips 18 bytes of each row and keeps only the name string.
				binRead.BaseStream.Position += 18L;
				string text3 = this.GetString(binRead.ReadUInt16());
				this.assemblyNames[i] = text3;
			}
			binRead.BaseStream.Position = (long)array4[8];
			for (int i = 0; i < array3[8]; i++)
			{
				ushort num32 = binRead.ReadUInt16();
				ushort num33 = binRead.ReadUInt16();
				binRead.BaseStream.Position += 2L;
				// Only rows with bit 2 set are applied, each to the nearest methodDefTable slot at
				// or below i; num33 of 0 passes −1.
				if ((num32 & 2) != 0)
				{
					MethodRecord method = null;
					for (int num34 = i; num34 >= 0 && method == null; num34--)
					{
						method = this.methodDefTable[num34];
					}
					if (method == null)
					{
						throw new PeFormatException("Corrupt Param table");
					}
					method.SetImplMap(num33 - 1);
				}
			}
		}
		finally
		{
			// The reader is closed on both success and failure, so callers cannot reuse it
			// afterwards.
			binRead.Close();
		}
	}

	private string GetString(int index)
	{
		// An index equal to the heap length is allowed and yields an empty string, because the
		// scan loop does not run.
		if (index < 0 || index > this.stringHeap.Length)
		{
			throw new PeFormatException("Corrupt string index");
		}
		System.Text.Decoder decoder = PeMetadataReader.UTF8.GetDecoder();
		int num = 0;
		int i;
		// If no zero byte follows the index, num stays 0 and the result is empty.
		for (i = index; i < this.stringHeap.Length; i++)
		{
			if (this.stringHeap[i] == 0)
			{
				num = i - index;
				break;
			}
		}
		int charCount = decoder.GetCharCount(this.stringHeap, index, num);
		char[] array = new char[charCount];
		int chars = decoder.GetChars(this.stringHeap, index, num, array, 0);
		if (chars >= 0)
		{
			return new string(array);
		}
		return "";
	}

	/// <summary>
	/// Saves the position and restores it in finally, so a caller reading a table row resumes right
	/// after the blob index.
	/// </summary>
	private byte[] ReadBlobStream(int index, System.IO.BinaryReader binRead)
	{
		byte[] result = null;
		long position = binRead.BaseStream.Position;
		try
		{
			if (index < 0 || (uint)index >= this.blobHeader.Size)
			{
				throw new PeFormatException("Corrupt blob index");
			}
			binRead.BaseStream.Position = this.blobHeader.Offset + index;
			uint num = MetadataFormatter.ReadCompressedUInt32(binRead);
			// The compressed length must fit within the heap bytes remaining from index, or it
			// throws.
			if (num > this.blobHeader.Size - (uint)index)
			{
				throw new PeFormatException("Corrupt blob length");
			}
			result = binRead.ReadBytes((int)num);
		}
		finally
		{
			binRead.BaseStream.Position = position;
		}
		return result;
	}

	/// <summary>
	/// Moves to rva, checks a fixed 16-bit signature, and returns the uint at rva + 60; the
	/// constructor calls it with 0.
	/// </summary>
	private static uint RVAToOffset(uint rva, System.IO.BinaryReader binRead)
	{
		binRead.BaseStream.Position = (long)rva;
		if (binRead.ReadUInt16() != 23117)
		{
			throw new PeFormatException("Corrupt DOS stub");
		}
		binRead.BaseStream.Position = (long)(rva + 60u);
		return binRead.ReadUInt32();
	}

	public void Compare(PeMetadataReader other)
	{
		// Assembly names must match in count and in order.
		if (this.assemblyNames.Length != other.assemblyNames.Length)
		{
			throw new PeFormatException("Difference in assembly names.\n");
		}
		for (int i = 0; i < this.assemblyNames.Length; i++)
		{
			if (this.assemblyNames[i] != other.assemblyNames[i])
			{
				throw new PeFormatException("Difference in assembly names.\n");
			}
		}
		if (this.typeDefTable.Length != other.typeDefTable.Length)
		{
			throw new PeFormatException("class counts differ\n");
		}
		// Both TypeRecord arrays are sorted with the default comparer, so row order in the file
		// does not matter; equal pairs are checked by CompareProvider.
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList(this.typeDefTable);
		arrayList.Sort();
		System.Collections.IEnumerator enumerator = arrayList.GetEnumerator();
		System.Collections.ArrayList arrayList2 = new System.Collections.ArrayList(other.typeDefTable);
		arrayList2.Sort();
		System.Collections.IEnumerator enumerator2 = arrayList2.GetEnumerator();
		while (true)
		{
			bool flag = enumerator.MoveNext();
			bool flag2 = enumerator2.MoveNext();
			// Counts were checked as equal earlier, so the loop normally ends when both
			// enumerators finish together; if only one finishes, the loop breaks and "missing
			// class" is thrown.
			if (flag != flag2)
			{
				break;
			}
			if (!flag)
			{
				return;
			}
			if (!flag2)
			{
				return;
			}
			((TypeRecord)enumerator.Current).CompareProvider((TypeRecord)enumerator2.Current);
		}
		throw new PeFormatException("missing class");
	}

	internal class SectionHeader
	{
		internal readonly uint VirtualAddress;

		internal readonly uint SizeOfRawData;

		internal readonly uint PointerToRawData;

		internal SectionHeader(uint virtualAddress, uint sizeOfRawData, uint offsetOfRawData)
		{
			this.VirtualAddress = virtualAddress;
			this.SizeOfRawData = sizeOfRawData;
			this.PointerToRawData = offsetOfRawData;
		}
	}

	/// <summary>
	/// After construction, Offset holds an absolute file position, not one relative to the metadata
	/// root.
	/// </summary>
	internal class StreamHeader
	{
		internal uint Offset;

		internal uint Size;

		internal string Name;
	}
}
