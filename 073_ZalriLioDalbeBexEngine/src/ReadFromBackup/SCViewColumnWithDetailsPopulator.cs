/*
 * Builds the query and column layout that read a detailed description of each column of every
 * non-system view in a backup. The Sql property joins views to their columns, identity
 * information, declared and base types, schemas and full-text index columns. TableDefinition maps
 * the result into typed output columns. Collation is resolved from collation_id by
 * SCCollationResolver, and FullTextTypeColumn is computed from oid and FITCI by __SCVCTCFunction.
 * Rows come back sorted by schema, view and column_id, so the columns of one view are adjacent and
 * in declared order.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SCViewColumnWithDetailsPopulator : ISCSimplePopulator
    {
        private TableDefinition m_Defn;
        private readonly BackupViews m_BackupViews;

        internal SCViewColumnWithDetailsPopulator(BackupViews backupViews)
        {
            m_BackupViews = backupViews;
        }

        #region ISCSimplePopulator Members
        string ISCSimplePopulator.Sql
        {
            get
            {
                // The views are looked up each time Sql is read, and their names are substituted
                // into the FROM and JOIN clauses.
                BackupView viewsView = m_BackupViews.GetView(BackupViews.BackupViewNames.sys_views);
                BackupView columnsView = m_BackupViews.GetView(BackupViews.BackupViewNames.sys_columns);
                BackupView identityColumnsView = m_BackupViews.GetView(BackupViews.BackupViewNames.identity_columns);
                BackupView schemasView = m_BackupViews.GetView(BackupViews.BackupViewNames.sys_schemas);
                BackupView typesView = m_BackupViews.GetView(BackupViews.BackupViewNames.spt_dtds);
                BackupView fullTextIndexColumnsView = m_BackupViews.GetView(BackupViews.BackupViewNames.fulltext_index_columns);


                // Length halves max_length for nchar and nvarchar because the stored value is in
                // bytes, so 40 becomes 20, and it leaves -1 unchanged. NotForReplication falls
                // back to 0 when the column has no identity_columns row. The types join uses
                // user_type_id to get the declared type and its schema (st), while basetypes
                // matches system_type_id against a row whose system_type_id equals its
                // user_type_id to get the underlying system type. The aliases sc and st both come
                // from the schemas view but are joined for different purposes.
                string retValue = "SELECT \r\n                            o.name AS ViewName, \r\n" +
                                  "                            c.name AS ColumnName, \r\n                            c.column_id AS ColumnID, \r\n" +
                                  "                            sc.name AS ViewOwner,\r\n                            types.name AS TypeName,\r\n" +
                                  "                            st.name AS TypeSchemaName,\r\n                            basetypes.name AS BaseTypeName,\r\n" +
                                  "                            (CASE WHEN c.max_length<>-1 AND basetypes.name IN ('nchar', 'nvarchar') THEN c.max_length/2 " +
                                  "ELSE c.max_length END) AS Length,\r\n                            c.is_identity AS Identity,\r\n" +
                                  "                            c.is_computed AS IsComputed, \r\n           " +
                                  "                 (CASE WHEN ic.is_not_for_replication IS NULL THEN 0 ELSE ic.is_not_for_replication END) AS NotForReplication," +
                                  "\r\n                            c.is_rowguidcol AS IsRowGuidCol,\r\n                            c.is_nullable AS AllowNulls,\r\n                            " +
                                  "c.precision AS Precision, \r\n                            " +
                                  "c.scale AS Scale,\r\n                            c.collation_id AS collation_id,\r\n                            (CASE WHEN fi.language_id IS NULL THEN 0 ELSE 1 END) AS FullTextIndexed,\r\n                            " +
                                  "c.object_id AS oid,\r\n                            fi.language_id AS FullTextLanguage,\r\n                     " +
                                  "       fi.type_column_id AS FITCI\r\n                        FROM " + viewsView.ViewName + " o  \r\n  " +
                                  "                      INNER JOIN " + columnsView.ViewName + " AS c ON c.object_id=o.object_id \r\n                        " +
                                  "LEFT JOIN " + identityColumnsView.ViewName + " AS ic ON ic.object_id=o.object_id AND ic.column_id = c.column_id\r\n" +
                                  "                        LEFT JOIN " + typesView.ViewName + " AS types ON c.user_type_id=types.user_type_id" +
                                  "\r\n                        LEFT JOIN " + schemasView.ViewName + " AS st ON st.schema_id=types.schema_id" +
                                  "\r\n                        LEFT JOIN " + schemasView.ViewName + " AS sc ON sc.schema_id=o.schema_id" +
                                  "\r\n                        LEFT JOIN " + typesView.ViewName + " AS basetypes ON c.system_type_id=basetypes.system_type_id AND basetypes.system_type_id=basetypes.user_type_id" +
                                  "\r\n                        LEFT JOIN " + fullTextIndexColumnsView.ViewName + " AS fi ON fi.object_id=c.object_id AND fi.column_id=c.column_id" +
                                  "\r\n                        WHERE o.type = 'V ' AND o.is_ms_shipped=0" +
                                  "\r\n                        ORDER BY sc.name, o.name, c.column_id";
                return retValue;
            }
        }

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                if (m_Defn == null)
                {
                    // Created once and cached, and the list order follows the SELECT list. The
                    // output names Identity, Precision and Scale read query columns of the same
                    // names.
                    m_Defn = new TableDefinition();
                    var tcFunction = new __SCVCTCFunction(m_BackupViews);
                    m_Defn.Add(new TableDefinitionComponents("ViewName", DBTypes.TVarchar, 128, "ViewName"));
                    m_Defn.Add(new TableDefinitionComponents("ColumnName", DBTypes.TVarchar, 128, "ColumnName"));
                    m_Defn.Add(new TableDefinitionComponents("ColumnID", DBTypes.TInt, 0, "ColumnID"));
                    m_Defn.Add(new TableDefinitionComponents("ViewOwner", DBTypes.TVarchar, 128, "ViewOwner"));
                    m_Defn.Add(new TableDefinitionComponents("TypeName", DBTypes.TVarchar, 128, "TypeName"));
                    m_Defn.Add(new TableDefinitionComponents("TypeSchemaName", DBTypes.TVarchar, 128, "TypeSchemaName"));
                    m_Defn.Add(new TableDefinitionComponents("BaseTypeName", DBTypes.TVarchar, 128, "BaseTypeName"));
                    m_Defn.Add(new TableDefinitionComponents("Length", DBTypes.TInt, 0, "Length"));
                    m_Defn.Add(new TableDefinitionComponents("Identity", DBTypes.TBool, 0, "Identity"));
                    m_Defn.Add(new TableDefinitionComponents("IsComputed", DBTypes.TBool, 0, "IsComputed"));
                    m_Defn.Add(new TableDefinitionComponents("NotForReplication", DBTypes.TBool, 0, "NotForReplication"));
                    m_Defn.Add(new TableDefinitionComponents("IsRowGuidCol", DBTypes.TBool, 0, "IsRowGuidCol"));
                    m_Defn.Add(new TableDefinitionComponents("AllowNulls", DBTypes.TBool, 0, "AllowNulls"));
                    m_Defn.Add(new TableDefinitionComponents("Precision", DBTypes.TInt, 0, "Precision"));
                    m_Defn.Add(new TableDefinitionComponents("Scale", DBTypes.TInt, 0, "Scale"));
                    // Collation is not selected directly: the resolver turns the row's
                    // collation_id into the stored name, so collation_id must stay in the query.
                    m_Defn.Add(new TableDefinitionComponents("Collation", DBTypes.TVarchar, 128, new[] {"collation_id"}, new SCCollationResolver("Collation", m_BackupViews)));
                    m_Defn.Add(new TableDefinitionComponents("FullTextIndexed", DBTypes.TBool, 0, "FullTextIndexed"));
                    m_Defn.Add(new TableDefinitionComponents("FullTextLanguage", DBTypes.TInt, 0, "FullTextLanguage"));
                    // Computed by tcFunction from the row's oid and FITCI values rather than
                    // copied from the query. The size given is 0.
                    m_Defn.Add(new TableDefinitionComponents("FullTextTypeColumn", DBTypes.TVarchar, 0, new[]{"oid", "FITCI"}, tcFunction));
                }
                return m_Defn;
            }
        }
        #endregion
    }
}
