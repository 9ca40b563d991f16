/*
 * Loads the backup reader's live-connection type by reflection and builds an IBackupConnection
 * over an open SQL connection. The constructor lookup is kept in a static field so it runs only
 * once per process.
 */
using System;
using System.Data;
using System.Reflection;
using System.Data.SqlClient;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.DalbeBex.Engine.ReadFromBackup;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.PageReaderFromLive
{
    /// <summary>
    /// Static helper with no instances. Its only state is the cached constructor in
    /// s_CIBackupConnection.
    /// </summary>
    internal static class PageReaderLoader
    {
        /// <summary>
        /// Stays null until the first successful lookup, after which the type search is not
        /// repeated.
        /// </summary>
        private static ConstructorInfo s_CIBackupConnection = null;

        /// <summary>Get an instance of the SQL Backup Reader from the live database</summary>
        internal static IBackupConnection LiveConnection(IDbConnection sqlConn, SQLVersion version)
        {
            try
            {
                // A failed lookup leaves the field null, so the lookup is tried again on the next
                // call.
                if (s_CIBackupConnection == null)
                {
                    var type = BackupReaderAssembly.Assembly.GetType("ZalriLio.BackupReader.LiveConnection");
                    if (type == null)
                    {
                        throw new SQLBackupReaderLoadException("Cannot load the Backup Reader dll (type missing)!", null);
                    }

                    // The constructor must take exactly these four parameter types, in this order.
                    // sqlConn must therefore really be a SqlConnection, or Invoke rejects it.
                    s_CIBackupConnection = type.GetConstructor(new Type[] {
                        typeof(Assembly), typeof(SqlConnection), typeof(SQLVersion), typeof(bool) });
                    if (s_CIBackupConnection == null)
                        throw new SQLBackupReaderLoadException("Cannot load the Backup Reader dll (constructor missing)!", null);
                }

                // Passes the assembly that called LiveConnection and false for the final flag.
                var constructor = s_CIBackupConnection.Invoke(
                    new object[] { Assembly.GetCallingAssembly(), sqlConn, version, false });
                IBackupConnection connection = constructor as IBackupConnection;
                if (null == connection)
                    throw new SQLBackupReaderLoadException("Cannot load the Backup Reader dll (constructor somehow returned null)!", null);

                return connection;
            }
            catch (Exception e)
            {
                // Every failure, including the load exceptions thrown above, is wrapped again, so
                // callers see this message with the specific cause as the inner exception.
                throw new SQLBackupReaderLoadException("Cannot load the Backup Reader dll (see inner exception)!", e);
            }
        }
    }
}
