/*
 * Supplies the query and column layout for reading CLR assemblies from a backup's SQL 2005 style
 * views. The query reads the assemblies view and left-joins the database principals view to
 * resolve the owner's name, so an assembly with no matching principal still appears, with a null
 * owner. The table definition lists names that match the SELECT aliases.
 */
using System.Text;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SCAssembliesPopulator : ISCSimplePopulator
    {
        private readonly BackupViews m_BackupViews;

        internal SCAssembliesPopulator(BackupViews backupViews)
        {
            m_BackupViews = backupViews;
        }

        #region Implementation of ISCPopulator

        string ISCSimplePopulator.Sql
        {
            get
            {
                // View names are fetched from the backup views each time Sql is read, so the query
                // text is rebuilt on every access rather than cached.
                var pView = m_BackupViews.GetView((int)BackupViewTypesSql2005.DatabasePrincipals);
                var asmView = m_BackupViews.GetView((int)BackupViewTypesSql2005.Assemblies);

                //build the sql query string

                StringBuilder result = new StringBuilder(@"SELECT 
                     s.name AS name, 
                     p.name AS owner, 
                     s.assembly_id AS assembly_id, 
                     s.is_visible AS is_visible, 
                     s.permission_set AS permission_set, 
                     s.clr_name AS clr_name");
                result.Append(@"
                     FROM ");
                // The assemblies view drives the query; the principals view is only joined in for
                // the owner column.
                result.Append(asmView.ViewName);
                result.Append(@" AS s
                     LEFT JOIN ");
                result.Append(pView.ViewName);
                result.Append(@" p 
                     ON p.principal_id=s.principal_id");

                return result.ToString();
            }
        }

        private TableDefinition m_Defn;

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                if (m_Defn == null)
                {
                    // Created on first access and reused afterwards. Each column name here must
                    // equal one of the SELECT aliases above.
                    m_Defn = new TableDefinition
                                 {
                                     //we use names like in bind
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

        #endregion
    }
}
