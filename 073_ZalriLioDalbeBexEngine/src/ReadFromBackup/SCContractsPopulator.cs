/*
 * Lists service contracts with their id and the name of the owning principal, read from the backup
 * views.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    sealed internal class SCContractsPopulator : ISCSimplePopulator
    {
        TableDefinition m_Defn;
        readonly BackupViews m_BackupViews;

        internal SCContractsPopulator(BackupViews backupViews)
        {
            this.m_BackupViews = backupViews;
        }

        string ISCSimplePopulator.Sql
        {
            get {
                BackupView viewForserviceContracts = m_BackupViews.GetView(BackupView.ServiceContracts);
                BackupView viewForsysUsers = m_BackupViews.GetView(BackupView.SecurityPrincipals);
                // The LEFT JOIN keeps contracts whose principal_id has no match and reports their
                // owner as null; no ORDER BY is applied.
                return  "SELECT \r\n" +
                        "                        c.name AS name,\r\n" +
                        "                        p.name AS owner,\r\n" +
                        "                        c.service_contract_id AS id\r\n" +
                        "                        FROM " + viewForserviceContracts.ViewName + " c\r\n" +
                        "                        LEFT JOIN " + viewForsysUsers.ViewName + " p ON p.principal_id=c.principal_id";
            }
        }

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get {
                if (m_Defn == null)
                {

                    // Name and owner are 128-character strings and id is an int, each copied from
                    // its own column; the definition is created on the first read and reused after
                    // that.
                    m_Defn = new TableDefinition{
                        new TableDefinitionComponents("name", DBTypes.TVarchar, 128, "name"),
                        new TableDefinitionComponents("owner", DBTypes.TVarchar, 128, "owner"),
                        new TableDefinitionComponents("id", DBTypes.TInt, 0, "id"), };
                }

                return m_Defn;
            }
        }
    }
}
