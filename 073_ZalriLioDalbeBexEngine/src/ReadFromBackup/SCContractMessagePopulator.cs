/*
 * Lists, for each service contract, the message types it uses and whether the initiator or the
 * target may send each one, with names taken from the contract and message-type views.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    sealed internal class SCContractMessagePopulator : ISCSimplePopulator
    {
        TableDefinition m_Defn;
        readonly BackupViews m_BackupViews;

        internal SCContractMessagePopulator(BackupViews backupViews)
        {
            this.m_BackupViews = backupViews;
        }

        string ISCSimplePopulator.Sql
        {
            get {
                // The usage view is the row source; contracts and message types only supply names.
                BackupView viewForserviceContractUsages = m_BackupViews.GetView(BackupView.ServiceContractMessageUsages);
                BackupView viewForserviceContracts = m_BackupViews.GetView(BackupView.ServiceContracts);
                BackupView viewForserviceMessageTypes = m_BackupViews.GetView(BackupView.ServiceMessageTypes);
                // The INNER JOINs drop any usage whose contract or message type is missing from
                // its view. There is no ORDER BY, so rows arrive in whatever order the server
                // returns.
                return  "SELECT \r\n" +
                        "                        sc.name AS contractname, \r\n" +
                        "                        sm.name AS messagename, \r\n" +
                        "                        mu.is_sent_by_initiator AS is_sent_by_initiator, \r\n" +
                        "                        mu.is_sent_by_target AS is_sent_by_target\r\n" +
                        "                        FROM " + viewForserviceContractUsages.ViewName + " mu\r\n" +
                        "                        INNER JOIN " + viewForserviceContracts.ViewName + " AS sc ON mu.service_contract_id=sc.service_contract_id\r\n" +
                        "                        INNER JOIN " + viewForserviceMessageTypes.ViewName + " AS sm ON mu.message_type_id=sm.message_type_id";
            }
        }

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get {
                // Built on the first read and cached.
                if (m_Defn == null)
                {

                    // Two 128-character names and two booleans, each copied from the column of the
                    // same name.
                    m_Defn = new TableDefinition{
                        new TableDefinitionComponents("contractname", DBTypes.TVarchar, 128, "contractname"),
                        new TableDefinitionComponents("messagename", DBTypes.TVarchar, 128, "messagename"),
                        new TableDefinitionComponents("is_sent_by_initiator", DBTypes.TBool, 0, "is_sent_by_initiator"),
                        new TableDefinitionComponents("is_sent_by_target", DBTypes.TBool, 0, "is_sent_by_target"), };
                }

                return m_Defn;
            }
        }
    }
}
