/*
 * Exposes a single-object query over backup views through a one-column table definition named
 * Collation, which is built on first read and cached in m_Defn.
 */
using ZalriLio.DalbeBex.Engine;
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class DatabaseCaseCheckQueryer : SCSingleObjectQueryer
    {
        private TableDefinition m_Defn;

        internal DatabaseCaseCheckQueryer(BackupViews backupViews)
            : base(new DatabaseCaseCheckObject(backupViews, 60000))
        {
        }

        public override TableDefinition TableDefinition
        {
            get
            {
                // The definition is created only on the first read; later reads return the same
                // instance.
                if (m_Defn == null)
                {
                    m_Defn = new TableDefinition();
                    m_Defn.PopulateColumnNames(new[] { "Collation" });
                    // Describes the Collation column as varchar of length 128, under the same name
                    // given in the column-name list above.
                    m_Defn.Add(new TableDefinitionComponents("Collation", DBTypes.TVarchar, 128, "Collation"));
                }
                return m_Defn;
            }
        }
    }
}
