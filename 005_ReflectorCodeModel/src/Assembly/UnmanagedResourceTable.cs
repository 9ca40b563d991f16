/*
 * Reads and writes the Win32 resource directory of a PE image, a three-level tree keyed by type,
 * then name, then language, whose leaves are data entries holding an RVA, a size and a code page.
 * The reading constructor walks the tree with one ByteArrayReader and flattens it into
 * IUnmanagedResource values. It saves and restores Position around every jump so each loop resumes
 * at its next entry. Write sorts the resources, lays out blobs and strings in a data buffer,
 * rebuilds the tree from DirectoryEntry and ResourceEntry nodes, and emits the directories
 * followed by the data.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using Reflector.CodeModel.Memory;

namespace Reflector.CodeModel.Assembly
{
	internal class UnmanagedResourceTable
	{
		/// <summary>
		/// Starts empty; the collection constructor copies the caller's items in with AddRange
		/// rather than keeping the caller's collection.
		/// </summary>
		private IUnmanagedResourceCollection unmanagedResources = new UnmanagedResourceCollection();

		public UnmanagedResourceTable(IUnmanagedResourceCollection unmanagedResources)
		{
			this.unmanagedResources.AddRange(unmanagedResources);
		}

		/// <summary>
		/// The reader must sit at the root directory, and that position becomes the base for every
		/// name and subdirectory offset. A negative entry offset (high bit set) points at a
		/// subdirectory and a non-negative one at a data entry, so a type can hold a resource
		/// directly or through name and language levels.
		/// </summary>
		public UnmanagedResourceTable(ByteArrayReader reader, SectionHeaderTable sectionHeaderTable)
		{
			int baseAddress = reader.Position;
			for (int i = ReadCount(reader), iEntry = 0; iEntry < i; iEntry++)
			{
				int nameOrId = reader.ReadInt32();
				// A negative value has the high bit set, and its low 31 bits give the name
				// string's offset from the base; for example 0x80000020 reads a name at base +
				// 0x20. Otherwise the value itself is the numeric ID, boxed as int.
				object type = (nameOrId < 0) ? ReadName(reader, baseAddress + (nameOrId & 0x7FFFFFFF)) : (object)nameOrId;
				int offset = reader.ReadInt32();
				if (offset >= 0)
				{
					// A data entry directly under a type gets a null name and language 0.
					IUnmanagedResource resource = ReadResource(reader, sectionHeaderTable, baseAddress + offset, type, null, 0);
					this.UnmanagedResources.Add(resource);
				}
				else
				{
					// Saved so that, once the subdirectory has been walked, the outer loop resumes
					// at its own next entry.
					int position0 = reader.Position;
					reader.Position = baseAddress + (offset & 0x7FFFFFFF);
					for (int j = ReadCount(reader), jEntry = 0; jEntry < j; jEntry++)
					{
						nameOrId = reader.ReadInt32();
						object name = (nameOrId < 0) ? ReadName(reader, baseAddress + (nameOrId & 0x7FFFFFFF)) : (object)nameOrId;
						offset = reader.ReadInt32();
						if (offset >= 0)
						{
							IUnmanagedResource resource = ReadResource(reader, sectionHeaderTable, baseAddress + offset, type, name, 0);
							this.UnmanagedResources.Add(resource);
						}
						else
						{
							int position1 = reader.Position;
							reader.Position = baseAddress + (offset & 0x7FFFFFFF);
							// At the language level every entry is read as a numeric ID and a data
							// offset, without testing the high bit.
							for (int k = ReadCount(reader), kEntry = 0; kEntry < k; kEntry++)
							{
								int language = reader.ReadInt32();
								offset = reader.ReadInt32();
								IUnmanagedResource resource = ReadResource(reader, sectionHeaderTable, baseAddress + offset, type, name, language);
								this.UnmanagedResources.Add(resource);
							}
							reader.Position = position1;
						}
					}
					reader.Position = position0;
				}
			}
		}

		public IUnmanagedResourceCollection UnmanagedResources
		{
			get
			{
				return this.unmanagedResources;
			}
		}

		/// <summary>
		/// Reads the 16-byte directory header and leaves the reader at the first entry. The three
		/// 32-bit fields are skipped, and the count is named plus numbered entries, e.g. 2 + 3 = 5
		/// entries of 8 bytes.
		/// </summary>
		private static int ReadCount(ByteArrayReader reader)
		{
			reader.ReadInt32();			// characteristics
			reader.ReadInt32();			// timestamp
			reader.ReadInt32();			// version
			int nameEntries = reader.ReadUInt16();
			int identifierEntries = reader.ReadUInt16();
			return nameEntries + identifierEntries;
		}

		/// <summary>
		/// Reads a UInt16 character count followed by that many characters at position, then puts
		/// the reader back so the caller's entry loop is undisturbed; a count of zero gives an
		/// empty string.
		/// </summary>
		private static string ReadName(ByteArrayReader reader, int position)
		{
			int minStart = reader.Position;
			reader.Position = position;
			int nLength = reader.ReadUInt16();
			char[] chars = new char[nLength];
			for (int i = 0; i < nLength; i++)
			{
				chars[i] = reader.ReadChar();
			}
			reader.Position = minStart;
			return new string(chars, 0, nLength);
		}

		/// <summary>
		/// Reads the data entry at position (RVA, size, code page), moves to the position
		/// GetVirtualAddress returns for that RVA, copies size bytes as the value, and restores the
		/// reader.
		/// </summary>
		private static IUnmanagedResource ReadResource(ByteArrayReader reader, SectionHeaderTable sectionHeaderTable, int position, object type, object name, int language)
		{
			IUnmanagedResource resource = new UnmanagedResource();
			resource.Name = name;
			resource.Type = type;
			resource.Language = language;
			int minStart = reader.Position;
			reader.Position = position;
			uint rva = reader.ReadUInt32();
			int size = reader.ReadInt32();
			resource.CodePage = reader.ReadInt32();
			reader.Position = sectionHeaderTable.GetVirtualAddress(rva);
			resource.Value = reader.ReadBytes(size);
			reader.Position = minStart;
			return resource;
		}

		/// <summary>
		/// Output is all directories first, then the data area. Resources are sorted by type, name,
		/// language and code page, and each blob is padded to 8 bytes.
		/// </summary>
		public void Write(BinaryWriter writer, uint virtualAddress)
		{
			// Sorting a copy leaves the stored collection's order unchanged.
			IUnmanagedResource[] array = new IUnmanagedResource[this.unmanagedResources.Count];
			this.unmanagedResources.CopyTo(array, 0);
			Array.Sort(array, new UnmanagedResourceComparer());

			ByteArrayWriter resourceDataWriter = new ByteArrayWriter();
			IDictionary resourceToResourceDataOffsetMap = new Hashtable();
			for (int index = 0; index < array.Length; index++)
			{
				// Records each blob's offset before writing it, then pads with zeros to a multiple
				// of 8; a 13-byte blob at 0 is followed by 3 zero bytes, so the next blob starts
				// at 16. Hashtable.Add throws if two resources are equal as keys.
				resourceToResourceDataOffsetMap.Add(array[index], resourceDataWriter.Position);
				resourceDataWriter.WriteBytes(array[index].Value);
				WriteAlign(resourceDataWriter, 8);
			}

			IDictionary typeToTypeDataOffsetMap = new Hashtable();
			for (int index = 0; index < array.Length; index++)
			{
				// Type strings follow the blobs. A numeric type writes nothing, so its recorded
				// offset equals the next one's.
				typeToTypeDataOffsetMap.Add(array[index], resourceDataWriter.Position);
				string type = array[index].Type as string;
				if (type != null)
				{
					WriteStringUtf16(resourceDataWriter, type);
				}
			}

			IDictionary nameToNameDataOffsetMap = new Hashtable();
			for (int index = 0; index < array.Length; index++)
			{
				nameToNameDataOffsetMap.Add(array[index], resourceDataWriter.Position);
				string name = array[index].Name as string;
				if (name != null)
				{
					WriteStringUtf16(resourceDataWriter, name);
				}
			}

			// The tree is built in the sorted order, matching the sorted data layout.
			DirectoryEntry root = new DirectoryEntry(0);
			for (int index = 0; index < array.Length; index++)
			{
				// Inserted in sorted order, so each directory's entries come out in that order
				// too.
				root.AddUnmanagedResource(array[index], (int)resourceToResourceDataOffsetMap[array[index]]);
			}

			// Each resource adds 16 bytes to the address before the directories compute the
			// addresses they store in their data entries.
			virtualAddress += (uint)(array.Length * 16);
			ByteArrayWriter directoryDataWriter = new ByteArrayWriter();
			// The directory bytes, data entries included, reach the stream before the data buffer.
			root.Write(directoryDataWriter, virtualAddress);
			directoryDataWriter.WriteTo(writer.BaseStream);
			resourceDataWriter.WriteTo(writer.BaseStream);
		}

		/// <summary>
		/// Writes zero bytes until Position is a multiple of align; a position that is already
		/// aligned gets nothing.
		/// </summary>
		private static void WriteAlign(ByteArrayWriter writer, int align)
		{
			while (writer.Position % align != 0)
			{
				writer.WriteByte(0);
			}
		}

		/// <summary>
		/// Writes a UInt16 character count, each character through WriteChar, then pads to 8. For
		/// example, "ICON" becomes a count of 4, four characters, then zeros up to the next 8-byte
		/// boundary.
		/// </summary>
		private static void WriteStringUtf16(ByteArrayWriter writer, string value)
		{
			char[] chars = value.ToCharArray();
			writer.WriteUInt16((ushort)chars.Length);
			for (int i = 0; i < chars.Length; i++)
			{
				writer.WriteChar(chars[i]);
			}

			WriteAlign(writer, 8);
		}

		/// <summary>
		/// Orders by type, then name, then language, then code page, so resources sharing a type
		/// and name are adjacent, as the tree expects.
		/// </summary>
		private class UnmanagedResourceComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				IUnmanagedResource val1 = (IUnmanagedResource)x;
				IUnmanagedResource val2 = (IUnmanagedResource)y;

				int result = CompareIdentifier(val1.Type, val2.Type);
				if (result != 0)
				{
					return result;
				}

				result = CompareIdentifier(val1.Name, val2.Name);
				if (result != 0)
				{
					return result;
				}

				result = val1.Language.CompareTo(val2.Language);
				if (result != 0)
				{
					return result;
				}

				return val1.CodePage.CompareTo(val2.CodePage);
			}

			/// <summary>
			/// Two ints or two strings compare directly, and an int sorts before a string. Any
			/// other pair, null included, throws NotSupportedException.
			/// </summary>
			private static int CompareIdentifier(object x, object y)
			{
				if (x is int && y is int || x is string && y is string)
				{
					IComparable cx = (IComparable)x;
					var cy = (IComparable)y;
					return cx.CompareTo(cy);
				}

				if (x is int && y is string)
					return -1;

				if (x is string && y is int)
					return 1;

				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// One directory of the tree being written. Level 0 is keyed by type, level 1 by name, and
		/// level 2 by language, whose values are ResourceEntry leaves.
		/// </summary>
		private class DirectoryEntry
		{
			private int level;
			private uint characteristics;
			private uint timeStamp;
			private uint version;
			private ushort nameEntriesCount;
			private ushort identifierEntriesCount;
			/// <summary>
			/// ListDictionary keeps insertion order, which Write relies on when it assigns offsets.
			/// </summary>
			private ListDictionary entries;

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
			/// Writes each level's directories one after another, followed by every data entry. The
			/// first pass sums all directory sizes to find where data entries start. For example, a
			/// root with two types, each holding one name and one language, has sizes 32 + 48 + 48,
			/// so data entries start at 128 and 144.
			/// </summary>
			public void Write(ByteArrayWriter writer, uint virtualAddress)
			{
				int directoryOffset = 0;
				int dataOffset = 0;
				int dataBase;
				int count;
				{
					DirectoryEntry[] levelDirectories;
					for (int i = 0; i < 3; i++)
					{
						levelDirectories = this.GetEntryList(i);
						foreach (DirectoryEntry directory in levelDirectories)
						{
							dataOffset += directory.Size;
						}
					}

					// dataBase is the offset of the next data entry, and the address passed to
					// each ResourceEntry is raised by the total directory size.
					dataBase = dataOffset;
					virtualAddress += (uint)dataOffset;
				}
				{
					DirectoryEntry[] levelDirectories;
					ResourceEntry resource;
					int position;
					for (int i = 0; i < 3; i++)
					{
						levelDirectories = this.GetEntryList(i);
						foreach (DirectoryEntry directory in levelDirectories)
						{
							directoryOffset += directory.Size;
						}

						// count is now the offset just past this level, where the next level's
						// first directory begins. Each subdirectory reference takes count and
						// advances it by the child's size, matching the order GetEntryList returns
						// children in.
						count = directoryOffset;

						foreach (DirectoryEntry directory in levelDirectories)
						{
							directory.WriteDirectory(writer);
							foreach (DictionaryEntry entry in directory.entries)
							{
								writer.WriteUInt32((uint)(int)entry.Key);
								DirectoryEntry subDirectory = entry.Value as DirectoryEntry;
								if (subDirectory != null)
								{
									// The high bit marks the offset as pointing at a subdirectory.
									writer.WriteUInt32((uint)(count | 0x80000000));
									count += subDirectory.Size;
								}
								resource = entry.Value as ResourceEntry;
								if (resource != null)
								{
									// Stores the data entry's offset, jumps there to write it,
									// moves dataBase past it, and returns to continue the
									// directory.
									writer.WriteInt32(dataBase);
									position = writer.Position;
									writer.Position = dataBase;
									resource.Write(writer, virtualAddress);
									dataBase = writer.Position;
									writer.Position = position;
								}
							}
						}
					}
				}
			}

			private void WriteDirectory(ByteArrayWriter writer)
			{
				writer.WriteUInt32(this.characteristics);
				writer.WriteUInt32(this.timeStamp);
				writer.WriteUInt32(this.version);
				writer.WriteUInt16(this.nameEntriesCount);
				writer.WriteUInt16(this.identifierEntriesCount);
			}

			/// <summary>
			/// Collects every directory in this subtree whose level equals level, in pre-order;
			/// sizing and writing both use this same order.
			/// </summary>
			private DirectoryEntry[] GetEntryList(int level)
			{
				ArrayList directories = new ArrayList();
				if (this.level == level)
				{
					directories.Add(this);
				}
				foreach (DictionaryEntry entry in this.entries)
				{
					DirectoryEntry directory = entry.Value as DirectoryEntry;
					if (directory != null)
					{
						directories.AddRange(directory.GetEntryList(level));
					}
				}

				DirectoryEntry[] directoryArray = new DirectoryEntry[directories.Count];
				directories.CopyTo(directoryArray, 0);
				return directoryArray;
			}

			public int Size
			{
				get
				{
					// A 16-byte header plus 8 bytes per entry; for example, 3 entries give 40.
					return 16 + this.entries.Count * 8;
				}
			}

			/// <summary>
			/// Routes a resource down from the root: level 0 finds or creates its type directory,
			/// level 1 its name directory, and level 2 adds a leaf keyed by language. A repeated
			/// type, name and language makes ListDictionary.Add throw.
			/// </summary>
			public void AddUnmanagedResource(IUnmanagedResource value, int offset)
			{
				DirectoryEntry directoryEntry = this;
				object key = null;
				switch (this.level)
				{
					case 0:
						{
							key = value.Type;
							directoryEntry = this.GetDirectoryEntry(key);
							directoryEntry.AddUnmanagedResource(value, offset);
							return;
						}
					case 1:
						{
							key = value.Name;
							directoryEntry = this.GetDirectoryEntry(key);
							directoryEntry.AddUnmanagedResource(value, offset);
							return;
						}
					case 2:
						{
							key = value.Language;
							this.entries.Add(key, new ResourceEntry(offset, value.Value.Length, value.CodePage));
							this.identifierEntriesCount++;
							return;
						}
				}
			}

			/// <summary>
			/// Linear search for a child with an equal int or string key. Failing that, it counts
			/// the key as numbered or named and adds a new child one level deeper. A null key
			/// matches nothing and makes ListDictionary.Add throw.
			/// </summary>
			private DirectoryEntry GetDirectoryEntry(object key)
			{
				foreach (DictionaryEntry entry in this.entries)
				{
					if (key is int && entry.Key is int && key.Equals(entry.Key))
					{
						return (DirectoryEntry)entry.Value;
					}

					if (key is string && entry.Key is string && key.Equals(entry.Key))
					{
						return (DirectoryEntry)entry.Value;
					}
				}

				if (key is int)
				{
					this.identifierEntriesCount++;
				}

				if (key is string)
				{
					this.nameEntriesCount++;
				}

				DirectoryEntry value = new DirectoryEntry(this.level + 1);
				this.entries.Add(key, value);
				return value;
			}
		}

		/// <summary>
		/// Leaf data entry: the blob's offset in the data buffer, its size, and its code page.
		/// </summary>
		private class ResourceEntry
		{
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
				// Writes 16 bytes: the offset plus the address, the size, the code page, and a
				// zero field.
				writer.WriteInt32(this.offset + (int)virtualAddress);
				writer.WriteInt32(this.size);
				writer.WriteInt32(this.codePage);
				writer.WriteInt32(0);
			}
		}
	}
}
