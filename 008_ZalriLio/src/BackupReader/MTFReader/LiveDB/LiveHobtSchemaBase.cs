/*
 * Builds a HoBT schema from a live server rather than from backup pages. A derived constructor
 * calls CreateSchema. CreateSchema reads column rows from GetHobtColumnReader and sorts each
 * column into the fixed, variable or sparse list by the sign of its offset, tracking the highest
 * column number. It then reads the first IAM page and the real allocation unit ID from
 * GetIAMReader. The properties return the lists it built, and sparse columns are withheld for
 * servers older than SQL2008.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.Server;

namespace ZalriLio.BackupReader.MTFReader.LiveDB
{
	internal abstract class LiveHobtSchemaBase : HobtSchema
	{
		/// <summary>
		/// Derived classes run their catalog queries on this connection.
		/// </summary>
		protected readonly SqlConnection m_Conn;

		private IHobtColumn[] m_FixedColumns;
		private IHobtColumn[] m_VariableColumns;
		private IHobtColumn[] m_SparseColumns;
        /// <summary>
        /// The highest column number seen, plus one when a uniquifier column is present.
        /// </summary>
        private int m_ColCount;
		/// <summary>
		/// Used to parse collation names and to decide whether SparseColumns returns anything.
		/// </summary>
		private readonly SQLVersion m_Version;
		
		/// <summary>
		/// The rows must follow the ordinal layout CreateSchema reads, from 0 colid through 10
		/// in-row length.
		/// </summary>
		protected abstract System.Data.IDataReader GetHobtColumnReader(ulong rowsetID);
		protected abstract System.Data.IDataReader GetIAMReader(ulong rowsetID);

		public LiveHobtSchemaBase(SQLVersion version, SqlConnection conn)
		{
			if (conn == null)
				throw new ArgumentNullException("conn");
			// Versions below SQL2005 are rejected.
			if ((int)version < SQLVersions.SQL2005)
				throw new ArgumentException("The minimum version of SQL Server required for this class is SQL Server 2008");

			m_Conn = conn;
			m_Version = version;
		}

		/// <summary>
		/// Must run before the properties are read, since it fills the arrays and sets FirstIAM and
		/// AllocUnitID. The derived constructors call it.
		/// </summary>
		protected void CreateSchema(AllocUnitID rowsetID, int defaultCollationID)
		{
			List<IHobtColumn> fixedColumns = new List<IHobtColumn>();
			List<IHobtColumn> variableColumns = new List<IHobtColumn>();
			List<IHobtColumn> sparseColumns = new List<IHobtColumn>();
			// The typed getters need the query column types to match exactly (smallint offset,
			// tinyint xtype and bit position); otherwise the reader throws InvalidCastException.
			// HobtColumn takes these values in a different order from the result columns.
			using (System.Data.IDataReader reader = GetHobtColumnReader(rowsetID.auID))
			{
				m_ColCount = 0;
				while (reader.Read())
				{
					HobtColumn col = new HobtColumn(reader.GetInt32(0),                                         // colid
						(int)reader.GetInt16(1),                                          // offset
                        (int)reader.GetInt16(6),                                          // max length
                        (BackupSqlType)reader.GetByte(5),                                // xtype
                        (reader.IsDBNull(4) ? null : reader.GetString(4)),// name
                        reader.GetByte(7),                                                // precision
                        reader.GetByte(8),                                                // scale
                        reader.GetByte(3),                                                // bitpos
                        (int)reader.GetInt16(2),                                          // null bit pos
                        (reader.IsDBNull(9)?defaultCollationID:SharedFunctions.GetCollationIdFromString(reader.GetString(9), m_Version)),
                                                                                          // CollationID
                        (reader.IsDBNull(10)? -1 : reader.GetInt32(10)));                 // For SQL Server 2005, -1 indicates that the value is unknown
					if (col.colNum > m_ColCount)
						m_ColCount = col.colNum;
					// The sign of the offset decides where a column goes: above 0 is fixed, below
					// 0 is variable, and 0 is sparse. For example, leaf_offset 4 is fixed and -1
					// is variable.
					if (col.Xoffset > 0)
						fixedColumns.Add(col);
					else if (col.Xoffset < 0)
					{
						// A variable column numbered 0 marks a uniquifier. Because 0 never raises
						// the maximum, the count is bumped after the loop; for example, a highest
						// column of 5 plus a uniquifier gives 6.
						if (col.colNum == 0)
							m_HasUniquifier = true;
						variableColumns.Add(col);
					}
					else if (col.Xoffset == 0)
						sparseColumns.Add(col);
				}
				if (m_HasUniquifier)
					m_ColCount++;
			}

			m_FixedColumns = fixedColumns.ToArray();
			m_VariableColumns = variableColumns.ToArray();
			m_SparseColumns = sparseColumns.ToArray();

			using (System.Data.IDataReader reader = GetIAMReader(rowsetID.auID))
			{
				// Only the first row is used, and a missing row throws.
				if (!reader.Read())
					throw new ApplicationException(string.Format("Couldn't locate entry for HoBT {0} in allocations table", rowsetID));
				byte[] firstIAM = new byte[6];
				reader.GetBytes(0, 0, firstIAM, 0, firstIAM.Length);
				base.FirstIAM = new ZalriLio.LogRescue.Engine.DBInternals.PageAndFileID(firstIAM, 0);
				// AllocUnitID becomes the unit ID from the second result column, not the rowset ID
				// that was passed in.
				this.AllocUnitID = new AllocUnitID((ulong)reader.GetInt64(1));
			}			
		}

		public override IHobtColumn[] FixedColumns
		{
			get
			{
				return m_FixedColumns;
			}
		}

		public override IHobtColumn[] VariableColumns
		{
			get
			{
				return m_VariableColumns;
			}
		}

		public override IHobtColumn[] SparseColumns
		{
			get
			{
				// Servers older than SQL2008 get null rather than an empty array.
				if ((int)m_Version < SQLVersions.SQL2008)
					return null;
				return m_SparseColumns;
			}
		}

        public override int ColumnCount
        {
            get
            {
                return m_ColCount;
            }
        }
	}
}
