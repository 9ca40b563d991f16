/*
 * Builds the query and column layout used to read user-defined types out of a backup through the
 * views supplied by BackupViews. The Sql property joins the types view to schemas, owners, base
 * types, default and rule objects and CLR assemblies, and keeps only user-defined rows. The
 * TableDefinition property describes how each result column lands in the output table, and one
 * column is computed by a collation resolver rather than copied. Both properties test MajorVersion
 * in the same way, so is_table_type appears in both the query and the definition, or in neither.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SCUDTPopulator : ISCSimplePopulator
    {
        /// <summary>
        /// Built on first use by the TableDefinition getter and reused on later calls, so the
        /// version check there runs only once per instance.
        /// </summary>
        private TableDefinition m_Defn;
        private readonly BackupViews m_BackupViews;

        internal SCUDTPopulator(BackupViews backupViews)
        {
            m_BackupViews = backupViews;
        }

        #region ISCSimplePopulator Members

        string ISCSimplePopulator.Sql
        {
            get
            {
                // Each view is looked up on every read of Sql, and its ViewName is spliced into
                // the FROM and JOIN clauses in place of a fixed table name.
                BackupView typesView = m_BackupViews.GetView(BackupViews.BackupViewNames.spt_dtds);
                BackupView schemasView = m_BackupViews.GetView(BackupViews.BackupViewNames.sys_schemas);
                BackupView principalsView = m_BackupViews.GetView(BackupViews.BackupViewNames.sql_principals);
                BackupView objectsView = m_BackupViews.GetView(BackupViews.BackupViewNames.sysobjects);
                BackupView assemblyTypesView = m_BackupViews.GetView(BackupViews.BackupViewNames.assembly_types);
                BackupView assembliesView = m_BackupViews.GetView(BackupViews.BackupViewNames.assemblies);
                // Length is halved for nchar and nvarchar because max_length counts bytes and
                // these types take two bytes per character: max_length 100 gives 50. A max_length
                // of -1 fails the >=0 test and is passed through unchanged.
                string retValue = "SELECT\r\n                            t.name AS UDTName,\r\n                            ts.name AS UDTSchema,\r\n                            p.name AS UDTOwner,\r\n" +
                                  "                            t.is_nullable AS allownulls,\r\n                            (CASE WHEN t.max_length>=0 AND basetypes.name IN ('nchar', 'nvarchar') THEN t.max_length/2 ELSE t.max_length END) AS Length,\r\n             "+
                                  "               basetypes.name AS BaseType,\r\n                            t.precision AS prec,\r\n                            t.scale AS scale,\r\n            "+
                                  "                t.collation_id AS collation_id,\r\n                            ds.name AS DefaultName,\r\n                            dsc.name AS DefaultOwner,\r\n     "+
                                  "                       rs.name AS RuleName,\r\n                            rsc.name AS RuleOwner,\r\n                            ay.assembly_class as assembly_class,\r\n " +
                                  "                           a.name AS assembly,\r\n                            t.is_assembly_type AS is_assembly_type ";
                // The extra column needs Sql2008 or later and must stay in step with the matching
                // test in TableDefinition, or the query and the definition disagree on their
                // columns.
                if (m_BackupViews.MajorVersion >= BackupViews.BackupVersions.Sql2008)
                {
                    retValue += ",t.is_table_type AS is_table_type ";
                }
                // The basetypes self-join keeps only rows where system_type_id equals
                // user_type_id, which picks the system type a UDT is built on. Every join is a
                // LEFT JOIN, so a type with no default, rule or assembly is still returned, with
                // those name columns null. The WHERE clause leaves only user-defined types.
                retValue += "\r\n                        FROM "+typesView.ViewName+" t" +
                            "                        \r\n                        LEFT JOIN " + schemasView.ViewName +
                            " AS ts ON t.schema_id=ts.schema_id\r\n                        LEFT JOIN " + principalsView.ViewName +
                            " AS p ON p.principal_id=t.principal_id\r\n                        LEFT JOIN " + typesView.ViewName +
                            " AS basetypes ON t.system_type_id=basetypes.system_type_id AND basetypes.system_type_id=basetypes.user_type_id\r\n "+
                            "                       LEFT JOIN " + objectsView.ViewName + " AS ds ON ds.object_id=t.default_object_id\r\n "+
                            "                       LEFT JOIN " + objectsView.ViewName + " AS rs ON rs.object_id=t.rule_object_id\r\n     "+
                            "                   LEFT JOIN " + schemasView.ViewName + " AS dsc ON dsc.schema_id=ds.schema_id\r\n        "+
                            "                LEFT JOIN " + schemasView.ViewName + " AS rsc ON rsc.schema_id=rs.schema_id\r\n             "+
                            "           LEFT JOIN " + assemblyTypesView.ViewName + " AS ay ON ay.user_type_id=t.user_type_id\r\n                 "+
                            "       LEFT JOIN " + assembliesView.ViewName + " AS a ON a.assembly_id=ay.assembly_id\r\n                        WHERE t.is_user_defined=1";

                return retValue;
            }
        }

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                if (m_Defn == null)
                {
                    // Each entry gives the output column name, type, size and the query column it
                    // is read from. The output "length" reads the query's "Length" column.
                    m_Defn = new TableDefinition
                        {
                            new TableDefinitionComponents("UDTName", DBTypes.TVarchar, 128, "UDTName"),
                            new TableDefinitionComponents("UDTSchema", DBTypes.TVarchar, 128, "UDTSchema"),
                            new TableDefinitionComponents("UDTOwner", DBTypes.TVarchar, 128, "UDTOwner"),
                            new TableDefinitionComponents("allownulls", DBTypes.TBool, 0, "allownulls"),
                            new TableDefinitionComponents("length", DBTypes.TInt, 0, "Length"),
                            new TableDefinitionComponents("BaseType", DBTypes.TVarchar, 128, "BaseType"),
                            new TableDefinitionComponents("prec", DBTypes.TInt, 0, "prec"),
                            new TableDefinitionComponents("scale", DBTypes.TInt, 0, "scale"),
                            new TableDefinitionComponents("collation_name", DBTypes.TVarchar, 128, new[] {"collation_id"}, new SCCollationResolver("collation_name", m_BackupViews)),
                            new TableDefinitionComponents("DefaultName", DBTypes.TVarchar, 128, "DefaultName"),
                            new TableDefinitionComponents("DefaultOwner", DBTypes.TVarchar, 128, "DefaultOwner"),
                            new TableDefinitionComponents("RuleName", DBTypes.TVarchar, 128, "RuleName"),
                            new TableDefinitionComponents("RuleOwner", DBTypes.TVarchar, 128, "RuleOwner"),
                            new TableDefinitionComponents("assembly_class", DBTypes.TVarchar, 128, "assembly_class"),
                            new TableDefinitionComponents("assembly", DBTypes.TVarchar, 128, "assembly"),
                            new TableDefinitionComponents("is_assembly_type", DBTypes.TBool, 0, "is_assembly_type")
                        };

                    // Must match the version test in Sql, because the query returns is_table_type
                    // only under the same condition.
                    if (m_BackupViews.MajorVersion >= BackupViews.BackupVersions.Sql2008)
                    {
                        m_Defn.Add(new TableDefinitionComponents("is_table_type", DBTypes.TBool, 0, "is_table_type"));                        
                    }
                }
                return m_Defn;
            }
        }
        #endregion
    }
}
