
/*
 * Reads partition functions from a backup. Sql selects the id, name, fanout and boundary side from
 * the partition functions view, and TableDefinition maps each of those four columns to a field of
 * the same name.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SCPartitionFunctionPopulator : ISCSimplePopulator
    {
        private TableDefinition m_Defn = null;
        private readonly BackupViews m_BackupViews;

        internal SCPartitionFunctionPopulator(BackupViews backupViews)
        {
            m_BackupViews = backupViews;
        }

        #region ISCSimplePopulator implementation

        string ISCSimplePopulator.Sql
        {
            get
            {
                BackupView vw0 = m_BackupViews.GetView((int)BackupViewTypesSql2005.PartitionFunctions);
                // The view name is pasted in as given, and the query has no ORDER BY, so rows come
                // back in whatever order the view returns them.
                return "SELECT\r\n" +
                            "pf.function_id AS function_id, \r\n" +
                            "pf.name AS name, \r\n" +
                            "pf.fanout AS fanout, \r\n" +
                            "pf.boundary_value_on_right AS boundary_value_on_right\r\n" +
                        "FROM " + vw0.ViewName + " pf";
            }
        }

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                // Built on first access and cached, so every caller gets the same definition
                // instance.
                if (m_Defn == null)
                {
                    m_Defn = new TableDefinition
                    {
                        new TableDefinitionComponents("function_id",                    DBTypes.TInt,			0, "function_id"),
                        new TableDefinitionComponents("name",                           DBTypes.TVarchar,		128, "name"),
                        new TableDefinitionComponents("fanout",                         DBTypes.TInt,			0, "fanout"),
                        new TableDefinitionComponents("boundary_value_on_right",        DBTypes.TBool,			0, "boundary_value_on_right")
					};
                }
                return m_Defn;
            }
        }
        #endregion ISCSimplePopulator implementation
    }
}
