
/*
 * Supplies the query and column layout for reading certificates from a backup. The certificates
 * view is left-joined to the database principals view so that each certificate carries its owner's
 * name, which is null when no principal matches. The SELECT renames most columns, for example
 * certificate_id to id and is_active_for_begin_dialog to IsActive4Dialog, and the table definition
 * must use exactly those aliases.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SCCertificatePopulator : ISCSimplePopulator
    {
        private readonly BackupViews m_BackupViews;

        internal SCCertificatePopulator(BackupViews backupViews)
        {
            m_BackupViews = backupViews;
        }

        #region Implementation of ISCPopulator

        string ISCSimplePopulator.Sql
        {
            get
            {
                //build the sql query string
                var dbView = m_BackupViews.GetView((int)BackupViewTypesSql2005.Certificates);
                // View names are resolved each time Sql is read and concatenated into the query
                // text.
                var pView = m_BackupViews.GetView((int)BackupViewTypesSql2005.DatabasePrincipals);
                // The aliases mix casing, such as startDate next to SerialNumber, and the table
                // definition below repeats each one exactly.
                return @"SELECT c.name AS name,
                        c.certificate_id AS id,
                        p.name AS owner,
                        c.pvt_key_encryption_type AS KeyEncryptionType,
                        c.is_active_for_begin_dialog AS IsActive4Dialog,
                        c.cert_serial_number AS SerialNumber, 
                        c.issuer_name AS Issuer,
                        c.subject AS Subject,
                        c.start_date AS startDate,
                        c.expiry_date AS expiryDate,
                        c.thumbprint AS thumbPrint
                        FROM " + dbView.ViewName + @" c
                        LEFT JOIN " + pView.ViewName + @" p ON p.principal_id=c.principal_id";
            }
        }

        private TableDefinition m_Defn;

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                if (m_Defn == null)
                {
                    // Built on first access and reused. The start and expiry dates are declared as
                    // dates, the serial number as text and the thumbprint as a byte array, all
                    // listed in the same order as the SELECT.
                    m_Defn = new TableDefinition
                                 {
                                     //we use names like in bind
                                     new TableDefinitionComponents("name", DBTypes.TVarchar, 128, "name"),
                                     new TableDefinitionComponents("id", DBTypes.TInt, 0, "id"),
                                     new TableDefinitionComponents("owner", DBTypes.TVarchar, 128, "owner"),
                                     new TableDefinitionComponents("KeyEncryptionType", DBTypes.TVarchar, 5,
                                                                   "KeyEncryptionType"),
                                     new TableDefinitionComponents("IsActive4Dialog", DBTypes.TBool, 0,
                                                                   "IsActive4Dialog"),
                                     new TableDefinitionComponents("SerialNumber", DBTypes.TVarchar, 128, "SerialNumber"),
                                     new TableDefinitionComponents("Issuer", DBTypes.TVarchar, 128, "Issuer"),
                                     new TableDefinitionComponents("Subject", DBTypes.TVarchar, 128, "Subject"),
                                     new TableDefinitionComponents("startDate", DBTypes.TDate, 1, "startDate"),
                                     new TableDefinitionComponents("expiryDate", DBTypes.TDate, 1, "expiryDate"),
                                     new TableDefinitionComponents("thumbPrint", DBTypes.TByteArray, 512, "thumbPrint"),
                                 };
                }
                return m_Defn;
            }
        }

        #endregion
    }
}
