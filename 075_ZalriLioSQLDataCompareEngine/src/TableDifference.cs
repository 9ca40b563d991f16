using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.SQLDataCompare.Engine.ResultsStore;

namespace ZalriLio.SQLDataCompare.Engine
{
	internal sealed class TableForeignKeyPair
	{
		private readonly Table m_Table;
		private readonly ForeignKey m_ForeignKey;

		/// <summary>
		/// Shares the same Table and ForeignKey instances; only the pair wrapper is new.
		/// </summary>
		internal TableForeignKeyPair LightweightClone()
		{
			return new TableForeignKeyPair (m_Table, m_ForeignKey);
		}

		internal Table Table
		{
			get { return m_Table; }
		}

		internal ForeignKey ForeignKey
		{
			get { return m_ForeignKey; }
		}

		internal TableForeignKeyPair (Table table, ForeignKey foreignKey)
		{
			m_Table = table;
			m_ForeignKey = foreignKey;
		}
	}
	/// <summary>
	/// This class represents a single table difference within a Data Compare project.
	/// This class is able to represent the differences between a pair of database objects
	/// even if one of the objects does not exist, which means a difference exists, as a
	/// the object needs to be inserted into the target database.
	/// </summary>
	public sealed class TableDifference : IDisposable
	{
		private readonly string m_Name;
		private ResultsStore.Store m_ResultsStore;

		private readonly TableMapping m_Mapping;

		private bool m_RefreshSelected = true;

		private List<TableForeignKeyPair> m_ForeignKeysToBeDisabled;
        private DifferencesSummary m_DifferencesSummary;

        private SqlSynchronization m_SqlSynchronization = SqlSynchronization.AllSql;


	    internal TableDifference(string name, DifferencesSummary differencesSummary, TableMapping mapping, SqlSynchronization synch)
		{
		    m_Name = name;
		    m_DifferencesSummary = differencesSummary;
		    m_Mapping = mapping;
            m_SqlSynchronization = synch;
		}

		/// <summary>
		/// The clone shares the results store; AddRef is taken first so that disposing either copy
		/// does not release the store the other still uses.
		/// </summary>
		internal TableDifference Clone()
		{
            var td = new TableDifference(m_Name, m_DifferencesSummary.Clone(), (TableMapping)m_Mapping.Clone(), m_SqlSynchronization);
			td.m_RefreshSelected = m_RefreshSelected;
            if (m_ResultsStore != null)
                m_ResultsStore.AddRef();

			td.m_ResultsStore = m_ResultsStore;
			// The foreign-key list is copied so the clone can add or remove pairs without touching
			// this instance's list.
			td.m_ForeignKeysToBeDisabled = m_ForeignKeysToBeDisabled==null?null:new List<TableForeignKeyPair>(m_ForeignKeysToBeDisabled.Count);
			if (m_ForeignKeysToBeDisabled != null)
			{
				foreach (TableForeignKeyPair pair in m_ForeignKeysToBeDisabled)
				{
					td.m_ForeignKeysToBeDisabled.Add(pair.LightweightClone());
				}
			}

			return td;
		}

	    public string GetSql(Row.RowType rowType, bool onTwo)
	    {
	        StringWriter writer = new StringWriter();
	        
			WriteSql(writer, rowType, onTwo);

			return writer.ToString();
		}

	    public IList<string> GetSqlLines(Row.RowType rowType, bool onTwo)
	    {
	        StringListWriter writer = new StringListWriter();
	        
			WriteSql(writer, rowType, onTwo);

			return writer.Lines;
		}

		/// <summary>
		/// Opens a reader over the results store for the requested row type, so ResultsStore must
		/// have been set before calling.
		/// </summary>
		private T WriteSql<T>(T writer, Row.RowType rowType, bool onTwo) where T: IWriterBase
		{
			ProgressPercentageTracker tracker = new ProgressPercentageTracker();

			using(Reader recordReader = ResultsStore.GetReader(rowType))
			{
			    
				ZalriLio.SQLDataCompare.Engine.SqlWriter.WriteAddSql(writer, this, recordReader, rowType, onTwo, tracker, null, false);
			}

            // An empty statement ends the script, leaving a trailing newline for StringWriter and
            // adding no line for StringListWriter.
            writer.AddSQL("");
			return writer;
		}

		public bool RefreshSelected
		{
			get { return m_RefreshSelected; }
			set { m_RefreshSelected = value; }
		}

		/// <summary>
		/// Releases this instance's share of the results store; clones hold their own reference.
		/// </summary>
		public void Dispose()
		{
			if (m_ResultsStore != null)
			{
				m_ResultsStore.Dispose();
			}
		}

		public TableMapping TableMapping
		{
			get { return m_Mapping; }
		}

		public string Name
		{
			get { return m_Name; }
		}

		public Store ResultsStore
		{
			get { return m_ResultsStore; }
		}

		/// <summary>
		/// When the requested side is missing, the other side is returned, so the result is null
		/// only if both sides are null.
		/// </summary>
		public ViewTableSuperClass TargetTable(bool onTwo)
		{
			if((onTwo && (m_Mapping.Obj2 != null)) || (!onTwo && m_Mapping.Obj1 == null))
			{
				return m_Mapping.Obj2;
			}

			return m_Mapping.Obj1;
		}

		internal void pset_ResultsRecords (ResultsStore.Store value)
		{
			m_ResultsStore = value;
		}	
		
		/// <summary>
		/// Created on first access, so callers can always add to the list without a null check.
		/// </summary>
		internal List<TableForeignKeyPair> ForeignKeysToBeDisabled
		{
			get
			{
				if(m_ForeignKeysToBeDisabled == null)
				{
					m_ForeignKeysToBeDisabled = new List<TableForeignKeyPair>();
				}
				return m_ForeignKeysToBeDisabled;
			}
		}

		/// <summary>
		/// Gets differences summary for this table difference
		/// </summary>
		public DifferencesSummary DifferencesSummary
		{
			get { return m_DifferencesSummary; }
		}

		public SqlSynchronization SqlSynchronization
		{
			get { return m_SqlSynchronization; }
			set { m_SqlSynchronization = value; }
		}
	}

	/// <summary>
	/// This class represents all the table differences within a compare project's scope.
	/// </summary>
	public sealed class TableDifferences : System.Collections.Generic.IEnumerable<TableDifference>
	{
        /// <summary>
        /// Indexed container of differences (does not include foreign keys)
        /// </summary>
        private readonly System.Collections.Generic.List<TableDifference> m_TableDifferences;

        /// <summary>
        /// Named container of differences (does not include foreign keys)
        /// </summary>
        private readonly System.Collections.Generic.IDictionary<string, TableDifference> m_Hashtable = new System.Collections.Generic.Dictionary<string, TableDifference>();

		/// <summary>
		/// Parameterless constructor: Just use this class's Add method to populate the collection as needed.
		/// </summary>
		internal TableDifferences()
		{
            m_TableDifferences = new System.Collections.Generic.List<TableDifference>();
		}

		/// <summary>
		/// This constructor creates a collection that contains the specified no. of entries, all of which are initialized as null.
		/// </summary>
		/// <param name="size">No. of entries to set in the collection</param>
		internal TableDifferences(int size)
		{
            // Every slot starts null and must be filled through the int indexer before
            // enumerating, since Clone calls Clone on each entry.
            m_TableDifferences = new System.Collections.Generic.List<TableDifference>(size);
			for(int i = 0;i < size;i++)
			{
				m_TableDifferences.Add(null);
			}
		}

		internal TableDifferences Clone()
		{
            var tds = new TableDifferences();

			foreach(TableDifference td in m_TableDifferences)
			{
				tds.Add(td.Clone());
			}

			return tds;
		}

		/// <summary>
		/// Set a value at the specified index (only valid for an index of &lt; the size passed to the constructor).
		/// </summary>
		public TableDifference this[int index]
		{
			// The old entry's name is removed before the null check, so a rejected null still
			// leaves the name lookup without that entry.
			set
			{
				if(m_TableDifferences[index] != null)
				{
					m_Hashtable.Remove(m_TableDifferences[index].Name);
				}

				if(value == null)
				{
					throw new System.ArgumentException("Argument must not be null", "value");
				}

				m_TableDifferences[index] = value;

				// Throws if another slot already holds a difference with the same name.
				m_Hashtable.Add(value.Name, value);
			}
		}

		/// <summary>
		/// Named accessor into collection.
		/// </summary>
		public TableDifference this[string name]
		{
			get
			{
                TableDifference td;
                m_Hashtable.TryGetValue(name, out td);
				return td;
			}
		}

		/// <summary>
		/// Add a table difference to the collection.
		/// </summary>
		/// <param name="item">Difference to add</param>
		public void Add(TableDifference item)
		{
			// Names must be unique; a duplicate throws here before the list is changed, keeping
			// both containers in step.
			m_Hashtable.Add(item.Name, item);
			m_TableDifferences.Add(item);
		}


		// This method is used when refreshing:  We want to preserve the index of the table difference in the list, so Add no good
		internal void AddOrReplace(TableDifference value)
		{
            var old = this[value.Name];
			if(old == null)
			{
				Add(value);
				return;
			}

			int index = m_TableDifferences.IndexOf(old);
			// The replaced difference is disposed before the index check, so it is released even
			// when the exception follows.
			old.Dispose();
			if(index == -1)
			{
				throw new ComparisonSessionException("Unable to locate differences to refresh.");
			}

			m_TableDifferences[index] = value;
			m_Hashtable.Remove(value.Name);
			m_Hashtable.Add(value.Name, value);
		}

		/// <summary>
		/// A name that is not present is ignored.
		/// </summary>
		internal void Remove(string name)
		{
            var old = this[name];
			if(old != null)
			{
				int index = m_TableDifferences.IndexOf(old);
				old.Dispose();
				if(index == -1)
				{
					throw new ComparisonSessionException("Unable to locate differences to refresh.");
				}

				m_TableDifferences.RemoveAt(index);
				m_Hashtable.Remove(name);
			}
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public System.Collections.Generic.IEnumerator<TableDifference> GetEnumerator()
		{
            return m_TableDifferences.GetEnumerator();
		}
	}
}
