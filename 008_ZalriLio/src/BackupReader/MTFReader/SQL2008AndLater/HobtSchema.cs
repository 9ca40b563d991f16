using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader.SQL2008AndLater
{
    /// <summary>
    /// Definition of an HoBT schema from the 2k8-specific system tables.
    /// </summary>
    internal sealed class HobtSchema : ZalriLio.BackupReader.MTFReader.HobtSchema
    {
        #region Private member fields

        // fixed col (offset>0) hbcolids from rscols table
        private readonly IHobtColumn[] m_FixedColumns;

        // variable col (offset<0) hbcolids from rscols table
        private readonly IHobtColumn[] m_VariableColumns;

        // sparse col, (offset=0) in a sparsely column set
        private readonly IHobtColumn[] m_SparseColumns;

        // Column count from sysrscols
        private readonly int m_ColCount;

        #endregion

        /// <summary>
        /// Create a new schema object. See base type documentation for description of arguments.
        /// </summary>
        public HobtSchema(AllocUnitID rowsetID, ISysTableStore sysTableStore, int defaultCollationID)
        {
            List<IHobtColumn> fixedCols = new List<IHobtColumn>();
            List<IHobtColumn> varCols = new List<IHobtColumn>();
            List<IHobtColumn> sparseCols = new List<IHobtColumn>();

            #region Accumulate column info from system tables
            using (IDbCommand command = sysTableStore.CreateCommand())
            {
                command.CommandText =
@"SELECT
                                        src.hbcolid AS hbcolid,
                                        src.offset AS offset,
                                        src.nullbit AS nullbit,
                                        src.bitpos AS bitpos,
                                        scp.name AS name,
                                        scp.xtype AS xtype,
                                        scp.length AS length,
                                        scp.prec AS prec,
                                        scp.scale AS scale,
                                        scp.collationid AS collationid,
                                        sov.value__RGVariant_Binary__ AS defaultvalue
                                    FROM sysrscols src
                                    LEFT JOIN syscolpars AS scp ON src.rscolid = scp.colid
                                    LEFT JOIN sysrowsets AS srs ON srs.rowsetid = src.rsid
                                    LEFT JOIN sysseobjvalues AS sov ON sov.id = src.rsid AND sov.subid = src.hbcolid
                                    WHERE src.rsid=@rsid AND scp.id=srs.idmajor
                                    ORDER BY src.hbcolid;";
                SysTableStoreBase.AddParamWithValue(command, "@rsid", rowsetID.auID);

                using (IDataReader reader = command.ExecuteReader())
                {
                    m_ColCount = 0;

                    while (reader.Read())
                    {
                        int hobtColNum = reader.GetInt32(0);
                        int offset = reader.GetInt32(1);
                        int nullBit = reader.GetInt32(2);
                        int bitPos = reader.GetInt32(3);
                        String name = reader.GetString(4);
                        int xtype = reader.GetInt32(5);
                        int length = reader.GetInt32(6);

                        byte prec = reader.GetByte(7);
                        byte scale = reader.GetByte(8);
                        int collationid = reader.IsDBNull(9) ? defaultCollationID : reader.GetInt32(9);
                        byte[] defaultValue = (!reader.IsDBNull(10)) ? (byte[])reader.GetValue(10) : null;

                        // Only the low 16 bits carry the signed in-row offset; 0xFFFF becomes -1
                        // and so counts as variable.
                        short intOffset = (short)(offset & 0xFFFF); // we want first 2 bytes of offset
                        int intNullBit = nullBit & 0xFFFF;
                        byte intBitPos = (byte)(bitPos & 0xFF);

                        HobtColumn col = new HobtColumn(hobtColNum, intOffset, length,
                            (BackupSqlType)xtype, name,
                            prec, scale, intBitPos, intNullBit, collationid, defaultValue);

                        // ColumnCount is the highest hbcolid seen, not the number of rows, so gaps
                        // in the numbering are counted.
                        if (col.colNum > m_ColCount)
                            m_ColCount = col.colNum;
                            #region if column offset > 0 then fixedCols.Add(col);
                                // The offset sign decides the category: positive is fixed,
                                // negative is variable, zero is sparse.
                                if (col.Xoffset > 0)
                                fixedCols.Add(col);
                            #endregion
                            #region if column offset < 0 then varCols.Add(col);
                                else if (col.Xoffset < 0)
                                varCols.Add(col);
                                #endregion
                            #region if column offset == 0 then sparseCols.Add(col);
                                    else if (col.Xoffset == 0)
                                    sparseCols.Add(col);
                                #endregion
                    }
                }
            }

            #region Determine if there's a uniquifier in the schema
            using (IDbCommand command = sysTableStore.CreateCommand())
            {
                // A row with rscolid 0 marks a uniquifier column.
                command.CommandText = @"SELECT * FROM sysrscols src WHERE src.rsid=@rsid AND src.rscolid=0";
                SysTableStoreBase.AddParamWithValue(command, "@rsid", rowsetID.auID);

                using (IDataReader reader = command.ExecuteReader())
                {
                    m_HasUniquifier = reader.Read();
                }
            }
            #endregion


            // The uniquifier is placed first among the variable columns as column 1, 4 bytes, int;
            // the flag is then cleared so the base class does not also account for it.
            if (m_HasUniquifier)
            {
                // Uniquifier is 4 bytes in length
                varCols.Insert(0, new HobtColumn(1, -1, 4,
                    BackupSqlType.Int, null, 10, 0, 0, 1, 0, null));
                m_HasUniquifier = false;
            }

            m_FixedColumns = fixedCols.ToArray();
            m_VariableColumns = varCols.ToArray();
            m_SparseColumns = sparseCols.ToArray();
            #endregion

            #region Determine allocation unit from system tables
            using (IDbCommand command = sysTableStore.CreateCommand())
            {
                // Type 1 selects the in-row allocation unit of this rowset; no row means the
                // schema is unusable, so construction throws.
                command.CommandText = "SELECT pgfirstiam, auid FROM sysallocunits WHERE ownerid=@ownerID AND type=1;";
                SysTableStoreBase.AddParamWithValue(command, "@ownerID", rowsetID.auID);

                using (IDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        throw new ApplicationException(string.Format("Couldn't locate entry for HoBT {0} in allocations table", rowsetID));
                    }

                    // The first IAM is stored as a 6-byte page-and-file id.
                    byte[] iamBytes = new byte[6];
                    reader.GetBytes(0, 0, iamBytes, 0, iamBytes.Length);
                    FirstIAM = new PageAndFileID(iamBytes, 0);
                    AllocUnitID = new AllocUnitID((ulong)reader.GetInt64(1));
                }
            }
            #endregion
        }

        /// <summary>
        /// All columns with a non-null, positive offset.
        /// </summary>
        public override IHobtColumn[] FixedColumns
        {
            get { return m_FixedColumns; }
        }

        /// <summary>
        /// All columns with a non-null negative offset.
        /// </summary>
        public override IHobtColumn[] VariableColumns
        {
            get { return m_VariableColumns; }
        }

        /// <summary>
        /// All columns with a zero (not null) offset (by definition sparse).
        /// </summary>
        public override IHobtColumn[] SparseColumns
        {
            get { return m_SparseColumns; }
        }

        /// <summary>
        /// The total number of columns in this HoBT
        /// </summary>
        public override int ColumnCount
        {
            get { return m_ColCount; }
        }
    }
}
