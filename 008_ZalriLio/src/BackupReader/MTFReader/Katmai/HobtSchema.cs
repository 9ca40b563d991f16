/*
 * Builds the column layout of one rowset by querying system tables through an ISysTableStore, all
 * inside the constructor. It runs three commands one after another, each disposed before the next
 * is created. The first reads the rowset's columns from sysrscols and syscolpars and sorts them by
 * the sign of their offset into fixed, variable and sparse arrays. The second checks for a
 * sysrscols row with rscolid 0 and, if one exists, adds a uniquifier column. The third reads the
 * first IAM page and allocation unit ID from sysallocunits. The overriding properties only return
 * what the constructor fixed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ZalriLio.LogRescue.Engine.DBInternals;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader.Katmai
{
    /// <summary>
    /// Instances are not changed after construction; FirstIAM, AllocUnitID and m_HasUniquifier
    /// belong to the base class.
    /// </summary>
    internal sealed class HobtSchema : MTFReader.HobtSchema
    {
        /// <summary>
        /// Fixed, variable and sparse arrays each keep hbcolid order because the column query is
        /// sorted by hbcolid.
        /// </summary>
        private readonly IHobtColumn[] m_FixedColumns;
        private readonly IHobtColumn[] m_VariableColumns;
        private readonly IHobtColumn[] m_SparseColumns;
        /// <summary>
        /// Highest hbcolid seen, not the number of rows read: hbcolids 1, 2 and 5 give 5.
        /// </summary>
        private readonly int m_ColCount;

        /// <summary>
        /// rowsetID.auID is used both as the rsid for sysrscols and as the ownerid for
        /// sysallocunits. defaultCollationID replaces a null collation. Throws ApplicationException
        /// when sysallocunits has no type 1 row for the owner.
        /// </summary>
        public HobtSchema(AllocUnitID rowsetID, ISysTableStore sysTableStore, int defaultCollationID)
        {
            var fixedColumns = new List<IHobtColumn>();
            var variableColumns = new List<IHobtColumn>();
            var sparseColumns = new List<IHobtColumn>();

            // create new connection/reader for the columns, or we get the exception
            // "there is already an open DataReader associated with this Command"
            using (var columnsCommand = sysTableStore.CreateCommand())
            {
                // The WHERE test on scp.id discards rows with no syscolpars match, so the left
                // joins keep only columns of the rowset's owning object.
                columnsCommand.CommandText =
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
                                    src.maxinrowlen AS maxinrowlen
                                FROM sysrscols src 
                                LEFT JOIN syscolpars AS scp ON src.rscolid = scp.colid
                                LEFT JOIN sysrowsets AS srs ON srs.rowsetid = src.rsid
                                WHERE src.rsid=@rsid AND scp.id=srs.idmajor
                                ORDER BY src.hbcolid;";
                SysTableStoreBase.AddParamWithValue(columnsCommand, "@rsID", rowsetID.auID);

                using (IDataReader r = columnsCommand.ExecuteReader())
                {
                    m_ColCount = 0;
                    while (r.Read())
                    {
                        int hbcolid = r.GetInt32(0);
                        int offset = r.GetInt32(1);    // offset can't be < 0
                        int nullbit = r.GetInt32(2);   // nullbit can't be < 0
                        int bitpos = r.GetInt32(3);    // bitpos can't be < 0
                        string name = r.GetString(4);
                        int xtype = r.GetInt32(5);
                        int length = r.GetInt32(6);
                        byte prec = r.GetByte(7);
                        byte scale = r.GetByte(8);
                        int collationid = r.IsDBNull(9) ? defaultCollationID : r.GetInt32(9); // col 9 can be null, but should be impossible for character columns
                        int inrowlen = r.GetInt32(10);    // inrowlen can't be < 0

                        //  cast the ints to the types found in IHobtColumn
                        short lShort = (short)(offset & 0xFFFF); // mask off bottom 16 bits since 0-8093 are always valid
                        int lInt = nullbit & 0xFFFF; // mask off bottom 16 bits
                        byte lB = (byte)(bitpos & 0xFF); // mask off bottom 8 bits since 0-7 are always valid

                        var c = new HobtColumn(hbcolid, lShort, length, (BackupSqlType)xtype, name, prec, scale, lB, lInt, collationid, inrowlen);

                        // A running maximum, so the count does not depend on row order.
                        if (c.colNum > m_ColCount) m_ColCount = c.colNum;

                        // The offset sign decides the bucket: positive means fixed, negative means
                        // variable, zero means sparse.
                        if (c.Xoffset > 0) fixedColumns.Add(c);
                        else if (c.Xoffset < 0) variableColumns.Add(c);
                        else if (c.Xoffset == 0) sparseColumns.Add(c);
                    }
                }
            } // end using columnsCommand

            // uniquifier can be null for heap
            // (...and is used as a flag to exclude columns on post-2000 tables)
            using (var uniquifierCommand = sysTableStore.CreateCommand())
            {
                // Only whether a row exists matters; none of its values are read.
                uniquifierCommand.CommandText = @"SELECT * FROM sysrscols src WHERE src.rsid=@rsid AND src.rscolid=0";
                SysTableStoreBase.AddParamWithValue(uniquifierCommand, "@rsID", rowsetID.auID);

                using (var uniqRdr = uniquifierCommand.ExecuteReader())
                {
                    m_HasUniquifier = uniqRdr.Read();
                }
            }

            if (m_HasUniquifier)
            {
                // The synthesized uniquifier is column 1 with offset -1, a 4-byte Int and no name.
                // Inserting it at index 0 puts it ahead of every variable column read from the
                // table.
                variableColumns.Insert(0, new HobtColumn(1, -1, 4, BackupSqlType.Int, null, 10, 0, 0, 1, 0, -1));
                m_HasUniquifier = false; // reset for later
            }

            m_FixedColumns = fixedColumns.ToArray();
            m_VariableColumns = variableColumns.ToArray();
            m_SparseColumns = sparseColumns.ToArray();

            //Finds the first IAM page for this HoBT
            using (var command = sysTableStore.CreateCommand())
            {
                command.CommandText = @"SELECT pgfirstiam, auid FROM sysallocunits WHERE ownerid=@ownerID AND type=1;";
                SysTableStoreBase.AddParamWithValue(command, "@ownerID", rowsetID.auID);

                using (var reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        throw new ApplicationException(string.Format("Couldn't locate entry for HoBT {0} in allocations table", rowsetID));
                    }

                    // A six-byte buffer receives the pgfirstiam value, and PageAndFileID parses it
                    // from offset 0.
                    var pidBytes = new byte[6] { 0, 0, 0, 0, 0, 0 };
                    reader.GetBytes(0, 0, pidBytes, 0, pidBytes.Length);
                    FirstIAM = new PageAndFileID(pidBytes, 0);
                    AllocUnitID = new AllocUnitID((ulong)reader.GetInt64(1));
                }
            } // end using command
        }


        public override IHobtColumn[] FixedColumns
        {
            get { return m_FixedColumns; }
        }

        public override IHobtColumn[] VariableColumns
        {
            get { return m_VariableColumns; }
        }

        public override IHobtColumn[] SparseColumns
        {
            get { return m_SparseColumns; }
        }

        /// <summary>
        /// The uniquifier added above does not change this value, so it can differ from the total
        /// length of the three arrays.
        /// </summary>
        public override int ColumnCount
        {
            get { return m_ColCount; }
        }
    }
}
