/*
 * Builds the query and column layout that list every non-system view in a backup with its schema,
 * owner, ANSI_NULLS setting and full-text catalog and index settings, plus stoplist details on
 * Sql2008 or later. The Sql property assembles the statement in a StringBuilder. The
 * TableDefinition property maps the result columns and routes QuotedIdentifier, SchemaBound and
 * encrypted through the nested __SCVTCFunction. That function queries the sql_modules view once
 * per view id and caches the answer, so the three computed columns of one row share a single
 * lookup. The version test appears in three places and has to agree, or the query and the
 * definition go out of step.
 */
using System.Data;
using System.Text;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SCViewPopulator : ISCSimplePopulator
    {
        private TableDefinition m_Defn;
        private readonly BackupViews m_BackupViews;

        internal SCViewPopulator(BackupViews backupViews)
        {
            m_BackupViews = backupViews;
        }

        #region ISCSimplePopulator Members
        string ISCSimplePopulator.Sql
        {
            get
            {

                BackupView viewsView = m_BackupViews.GetView(BackupViews.BackupViewNames.sys_views);
                BackupView schemasView = m_BackupViews.GetView(BackupViews.BackupViewNames.sys_schemas);
                m_BackupViews.GetView(BackupViews.BackupViewNames.sql_modules);
                BackupView fullTextIndexesView = m_BackupViews.GetView(BackupViews.BackupViewNames.fulltext_indexes);
                BackupView fullTextCatalogsView = m_BackupViews.GetView(BackupViews.BackupViewNames.fulltext_catalogs);
                BackupView principalsView = m_BackupViews.GetView(BackupViews.BackupViewNames.sql_principals);
                BackupView fullTextStoplistsView = null;
                // The stoplist view is fetched only for Sql2008 or later; fullTextStoplistsView stays null
                // otherwise and is only used under the same test below.
                if (m_BackupViews.MajorVersion >= BackupViews.BackupVersions.Sql2008)
                {
                    fullTextStoplistsView = m_BackupViews.GetView(BackupViews.BackupViewNames.fulltext_stoplists);
                }
                // The first chunk ends with a comma. This stays valid because AnsiNulls is always
                // appended next, whether or not the stoplist columns are inserted between them.
                // FullTextIndexed is 1 only when a full-text catalog name was joined.
                var sb = new StringBuilder("SELECT \r\n                            s.name AS ViewName, \r\n" +
                                           "                            s.object_id as id,\r\n" +
                                           "                            ss.name AS ViewSchema,\r\n" +
                                           "                            p.name AS ViewOwner, \r\n" +
                                           "                            ftc.name AS FullTextCatalogName,\r\n" +
                                           "                            (CASE WHEN ftc.name IS NULL THEN 0 ELSE 1 END) AS FullTextIndexed,\r\n" +
                                           "                            fti.change_tracking_state AS FullTextChangeTracking,");
                if (m_BackupViews.MajorVersion >= BackupViews.BackupVersions.Sql2008)
                {
                    // The verbatim block ends with its own trailing comma so that AnsiNulls can
                    // follow it.
                    sb.Append(@"
                                    fti.stoplist_id AS FullTextStoplistId,
                                    fts.name AS FullTextStoplistName,
                                   ");
                }
                // The full-text catalog is reached through the full-text index row (fti), so a
                // view with no index gets null catalog columns and a FullTextIndexed value of 0.
                sb.Append("\r\n                            s.uses_ansi_nulls AS AnsiNulls\r\n                            FROM " + viewsView.ViewName + " s" +
                          "\r\n                            LEFT JOIN " + schemasView.ViewName + " AS ss ON ss.schema_id=s.schema_id" +
                          "\r\n                            LEFT JOIN " + principalsView.ViewName + " AS p ON p.principal_id=s.principal_id" +
                          "\r\n                            LEFT JOIN " + fullTextIndexesView.ViewName + " AS fti ON fti.object_id=s.object_id" +
                          "\r\n                            LEFT JOIN " + fullTextCatalogsView.ViewName + " AS ftc ON ftc.fulltext_catalog_id=fti.fulltext_catalog_id");
                if (m_BackupViews.MajorVersion >= BackupViews.BackupVersions.Sql2008)
                {
                    // Relies on fullTextStoplistsView having been fetched under the same version
                    // test earlier in the getter. Otherwise it would be null here.
                    sb.Append("\r\n                            LEFT JOIN " + fullTextStoplistsView.ViewName + " fts ON fts.stoplist_id=fti.stoplist_id");
                }
                // The type filter compares with 'V ', padded with a space. Rows are sorted by view
                // name only.
                sb.Append("\r\n                            WHERE s.type = 'V ' AND s.is_ms_shipped=0" +
                          "\r\n                            ORDER BY s.name");
                return sb.ToString();
            }
        }

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                if (m_Defn == null)
                {
                    // One __SCVTCFunction is shared by the three computed columns, so they read
                    // the same cache. Each of them is fed the row's id column, so id must remain
                    // in the SELECT list.
                    m_Defn = new TableDefinition();
                    var tcFunction = new __SCVTCFunction(m_BackupViews);
                    m_Defn.Add(new TableDefinitionComponents("ViewName", DBTypes.TVarchar, 128, "ViewName"));
                    m_Defn.Add(new TableDefinitionComponents("id", DBTypes.TInt, 0, "id"));
                    m_Defn.Add(new TableDefinitionComponents("ViewSchema", DBTypes.TVarchar, 256, "ViewSchema"));
                    m_Defn.Add(new TableDefinitionComponents("ViewOwner", DBTypes.TVarchar, 128, "ViewOwner"));
                    m_Defn.Add(new TableDefinitionComponents("QuotedIdentifier", DBTypes.TBool, 0, new[] {"id"}, tcFunction));
                    m_Defn.Add(new TableDefinitionComponents("AnsiNulls", DBTypes.TBool, 0, "AnsiNulls"));
                    m_Defn.Add(new TableDefinitionComponents("SchemaBound", DBTypes.TBool, 0, new[] {"id"}, tcFunction));
                    m_Defn.Add(new TableDefinitionComponents("encrypted", DBTypes.TBool, 0, new[] {"id"}, tcFunction));
                    m_Defn.Add(new TableDefinitionComponents("FullTextIndexed", DBTypes.TBool, 0, "FullTextIndexed"));
                    m_Defn.Add(new TableDefinitionComponents("FullTextChangeTracking", DBTypes.TChar, 0, "FullTextChangeTracking"));                    
                    // The stoplist entries are added only when Sql selects FullTextStoplistId and
                    // FullTextStoplistName.
                    if (m_BackupViews.MajorVersion >= BackupViews.BackupVersions.Sql2008)
                    {
                        m_Defn.Add(new TableDefinitionComponents("FullTextStoplistId", DBTypes.TInt, 0, "FullTextStoplistId"));
                        m_Defn.Add(new TableDefinitionComponents("FullTextStoplistName", DBTypes.TVarchar, 128, "FullTextStoplistName"));
                    }
                    m_Defn.Add(new TableDefinitionComponents("FullTextCatalogName", DBTypes.TVarchar, 128, "FullTextCatalogName"));
                }
                return m_Defn;
            }
        }
        #endregion

        /// <summary>
        /// Computes the view-level flags that the main query does not select, using a separate
        /// query against the sql_modules view for each view id.
        /// </summary>
        internal sealed class __SCVTCFunction : TableDefinitionComponents.ITCFunction
        {
            /// <summary>
            /// The fields hold raw reader values, or false when no row exists, which is why they
            /// are typed as object.
            /// </summary>
            internal struct __ViewInfo
            {
                internal object m_QuotedIdentifier;
                internal object m_SchemaBound;
                internal object m_encrypted;
            }

            private readonly BackupViews m_BackupViews;
            /// <summary>
            /// Cache keyed by object id. Each view is queried at most once for the life of this
            /// function instance.
            /// </summary>
            private readonly System.Collections.Generic.Dictionary<int, __ViewInfo> m_DictVI;

            internal __SCVTCFunction(BackupViews backupViews)
            {
                m_BackupViews = backupViews;
                m_DictVI = new System.Collections.Generic.Dictionary<int, __ViewInfo>(10);
            }

            /// <summary>
            /// On a cache miss it runs a single-row query for the object and reads the three flags.
            /// encrypted is 1 when the definition is null, and QuotedIdentifier falls back to 0
            /// when null. If no sql_modules row exists, all three flags are set to false.
            /// CommandTimeout is in seconds, so 60000 allows a very long wait. The id is an int, so
            /// it is concatenated into the SQL as digits.
            /// </summary>
            private __ViewInfo GetViewInfo(int objectID)
            {

                __ViewInfo retValue;
                if (m_DictVI.TryGetValue(objectID, out retValue))
                {
                    return retValue;
                }
                BackupView backupView = m_BackupViews.GetView(BackupViews.BackupViewNames.sql_modules);
                IDbCommand cmd = m_BackupViews.GetCommand();
                cmd.CommandTimeout = 60000;
                cmd.CommandText = @"SELECT 
                                      (CASE WHEN sm.uses_quoted_identifier IS NULL THEN 0 ELSE sm.uses_quoted_identifier END) AS QuotedIdentifier,
                                      sm.is_schema_bound AS SchemaBound,
                                      (case when sm.definition IS null THEN 1 else 0 END) AS encrypted             
                                   FROM " + backupView.ViewName +
                                   @" sm 
                                   WHERE sm.object_id = " + objectID;
                DatabaseHelperResultSet reader = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());
                if (reader.Read())
                {
                    retValue.m_encrypted = reader["encrypted"];
                    retValue.m_QuotedIdentifier = reader["QuotedIdentifier"];
                    retValue.m_SchemaBound = reader["SchemaBound"];
                }
                else
                {
                    retValue.m_encrypted = false;
                    retValue.m_QuotedIdentifier = false;
                    retValue.m_SchemaBound = false;
                }
                // The reader is closed before the entry is cached. If ExecuteReader or Read
                // throws, nothing is added and the next call queries again.
                reader.Close();
                m_DictVI.Add(objectID, retValue);
                return retValue;
            }

            /// <summary>
            /// saveMe is set to true on every call. args[0] is unboxed straight to int, so it must
            /// be a boxed int and not null. Any column name other than the three handled here gets
            /// null.
            /// </summary>
            object TableDefinitionComponents.ITCFunction.GetValue(TableDefinitionComponents tdc, object[] args,
                                                                  out bool saveMe)
            {
                saveMe = true;

                if (tdc.Name == "QuotedIdentifier" || tdc.Name == "SchemaBound" || tdc.Name == "encrypted")
                {
                    __ViewInfo vi = GetViewInfo((int) (args[0]));
                    if (tdc.Name == "QuotedIdentifier")
                    {
                        return vi.m_QuotedIdentifier;
                    }
                    if (tdc.Name == "SchemaBound")
                    {
                        return vi.m_SchemaBound;
                    }
                    if (tdc.Name == "encrypted")
                    {
                        return vi.m_encrypted;
                    }
                }
                return null;
            }
        }

    }
}
