/*
 * Supplies the query and column layout for loading XML schema collection dependencies from a
 * backup. Each row links an XML schema collection to the object, and parameter ID, that depends on
 * it. The SQL is built from the view names that BackupViews returns. The TableDefinition lists one
 * column per SELECT alias in the same order, so the two must be changed together. Both members can
 * be reached only through ISCSimplePopulator.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SCXmlDependenciesPopulator : ISCSimplePopulator
    {
        /// <summary>
        /// Built on the first read of TableDefinition and reused after that.
        /// </summary>
        private TableDefinition m_Defn;
        private readonly BackupViews m_BackupViews;

        internal SCXmlDependenciesPopulator(BackupViews backupViews)
        {
            m_BackupViews = backupViews;
        }

        string ISCSimplePopulator.Sql
        {
            get
            {
                // Each read of Sql looks up the four views again and rebuilds the string; nothing
                // is cached.
                var spxmlSchemaDependenciesView = m_BackupViews.GetView(BackupView.SpXmlSchemaDependencies);
                var sxmlSchemaCollectionView = m_BackupViews.GetView(BackupView.SXMLSchemaCollection);
                var sObjectsPlusView = m_BackupViews.GetView(BackupView.SObjectsPlus);
                var schemaView = m_BackupViews.GetView(BackupView.Schema);


                // The inner joins drop dependency rows whose object or collection is missing from
                // the views. The two left joins on the schema view keep the row and yield a null
                // schema name when no schema matches. Ordering by collection ID keeps all rows for
                // one collection together.
                var mSql = "SELECT \r\n" +
                            "                            xsc.xml_collection_id AS xmlCollectionID,\r\n" +
                            "                            ss1.name AS xmlCollectionSchema,\r\n" +
                            "                            xsc.name AS xmlCollectionName,\r\n" +
                            "                            so.object_id AS objectID,\r\n" +
                            "                            ss2.name AS objectSchema,\r\n" +
                            "                            so.name AS objectName,\r\n" +
                            "                            so.type AS objectType,\r\n" +
                            "                            spx.parameter_id AS parameterID\r\n" +
                            "                        FROM " + spxmlSchemaDependenciesView.ViewName + " AS spx\r\n" +
                            "                        INNER JOIN " + sObjectsPlusView.ViewName + " AS so ON spx.object_id=so.object_id\r\n" +
                            "                        INNER JOIN " + sxmlSchemaCollectionView.ViewName + " AS xsc ON xsc.xml_collection_id=spx.xml_collection_id\r\n" +
                            "                        LEFT JOIN " + schemaView.ViewName + " AS ss1 ON ss1.schema_id = xsc.schema_id\r\n" +
                            "                        LEFT JOIN " + schemaView.ViewName + " AS ss2 ON ss2.schema_id = so.schema_id\r\n" +
                            "                        ORDER BY xsc.xml_collection_id";
                return mSql;
            }
        }

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                if (m_Defn == null)
                {
                    // Each column's two string arguments repeat the SQL alias. Name columns are
                    // TVarchar with size 128, objectType has size 2, and integer columns pass size
                    // 0.
                    m_Defn = new TableDefinition()
                    {
                        new TableDefinitionComponents("xmlCollectionID", DBTypes.TInt, 0, "xmlCollectionID"),
                        new TableDefinitionComponents("xmlCollectionSchema", DBTypes.TVarchar, 128, "xmlCollectionSchema"),
                        new TableDefinitionComponents("xmlCollectionName", DBTypes.TVarchar, 128, "xmlCollectionName"),
                        new TableDefinitionComponents("objectID", DBTypes.TInt, 0, "objectID"),
                        new TableDefinitionComponents("objectSchema", DBTypes.TVarchar, 128, "objectSchema"),
                        new TableDefinitionComponents("objectName", DBTypes.TVarchar, 128, "objectName"),
                        new TableDefinitionComponents("objectType", DBTypes.TVarchar, 2, "objectType"),
                        new TableDefinitionComponents("parameterID", DBTypes.TInt, 0, "parameterID")
                  };
                }
                return m_Defn;
            }
        }
    }
}
