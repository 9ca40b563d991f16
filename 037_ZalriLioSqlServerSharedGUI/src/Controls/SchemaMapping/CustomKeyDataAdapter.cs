/*
 * Presents a table mapping's field mappings as a read-only, fixed-size IList so a list-bound
 * editor can read Count and index into it. Each indexer read wraps the field mapping at that
 * position, with the editor control and table mapping, in a new CustomKeyRowDataAdapter.
 * Enumeration, searching, copying and every mutating member throw NotSupportedException, so
 * callers can only use Count and the indexer.
 */
using System;
using System.Collections;
using ZalriLio.SqlServer.SharedGUI.Model.Data.Mapping;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SchemaMapping
{
	internal sealed class CustomKeyDataAdapter : IList
	{
		readonly ComparisonKeyCustomEditor m_Control;
		readonly ITableMapping m_TableMapping;

		internal CustomKeyDataAdapter( ComparisonKeyCustomEditor control, ITableMapping mapping )
		{
			m_Control = control;
			m_TableMapping = mapping;
		}

		public IEnumerator GetEnumerator()
		{
			throw new NotSupportedException();
		}

		public bool IsReadOnly
		{
			get { return true; }
		}

		public object this[ int index ]
		{
			// A new wrapper is built on every read, so two reads of the same index give distinct
			// objects over the same field mapping.
			get { return new CustomKeyRowDataAdapter( m_Control, m_TableMapping, m_TableMapping.FieldMappingsList[ index ] ); }
			set { throw new NotSupportedException(); }
		}

		public void RemoveAt( int index )
		{
			throw new NotSupportedException();
		}

		public void Insert( int index, object value )
		{
			throw new NotSupportedException();
		}

		public void Remove( object value )
		{
			throw new NotSupportedException();
		}

		public bool Contains( object value )
		{
			throw new NotSupportedException();
		}

		public void Clear()
		{
			throw new NotSupportedException();
		}

		public int IndexOf( object value )
		{
			throw new NotSupportedException();
		}

		public int Add( object value )
		{
			throw new NotSupportedException();
		}

		public bool IsFixedSize
		{
			get { return true; }
		}

		public bool IsSynchronized
		{
			get { throw new NotSupportedException(); }
		}

		public int Count
		{
			// Read live from the mapping's list, so the count follows changes to the mapping
			// without rebuilding the adapter.
			get { return m_TableMapping.FieldMappingsList.Count; }
		}

		public void CopyTo( Array array, int index )
		{
			throw new NotSupportedException();
		}

		public object SyncRoot
		{
			// Locks on the mapping's own list.
			get { return m_TableMapping.FieldMappingsList; }
		}
	}
}
