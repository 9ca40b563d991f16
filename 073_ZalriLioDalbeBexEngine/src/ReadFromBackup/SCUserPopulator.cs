namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    /// <summary>
    /// Populator for database users read from the backup's principals, in the shape of the live
    /// users query (DMVQueryTextProvider2005.GetSqlUserScript). A backup holds no server logins,
    /// so loginname is NULL, as the Azure query gives it. guest is returned only when it holds a
    /// CONNECT permission.
    /// </summary>
    internal sealed class SCUserPopulator : ISCSimplePopulator
    {
        private readonly BackupViews m_BackupViews;
        private TableDefinition m_Defn;

        internal SCUserPopulator(BackupViews backupViews)
        {
            m_BackupViews = backupViews;
        }

        #region ISCSimplePopulator Members

        string ISCSimplePopulator.Sql
        {
            get
            {
                BackupView principals = m_BackupViews.GetView((int)BackupViewTypesSql2005.DatabasePrincipals);
                BackupView permissions = m_BackupViews.GetView((int)BackupViewTypesSql2005.DatabasePermissions);
                BackupView certificates = m_BackupViews.GetView((int)BackupViewTypesSql2005.Certificates);
                BackupView asymmetricKeys = m_BackupViews.GetView((int)BackupViewTypesSql2005.AsymmetricKeys);
                return "SELECT dp.name AS name,\r\n" +
                       "dp.type AS type,\r\n" +
                       "NULL AS loginname,\r\n" +
                       "cert.name AS CertName,\r\n" +
                       "ak.name AS AsymKeyName,\r\n" +
                       "dp.default_schema_name AS DefaultSchema\r\n" +
                       "FROM " + principals.ViewName + " AS dp\r\n" +
                       "LEFT JOIN " + permissions.ViewName + " AS dbp ON dbp.grantee_principal_id = dp.principal_id AND trim(dbp.type) = 'CO'\r\n" +
                       "LEFT JOIN " + certificates.ViewName + " AS cert ON cert.sid = dp.sid\r\n" +
                       "LEFT JOIN " + asymmetricKeys.ViewName + " AS ak ON ak.sid = dp.sid\r\n" +
                       "WHERE trim(dp.type) IN ('U','S','G','C','K')\r\n" +
                       "AND (dp.name <> 'guest' OR dbp.type IS NOT NULL)";
            }
        }

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                if (m_Defn == null)
                {
                    m_Defn = new TableDefinition
                                 {
                                     new TableDefinitionComponents("name", DBTypes.TVarchar, 128, "name"),
                                     new TableDefinitionComponents("type", DBTypes.TVarchar, 2, "type"),
                                     new TableDefinitionComponents("loginname", DBTypes.TVarchar, 128, "loginname"),
                                     new TableDefinitionComponents("CertName", DBTypes.TVarchar, 128, "CertName"),
                                     new TableDefinitionComponents("AsymKeyName", DBTypes.TVarchar, 128, "AsymKeyName"),
                                     new TableDefinitionComponents("DefaultSchema", DBTypes.TVarchar, 128, "DefaultSchema"),
                                 };
                }
                return m_Defn;
            }
        }

        #endregion
    }
}
