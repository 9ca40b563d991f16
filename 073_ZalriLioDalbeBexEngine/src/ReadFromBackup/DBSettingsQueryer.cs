/*
 * Describes the database settings row read from a backup: a single settings object is queried, and
 * the column layout depends on the SQL Server version that the backup views report.
 */
using ZalriLio.Shared.SQL.Server;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class DBSettingsQueryer : SCSingleObjectQueryer
    {
        private TableDefinition m_Defn;

        private readonly BackupViews m_BackupViews;

        internal DBSettingsQueryer(BackupViews backupViews)
            : base(new SettingsObject(backupViews, 60000))
        {
            m_BackupViews = backupViews;
        }

        public override TableDefinition TableDefinition
        {
            get
            {
                if (m_Defn == null)
                {
                    // Built once and cached, so the version check below runs only on the first
                    // access; a later change to MajorVersion does not alter the layout.
                    m_Defn = new TableDefinition();
                    m_Defn.PopulateColumnNames(new[] { "FullTextEnabled" });
                    m_Defn.Add(new TableDefinitionComponents(
                                   "FullTextEnabled", DBTypes.TBool, 0, "FullTextEnabled"));

                    //2008
                    if (m_BackupViews.MajorVersion >= SQLVersion.SQL2008)
                    {
                        // Encryption columns are defined only for backups from SQL 2008 or later;
                        // older layouts have FullTextEnabled alone.
                        m_Defn.Add(new TableDefinitionComponents(
                            "IsEncrypted", DBTypes.TBool, 0, "IsEncrypted"));
                        m_Defn.Add(new TableDefinitionComponents(
                            "KeyAlgorithm", DBTypes.TVarchar, 0, "KeyAlgorithm"));
                        m_Defn.Add(new TableDefinitionComponents(
                            "KeyLength", DBTypes.TInt, 0, "KeyLength"));
                    }
                }
                return m_Defn;
            }
        }
    }
}
