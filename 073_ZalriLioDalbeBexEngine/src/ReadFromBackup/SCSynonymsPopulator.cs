/*
 * Lists synonyms from the backup views that are not ms-shipped, with their owner and schema names,
 * and describes the table their rows fill. Sql builds the query text on each read, while
 * TableDefinition builds the layout once and caches it in m_Defn.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SCSynonymsPopulator : ISCSimplePopulator
    {
        private TableDefinition m_Defn;
        private readonly BackupViews m_BackupViews;

        internal SCSynonymsPopulator(BackupViews backupViews)
        {
            m_BackupViews = backupViews;
        }

        #region ISCSimplePopulator Members

        string ISCSimplePopulator.Sql
        {
            get
            {
                BackupView so = m_BackupViews.GetView(BackupViews.ViewIndex.Synonyms);
                BackupView users = m_BackupViews.GetView(BackupViews.ViewIndex.Users);
                BackupView schemas = m_BackupViews.GetView(BackupViews.ViewIndex.Schemas);
                // Both joins are LEFT, so a synonym whose principal or schema has no row still
                // appears, with a null owner or schemaname.
                return
                    "SELECT " +
                    "s.name AS name, " +
                    "p.name AS owner, " +
                    "sc.name AS schemaname, " +
                    "s.object_id AS object_id, " +
                    "s.base_object_name AS base_object_name, " +
                    "s.referencing AS referencing " +
                    "FROM " + so.ViewName + " s " +
                    "LEFT JOIN " + users.ViewName + " AS p ON p.principal_id=s.principal_id " +
                    "LEFT JOIN " + schemas.ViewName + " AS sc ON sc.schema_id=s.schema_id " +
                    "WHERE is_ms_shipped=0";
            }
        }

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                if (m_Defn == null)
                {
                    // Every column copies the query column of the same alias.
                    this.m_Defn = new TableDefinition()
						{
							new TableDefinitionComponents ("name",DBTypes.TVarchar,128,"name"),
							new TableDefinitionComponents ("owner",DBTypes.TVarchar,128,"owner"),
							new TableDefinitionComponents ("schemaname",DBTypes.TVarchar,128,"schemaname"),
							new TableDefinitionComponents ("object_id",DBTypes.TInt,0,"object_id"),
                            new TableDefinitionComponents("base_object_name",DBTypes.TVarchar,35 + 2 * 500,"base_object_name"),
                            new TableDefinitionComponents ("referencing",DBTypes.TInt,0,"referencing"),
						};
                }
                return this.m_Defn;
            }
        }
        #endregion
    }
}
