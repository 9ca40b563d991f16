/*
 * Exposes the single count column of the backup's Count view as a one-component table definition.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    sealed internal class SCCountsPopulator : ISCSimplePopulator
    {
        TableDefinition m_Defn;
        readonly BackupViews m_BackupViews;

        internal SCCountsPopulator(BackupViews backupViews)
        {
            this.m_BackupViews = backupViews;
        }

        string ISCSimplePopulator.Sql
        {
            get {
                BackupView count = m_BackupViews.GetView(BackupView.Count);
                // Every row of the Count view is returned, and the column keeps its own name so
                // the definition can find it.
                return "SELECT count AS count FROM " + count.ViewName;
            }
        }

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get {
                if (m_Defn == null)
                {
                    m_Defn = new TableDefinition{
                        new TableDefinitionComponents("count", DBTypes.TInt, 0, "count"), };
                }

                return m_Defn;
            }
        }
    }
}
