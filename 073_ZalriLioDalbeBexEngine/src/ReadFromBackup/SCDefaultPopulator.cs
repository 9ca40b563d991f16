/*
 * Reads standalone defaults, the objects of type 'D ', from backup views with their schema name,
 * definition text and id, ordered by default name.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    sealed internal class SCDefaultPopulator : ISCSimplePopulator
    {
        TableDefinition m_Defn;
        readonly BackupViews m_BackupViews;

        internal SCDefaultPopulator(BackupViews backupViews)
        {
            this.m_BackupViews = backupViews;
        }

        string ISCSimplePopulator.Sql
        {
            get {
                BackupView viewForSysObjects = this.m_BackupViews.GetView(BackupView.SysObjects);
                BackupView viewForSysSchemas = this.m_BackupViews.GetView(BackupView.SysSchemas);
                BackupView viewForSysComments = this.m_BackupViews.GetView(BackupView.SysComments);
                // Both joins are INNER JOINs, so a default without a schema row or a module row is
                // left out rather than returned with nulls. The type literal carries a trailing
                // space to match the two-character code.
                return  "SELECT \r\n" +
                        "                            ss.name AS DefaultOwner, \r\n" +
                        "                            o.name AS DefaultName, \r\n" +
                        "                            sm.definition AS Text, \r\n" +
                        "                            o.object_id AS id\r\n" +
                        "                        FROM " + viewForSysObjects.ViewName + " o \r\n" +
                        "                        INNER JOIN " + viewForSysSchemas.ViewName + " AS ss ON o.schema_id=ss.schema_id\r\n" +
                        "                        INNER JOIN " + viewForSysComments.ViewName + " AS sm  ON sm.object_id=o.object_id\r\n" +
                        "                        WHERE o.type = 'D '\r\n" +
                        "                        ORDER BY o.name";
            }
        }

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                if (m_Defn == null)
                {
                    // Owner and name take 128 characters, Text takes 4000 and id is an int. Each
                    // component copies the column of the same name, and the definition is built
                    // once per populator.
                    m_Defn = new TableDefinition{
                        new TableDefinitionComponents("DefaultOwner", DBTypes.TVarchar, 128, "DefaultOwner"),
                        new TableDefinitionComponents("DefaultName", DBTypes.TVarchar, 128, "DefaultName"),
                        new TableDefinitionComponents("Text", DBTypes.TVarchar, 4000, "Text"),
                        new TableDefinitionComponents("id", DBTypes.TInt, 0, "id"), };
                }

                return m_Defn;
            }
        }
    }
}
