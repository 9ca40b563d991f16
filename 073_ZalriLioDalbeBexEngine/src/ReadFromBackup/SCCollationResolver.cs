/*
 * Turns a numeric collation id from a backup row into the collation that BackupViews reports for
 * it, but only for the one component name given at construction.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    sealed internal class SCCollationResolver : TableDefinitionComponents.ITCFunction
    {
        readonly BackupViews m_BackupViews;
        readonly string m_Name;

        internal SCCollationResolver(string name, BackupViews backupViews)
        {
            this.m_Name = name;
            this.m_BackupViews = backupViews;
        }

        object TableDefinitionComponents.ITCFunction.GetValue(TableDefinitionComponents tdc, object[] args, out bool saveMe)
        {
            saveMe = true;
            if (tdc.Name == this.m_Name)
            {
                // A DBNull id yields null, and so does any other component name; saveMe stays true
                // in both cases.
                if (args[0] == System.DBNull.Value)
                    return null;
                int collationId = System.Convert.ToInt32(args[0]);
                return this.m_BackupViews.GetCollationForId(collationId);
            }
            return null;
        }
    }
}
