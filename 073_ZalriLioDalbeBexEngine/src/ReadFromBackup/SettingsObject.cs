/*
 * Exposes database-level settings as bindable properties. FullTextEnabled is read once from the
 * database-properties table and then cached. For SQL 2008 and later, the encryption-related
 * properties return fixed defaults without running any query.
 */
using System;
using System.Data;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SettingsObject : SCCTBBindableComponent
    {
        /// <summary>
        /// Stays false when the query finds no row or the column is empty.
        /// </summary>
        private bool m_FullTextEnabled;
        /// <summary>
        /// Marks that the lookup has been tried, whether or not it succeeded.
        /// </summary>
        private bool m_SetFullTextEnabled;

        private readonly BackupViews m_BackupViews;
        private readonly int m_Timeout;

        internal SettingsObject(BackupViews backupViews, int timeout)
        {
            m_BackupViews = backupViews;
            m_Timeout = timeout;
        }

        /// <summary>
        /// "FullTextEnabled" is answered for every server version. IsEncrypted, KeyAlgorithm and
        /// KeyLength are answered only when MajorVersion compares at or above SQL2008, with the
        /// constant values false, null and 0. Every other name throws ArgumentException.
        /// </summary>
        public override object GetTheValue(string propertyName, out bool saveMe)
        {
            saveMe = true;
            if (propertyName == "FullTextEnabled")
                return FullTextEnabled;
            else if (m_BackupViews.MajorVersion >= ZalriLio.Shared.SQL.Server.SQLVersion.SQL2008)
            {
                if (propertyName == "IsEncrypted")
                    return false;
                else if (propertyName == "KeyAlgorithm")
                    return null;
                else if (propertyName == "KeyLength")
                    return 0;
                else
                    throw new ArgumentException("Property " + propertyName + " not valid!");
            }
            else
                throw new ArgumentException("Property " + propertyName + " not valid!");
        }

        internal bool FullTextEnabled
        {
            get
            {
                if (!m_SetFullTextEnabled)
                {
                    // Set before the query, so a query that throws is not retried and later reads
                    // return false.
                    m_SetFullTextEnabled = true;
                    // Disposed in the outer finally, after the reader has been closed in the inner
                    // one.
                    IDbCommand cmd = m_BackupViews.GetCommand();
                    try
                    {
                        cmd.CommandText = "SELECT * FROM " + BackupReaderConstants.DatabasePropertiesTableName;
                        cmd.CommandTimeout = m_Timeout;
                        DatabaseHelperResultSet drs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());
                        try
                        {
                            // Only the first row is used; when there is none, m_FullTextEnabled
                            // keeps its false default.
                            if (drs.Read())
                                m_FullTextEnabled = DatabaseHelperResultSet.GetBoolean(drs, "FullTextEnabled", false, false);
                        }
                        finally
                        {
                            drs.Close();
                        }
                    }
                    finally
                    {
                        cmd.Dispose();
                    }
                }
                return m_FullTextEnabled;
            }
        }
    }
}
