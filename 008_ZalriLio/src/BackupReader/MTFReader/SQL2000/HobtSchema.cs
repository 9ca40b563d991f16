/*
 * Builds the column layout of a SQL 2000 heap or clustered table from the system tables copied
 * into the sys table store. The constructor runs three queries in order. The syscolumns query
 * splits columns into fixed-length (positive offset) and variable-length (negative offset) lists
 * while tracking the highest column id. A sysindexes query then decides whether to prepend a
 * synthetic uniquifier to the variable list, numbered one past that highest id. A last sysindexes
 * query supplies the first IAM page and the Virtual flag, and only then are the lists frozen into
 * the arrays the properties return.
 */
using System.Collections.Generic;
using System.Data;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader.SQL2000
{
    internal class HobtSchema : ZalriLio.BackupReader.MTFReader.HobtSchema
    {
        public HobtSchema ( AllocUnitID auID, ISysTableStore sysTableStore )
        {
            AllocUnitID = auID;
            uint objectID = auID.objectID;
            
            List < IHobtColumn > fixedCols = new List<IHobtColumn> ( );
            List<IHobtColumn> varCols = new List<IHobtColumn>();

            using ( IDbCommand cmd = sysTableStore.CreateCommand() )
            {
                cmd.CommandText = "SELECT colid, xoffset, length, xtype, name, xprec, xscale, bitpos, collationid " +
                             "FROM syscolumns WHERE id=@objectID;";
                SysTableStoreBase.AddParamWithValue ( cmd, "@objectID", objectID );
                using ( IDataReader reader = cmd.ExecuteReader() )
                {
                    m_ColCount = 0;
                    while ( reader.Read() )
                    {
                        int colid = reader.GetInt32 ( 0 );
                        int xoffset = reader.GetInt32 ( 1 );
                        int len = reader.GetInt32 ( 2 );
                        int xtype = reader.GetInt32 ( 3 );
                        string name = reader.GetString ( 4 );

                        // A null or zero collation id falls back to the default collation, so
                        // every column read here carries a nonzero id.
                        IHobtColumn col = new HobtColumn ( colid, xoffset, len, (BackupSqlType) xtype, name, reader.GetByte ( 5 ),
                            reader.GetByte ( 6 ), reader.GetByte ( 7 ), colid, reader.IsDBNull( 8 ) || reader.GetInt32( 8 ) == 0 ? Collation.Collations.GetDefaultCollationId() : reader.GetInt32 ( 8 ) );

                        // Holds the highest column id, not a count: ids 1, 2 and 5 leave it at 5.
                        if ( col.ColNum > m_ColCount )
                            m_ColCount = col.ColNum;

                        // The sign of xoffset picks the list; a column with offset 0 goes into
                        // neither.
                        if ( xoffset > 0 )
                            fixedCols.Add ( col );
                        else if ( xoffset < 0 )
                        {
                            // Column id 0 among the variable-length columns is taken as a stored
                            // uniquifier.
                            if ( col.ColNum == 0 )
                                m_HasUniquifier = true;
                            
                            varCols.Add(col);
                        }
                    }
                }
            }

            // If the clustered index isn't unique, the uniquifier doesn't exist so we have to synthesise one
            using ( IDbCommand cmd = sysTableStore.CreateCommand() )
            {
                cmd.CommandText = "SELECT status " +
                                  "FROM sysindexes WHERE id=@id AND indid=1;";
                SysTableStoreBase.AddParamWithValue( cmd, "@id", auID.objectID );
                using ( IDataReader reader = cmd.ExecuteReader() )
                {
                    // Bit 0x02 of the clustered index status is the unique flag. When it is clear,
                    // a 4-byte int column with offset -1 and no name is put first, numbered
                    // m_ColCount + 1, so ids up to 5 give it id 6. A table with no index id 1 row
                    // reads nothing and gets no synthetic column.
                    if ( reader.Read() && ( reader.GetInt32( 0 ) & 0x02 ) == 0 )
                    {
                        // Insert the uniquifier at the front
                        varCols.Insert( 0, new HobtColumn( m_ColCount + 1, -1, 4, BackupSqlType.Int, null ) );
                    }
                }
            }

            using ( IDbCommand cmd = sysTableStore.CreateCommand() )
            {
                // An index id below 2 matches either the heap row (0) or the clustered index row
                // (1).
                cmd.CommandText = "SELECT FirstIAM, status FROM sysindexes WHERE id=@objectID AND indid < 2;";
                SysTableStoreBase.AddParamWithValue ( cmd, "@objectID", objectID );
                using ( IDataReader reader = cmd.ExecuteReader () )
                {
                    if ( !reader.Read() )
                    {
                        // When the row is missing, FirstIAM and Virtual are left unassigned and
                        // construction carries on.
                        Logger.Default.Log ( "Couldn't get FirstIAM for HoBT {0}", auID );
                    }
                    else
                    {
                        // The first IAM is stored as a 6-byte page-and-file id.
                        byte [] iam = new byte[6];
                        reader.GetBytes ( 0, 0, iam, 0, iam.Length );
                        FirstIAM = new global::ZalriLio.LogRescue.Engine.DBInternals.PageAndFileID ( iam, 0 );
                        // Virtual comes from bit 0x08 of the status.
                        Virtual = ( reader.GetInt32 ( 1 ) & 0x08 ) > 0;
                    }
                }
            }
            // Converted last, so the arrays include any synthetic uniquifier inserted above.
            m_FixedColumns = fixedCols.ToArray ();
            m_VariableColumns = varCols.ToArray ();
        }

        readonly IHobtColumn []m_FixedColumns;
        readonly IHobtColumn []m_VariableColumns;
        readonly int m_ColCount;

        public override IHobtColumn [] FixedColumns
        {
            get
            {
                return m_FixedColumns;
            }
        }

        public override IHobtColumn [] VariableColumns
        {
            get
            {
                return m_VariableColumns;
            }
        }

        // SQL 2000 doesn't support sparse columns
        public override IHobtColumn [] SparseColumns
        {
            get
            {
                // Returns a new empty array on each call.
                return new IHobtColumn[0];
            }
        }
    }
}
