/*
 * Converts between the resource directory of a portable executable image and a flat collection of
 * unmanaged resources. The reading constructor walks the three-level directory (type, name,
 * language) from the reader's current position, follows each entry to its data record and copies
 * the bytes into a resource. Write does the reverse. It sorts the resources and lays their bytes
 * out in a separate buffer. It then rebuilds the type/name/language tree with DirectoryEntry and
 * emits the directory tables and 16-byte data records, followed by the data buffer. Directory
 * offsets are relative to the table's start, while data records carry addresses based on the
 * virtualAddress passed to Write.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using Reflector;
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;

namespace Reflector.CodeModel.Assembly
{
	internal class UnmanagedResourceTable
	{
		/// <summary>
		/// Holds every resource that was read or passed in; Write works on a sorted copy, so the
		/// stored order is left as it is.
		/// </summary>
		private IUnmanagedResourceCollection unmanagedResources = new Reflector.CodeModel.Memory.UnmanagedResourceCollection();
		
		/// <summary>
		/// One 16-byte data record of the directory (blob address, length, code page and a zero
		/// field), stored as a leaf under a language key.
		/// </summary>
		private class ResourceEntry
		{
			/// <summary>
			/// Offset of the resource bytes within the data buffer that Write places after the
			/// directory bytes.
			/// </summary>
			private int offset;
			private int size;
			private int codePage;
			
			public ResourceEntry(int offset, int size, int codePage)
			{
				this.offset = offset;
				this.size = size;
				this.codePage = codePage;
			}
			
			public void Write(ByteArrayWriter writer, uint virtualAddress)
			{
				// The buffer-relative offset plus the base gives the address; e.g. offset 8 with
				// base 0x1000 writes 0x1008.
				writer.WriteInt32(offset + (int) virtualAddress);
				writer.WriteInt32(size);
				writer.WriteInt32(codePage);
				writer.WriteInt32(0);
			}
		}

		/// <summary>
		/// Represents a set of bytes that can be written to a byte array writer.
		/// </summary>
		private class DirectoryEntry
		{
			/// <summary>
			/// Depth in the tree: 0 is the root keyed by type, 1 holds name keys, and 2 holds
			/// language keys that map straight to ResourceEntry records.
			/// </summary>
			private int level;

			private uint characteristics;
			private uint timeStamp;
			private uint version;
			/// <summary>
			/// Counts of string keys and integer keys, kept in step by GetDirectoryEntry and
			/// AddUnmanagedResource and written into the table header.
			/// </summary>
			private ushort nameEntriesCount;
			private ushort identifierEntriesCount;

			/// <summary>
			/// Maps each key (an int or a string) to a child DirectoryEntry or, at level 2, to a
			/// ResourceEntry; ListDictionary keeps insertion order, so children come out in the
			/// sorted order Write added them.
			/// </summary>
			private ListDictionary entries;

			/// <summary>
			/// Initializes an instance of the <see cref="DirectoryEntry"/>.
			/// </summary>
			/// <param name="level">The level of the entry.</param>
			public DirectoryEntry(int level)
			{
				this.level = level;
				this.characteristics = 0;
				this.timeStamp = 0;
				this.version = 0;
				this.nameEntriesCount = 0;
				this.identifierEntriesCount = 0;
				this.entries = new ListDictionary();
			}

			/// <summary>
			/// Writes this entry and the entries below it to a <see cref="ByteArrayWriter"/> with a given virtual address.
			/// </summary>
			public void Write(ByteArrayWriter writer, uint virtualAddress)
			{
				// Called on the root, this lays out tables level by level: all level-0 tables,
				// then level 1, then level 2, with the 16-byte data records after the last table.
				int thisSize = 0, nextSize = 0;

				// nextSize is the byte length of every table in the tree; e.g. one resource gives
				// three tables of 16 + 8 = 24 bytes, so 72.
				for (int index = 0; index < 3; index++)
				{
					DirectoryEntry[] nextLevel = this.GetEntryList(index);
					foreach (DirectoryEntry entry in nextLevel)
						nextSize += entry.Size;
				}

				// Data records start right after the tables, and virtualAddress is raised by the
				// same amount before records use it.
				int nextPositionOnBinary = nextSize;
				virtualAddress += (uint)nextPositionOnBinary;
				for (int index = 0 ; index < 3 ; index++)
				{
					DirectoryEntry[] entriesList = this.GetEntryList(index);

					// thisSize is never reset, so after adding this level it is the offset where
					// the next level's tables begin; e.g. 24 after the root, 48 after level 1.
					foreach (DirectoryEntry entry in entriesList)
						thisSize += entry.Size;
					int nextPositionOnThis = thisSize;

					foreach (DirectoryEntry entry in entriesList)
					{
						entry.WriteDirectory(writer);
						foreach (DictionaryEntry entryData in entry.entries)
						{
							// Each 8-byte entry starts with its key: an integer identifier as a
							// UInt32, or a string key through WriteString.
							if (entryData.Key is int)
								writer.WriteUInt32((uint) (int) entryData.Key);
							else
								writer.WriteString((string) entryData.Key);

							if (entryData.Value is DirectoryEntry)
							{
								DirectoryEntry dataEntry = (DirectoryEntry) entryData.Value;
								// Child tables get consecutive offsets in the order GetEntryList
								// lists the next level, and levels 0 and 1 set the high bit to
								// mark the target as a subdirectory.
								writer.WriteUInt32((uint) (nextPositionOnThis | ((index < 2) ? 0x80000000 : 0x00000000)));
								nextPositionOnThis += dataEntry.Size;
							}

							if (entryData.Value is ResourceEntry)
							{
								ResourceEntry dataEntry = (ResourceEntry) entryData.Value;
								// The entry points at the record's slot. The writer jumps there to
								// emit the 16-byte record, then returns to finish the table, and
								// the next record follows that slot.
								writer.WriteInt32(nextPositionOnBinary);
								int position = writer.Position;
								writer.Position = nextPositionOnBinary;
								dataEntry.Write(writer, virtualAddress);
								nextPositionOnBinary = writer.Position;
								writer.Position = position;
							}
						}
					}
				}
			}

			/// <summary>
			/// Writes the 16-byte table header; Write adds the entries after it.
			/// </summary>
			private void WriteDirectory(ByteArrayWriter writer)
			{
				writer.WriteUInt32(this.characteristics);
				writer.WriteUInt32(this.timeStamp);
				writer.WriteUInt32(this.version);
				writer.WriteUInt16(this.nameEntriesCount);
				writer.WriteUInt16(this.identifierEntriesCount);
			}

			/// <summary>
			/// Collects this entry and its descendants whose level equals the argument, in
			/// pre-order following ListDictionary order; ResourceEntry leaves are skipped.
			/// </summary>
			private DirectoryEntry[] GetEntryList(int level)
			{
				ArrayList entriesList = new ArrayList();
				if (this.level == level)
					entriesList.Add(this);

				foreach (DictionaryEntry entry in this.entries)
				{
					DirectoryEntry directoryEntry = entry.Value as DirectoryEntry;
					if (directoryEntry != null)
						entriesList.AddRange(directoryEntry.GetEntryList(level));
				}

				DirectoryEntry[] entries = new DirectoryEntry[entriesList.Count];
				entriesList.CopyTo(entries, 0);
				return entries;
			}

			/// <summary>
			/// Gets the size of this entry in bytes.
			/// </summary>
			/// <value>The size of the directory entry in bytes.</value>
			/// <remarks>
			/// For a directory entry the result is <c>16 + 8 * length(entries)</c>.
			/// </remarks>
			public int Size
			{
				get { return 16 + 8 * this.entries.Count; }
			}

			/// <summary>
			/// Adds a unmanaged resource to this entry.
			/// </summary>
			public void AddUnmanagedResource(IUnmanagedResource value, int offset)
			{
				// Descends by one key per level (Type at 0, Name at 1, Language at 2), creating
				// missing tables on the way; a second resource with the same type, name and
				// language makes ListDictionary.Add throw at level 2.
				DirectoryEntry parent = this;
				object key = null;

				if (this.level == 0)
				{
					key = value.Type;
					parent = this.GetDirectoryEntry(key);
					parent.AddUnmanagedResource(value, offset);
				}
				else if (this.level == 1)
				{
					key = value.Name;
					parent = this.GetDirectoryEntry(key);
					parent.AddUnmanagedResource(value, offset);
				}
				else if (this.level == 2)
				{
					key = value.Language;
					// The record keeps the buffer offset, blob length and code page; language keys
					// are ints, so only the identifier count grows.
					this.entries.Add(key, new ResourceEntry(offset, value.Value.Length, value.CodePage));
					this.identifierEntriesCount++;
				}
			}

			private DirectoryEntry GetDirectoryEntry(object key)
			{
				foreach (DictionaryEntry entryData in this.entries)
				{
					// Keys match only when both are ints or both are strings with equal values, so
					// identifier 5 and name "5" stay separate.
					if ((key is int && entryData.Key is int && key.Equals(entryData.Key)) ||
						(key is string && entryData.Key is string && key.Equals(entryData.Key)))
					{
						return (DirectoryEntry) entryData.Value;
					}
				}

				// A new child is counted as named or identifier by its key's type; a key of any
				// other type adds a table without touching either count.
				if (key is int)
					this.identifierEntriesCount++;
				if (key is string)
					this.nameEntriesCount++;

				DirectoryEntry entry = new DirectoryEntry(this.level + 1);
				this.entries.Add(key, entry);
				return entry;
			}
		}

		/// <summary>
		/// Gives the order Write lays resources out in, which is also the order keys enter the
		/// tree.
		/// </summary>
		private class UnmanagedResourceComparer : IComparer
		{
			public int Compare(object x, object  y)
			{
				IUnmanagedResource a = (IUnmanagedResource) x;
				IUnmanagedResource b = (IUnmanagedResource) y;
				// Sorted by type, then name, then language, then code page; identifiers sort
				// before names.
				int result = CompareIdentifier(a.Type, b.Type);
				if (result != 0)
					return result;

				result = CompareIdentifier(a.Name, b.Name);
				if (result != 0)
					return result;

				result = a.Language.CompareTo(b.Language);
				if (result != 0)
					return result;

				return a.CodePage.CompareTo(b.CodePage);
			}

			private static int CompareIdentifier(object x, object y)
			{
				// Keys of the same type use their own CompareTo; an int sorts before a string, and
				// any other pairing, null included, throws NotSupportedException and fails the
				// sort.
				if ((x is int && y is int) || (x is string && y is string))
				{
					IComparable cx = (IComparable) x;
					IComparable cy = (IComparable) y;
					return cx.CompareTo(cy);
				}
				else if (x is int && y is string)
					return -1;
				else if (x is string && y is int)
					return 1;
				else
					throw new NotSupportedException();
			}
		}

		public UnmanagedResourceTable(IUnmanagedResourceCollection unmanagedResources)
		{
			this.unmanagedResources.AddRange(unmanagedResources);
		}

		public UnmanagedResourceTable(ByteArrayReader reader, SectionHeaderTable sectionHeaderTable)
		{
			// The reader must stand at the root directory table; its position is the base that
			// every name and subdirectory offset is added to.
			int position = reader.Position;
			int namedCount = ReadCount(reader);
			for (int index = 0 ; index < namedCount ; index++)
			{
				int value = reader.ReadInt32();
				object type;
				// A negative value has the high bit set, so its low 31 bits are the offset of a
				// counted name string; otherwise the value is an integer identifier.
				if (value < 0)
					type = ReadName(reader, position + (value & Int32.MaxValue));
				else
					type = value;
				int offsetToData = reader.ReadInt32();
				// With the high bit clear the offset leads straight to a data record, so a
				// resource found here gets a null name and language 0.
				if (offsetToData >= 0)
				{
					IUnmanagedResource element = ReadResource(reader, sectionHeaderTable, position + offsetToData, type, null, 0);
					UnmanagedResources.Add(element);
					continue;
				}
				
				// The position is saved before jumping into the subdirectory and restored after
				// it, so the outer loop resumes at its next 8-byte entry.
				int currentPosition = reader.Position;
				reader.Position = position + (offsetToData & Int32.MaxValue);
				int namedIdentifiers = ReadCount(reader);
				for (int index2 = 0 ; index2 < namedIdentifiers ; index2++)
				{
					int nameOffset = reader.ReadInt32();
					object name;
					if (nameOffset < 0)
						name = ReadName(reader, position + (nameOffset & Int32.MaxValue));
					else
						name = nameOffset;
					offsetToData = reader.ReadInt32();
					if (offsetToData >= 0)
					{
						IUnmanagedResource element = ReadResource(reader, sectionHeaderTable, position + offsetToData, type, name, 0);
						UnmanagedResources.Add(element);
						continue;
					}
					
					int current = reader.Position;
					reader.Position = position + (offsetToData & Int32.MaxValue);
					int languages = ReadCount(reader);
					// At the third level every entry is read as a data record, with the raw
					// identifier as the language.
					for (int index3 = 0 ; index3 < languages ; index3++)
					{
						int language = reader.ReadInt32();	// language
						offsetToData = reader.ReadInt32();	// offset to data
						IUnmanagedResource resource = ReadResource(reader, sectionHeaderTable, position + offsetToData, type, name, language);
						UnmanagedResources.Add(resource);
					}
					reader.Position = current;
				}
				reader.Position = currentPosition;
			}
		}

		/// <summary>
		/// Gets a <see cref="IUnmanagedResourceCollection"/> of the table.
		/// </summary>
		public IUnmanagedResourceCollection UnmanagedResources
		{
			get { return this.unmanagedResources; }
		}

		/// <summary>
		/// Reads named and identifier resources count from the <paramref name="reader"/> at the current reader position.
		/// </summary>
		/// <param name="reader">The <see cref="ByteArrayReader"/> to read the value from.</param>
		/// <returns>The total count of named and identifier resources.</returns>
		private static int ReadCount(ByteArrayReader reader)
		{
			reader.ReadInt32();		// Characteristics
			reader.ReadInt32();		// TimeDateStamp
			reader.ReadInt32();		// Version
			int namedEntriesCount = reader.ReadUInt16();		// NumberOfNamedEntries
			int identifierEntriesCount = reader.ReadUInt16();	// NumberOfIdEntries
			// e.g. 2 named and 3 identifier entries give 5 eight-byte entries following the
			// header.
			return namedEntriesCount + identifierEntriesCount;
		}

		private static string ReadName(ByteArrayReader reader, int position)
		{
			// Reads a UInt16 character count and that many characters at the given position, then
			// restores the reader position.
			int current = reader.Position;
			reader.Position = position;
			int length = reader.ReadUInt16();
			char[] buffer = new char[length];
			for (int index = 0 ; index < length ; index++)
				buffer[index] = reader.ReadChar();
			reader.Position = current;
			return new string(buffer, 0, length);
		}

		private static IUnmanagedResource ReadResource(ByteArrayReader reader, SectionHeaderTable sectionHeaderTable, int position, object type, object name, int language)
		{
			IUnmanagedResource resource = new UnmanagedResource();
			resource.Name = name;
			resource.Type = type;
			resource.Language = language;
			int current = reader.Position;
			reader.Position = position;
			// A data record holds the RVA, size and code page; its fourth field is not read. The
			// RVA is mapped through the section headers to a reader position before the bytes are
			// copied.
			uint dataRva = reader.ReadUInt32();
			int size = reader.ReadInt32();
			resource.CodePage = reader.ReadInt32();
			reader.Position = sectionHeaderTable.GetVirtualAddress(dataRva);
			resource.Value = reader.ReadBytes(size);
			reader.Position = current;
			return resource;
		}

		public void Write(BinaryWriter writer, uint virtualAddress)
		{
			// Sorting a copy lets the data layout and the tree be built in the same order.
			IUnmanagedResource[] resources = new IUnmanagedResource[this.unmanagedResources.Count];
			this.unmanagedResources.CopyTo(resources, 0);
			Array.Sort(resources, new UnmanagedResourceComparer());

			ByteArrayWriter data = new ByteArrayWriter();
			IDictionary dataOffsets = new Hashtable();
			for (int index = 0 ; index < resources.Length ; index++)
			{
				// Each blob's offset is recorded, then padding to 8 bytes follows; e.g. a 13-byte
				// blob at 0 puts the next one at 16.
				dataOffsets.Add(resources[index], data.Position);
				data.WriteBytes(resources[index].Value);
				WriteAlign(data, 8);
			}

			IDictionary typeOffsets = new Hashtable();
			for (int index = 0 ; index < resources.Length ; index++)
			{
				// Type and name strings are appended after the blobs as counted, 8-aligned
				// strings; integer keys write nothing.
				typeOffsets.Add(resources[index], data.Position);
				string type = resources[index].Type as string;
				if (type != null)
					WriteStringUtf16(data, type);
			}

			IDictionary nameOffsets = new Hashtable();
			for (int index = 0 ; index < resources.Length ; index++)
			{
				nameOffsets.Add(resources[index], data.Position);
				string name = resources[index].Name as string;
				if (name != null)
					WriteStringUtf16(data, name);
			}

			DirectoryEntry root = new DirectoryEntry(0);
			// The tree is built in the sorted order, matching the sorted data layout.
			for (int index = 0 ; index < resources.Length ; index++)
				root.AddUnmanagedResource(resources[index], (int) (int) dataOffsets[resources[index]]);

			// Each resource has one 16-byte data record after the tables, so the base moves past
			// them. Together with the table bytes added in DirectoryEntry.Write, a record's
			// address becomes base plus tables plus records plus the blob offset.
			virtualAddress += (uint)(resources.Length * 16);
			ByteArrayWriter direcotyEntries = new ByteArrayWriter();
			root.Write(direcotyEntries, virtualAddress);

			// Directory bytes go first and the data buffer second, the order the address
			// arithmetic assumes.
			direcotyEntries.WriteTo(writer.BaseStream);
			data.WriteTo(writer.BaseStream);
		}

		private static void WriteAlign(ByteArrayWriter writer, int align)
		{
			// Pads with zero bytes up to the next multiple of align; an already aligned position
			// writes nothing.
			while (writer.Position % align != 0)
				writer.WriteByte(0);
		}

		private static void WriteStringUtf16(ByteArrayWriter writer, string value)
		{
			char[] data = value.ToCharArray();

			// Writes a UInt16 character count, then the characters, then pads to 8 bytes.
			writer.WriteUInt16((ushort) data.Length);
			for (int index = 0 ; index < data.Length ; index++)
				writer.WriteChar(data[index]);
			UnmanagedResourceTable.WriteAlign(writer, 8);
		}
	}
}
