/*
 * Keeps a map from column name to ordinal position and can write it to a stream or read it back.
 * SetTable fills the map from a table's field order, and Write and Read share one format: an Int32
 * count, then for each column a length-prefixed string and a UInt16. Names follow the case
 * sensitivity chosen at construction, so Read must be given the same setting that held when the
 * data was written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader.ScriptIndex
{
	internal class ScriptFileColumnIndex
	{
		private readonly IDictionary<string, ushort> m_Columns;
		
		internal ScriptFileColumnIndex(bool isCaseSensitive)
		{
			IEqualityComparer<string> eq = isCaseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase;
			m_Columns = new Dictionary<string, ushort>(eq);
		}

		internal void SetTable(Table t)
		{
			// A null table leaves the current mapping in place.
			if(t == null)
			{
				return;
			}

			m_Columns.Clear();
			for(ushort i =0;i<t.Fields.Count;i++)
			{
				// Dictionary.Add throws if two field names clash under the chosen comparer.
				m_Columns.Add(t.Fields[i].Name,i);
			}
		}
		
		internal void Write(Stream s)
		{
			BinaryWriter bw = new BinaryWriter(s);
			bw.Write(m_Columns.Count);
			foreach(string key in m_Columns.Keys)
			{
				bw.Write(key);
				bw.Write(m_Columns[key]);
			}
		}

		internal static ScriptFileColumnIndex Read(Stream s, bool isCaseSensitive)
		{
			ScriptFileColumnIndex i = new ScriptFileColumnIndex(isCaseSensitive);
			BinaryReader br = new BinaryReader(s);
			int count = br.ReadInt32();
			for(int a=0;a<count;a++)
			{
				string name = br.ReadString();
				ushort b = br.ReadUInt16();
				i.m_Columns.Add(name,b);
			}
			return i;
		}

		public void Clear() { m_Columns.Clear(); }

		public bool ContainsColumn(string indexColumn)
		{
			return m_Columns.ContainsKey(indexColumn);
		}
		/// <summary>
		/// Throws KeyNotFoundException for an unknown name, so check ContainsColumn first.
		/// </summary>
		public ushort this[string indexColumn]
		{
			get { return m_Columns[indexColumn]; }
		}
	}
}
