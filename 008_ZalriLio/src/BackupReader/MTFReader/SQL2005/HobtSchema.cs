/*
 * Builds the physical column layout of one hobt by querying the syshobtcolumns copy in the
 * system-table store. It splits the rows into fixed-offset and variable columns and notes whether
 * a uniquifier is present. A second query against sysallocunits supplies the first IAM page and
 * allocation unit ID. All of this work happens in the constructor, and the properties only hand
 * back the stored arrays and count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader.SQL2005
{
	/// <summary>
	/// Reads the schema of a <code>Hobt</code> - column definitions etc.
	/// </summary>
	internal sealed class HobtSchema : MTFReader.HobtSchema
	{
		/// <summary>
		/// Columns with a positive leaf offset, kept in hobtcolumnid order because the query sorts
		/// by it.
		/// </summary>
		private readonly IHobtColumn[] m_FixedColumns;
		/// <summary>
		/// Columns with a negative leaf offset; a uniquifier at column 0 is included here as well.
		/// </summary>
		private readonly IHobtColumn[] m_VariableColumns;
		/// <summary>
		/// Highest column number seen, not the number of rows: columns 1, 2 and 5 give 5, and a
		/// uniquifier at column 0 adds one more.
		/// </summary>
		private readonly int m_ColCount;

		public HobtSchema(AllocUnitID rowsetID, ISysTableStore sysTableStore, Int32 defaultCollationID)
		{
			var fixedCols = new List<IHobtColumn>();
			var varCols = new List<IHobtColumn>();

			// Just get all of the columns we can find matching this rowset ID
			using(var cmd = sysTableStore.CreateCommand())
			{
				cmd.CommandText = @"SELECT hobtcolumnid, offsetleaf, length, xtype, prec, scale, bitposleaf, nullbitleaf, collationid
                                FROM syshobtcolumns 
                                WHERE hobtID=@hobtID ORDER BY hobtcolumnid;";

				SysTableStoreBase.AddParamWithValue(cmd, "@hobtID", rowsetID.auID);

				using (IDataReader sysHobtColReader = cmd.ExecuteReader())
				{
					m_ColCount = 0;
					while (sysHobtColReader.Read())
					{
						var column = new HobtColumn(
							sysHobtColReader.GetInt32(0),
							sysHobtColReader.GetInt32(1),
							sysHobtColReader.GetInt32(2),
							(Shared.SQL.BackupReaderInterfaces.BackupSqlType) (sysHobtColReader.GetInt32(3)),
							null,
							sysHobtColReader.GetByte(4),
							sysHobtColReader.GetByte(5),
							sysHobtColReader.GetByte(6),
							sysHobtColReader.GetInt32(7),
							sysHobtColReader.IsDBNull(8) ? defaultCollationID : sysHobtColReader.GetInt32(8),
							null);
						if (column.colNum > m_ColCount)
						{
							m_ColCount = column.colNum;
						}
						// Every row counts toward m_ColCount above, but a column with offset 0
						// lands in neither list.
						if (column.Xoffset > 0)
						{
							fixedCols.Add(column);
						}
							// Offsets of 0 are ignored; a variable column 0 is the uniquifier
						else if (column.Xoffset < 0)
						{
							if (column.colNum == 0)
								m_HasUniquifier = true;
							varCols.Add(column);
						}
					} // Get next column
					// if we have uniquifier, we count one more.
					if (m_HasUniquifier) m_ColCount++;
				} // Dispose of DataReader
			} // dispose of command

			m_FixedColumns = fixedCols.ToArray();
			m_VariableColumns = varCols.ToArray();

			// Only the type 1 allocation unit owned by this hobt is read; if none exists the
			// constructor throws rather than leaving FirstIAM unset.
			using (IDbCommand cmd = sysTableStore.CreateCommand())
			{
				cmd.CommandText = @"SELECT pgfirstiam, auid FROM sysallocunits WHERE ownerid=@ownerID AND type=1";
				SysTableStoreBase.AddParamWithValue(cmd, "@ownerID", rowsetID.auID);
				using (IDataReader reader = cmd.ExecuteReader())
				{
					if (!reader.Read())
						throw new ApplicationException(string.Format("Couldn't locate entry for HoBT {0} in allocations table", rowsetID));
					// Only the first six bytes of pgfirstiam are copied and parsed as a page and
					// file ID.
					var iam = new Byte[6];
					reader.GetBytes(0, 0, iam, 0, iam.Length);
					FirstIAM = new PageAndFileID(iam, 0);
					AllocUnitID = new AllocUnitID((UInt64) reader.GetInt64(1));
				}
			}
		}

		public override IHobtColumn[] FixedColumns
		{
			get { return m_FixedColumns; }
		}

		public override IHobtColumn[] VariableColumns
		{
			get { return m_VariableColumns; }
		}

		/// <summary>
		/// Always empty, and a new zero-length array is returned on every call.
		/// </summary>
		public override IHobtColumn[] SparseColumns
		{
			get { return new IHobtColumn[0]; }
		}


		public override int ColumnCount
		{
			get { return m_ColCount; }
		}
	}
}
