/*
 * Supplies the restored database's collation name as a bindable property. On first read it runs
 * one query on the database-properties table and turns its CollationID into a name through
 * BackupViews.GetCollationForId. It then caches that result, null included, for later reads.
 */
using System;
using System.Data;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class DatabaseCaseCheckObject : SCCTBBindableComponent
    {
        /// <summary>
        /// Stays null when the table has no row or CollationID comes back as -1.
        /// </summary>
        private string m_Collation;
        private bool m_SetCollation;

        private readonly BackupViews m_BackupViews;
        private readonly int m_Timeout;

        internal DatabaseCaseCheckObject(BackupViews backupViews, int timeout)
        {
            m_BackupViews = backupViews;
            m_Timeout = timeout;
        }

        /// <summary>
        /// Only "Collation" is accepted; any other name throws ArgumentException.
        /// </summary>
        public override object GetTheValue(string propertyName, out bool saveMe)
        {
            saveMe = true;
            if (propertyName == "Collation")
                return Collation;
            else
                throw new ArgumentException("Property " + propertyName + " not valid!");
        }

        internal string Collation
        {
            get
            {
                if (!m_SetCollation)
                {
                    // Set before the query runs, so even a failed lookup is not repeated.
                    m_SetCollation = true;
                    using (IDbCommand cmd = m_BackupViews.GetCommand())
                    {
                        cmd.CommandText = "SELECT * FROM " + BackupReaderConstants.DatabasePropertiesTableName;
                        cmd.CommandTimeout = m_Timeout;
                        DatabaseHelperResultSet drs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());
                        try
                        {
                            if (drs.Read())
                            {
                                // -1 is the fallback passed to GetInt and is treated as "no
                                // collation".
                                int collationID = DatabaseHelperResultSet.GetInt(drs, "CollationID", false, -1);
                                // The reader is closed before GetCollationForId runs, so it is no
                                // longer open during that lookup.
                                drs.Close();
                                if (collationID != -1)
                                    m_Collation = m_BackupViews.GetCollationForId(collationID);
                            }
                            else
                                drs.Close();
                        }
                        finally
                        {
                            // Also runs when Read or GetInt throws, so the reader is closed on
                            // every path.
                            drs.Close();
                        }
                    }
                }
                return m_Collation;
            }
        }
    }
}
