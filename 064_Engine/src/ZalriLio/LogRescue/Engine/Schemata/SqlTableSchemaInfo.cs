using System;
using System.Collections;
using System.Data.SqlClient;

namespace ZalriLio.LogRescue.Engine.Schemata
{
	/// <summary>
	/// SqlTableSchemaInfo is the normal way for LogRescue.Engine to access schemainformation on a SQL Server table.
	/// </summary>
	public class SqlTableSchemaInfo : ICloneable
	{
		private int tableID = -1;
		/// <summary>
		/// List of Column schemas - an ArrayList of SqlColumnInfos
		/// </summary>
		ArrayList columnSchemas;
		/// <summary>
		/// A list of logical clustered indexkeys.
		/// </summary>
		IndexEntry[] indLogicalKeys;
		/// <summary>
		/// Count of variable columns memberof the table
		/// </summary>
		short variableCols = 0;
		/// <summary>
		/// Binary field with index key information
		/// </summary>
		byte[] indKeys;
		/// <summary>
		/// Total length of fixed size key columns
		/// </summary>
		int fixedLength;
		/// <summary>
		/// Internal bitmask describing table format
		/// </summary>
		int status;
		/// <summary>
		/// List of non-clustered indexes residing on table
		/// </summary>
		ArrayList uniqueIndexes;
		/// <summary>
		/// Length added to the fixed row length
		/// </summary>
		int trailingLength;
		/// <summary>
		/// Total length of fixed size columns
		/// </summary>
		int rowLength = -1;

		/// <summary>
		/// Not meant to be constructed stand alone
		/// </summary>
		/// <param name="tableID"></param>
		internal SqlTableSchemaInfo(int tableID)
		{
			indLogicalKeys = new IndexEntry[0];
			variableCols = 0;
			columnSchemas = new ArrayList();
			this.tableID = tableID;
		}

		/// <summary>
		/// The base constructor of a table.
		/// </summary>
		internal SqlTableSchemaInfo(SqlConnection connection, int tableID) : this(tableID)
		{
			string sql = @"select name, colid, xtype, xusertype, length, xprec, xscale, colorder, xoffset, colstat, bitpos 
                                             from syscolumns 
											 where id=@id AND iscomputed=0
											 order by colorder";
			SqlCommand colCmd = new SqlCommand(sql, connection);
			colCmd.Parameters.Add(new SqlParameter("@id", tableID));
			SqlDataReader colReader = colCmd.ExecuteReader();
			while( colReader.Read() )		// Read all column data
			{
				AddColumn(new SqlColumnInfo(
					(string)colReader[0], 
					colReader.GetInt16(1),
					tableID,
					colReader.GetByte(2), 
					colReader.GetInt16(3), 
					colReader.GetInt16(4), 
					colReader.GetByte(5), 
					colReader.GetByte(6),
					colReader.GetInt16(7), 
					colReader.GetInt16(8),
					colReader.GetInt16(9),
					colReader.GetByte(10)
					)
					);
			}
			colReader.Close();

			// Retrieve information on indexes.....
			sql = @"SELECT status, first, indid, root, keycnt, rowcnt, FirstIAM, keys, name FROM sysindexes (nolock) WHERE id = @id AND (indid=1 OR ((status & 0x02 = 0x02) AND indid != 255))";
			SqlCommand intColCmd = new SqlCommand(sql, connection);
			intColCmd.Parameters.Add(new SqlParameter("@id", tableID));
			SqlDataReader indReader = intColCmd.ExecuteReader();
			while( indReader.Read() )		// Read all indexinformation
			{
				if( indReader.GetInt16(2) == 1 ) // Clustered index
				{
					short keycnt = indReader.GetInt16(4);
					status = indReader.GetInt32(0);
					indKeys = (byte[])indReader["keys"];
					if( indKeys != null )
					{
						ParseKeys();
					}
				}
				else
				{
					// A non-clustered index - each new index will be added
					int _status = indReader.GetInt32(0);
					IndexRecord t = new IndexRecord(
						tableID,	
						_status,
						(byte[])indReader["first"],
						indReader.GetInt16(2), 
						(byte[])indReader["root"], 
						indReader.GetInt16(4), 
						indReader.GetInt64(5),
						(byte[])indReader["FirstIAM"], 
						(byte[])indReader["keys"],
						indReader.GetString(8));
					LogEngine.Log(String.Format("SchemaInfo - Found a new unique, nonclustered index {0} for table {1}", indReader.GetInt16(2), tableID));
					if( uniqueIndexes  == null)
					{
						uniqueIndexes = new ArrayList();
					}
					if( (_status & 2048) == 2048 )	// Primary key
					{
						LogEngine.Log(String.Format("SchemaInfo - + This index is also a primary key constraint!"));
						uniqueIndexes.Insert(0, t);
					}
					else
					{
						uniqueIndexes.Add(t);
					}

				}
			}
			indReader.Close();
		}

		#region Binary indkeys parsing
		/// <summary>
		/// Update information on indexkeys
		/// </summary>
		internal unsafe void ParseKeys()
		{
			status = status | 2;
			fixedLength = 0;

			if( indKeys == null)
			{
				indLogicalKeys =  new IndexEntry[0];
				variableCols =0;
				return;
			}
			
			int numKeys = indKeys.Length/32;
			indLogicalKeys = new IndexEntry[numKeys];

			// Get as pointer for (usafe) methods
			fixed (byte* pKeyData = &indKeys[0])
			{
				for( int i = 0; i < numKeys; i ++ )
				{
					IndexEntry sqlKey = *(IndexEntry*)(pKeyData + 32*i);		// IndexEntry maps the 32 byte memory layout
					indLogicalKeys[i] = sqlKey;
					if( sqlKey.Rows != 0 )
					{
						if( sqlKey.Position >= 0 )	// Compute fixed cols length 
						{
							fixedLength += sqlKey.Length;
						}
					}
					else
					{
						status = status & ~2;
					}
				}
			}
		}
		#endregion

		#region Column handling

		/// <summary>
		/// Add a singel, new column to the table_schema
		/// </summary>
		internal void AddColumn( SqlColumnInfo column)
		{
			columnSchemas.Add(column);
			if( column.Offset < 0 )
			{
				variableCols++;
			}
		}

		internal int TableId
		{
			get
			{
				return tableID;
			}
		}
	

		
		/// <summary>
		/// Add columns.
		/// </summary>
		internal void InsertColumn(int index, SqlColumnInfo column)
		{
			columnSchemas.Insert(index, column);
			if( column.Offset < 0 )
			{
				variableCols++;
			}
		}

		/// <summary>
		/// Inserts a column in the correct order
		/// </summary>
		internal void InsertSorted(SqlColumnInfo column)
		{
			if( column.Offset == 0)		return;
			if( columnSchemas.Count == 0 )
			{
				AddColumn(column);
			}
			else
			{
				SqlColumnInfo compInfo = this[0];
				int cnt = 0;
				while (compInfo.colOrder < column.colOrder )
				{
					cnt++;
					if( cnt == columnSchemas.Count )
					{
						break;
					}
					compInfo = this[cnt];
				}
				InsertColumn(cnt, column);
			}
		}
			
		/// <summary>
		/// Remove a given column.
		/// </summary>
		internal void RemoveColumn( SqlColumnInfo column)
		{
			int numCols = columnSchemas.Count;
			for( int i = 0; i < numCols; i ++)
			{
				if( this[i].ColumnId == column.ColumnId)
				{
					columnSchemas.RemoveAt(i);
					if( column.Offset < 0)
					{
						variableCols = (short)(variableCols -1);
					}
					return;
				}
			}
		}

		/// <summary>
		/// Replaces the stored data of the column that a logged row modification has changed.
		/// </summary>
		/// <param name="logEntry">The logged row modification</param>
		/// <param name="columnObject">The logged column data</param>
		internal void ReplaceColumn( ModRowLogEntry logEntry, byte[] columnObject)
		{
			ModifyRow row = logEntry.GetValue(0);
			short columnId = (short)row.GetValue(1).Value;
			int numCols = columnSchemas.Count;

			for( int i = 0; i < numCols; i ++)			// Update existing column data
			{
				if( this[i].ColumnId == columnId )
				{
					byte[] ColData = ModRowLogEntry.ReplaceRowDataBackward(this[i].BinaryColumnData, columnObject, (ushort)0);
					if( ColData != null)
					{
						columnSchemas[i] = new SqlColumnInfo(ColData);
					}
				}
			}
		}

		#endregion
		#region Index handling

		/// <summary>
		/// Add a non-clustered index to a table
		/// </summary>
		/// <param name="index">The index</param>
		internal void AddNonClusteredIndex(ref IndexRecord index)
		{
			if( uniqueIndexes  == null)
			{
				uniqueIndexes = new ArrayList();
			}
			if( ( index.Status & 2048) == 2048 )
			{
				uniqueIndexes.Insert(0, index);
				status |= 256;
				status |= 512;
			}
			else
			{
				uniqueIndexes.Add(index);
				status |= 512;
			}
		}

		/// <summary>
		/// Remove the non-clustered index from a table
		/// </summary>
		/// <param name="index"></param>
		internal void RemoveNonClusteredIndex( ref IndexRecord index)
		{
			if( uniqueIndexes != null)
			{
				uniqueIndexes.Remove(index);
				if( uniqueIndexes.Count == 0)
				{
					uniqueIndexes = null;
					if( ( index.Status & 2048) == 2048)
					{
						status &= ~256;
						status &= ~512;
					}
					else
					{
						status &= ~512;
					}
				}
			}
		}


		#endregion
		#region Restript operations
		/// <summary>
		/// Makes a copy of the table schema. Useful if you need to rollback changes in schema.
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			SqlTableSchemaInfo clone = new SqlTableSchemaInfo(tableID);
			int cnt = columnSchemas.Count;
			for (int i = 0; i < cnt; i++) 
			{
				clone.AddColumn((SqlColumnInfo)((SqlColumnInfo)columnSchemas[i]).Duplicate());
			}
			clone.fixedLength = fixedLength;
			clone.rowLength = rowLength;
			clone.trailingLength = trailingLength;
			clone.variableCols = variableCols;
			clone.status = status;
			if( indKeys != null)
			{
				clone.indLogicalKeys = (IndexEntry[])indLogicalKeys.Clone();
				byte[] tmpData = new byte[indKeys.Length];
				Array.Copy(indKeys, 0, tmpData, 0, indKeys.Length);
				clone.indKeys = tmpData;
			}
			if( uniqueIndexes != null)
				clone.uniqueIndexes = (ArrayList)uniqueIndexes.Clone();

			return clone;
		}
		#endregion
		#region Getters - schema

		
		
		/// <summary>
		/// Get Column info for an single column
		/// </summary>
		/// <param name="index">The position in the list</param>
		/// <returns>SqlColumnInfo - the schemadata for that column</returns>
		internal SqlColumnInfo this[int index]
		{
			get
			{
				if( columnSchemas == null || index >= columnSchemas.Count || index < 0)
				{
					return null;
				}
				else
				{
					return (SqlColumnInfo)columnSchemas[index];
				}
			}
		}

		/// <summary>
		/// Returns an array of IndexEntry[]. This is empty, if the table is a heap.
		/// </summary>
		internal IndexEntry[] KeySchema
		{
			get
			{
				return indLogicalKeys;
			}
		}

		internal byte[] KeyBytes
		{
			get
			{
				return indKeys;
			}
			set
			{
				indKeys = value;
				ParseKeys();
			}
		}

		internal int FixedLength
		{
			get
			{
				return fixedLength;
			}
		}

		/// <summary>
		/// Contains true, if the table in the datafile has one or more index keys in clustered index.
		/// </summary>
		internal bool HasIndexes
		{
			get
			{
				return !(indLogicalKeys.Length == 0);
			}
		}

		internal int ColumnCount
		{
			get
			{
				return columnSchemas.Count;
			}
		}

		internal short NumberOfVariableColumns
		{
			get
			{
				return variableCols;
			}
		}
		
		internal bool HasUniqueIndexes
		{
			get
			{
				return !((status & 2) == 0);
			}
		}


		internal bool TablePrimaryKeyStatus
		{
			get
			{
				return !((status & 0x0800) == 0);
			}
		}

		internal int TrailingLength
		{
			get
			{
				return trailingLength;
			}
			set
			{
				trailingLength = value;
			}
		}

		internal void SetFlags(int flags)
		{
			status = flags;
		}
		#endregion
		#region External API
		/// <summary>
		/// Get the first non-clustered index of a table, the PK if there is one. Returns null if non existing.
		/// </summary>
		/// <returns>IndexRecord</returns>
		internal IndexRecord FirstNonClusteredIndex()
		{
			if( uniqueIndexes == null || uniqueIndexes.Count < 1)
				return null;
			return (IndexRecord)uniqueIndexes[0];
		}

		/// <summary>
		/// Full length of rowdata
		/// </summary>
		internal short GetRowLength()
		{
			if( rowLength == -1 )	// not yet computed
			{
				short totalLenght = 0;
				// We should compute from columns
				int numberOfColumns = this.ColumnCount;
				for(int i = 0; i < numberOfColumns; i ++)
				{
					if( this[i].IsIDColumn)
					{
						totalLenght += this[i].Length;
					}
				}
				rowLength = totalLenght;
				totalLenght += ((short)TrailingLength);
				return totalLenght;
			}
			else
			{
				return (short)(rowLength + TrailingLength);
			}
		}

		internal static unsafe IndexEntry[] ParseIndexes(byte[] info)
		{
			if(info== null)
				return null;
			int numKeys = info.Length/32;
			IndexEntry[] ret = new IndexEntry[numKeys];
			fixed (byte* pKeyData = &info[0])
			{
				for( int i = 0; i < numKeys; i ++ )
				{
					IndexEntry MonkeyDucker = *(IndexEntry*)(pKeyData + 32*i);		// IndexEntry maps the 32 byte memory layout
					ret[i] = MonkeyDucker;
				}

			}
			return ret;
		}

		#endregion

	

	}
}
