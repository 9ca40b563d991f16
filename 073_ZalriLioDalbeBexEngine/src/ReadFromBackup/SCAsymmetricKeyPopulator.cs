
/*
 * Supplies the query and column layout for reading asymmetric keys from a backup. The keys view is
 * left-joined to the database principals view so that each key carries its owner's name, with a
 * null owner when no principal matches. The SELECT renames columns, for example asymmetric_key_id
 * to id and algorithm to EncryptionAlgorithm, and the table definition uses those new names.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SCAsymmetricKeyPopulator : ISCSimplePopulator
    {
        private readonly BackupViews m_BackupViews;

        internal SCAsymmetricKeyPopulator(BackupViews backupViews)
        {
            m_BackupViews = backupViews;
        }

        #region Implementation of ISCPopulator

        string ISCSimplePopulator.Sql
        {
            get
            {
                //build the sql query string
                var dbView = m_BackupViews.GetView((int)BackupViewTypesSql2005.AsymmetricKeys);
                // Both view names are looked up each time Sql is read and spliced into the query
                // text.
                var pView = m_BackupViews.GetView((int)BackupViewTypesSql2005.DatabasePrincipals);
                // Each alias here has to match, exactly, a column name in the table definition
                // below, such as ThumbPrint and KeyLength.
                return @"SELECT c.name AS name,
                    c.asymmetric_key_id as id,
                    p.name AS owner,
                    c.thumbprint AS ThumbPrint,
                    c.algorithm AS EncryptionAlgorithm,
                    c.pvt_key_encryption_type as EncryptionType,
                    c.key_length AS KeyLength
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
                    // Created on first access and reused. The thumbprint is kept as a byte array
                    // and the two encryption columns as text, listed in the same order as the
                    // SELECT.
                    m_Defn = new TableDefinition
                                 {
                                     //we use names like in bind
                                     new TableDefinitionComponents("name", DBTypes.TVarchar, 128, "name"),
                                     new TableDefinitionComponents("id", DBTypes.TInt, 0, "id"),
                                     new TableDefinitionComponents("owner", DBTypes.TVarchar, 128, "owner"),
                                     new TableDefinitionComponents("ThumbPrint", DBTypes.TByteArray, 128, "ThumbPrint"),
                                     new TableDefinitionComponents("EncryptionAlgorithm", DBTypes.TVarchar, 2,
                                                                   "EncryptionAlgorithm"),
                                     new TableDefinitionComponents("EncryptionType", DBTypes.TVarchar, 2,
                                                                   "EncryptionType"),
                                     new TableDefinitionComponents("KeyLength", DBTypes.TInt, 0, "KeyLength")
                                 };
                }
                return m_Defn;
            }
        }

        #endregion
    }
}
