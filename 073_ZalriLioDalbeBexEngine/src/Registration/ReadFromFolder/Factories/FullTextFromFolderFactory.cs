/*
 * Applies fulltext definitions read from script files to the in-memory database model. Definitions
 * arrive by two routes. The first is legacy procedure calls: callers add EXECUTE statements to the
 * lists exposed by Fulltext2KTables and Fulltext2KColumns, and ProcessFulltextTables and
 * ProcessFulltextColumns then decode their parameters. The second is CREATE and ALTER FULLTEXT
 * INDEX statements, which are queued and later applied by Process. The column step reads the
 * catalog that the table step stores on each table, so ProcessFulltextTables must run before
 * ProcessFulltextColumns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
    internal sealed class FullTextFromFolderFactory
    {
        /// <summary>The node type of a fulltext index created inside CREATE TABLE; the tree's parser makes none.</summary>
        private const int InlineCreateFulltextIndex = -1;

        private readonly Database m_Database;
        private readonly ScriptDatabaseInformation m_DBInfo;

        /// <summary>
        /// Each entry pairs a parsed statement with the file it came from, so that the ScriptSource
        /// recorded on a table or field can point back to the file and the statement's tree span.
        /// </summary>
        private readonly List<KeyValuePair<FulltextIndex, FileInfo>> m_FulltextIndices = new List<KeyValuePair<FulltextIndex, FileInfo>>();
        private readonly List<KeyValuePair<AlterFulltextIndex, FileInfo>> m_FulltextIndexAlters = new List<KeyValuePair<AlterFulltextIndex, FileInfo>>();
        /// <summary>
        /// Not readonly, because each processing method sets its list to null when it has finished.
        /// </summary>
        private List<KeyValuePair<ExecuteProcedureStatement, FileInfo>> m_Fulltext2KTables = new List<KeyValuePair<ExecuteProcedureStatement, FileInfo>>();
        private List<KeyValuePair<ExecuteProcedureStatement, FileInfo>> m_Fulltext2KColumns = new List<KeyValuePair<ExecuteProcedureStatement, FileInfo>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="FullTextFromFolderFactory"/> class.
        /// </summary>
        /// <param name="database">The database.</param>
        /// <param name="scriptDatabaseInformation">The script database information.</param>
        public FullTextFromFolderFactory(Database database, ScriptDatabaseInformation scriptDatabaseInformation)
        {
            m_Database = database;
            m_DBInfo = scriptDatabaseInformation;
        }

        /// <summary>
        /// Gets the fulltext2_k tables.
        /// </summary>        
        internal List<KeyValuePair<ExecuteProcedureStatement, FileInfo>> Fulltext2KTables
        {
            // Returns the live list, which callers fill before ProcessFulltextTables runs; after
            // that method the property returns null.
            get { return m_Fulltext2KTables; }
        }

        /// <summary>
        /// Gets the fulltext2_k columns.
        /// </summary>        
        internal List<KeyValuePair<ExecuteProcedureStatement, FileInfo>> Fulltext2KColumns
        {
            // Returns the live list, which callers fill before ProcessFulltextColumns runs; after
            // that method the property returns null.
            get { return m_Fulltext2KColumns; }
        }

        /// <summary>
        /// Processes the fulltext2_k tables.
        /// </summary>
        public void ProcessFulltextTables()
        {
            // Handles one procedure call at a time; calls whose action is not create, or whose
            // table cannot be resolved, are skipped without error.
            foreach (KeyValuePair<ExecuteProcedureStatement, FileInfo> t in m_Fulltext2KTables)
            {
                ExecuteProcedureStatement node = t.Key;
                // Position of the current parameter. It is advanced for every parameter, named or
                // not, so an unnamed parameter placed after a named one is still matched by its
                // absolute position.
                int index = 0;
                string tabname = null, action = null, ftcat = null, keyName = null;
                foreach (ExecuteProcedureParameter param in node.Parameters)
                {
                    // A parameter fills a slot either by position when unnamed or by its name
                    // compared case-insensitively. For example, the arguments 'dbo.T', 'create',
                    // 'Cat', 'PK_T' give tabname dbo.T, action create, ftcat Cat and keyName PK_T.
                    if ((param.ParameterName == null && index == 0) || (param.ParameterName != null && param.ParameterName.getText().ToLower().Equals("@tabname")))
                    {
                        // A string constant is used first, then a bare identifier; any other
                        // constant type leaves the slot null.
                        if (param.ConstantValue != null && (param.ConstantValue.ConstantType & ConstantType.StringValue) != 0)
                            tabname = param.ConstantValue.StringValue;
                        else if (param.IdentifierValue != null)
                            tabname = param.IdentifierValue;
                    }

                    if ((param.ParameterName == null && index == 1) || (param.ParameterName != null && param.ParameterName.getText().ToLower().Equals("@action")))
                    {
                        if (param.ConstantValue != null && (param.ConstantValue.ConstantType & ConstantType.StringValue) != 0)
                            action = param.ConstantValue.StringValue;
                        else if (param.IdentifierValue != null)
                            action = param.IdentifierValue;
                    }

                    if ((param.ParameterName == null && index == 2) || (param.ParameterName != null && param.ParameterName.getText().ToLower().Equals("@ftcat")))
                    {
                        if (param.ConstantValue != null && (param.ConstantValue.ConstantType & ConstantType.StringValue) != 0)
                            ftcat = param.ConstantValue.StringValue;
                        else if (param.IdentifierValue != null)
                            ftcat = param.IdentifierValue;
                    }

                    if ((param.ParameterName == null && index == 3) || (param.ParameterName != null && param.ParameterName.getText().ToLower().Equals("@keyname")))
                    {
                        if (param.ConstantValue != null && (param.ConstantValue.ConstantType & ConstantType.StringValue) != 0)
                            keyName = param.ConstantValue.StringValue;
                        else if (param.IdentifierValue != null)
                            keyName = param.IdentifierValue;
                    }

                    index++;
                }

                // Only the create action is handled, compared case-insensitively; all other
                // actions are ignored here.
                if (tabname != null && action != null && action.ToLower() == "create")
                {
                    Table table = RetrieveTable(tabname);
                    if (table != null)
                    {
                        // With no catalog argument, the table's own name is tried as the catalog
                        // name.
                        if (ftcat == null)
                            ftcat = table.Name;
                        Indexes indexes = table is FileTable ? ((FileTable)table).AllIndexes : table.Indexes;   //FTInd files affect the indexes on the file table.
                        // The key must resolve to a relational index on the table, otherwise
                        // loading stops with an exception.
                        var keyIdx = indexes[keyName] as RelationalIndex;
                        if (keyIdx == null)
                            throw new DalbeBexException(String.Format("Fulltext index references unknown key index {0}.", keyName));

                        keyIdx.IsKeyIndexForFullTextIndex = true;

                        // The catalog is looked up by name, and if that fails the database's first
                        // catalog is used. When the database has no catalogs, only the key-index
                        // flag set above remains.
                        FullTextCatalog idxCatalog = null;
                        if (!string.IsNullOrEmpty(ftcat))
                            idxCatalog = m_Database.FullTextCatalogs[ftcat];
                        if (idxCatalog == null && m_Database.FullTextCatalogs.Count > 0)
                            idxCatalog = m_Database.FullTextCatalogs.First();

                        if (idxCatalog != null)
                        {
                            // The key index is added to the index collection only when the table
                            // has no fulltext key index recorded yet.
                            if (table.KeyIndexForFullTextIndex == null)
                                indexes.AddIfNotExists(keyIdx);
                            table.HasFullTextIndex = true;
                            table.CatalogUsedForFullTextIndex = idxCatalog;

                            // The source span covers the whole EXECUTE statement within its file.
                            table.ScriptSourceForFullTextTable = new ScriptSource(t.Value, node.TreeStart, node.TreeEnd);
                            // The catalog's owner and filegroup are overwritten with the script
                            // defaults, and its accent sensitivity follows the database's case
                            // sensitivity.
                            idxCatalog.Owner = m_DBInfo.DefaultUser;
                            idxCatalog.FileGroup = m_DBInfo.DefaultFilegroup;
                            idxCatalog.IsAccentSensitive = m_Database.CaseSensitive;

                            // if database is SQL2008 increase the default stop list type
                            // this is because SQL 2008 has a system stop list
                            // SQL Server doesn't explicitly state what the default is, it just
                            // doesn't say a stopliststype clause is supplied in the fulltext scripting script it generates
                            if (m_Database.MajorVersion >= ZalriLio.Shared.SQL.Server.SQLVersion.SQL100)
                            {
                                table.FullTextStoplistType = FullTextStoplistType.System;
                            }

                            // AddIfNotExists keeps the catalog's list free of duplicates when
                            // several calls name the same table.
                            idxCatalog.ViewsAndTables.AddIfNotExists(table);                           
                        }
                    }
                }
            }
            // Drops the queued calls once they are applied; the Fulltext2KTables property returns
            // null from here on.
            m_Fulltext2KTables = null;
        }

        /// <summary>
        /// Processes the fulltext2_k columns.
        /// </summary>
        public void ProcessFulltextColumns()
        {
            // Each call adds one column to a table's fulltext index; the table must already have a
            // catalog and key index.
            foreach (var apair in m_Fulltext2KColumns)
            {
                var node = apair.Key;
                int index = 0;
                // Positional order is table, column, action, language and type column; names are
                // matched case-insensitively as in the table step.
                string tabname = null, colname = null, action = null, typeColumn = null;
                // Language used when the call supplies none.
                int languageLCID = 1033;
                foreach (ExecuteProcedureParameter param in node.Parameters)
                {
                    if ((param.ParameterName == null && index == 0) || (param.ParameterName != null && param.ParameterName.getText().ToLower().Equals("@tabname")))
                    {
                        if (param.ConstantValue != null && (param.ConstantValue.ConstantType & ConstantType.StringValue) != 0)
                            tabname = param.ConstantValue.StringValue;
                        else if (param.IdentifierValue != null)
                            tabname = param.IdentifierValue;
                    }

                    if ((param.ParameterName == null && index == 1) || (param.ParameterName != null && param.ParameterName.getText().ToLower().Equals("@colname")))
                    {
                        if (param.ConstantValue != null && (param.ConstantValue.ConstantType & ConstantType.StringValue) != 0)
                            colname = param.ConstantValue.StringValue;
                        else if (param.IdentifierValue != null)
                            colname = param.IdentifierValue;
                    }

                    if ((param.ParameterName == null && index == 2) || (param.ParameterName != null && param.ParameterName.getText().ToLower().Equals("@action")))
                    {
                        if (param.ConstantValue != null && (param.ConstantValue.ConstantType & ConstantType.StringValue) != 0)
                            action = param.ConstantValue.StringValue;
                        else if (param.IdentifierValue != null)
                            action = param.IdentifierValue;
                    }

                    if ((param.ParameterName == null && index == 3) || (param.ParameterName != null && param.ParameterName.getText().ToLower().Equals("@language")))
                    {
                        // A numeric constant is taken as an LCID directly; a string or identifier
                        // is converted through Utils.GetLanguageLCID.
                        if (param.ConstantValue != null && (param.ConstantValue.ConstantType & ConstantType.DecimalValue) != 0)
                            languageLCID = param.ConstantValue.IntValue;
                        else if (param.ConstantValue != null && (param.ConstantValue.ConstantType & ConstantType.StringValue) != 0)
                            languageLCID = Utils.GetLanguageLCID(param.ConstantValue.StringValue);
                        else if (param.IdentifierValue != null)
                            languageLCID = Utils.GetLanguageLCID(param.IdentifierValue);
                    }

                    if ((param.ParameterName == null && index == 4) || (param.ParameterName != null && param.ParameterName.getText().ToLower().Equals("@type_colname")))
                    {
                        if (param.ConstantValue != null && (param.ConstantValue.ConstantType & ConstantType.StringValue) != 0)
                            typeColumn = param.ConstantValue.StringValue;
                        else if (param.IdentifierValue != null)
                            typeColumn = param.IdentifierValue;
                    }

                    index++;
                }

                // Only the add action, compared case-insensitively, marks a column.
                if (tabname != null && action != null && action.ToLower() == "add")
                {
                    Table table = RetrieveTable(tabname);
                    if (table != null)
                    {
                        FullTextCatalog ftCatalog = table.CatalogUsedForFullTextIndex;
                        RelationalIndex keyIdx = table.KeyIndexForFullTextIndex as RelationalIndex;

                        // The catalog comes from the table step. Without it, or without a key
                        // index, the column call has no effect.
                        if (ftCatalog != null && keyIdx != null)
                        {
                            IField field = table.Fields[colname];
                            if (field != null)
                            {
                                field.FullTextLanguage = languageLCID;
                                field.IsIncludedInFullTextIndex = true;
                                // An empty or missing type column leaves the field's existing
                                // value unchanged.
                                if (!string.IsNullOrEmpty(typeColumn))
                                    field.FullTextTypeColumn = typeColumn;
                                field.ScriptSourceForFullTextColumn = new ScriptSource(apair.Value, node.TreeStart, node.TreeEnd);
                            }
                        }
                    }
                }
            }
            // Drops the queued calls once they are applied; the Fulltext2KColumns property returns
            // null from here on.
            m_Fulltext2KColumns = null;
        }


        /// <summary>
        /// Retrieve the table with the given name
        /// </summary>
        /// <param name="tableName">Name of the table</param>
        /// <returns>Table defined by the given name</returns>
        private Table RetrieveTable(string tableName)
        {
            // Splits the name into its parts. A one-part name is qualified with the default owner,
            // so Orders becomes the default owner plus Orders. A two-part name is used as schema
            // and table. Any other count returns null, and the caller then skips the call.
            Table table = null;
            var names = Utils.RetrieveNames(tableName);
            if (names.Count == 1)
                table = m_Database.Tables[Utils.BuildFullyQualifiedName(m_DBInfo.DefaultOwner, names[0])];
            else if (names.Count == 2)
                table = m_Database.Tables[Utils.BuildFullyQualifiedName(names[0], names[1])];
            return table;
        }

        /// <summary>
        /// Processes the node create fulltext index.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="fileInfo">The file info.</param>
        internal void ProcessNodeCreateFulltextIndex(Element node, FileInfo fileInfo)
        {
            // Only queues the statement; nothing is applied to the model until Process runs.
            m_FulltextIndices.Add(new KeyValuePair<FulltextIndex, FileInfo>(node as FulltextIndex, fileInfo));
        }

        /// <summary>
        /// Only queues the alteration; it is applied by Process after every queued create.
        /// </summary>
        public void AddFullTextIndexAlter(AlterFulltextIndex alterFulltextIndex, FileInfo fileInfo)
        {
            m_FulltextIndexAlters.Add(new KeyValuePair<AlterFulltextIndex, FileInfo>(alterFulltextIndex, fileInfo));
        }

        /// <summary>
        /// Processes the discovered CreateFulltextIndexStatements and sets their information in the catalogs and indexes
        /// </summary>
        public void Process()
        {
            // All creates are applied before any alter, so alters see the state the creates leave
            // behind.
            foreach (KeyValuePair<FulltextIndex, FileInfo> createFtIndexStatement in m_FulltextIndices)
            {
                ProcessFullTextIndex(createFtIndexStatement.Key, createFtIndexStatement.Value);
            }

            foreach (KeyValuePair<AlterFulltextIndex, FileInfo> alterFtIndex in m_FulltextIndexAlters)
            {
                AlterFulltextIndex alterStatement = alterFtIndex.Key;

                // Only alterations that add columns are applied; other alteration types are
                // ignored here.
                if (alterStatement.AlterationType == FulltextIndexAlterationType.AddColumns)
                {
                    ProcessFulTextIndexAlters(alterStatement, alterFtIndex.Value);
                }
            }
        }

        private void ProcessFulTextIndexAlters(AlterFulltextIndex alterFulltextIndex, FileInfo fileInfo)
        {
            // A missing schema falls back to the default owner, as in the create path.
            string schema = alterFulltextIndex.TableName.Schema;
            if (string.IsNullOrEmpty(schema))
                schema = m_DBInfo.DefaultOwner;
            string tableName = Utils.BuildFullyQualifiedName(schema, alterFulltextIndex.TableName.Object);
            // Tables are searched first, then views, under the same qualified name.
            ViewTableSuperClass vtsc = (ViewTableSuperClass) m_Database.Tables[tableName] ?? m_Database.Views[tableName];

            // Columns are added only to an object that already has a fulltext key index; otherwise
            // the alter has no effect.
            if (vtsc != null && vtsc.KeyIndexForFullTextIndex != null)
            {
                //this can be for more than one column so add each one to the index
                foreach (FulltextColumn fulltextCol in alterFulltextIndex.Columns)
                {
                    ProcessFulltextIndexColumn(fulltextCol, vtsc.KeyIndexForFullTextIndex as RelationalIndex, vtsc, alterFulltextIndex, fileInfo);
                }
            }
        }

        /// <summary>
        /// Applies one CREATE FULLTEXT INDEX to its table or view: key index, catalog, columns,
        /// change tracking, stoplist and search property list.
        /// </summary>
        private void ProcessFullTextIndex(FulltextIndex fullTextIndex, FileInfo fileInfo)
        {
            string schema = fullTextIndex.Table.Schema;
            if (string.IsNullOrEmpty(schema))
                schema = m_DBInfo.DefaultOwner;
            string tableName = Utils.BuildFullyQualifiedName(schema, fullTextIndex.Table.Object);
            ViewTableSuperClass vtsc = (ViewTableSuperClass) m_Database.Tables[tableName] ?? m_Database.Views[tableName];
            // A create that targets an unknown table or view is ignored without error.
            if (vtsc == null)
                return;

            // An unknown or non-relational key index stops loading with an exception, just as in
            // the procedure path.
            var keyIdx = vtsc.Indexes[fullTextIndex.KeyIndex] as RelationalIndex;
            if (keyIdx == null)
                throw new DalbeBexException(String.Format("Fulltext index references unknown key index {0}.", fullTextIndex.KeyIndex));
            keyIdx.IsKeyIndexForFullTextIndex = true;

            // Same catalog choice as the procedure path: the named catalog first, otherwise the
            // database's first catalog.
            FullTextCatalog idxCatalog = null;
            if (!string.IsNullOrEmpty(fullTextIndex.FulltextCatalog))
                idxCatalog = m_Database.FullTextCatalogs[fullTextIndex.FulltextCatalog];
            if (idxCatalog == null && m_Database.FullTextCatalogs.Count > 0)
                idxCatalog = m_Database.FullTextCatalogs.First();

            // Columns and table-level fulltext settings are recorded only when a catalog was
            // found. Change tracking, stoplist and search property list below are set in every
            // case.
            if (idxCatalog != null)
            {
                foreach (FulltextColumn columnInfo in fullTextIndex.Columns)
                {
                    ProcessFulltextIndexColumn(columnInfo, keyIdx, vtsc, fullTextIndex, fileInfo);
                }

                // The key index is added only when no fulltext key index is recorded yet, so it is
                // not added twice.
                if (vtsc.KeyIndexForFullTextIndex == null)
                    vtsc.Indexes.AddIfNotExists(keyIdx);
                vtsc.HasFullTextIndex = true;
                vtsc.FullTextFileGroup = fullTextIndex.FileGroup;
                vtsc.CatalogUsedForFullTextIndex = idxCatalog;
                vtsc.ScriptSourceForFullTextTable = new ScriptSource(fileInfo, fullTextIndex.TreeStart, fullTextIndex.TreeEnd);
                idxCatalog.ViewsAndTables.AddIfNotExists(vtsc);
            }

            // Both Off and OffNoPopulation become Off; any value not listed falls back to Auto.
            switch (fullTextIndex.ChangeTracking)
            {
                case FulltextChangeTracking.Auto:
                    vtsc.FullTextChangeTracking = FullTextChangeTracking.Auto;
                    break;
                case FulltextChangeTracking.Manual:
                    vtsc.FullTextChangeTracking = FullTextChangeTracking.Manual;
                    break;
                case FulltextChangeTracking.Off:
                case FulltextChangeTracking.OffNoPopulation:
                    vtsc.FullTextChangeTracking = FullTextChangeTracking.Off;
                    break;
                default:
                    vtsc.FullTextChangeTracking = FullTextChangeTracking.Auto;
                    break;
            }

            string stopList = fullTextIndex.Stoplist;
            // A missing STOPLIST clause gives System on version 10 and above, as on the procedure
            // path, and None on earlier versions.
            if (stopList == null)
                vtsc.FullTextStoplistType = m_Database.MajorVersion >= ZalriLio.Shared.SQL.Server.SQLVersion.SQL100 ? FullTextStoplistType.System : FullTextStoplistType.None;
            else if (Utils.GetStringComparer(false).Equals(stopList, "system"))
            {
                vtsc.FullTextStoplistType = FullTextStoplistType.System;
            }
            else
            {
                // Any other stoplist name is looked up among user-defined stoplists; an unknown
                // name leaves the type as None.
                var udStopList = m_Database.FullTextStoplists[stopList];
                if (udStopList != null)
                {
                    vtsc.FullTextStoplistType = FullTextStoplistType.UserDefined;
                    vtsc.FullTextStoplist = udStopList;
                }
                else
                {
                    vtsc.FullTextStoplistType = FullTextStoplistType.None;
                }
            }

            var searchPropertyList = fullTextIndex.SearchPropertyList;
            if (searchPropertyList != null)
            {
                // The name is quoted before lookup, so the search property list collection is
                // keyed by quoted names.
                vtsc.FullTextSearchPropertyList =
                    m_Database.SearchPropertyLists[Name.QuoteIdentifier(searchPropertyList)];
            }
        }

        /// <summary>
        /// Marks one column as part of a fulltext index and records its language, type column and
        /// script source on the field. Both the create path and the alter path use it.
        /// </summary>
        private static void ProcessFulltextIndexColumn(FulltextColumn fulltextColumn, RelationalIndex idx, ViewTableSuperClass vtsc, Element statement, FileInfo fileInfo)
        {
            IField field = vtsc.Fields[fulltextColumn.ColumnName];
            Constant language = fulltextColumn.Language;
            // -1 means no language has been resolved yet.
            int iLanguage = -1;
            if (language != null)
            {
                // A numeric language is used as an LCID directly; a string is converted through
                // Utils.GetLanguageLCID; any other constant type keeps -1.
                if ((language.ConstantType & ConstantType.DecimalValue) != 0)
                    iLanguage = fulltextColumn.Language.IntValue;
                else if ((language.ConstantType & ConstantType.StringValue) != 0)
                    iLanguage = Utils.GetLanguageLCID(fulltextColumn.Language.StringValue);

                // Only a non-negative result is stored, so a string that converts to a negative
                // value is treated like a missing language.
                if (iLanguage >= 0)
                    if (field != null)
                        field.FullTextLanguage = iLanguage;
            }
            //SQL will add in the neutral language (1033) if none is specified, even if you specify a different
            //language to be the default so cater for that here
            if (field != null)
            {
                if (iLanguage < 0)
                    field.FullTextLanguage = 1033;
                field.IsIncludedInFullTextIndex = true;
                // Statements parsed from separate files get their own script source; the inline
                // node type never comes from the parser, so in practice this branch is taken.
                if(statement.Type != InlineCreateFulltextIndex)
                {
                    field.ScriptSourceForFullTextColumn = new ScriptSource(fileInfo, statement.TreeStart, statement.TreeEnd);    
                }
                else
                {
                    field.IsFullTextFromInlineCreate = true;
                    //don't set script source for inline creates because they get rolled into the table for scripting and do not need to be
                    //scripting independently
                }            
            }
            // The type column is applied with a second lookup by the same column name, and only
            // when a type column is given.
            if (!string.IsNullOrEmpty(fulltextColumn.TypeColumn))
            {
                IField fullTextField = vtsc.Fields[fulltextColumn.ColumnName];
                if (fullTextField != null)
                    fullTextField.FullTextTypeColumn = fulltextColumn.TypeColumn;
            }
        }
    }
}
