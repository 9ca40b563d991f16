/*
 * Builds the query and column layout used to list the columns of every non-system view in a
 * backup, together with their full-text index settings. The Sql property joins objects to columns,
 * schemas and full-text index columns, filtered to views and sorted by schema, view and column
 * order. The TableDefinition property maps the result columns, and FullTextTypeColumn is computed
 * from the oid and FITCI columns by __SCVCTCFunction instead of being copied.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SCViewColumnPopulator : ISCSimplePopulator
    {
        private TableDefinition m_Defn;
        private readonly BackupViews m_BackupViews;

        internal SCViewColumnPopulator(BackupViews backupViews)
        {
            m_BackupViews = backupViews;
        }

        #region ISCSimplePopulator Members

        string ISCSimplePopulator.Sql
        {
            get
            {
                BackupView schemasView = m_BackupViews.GetView(BackupViews.BackupViewNames.sys_schemas);
                BackupView fullTextIndexColumnsView = m_BackupViews.GetView(BackupViews.BackupViewNames.fulltext_index_columns);
                BackupView objectsView = m_BackupViews.GetView(BackupViews.BackupViewNames.sysobjects);
                BackupView columnsView = m_BackupViews.GetView(BackupViews.BackupViewNames.sys_columns);
                // FullTextIndexed is 1 when a matching full-text column row exists and 0 when the
                // LEFT JOIN finds none. The type filter compares with 'V ' including the trailing
                // space. The is_ms_shipped filter drops system views.
                return "SELECT \r\n                            so.name AS ViewName,  \r\n" +
                       "                            sc.name AS ColumnName,\r\n                            sc.column_id AS ColumnID," +
                       " \r\n                            ss.name AS ViewOwner,\r\n                            (CASE WHEN fi.language_id IS NULL THEN 0 ELSE 1 END) AS FullTextIndexed,\r\n" +
                       "                            fi.language_id AS FullTextLanguage,\r\n" +
                       "                            sc.object_id AS oid,\r\n                            fi.type_column_id AS FITCI\r\n" +
                       "                        FROM " + objectsView.ViewName + " so\r\n                        INNER JOIN " + columnsView.ViewName +
                       " AS sc ON sc.object_id=so.object_id\r\n                        " +
                       "LEFT JOIN " + schemasView.ViewName + " AS ss ON ss.schema_id=so.schema_id" +
                       "\r\n                        LEFT JOIN " + fullTextIndexColumnsView.ViewName + " AS fi ON fi.object_id=sc.object_id AND fi.column_id=sc.column_id" +
                       "\r\n                        WHERE so.type = 'V 'AND so.is_ms_shipped =0" +
                       "\r\n                        ORDER BY ss.name, so.name, sc.column_id";
            }
        }

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                if (m_Defn == null)
                {
                    // Built once and cached in m_Defn. The __SCVCTCFunction instance is shared
                    // only by the column that uses it.
                    m_Defn = new TableDefinition();
                    var tcFunction = new __SCVCTCFunction(m_BackupViews);
                    m_Defn.Add(new TableDefinitionComponents("ViewName", DBTypes.TVarchar, 128, "ViewName"));
                    m_Defn.Add(new TableDefinitionComponents("ColumnName", DBTypes.TVarchar, 128, "ColumnName"));
                    m_Defn.Add(new TableDefinitionComponents("ColumnID", DBTypes.TInt, 0, "ColumnID"));
                    m_Defn.Add(new TableDefinitionComponents("ViewOwner", DBTypes.TVarchar, 128, "ViewOwner"));
                    m_Defn.Add(new TableDefinitionComponents("FullTextIndexed", DBTypes.TBool, 0, "FullTextIndexed"));
                    m_Defn.Add(new TableDefinitionComponents("FullTextLanguage", DBTypes.TInt, 0, "FullTextLanguage"));
                    // FullTextTypeColumn has no query column of its own: the function receives the
                    // row's oid and FITCI values, so both must stay in the SELECT list.
                    m_Defn.Add(new TableDefinitionComponents("FullTextTypeColumn", DBTypes.TVarchar, 0, new [] {"oid", "FITCI"}, tcFunction));
                }
                return m_Defn;
            }
        }
        #endregion
    }
}
