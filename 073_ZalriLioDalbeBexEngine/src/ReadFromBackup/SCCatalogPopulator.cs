
/*
 * Supplies the query and column layout for reading full-text catalogs from a backup. Each catalog
 * row is left-joined to the database principals view for its owner's name, and to the filegroups
 * view on data_space_id for the name of its data space. Either join may find nothing and leave
 * that column null. The table definition repeats the SELECT aliases in the same order.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SCCatalogPopulator : ISCSimplePopulator
    {
        private readonly BackupViews m_BackupViews;

        internal SCCatalogPopulator(BackupViews backupViews)
        {
            m_BackupViews = backupViews;
        }

        #region Implementation of ISCPopulator

        string ISCSimplePopulator.Sql
        {
            get
            {
                //build the sql query string
                var dbView = m_BackupViews.GetView((int)BackupViewTypesSql2005.FullTextCatalogs);
                var pView = m_BackupViews.GetView((int)BackupViewTypesSql2005.DatabasePrincipals);
                // All three view names are resolved each time Sql is read, so the query always
                // reflects the current backup views.
                var dView = m_BackupViews.GetView((int)BackupViewTypesSql2005.FileGroups);
                return @"SELECT 
                        ftc.name AS name,
                        p.name AS owner,
                        ftc.path AS path,
                        ftc.is_default AS is_default,
                        ftc.is_accent_sensitivity_on AS is_accent_sensitivity_on,
                        d.name AS dataspace
                        FROM " + dbView.ViewName + @" AS ftc
                        LEFT JOIN " + pView.ViewName + @" p ON p.principal_id=ftc.principal_id
                        LEFT JOIN " + dView.ViewName + @" d ON d.data_space_id=ftc.data_space_id";
            }
        }

        private TableDefinition m_Defn;

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                if (m_Defn == null)
                {
                    // Built once and cached. The path column is declared longer than the other
                    // text columns, and the two flags are declared as bool.
                    m_Defn = new TableDefinition
                                 {
                                     //we use names like in bind
                                     new TableDefinitionComponents("name", DBTypes.TVarchar, 128, "name"),
                                     new TableDefinitionComponents("owner", DBTypes.TVarchar, 128, "owner"),
                                     new TableDefinitionComponents("path", DBTypes.TVarchar, 1024, "path"),
                                     new TableDefinitionComponents("is_default", DBTypes.TBool, 0, "is_default"),
                                     new TableDefinitionComponents("is_accent_sensitivity_on", DBTypes.TBool, 0,
                                                                   "is_accent_sensitivity_on"),
                                     new TableDefinitionComponents("dataspace", DBTypes.TVarchar, 128, "dataspace")
                                 };
                }
                return m_Defn;
            }
        }

        #endregion
    }
}
