/*
 * Supplies the query and column layout for loading user-defined CLR assemblies, with their owner
 * names, from backup-reading views. Sql resolves the assembly and principal view names from the
 * shared BackupViews each time it is read. TableDefinition describes the six columns that query
 * returns, in the same order and under the same names.
 */
using JetBrains.Annotations;
using ZalriLio.DalbeBex.Engine.ReadFromBackup;

internal sealed class SC2008AssembliesPopulator : ISCSimplePopulator
{
    private readonly BackupViews m_BackupViews;
    [CanBeNull]
    private TableDefinition m_Defn;

    internal SC2008AssembliesPopulator(BackupViews backupViews)
    {
        m_BackupViews = backupViews;
    }

    string ISCSimplePopulator.Sql
    {
        get
        {
            var principalsView = m_BackupViews.GetView(TableDefinerTypes.Principal);
            var assemblyView = m_BackupViews.GetView(TableDefinerTypes.Assembly);

            // The LEFT JOIN keeps assemblies whose principal_id has no principal row, leaving
            // owner NULL; is_user_defined = 1 drops the rest.
            return $@"SELECT 
                     s.name AS name, 
                     p.name AS owner, 
                     s.assembly_id AS assembly_id, 
                     s.is_visible AS is_visible, 
                     s.permission_set AS permission_set, 
                     s.clr_name AS clr_name
                     FROM {assemblyView.ViewName} AS s
                     LEFT JOIN {principalsView.ViewName} p 
                     ON p.principal_id=s.principal_id
                     WHERE s.is_user_defined = 1
                    ";
        }
    }

    TableDefinition ISCSimplePopulator.TableDefinition
    {
        get
        {
            // Built on the first read and cached in m_Defn, so later reads return the same
            // instance.
            if (m_Defn == null)
            {
                // Varchar columns take a length of 128, while fixed-size types pass 0.
                m_Defn = new TableDefinition()
                    {
                        new TableDefinitionComponents("name", DBTypes.TVarchar, 128, "name"),
                        new TableDefinitionComponents("owner", DBTypes.TVarchar, 128, "owner"),
                        new TableDefinitionComponents("assembly_id", DBTypes.TInt, 0, "assembly_id"),
                        new TableDefinitionComponents("is_visible", DBTypes.TBool, 0, "is_visible"),
                        new TableDefinitionComponents("permission_set", DBTypes.TByte, 0, "permission_set"),
                        new TableDefinitionComponents("clr_name", DBTypes.TVarchar, 128, "clr_name")
                    };
            }
            return m_Defn;
        }
    }
}
