
/*
 * Supplies the query and the two-column layout for reading assembly reference pairs from a
 * backup's assembly references view, each row linking an assembly_id to a referenced_assembly_id.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SCAssemblyDependenciesPopulator : ISCSimplePopulator
    {
        private readonly BackupViews m_BackupViews;

        internal SCAssemblyDependenciesPopulator(BackupViews backupViews)
        {
            m_BackupViews = backupViews;
        }

        #region Implementation of ISCPopulator

        string ISCSimplePopulator.Sql
        {
            get
            {
                //build the sql query string
                var dbView = m_BackupViews.GetView((int)BackupViewTypesSql2005.AssemblyReferences);
				// The view name is resolved on every read and concatenated into the query. No
				// filter or ordering is applied, so rows come back in whatever order the view
				// yields.
				return @"SELECT 
                    assembly_id AS assembly_id, 
                    referenced_assembly_id AS referenced_assembly_id
                    FROM " + dbView.ViewName;
            }
        }

        private TableDefinition m_Defn;

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                if (m_Defn == null)
                {
                    // Built once on first access; both column names repeat the SELECT aliases.
                    m_Defn = new TableDefinition
                                 {
                                     //we use names like in bind
                                     new TableDefinitionComponents("assembly_id", DBTypes.TInt, 0, "assembly_id"),
                                     new TableDefinitionComponents("referenced_assembly_id", DBTypes.TInt, 0, "referenced_assembly_id")
                                 };
                }
                return m_Defn;
            }
        }

        #endregion
    }
}
