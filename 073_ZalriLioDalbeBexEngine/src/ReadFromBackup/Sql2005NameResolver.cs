/*
 * Rebuilds SQL Server 2005-style catalog views inside a SQLite database from system-table rows
 * read out of a backup, and answers name lookups against them. GetSqlCmd takes a view id, asks
 * m_BackupViews to index the source tables, fills any helper lookup table that view needs, and
 * returns CREATE VIEW text whose name comes from GetViewName. Each helper table is filled at most
 * once, guarded by its m_Populated flag, inside a StartTransaction/Commit pair from the base
 * class. SCHEMA_ID, OBJECT_ID and the other lookups query views built this way, and
 * GetDependentTables maps SQL text back to system-table ids.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Data;
using System.Security.Principal;
using ZalriLio.BackupReaderInterfaces;
using System.Data.SQLite;
using System.IO;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    /// <summary>
    /// Supplies the 2005 layout to the SqlNameResolver base. Table names come from
    /// s_SystemTableNamesSQL2005 under schema "sys", view names from GetViewName and view bodies
    /// from GetSqlCmd. Every statement runs on a command handed out by m_BackupViews, which is
    /// inherited from the base and set through the constructor below.
    /// </summary>
    class Sql2005NameResolver : SqlNameResolver
    {

        /// <summary>
        /// Schema part paired with every table name in GetTableName, so system tables and helper
        /// tables are both addressed through it.
        /// </summary>
        private const string s_SchemaNameSQL2005 = "sys";

        /// <summary>
        /// Applied to every command this class builds except the synonym insert.
        /// IDbCommand.CommandTimeout is measured in seconds, so each statement may run up to 60000
        /// seconds before the provider stops waiting.
        /// </summary>
        private const int SqliteCommandTimeout = 60000;
        /// <summary>
        /// Source of the rows in the full-text index lookup table: character i is stored with idx i
        /// + 1, so 'O' gets 1, 'M' 2, 'x' 3 and 'A' 4. The FullTextIndexes view joins on 1 +
        /// (status &amp; 3), which always lands in 1 to 4.
        /// </summary>
        private const string ChangeTrackingStates = "OMxA";

        // Indexes into s_SystemTableNamesSQL2005
        private const int TableSysQNames = 1;
        /// <summary>
        /// Each constant is a position in s_SystemTableNamesSQL2005 and is passed both to
        /// GetTableName and to m_BackupViews.EnsureTableLoaded and CreateIndexOnTable, so changing
        /// a value changes every use at once. Position 0 holds an empty name and no constant points
        /// at it.
        /// </summary>
        private const int TableSysSingleObjRefs = 2;
        private const int TableSysXmlFacet = 3;
        private const int TableSysXmlComponent = 4;
        private const int TableSysNsObjs = 5;
        private const int TableSysXmlPlacement = 6;
        private const int TableSysClsObjs = 7;
        private const int TableSysOwners = 8;
        private const int TableSysXProps = 9;
        private const int TableSysSchObjs = 10;
        private const int TableSysObjValues = 11;
        /// <summary>
        /// Position 12 and the other SC_CTB2005_ entries (17, 25, 30 to 33, 35 to 37 and 39 to 41)
        /// name helper tables that this class creates and fills itself; the remaining positions
        /// name system tables whose rows come from the backup.
        /// </summary>
        private const int TableSqlSrcOpen = 12;
        private const int TableSysColPars = 13;
        private const int TableSysMultiObjRefs = 14;
        private const int TableSysAsymKeys = 15;
        private const int TableSysIdxStats = 16;
        private const int TableFullTextIndexLookup = 17;
        private const int TableSysFtInds = 18;
        private const int TableSysScalarTypes = 19;
        private const int TableSysBinObjs = 20;
        private const int TableSysRemSvcBinds = 21;
        private const int TableSysRts = 22;
        private const int TableSysGuidRefs = 23;
        private const int TableSysCerts = 24;
        private const int TableCertsLookup = 25;
        /// <summary>
        /// Jumps from 25 to 29 because array positions 26 to 28 hold sysrowsets, sysallocunits and
        /// syshobts, which have no constant in this class; GetDependentTables can still report
        /// those positions.
        /// </summary>
        private const int TableSysPrivs = 29;
        private const int TableUsersLookup = 30;
        private const int TableSysPalValues = 31;
        private const int TableSysPalNames = 32;
        private const int TableIdColsLookup = 33;
        private const int TableSysIsCols = 34;
        private const int TableSynonymsLookup = 35;
        private const int TableAssemblyMetaData = 36;
        private const int TableAssemblyTypeMetaData = 37;
        private const int TableSysTypedSubObjs = 38;
        private const int TableCountLookup = 39;
        private const int TableAsymKeysLookup = 40;
        /// <summary>
        /// Created only when MajorVersion is 10 or higher; PopulateSQLSRC routes there the
        /// sysobjvalues rows that the open source table does not take.
        /// </summary>
        private const int TableSqlSrcOther = 41;

        // View ids
        private const int ViewSchemas = 7;
        /// <summary>
        /// These ids are passed to m_BackupViews.GetView, which returns a BackupView whose ViewName
        /// is spliced into SQL text; GetViewName and GetSqlCmd receive view ids as int and cast
        /// them to BackupViewTypesSql2005.
        /// </summary>
        private const int ViewAssemblies = 13;
        private const int ViewObjects = 14;
        /// <summary>
        /// Objects (14) is a projection of ObjectsDollar (15); most object-based views in GetSqlCmd
        /// read the Dollar form because only it carries the expanded status-bit columns such as
        /// is_disabled and property.
        /// </summary>
        private const int ViewObjectsDollar = 15;
        private const int ViewComputedColumns = 19;
        private const int ViewNumberedProcedures = 20;
        private const int ViewServiceMessageTypesDollar = 31;
        private const int ViewServiceContractsDollar = 33;
        private const int ViewServicesDollar = 35;
        private const int ViewParametersDollar = 44;
        private const int ViewUsers = 50;
        /// <summary>
        /// ColumnsDollar exposes every syscolpars row together with its number; the Columns view
        /// narrows it to number = 0, while ParametersDollar reads syscolpars separately for number
        /// above 0.
        /// </summary>
        private const int ViewColumnsDollar = 76;

        /// <summary>
        /// One flag per helper table. Each Populate method sets its flag before creating the table,
        /// so the table is created and filled at most once for this resolver, and any later call,
        /// including one made from another view's case in GetSqlCmd, returns immediately.
        /// </summary>
        bool m_PopulatedSQLSRC;
        bool m_PopulatedCertMetaData;
        bool m_PopulatedUsersTable;
        bool m_PopulatedSysPalValues;
        bool m_PopulatedSysPalNames;
        bool m_PopulateIDColsLookup;
        bool m_PopulatedSynonymsTable;
        /// <summary>
        /// Set by PopulateAssemblyMetaData, which PopulateAssemblyTypeMetaData calls first, so the
        /// assembly table exists before the type table's query joins to it.
        /// </summary>
        bool m_PopulateAssemblyMetaDataTable;
        bool m_PopulateAssemblyTypeMetaData;
        bool m_PopulatedFTIlookupTable;
        /// <summary>
        /// Guards PopulateCountLookupTable; because the flag stops any second run, that table only
        /// ever receives one row.
        /// </summary>
        bool m_PopulatedCountLookupTable;
        bool m_PopulatedAsymmetricKeyMetaData;

        /// <summary>
        /// Passes the BackupViews object to the base, which exposes it as m_BackupViews; nothing is
        /// created here, and every helper table is built lazily the first time a view needs it.
        /// </summary>
        internal Sql2005NameResolver(BackupViews backupViews)
            : base(backupViews)
        {
        }

        /// <summary>
        /// Creates and fills the table that turns two status bits of sysftinds into a one-character
        /// change tracking state. The FullTextIndexes case of GetSqlCmd calls it before returning
        /// SQL that LEFT JOINs this table on idx.
        /// </summary>
        protected void PopulateFTILookupTable()
        {
            if (m_PopulatedFTIlookupTable)
                return;

            m_PopulatedFTIlookupTable = true;
            // The CREATE TABLE runs before StartTransaction, so the table exists even if the later
            // inserts fail; this command is disposed by the using block.
            using (IDbCommand cmdsql = m_BackupViews.GetCommand())
            {
                cmdsql.CommandText = @"
                                            CREATE TABLE " + GetTableName(TableFullTextIndexLookup).Name + @"
                                            (idx INT, status TEXT)
                                        ";
                cmdsql.CommandTimeout = SqliteCommandTimeout;
                cmdsql.ExecuteNonQuery();
            }

            // Built once and reused as CommandText; each row binds fresh @idx and @status
            // parameters on a new command from GetCommand.
            string insertSql = "INSERT INTO " + GetTableName(TableFullTextIndexLookup).Name + " VALUES(@idx,@status)";
            StartTransaction();
            
            // Four iterations, one per character of ChangeTrackingStates. idx is 1-based to match
            // the view's 1 + (status & 3) key: low status bits equal to 2 give idx 3 and therefore
            // the state 'x'.
            for (int i = 0; i < ChangeTrackingStates.Length; i++)
            {
                    IDbCommand cmd = m_BackupViews.GetCommand();
                    // GetCommand must return a SQLiteCommand here, because AddWithValue exists
                    // only on the concrete type; otherwise the as cast yields null and the next
                    // line throws.
                    SQLiteCommand cmdSQL = cmd as SQLiteCommand;

                    cmdSQL.CommandText = insertSql;
                    cmdSQL.Parameters.AddWithValue("@idx", (i + 1));
                    cmdSQL.Parameters.AddWithValue("@status", ChangeTrackingStates[i].ToString());
                    cmdSQL.CommandTimeout = SqliteCommandTimeout;
                    cmdSQL.ExecuteNonQuery();
            }

            // Commit closes the transaction opened by StartTransaction, so the four inserts are
            // written together.
            Commit();
        }

        /// <summary>
        /// Builds the lookup that gives each CLR user-defined type its qualified name as
        /// 'class,assembly metadata'. It reads sysscalartypes, takes the class name from
        /// sysobjvalues and the assembly reference from syssingleobjrefs, then joins the assembly
        /// metadata table. The AssemblyTypes view LEFT JOINs the result on system_type_id and
        /// user_type_id.
        /// </summary>
        protected void PopulateAssemblyTypeMetaData()
        {
            if (m_PopulateAssemblyTypeMetaData)
                return;

            m_PopulateAssemblyTypeMetaData = true;
            // Must run before the query below, which LEFT JOINs the assembly metadata table;
            // PopulateAssemblyMetaData returns at once if that table already exists.
            PopulateAssemblyMetaData();

            using (IDbCommand cmdsql = m_BackupViews.GetCommand())
            {
                cmdsql.CommandText = @"
                                            CREATE TABLE " + GetTableName(TableAssemblyTypeMetaData).Name + @"
                                            (system_type_id INT, user_type_id INT, assembly_type_meta_data VARCHAR(1024))
                                        ";
                cmdsql.CommandTimeout = SqliteCommandTimeout;
                cmdsql.ExecuteNonQuery();
            }

            // Loads the three system tables the query reads; the indexes that follow cover its
            // join keys, including assembly_id on the helper table filled by
            // PopulateAssemblyMetaData.
            m_BackupViews.EnsureTableLoaded(TableSysScalarTypes);
            m_BackupViews.EnsureTableLoaded(TableSysObjValues);
            m_BackupViews.EnsureTableLoaded(TableSysSingleObjRefs);

            m_BackupViews.CreateIndexOnTable(TableSysScalarTypes, new string[] { "id" });
            m_BackupViews.CreateIndexOnTable(TableSysObjValues, new string[] { "objid", "valclass" });
            m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });
            m_BackupViews.CreateIndexOnTable(TableAssemblyMetaData, new string[] { "assembly_id" });

            {
                IDbCommand cmd = m_BackupViews.GetCommand();
                // The INNER JOIN to sysobjvalues and the plain JOIN to syssingleobjrefs drop types
                // without a class name or without an assembly reference. Only the assembly
                // metadata join is optional, so a type whose assembly has no metadata row still
                // gets a row here.
                cmd.CommandText = @"SELECT 
                        t.xtype AS system_type_id,  
                        t.id AS user_type_id, 
                        amd.assembly_meta_data AS assembly_meta_data,
                        v.value AS class_name
                        FROM sysscalartypes t  
                        INNER JOIN sysobjvalues AS v ON v.valclass = 36 AND v.objid = t.id AND v.subobjid = 0 AND v.valnum = 0 
                        JOIN syssingleobjrefs AS r ON r.depid = t.id AND r.class = 38 AND r.depsubid = 0
                        LEFT JOIN " + GetTableName(TableAssemblyMetaData).Name + @" AS amd ON amd.assembly_id = r.indepid";
                cmd.CommandTimeout = SqliteCommandTimeout;

                // The reader stays open while inserts run on other commands from the same
                // m_BackupViews; it is closed only after the loop has consumed every row.
                DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());
                string insertSql = "INSERT INTO " + GetTableName(TableAssemblyTypeMetaData).Name + @" VALUES(@system_type_id,@user_type_id,@assembly_type_meta_data)";

                // The transaction starts after the reader is opened, so the SELECT itself runs
                // outside it and only the inserts are grouped.
                StartTransaction();
                while (rs.Read())
                {
                    cmd = m_BackupViews.GetCommand();
                    SQLiteCommand cmdSql = cmd as SQLiteCommand;

                    string clsName = DatabaseHelperResultSet.GetString(rs, "class_name", false, null);
                    string metaData = DatabaseHelperResultSet.GetString(rs, "assembly_meta_data", false, null);
                    cmdSql.CommandText = insertSql;
                    // The two ids are bound exactly as the reader returns them, so the stored key
                    // matches t.xtype and t.id for the join in the AssemblyTypes view.
                    cmdSql.Parameters.AddWithValue("@system_type_id", rs["system_type_id"]);
                    cmdSql.Parameters.AddWithValue("@user_type_id", rs["user_type_id"]);
                    cmdSql.Parameters.AddWithValue("@assembly_type_meta_data", clsName + "," + metaData);
                    cmdSql.CommandTimeout = SqliteCommandTimeout;
                    cmdSql.ExecuteNonQuery();
                }
                rs.Close();

                Commit();
            }
        }

        /// <summary>
        /// Reads each assembly image stored in the backup and records its identity string, obtained
        /// by loading the image for reflection only, in the assembly metadata table keyed by
        /// assembly_id.
        /// </summary>
        private void PopulateAssemblyMetaData()
        {
            if (m_PopulateAssemblyMetaDataTable)
                return;

            m_PopulateAssemblyMetaDataTable = true;

            using (IDbCommand cmdsql = m_BackupViews.GetCommand())
            {
                cmdsql.CommandText = @"
                                            CREATE TABLE " + GetTableName(TableAssemblyMetaData).Name + @"
                                            (assembly_id INT, assembly_meta_data VARCHAR(1024))
                                        ";
                cmdsql.CommandTimeout = SqliteCommandTimeout;
                cmdsql.ExecuteNonQuery();
            }

            // The Assemblies view supplies the assembly ids; fetching it first lets its ViewName
            // be used in the FROM clause below.
            BackupView bvView = m_BackupViews.GetView(ViewAssemblies);
            m_BackupViews.EnsureTableLoaded(TableSysObjValues);
            // Index on objid and valnum for the LEFT JOIN below, which picks the valnum 2,
            // subobjid 1 row of each assembly.
            m_BackupViews.CreateIndexOnTable(TableSysObjValues, new string[] { "objid", "valnum" });

            {
                IDbCommand cmdSQLSRC = m_BackupViews.GetCommand();
                // The LEFT JOIN keeps assemblies whose image row is absent; they arrive with a
                // NULL data column and are skipped in the loop.
                cmdSQLSRC.CommandText = @"SELECT 
                        a.assembly_id AS assembly_id,
                        s.imageval AS data
                      FROM " + bvView.ViewName + @" a
                      LEFT JOIN sysobjvalues AS s ON s.objid = a.assembly_id AND s.valnum=2 AND subobjid=1";
                cmdSQLSRC.CommandTimeout = SqliteCommandTimeout;

                DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmdSQLSRC, cmdSQLSRC.ExecuteReader());

                string insertSql = "INSERT INTO " + GetTableName(TableAssemblyMetaData).Name + @" VALUES(@assembly_id,@assembly_meta_data)";

                StartTransaction();

                while (rs.Read())
                {
                    // Int32.MinValue is the default passed to GetInt and is treated as no id; such
                    // rows are skipped.
                    int assemblyId = DatabaseHelperResultSet.GetInt(rs, "assembly_id", true, Int32.MinValue);
                    if (assemblyId == Int32.MinValue)
                        continue;

                    // Whatever comes back, a null array, an empty array or one starting with 0
                    // (the shape of the one-byte default passed here) is skipped before any load
                    // is attempted.
                    byte[] assemblyData = DatabaseHelperResultSet.GetByteArray(rs, "data", false, new byte[1]);

                    if (assemblyData == null || assemblyData.Length == 0 || assemblyData[0] == 0)
                        continue;

                    string metaData;
                    // A failed load stores an empty string rather than skipping the row, so every
                    // assembly whose image passed the checks above gets exactly one metadata row.
                    try
                    {
                        AssemblyName reflectAssembly = Assembly.ReflectionOnlyLoad(assemblyData).GetName();
                        metaData = (reflectAssembly.FullName + ", processorarchitecture=" + reflectAssembly.ProcessorArchitecture.ToString()).ToLower();
                    }
                    catch
                    {
                        // not an assembly in IL
                        metaData = "";
                    }

                    {
                        IDbCommand cmd = m_BackupViews.GetCommand();
                        SQLiteCommand cmdSql = cmd as SQLiteCommand;

                        cmdSql.CommandText = insertSql;
                        cmdSql.Parameters.AddWithValue("@assembly_id", assemblyId);
                        cmdSql.Parameters.AddWithValue("@assembly_meta_data", metaData);
                        cmdSql.CommandTimeout = SqliteCommandTimeout;
                        cmdSql.ExecuteNonQuery();
                    }
                }

                // Commits all inserts of the loop in one step; the reader is closed afterwards.
                Commit();

                rs.Close();
            }
        }

        /// <summary>
        /// Decodes the identity seed, increment and last value that syscolpars stores as a byte
        /// blob in idtval, and writes them per table id and column id for the IdentityColumns view.
        /// </summary>
        private void PopulateIDColsLookup()
        {
            if (m_PopulateIDColsLookup)
                return;

            m_PopulateIDColsLookup = true;
            using (IDbCommand cmdsql = m_BackupViews.GetCommand())
            {
                // In SQLite a declared type of IDENTITY or BOOL contains none of INT, CHAR, CLOB,
                // TEXT, BLOB, REAL, FLOA or DOUB, so those columns get NUMERIC affinity and keep
                // the decoded numbers as numbers.
                cmdsql.CommandText = @"
                                            CREATE TABLE " + GetTableName(TableIdColsLookup).Name + @"
                                            (id INT, colid INT, seed IDENTITY, increment IDENTITY, last_value IDENTITY, unknown2 BOOL)
                                        ";
                cmdsql.CommandTimeout = SqliteCommandTimeout;
                cmdsql.ExecuteNonQuery();
            }

            string insertSql = "INSERT INTO " + GetTableName(TableIdColsLookup).Name + " VALUES(@id,@colid, @seed,@increment,@last_value,@unknown2)";
            // Index on idtval for the IS NOT NULL filter of the query below.
            m_BackupViews.CreateIndexOnTable(TableSysColPars, new string[] { "idtval" });

            {
                IDbCommand cmd = m_BackupViews.GetCommand();
                // Only columns that have an identity blob are read; the loop then picks a decoding
                // by the blob's length.
                cmd.CommandText = "SELECT cp.id AS id, cp.colid AS colid,cp.idtval AS idtval FROM syscolpars cp WHERE cp.idtval IS NOT NULL";
                cmd.CommandTimeout = SqliteCommandTimeout;

                DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());
                
                StartTransaction();
                while (rs.Read())
                {
                    int id = DatabaseHelperResultSet.GetInt(rs, "id", true, Int32.MinValue);
                    int colId = DatabaseHelperResultSet.GetInt(rs, "colid", true, Int32.MinValue);
                    // Rows lacking either id are skipped, since the IdentityColumns view joins on
                    // id and colid together.
                    if (id == Int32.MinValue || colId == Int32.MinValue)
                        continue;

                    // A blob equal to the one-byte default {0} is treated as no value and skipped;
                    // every other blob is inserted, decoded or not.
                    byte[] idtval = DatabaseHelperResultSet.GetByteArray(rs, "idtval", false, new byte[1]);

                    if (idtval.Length == 1 && idtval[0] == 0)
                        continue;

                    {
                        IDbCommand cmd2 = m_BackupViews.GetCommand();
                        SQLiteCommand cmdSql = cmd2 as SQLiteCommand;

                        cmdSql.CommandText = insertSql;
                        cmdSql.Parameters.AddWithValue("@id", id);
                        cmdSql.Parameters.AddWithValue("@colid", colId);
                        
                        // Each known layout is three values of equal width followed by one flag
                        // byte, stored as last value, increment, seed: 4 = 3*1+1, 7 = 3*2+1, 13 =
                        // 3*4+1 and 25 = 3*8+1. In the 4-byte form each value is one byte, so {5,
                        // 1, 1, 0} gives last_value 5, increment 1, seed 1 and flag 0.
                        if (idtval.Length == 4)
                        {
                            cmdSql.Parameters.AddWithValue("@seed", idtval[2]);
                            cmdSql.Parameters.AddWithValue("@increment", idtval[1]);
                            cmdSql.Parameters.AddWithValue("@last_value", idtval[0]);
                            cmdSql.Parameters.AddWithValue("@unknown2", idtval[3]);
                        }
                        else if (idtval.Length == 7)
                        {
                            // Two-byte values read with BitConverter in the platform's byte order;
                            // offsets 0, 2 and 4 give last_value, increment and seed, and byte 6
                            // is the flag.
                            cmdSql.Parameters.AddWithValue("@seed", BitConverter.ToInt16(idtval, 4));
                            cmdSql.Parameters.AddWithValue("@increment", BitConverter.ToInt16(idtval, 2));
                            cmdSql.Parameters.AddWithValue("@last_value", BitConverter.ToInt16(idtval, 0));
                            cmdSql.Parameters.AddWithValue("@unknown2", BitConverter.ToBoolean(idtval, 6));
                        }
                        else if (idtval.Length == 13)
                        {
                            cmdSql.Parameters.AddWithValue("@seed", BitConverter.ToInt32(idtval, 8));
                            cmdSql.Parameters.AddWithValue("@increment", BitConverter.ToInt32(idtval, 4));
                            cmdSql.Parameters.AddWithValue("@last_value", BitConverter.ToInt32(idtval, 0));
                            cmdSql.Parameters.AddWithValue("@unknown2", BitConverter.ToBoolean(idtval, 12));
                        }
                        else if (idtval.Length == 25)
                        {
                            // Eight-byte values read as Int64 at offsets 0, 8 and 16, with the
                            // flag in byte 24.
                            cmdSql.Parameters.AddWithValue("@seed", BitConverter.ToInt64(idtval, 16));
                            cmdSql.Parameters.AddWithValue("@increment", BitConverter.ToInt64(idtval, 8));
                            cmdSql.Parameters.AddWithValue("@last_value", BitConverter.ToInt64(idtval, 0));
                            cmdSql.Parameters.AddWithValue("@unknown2", BitConverter.ToBoolean(idtval, 24));
                        }
                        else if (idtval.Length == 61)
                        {
                            // The 61-byte form is three 20-byte slots plus a flag byte, and a
                            // 4-byte integer is read 4 bytes into each slot (offsets 4, 24 and
                            // 44). When the seed at 44 equals the value at 4, last_value is stored
                            // as NULL, otherwise the value at 4: seed 1 with value 1 gives NULL,
                            // seed 1 with value 7 gives 7.
                            int v1 = BitConverter.ToInt32(idtval, 44);
                            int v2 = BitConverter.ToInt32(idtval, 4);
                            cmdSql.Parameters.AddWithValue("@seed", v1);
                            cmdSql.Parameters.AddWithValue("@increment", BitConverter.ToInt32(idtval, 24));
                            cmdSql.Parameters.AddWithValue("@last_value", v1 == v2 ? null : (object)v2);
                            cmdSql.Parameters.AddWithValue("@unknown2", BitConverter.ToBoolean(idtval, 60));
                        }
                        else
                        {
                            // Any other length falls back to seed 1, increment 1, last value 1 and
                            // flag false, so the column still appears in the view with numbers
                            // rather than NULLs.
                            cmdSql.Parameters.AddWithValue("@seed", 1);
                            cmdSql.Parameters.AddWithValue("@increment", 1);
                            cmdSql.Parameters.AddWithValue("@last_value", 1);
                            cmdSql.Parameters.AddWithValue("@unknown2", false);
                        }
                        cmdSql.CommandTimeout = SqliteCommandTimeout;
                        cmdSql.ExecuteNonQuery();
                    }
                }
                rs.Close();
                Commit();
            }
        }

        /// <summary>
        /// Copies the list from SysPals.GetSysPalValues into a SQLite table of (value, class,
        /// name). TriggerEvents, Events, ForeignKeys and InternalTables join it on class and
        /// integer value to get descriptive names. It is internal rather than private, so code
        /// outside this class may also call it.
        /// </summary>
        internal void PopulateSysPalValues()
        {

            if (m_PopulatedSysPalValues)
                return;
            m_PopulatedSysPalValues = true;
            using (IDbCommand cmdsql = m_BackupViews.GetCommand())
            {
                cmdsql.CommandText = @"
                                            CREATE TABLE " + GetTableName(TableSysPalValues).Name + @"
                                            (value INT, class VARCHAR(8), name VARCHAR(128))
                                        ";
                cmdsql.CommandTimeout = SqliteCommandTimeout;
                cmdsql.ExecuteNonQuery();
            }

            string insertSql = "INSERT INTO " + GetTableName(TableSysPalValues).Name + @" VALUES(@value,@class,@name)";

            StartTransaction();
            // Every entry is inserted inside one transaction, each on its own command with the
            // shared insert text.
            foreach (SysPalValuesObj obj in SysPals.GetSysPalValues())
            {
                IDbCommand cmd = m_BackupViews.GetCommand();
                SQLiteCommand cmdSql = cmd as SQLiteCommand;

                cmdSql.CommandText = insertSql;
                cmdSql.Parameters.AddWithValue("@value", obj.value);
                cmdSql.Parameters.AddWithValue("@class", obj.cls);
                cmdSql.Parameters.AddWithValue("@name", obj.name);
                cmdSql.CommandTimeout = SqliteCommandTimeout;
                cmdSql.ExecuteNonQuery();
            }
            Commit();
        }

        /// <summary>
        /// Same pattern as PopulateSysPalValues, but value is VARCHAR(8) so it can hold type codes;
        /// InternalTables joins it on class 'OBTY' against sysschobjs.type and FileGroups on 'DSTY'
        /// against sysclsobjs.type.
        /// </summary>
        private void PopulateSysPalNames()
        {
            if (m_PopulatedSysPalNames)
                return;
            m_PopulatedSysPalNames = true;
            using (IDbCommand cmdsql = m_BackupViews.GetCommand())
            {
                cmdsql.CommandText = @"
                                            CREATE TABLE " + GetTableName(TableSysPalNames).Name + @"
                                            (value VARCHAR(8), class VARCHAR(8), name VARCHAR(128))
                                        ";
                cmdsql.CommandTimeout = SqliteCommandTimeout;
                cmdsql.ExecuteNonQuery();
            }

            string insertSql = "INSERT INTO " + GetTableName(TableSysPalNames).Name + @" VALUES(@value,@class,@name)";

            StartTransaction();
            foreach (SysPalNamesObj obj in SysPals.GetSysPalNames())
            {
                IDbCommand cmd = m_BackupViews.GetCommand();
                SQLiteCommand cmdSql = cmd as SQLiteCommand;

                cmdSql.CommandText = insertSql;
                cmdSql.Parameters.AddWithValue("@value", obj.value);
                cmdSql.Parameters.AddWithValue("@class", obj.cls);
                cmdSql.Parameters.AddWithValue("@name", obj.name);
                cmdSql.CommandTimeout = SqliteCommandTimeout;
                cmdSql.ExecuteNonQuery();
            }
            Commit();
        }
        
        /// <summary>
        /// Wraps the array entry with schema "sys" in an SCTableName whose Name callers splice into
        /// SQL. Valid ids run from 0 to 41; a larger one throws IndexOutOfRangeException, and 0
        /// yields an empty table name.
        /// </summary>
        internal override ITableName GetTableName(int tableSql2005)
        {
            return new SCTableName(s_SchemaNameSQL2005, s_SystemTableNamesSQL2005[tableSql2005]);
        }

        /// <summary>
        /// Retrieves the name of the given schema
        /// </summary>
        /// <param name="schemaid">The id of the schema</param>
        internal override String SCHEMA_NAME(int schemaid)
        {
            // Reads the Schemas view by schema_id, which as an int is written straight into the
            // SQL text. Returns the first matching name, or null when no row matches or the name
            // is NULL.
            BackupView viewSysContexts = this.m_BackupViews.GetView(ViewSchemas);

            IDbCommand cmd = this.m_BackupViews.GetCommand();
            cmd.CommandText = "SELECT name FROM " + viewSysContexts.ViewName + " WHERE schema_id = " + schemaid;
            cmd.CommandTimeout = SqliteCommandTimeout;
            DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());

            string name = null;
            if (rs.Read())
            {
                name = DatabaseHelperResultSet.GetString(rs, "name", false, null);
            }

            rs.Close();

            return name;
        }

        internal override String DB_NAME()
        {
            // Takes the name from the backup set currently open on the connection rather than from
            // any catalog view; PopulateSynonymsTable compares synonym targets against this value.
            string name = this.m_BackupViews.Connection.CurrentBackupSet.DatabaseName;

            return name;
        }

        /// <summary>
        /// Retrieves the ID of the given schema
        /// </summary>
        /// <param name="schema">The name of the schema</param>
        internal override int SCHEMA_ID(string schema)
        {

            // Binds the name as a parameter and returns schema_id of the first matching row, or -1
            // when none matches or the value is NULL; PopulateSynonymsTable relies on that -1 to
            // retry with other letter cases.
            BackupView viewSysContexts = this.m_BackupViews.GetView(ViewSchemas);

            IDbCommand cmd = this.m_BackupViews.GetCommand();
            SQLiteCommand cmdSql = cmd as SQLiteCommand;
            cmdSql.CommandText = "SELECT schema_id FROM " + viewSysContexts.ViewName + " WHERE name = @schema";
            cmdSql.Parameters.AddWithValue("@schema", schema);
            cmdSql.CommandTimeout = SqliteCommandTimeout;
            DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());

            int schemaID = -1;
            if (rs.Read())
            {
                schemaID = DatabaseHelperResultSet.GetInt(rs, "schema_id", false, (int)-1);
            }

            rs.Close();

            return schemaID;
        }

        /// <summary>
        /// Retrieves the ID of an object with the given name in the given schema
        /// </summary>
        /// <param name="objectName">The name of the object</param>
        /// <param name="schemaid">The object's schema</param>
        internal override object OBJECT_ID(string objectName, int schemaid)
        {
            // Returns object_id as the boxed value read, or null when no object matches or its id
            // is DBNull, so a caller can bind the result directly as a parameter.
            BackupView viewSysObjects = this.m_BackupViews.GetView(ViewObjects);

            IDbCommand cmd = this.m_BackupViews.GetCommand();
            SQLiteCommand cmdSql = cmd as SQLiteCommand;

            // COLLATE NOCASE is attached to the name comparison, so the name matches regardless
            // of letter case.
            cmdSql.CommandText = "SELECT object_id from " + viewSysObjects.ViewName + " where name = @name COLLATE NOCASE and schema_id = @schema_id";
            cmdSql.Parameters.AddWithValue("@name", objectName);
            cmdSql.Parameters.AddWithValue("@schema_id", schemaid);
            cmdSql.CommandTimeout = SqliteCommandTimeout;
            DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());

            object objectid = null;
            if (rs.Read())
            {
                objectid = rs["object_id"];
                if (objectid == DBNull.Value)
                    objectid = null;
            }

            rs.Close();

            return objectid;
        }

        /// <summary>
        /// Retrieves the name of the given user
        /// </summary>
        /// <param name="uid">The user id</param>
        internal override String USER_NAME(int uid)
        {
            // The Users view is a plain SELECT over the users lookup table, so names returned here
            // come from the rows PopulateUsersTable wrote. Returns the first name for the uid, or
            // null when none matches.
            BackupView viewSysUsers = this.m_BackupViews.GetView(ViewUsers);

            IDbCommand cmd = this.m_BackupViews.GetCommand();
            cmd.CommandText = "SELECT name FROM " + viewSysUsers.ViewName + " WHERE uid = " + uid;
            cmd.CommandTimeout = SqliteCommandTimeout;
            DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());

            string name = null;
            if (rs.Read())
            {
                name = DatabaseHelperResultSet.GetString(rs, "name", false, null);
            }

            rs.Close();

            return name;
        }

        /// <summary>
        /// Get view name.
        /// </summary>
        /// <param name="view">The view.</param>
        internal override string GetViewName(int view)
        {
            // Maps each supported view type to a fixed SQLite view name with the SC_CTB2005_
            // prefix, which GetSqlCmd uses in CREATE VIEW. Any value without a case throws
            // NotSupportedException, so a view type added to the enum needs a case here and one in
            // GetSqlCmd.
            switch ((BackupViewTypesSql2005)view)
            {
                case BackupViewTypesSql2005.XmlSchemaNamespaces:
                    return "SC_CTB2005_xml_schema_namespaces";
                case BackupViewTypesSql2005.XmlSchemaFacets:
                    return "SC_CTB2005_xml_schema_facets";
                case BackupViewTypesSql2005.XmlSchemaModelGroups:
                    return "SC_CTB2005_xml_schema_model_groups";
                case BackupViewTypesSql2005.XmlSchemaComponentPlacements:
                    return "SC_CTB2005_xml_schema_component_placements";
                case BackupViewTypesSql2005.XmlSchemaCollections:
                    return "SC_CTB2005_xml_schema_collections";
                case BackupViewTypesSql2005.XmlSchemaComponents:
                    return "SC_CTB2005_xml_schema_components";
                case BackupViewTypesSql2005.Schemas:
                    return "SC_CTB2005_schemas";
                case BackupViewTypesSql2005.DatabasePrincipals:
                    return "SC_CTB2005_database_principals";
                case BackupViewTypesSql2005.ExtendedProperties:
                    return "SC_CTB2005_extended_properties";
                // AllObjects has a name of its own although GetSqlCmd defines it as SELECT * over
                // the Objects view.
                case BackupViewTypesSql2005.AllObjects:
                    return "SC_CTB2005_all_objects";
                case BackupViewTypesSql2005.Modules:
                    return "SC_CTB2005_sql_modules";
                case BackupViewTypesSql2005.AssemblyModules:
                    return "SC_CTB2005_assembly_modules";
                case BackupViewTypesSql2005.Assemblies:
                    return "SC_CTB2005_assemblies";
                case BackupViewTypesSql2005.Objects:
                    return "SC_CTB2005_objects";
                // The _dollar names hold the wider forms that the plain Objects,
                // ServiceMessageTypes, ServiceContracts, Services, Columns and Parameters views
                // select from.
                case BackupViewTypesSql2005.ObjectsDollar:
                    return "SC_CTB2005_objects_dollar";
                case BackupViewTypesSql2005.SysComments:
                    return "SC_CTB2005_syscomments";
                case BackupViewTypesSql2005.ComputedColumns:
                    return "SC_CTB2005_computed_columns";
                case BackupViewTypesSql2005.SysNumberedProcedures:
                    return "SC_CTB2005_numbered_procedures";
                case BackupViewTypesSql2005.AssemblyReferences:
                    return "SC_CTB2005_assembly_references";
                case BackupViewTypesSql2005.AssemblyFiles:
                    return "SC_CTB2005_assembly_files";
                case BackupViewTypesSql2005.AsymmetricKeys:
                    return "SC_CTB2005_asymmetric_keys";
                case BackupViewTypesSql2005.Tables:
                    return "SC_CTB2005_tables";
                case BackupViewTypesSql2005.FullTextIndexes:
                    return "SC_CTB2005_full_text_indexes";
                case BackupViewTypesSql2005.FullTextCatalogs:
                    return "SC_CTB2005_full_text_catalogs";
                case BackupViewTypesSql2005.Indexes:
                    return "SC_CTB2005_indexes";
                case BackupViewTypesSql2005.DataSpaces:
                    return "SC_CTB2005_data_spaces";
                case BackupViewTypesSql2005.Types:
                    return "SC_CTB2005_types";
                case BackupViewTypesSql2005.ServiceMessageTypes:
                    return "SC_CTB2005_service_message_types";
                case BackupViewTypesSql2005.ServiceMessageTypesDollar:
                    return "SC_CTB2005_service_message_types_dollar";
                case BackupViewTypesSql2005.ServiceContracts:
                    return "SC_CTB2005_service_contracts";
                case BackupViewTypesSql2005.ServiceContractsDollar:
                    return "SC_CTB2005_service_contracts_dollar";
                case BackupViewTypesSql2005.Services:
                    return "SC_CTB2005_services";
                case BackupViewTypesSql2005.ServicesDollar:
                    return "SC_CTB2005_services_dollar";
                case BackupViewTypesSql2005.RemoteServiceBindings:
                    return "SC_CTB2005_remote_service_bindings";
                case BackupViewTypesSql2005.Routes:
                    return "SC_CTB2005_routes";
                case BackupViewTypesSql2005.PartitionSchemes:
                    return "SC_CTB2005_partition_schemes";
                case BackupViewTypesSql2005.PartitionFunctions:
                    return "SC_CTB2005_partition_functions";
                case BackupViewTypesSql2005.SymmetricKeys:
                    return "SC_CTB2005_symmetric_keys";
                case BackupViewTypesSql2005.Certificates:
                    return "SC_CTB2005_certificates";
                case BackupViewTypesSql2005.ColumnsDollar:
                    return "SC_CTB2005_columns_dollar";
                case BackupViewTypesSql2005.Columns:
                    return "SC_CTB2005_columns";                
                case BackupViewTypesSql2005.Parameters:
                    return "SC_CTB2005_parameters";
                case BackupViewTypesSql2005.ParametersDollar:
                    return "SC_CTB2005_parameters_dollar";    
                case BackupViewTypesSql2005.Triggers:
                    return "SC_CTB2005_triggers";
                case BackupViewTypesSql2005.EventNotifications:
                    return "SC_CTB2005_event_notifications";
                case BackupViewTypesSql2005.ServiceQueues:
                    return "SC_CTB2005_service_queues";
                case BackupViewTypesSql2005.Users:
                    return "SC_CTB2005_users";
                case BackupViewTypesSql2005.DatabasePermissions:
                    return "SC_CTB2005_database_permissions";
                case BackupViewTypesSql2005.DefaultConstraints:
                    return "SC_CTB2005_default_constraints";
                case BackupViewTypesSql2005.CheckConstraints:
                    return "SC_CTB2005_check_sonstraints";
                case BackupViewTypesSql2005.ServiceContractMessageUsages:
                    return "SC_CTB2005_service_contract_message_usages";
                case BackupViewTypesSql2005.TriggerEvents:
                    return "SC_CTB2005_trigger_events";
                case BackupViewTypesSql2005.Events:
                    return "SC_CTB2005_events";
                case BackupViewTypesSql2005.IdentityColumns:
                    return "SC_CTB2005_identity_columns";
                case BackupViewTypesSql2005.FullTextIndexColumns:
                    return "SC_CTB2005_full_text_index_columns";
                case BackupViewTypesSql2005.ForeignKeys:
                    return "SC_CTB2005_foreign_keys";
                case BackupViewTypesSql2005.ForeignKeyColumns:
                    return "SC_CTB2005_foreign_key_columns";
                case BackupViewTypesSql2005.DatabaseRoleMembers:
                    return "SC_CTB2005_database_role_members";
                case BackupViewTypesSql2005.PartitionRangeValues:
                    return "SC_CTB2005_partition_range_values";
                case BackupViewTypesSql2005.DestinationDataSpaces:
                    return "SC_CTB2005_destination_data_spaces";
                case BackupViewTypesSql2005.InternalTables:
                    return "SC_CTB2005_internal_tables";
                case BackupViewTypesSql2005.FileGroups:
                    return "SC_CTB2005_file_groups";
                case BackupViewTypesSql2005.ServiceContractUsages:
                    return "SC_CTB2005_service_contract_usages";
                case BackupViewTypesSql2005.Stats:
                    return "SC_CTB2005_stats";
                case BackupViewTypesSql2005.StatsColumns:
                    return "SC_CTB2005_stat_columns";
                case BackupViewTypesSql2005.Synonyms:
                    return "SC_CTB2005_synonyms";
                case BackupViewTypesSql2005.AssemblyTypes:
                    return "SC_CTB2005_assembly_types";
                case BackupViewTypesSql2005.ParameterXmlSchemaCollectionUsages:
                    return "SC_CTB2005_param_xml_schema_collection_usages";
                case BackupViewTypesSql2005.PartitionParameters:
                    return "SC_CTB2005_partition_parameters";
                case BackupViewTypesSql2005.IndexColumns:
                    return "SC_CTB2005_index_columns";
                case BackupViewTypesSql2005.XmlIndexes:
                    return "SC_CTB2005_xml_indexes";
                // Names the view over the one-row table built by PopulateCountLookupTable rather
                // than over a backup table.
                case BackupViewTypesSql2005.CountLookupTable:
                    return "SC_CTB2005_count_lookup";
                case BackupViewTypesSql2005.KeyContraints:
                    return "SC_CTB2005_key_constraints";
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// For each synonym (type 'SN') records its bracketed target name and, when the target lies
        /// in this database, the object id it resolves to. The Synonyms view LEFT JOINs the result
        /// on object_id to add referencing and base_object_name.
        /// </summary>
        private void PopulateSynonymsTable()
        {
            if (m_PopulatedSynonymsTable)
                return;

            m_PopulatedSynonymsTable = true;

            using (IDbCommand cmd = m_BackupViews.GetCommand())
            {
                cmd.CommandText = @"
                                            CREATE TABLE " + GetTableName(TableSynonymsLookup).Name + @"
                                            (object_id INT, referencing INT, base_object_name VARCHAR(1035))
                                        ";
                cmd.CommandTimeout = SqliteCommandTimeout;
                cmd.ExecuteNonQuery();
            }

            // ObjectsDollar supplies object ids and schema ids; the LEFT JOIN below fetches the
            // target name from sysobjvalues, so a synonym with no stored name gives NULL and is
            // skipped in the loop.
            BackupView bvView = m_BackupViews.GetView(ViewObjectsDollar);
            m_BackupViews.EnsureTableLoaded(TableSysObjValues);
            m_BackupViews.CreateIndexOnTable(TableSysObjValues, new string[] { "objid", "valclass" });

            {
                IDbCommand cmd = m_BackupViews.GetCommand();
                cmd.CommandText =
                        @"SELECT 
                        o.object_id AS object_id,  
                        o.schema_id AS schema_id,
                        v.value AS base_object_name 
                    FROM " + bvView.ViewName + @" o  
                    LEFT JOIN sysobjvalues v ON v.valclass = 4 AND v.objid = o.object_id AND v.subobjid = 0 AND v.valnum = 0  
                    WHERE o.type = 'SN'";
                cmd.CommandTimeout = SqliteCommandTimeout;

                DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());

                // The transaction also spans the SCHEMA_ID and OBJECT_ID queries run per row,
                // which use other commands while this reader stays open.
                StartTransaction();
                // Read once; every target's database part is compared to it with case-sensitive
                // string equality.
                string dbName = DB_NAME();

                string insertSql = "INSERT INTO " + GetTableName(TableSynonymsLookup).Name + " values(@object_id,@referencing,@base_object_name)";

                while (rs.Read())
                {
                    int objectId = DatabaseHelperResultSet.GetInt(rs, "object_id", false, Int32.MinValue);
                    if (objectId == Int32.MinValue)
                        continue;

                    byte[] b = DatabaseHelperResultSet.GetByteArray(rs, "base_object_name", false, null);
                    if (b == null)
                        continue;

                    // The stored bytes are decoded as ASCII, so any byte above 127 becomes '?' in
                    // obn.
                    string obn = new ASCIIEncoding().GetString(b);
                    object refObjID;
                    string refDB = null;
                    string refSchema = null;
                    string refObj = null;
                    // end marks the last character of the part being scanned, numParts counts
                    // closing brackets seen so far, and numDots counts dots since the last opening
                    // bracket.
                    int end = obn.Length - 1;
                    int numDots = 0, numParts = 0;

                    // Scans right to left so the last bracketed part is always the object. For
                    // '[db].[dbo].[t]': the first bracket pair gives refObj 't'; after one dot the
                    // second pair has numParts 2 and numDots 1, giving refSchema 'dbo'; the third
                    // pair gives refDB 'db'. For '[db]..[t]' the second pair follows two dots and
                    // becomes refDB, leaving no schema. Only text inside brackets is captured.
                    for (int i = obn.Length - 1; i >= 0; i--)
                    {
                        if (obn[i] == ']')
                        {
                            end = i - 1;
                            numParts++;
                        }
                        else if (obn[i] == '[')
                        {
                            if (numParts == 1)
                                refObj = obn.Substring(i + 1, end - i);
                            else if (numParts == 2)
                            {
                                if (numDots == 1)
                                    refSchema = obn.Substring(i + 1, end - i);
                                else if (numDots == 2)
                                    refDB = obn.Substring(i + 1, end - i);
                            }
                            else if (numParts == 3)
                                refDB = obn.Substring(i + 1, end - i);
                            // Resetting after each opening bracket makes numDots count only the
                            // dots between two parts, which is how '[a].[b]' and '[a]..[b]' are
                            // told apart.
                            numDots = 0;
                        }
                        else if (obn[i] == '.')
                            numDots++;
                    }

                    // A target in another database is stored with a NULL referencing id; a target
                    // with no database part, or one naming this database exactly, is resolved
                    // locally.
                    if (refDB != null && refDB != dbName)
                    {
                        refObjID = null;
                    }
                    else
                    {
                        int schema_id = -1;
                        if (!string.IsNullOrEmpty(refSchema))
                        {
                            // Up to three SCHEMA_ID attempts: the name as written, then
                            // lowercased, then uppercased, stopping at the first id other than -1.
                            // 'DBO' that fails as written is retried as 'dbo' on the second pass.
                            for (int j = 0; j < 3 && schema_id == -1; j++)
                            {
                                schema_id = SCHEMA_ID(refSchema);
                                if (schema_id == -1)
                                {
                                    if (j == 0)
                                        refSchema = refSchema.ToLower();
                                    else if (j == 1)
                                        refSchema = refSchema.ToUpper();
                                }
                            }
                        }
                        else
                            schema_id = DatabaseHelperResultSet.GetInt(rs, "schema_id", false, -1);

                        if (schema_id == -1)
                        {
                            // An unresolved schema leaves referencing NULL and the row is still
                            // inserted.
                            refObjID = null;
                        }
                        else
                            refObjID = OBJECT_ID(refObj, schema_id);
                    }

                    {
                        IDbCommand cmd2 = m_BackupViews.GetCommand();
                        SQLiteCommand cmdSql = cmd2 as SQLiteCommand;

                        cmdSql.CommandText = insertSql;
                        cmdSql.Parameters.AddWithValue("@object_id", objectId);
                        // refObjID is either the boxed id returned by OBJECT_ID or null, and
                        // base_object_name keeps the full decoded text, brackets included.
                        cmdSql.Parameters.AddWithValue("@referencing", refObjID);
                        cmdSql.Parameters.AddWithValue("@base_object_name", obn);
                        cmdSql.ExecuteNonQuery();
                    }
                }
                Commit();
                rs.Close();
            }
        }

        /// <summary>
        /// Populate the users table
        /// </summary>
        private void PopulateUsersTable()
        {
            // Builds an old-style users table from sysowners, one row per principal, with status
            // and the is* flags derived from the first letter of the principal type and from
            // status bit 1. The Users view is SELECT * over this table.
            if (m_PopulatedUsersTable)
                return;
            m_PopulatedUsersTable = true;

            using (IDbCommand cmd = m_BackupViews.GetCommand())
            {
                cmd.CommandText = @"
                                            CREATE TABLE " + GetTableName(TableUsersLookup).Name + @"
                                            (uid INT, status INT, name VARCHAR(128), sid VARCHAR(400), roles VARCHAR(2048), createdate DATETIME, 
                                             updatedate DATETIME, altuid INT, password VARCHAR(256),gid INT, environ VARCHAR(255), hasdbaccess INT,
                                            islogin INT, isntname INT, isntgroup INT, isntuser INT, issqluser INT, isaliased INT, issqlrole INT, 
                                            isapprole INT)
                                        ";
                cmd.CommandTimeout = SqliteCommandTimeout;
                cmd.ExecuteNonQuery();
            }

            // All three source tables are loaded before indexing; the queries below join sysprivs
            // on grantee and type and syssingleobjrefs on depid, depsubid and class.
            m_BackupViews.EnsureTableLoaded(TableSysOwners);
            m_BackupViews.EnsureTableLoaded(TableSysPrivs);
            m_BackupViews.EnsureTableLoaded(TableSysSingleObjRefs);

            m_BackupViews.CreateIndexOnTable(TableSysOwners, new string[] { "id", "type" });
            m_BackupViews.CreateIndexOnTable(TableSysPrivs, new string[] { "grantee, type" });
            m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "depsubid", "class" });

            string insertSql = "INSERT INTO " + GetTableName(TableUsersLookup).Name + @" VALUES( @uid, @status, @name, @sid, @roles, @createdate, @updatedate, @altuid, @password, @gid, @environ, 
                                            @hasdbaccess, @islogin, @isntname, @isntgroup, @isntuser, @issqluser, @isaliased, @issqlrole, @isapprole)";

            // Three queries cover the type values without overlap: 'L' rows take altuid from
            // references of class 72, 'R' rows from class 51, and every other type gets NULL. Each
            // LEFT JOINs sysprivs for a 'CO' entry with grantor 1, whose state later decides
            // hasdbaccess.
            string[] cmds = {
                @"SELECT 
                            u.id AS uid,  
                            u.type AS type,
                            u.status AS status,
                            u.name AS name,
                            u.sid AS sid,
                            u.created AS createdate,
                            u.modified as updatedate,
                            r.indepid AS altuid,
                            p.state AS state 
                         FROM sysowners u  
                         LEFT JOIN sysprivs p ON p.class = 0 AND p.id = 0 AND p.subid = 0 AND p.grantee = u.id AND p.grantor = 1 AND p.type = 'CO'  
                         LEFT JOIN syssingleobjrefs r ON r.depid = u.id AND r.depsubid = 0 AND r.class = 72
                         WHERE u.type = 'L'
                         ",@"SELECT 
                            u.id AS uid,  
                            u.type AS type,
                            u.status AS status,
                            u.name AS name,
                            u.sid AS sid,
                            u.created AS createdate,
                            u.modified as updatedate,
                            r.indepid AS altuid,
                            p.state AS state
                         FROM sysowners u  
                         LEFT JOIN sysprivs p ON p.class = 0 AND p.id = 0 AND p.subid = 0 AND p.grantee = u.id AND p.grantor = 1 AND p.type = 'CO'  
                         LEFT JOIN syssingleobjrefs r ON r.depid = u.id AND r.depsubid = 0 AND r.class = 51
                         WHERE u.type = 'R'"
                ,@"SELECT 
                            u.id AS uid,  
                            u.type AS type,
                            u.status AS status,
                            u.name AS name,
                            u.sid AS sid,
                            u.created AS createdate,
                            u.modified as updatedate,
                            NULL AS altuid,
                            p.state AS state
                         FROM sysowners u  
                         LEFT JOIN sysprivs p ON p.class = 0 AND p.id = 0 AND p.subid = 0 AND p.grantee = u.id AND p.grantor = 1 AND p.type = 'CO'  
                         WHERE u.type NOT IN ('L','R')"
            };

            // One transaction spans all three queries; each reader is closed before the next query
            // opens.
            StartTransaction();
            
            foreach (string cmdStr in cmds)
            {
                IDbCommand cmd = m_BackupViews.GetCommand();
                cmd.CommandText = cmdStr;
                cmd.CommandTimeout = SqliteCommandTimeout;
                DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());

                while (rs.Read())
                {
                    int uid = DatabaseHelperResultSet.GetInt(rs, "uid", false, Int32.MinValue);
                    if (uid == Int32.MinValue)
                        continue;

                    IDbCommand cmd2 = m_BackupViews.GetCommand();
                    SQLiteCommand cmdSql = cmd2 as SQLiteCommand;

                    cmdSql.CommandText = insertSql;
                    
                    // Only the first letter of type is examined, so a value padded with a trailing
                    // space still matches.
                    String dbType = DatabaseHelperResultSet.GetString(rs, "type", false, "");
                    int dbStatus = DatabaseHelperResultSet.GetInt(rs, "status", false, 0);
                    
                    int status;
                    // status: U gives 12, G gives 4, A gives 32, L gives 16 plus 12 when status
                    // bit 1 is set, anything else 0. Type 'L' with stored status 3 gives 16 + (3 &
                    // 1) * 12 = 28; with status 2 it gives 16.
                    if (dbType.StartsWith("U"))
                    {
                        status = 12;
                    }
                    else if (dbType.StartsWith("G"))
                    {
                        status = 4;
                    }
                    else if (dbType.StartsWith("A"))
                    {
                        status = 32;
                    }
                    else if (dbType.StartsWith("L"))
                    {
                        status = 16 + ((dbStatus & 1) * 12);
                    }
                    else
                    {
                        status = 0;
                    }

                    String state = DatabaseHelperResultSet.GetString(rs, "state", false, "");

                    // isntname and isntuser are both 1 for U, 1 and 0 for G, both equal to status
                    // bit 1 for L, and 0 for every other type.
                    int isntname, isntuser;
                    if (dbType.StartsWith("U"))
                    {
                        isntname = 1;
                        isntuser = 1;
                    }
                    else if (dbType.StartsWith("G"))
                    {
                        isntname = 1;
                        isntuser = 0;
                    }
                    else if (dbType.StartsWith("L"))
                    {
                        isntname = dbStatus & 1;
                        isntuser = dbStatus & 1;
                    }
                    else
                    {
                        isntname = 0;
                        isntuser = 0;
                    }
                    cmdSql.Parameters.AddWithValue("@uid", uid);
                    cmdSql.Parameters.AddWithValue("@status", status);
                    cmdSql.Parameters.AddWithValue("@name", rs["name"]);
                    cmdSql.Parameters.AddWithValue("@sid", rs["sid"]);
                    // roles, password and environ are always NULL, and gid is the uid only for G
                    // rows and 0 otherwise.
                    cmdSql.Parameters.AddWithValue("@roles", null);
                    cmdSql.Parameters.AddWithValue("@createdate", rs["createdate"]);
                    cmdSql.Parameters.AddWithValue("@updatedate", rs["updatedate"]);
                    cmdSql.Parameters.AddWithValue("@altuid", rs["altuid"]);
                    cmdSql.Parameters.AddWithValue("@password", null);
                    cmdSql.Parameters.AddWithValue("@gid", dbType.StartsWith("G") ? uid : 0);
                    cmdSql.Parameters.AddWithValue("@environ", null);
                    // hasdbaccess is 1 when the joined 'CO' state starts with G or W; with no such
                    // row the state defaults to an empty string and gives 0.
                    cmdSql.Parameters.AddWithValue("@hasdbaccess", state.StartsWith("G") || state.StartsWith("W") ? 1 : 0);
                    // islogin is 0 only for A and R. Each remaining is* flag is 1 exactly for one
                    // letter: G for isntgroup, S for issqluser, L for isaliased, R for issqlrole
                    // and A for isapprole.
                    cmdSql.Parameters.AddWithValue("@islogin", dbType.StartsWith("A") || dbType.StartsWith("R") ? 0 : 1);
                    cmdSql.Parameters.AddWithValue("@isntname", isntname);
                    cmdSql.Parameters.AddWithValue("@isntgroup", dbType.StartsWith("G") ? 1 : 0);
                    cmdSql.Parameters.AddWithValue("@isntuser", isntuser);
                    cmdSql.Parameters.AddWithValue("@issqluser", dbType.StartsWith("S") ? 1 : 0);
                    cmdSql.Parameters.AddWithValue("@isaliased", dbType.StartsWith("L") ? 1 : 0);
                    cmdSql.Parameters.AddWithValue("@issqlrole", dbType.StartsWith("R") ? 1 : 0);
                    cmdSql.Parameters.AddWithValue("@isapprole", dbType.StartsWith("A") ? 1 : 0);
                    cmdSql.CommandTimeout = SqliteCommandTimeout;
                    cmdSql.ExecuteNonQuery();
                }
                rs.Close();
            }
            Commit();
        }

        /// <summary>
        /// Stores one number, the sum of COUNT(*) over five views fetched by id. The
        /// CountLookupTable view selects it, so the total is fixed when the table is first built.
        /// </summary>
        private void PopulateCountLookupTable()
        {
            if (m_PopulatedCountLookupTable)
                return;

            m_PopulatedCountLookupTable = true;

            using (IDbCommand cmdsql = m_BackupViews.GetCommand())
            {
                cmdsql.CommandText = @"
                                            CREATE TABLE " + GetTableName(TableCountLookup).Name + @"
                                            (count INT)
                                        ";
                cmdsql.CommandTimeout = SqliteCommandTimeout;
                cmdsql.ExecuteNonQuery();
            }

            BackupView bvViewSysscl = m_BackupViews.GetView(ViewObjects);
            // Views 42, 51, 29 and 18 are addressed by raw id; each must be obtainable from
            // GetView for its count to be taken.
            BackupView bvViewXMLColl = m_BackupViews.GetView(42);
            BackupView bvViewAssemblies = m_BackupViews.GetView(51);
            BackupView bvViewPrincipals = m_BackupViews.GetView(29);
            BackupView bvViewCertificates = m_BackupViews.GetView(18);

            // Running total; a count that GetInt cannot read adds its default 0. Counts of 10, 2,
            // 1, 5 and 0 store 18.
            int countSqlTypes = 0;

            {
                IDbCommand cmd = m_BackupViews.GetCommand();
                cmd.CommandText = "SELECT COUNT(*) AS count from " + bvViewSysscl.ViewName;
                cmd.CommandTimeout = SqliteCommandTimeout;
                DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());
                if (rs.Read())
                {
                    countSqlTypes += DatabaseHelperResultSet.GetInt(rs, "count", false, 0);
                }
                rs.Close();
            }

            {
                IDbCommand cmd = m_BackupViews.GetCommand();
                cmd.CommandText = "SELECT COUNT(*) AS count from " + bvViewXMLColl.ViewName;
                cmd.CommandTimeout = SqliteCommandTimeout;
                DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());
                if (rs.Read())
                {
                    countSqlTypes += DatabaseHelperResultSet.GetInt(rs, "count", false, 0);
                }
                rs.Close();
            }

            {
                IDbCommand cmd = m_BackupViews.GetCommand();
                cmd.CommandText = "SELECT COUNT(*) AS count from " + bvViewAssemblies.ViewName;
                cmd.CommandTimeout = SqliteCommandTimeout;
                DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());
                if (rs.Read())
                {
                    countSqlTypes += DatabaseHelperResultSet.GetInt(rs, "count", false, 0);
                }
                rs.Close();
            }

            {
                IDbCommand cmd = m_BackupViews.GetCommand();
                cmd.CommandText = "SELECT COUNT(*) AS count from " + bvViewPrincipals.ViewName;
                cmd.CommandTimeout = SqliteCommandTimeout;
                DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());
                if (rs.Read())
                {
                    countSqlTypes += DatabaseHelperResultSet.GetInt(rs, "count", false, 0);
                }
                rs.Close();
            }

            {
                IDbCommand cmd = m_BackupViews.GetCommand();
                cmd.CommandText = "SELECT COUNT(*) AS count from " + bvViewCertificates.ViewName;
                cmd.CommandTimeout = SqliteCommandTimeout;
                DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());
                if (rs.Read())
                {
                    countSqlTypes += DatabaseHelperResultSet.GetInt(rs, "count", false, 0);
                }
                rs.Close();
            }

            // A single insert with no StartTransaction around it; together with the flag, this
            // leaves exactly one row after a successful run.
            string insertSql = "INSERT INTO " + GetTableName(TableCountLookup).Name + " VALUES(@count)";

            {
                IDbCommand cmd = m_BackupViews.GetCommand();
                SQLiteCommand cmdSql = cmd as SQLiteCommand;

                cmdSql.CommandText = insertSql;
                cmdSql.Parameters.AddWithValue("@count", countSqlTypes);
                cmdSql.CommandTimeout = SqliteCommandTimeout;
                cmdSql.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// For each asymmetric key builds a binary SID from a fixed 12-byte prefix followed by the
        /// key's thumbprint, plus its string form, and stores both by key id for the AsymmetricKeys
        /// view.
        /// </summary>
        private void PopulateAsymmetricKeysMetaData()
        {
            if (m_PopulatedAsymmetricKeyMetaData)
                return;
            m_PopulatedAsymmetricKeyMetaData = true;

            using (IDbCommand cmdsql = m_BackupViews.GetCommand())
            {
                cmdsql.CommandText = @"
                                            CREATE TABLE " + GetTableName(TableAsymKeysLookup).Name + @"
                                            (id INT, sid BLOB, string_sid varchar(256))
                                        ";
                cmdsql.CommandTimeout = SqliteCommandTimeout;
                cmdsql.ExecuteNonQuery();
            }

            m_BackupViews.EnsureTableLoaded(TableSysAsymKeys);

            {
                IDbCommand cmd = m_BackupViews.GetCommand();
                cmd.CommandText = "SELECT id,thumbprint FROM " + GetTableName(TableSysAsymKeys).Name;
                cmd.CommandTimeout = SqliteCommandTimeout;
                DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());

                StartTransaction();

                string insertSql = "INSERT INTO " + GetTableName(TableAsymKeysLookup).Name + " VALUES(@id,@sid,@string_sid)";

                while (rs.Read())
                {

                    int id = DatabaseHelperResultSet.GetInt(rs, "id", false, Int32.MinValue);
                    if (id == Int32.MinValue)
                        continue;

                    byte[] thumbprint = DatabaseHelperResultSet.GetByteArray(rs, "thumbprint", false, null);

                    // The prefix fills the first 12 bytes and the thumbprint follows, so a 20-byte
                    // thumbprint gives a 32-byte SID. The prefix differs from the one in
                    // PopulateCertMetaData only in its ninth byte.
                    byte[] sidPrefix = new byte[] { 1, 6, 0, 0, 0, 0, 0, 9, 2, 0, 0, 0 };
                    byte[] sid = new byte[thumbprint.Length + 12];
                    Buffer.BlockCopy(sidPrefix, 0, sid, 0, 12);
                    Buffer.BlockCopy(thumbprint, 0, sid, 12, thumbprint.Length);
                    // SecurityIdentifier parses the bytes from offset 0, and ToString gives the
                    // textual 'S-' form stored next to the binary SID; bytes that do not form a
                    // valid SID make the constructor throw.
                    SecurityIdentifier sec = new SecurityIdentifier(sid, 0);
                    string string_sid = sec.ToString();

                    {
                        IDbCommand cmd2 = m_BackupViews.GetCommand();
                        SQLiteCommand cmdSql = cmd2 as SQLiteCommand;

                        cmdSql.CommandText = insertSql;
                        cmdSql.Parameters.AddWithValue("@id", id);
                        cmdSql.Parameters.AddWithValue("@sid", sid);
                        cmdSql.Parameters.AddWithValue("@string_sid", string_sid);
                        cmdSql.CommandTimeout = SqliteCommandTimeout;
                        cmdSql.ExecuteNonQuery();
                    }
                }
                rs.Close();

                Commit();
            }
        }

        /// <summary>
        /// Builds the certificate lookup: the same SID construction as for asymmetric keys, plus
        /// issuer, serial number, subject and validity dates parsed from each certificate blob by
        /// ProcessCertData. The Certificates view LEFT JOINs the result on id.
        /// </summary>
        private void PopulateCertMetaData()
        {
            if (m_PopulatedCertMetaData)
                return;
            m_PopulatedCertMetaData = true;

            using (IDbCommand cmdsql = m_BackupViews.GetCommand())
            {
                cmdsql.CommandText = @"
                                            CREATE TABLE " + GetTableName(TableCertsLookup).Name + @"
                                            (id INT, issuer_name varchar(128) , cert_serial_number varchar(64), subject varchar(128), expiry_date datetime, start_date datetime, sid BLOB, string_sid varchar(256))
                                        ";
                cmdsql.CommandTimeout = SqliteCommandTimeout;
                cmdsql.ExecuteNonQuery();
            }

            m_BackupViews.EnsureTableLoaded(TableSysCerts);

            {
                IDbCommand cmd = m_BackupViews.GetCommand();
                cmd.CommandText = "SELECT id,cert,thumbprint FROM " + GetTableName(TableSysCerts).Name;
                cmd.CommandTimeout = SqliteCommandTimeout;

                DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());

                StartTransaction();

                string insertSql = "INSERT INTO " + GetTableName(TableCertsLookup).Name + " VALUES(@id,@issuer_name,@cert_serial_number,@subject,@expiry_date,@start_date,@sid,@string_sid)";

                while (rs.Read())
                {
                    int id = DatabaseHelperResultSet.GetInt(rs, "id", false, Int32.MinValue);
                    if (id == Int32.MinValue)
                        continue;

                    byte[] certData = DatabaseHelperResultSet.GetByteArray(rs, "cert", false, null);

                    // Certificates without a blob get no lookup row. The Certificates view then
                    // returns NULL for their lookup columns.
                    if (certData == null)
                        continue;

                    byte[] thumbprint = DatabaseHelperResultSet.GetByteArray(rs, "thumbprint", false, null);

                    // This prefix has 1 in its ninth byte where the asymmetric-key prefix has 2;
                    // the rest of the construction is the same.
                    byte[] sidPrefix = new byte[] { 1, 6, 0, 0, 0, 0, 0, 9, 1, 0, 0, 0 };
                    byte[] sid = new byte[thumbprint.Length + 12];
                    Buffer.BlockCopy(sidPrefix, 0, sid, 0, 12);
                    Buffer.BlockCopy(thumbprint, 0, sid, 12, thumbprint.Length);
                    SecurityIdentifier sec = new SecurityIdentifier(sid, 0);
                    string string_sid = sec.ToString();

                    string issuerName;
                    string certSerialNumber;
                    string subject;
                    DateTime expiryDate;
                    DateTime startDate;

                    // All five outputs come from fixed offsets in certData; if a date field does
                    // not parse, DateTime.ParseExact throws and the exception leaves this method.
                    ProcessCertData(certData, out issuerName, out certSerialNumber, out subject, out expiryDate, out startDate);

                    {
                        IDbCommand cmd2 = m_BackupViews.GetCommand();
                        SQLiteCommand cmdSql = cmd2 as SQLiteCommand;

                        cmdSql.CommandText = insertSql;
                        cmdSql.Parameters.AddWithValue("@id", id);
                        cmdSql.Parameters.AddWithValue("@issuer_name", issuerName);
                        cmdSql.Parameters.AddWithValue("@cert_serial_number", certSerialNumber);
                        cmdSql.Parameters.AddWithValue("@subject", subject);
                        cmdSql.Parameters.AddWithValue("@expiry_date", expiryDate);
                        cmdSql.Parameters.AddWithValue("@start_date", startDate);
                        cmdSql.Parameters.AddWithValue("@sid", sid);
                        cmdSql.Parameters.AddWithValue("@string_sid", string_sid);
                        cmdSql.CommandTimeout = SqliteCommandTimeout;
                        cmdSql.ExecuteNonQuery();
                    }
                }

                rs.Close();

                Commit();
            }
        }

        /// <summary>
        /// Walks a certificate blob by byte offsets, each step reading a length byte and skipping
        /// the field it describes. The order is: serial length at 14 and serial bytes from 15; a
        /// field whose length byte follows; a skip of 15 or 11 bytes; the issuer; a 12-character
        /// start date; an expiry date 15 bytes later; another 15-or-11 skip; the subject.
        /// </summary>
        private static void ProcessCertData(byte[] certData, out string issuerName, out string certSerialNumber, out string subject, out DateTime expiryDate, out DateTime startDate)
        {
            // Every read below seeks to an absolute offset first, so the stream position left by
            // earlier reads never matters.
            MemoryStream certStream = new MemoryStream(certData);

            byte[] lengthByte = new byte[1];
            certStream.Seek(14, SeekOrigin.Begin);
            certStream.Read(lengthByte, 0, 1);
            // The byte at offset 14 gives the serial length n, and the n bytes starting at offset
            // 15 are the serial.
            byte[] serialBytes = new byte[lengthByte[0]];
            certStream.Seek(15, SeekOrigin.Begin);
            certStream.Read(serialBytes, 0, lengthByte[0]);

            StringBuilder serialSB = new StringBuilder(64, 64);

            for (int i = 0; i < serialBytes.Length; i++)
            {
                // {0:x} writes each byte in lowercase hex without zero padding, so bytes 0x0A,
                // 0xFF, 0x03 become 'a ff 3 ' before the trailing space is trimmed. The builder's
                // maximum capacity is 64, so text longer than 64 characters makes Append throw.
                serialSB.Append(String.Format("{0:x}", serialBytes[i]));
                serialSB.Append(" ");
            }

            certSerialNumber = serialSB.ToString(0, serialSB.Length - 1); //remove the trailing space

            // Offset of the next length byte: past the length byte at 14, the n serial bytes and
            // two more bytes. A 16-byte serial gives 14 + 16 + 2 = 32.
            int lengthOffSet = 14 + lengthByte[0] + 2;

            byte[] length2Byte = new byte[1];
            certStream.Seek(lengthOffSet, SeekOrigin.Begin);
            certStream.Read(length2Byte, 0, 1);
            // Skips the field whose length sits at lengthOffSet, plus two bytes; a length of 13
            // read at offset 32 moves the offset to 47.
            lengthOffSet += length2Byte[0] + 2;

            byte[] signOrMultiByte = new byte[1];
            certStream.Seek(lengthOffSet, SeekOrigin.Begin);
            certStream.Read(signOrMultiByte, 0, 1);

            // A 0x81 byte at the new offset means 15 bytes are skipped, any other value 11; the
            // same test is repeated before the subject.
            if (signOrMultiByte[0] == 0x81)
            {
                lengthOffSet += 15;
            }
            else
            {
                lengthOffSet += 11;
            }

            byte[] lengthIssuerByte = new byte[1];
            certStream.Seek(lengthOffSet, SeekOrigin.Begin);
            certStream.Read(lengthIssuerByte, 0, 1);

            // The issuer text starts one byte after its length byte, unless that next byte is
            // 0x00, in which case it is skipped as well and the text is read as UTF-16.
            lengthOffSet++;

            byte[] stringIdentifierByte = new byte[1];
            byte[] issuerBytes = new byte[lengthIssuerByte[0]];
            certStream.Seek(lengthOffSet, SeekOrigin.Begin);
            certStream.Read(stringIdentifierByte, 0, 1);

            // A leading zero byte selects the two-byte decoding; the stringIdentifierByte buffer
            // is reused for the subject's marker.
            bool unicode = (stringIdentifierByte[0] == 0x00);

            if (unicode)
            {
                lengthOffSet++;
            }
            certStream.Seek(lengthOffSet, SeekOrigin.Begin);
            certStream.Read(issuerBytes, 0, issuerBytes.Length);

            if (unicode)
            {
                issuerBytes[issuerBytes.Length - 1] = 0; // Important to prevent last characters being chopped when converting.
                issuerName = new UnicodeEncoding().GetString(issuerBytes);
                // Undoes the marker skip so the advance below is measured from the byte after the
                // length byte in both branches.
                lengthOffSet--;
            }
            else
                issuerName = Utils.GetSqlServer2005UTFString(issuerBytes);

            // Moves past the issuer bytes and four more to the start date; an issuer length of 20
            // read at offset 60 leaves the offset at 61 + 20 + 4 = 85.
            lengthOffSet += lengthIssuerByte[0] + 4;

            byte[] startDateByte = new byte[12];
            certStream.Seek(lengthOffSet, SeekOrigin.Begin);
            certStream.Read(startDateByte, 0, 12);
            // The 12 bytes are decoded and parsed strictly as two-digit year, month, day, hour,
            // minute and second under the invariant culture; any other shape throws
            // FormatException.
            startDate = DateTime.ParseExact(Utils.GetSqlServer2005UTFString(startDateByte), "yyMMddHHmmss", CultureInfo.InvariantCulture);

            // The expiry date starts 15 bytes after the start date: its 12 characters plus 3
            // bytes.
            lengthOffSet += 15;

            byte[] expiryDateByte = new byte[12];
            certStream.Seek(lengthOffSet, SeekOrigin.Begin);
            certStream.Read(expiryDateByte, 0, 12);
            //the following is needed, as the dates are returned in 2 differing formats depending on the cert
            if (!DateTime.TryParseExact(Utils.GetSqlServer2005UTFString(expiryDateByte), "yyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out expiryDate))
                expiryDate = DateTime.ParseExact(Utils.GetSqlServer2005UTFString(expiryDateByte), "yyyyMMddHHmm", CultureInfo.InvariantCulture);

            // Two-digit years go through the invariant calendar's two-digit-year window, which can
            // place a distant expiry in the previous century; any expiry year below 1990 is moved
            // forward by 100 years.
            if (expiryDate.Year < 1990)
                expiryDate = expiryDate.AddYears(100);

            // Past the expiry date: 12 characters plus 2 bytes, landing on the byte tested for
            // 0x81 below.
            lengthOffSet += 14;

            signOrMultiByte = new byte[1];
            certStream.Seek(lengthOffSet, SeekOrigin.Begin);
            certStream.Read(signOrMultiByte, 0, 1);

            if (signOrMultiByte[0] == 0x81)
            {
                lengthOffSet += 15;
            }
            else
            {
                lengthOffSet += 11;
            }

            byte[] lengthSubjectByte = new byte[1];
            certStream.Seek(lengthOffSet, SeekOrigin.Begin);
            certStream.Read(lengthSubjectByte, 0, 1);

            lengthOffSet++;

            certStream.Seek(lengthOffSet, SeekOrigin.Begin);
            certStream.Read(stringIdentifierByte, 0, 1);

            // Same marker check as for the issuer; no offset correction follows because nothing is
            // read after the subject.
            unicode = (stringIdentifierByte[0] == 0x00);
            if (unicode)
            {
                lengthOffSet++;
            }

            byte[] SubjectBytes = new byte[lengthSubjectByte[0]];
            certStream.Seek(lengthOffSet, SeekOrigin.Begin);
            certStream.Read(SubjectBytes, 0, SubjectBytes.Length);

            if (unicode)
            {
                SubjectBytes[SubjectBytes.Length - 1] = 0; // Important to prevent last characters being chopped when converting.
                subject = new UnicodeEncoding().GetString(SubjectBytes);
            }
            else
                subject = Utils.GetSqlServer2005UTFString(SubjectBytes);
        }

        /// <summary>
        /// Splits every sysobjvalues row into source tables: the open table, which the module,
        /// column and constraint views join, and from major version 10 an other table for the
        /// remaining rows. Each image is decoded as UTF-16 or through
        /// Utils.GetSqlServer2005UTFString, or kept as bytes when the owning object is encrypted.
        /// ComputedColumns, SysNumberedProcedures, SysComments, Modules, DefaultConstraints and
        /// CheckConstraints call it before returning their SQL.
        /// </summary>
        protected void PopulateSQLSRC()
        {
            if (m_PopulatedSQLSRC)
                return;

            m_PopulatedSQLSRC = true;

            // sysobjvalues is loaded before the SELECT below; sysschobjs is only LEFT JOINed, so
            // rows without an owning object still arrive, with NULL flags.
            m_BackupViews.EnsureTableLoaded(TableSysObjValues);

            using (IDbCommand cmdsql = m_BackupViews.GetCommand())
            {
                cmdsql.CommandText = @"
                                            CREATE TABLE " + GetTableName(TableSqlSrcOpen).Name + @"
                                            (id INT, number INT, colid INT, status INT, uses_quoted_identifier INT, text varchar(4000), imageval BLOB)
                                        ";
                cmdsql.CommandTimeout = SqliteCommandTimeout;
                cmdsql.ExecuteNonQuery();
            }

            // MajorVersion is cast to int; at 10 and above the second table is created, and the
            // loop below only routes rows to it in that case.
            if ((int)m_BackupViews.MajorVersion >= 10)
            {
                using (IDbCommand cmdsql = m_BackupViews.GetCommand())
                {
                    cmdsql.CommandText = @"
                                            CREATE TABLE " + GetTableName(TableSqlSrcOther).Name + @"
                                            (id INT, valclass INT, number INT, colid INT, status INT, uses_quoted_identifier INT, text varchar(4000), imageval BLOB)
                                        ";
                    cmdsql.CommandTimeout = SqliteCommandTimeout;
                    cmdsql.ExecuteNonQuery();
                }
            }

            {
                IDbCommand cmdSQLSRC = m_BackupViews.GetCommand();

                // Bits 524288 and 65536 of sysschobjs.status become 0/1 columns; the second
                // decides whether a row's text is stored decoded or as raw bytes.
                cmdSQLSRC.CommandText = @"SELECT 
                                    sov.objid AS objid, 
                                    sov.valclass AS valclass,
                                    sov.subobjid AS subobjid,
                                    sov.valnum AS valnum,
                                    sov.imageval AS imageval,
                                    ((so.status & 524288)=524288) AS uses_quoted_identifier,
                                    ((so.status & 65536) =65536) AS is_encrypted
                                FROM " + GetTableName(TableSysObjValues).Name + @" sov LEFT JOIN " + GetTableName(TableSysSchObjs).Name + " AS so ON so.id = sov.objid";
                cmdSQLSRC.CommandTimeout = SqliteCommandTimeout;

                DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmdSQLSRC, cmdSQLSRC.ExecuteReader());

                StartTransaction();

                while (rs.Read())
                {
                    bool putInOther = false;

                    // A NULL flag from the LEFT JOIN reads as the default 0, so such rows are
                    // handled as not encrypted.
                    bool encrypted = DatabaseHelperResultSet.GetInt(rs, "is_encrypted", false, 0) == 1;
                    int id = DatabaseHelperResultSet.GetInt(rs, "objid", false, Int32.MinValue);
                    byte valclass = DatabaseHelperResultSet.GetByte(rs, "valclass", false, 0);
                    int subobjid = DatabaseHelperResultSet.GetInt(rs, "subobjid", false, 0);

                    // Routing: valclass 1 with an id, or valclass 2 with subobjid above 0, goes to
                    // the open table. Any other row goes to the other table when the major version
                    // is 10 or more and is dropped otherwise; valclass 2 with subobjid 0 is
                    // dropped on version 9 and routed to the other table on version 10.
                    if (id == Int32.MinValue || valclass != 1)
                    {
                        if (valclass != 2 || subobjid <= 0)
                        {
                            if ((int)m_BackupViews.MajorVersion < 10)
                                continue;
                            putInOther = true;
                        }
                    }

                    int number = DatabaseHelperResultSet.GetInt(rs, "valnum", false, 0);
                    // For open-table rows with valclass 1, valnum 0 and subobjid 1 the stored
                    // number becomes 0, the key Modules joins on (c.number = 0); subobjid above 1
                    // is kept, matching the SysNumberedProcedures join on v.subobjid > 1. valnum
                    // itself is never stored.
                    if (!putInOther && number == 0 && valclass == 1 && subobjid == 1)
                        subobjid = 0;

                    byte[] imageval = DatabaseHelperResultSet.GetByteArray(rs, "imageval", false, null);

                    // Rows with no image bytes are not stored at all.
                    if (imageval != null)
                    {
                        // Three encodings: encrypted objects keep raw bytes in imageval with NULL
                        // text; an image longer than 2 bytes whose second byte is 0 is read as
                        // UTF-16, since ASCII-range characters in UTF-16 have a zero high byte
                        // ('C' is 0x43 0x00); anything else goes through
                        // Utils.GetSqlServer2005UTFString. Every call passes colid 1 and status 0.
                        if (encrypted)
                            ExecuteSQLSRCCmd(m_BackupViews.GetCommand(), putInOther, valclass, id, subobjid, 1, 0, rs["uses_quoted_identifier"], null, imageval);
                        else if (imageval.Length > 2 && imageval[1] == 0)
                            ExecuteSQLSRCCmd(m_BackupViews.GetCommand(), putInOther, valclass, id, subobjid, 1, 0, rs["uses_quoted_identifier"], new UnicodeEncoding().GetString(imageval), null);
                        else
                            ExecuteSQLSRCCmd(m_BackupViews.GetCommand(), putInOther, valclass, id, subobjid, 1, 0, rs["uses_quoted_identifier"], Utils.GetSqlServer2005UTFString(imageval), null);
                    }
                }
                rs.Close();
                Commit();
            }
        }

        private void ExecuteSQLSRCCmd(IDbCommand cmd, bool putInOther, byte valclass, int id, int number, int colid, int status, object uqi, string text, byte[] imageVal)
        {
            string sql;
            SQLiteCommand cmdSql = cmd as SQLiteCommand;

            if (!putInOther)
                sql = "INSERT INTO " + GetTableName(TableSqlSrcOpen).Name + " VALUES(@id,@number,@colid,@status,@uses_quoted_identifier,@text,@image_val)";
            else
                sql = "INSERT INTO " + GetTableName(TableSqlSrcOther).Name + " VALUES(@id,@valclass,@number,@colid,@status,@uses_quoted_identifier,@text,@image_val)";

            cmdSql.CommandText = sql;
            cmdSql.Parameters.AddWithValue("@id", id);
            if (putInOther)
                cmdSql.Parameters.AddWithValue("@valclass", valclass);
            cmdSql.Parameters.AddWithValue("@number", number);
            cmdSql.Parameters.AddWithValue("@colid", colid);
            cmdSql.Parameters.AddWithValue("@status", status);
            cmdSql.Parameters.AddWithValue("@uses_quoted_identifier", uqi);
            // At each call in PopulateSQLSRC exactly one of text and imageVal is non-null.
            cmdSql.Parameters.AddWithValue("@text", text);
            cmdSql.Parameters.AddWithValue("@image_val", imageVal);
            cmdSql.CommandTimeout = SqliteCommandTimeout;
            cmdSql.ExecuteNonQuery();
        }

        /// <summary>
        /// Returns the CREATE VIEW statement for one view type after creating the indexes its joins
        /// use and filling any helper table it reads. Cases that read another view fetch it through
        /// m_BackupViews.GetView and splice its ViewName into the SQL. An unsupported type throws
        /// NotSupportedException.
        /// </summary>
        internal override string GetSqlCmd(int view)
        {
            BackupViewTypesSql2005 viewType = (BackupViewTypesSql2005)view;

            switch (viewType)
            {
                case BackupViewTypesSql2005.XmlSchemaNamespaces:
                    {
                        // The view selects syssingleobjrefs rows of class 80 and takes the
                        // namespace name from sysqnames; the indexes cover depid with depsubid,
                        // indepid and nid.
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "depsubid" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "indepid" });
                        m_BackupViews.CreateIndexOnTable(TableSysQNames, new string[] { "nid" });

                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                    SELECT n.depid AS xml_collection_id,  
                                    q.name AS name,  
                                    n.depsubid AS xml_namespace_id   
                                    FROM syssingleobjrefs n  
                                    LEFT JOIN sysqnames q ON n.indepid = q.nid  
                                    WHERE n.class = 80";
                    }
                case BackupViewTypesSql2005.XmlSchemaFacets:
                    {
                        m_BackupViews.CreateIndexOnTable(TableSysXmlFacet, new string[] { "compid", "ord" });

                        // Reads sysxmlfacet directly, with is_fixed taken from status bit 1.
                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                 SELECT f.compid AS xml_component_id,  
                                  f.ord AS facet_id,  
                                  f.kind AS kind,
                                  ((f.status&1)=1) AS is_fixed,
                                  f.dflt AS value  
                                 FROM sysxmlfacet f";
                    }
                case BackupViewTypesSql2005.XmlSchemaModelGroups:
                    {
                        m_BackupViews.CreateIndexOnTable(TableSysXmlComponent, new string[] { "id", "xsdid" });
                        m_BackupViews.CreateIndexOnTable(TableSysXmlComponent, new string[] { "xsdid" });
                        m_BackupViews.CreateIndexOnTable(TableSysXmlComponent, new string[] { "id", "nameid", "symspace" });
                        m_BackupViews.CreateIndexOnTable(TableSysQNames, new string[] { "nid" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });

                        // Same shape as XmlSchemaComponents but limited to symspace 'M' and
                        // exposing enum as compositor; base and scoping component ids come from
                        // syssingleobjrefs classes 82 and 81.
                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT c.id AS xml_component_id,  
                                      c.xsdid AS xml_collection_id,  
                                      c.uriord AS xml_namespace_id, 
                                      c.qual AS is_qualified,
                                      q.name AS name,  
                                      c.symspace AS symbol_space,  
                                      c.kind AS kind,  
                                      c.deriv AS derivation,  
                                      b.indepid AS base_xml_component_id,  
                                      o.indepid AS scoping_xml_component_id,  
                                      c.enum AS compositor
                                     FROM sysxmlcomponent c  
                                     LEFT JOIN sysqnames q ON c.nameid = q.nid  
                                     LEFT JOIN syssingleobjrefs b ON b.depid = c.id AND b.class = 82 AND b.depsubid = 0  
                                     LEFT JOIN syssingleobjrefs o ON o.depid = c.id AND o.class = 81 AND o.depsubid = 0
                                     WHERE c.symspace = 'M'";
                    }
                case BackupViewTypesSql2005.XmlSchemaComponentPlacements:
                    {
                        m_BackupViews.CreateIndexOnTable(TableSysXmlPlacement, new string[] { "placingid", "placedid" });
                        m_BackupViews.CreateIndexOnTable(TableSysXmlPlacement, new string[] { "placingid" });
                        m_BackupViews.CreateIndexOnTable(TableSysXmlPlacement, new string[] { "placedid" });

                        // Reads sysxmlplacement directly, with is_default_fixed from status bit 1;
                        // the three indexes cover placingid, placedid and the pair.
                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT placingid AS xml_component_id,  
                                      ordinal AS placement_id,  
                                      placedid AS placed_xml_component_id,  
                                      ((status&1)=1) AS is_default_fixed,
                                      minoccur AS min_occurences,  
                                      maxoccur AS max_occurences,  
                                      defval AS default_value  
                                     FROM sysxmlplacement";
                    }
                case BackupViewTypesSql2005.XmlSchemaCollections:
                    {
                        m_BackupViews.CreateIndexOnTable(TableSysNsObjs, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysNsObjs, new string[] { "id", "class" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });

                        // Rows of sysnsobjs with class 27; the owning principal comes from
                        // syssingleobjrefs class 59.
                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT s.id AS xml_collection_id,  
                                      s.nsid AS schema_id,  
                                      r.indepid AS principal_id,  
                                      s.name AS name,  
                                      s.created AS create_date,  
                                      s.modified AS modify_date   
                                     FROM sysnsobjs s  
                                     LEFT JOIN syssingleobjrefs r ON r.depid = s.id AND r.class = 59 AND r.depsubid = 0 
                                     WHERE s.class = 27";
                    }
                case BackupViewTypesSql2005.XmlSchemaComponents:
                    {
                        m_BackupViews.CreateIndexOnTable(TableSysXmlComponent, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysXmlComponent, new string[] { "id", "xsdid" });
                        m_BackupViews.CreateIndexOnTable(TableSysXmlComponent, new string[] { "uriord" });
                        m_BackupViews.CreateIndexOnTable(TableSysXmlComponent, new string[] { "id", "nameid" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });
                        m_BackupViews.CreateIndexOnTable(TableSysQNames, new string[] { "nid" });

                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT c.id AS xml_component_id,  
                                      c.xsdid AS xml_collection_id,  
                                      c.uriord AS xml_namespace_id,  
                                      c.qual AS is_qualified,
                                      q.name AS name,  
                                      c.symspace AS symbol_space,  
                                      c.kind AS kind,    
                                      c.deriv AS derivation,  
                                      b.indepid AS base_xml_component_id,  
                                      o.indepid AS scoping_xml_component_id,
                                      c.status AS status,
                                      c.enum AS enum,
                                      c.defval AS defval
                                     FROM sysxmlcomponent c  
                                     LEFT JOIN sysqnames q ON c.nameid = q.nid  
                                     LEFT JOIN syssingleobjrefs b ON b.depid = c.id AND b.class = 82 AND b.depsubid = 0  
                                     LEFT JOIN syssingleobjrefs o ON o.depid = c.id AND o.class = 81 AND o.depsubid = 0";
                    }
                case BackupViewTypesSql2005.Schemas:
                    {
                        m_BackupViews.CreateIndexOnTable(TableSysClsObjs, new string[] { "id", "name" });
                        m_BackupViews.CreateIndexOnTable(TableSysClsObjs, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysClsObjs, new string[] { "class" });
                        m_BackupViews.CreateIndexOnTable(TableSysClsObjs, new string[] { "id", "class" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });

                        // Rows of sysclsobjs with class 50, with the principal from
                        // syssingleobjrefs class 50; SCHEMA_NAME and SCHEMA_ID query this view by
                        // schema_id and by name.
                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT s.name AS name, 
                                      s.id AS schema_id,  
                                      r.indepid AS principal_id  
                                     FROM sysclsobjs s  
                                     LEFT JOIN syssingleobjrefs r ON r.depid = s.id AND r.class = 50 AND r.depsubid = 0   
                                     WHERE s.class = 50";
                    }
                case BackupViewTypesSql2005.DatabasePrincipals:
                    {
                        m_BackupViews.CreateIndexOnTable(TableSysOwners, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysOwners, new string[] { "type" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });

                        // is_fixed_role is 1 for ids 16384 through 16399 and 0 otherwise; the type
                        // filter compares against 'L ' including its trailing space.
                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT u.name AS name,  
                                      u.id AS principal_id,  
                                      u.type AS type,  
                                      u.dfltsch AS default_schema_name,  
                                      u.created AS create_date,  
                                      u.modified AS modify_date,  
                                      r.indepid AS owning_principal_id,  
                                      u.sid AS sid,
                                      (CASE WHEN u.id >= 16384 AND u.id<16400 THEN 1 ELSE 0 END) AS is_fixed_role
                                      FROM sysowners u  
                                     LEFT JOIN syssingleobjrefs r ON r.depid = u.id AND r.class = 51 AND r.depsubid = 0   
                                     WHERE u.type <> 'L '";
                    }
                case BackupViewTypesSql2005.ExtendedProperties:
                    {
                        m_BackupViews.CreateIndexOnTable(TableSysXProps, new string[] { "id", "subid" });

                        // The value__RGVariant_ columns are passed through so the variant's type,
                        // length and binary form stay available next to value.
                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT p.class AS class,  
                                      p.id AS major_id,  
                                      p.subid AS minor_id,  
                                      p.name AS name, 
                                      p.value AS value,
                                      p.value__RGVariant_XTYPE__ AS value_type,
                                      p.value__RGVariant_PSL__ AS value_psl,
                                      p.value__RGVariant_Binary__ AS value_binary
                                     FROM sysxprops p";
                    }
                case BackupViewTypesSql2005.AllObjects:
                    {
                        BackupView bvViewSchobjs = this.m_BackupViews.GetView(ViewObjects);

                        // SELECT * over the Objects view, so AllObjects has exactly the Objects
                        // columns.
                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                    SELECT * FROM " + bvViewSchobjs.ViewName;
                    }
                // update_referential_action is (status / 4096) & 3 and delete_referential_action
                // (status / 16384) & 3; status 20480 gives 5 & 3 = 1 for update and 1 & 3 = 1 for
                // delete. SQLite divides integers to whole numbers, and bits 4096 to 32768 are
                // also read as separate flags.
                case BackupViewTypesSql2005.ObjectsDollar:
                    {
                        m_BackupViews.CreateIndexOnTable(TableSysSchObjs, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysSchObjs, new string[] { "type", "status" });
                        m_BackupViews.CreateIndexOnTable(TableSysSchObjs, new string[] { "name" });
                        m_BackupViews.CreateIndexOnTable(TableSysSchObjs, new string[] { "id", "type" });
                        m_BackupViews.CreateIndexOnTable(TableSysSchObjs, new string[] { "id", "nsclass", "pclass" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });

                        // Expands sysschobjs.status into flag columns for rows with nsclass 0 and
                        // pclass 1, taking principal_id from syssingleobjrefs class 97. One bit
                        // feeds several names: 256 yields lock_on_bulk_load, is_disabled,
                        // is_auto_executed and is_activation_enabled, and the Tables,
                        // CheckConstraints and ServiceQueues views each read the name fitting
                        // their object type.
                        return
@"CREATE VIEW " + GetViewName(view) + @"
                                    AS
                                    SELECT
	                                    scho.name AS name,
	                                    scho.id AS object_id,
	                                    sor.indepid AS principal_id,
	                                    scho.nsid AS schema_id,
	                                    scho.pid AS parent_object_id,
	                                    scho.type AS type,
	                                    scho.intprop AS property,
	                                    scho.created AS create_date,
	                                    scho.modified AS modify_date,	
	                                    ((scho.status&(1))=1) AS is_ms_shipped,
	                                    ((scho.status&(2))=2) AS is_auto_dropped,
	                                    ((scho.status&(4))=4) AS is_system_named,
 	                                    ((scho.status&(16))=16) AS is_published,
	                                    ((scho.status&(64))=64) AS is_schema_published,
	                                    ((scho.status&(256))=256) AS lock_on_bulk_load,
	                                    ((scho.status&(256))=256) AS is_disabled,
	                                    ((scho.status&(256))=256) AS is_auto_executed,
	                                    ((scho.status&(256))=256) AS is_activation_enabled,
	                                    ((scho.status&(512))=512) AS has_opaque_metadata,
	                                    ((scho.status&(512))=512) AS is_not_for_replication,
	                                    ((scho.status&(512))=512) AS is_receive_enabled,
	                                    ((scho.status&(1024))=1024) AS is_not_trusted,
	                                    ((scho.status&(1024))=1024) AS is_enqueue_enabled,
	                                    ((scho.status&(1024))=1024) AS with_check_option,
	                                    ((scho.status&(2048))=2048) AS is_retention_enabled,
 	                                    ((scho.status&(2048))=2048) AS has_unchecked_assembly_data,
	                                    (((scho.status/(4096))&(3))) AS update_referential_action,
	                                    (((scho.status/(16384))&(3))) AS delete_referential_action,
	                                    ((scho.status&(4096))=4096) AS is_replicated,
	                                    ((scho.status&(4096))=4096) AS is_execution_replicated,
	                                    ((scho.status&(8192))=8192) AS has_replication_filter,
	                                    ((scho.status&(8192))=8192) AS is_repl_serializable_only,
	                                    ((scho.status&(16384))=16384) AS is_merge_published,
	                                    ((scho.status&(16384))=16384) AS skips_repl_constraints,
	                                    ((scho.status&(32768))=32768) AS is_sync_tran_subscribed,
	                                    ((scho.status&(262144))=262144) AS uses_ansi_nulls,
                                        ((scho.status & 524288)=524288) AS uses_quoted_identifier,
	                                    ((scho.status&(2097152))=2097152) AS null_on_null_input,
	                                    ((scho.status&(1048576))=1048576) AS uses_database_collation,
	                                    ((scho.status&(16777216))=16777216) AS is_row_security_on,
	                                    ((scho.status&(33554432))=33554432) AS large_value_types_out_of_row	
                                    FROM sysschobjs scho
                                    LEFT OUTER JOIN syssingleobjrefs sor ON sor.depid = scho.id AND sor.class = 97 AND sor.depsubid = 0
                                    WHERE scho.nsclass = 0 AND scho.pclass=1
                                    ";
                    }
                case BackupViewTypesSql2005.Objects:
                    {
                        BackupView bvViewSysscl = m_BackupViews.GetView(ViewObjectsDollar);

                        // Projects eleven columns from ObjectsDollar; OBJECT_ID, AllObjects and
                        // PopulateCountLookupTable read this narrower view.
                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT name AS name, object_id AS object_id, principal_id AS principal_id, schema_id AS schema_id, parent_object_id AS parent_object_id,  
                                      type AS type, create_date AS create_date, modify_date AS modify_date,  
                                      is_ms_shipped, is_published, is_schema_published  
                                     FROM " + bvViewSysscl.ViewName;
                    }
                case BackupViewTypesSql2005.ComputedColumns:
                    {

                        // PopulateSQLSRC must run first because the view LEFT JOINs the open
                        // source table on id and number = column id; only syscolpars rows with
                        // number 0 and status bit 16 are listed.
                        PopulateSQLSRC();

                        m_BackupViews.CreateIndexOnTable(TableSysColPars, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysColPars, new string[] { "id", "colid" });
                        m_BackupViews.CreateIndexOnTable(TableSqlSrcOpen, new string[] { "id", "number" });

                        // is_nullable is 1 minus the bit-1 test, so status 0 gives 1 and status 1
                        // gives 0.
                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT s.id AS object_id,  
                                      s.name AS name,  
                                      s.colid AS column_id,  
                                      s.xtype AS system_type_id,  
                                      s.utype AS user_type_id,  
                                      s.length AS max_length,  
                                      s.prec AS precision,  
                                      s.scale AS scale,  
                                      s.collationid AS collation_id,  
                                      (1 - ((s.status & 1)=1)) AS is_nullable,  
                                      ((s.status & 2)=2) AS is_ansi_padded, 
                                      ((s.status & 8)=8) AS is_rowguidcol,  
                                      ((s.status & 4)=4) AS is_identity,  
                                      ((s.status & 32)=32) AS is_filestream, 
                                      ((s.status & 131072)=131072) AS is_replicated, 
                                      ((s.status & 262144)=262144) AS is_non_sql_subscribed,  
                                      ((s.status & 524288)=524288) AS is_merge_published,   
                                      ((s.status & 1048576)=1048576) AS is_dts_replicated,
                                      ((s.status & 2048)=2048) AS is_xml_document,    
                                      s.xmlns AS xml_collection_id,  
                                      s.dflt AS default_object_id,  
                                      s.chk AS rule_object_id,  
                                      ss.text AS definition,  
                                      ((s.status & 128)=128) AS uses_database_collation,  
                                      ((s.status & 64)=64) AS is_persisted
                                     FROM syscolpars s                  
                                     LEFT JOIN " + GetTableName(TableSqlSrcOpen).Name + @" ss
                                     ON ss.id = s.id AND ss.number = s.colid
                                     WHERE s.number = 0 AND ((s.status & 16) = 16)  
                                    ";
                    }
                case BackupViewTypesSql2005.SysNumberedProcedures:
                    {
                        // Lists valclass 1, valnum 0 rows with subobjid above 1 and joins their
                        // text on ss.number = v.subobjid, a number PopulateSQLSRC leaves unchanged
                        // for subobjid above 1.
                        PopulateSQLSRC();

                        m_BackupViews.CreateIndexOnTable(TableSysObjValues, new string[] { "objid" });
                        m_BackupViews.CreateIndexOnTable(TableSysObjValues, new string[] { "objid", "subobjid", "valclass", "valnum" });
                        m_BackupViews.CreateIndexOnTable(TableSqlSrcOpen, new string[] { "id", "number" });

                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                      v.objid AS object_id,  
                                      v.subobjid AS procedure_number,  
                                      ss.text AS definition,
                                      ss.uses_quoted_identifier AS uses_quoted_identifier
                                     FROM sysobjvalues v                                       
                                     LEFT JOIN " + GetTableName(TableSqlSrcOpen).Name + @" ss
                                     ON ss.id = v.objid AND ss.number = v.subobjid
                                     WHERE v.valclass = 1 AND v.subobjid > 1 AND v.valnum = 0";
                    }
                case BackupViewTypesSql2005.SysComments:
                    {
                        // Builds old-style comment rows in four UNION ALL branches: number 0 for
                        // C, D, R, V, X, FN, IF, TF, IS and TR objects, number 1 for P and RF
                        // objects, the column id for computed columns and the procedure number for
                        // numbered procedures. texttype is 2 + 4 * (status bit 1), so 2 or 6.
                        PopulateSQLSRC();

                        // Two of the four branches read the ComputedColumns and
                        // SysNumberedProcedures views, whose names come from GetView.
                        BackupView bvViewSysmod = m_BackupViews.GetView(ViewComputedColumns);
                        BackupView bvViewNumberedProc = m_BackupViews.GetView(ViewNumberedProcedures);

                        m_BackupViews.CreateIndexOnTable(TableSysSchObjs, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSqlSrcOpen, new string[] { "id", "colid" });
                        m_BackupViews.CreateIndexOnTable(TableSysSchObjs, new string[] { "id", "nsclass", "pclass", "type" });

                        // SQLite accepts ON after CROSS JOIN and applies it as the join condition,
                        // so each branch pairs an object only with its own source rows of colid 0
                        // or 1. Type codes are two characters, so one-letter codes carry a
                        // trailing space.
                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT o.id AS id,  
                                      0 AS number,  
                                      s.colid AS colid, 
                                      s.status AS status,  
                                      (2 + 4 * ((s.status & 1)=1)) AS texttype,  
                                      0 AS language,  
                                      (s.status & 1) AS encrypted,  
                                      0 AS compressed,  
                                      s.text AS text  
                                     FROM sysschobjs o CROSS JOIN " + GetTableName(TableSqlSrcOpen).Name + @" AS s
                                     ON s.id = o.id AND (s.colid = 0 OR s.colid = 1)
                                     WHERE o.nsclass = 0 AND o.pclass = 1  
                                      AND o.type IN ('C ','D ','R ','V ','X ','FN','IF','TF','IS','TR')
                                     UNION ALL  
                                     SELECT o.id AS id,  
                                      1 AS number,  
                                      s.colid AS colid, 
                                      s.status AS status,   
                                      (2 + 4 * ((s.status & 1)=1)) AS texttype,  
                                      0 AS language,  
                                      (s.status & 1) AS encrypted,  
                                      0 AS compressed,  
                                      s.text AS text  
                                     FROM sysschobjs o CROSS JOIN " + GetTableName(TableSqlSrcOpen).Name + @" AS s
                                     ON s.id = o.id AND (s.colid = 0 OR s.colid = 1)
                                     WHERE o.nsclass = 0 AND o.pclass = 1  
                                      AND o.type IN ('P ','RF')
                                     UNION ALL 
                                     SELECT c.object_id AS id,  
                                      c.column_id AS number,  
                                      s.colid AS colid, 
                                      s.status AS status,    
                                      (2 + 4 * ((s.status & 1)=1)) AS texttype,  
                                      0 AS language,  
                                      ((s.status & 1)=1) AS encrypted,  
                                      0 AS compressed,  
                                      s.text AS text 
                                     FROM " + bvViewSysmod.ViewName + @" c CROSS JOIN " + GetTableName(TableSqlSrcOpen).Name + @" AS s
                                     ON s.id = c.object_id AND (s.colid = c.column_id OR (s.colid = 1 AND c.column_id = 0))
                                     UNION ALL  
                                     SELECT p.object_id AS id,  
                                      p.procedure_number AS number,  
                                      s.colid AS colid, 
                                      s.status AS status,  
                                      (2 + 4 * ((s.status & 1)=1)) AS texttype,  
                                      0 AS language,  
                                      ((s.status & 1)=1) AS encrypted,  
                                      0 AS compressed,  
                                      s.text AS text 
                                     FROM " + bvViewNumberedProc.ViewName + @" p CROSS JOIN " + GetTableName(TableSqlSrcOpen).Name + @" AS s
                                     ON s.id = p.object_id AND (s.colid = p.procedure_number OR (s.colid = 1 AND p.procedure_number = 0))";
                    }
                case BackupViewTypesSql2005.Modules:
                    {
                        // Text comes from the open source table at number 0, which PopulateSQLSRC
                        // writes for valclass 1 rows with subobjid 1; execute_as_principal_id
                        // comes from syssingleobjrefs class 22.
                        PopulateSQLSRC();


                        m_BackupViews.CreateIndexOnTable(TableSysSchObjs, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysSchObjs, new string[] { "id", "pclass", "type" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });
                        m_BackupViews.CreateIndexOnTable(TableSqlSrcOpen, new string[] { "id", "number" });

                        // pclass <> 100 limits every type, as in sys.sql_modules. Rules and
                        // defaults are only included when pid = 0.
                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT o.id AS object_id, 
                                      c.text AS definition,
                                      c.imageval AS imageval,
                                      ((o.status & 262144)=262144) AS uses_ansi_nulls, 
                                      ((o.status & 524288)=524288) AS uses_quoted_identifier,   
                                      0 AS uses_native_compilation,
                                      ((o.status & 131072)=131072) AS is_schema_bound, 
                                      ((o.status & 1048576)=1048576) AS uses_database_collation,  
                                      ((o.status & 4194304)=4194304) AS is_recompiled,    
                                      ((o.status & 2097152)=2097152) AS null_on_null_input, 
                                      x.indepid AS execute_as_principal_id   
                                     FROM sysschobjs o  
                                     LEFT JOIN syssingleobjrefs x ON x.depid = o.id AND x.class = 22 AND x.depsubid = 0
                                     LEFT JOIN " + GetTableName(TableSqlSrcOpen).Name + @" c ON c.id = o.id AND c.number = 0
                                     WHERE o.pclass <> 100  
                                      AND (o.type = 'TR'  
                                       OR (o.type IN ('P ','V ','FN','IF','TF','RF','IS'))  
                                       OR (o.type IN ('R ','D ') AND o.pid = 0))";
                    }
                case BackupViewTypesSql2005.AssemblyModules:
                    {

                        // The plain JOIN to syssingleobjrefs class 11 keeps only objects that
                        // reference an assembly; class and method names come from sysobjvalues
                        // valnum 1 and 2, and only types AF, PC, FS, FT and TA are listed.
                        m_BackupViews.CreateIndexOnTable(TableSysSchObjs, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysSchObjs, new string[] { "id", "pclass", "type" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });
                        m_BackupViews.CreateIndexOnTable(TableSysObjValues, new string[] { "valclass", "objid", "valnum" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "indepid" });

                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT o.id AS object_id,  
                                      asm.indepid AS assembly_id,  
                                      v.value AS assembly_class,   
                                      m.value AS assembly_method,  
                                      ((o.status & 2097152)=2097152) AS null_on_null_input,  
                                      x.indepid AS execute_as_principal_id 
                                     FROM sysschobjs o  
                                     JOIN syssingleobjrefs asm ON asm.depid = o.id AND asm.class = 11 AND asm.depsubid = 0 
                                     LEFT JOIN sysobjvalues v ON v.valclass = 11 AND v.objid = o.id AND v.subobjid = 0 AND v.valnum = 1 
                                     LEFT JOIN sysobjvalues m ON m.valclass = 11 AND m.objid = o.id AND m.subobjid = 0 AND m.valnum = 2 
                                     LEFT JOIN syssingleobjrefs x ON x.depid = o.id AND x.class = 22 AND x.depsubid = 0   
                                     WHERE o.pclass <> 100   
                                      AND o.type IN ('AF','PC','FS','FT','TA')";
                    }
                case BackupViewTypesSql2005.Assemblies:
                    {
                        // Rows of sysclsobjs with class 10, the CLR name coming from sysqnames
                        // through syssingleobjrefs class 26. PopulateAssemblyMetaData takes its
                        // assembly ids from this view.
                        m_BackupViews.CreateIndexOnTable(TableSysClsObjs, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });
                        m_BackupViews.CreateIndexOnTable(TableSysClsObjs, new string[] { "id", "class" });
                        m_BackupViews.CreateIndexOnTable(TableSysClsObjs, new string[] { "id", "class" });
                        m_BackupViews.CreateIndexOnTable(TableSysQNames, new string[] { "nid" });

                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT s.name AS name,  
                                      r.indepid AS principal_id,  
                                      s.id AS assembly_id,  
                                      qn.name AS clr_name,  
                                      s.intprop AS permission_set,  
                                      ((s.status & 1)=1) AS is_visible,  
                                      s.created AS create_date,  
                                      s.modified AS modify_date  
                                     FROM sysclsobjs s  
                                     LEFT JOIN syssingleobjrefs r ON r.depid = s.id AND r.class = 52 AND r.depsubid = 0
                                     LEFT JOIN syssingleobjrefs cr ON cr.depid = s.id AND cr.class = 26 AND cr.depsubid = 0
                                     LEFT JOIN sysqnames qn ON qn.nid = cr.indepid  
                                     WHERE s.class = 10";
                    }
                case BackupViewTypesSql2005.AssemblyReferences:
                    {
                        // Keeps only referenced ids of 65536 and above from sysmultiobjrefs class
                        // 10.
                        m_BackupViews.CreateIndexOnTable(TableSysMultiObjRefs, new string[] { "depid", "indepid" });

                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT depid AS assembly_id,  
                                      indepid AS referenced_assembly_id  
                                     FROM sysmultiobjrefs  
                                     WHERE class = 10 AND depsubid = 0 AND indepsubid = 0
                                     AND indepid >= 65536";
                    }
                case BackupViewTypesSql2005.AssemblyFiles:
                    {
                        m_BackupViews.CreateIndexOnTable(TableSysObjValues, new string[] { "objid" });
                        m_BackupViews.CreateIndexOnTable(TableSysObjValues, new string[] { "objid", "subobjid", "valnum" });

                        // Pairs each file-name row (valnum 1) with the content row (valnum 2) of
                        // the same assembly and file id; a missing content row gives NULL content.
                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                 SELECT asm.objid AS assembly_id,  
                                  asm.value AS name,  
                                  asm.subobjid AS file_id,  
                                  f.imageval AS content  
                                 FROM sysobjvalues asm  
                                 LEFT JOIN sysobjvalues f ON f.valclass = 10 AND f.objid = asm.objid AND f.subobjid = asm.subobjid AND f.valnum = 2  
                                 WHERE asm.valclass = 10 AND asm.valnum = 1";
                    }
                case BackupViewTypesSql2005.AsymmetricKeys:
                    {
                        // Fills the key SID table first so sid and string_sid can be LEFT JOINed
                        // by id; the owner comes from reference class 64 and attested_by from
                        // sysobjvalues valclass 34.
                        PopulateAsymmetricKeysMetaData();

                        m_BackupViews.CreateIndexOnTable(TableSysAsymKeys, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });
                        m_BackupViews.CreateIndexOnTable(TableSysObjValues, new string[] { "objid", "valclass" });
                        return "CREATE VIEW " + GetViewName(view) + @" AS 
                                    SELECT a.name AS name,  
                                      r.indepid AS principal_id,  
                                      a.id AS asymmetric_key_id,  
                                      a.encrtype AS pvt_key_encryption_type,  
                                      a.thumbprint AS thumbprint,  
                                      a.algorithm AS algorithm,   
                                      a.bitlength AS key_length, 
                                      akmd.sid AS sid,
                                      akmd.string_sid AS string_sid,
                                      a.pukey AS public_key,  
                                      v.value AS attested_by  
                                     FROM sysasymkeys a  
                                     LEFT JOIN syssingleobjrefs r ON r.depid = a.id AND r.class = 64 AND r.depsubid = 0  
                                     LEFT JOIN sysobjvalues v ON v.valclass = 34 AND v.objid = a.id AND v.subobjid = 0 AND v.valnum = 0
                                     LEFT JOIN " + GetTableName(TableAsymKeysLookup).Name + @" AS akmd ON akmd.id = a.id 
                                    ";
                    }
                case BackupViewTypesSql2005.Tables:
                    {
                        // Reads ObjectsDollar rows of type 'U ' and adds the lob data space and
                        // text-in-row limit from sysidxstats rows with indid at most 1, plus the
                        // filestream reference of class 42; max_column_id_used is the object's
                        // property value.
                        BackupView bvViewAllObjects = m_BackupViews.GetView(ViewObjectsDollar);

                        m_BackupViews.CreateIndexOnTable(TableSysIdxStats, new string[] { "id", "indid" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });

                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                      o.name AS name, 
                                      o.object_id AS object_id, 
                                      o.principal_id AS principal_id, 
                                      o.schema_id AS schema_id, 
                                      o.parent_object_id AS parent_object_id,  
                                      o.type AS type,  
                                      o.create_date AS create_date, 
                                      o.modify_date AS modify_date,  
                                      o.is_ms_shipped AS is_ms_shipped, 
                                      o.is_published AS is_published, 
                                      o.is_schema_published AS is_schema_published,  
                                      lob.lobds AS lob_data_space_id,  
                                      rfs.indepid AS filestream_data_space_id,  
                                      o.property AS max_column_id_used,  
                                      o.lock_on_bulk_load AS lock_on_bulk_load, 
                                      o.uses_ansi_nulls AS uses_ansi_nulls, 
                                      o.is_replicated AS is_replicated, 
                                      o.has_replication_filter AS has_replication_filter,  
                                      o.is_merge_published AS is_merge_published, 
                                      o.is_sync_tran_subscribed AS is_sync_tran_subscribed, 
                                      o.has_unchecked_assembly_data AS has_unchecked_assembly_data,  
                                      lob.intprop AS text_in_row_limit,  
                                      o.large_value_types_out_of_row AS  large_value_types_out_of_row 
                                     FROM " + bvViewAllObjects.ViewName + @" o  
                                     LEFT JOIN sysidxstats lob ON lob.id = o.object_id AND lob.indid <= 1  
                                     LEFT JOIN syssingleobjrefs rfs ON rfs.depid = o.object_id AND rfs.class = 42 AND rfs.depsubid = 0   
                                     WHERE o.type = 'U '";
                    }
                case BackupViewTypesSql2005.FullTextIndexes:
                    {
                        // Fills the four-row state table first. The join key 1 + (status & 3) runs
                        // from 1 to 4; status 6 gives 6 & 3 = 2 and idx 3. The == in this SQL is
                        // SQLite's equality, the same as =.
                        PopulateFTILookupTable();

                        m_BackupViews.CreateIndexOnTable(TableSysFtInds, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });
                        m_BackupViews.CreateIndexOnTable(TableFullTextIndexLookup, new string[] { "idx" });

                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT fti.id AS object_id,  
                                      fti.indid AS unique_index_id,  
                                      ftc.indepid AS fulltext_catalog_id,  
                                      ((fti.status & 8)==8) AS is_enabled, 
                                      ftil.status AS change_tracking_state,
                                      ((fti.status & 16)==16) AS has_crawl_completed, 
                                      fti.crtype AS crawl_type,  
                                      fti.crstart AS crawl_start_date,  
                                      fti.crend AS crawl_end_date,  
                                      fti.crtsnext AS incremental_timestamp  
                                     FROM sysftinds fti  
                                     LEFT JOIN syssingleobjrefs ftc ON ftc.depid = fti.id AND ftc.class = 39 AND ftc.depsubid = 0
                                     LEFT JOIN " + GetTableName(TableFullTextIndexLookup).Name + @" ftil ON ftil.idx = (1+(fti.status&3))
                                    ";
                    }
                case BackupViewTypesSql2005.FullTextCatalogs:
                    {

                        // Rows of sysclsobjs with class 32; the path comes from sysobjvalues
                        // valclass 41, and data space, principal and file from syssingleobjrefs
                        // classes 45, 46 and 16.
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });
                        m_BackupViews.CreateIndexOnTable(TableSysObjValues, new string[] { "objid", "valclass" });
                        m_BackupViews.CreateIndexOnTable(TableSysClsObjs, new string[] { "class" });
                        m_BackupViews.CreateIndexOnTable(TableSysClsObjs, new string[] { "id" });

                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                      o.id AS fulltext_catalog_id,  
                                      o.name AS name,  
                                      v.value AS path,  
                                      ((o.status & 1)=1) AS is_default, 
                                      ((o.status & 2)=2) AS is_accent_sensitivity_on,  
                                      r.indepid AS data_space_id,  
                                      f.indepid AS file_id,  
                                      p.indepid AS principal_id   
                                     FROM sysclsobjs o  
                                     LEFT JOIN sysobjvalues v ON v.valclass = 41 AND v.objid = o.id AND v.subobjid = 0 and v.valnum = 0  
                                     LEFT JOIN syssingleobjrefs r ON r.depid = o.id AND r.class = 45 AND r.depsubid = 0 
                                     LEFT JOIN syssingleobjrefs p ON p.depid = o.id AND p.class = 46 AND p.depsubid = 0 
                                     LEFT JOIN syssingleobjrefs f ON f.depid = o.id AND f.class = 16 AND f.depsubid = 0  
                                     WHERE o.class = 32";
                    }
                case BackupViewTypesSql2005.Indexes:
                    {
                        // Lists sysidxstats rows with status bit 1 set. allow_row_locks is 1 -
                        // (status & 512) / 512, giving 0 when bit 512 is set and 1 otherwise;
                        // allow_page_locks treats bit 1024 the same way.
                        m_BackupViews.CreateIndexOnTable(TableSysIdxStats, new string[] { "id", "indid", "type" });

                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT i.id AS object_id,  
                                      i.name AS name,  
                                      i.indid AS index_id,  
                                      i.type AS type,   
                                      ((i.status & 8)=8) AS is_unique,   
                                      i.dataspace AS data_space_id,  
                                      ((i.status & 4)=4) AS ignore_dup_key,  
                                      ((i.status & 32)=32) AS is_primary_key, 
                                      ((i.status & 64)=64) AS is_unique_constraint,  
                                      i.fillfact AS fill_factor,  
                                      ((i.status & 16)=16) AS is_padded,   
                                      ((i.status & 128)=128) AS is_disabled, 
                                      ((i.status & 256)=256) AS is_hypothetical, 
                                      (1 - (i.status & 512)/512) AS allow_row_locks, 
                                      (1 - (i.status & 1024)/1024) AS allow_page_locks  
                                     FROM sysidxstats i  
                                     WHERE (i.status & 1) <> 0";
                    }
                case BackupViewTypesSql2005.DataSpaces:
                    {
                        // Lists every sysclsobjs row of class 31; PartitionSchemes and FileGroups
                        // narrow the same class by type.
                        m_BackupViews.CreateIndexOnTable(TableSysClsObjs, new string[] { "class" });
                        m_BackupViews.CreateIndexOnTable(TableSysClsObjs, new string[] { "id" });

                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                      o.name AS name,  
                                      o.id AS data_space_id,  
                                      o.type AS type,  
                                      ((o.status & 1)=1) AS is_default  
                                     FROM sysclsobjs o   
                                     WHERE o.class = 31";
                    }
                case BackupViewTypesSql2005.Types:
                    {
                        // is_user_defined is the comparison id > 256 and is_assembly_type is xtype
                        // = 240, each yielding 0 or 1; the owner comes from syssingleobjrefs class
                        // 44.
                        m_BackupViews.CreateIndexOnTable(TableSysScalarTypes, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysScalarTypes, new string[] { "xtype" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });
                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                 SELECT t.name AS name,  
                                  t.xtype AS system_type_id,  
                                  t.id AS user_type_id,  
                                  t.schid AS schema_id,  
                                  o.indepid AS principal_id,  
                                  t.length AS max_length,  
                                  t.prec AS precision,  
                                  t.scale AS scale,  
                                  t.collationid AS collation_id,  
                                  (1 - (t.status & 1)) AS is_nullable,
                                  (t.id > 256) AS is_user_defined,  
                                  (t.xtype = 240) AS is_assembly_type, 
                                  t.dflt AS default_object_id,  
                                  t.chk AS rule_object_id  
                                 FROM sysscalartypes t  
                                 LEFT JOIN syssingleobjrefs o ON o.depid = t.id AND o.class = 44 AND o.depsubid = 0
                                 ";
                    }
                case BackupViewTypesSql2005.ServiceMessageTypesDollar:
                    {
                        // sysbinobjs rows of class 21 with nsid 0; xml_collection_id comes from
                        // reference class 92 and the principal from class 53. ServiceMessageTypes
                        // projects the same five columns.
                        m_BackupViews.CreateIndexOnTable(TableSysBinObjs, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysBinObjs, new string[] { "id", "class" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });
                        return @"CREATE VIEW " + GetViewName(view) + @" AS 
                                    SELECT 
                                    o.name AS name,
                                    o.id AS message_type_id,
                                    sso2.indepid AS principal_id,
                                    o.type AS validation,
                                    sso.indepid AS xml_collection_id
                                    FROM sysbinobjs AS o
                                    LEFT OUTER JOIN syssingleobjrefs AS sso ON sso.depid = o.id AND sso.class = 92  AND sso.depsubid = 0
                                    LEFT OUTER JOIN syssingleobjrefs AS sso2 ON sso2.depid = o.id AND sso2.class = 53  AND sso2.depsubid = 0
                                    WHERE o.class = 21 AND o.nsid = 0";
                    }
                case BackupViewTypesSql2005.ServiceMessageTypes:
                    {
                        BackupView bvViewExtSvcMsgTyps = m_BackupViews.GetView(ViewServiceMessageTypesDollar);

                        return
    @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT name AS name,  
                                      message_type_id AS message_type_id,  
                                      principal_id AS principal_id,  
                                      validation AS validation, 
                                      xml_collection_id AS xml_collection_id
                                     FROM " + bvViewExtSvcMsgTyps.ViewName;
                    }
                case BackupViewTypesSql2005.ServiceContractsDollar:
                    {
                        // sysbinobjs rows of class 22 with nsid 0, with the principal from
                        // reference class 54.
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });
                        m_BackupViews.CreateIndexOnTable(TableSysBinObjs, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysBinObjs, new string[] { "id", "class" });
                        return
@"CREATE VIEW " + GetViewName(view) + @" AS
                                        SELECT 
                                        o.name AS name,
                                        o.id AS service_contract_id,
                                        r.indepid AS principal_id
                                        FROM sysbinobjs AS o
                                        LEFT OUTER JOIN syssingleobjrefs AS r ON r.depid = o.id AND r.class=54 AND r.depsubid = 0
                                        WHERE o.class = 22 AND o.nsid = 0";
                    }
                case BackupViewTypesSql2005.ServiceContracts:
                    {
                        BackupView bvViewServiceContractsDollar = m_BackupViews.GetView(ViewServiceContractsDollar);

                        return
     @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT name AS name,  
                                      service_contract_id AS service_contract_id,  
                                      principal_id AS principal_id 
                                     FROM " + bvViewServiceContractsDollar.ViewName;
                    }
                case BackupViewTypesSql2005.ServicesDollar:
                    {
                        // The INNER JOIN on reference class 21 drops services without a queue
                        // reference; the principal join is optional.
                        m_BackupViews.CreateIndexOnTable(TableSysBinObjs, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysBinObjs, new string[] { "id", "class" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });
                        return
@"CREATE VIEW " + GetViewName(view) + @" AS
                                    SELECT 
                                    o.name AS name,
                                    o.id AS service_id,
                                    p.indepid AS principal_id,
                                    r.indepid AS service_queue_id
                                    FROM sysbinobjs AS o
                                    INNER JOIN syssingleobjrefs AS r ON r.depid = o.id AND r.class=21 AND r.depsubid = 0
                                    LEFT OUTER JOIN syssingleobjrefs AS p ON p.depid = o.id AND p.class=55 AND p.depsubid = 0
                                    WHERE o.class = 23 AND o.nsid = 0";
                    }
                case BackupViewTypesSql2005.Services:
                    {
                        BackupView bvViewServicesDollar = m_BackupViews.GetView(ViewServicesDollar);

                        return
     @"CREATE VIEW " + GetViewName(view) + @" AS  
                                 SELECT name AS name,  
                                  service_id AS service_id,  
                                  principal_id AS principal_id,  
                                  service_queue_id AS service_queue_id  
                                 FROM " + bvViewServicesDollar.ViewName;
                    }
                case BackupViewTypesSql2005.RemoteServiceBindings:
                    {
                        // is_anonymous_on is status bit 1; the principal and remote principal come
                        // from reference classes 48 and 24.
                        m_BackupViews.CreateIndexOnTable(TableSysRemSvcBinds, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });
                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                      r.name AS name,  
                                      r.id AS remote_service_binding_id,   
                                      p.indepid AS principal_id,  
                                      r.remsvc AS remote_service_name,  
                                      r.scid AS service_contract_id,  
                                      m.indepid AS remote_principal_id,  
                                      ((r.status & 1)=1) AS is_anonymous_on
                                     FROM sysremsvcbinds r  
                                     LEFT JOIN syssingleobjrefs p ON p.depid = r.id AND p.class = 48 AND p.depsubid = 0   
                                     LEFT JOIN syssingleobjrefs m ON m.depid = r.id AND m.class = 24 AND m.depsubid = 0";
                    }
                case BackupViewTypesSql2005.Routes:
                    {
                        // Columns come straight from sysrts; only the principal needs a join, on
                        // class 49.
                        m_BackupViews.CreateIndexOnTable(TableSysRts, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });

                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                      r.name AS name,  
                                      r.id AS route_id,  
                                      p.indepid AS principal_id,  
                                      r.remsvc AS remote_service_name,  
                                      r.brkrinst AS broker_instance,  
                                      r.lifetime AS lifetime,  
                                      r.addr AS address,  
                                      r. miraddr AS mirror_address   
                                     FROM sysrts r  
                                     LEFT JOIN syssingleobjrefs p ON p.depid = r.id AND p.class = 49 AND p.depsubid = 0";
                    }
                case BackupViewTypesSql2005.PartitionSchemes:
                    {
                        // The plain JOIN keeps only type 'PS' data spaces that reference a
                        // function through class 31.
                        m_BackupViews.CreateIndexOnTable(TableSysClsObjs, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysClsObjs, new string[] { "id", "class", "type" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });

                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                 SELECT o.name AS name,  
                                  o.id AS data_space_id,  
                                  o.type AS type,   
                                  ((o.status & 1)=1) AS is_default,  
                                  r.indepid AS function_id  
                                 FROM sysclsobjs o  
                                 JOIN syssingleobjrefs r ON r.depid = o.id AND r.class = 31 AND r.depsubid = 0  
                                 WHERE o.class = 31 AND o.type = 'PS'";
                    }
                case BackupViewTypesSql2005.PartitionFunctions:
                    {
                        // sysclsobjs rows of class 30; fanout is intprop and
                        // boundary_value_on_right is status bit 1.
                        m_BackupViews.CreateIndexOnTable(TableSysClsObjs, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysClsObjs, new string[] { "id", "class" });

                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT f.name AS name,  
                                      f.id AS function_id,  
                                      f.type AS type,  
                                      f.intprop AS fanout,  
                                      ((f.status & 1)=1) AS boundary_value_on_right,  
                                      f.created AS create_date,  
                                      f.modified AS modify_date  
                                     FROM sysclsobjs f  
                                     WHERE f.class = 30";
                    }
                case BackupViewTypesSql2005.SymmetricKeys:
                    {
                        // sysclsobjs rows of class 56, with key_guid from sysguidrefs class 2.
                        m_BackupViews.CreateIndexOnTable(TableSysClsObjs, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysClsObjs, new string[] { "id", "class" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });
                        m_BackupViews.CreateIndexOnTable(TableSysGuidRefs, new string[] { "id", "class" });

                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT s.name AS name,  
                                      r.indepid AS principal_id,  
                                      s.id AS symmetric_key_id,  
                                      s.intprop AS key_length,  
                                      s.type AS key_algorithm,    
                                      s.created AS create_date,  
                                      s.modified AS modify_date,  
                                      g.guid AS key_guid  
                                     FROM sysclsobjs s  
                                     LEFT JOIN syssingleobjrefs r ON r.depid = s.id AND r.class = 47 AND r.depsubid = 0  
                                     LEFT JOIN sysguidrefs g ON g.id = s.id AND g.class = 2 AND g.subid = 0  
                                     WHERE s.class = 56";
                    }
                case BackupViewTypesSql2005.Certificates:
                    {
                        // Fills the certificate lookup table before defining the view over it.
                        // is_active_for_begin_dialog is 1 when status bit 1 is clear, computed as
                        // (~status) & 1.
                        PopulateCertMetaData();

                        m_BackupViews.CreateIndexOnTable(TableSysCerts, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });
                        m_BackupViews.CreateIndexOnTable(TableSysObjValues, new string[] { "objid", "valclass" });
                        m_BackupViews.CreateIndexOnTable(TableCertsLookup, new string[] { "id" });

                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                      c.name AS name,  
                                      c.id AS certificate_id,  
                                      r.indepid AS principal_id,  
                                      c.encrtype AS pvt_key_encryption_type,   
                                      (((~c.status) & 1)=1) AS is_active_for_begin_dialog,
                                      sc.issuer_name AS issuer_name,  
                                      sc.cert_serial_number AS cert_serial_number,
                                      sc.sid AS sid,
                                      sc.string_sid AS string_sid,
                                      sc.subject AS subject,
                                      sc.expiry_date AS expiry_date,
                                      sc.start_date AS start_date, 
                                      c.thumbprint AS thumbprint,  
                                      v.value AS attested_by  
                                     FROM syscerts c  
                                     LEFT JOIN syssingleobjrefs r ON r.depid = c.id AND r.class = 62 AND r.depsubid = 0 
                                     LEFT JOIN sysobjvalues v ON v.valclass = 33 AND v.objid = c.id AND v.subobjid = 0 AND v.valnum = 0
                                     LEFT JOIN " + GetTableName(TableCertsLookup).Name + @" sc ON sc.id = c.id";
                    }
                case BackupViewTypesSql2005.ColumnsDollar:
                    {
                        // Exposes every syscolpars row with its number; is_nullable is 1 - (status
                        // & 1), so bit 1 set means not nullable.
                        m_BackupViews.CreateIndexOnTable(TableSysColPars, new string[] { "id", "number" });
                        m_BackupViews.CreateIndexOnTable(TableSysColPars, new string[] { "id", "colid" });

                        return
@"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                      cp.id AS object_id,  
                                      cp.number AS number,
                                      cp.name AS name, 
                                      cp.colid AS column_id,  
                                      cp.xtype AS system_type_id,  
                                      cp.utype AS user_type_id,  
                                      cp.length AS max_length,  
                                      cp.prec AS precision, 
                                      cp.scale AS scale,  
                                      cp.collationid AS collation_id,  
                                      (1 - (cp.status & 1)) AS is_nullable,   
                                      ((cp.status & 2)=2) AS is_ansi_padded,  
                                      ((cp.status & 8)=8) AS is_rowguidcol,   
                                      ((cp.status & 4)=4) AS is_identity, 
                                      ((cp.status & 16)=16) AS is_computed,  
                                      ((cp.status & 32)=32) AS is_filestream,   
                                      ((cp.status & 131072)=131072) AS is_replicated, 
                                      ((cp.status & 262144)=262144) AS is_non_sql_subscribed,
                                      ((cp.status & 524288)=524288) AS is_merge_published, 
                                      ((cp.status & 1048576)=1048576) AS is_dts_replicated,
                                      ((cp.status & 2048)=2048) AS is_xml_document,   
                                      cp.xmlns AS xml_collection_id,  
                                      cp.dflt AS default_object_id,  
                                      cp.chk AS rule_object_id  
                                     FROM syscolpars cp";
                    }
                case BackupViewTypesSql2005.Columns:
                    {
                        // SELECT * over ColumnsDollar limited to number 0, so the number column is
                        // carried along as well.
                        BackupView bvViewColParam = m_BackupViews.GetView(ViewColumnsDollar);

                        return
    @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                      *  
                                     FROM " + bvViewColParam.ViewName + @"
                                     WHERE number = 0";
                    }
                case BackupViewTypesSql2005.Parameters:
                    {
                        // Takes the number 1 rows from ParametersDollar, which itself holds only
                        // rows with number above 0.
                        BackupView bvViewParams = m_BackupViews.GetView(ViewParametersDollar);

                        return
    @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT object_id, name,  
                                     parameter_id, 
                                     system_type_id,  
                                     user_type_id, 
                                     max_length,  
                                     precision, 
                                     scale,  
                                     is_output, 
                                     is_cursor_ref,  
                                     has_default_value, 
                                     is_xml_document,  
                                     default_value, 
                                     default_value_type,
                                     xml_collection_id  
                                     FROM " + bvViewParams.ViewName + @"  
                                     WHERE number = 1";
                    }
                case BackupViewTypesSql2005.ParametersDollar:
                    {
                        // has_default_value is v.objid from the LEFT JOIN on sysobjvalues valclass
                        // 9, so it holds the object id when a default row exists and NULL
                        // otherwise rather than a 0/1 flag.
                        m_BackupViews.CreateIndexOnTable(TableSysColPars, new string[] { "id", "number" });
                        m_BackupViews.CreateIndexOnTable(TableSysObjValues, new string[] { "objid", "subobjid", "valclass" });

                        return
    @"CREATE VIEW " + GetViewName(view) + @" AS 
                                    SELECT 
                                    c.id AS object_id,
                                    c.number AS number,
                                    c.name AS name,
                                    c.colid AS parameter_id,
                                    c.xtype AS system_type_id,
                                    c.utype AS user_type_id,
                                    c.length AS max_length,
                                    c.prec AS precision,
                                    c.scale AS scale,
                                    ((c.status&512)=512) AS is_output,
                                    ((c.status&1024)=1024) AS is_cursor_ref,
                                    v.objid AS has_default_value,
                                    ((c.status&2048)=2048) AS is_xml_document,
                                    v.value as default_value,
                                    v.value__RGVariant_XTYPE__ AS default_value_type,
                                    c.xmlns as xml_collection_id
                                    FROM syscolpars c
                                    LEFT OUTER JOIN sysobjvalues AS v ON v.valclass=9 AND v.objid=c.id AND v.subobjid = c.colid AND v.valnum = 0
                                    WHERE c.number > 0
                                    ";
                    }
                case BackupViewTypesSql2005.Triggers:
                    {
                        // TA and TR objects whose parent class is not 100; is_instead_of_trigger
                        // is status bit 1024.
                        m_BackupViews.CreateIndexOnTable(TableSysSchObjs, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysSchObjs, new string[] { "id", "pclass" });
                        m_BackupViews.CreateIndexOnTable(TableSysSchObjs, new string[] { "type", "pclass" });

                        return
    @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                        o.name AS name,  
                                        o.id AS object_id,  
                                        o.pclass AS parent_class,   
                                        o.pid AS parent_id,  
                                        o.type AS type,  
                                        o.created AS create_date,  
                                        o.modified AS modify_date,  
                                        ((o.status & 1)=1) AS is_ms_shipped,
                                        ((o.status & 256)=256) AS is_disabled,
                                        ((o.status & 512)=512) AS is_not_for_replication,
                                        ((o.status & 1024)=1024) AS is_instead_of_trigger
                                     FROM sysschobjs o  
                                     WHERE o.type IN ('TA','TR') AND o.pclass <> 100";
                    }
                case BackupViewTypesSql2005.EventNotifications:
                    {
                        // Type 'EN' objects whose parent class is not 100; service name, broker
                        // instance and creator SID come from sysobjvalues valclasses 72, 74 and
                        // 75.
                        m_BackupViews.CreateIndexOnTable(TableSysSchObjs, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysSchObjs, new string[] { "type", "pclass" });
                        m_BackupViews.CreateIndexOnTable(TableSysObjValues, new string[] { "objid", "valclass" });

                        return
    @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT o.name AS name,  
                                      o.id AS object_id,  
                                      o.pclass AS parent_class,   
                                      o.pid AS parent_id,  
                                      o.created AS create_date,  
                                      o.modified AS modify_date,  
                                      v.value AS service_name,  
                                      sb.value AS broker_instance,  
                                      cs.value AS creator_sid,  
                                      r.indepid AS principal_id   
                                     FROM sysschobjs o  
                                     LEFT JOIN syssingleobjrefs r ON r.depid = o.id AND r.class = 97 AND r.depsubid = 0  
                                     LEFT JOIN sysobjvalues v ON v.valclass = 72 AND v.objid = o.id AND v.subobjid = 0 AND v.valnum = 0   
                                     LEFT JOIN sysobjvalues sb ON sb.valclass = 74 AND sb.objid = o.id AND sb.subobjid = 0 AND sb.valnum = 0 
                                     LEFT JOIN sysobjvalues cs ON cs.valclass = 75 AND cs.objid = o.id AND cs.subobjid = 0 AND cs.valnum = 0  
                                     WHERE o.type = 'EN' AND o.pclass <> 100";
                    }
                case BackupViewTypesSql2005.ServiceQueues:
                    {
                        // Type 'SQ' rows from ObjectsDollar; max_readers is the property value,
                        // and the four queue flags are the shared status bits 256, 512, 1024 and
                        // 2048 under their queue names.
                        BackupView bvViewAllObjects = m_BackupViews.GetView(ViewObjectsDollar);

                        m_BackupViews.CreateIndexOnTable(TableSysObjValues, new string[] { "objid", "valclass" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });
                        return
 @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT o.name AS name, 
                                            o.object_id AS object_id, 
                                            o.principal_id AS principal_id, 
                                            o.schema_id AS schema_id, 
                                            o.parent_object_id AS parent_object_id,  
                                            o.type AS type, 
                                            o.create_date AS create_date, 
                                            o.modify_date AS modify_date,  
                                            o.is_ms_shipped AS is_ms_shipped, 
                                            o.is_published AS is_published, 
                                            o.is_schema_published AS is_schema_published,  
                                            o.property AS max_readers,  
                                            v.value AS activation_procedure,  
                                            e.indepid AS execute_as_principal_id,  
                                            o.is_activation_enabled AS is_activation_enabled, 
                                            o.is_receive_enabled AS is_receive_enabled, 
                                            o.is_enqueue_enabled AS is_enqueue_enabled,  
                                            o.is_retention_enabled AS is_retention_enabled  
                                     FROM " + bvViewAllObjects.ViewName + @" o  
                                     LEFT JOIN sysobjvalues v ON v.valclass = 12 AND v.objid = o.object_id AND v.subobjid = 0 AND v.valnum = 0  
                                     LEFT JOIN syssingleobjrefs e ON e.depid = o.object_id AND e.class = 22 AND e.depsubid = 0 
                                     WHERE o.type = 'SQ'  ";


                    }
                case BackupViewTypesSql2005.Users:
                    {
                        // The users table must exist before a view is defined over it, so it is
                        // filled first.
                        PopulateUsersTable();

                        m_BackupViews.CreateIndexOnTable(TableUsersLookup, new string[] { "uid" });

                        return "CREATE VIEW " + GetViewName(view) + @" AS 
                                     SELECT * FROM " + GetTableName(TableUsersLookup).Name;
                    }
                case BackupViewTypesSql2005.DatabasePermissions:
                    {
                        // Keeps classes below 100 and drops state 'R' rows only when subid is 0.
                        m_BackupViews.CreateIndexOnTable(TableSysPrivs, new string[] { "id", "subid" });
                        m_BackupViews.CreateIndexOnTable(TableSysPrivs, new string[] { "state", "class" });

                        return
    @" CREATE VIEW " + GetViewName(view) + @" AS  
                                         SELECT 
                                          p.class AS class,  
                                          p.id AS major_id,  
                                          p.subid AS minor_id,  
                                          p.grantee AS grantee_principal_id,  
                                          p.grantor AS grantor_principal_id,  
                                          p.type AS type,
                                          p.state AS state 
                                         FROM sysprivs p  
                                         WHERE (p.state <> 'R' OR p.subid <> 0) AND p.class < 100";
                    }
                case BackupViewTypesSql2005.DefaultConstraints:
                    {
                        // Type 'D ' objects with a positive parent; definition joins the open
                        // source table on id alone, and parent_column_id is the property value.
                        PopulateSQLSRC();

                        BackupView bvViewSysscl = m_BackupViews.GetView(ViewObjectsDollar);

                        m_BackupViews.CreateIndexOnTable(TableSqlSrcOpen, new string[] { "id" });

                        return
    @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                        od.name AS name, 
                                        od.object_id AS object_id, 
                                        od.principal_id AS principal_id, 
                                        od.schema_id AS schema_id, 
                                        od.parent_object_id AS parent_object_id,  
                                        od.type AS type, 
                                        od.create_date AS create_date, 
                                        od.modify_date AS modify_date,  
                                        od.is_ms_shipped AS is_ms_shipped, 
                                        od.is_published AS is_published, 
                                        od.is_schema_published AS is_schema_published,
                                        od.uses_quoted_identifier AS uses_quoted_identifier,  
                                        od.property AS parent_column_id,  
                                        ss.text AS definition,  
                                        od.is_system_named AS is_system_named
                                     FROM " + bvViewSysscl.ViewName + @" od
                                     LEFT JOIN " + GetTableName(TableSqlSrcOpen).Name + @" AS ss ON ss.id = od.object_id
                                     WHERE type = 'D ' AND parent_object_id > 0 ";
                    }
                case BackupViewTypesSql2005.CheckConstraints:
                    {
                        // Type 'C ' objects; definition joins the open source table on id alone,
                        // and is_disabled, is_not_for_replication and is_not_trusted are the
                        // shared status bits 256, 512 and 1024.
                        PopulateSQLSRC();

                        BackupView bvViewSysscl = m_BackupViews.GetView(ViewObjectsDollar);

                        m_BackupViews.CreateIndexOnTable(TableSqlSrcOpen, new string[] { "id" });

                        return
   @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                        od.name AS name, 
                                        od.object_id AS object_id, 
                                        od.principal_id AS principal_id, 
                                        od.schema_id AS schema_id, 
                                        od.parent_object_id AS parent_object_id,  
                                        od.type AS type, 
                                        od.create_date AS create_date, 
                                        od.modify_date AS modify_date,  
                                        od.is_ms_shipped AS is_ms_shipped, 
                                        od.is_published AS is_published, 
                                        od.is_schema_published AS is_schema_published,  
                                        od.is_disabled AS is_disabled, 
                                        od.is_not_for_replication AS is_not_for_replication, 
                                        od.is_not_trusted AS is_not_trusted,  
                                        od.property AS parent_column_id,  
                                        ss.text AS definition,    
                                        od.uses_database_collation AS uses_database_collation, 
                                        od.is_system_named AS is_system_named
                                     FROM " + bvViewSysscl.ViewName + @" od
                                     LEFT JOIN " + GetTableName(TableSqlSrcOpen).Name + @" AS ss ON ss.id = od.object_id
                                     WHERE type = 'C '";
                    }
                case BackupViewTypesSql2005.ServiceContractMessageUsages:
                    {
                        // sysmultiobjrefs rows of class 20; status bits 1 and 2 give the initiator
                        // and target flags.
                        m_BackupViews.CreateIndexOnTable(TableSysMultiObjRefs, new string[] { "depid", "indepid" });
                        m_BackupViews.CreateIndexOnTable(TableSysMultiObjRefs, new string[] { "class" });

                        return
    @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                        mo.depid AS service_contract_id,  
                                        mo.indepid AS message_type_id,  
                                        ((mo.status & 1)=1) AS is_sent_by_initiator,
                                        ((mo.status & 2)=2) AS is_sent_by_target  
                                     FROM sysmultiobjrefs mo 
                                     WHERE class = 20 AND depsubid = 0 AND indepsubid = 0";
                    }
                case BackupViewTypesSql2005.TriggerEvents:
                    {
                        // Needs the pal values table for type_desc, matched on class 'EVTY' and
                        // the event subobjid; rows with valnum 100 are excluded.
                        PopulateSysPalValues();

                        m_BackupViews.CreateIndexOnTable(TableSysObjValues, new string[] { "objid" });
                        m_BackupViews.CreateIndexOnTable(TableSysObjValues, new string[] { "valclass" });
                        m_BackupViews.CreateIndexOnTable(TableSysPalValues, new string[] { "class", "value" });

                        return
                            @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                      e.objid AS object_id,  
                                      e.subobjid AS type,  
                                      f.name AS type_desc,  
                                      ((e.value&1)=1) AS is_first,  
                                      ((e.value&2)=2) AS is_last 
                                     FROM sysobjvalues e
                                     LEFT JOIN " + GetTableName(TableSysPalValues).Name + @" f ON f.class = 'EVTY' AND f.value = e.subobjid     
                                     WHERE e.valclass = 70 AND e.valnum <> 100";
                    }

                case BackupViewTypesSql2005.Events:
                    {
                        // is_trigger_event is 71 - valclass, so valclass 70 gives 1 and 71 gives
                        // 0.
                        PopulateSysPalValues();

                        m_BackupViews.CreateIndexOnTable(TableSysObjValues, new string[] { "objid" });
                        m_BackupViews.CreateIndexOnTable(TableSysObjValues, new string[] { "valclass" });
                        m_BackupViews.CreateIndexOnTable(TableSysPalValues, new string[] { "class", "value" });

                        return
    @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT e.objid AS object_id,  
                                      e.subobjid AS type,  
                                      f.name AS type_desc,  
                                      (71 - e.valclass) AS is_trigger_event  
                                     FROM sysobjvalues e  
                                     LEFT JOIN " + GetTableName(TableSysPalValues).Name + @" f ON f.class = 'EVTY' AND f.value = e.subobjid  
                                     WHERE e.valclass in (70,71) AND e.valnum <> 100";
                    }
                case BackupViewTypesSql2005.IdentityColumns:
                    {
                        // Fills the identity lookup first; seed, increment and last value come
                        // from it by id and colid. Only number 0 columns with status bit 4 are
                        // listed.
                        PopulateIDColsLookup();

                        m_BackupViews.CreateIndexOnTable(TableSysColPars, new string[] { "id", "colid" });
                        m_BackupViews.CreateIndexOnTable(TableIdColsLookup, new string[] { "id", "colid" });

                        return
@"CREATE VIEW " + GetViewName(view) + @"  AS  
                                     SELECT 
                                          cp.id AS object_id,  
                                          cp.name AS name,  
                                          cp.colid AS column_id,  
                                          cp.xtype AS system_type_id,  
                                          cp.utype AS user_type_id,  
                                          cp.length AS max_length,  
                                          cp.prec AS precision,  
                                          cp.scale AS scale,  
                                          cp.collationid AS collation_id,  
                                          (1 - (status & 1)) AS is_nullable,  
                                          ((status & 2)=2) AS is_ansi_padded,  
                                          ((status & 8)=8) AS is_rowguidcol,
                                          ((status & 4)=4) AS is_identity,  
                                          ((status & 32)=32) AS is_filestream,
                                          ((status & 8192)=8192) AS is_replicated,
                                          ((status & 16384)=16384) AS is_non_sql_subscribed,
                                          ((status & 32768)=32768) AS is_merge_published,
                                          ((status & 1048576)=1048576) AS is_dts_replicated,
                                          0 AS is_xml_document,  
                                          0 AS xml_collection_id,  
                                          0 AS default_object_id,  
                                          0 AS rule_object_id,                                              
                                          icl.seed AS seed_value,  
                                          icl.increment AS increment_value,  
                                          icl.last_value AS last_value,
                                          ((status & 65536)=65536) AS is_not_for_replication
                                     FROM syscolpars cp " +
@"                                   LEFT JOIN " + GetTableName(TableIdColsLookup).Name + @" icl on icl.id = cp.id AND icl.colid = cp.colid  
                                     WHERE number = 0 AND ((status & 4) = 4)";
                    }
                case BackupViewTypesSql2005.FullTextIndexColumns:
                    {

                        // sysobjvalues rows of valclass 42: value is exposed as the type column
                        // and valnum as the language.
                        m_BackupViews.CreateIndexOnTable(TableSysObjValues, new string[] { "objid", "subobjid" });
                        m_BackupViews.CreateIndexOnTable(TableSysObjValues, new string[] { "valclass" });

                        return
   @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                        v.objid AS object_id,  
                                        v.subobjid AS column_id,  
                                        v.value AS type_column_id,  
                                        v.valnum AS language_id   
                                     FROM sysobjvalues v  
                                     WHERE v.valclass = 42";
                    }
                case BackupViewTypesSql2005.ForeignKeys:
                    {
                        // Descriptions of both referential actions come from the pal values table
                        // under class 'FKRA', keyed on the numbers computed in ObjectsDollar; the
                        // referenced object and key index come from reference class 27.
                        PopulateSysPalValues();

                        BackupView bvViewAll = m_BackupViews.GetView(ViewObjectsDollar);
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });
                        m_BackupViews.CreateIndexOnTable(TableSysPalValues, new string[] { "class", "value" });

                        return
   @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                        o.name AS name, 
                                        o.object_id AS object_id, 
                                        o.principal_id AS principal_id, 
                                        o.schema_id AS schema_id, 
                                        o.parent_object_id AS parent_object_id,  
                                        o.type AS type, 
                                        o.create_date AS create_date, 
                                        o.modify_date AS modify_date,  
                                        o.is_ms_shipped AS is_ms_shipped, 
                                        o.is_published AS is_published, 
                                        o.is_schema_published AS is_schema_published,  
                                        f.indepid AS referenced_object_id,  
                                        f.indepsubid AS key_index_id,  
                                        o.is_disabled AS is_disabled, 
                                        o.is_not_for_replication AS is_not_for_replication, 
                                        o.is_not_trusted AS is_not_trusted,  
                                        o.delete_referential_action AS delete_referential_action,  
                                        d.name AS delete_referential_action_desc,  
                                        o.update_referential_action AS update_referential_action,  
                                        u.name AS update_referential_action_desc,  
                                        o.is_system_named AS is_system_named " +
 @"                                     FROM " + bvViewAll.ViewName + @" o  
                                     LEFT JOIN syssingleobjrefs f ON f.depid = o.object_id AND f.class = 27 AND f.depsubid = 0  
                                     LEFT JOIN " + GetTableName(TableSysPalValues).Name + @" d ON d.class = 'FKRA' AND d.value = o.delete_referential_action  
                                     LEFT JOIN " + GetTableName(TableSysPalValues).Name + @" u ON u.class = 'FKRA' AND u.value = o.update_referential_action  
                                     WHERE o.type = 'F '";
                    }
                case BackupViewTypesSql2005.ForeignKeyColumns:
                    {
                        // Pairs each class 28 reference (parent side) with the class 29 reference
                        // of the same constraint and column (referenced side); the plain JOIN
                        // drops rows lacking either.
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });

                        return
    @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                          p.depid AS constraint_object_id,  
                                          p.depsubid AS constraint_column_id,  
                                          p.indepid AS parent_object_id,  
                                          p.indepsubid AS parent_column_id,  
                                          r.indepid AS referenced_object_id,  
                                          r.indepsubid AS referenced_column_id  
                                     FROM syssingleobjrefs p  
                                     JOIN syssingleobjrefs r ON r.depid = p.depid AND r.class = 29 AND r.depsubid = p.depsubid  
                                     WHERE p.class = 28";
                    }
                case BackupViewTypesSql2005.DatabaseRoleMembers:
                    {
                        // sysmultiobjrefs rows of class 25: indepid is exposed as the role and
                        // depid as the member.
                        m_BackupViews.CreateIndexOnTable(TableSysMultiObjRefs, new string[] { "indepid", "depid" });
                        m_BackupViews.CreateIndexOnTable(TableSysMultiObjRefs, new string[] { "class" });

                        return
    @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                      mor.indepid AS role_principal_id,  
                                      mor.depid AS member_principal_id  
                                     FROM sysmultiobjrefs mor  
                                     WHERE mor.class = 25 AND mor.depsubid = 0 AND mor.indepsubid = 0";
                    }
                case BackupViewTypesSql2005.PartitionRangeValues:
                    {
                        // sysobjvalues rows of valclass 30: subobjid becomes the boundary and
                        // valnum the parameter, with the variant type and binary form passed
                        // through.
                        m_BackupViews.CreateIndexOnTable(TableSysObjValues, new string[] { "objid" });
                        m_BackupViews.CreateIndexOnTable(TableSysObjValues, new string[] { "valclass" });

                        return
                            @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                      sov.objid AS function_id,  
                                      sov.subobjid AS boundary_id,  
                                      sov.valnum AS parameter_id,  
                                      sov.value AS value,
                                      sov.value__RGVariant_Binary__ AS binaryvalue,
                                      sov.value__RGVariant_XTYPE__ AS value_type  
                                     FROM sysobjvalues sov  
                                     WHERE sov.valclass = 30";
                    }
                case BackupViewTypesSql2005.DestinationDataSpaces:
                    {
                        // syssingleobjrefs rows of class 30 with indepsubid 0.
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "class" });

                        return
    @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                      sor.depid AS partition_scheme_id,  
                                      sor.depsubid AS destination_id,  
                                      sor.indepid AS data_space_id  
                                     FROM syssingleobjrefs sor 
                                     WHERE sor.class = 30 AND sor.indepsubid = 0";
                    }
                case BackupViewTypesSql2005.InternalTables:
                    {
                        // Both pal tables are filled first, giving names for the object type
                        // (class 'OBTY') and the internal type (class 'ITTY'). Only IT objects in
                        // schema 4 with nsclass 0 and pclass 1 are listed, with fixed 0 and NULL
                        // values for owner and publishing flags.
                        PopulateSysPalValues();
                        PopulateSysPalNames();

                        m_BackupViews.CreateIndexOnTable(TableSysSchObjs, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysSchObjs, new string[] { "type", "nsid", "pclass" });
                        m_BackupViews.CreateIndexOnTable(TableSysPalNames, new string[] { "class", "value" });
                        m_BackupViews.CreateIndexOnTable(TableSysPalValues, new string[] { "class", "value" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });
                        m_BackupViews.CreateIndexOnTable(TableSysIdxStats, new string[] { "id", "indid" });

                        return
        @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                        o.name AS name, 
                                        o.id AS object_id, 
                                        null AS principal_id, 
                                        o.nsid AS schema_id, 
                                        o.pid AS parent_object_id,  
                                        o.type AS type, 
                                        n.name AS type_desc, 
                                        o.created AS create_date, 
                                        o.modified AS modify_date,  
                                        0 AS is_ms_shipped, 
                                        0 AS is_published, 
                                        0 AS is_schema_published,  
                                        par.depsubid AS internal_type,  
                                        itt.name AS internal_type_desc,  
                                        par.indepid AS parent_id,  
                                        par.indepsubid AS parent_minor_id,  
                                        lob.lobds AS lob_data_space_id,  
                                        rfs.indepid AS filestream_data_space_id  
                                     FROM sysschobjs o  " +
@"                                   LEFT JOIN " + GetTableName(TableSysPalNames).Name + @" AS n ON n.class = 'OBTY' AND n.value = o.type  
                                     LEFT JOIN syssingleobjrefs AS par ON par.depid = o.id AND par.class = 40 
                                     LEFT JOIN " + GetTableName(TableSysPalValues).Name + @" AS itt ON itt.class = 'ITTY' AND itt.value = par.depsubid  
                                     LEFT JOIN sysidxstats AS lob ON lob.id = o.id AND lob.indid <= 1  
                                     LEFT JOIN syssingleobjrefs AS rfs ON rfs.depid = o.id AND rfs.class = 42 AND rfs.depsubid = 0   
                                     WHERE o.nsclass = 0 AND o.nsid = 4 AND o.pclass = 1 AND o.type = 'IT'";
                    }
                case BackupViewTypesSql2005.FileGroups:
                    {
                        // Data space rows of class 31 with type FD, FG or FL; type_desc comes from
                        // pal names class 'DSTY' and the GUID from sysguidrefs class 3.
                        PopulateSysPalNames();

                        m_BackupViews.CreateIndexOnTable(TableSysClsObjs, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysClsObjs, new string[] { "class", "type" });
                        m_BackupViews.CreateIndexOnTable(TableSysGuidRefs, new string[] { "id", "class" });
                        m_BackupViews.CreateIndexOnTable(TableSysPalNames, new string[] { "class", "value" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });

                        return
        @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                          o.name AS name,  
                                          o.id AS data_space_id,  
                                          o.type AS type,  
                                          c.name AS type_desc,  
                                          ((o.status & 1)=1) AS is_default,  
                                          g.guid AS filegroup_guid,  
                                          r.indepid AS log_filegroup_id,  
                                          ((o.status & 2)=2) AS is_read_only  
                                     FROM sysclsobjs o  
                                     LEFT JOIN sysguidrefs g ON g.id = o.id AND g.class = 3 AND g.subid = 0  
                                     LEFT JOIN syssingleobjrefs r ON r.depid = o.id AND r.class = 58 AND r.depsubid = 0  " +
        @"                             LEFT JOIN " + GetTableName(TableSysPalNames).Name + @" c ON c.class = 'DSTY' AND c.value = o.type  
                                     WHERE o.class = 31 AND o.type IN ('FD', 'FG', 'FL')  ";
                    }
                case BackupViewTypesSql2005.ServiceContractUsages:
                    {
                        // sysmultiobjrefs rows of class 19, each pairing a service with a
                        // contract.
                        m_BackupViews.CreateIndexOnTable(TableSysMultiObjRefs, new string[] { "depid" });
                        m_BackupViews.CreateIndexOnTable(TableSysMultiObjRefs, new string[] { "class" });

                        return
    @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                            mor.depid AS service_id,  
                                            mor.indepid AS service_contract_id   
                                     FROM sysmultiobjrefs mor
                                     WHERE mor.class = 19 AND mor.depsubid = 0 AND mor.indepsubid = 0";
                    }
                case BackupViewTypesSql2005.Stats:
                    {
                        // Rows with status bit 2. auto_created is bit 8192, and user_created is 1
                        // only when bits 8192 and 1 are both clear: status 2 gives user_created 1,
                        // status 8194 gives 0.
                        m_BackupViews.CreateIndexOnTable(TableSysIdxStats, new string[] { "id" });

                        return
    @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                        i.id AS object_id, 
                                        i.name AS name,  
                                        i.indid AS stats_id,  
                                        ((status & 8192)=8192) AS auto_created,
                                        ((status & 8193)=0) AS user_created,
                                        ((status & 16384)=16384) AS no_recompute
                                     FROM sysidxstats i  
                                     WHERE (i.status & 2) <> 0";
                    }
                case BackupViewTypesSql2005.StatsColumns:
                    {
                        // sysiscols rows with status bit 1.
                        m_BackupViews.CreateIndexOnTable(TableSysIsCols, new string[] { "idmajor", "idminor", "subid" });

                        return
     @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                          sic.idmajor AS object_id,  
                                          sic.idminor AS stats_id,  
                                          sic.subid AS stats_column_id,  
                                          sic.intprop AS column_id  
                                     FROM sysiscols sic  
                                     WHERE (sic.status & 1) <> 0";
                    }
                case BackupViewTypesSql2005.Synonyms:
                    {
                        // Fills the synonyms lookup first; referencing and base_object_name are
                        // NULL for synonyms that the lookup skipped.
                        PopulateSynonymsTable();

                        BackupView bvView = m_BackupViews.GetView(ViewObjectsDollar);

                        m_BackupViews.CreateIndexOnTable(TableSynonymsLookup, new string[] { "object_id" });

                        return
    @"CREATE VIEW " + GetViewName(view) + @" AS  
                                 SELECT 
                                    o.name AS name, 
                                    o.object_id AS object_id, 
                                    o.principal_id AS principal_id, 
                                    o.schema_id AS schema_id, 
                                    o.parent_object_id AS parent_object_id,  
                                    o.type AS type, 
                                    o.create_date AS create_date, 
                                    o.modify_date AS modify_date,  
                                    o.is_ms_shipped AS is_ms_shipped, 
                                    o.is_published AS is_published, 
                                    o.is_schema_published AS is_schema_published, 
                                    st.referencing AS referencing,
                                    st.base_object_name AS base_object_name  
                                 FROM " + bvView.ViewName + @" o  
                                 LEFT JOIN " + GetTableName(TableSynonymsLookup).Name + @" AS st ON st.object_id = o.object_id 
                                 WHERE o.type = 'SN'";
                    }
                case BackupViewTypesSql2005.AssemblyTypes:
                    {
                        // Fills both assembly lookup tables, since PopulateAssemblyTypeMetaData
                        // calls the assembly one itself, and joins them by system and user type
                        // id. The JOIN on reference class 38 limits the view to types with an
                        // assembly, and several columns are constants.
                        PopulateAssemblyTypeMetaData();

                        m_BackupViews.CreateIndexOnTable(TableSysScalarTypes, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysScalarTypes, new string[] { "id", "xtype" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class" });
                        m_BackupViews.CreateIndexOnTable(TableSysObjValues, new string[] { "objid", "valclass" });
                        m_BackupViews.CreateIndexOnTable(TableAssemblyTypeMetaData, new string[] { "system_type_id", "user_type_id" });

                        return
    @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                      t.name AS name,  
                                      t.xtype AS system_type_id,  
                                      t.id AS user_type_id,  
                                      t.schid AS schema_id,  
                                      pr.indepid AS principal_id,  
                                      t.length AS max_length,  
                                      t.prec AS precision,  
                                      t.scale AS scale,  
                                      t.collationid AS collation_id,  
                                      (1 - (t.status & 1)) AS is_nullable,
                                      1 AS is_user_defined,  
                                      1 AS is_assembly_type,  
                                      0 AS default_object_id,  
                                      0 AS rule_object_id,  
                                      r.indepid AS assembly_id,  
                                      v.value AS assembly_class,  
                                      0 AS is_binary_ordered,  
                                      1 AS is_fixed_length,  
                                      NULL AS prog_id,  
                                      atmd.assembly_type_meta_data AS assembly_qualified_name  
                                     FROM sysscalartypes t  
                                     JOIN syssingleobjrefs AS r ON r.depid = t.id AND r.class = 38 AND r.depsubid = 0  
                                     LEFT JOIN syssingleobjrefs AS pr ON pr.depid = t.id AND pr.class = 44 AND pr.depsubid = 0  
                                     LEFT JOIN sysobjvalues AS v ON v.valclass = 36 AND v.objid = t.id AND v.subobjid = 0 AND v.valnum = 0
                                     LEFT JOIN " + GetTableName(TableAssemblyTypeMetaData).Name + @" AS atmd ON atmd.system_type_id = t.xtype AND atmd.user_type_id = t.id";
                    }
                case BackupViewTypesSql2005.ParameterXmlSchemaCollectionUsages:
                    {
                        // Parameters with number 1 whose xmlns is positive.
                        m_BackupViews.CreateIndexOnTable(TableSysColPars, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysColPars, new string[] { "number" });

                        return
    @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT cp.id AS object_id,  
                                      cp.colid AS parameter_id,  
                                      cp.xmlns AS xml_collection_id  
                                     FROM syscolpars cp 
                                     WHERE number = 1 AND xmlns > 0";
                    }
                case BackupViewTypesSql2005.PartitionParameters:
                    {
                        // systypedsubobjs rows of class 30, one per function parameter.
                        m_BackupViews.CreateIndexOnTable(TableSysTypedSubObjs, new string[] { "idmajor", "subid" });
                        m_BackupViews.CreateIndexOnTable(TableSysTypedSubObjs, new string[] { "class" });

                        return
    @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                      sts.idmajor AS function_id,  
                                      sts.subid AS parameter_id,  
                                      sts.xtype AS system_type_id,  
                                      sts.length AS max_length,  
                                      sts.prec AS precision,  
                                      sts.scale AS scale,  
                                      sts.collationid AS collation_id  
                                     FROM systypedsubobjs sts
                                     WHERE class = 30  ";
                    }
                case BackupViewTypesSql2005.IndexColumns:
                    {
                        // sysiscols rows with status bit 2; is_descending_key is bit 4 and
                        // is_included_column bit 16.
                        m_BackupViews.CreateIndexOnTable(TableSysIsCols, new string[] { "idmajor", "idminor", "subid" });

                        return
                            @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                        sic.idmajor AS object_id,  
                                        sic.idminor AS index_id,  
                                        sic.subid AS index_column_id,  
                                        sic.intprop AS column_id,  
                                        sic.tinyprop1 AS key_ordinal,  
                                        sic.tinyprop2 AS partition_ordinal,  
                                        ((status & 4)=4) AS is_descending_key,  
                                        ((status & 16)=16) AS is_included_column  
                                     FROM sysiscols sic  
                                     WHERE ((status & 2) <> 0)";
                    }
                case BackupViewTypesSql2005.XmlIndexes:
                    {
                        // Indexes with indid 32000 and up; using_xml_index_id comes from reference
                        // class 100 or 107 on the same indid, and secondary_type is NULL when
                        // tinyprop is 0.
                        m_BackupViews.CreateIndexOnTable(TableSysIdxStats, new string[] { "id" });
                        m_BackupViews.CreateIndexOnTable(TableSysIdxStats, new string[] { "indid" });
                        m_BackupViews.CreateIndexOnTable(TableSysSingleObjRefs, new string[] { "depid", "class", "depsubid" });

                        return
    @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                          i.id AS object_id,  
                                          i.name AS name,  
                                          i.indid AS index_id,  
                                          i.type AS type,  
                                          ((i.status & 8)=8) AS is_unique,
                                          i.dataspace AS data_space_id,  
                                          ((i.status & 4)=4) AS ignore_dup_key, 
                                          ((i.status & 32)=32) AS is_primary_key,
                                          ((i.status & 64)=64) AS is_unique_constraint, 
                                          i.fillfact AS fill_factor,  
                                          ((i.status & 16)=16) AS is_padded,  
                                          ((i.status & 128)=128) AS is_disabled, 
                                          ((i.status & 256)=256) AS is_hypothetical,  
                                          (1 - (i.status & 512)/512) AS allow_row_locks, 
                                          (1 - (i.status & 1024)/1024) AS allow_page_locks,
                                          ui.indepsubid AS using_xml_index_id,  
                                          (CASE WHEN i.tinyprop = 0 THEN NULL ELSE i.tinyprop END) AS secondary_type
                                     FROM sysidxstats i  
                                     LEFT JOIN syssingleobjrefs ui ON ui.depid = i.id AND (ui.class = 100 OR ui.class = 107) AND ui.depsubid = i.indid  
                                     WHERE i.indid >= 32000";
                    }
                case BackupViewTypesSql2005.CountLookupTable:
                    {
                        // Builds the one-row count table on first use; the view only exposes its
                        // count column.
                        PopulateCountLookupTable();

                        return    
                            @"CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT count AS count FROM " + GetTableName(TableCountLookup).Name;
                    }

                case BackupViewTypesSql2005.KeyContraints:
                    {
                        // PK and UQ objects joined to the index of their parent table that carries
                        // the same name, giving unique_index_id; no such index gives NULL.
                        BackupView bvView = m_BackupViews.GetView(ViewObjectsDollar);

                        return @"                CREATE VIEW " + GetViewName(view) + @" AS  
 SELECT o.name, o.object_id, o.principal_id, o.schema_id, o.parent_object_id as parent_object_id,  
  o.type, 
  idx.indid AS unique_index_id,  
  o.is_system_named AS is_system_named 
 FROM " + bvView.ViewName + @" o  
 LEFT JOIN " + GetTableName(TableSysIdxStats).Name + @" idx ON idx.id = o.parent_object_id and idx.name = o.name  
 WHERE o.type IN ('PK', 'UQ')  ";
                    }

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Returns the array positions of every table name found in the lowercased SQL, ascending
        /// from 1 so the empty entry 0 is never reported. Matching is plain substring search, so a
        /// name embedded in a longer identifier also counts.
        /// </summary>
        internal override IList<int> GetDependentTables(string sql)
        {
            sql = sql.ToLower();
            // 32 is only the starting capacity; the list grows if more names match.
            IList<int> tablesList = new List<int>(32);
            for (int t = 1; t < s_SystemTableNamesSQL2005.Length; t++)
            {
                if (sql.Contains(s_SystemTableNamesSQL2005[t]))
                    tablesList.Add(t);
            }
            return tablesList;
        }

        /// <summary>
        /// The position in this array is the table id used by every Table constant, by GetTableName
        /// and by GetDependentTables; entry 0 is empty so ids start at 1, and inserting or
        /// reordering entries shifts those ids.
        /// </summary>
        private static readonly String[] s_SystemTableNamesSQL2005 = new String[]
		{
            "",
			"sysqnames"  
			,"syssingleobjrefs"  
			,"sysxmlfacet"  
			,"sysxmlcomponent"  
			,"sysnsobjs"  
			,"sysxmlplacement"  
			,"sysclsobjs"  
			,"sysowners"  
			,"sysxprops"  
			,"sysschobjs"  
			,"sysobjvalues"  
			,"SC_CTB2005_open_rowset_table_sqlsrc"  
			,"syscolpars"  
			,"sysmultiobjrefs"  
			,"sysasymkeys"  
			,"sysidxstats"  
			,"SC_CTB2005_full_text_index_lookup_table"  
			,"sysftinds"  
			,"sysscalartypes"  
			,"sysbinobjs"  
			,"sysremsvcbinds"  
			,"sysrts"  
			,"sysguidrefs"  
			,"syscerts"  
			,"SC_CTB2005_sql_certs_lookup_table"  
			,"sysrowsets"  
			,"sysallocunits"  
			,"syshobts"  
			,"sysprivs"  
			,"SC_CTB2005_sys_users_lookup_table"  
			,"SC_CTB2005_sys_pal_values"  
			,"SC_CTB2005_sys_pal_names"  
			,"SC_CTB2005_sys_id_cols_lookup_table"  
			,"sysiscols"  
			,"SC_CTB2005_synonyms_table"  
			,"SC_CTB2005_assembly_meta_data_table"  
			,"SC_CTB2005_assembly_type_meta_data_table"  
			,"systypedsubobjs"  
			,"SC_CTB2005_count_lookup_table"  
			,"SC_CTB2005_asym_keys_lookup_table"  
			,"SC_CTB2005_open_rowset_table_sqlsrc_other" 
		};

    }
}
