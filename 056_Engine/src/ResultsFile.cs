/*
 * Reads and writes a results file as one flat, ordered list of boxed values. Save writes an
 * identifier string, a version float of 3.0 and a results-type byte (1 performance, 2 memory). It
 * then writes a table of distinct strings with integer ids, followed by every value prefixed by a
 * one-byte type tag, with strings written as table ids. Load reverses this into the Values list
 * and resets the read cursor. The NextXxx getters then return values strictly in stored order, so
 * callers must read back in the same order and with the same types they used with AddValue.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Engine.Performance;

/// <summary>
/// Reads and writes profiler results files.
/// </summary>
internal class ResultsFile
{
	private string _fileName = string.Empty;
	private int _index;
	private float _version;
	private ProfilerResultsType _resultsType;
	/// <summary>
	/// Holds the values in file order; filled by AddValue or Load and consumed by the NextXxx
	/// getters through _index.
	/// </summary>
	private ArrayList _buffer = new ArrayList();
	private string _identifier = string.Empty;

	public string FileName
	{
		get { return _fileName; }
	}

	public ArrayList Values
	{
		get { return _buffer; }
		set { _buffer = value; }
	}

	public float Version
	{
		get { return _version; }
	}

	public ProfilerResultsType ResultsType
	{
		get { return _resultsType; }
		set { _resultsType = value; }
	}

	/// <summary>
	/// The name is not stored, so position in the list is the only link between a written value and
	/// its reader.
	/// </summary>
	public void AddValue(string name, object value)
	{
		_buffer.Add(value);
	}

	#region Getter Methods

	public int NextInt32(string name)
	{
		// Each getter unboxes, which needs the exact stored type: an int stored with AddValue
		// cannot be read with NextInt64 and throws InvalidCastException. Reading past the end
		// throws ArgumentOutOfRangeException.
		return (int)_buffer[_index++];
	}

	public long NextInt64(string name)
	{
		return (long)_buffer[_index++];
	}

	public double NextSingle(string name)
	{
		// The stored value is a boxed float, unboxed as float and only then widened to the double
		// return type.
		return (float)_buffer[_index++];
	}

	public DateTime NextDateTime(string name)
	{
		return (DateTime)_buffer[_index++];
	}

	public string NextString(string name)
	{
		return (string)_buffer[_index++];
	}

	public byte NextByte(string name)
	{
		return (byte)_buffer[_index++];
	}

	public ushort NextUInt16(string name)
	{
		return (ushort)_buffer[_index++];
	}

	public uint NextUInt32(string name)
	{
		return (uint)_buffer[_index++];
	}

	public ulong NextUInt64(string name)
	{
		return (ulong)_buffer[_index++];
	}

	#endregion

	public void Load(string fileName)
	{
		FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
		BinaryReader r = new BinaryReader(fs, Encoding.UTF8);

		_fileName = fileName;
		_buffer = new ArrayList();
		Hashtable _table = new Hashtable();

		try
		{
			_identifier = r.ReadString();
			// Any other leading string is rejected before the version or the data are read.
			if (_identifier != "ANTS Profiler")
			{
				throw new ArgumentException("Invalid results file");
			}

			_version = r.ReadSingle();

			// note, the version number gets updated when _saving_ the results, not here
			if (_version < 3.0)
			{
				throw new SerializerException("Results file has been saved with a previous version of ANTS Profiler");
			}

			byte type = r.ReadByte();
			if (type == (byte)1)
				_resultsType = ProfilerResultsType.Performance;
			else if (type == (byte)2)
				_resultsType = ProfilerResultsType.Memory;
			else
				throw new Exception("The file is not a profiler results file");

			int tableCount = r.ReadInt32();
			// Each entry maps a string id to its text; Load looks up string values by these ids
			// rather than reading text inline.
			for (int i = 0; i < tableCount; i++)
			{
				int id = r.ReadInt32();
				string name = r.ReadString();
				_table.Add(id, name);
			}

			try
			{
				// There is no count of values, so the loop runs until the reader hits end of
				// stream. A value cut off part-way through is dropped without error.
				while (true)
				{
					byte serializationType = r.ReadByte();

					object value;
					switch (serializationType)
					{
						case 1: // int
							value = r.ReadInt32();
							break;
						case 2: // string
							int tableID = r.ReadInt32();

							// Hashtable returns null for an id that is not in the table, which is
							// how the -1 written for null comes back as null.
							value = _table[tableID];

							break;
						case 3: // float
							value = r.ReadSingle();
							break;
						case 4: // long
							value = r.ReadInt64();
							break;
						case 5: // date
							value = DateTime.FromOADate(r.ReadDouble());
							break;
						case 6: // byte
							value = r.ReadByte();
							break;
						case 7: // unsigned int
							value = r.ReadUInt32();
							break;
						case 8: // unsigned long
							value = r.ReadUInt64();
							break;
						case 9: // bool
							value = r.ReadBoolean();
							break;
						case 10: // byte array
							int count = r.ReadInt32();
							value = r.ReadBytes(count);
							break;
						case 11: // guid as a string
							// A Guid saved with tag 11 comes back as its string form, not as a
							// Guid.
							value = r.ReadString();
							break;
						case 12: // unsigned short
							value = r.ReadUInt16();
							break;
						default:
							throw new NotSupportedException("Unsupported serialization type");
					}

					_buffer.Add(value);
				}
			}
			catch (EndOfStreamException)
			{
				
			}
		}
		finally
		{
			r.Close();
			fs.Close();

			// The cursor is reset even when loading fails, so getters always start from the first
			// value.
			_index = 0;
		}
	}
	
	public void Save(string fileName)
	{
		FileStream fs = new FileStream(fileName, FileMode.Create);
		BinaryWriter w = new BinaryWriter(fs, Encoding.UTF8);

		w.Write("ANTS Profiler");
		w.Write((float)3.0);		// signifies the file format

		// Any other results type writes no type byte, and Load would then read the next field as
		// the type.
		if (_resultsType == ProfilerResultsType.Performance)
			w.Write((byte)1);
		else if (_resultsType == ProfilerResultsType.Memory)
			w.Write((byte)2);

		int id = 0;
		Hashtable table = new Hashtable();

		// Ids are assigned in order of first appearance: the list "a", "b", "a" gives "a"=0 and
		// "b"=1, and the repeated "a" reuses id 0.
		foreach (object o in _buffer)
		{
			if (o is string)
			{
				string s = (string)o;
				if (!table.ContainsKey(s))
				{
					table.Add(s, id);
					id++;
				}
			}
		}

		try
		{
			w.Write(table.Count);
			// Hashtable enumeration order is arbitrary, but each entry carries its own id, so Load
			// rebuilds the same mapping regardless of order.
			foreach (DictionaryEntry entry in table)
			{
				w.Write((int)entry.Value);
				w.Write((string)entry.Key);
			}

			// The tags written here must match the cases in Load, and a type not listed throws
			// NotSupportedException part-way through the file.
			foreach (object o in _buffer)
			{
				if (o is int)
				{
					w.Write((byte)1);
					w.Write((int)o);
				}
				else if (o is string)
				{
					string s = (string)o;
					int tableID = (int)table[s];

					w.Write((byte)2);
					w.Write(tableID);
				}
				else if (o is float)
				{
					w.Write((byte)3);
					w.Write((float)o);
				}
				else if (o is long)
				{
					w.Write((byte)4);
					w.Write((long)o);
				}
				else if (o is DateTime)
				{
					w.Write((byte)5);
					w.Write(((DateTime)o).ToOADate());
				}
				else if (o is byte)
				{
					w.Write((byte)6);
					w.Write((byte)o);
				}
				else if (o is uint)
				{
					w.Write((byte)7);
					w.Write((uint)o);
				}
				else if (o is ulong)
				{
					w.Write((byte)8);
					w.Write((ulong)o);
				}
				else if (o is bool)
				{
					w.Write((byte)9);
					w.Write((bool)o);
				}
				else if (o is byte[])
				{
					byte[] bytes = ((byte[])o);
					w.Write((byte)10);
					w.Write(bytes.Length);
					w.Write(bytes);
				}
				else if (o is Guid)
				{
					w.Write((byte)11);
					Guid guid = (Guid)o;
					w.Write(guid.ToString());
				}
				else if (o is ushort)
				{
					w.Write((byte)12);
					w.Write((ushort)o);
				}
				else if (o == null)
				{
					// Written as a string id that is not in the table, so Load reads it back as null.
					w.Write((byte)2);
					w.Write(-1);
				}
				else
				{
					throw new System.NotSupportedException("Unsupported serialization type");
				}
			}
		}
		finally
		{
			w.Close();
			fs.Close();
		}
	}
}
