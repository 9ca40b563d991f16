/*
 * Creates the backup reader's connection object by reflection, so the engine reaches it only
 * through the IBackupConnection interface. On first use, the getter looks up the BackupConnection
 * type in BackupReaderAssembly.Assembly and caches its constructor. Every read of the property
 * then invokes that cached constructor and returns a new connection.
 */
using System;
using System.Reflection;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal static class BackupReaderLoader
    {
        /// <summary>
        /// Filled only after the type and its constructor are both found, and shared by every later
        /// read of the property.
        /// </summary>
        private static ConstructorInfo s_CIBackupConnection;

        internal static ZalriLio.BackupReaderInterfaces.IBackupConnection BackupConnection
        {
            get
            {
                try
                {
                    if (s_CIBackupConnection == null)
                    {
                        Type typeBackupConnection = BackupReaderAssembly.Assembly.GetType(
                            "ZalriLio.BackupReader.BackupConnection");

                        if (typeBackupConnection == null)
                        {
                            throw new SQLBackupReaderLoadException(
                                "Cannot load the Backup Reader dll (type missing)!", null);
                        }

                        // Only a constructor taking exactly one Assembly parameter is accepted.
                        s_CIBackupConnection = typeBackupConnection.GetConstructor(
                            new Type[] { typeof(Assembly) });

                        if (s_CIBackupConnection == null)
                        {
                            throw new SQLBackupReaderLoadException(
                                "Cannot load the Backup Reader dll (constructor missing)!", null);
                        }
                    }

                    // The constructor is passed the assembly returned by
                    // Assembly.GetCallingAssembly().
                    object backupConnectionBase = s_CIBackupConnection.Invoke(new object[] { Assembly.GetCallingAssembly() });

                    ZalriLio.BackupReaderInterfaces.IBackupConnection backupConnection
                        = backupConnectionBase as ZalriLio.BackupReaderInterfaces.IBackupConnection;

                    // The as-cast yields null when the created object does not implement
                    // IBackupConnection, so that case gets its own error.
                    if (backupConnection == null)
                    {
                        throw new SQLBackupReaderLoadException(
                            "Cannot load the Backup Reader dll (constructor somehow returned null)!", null);
                    }

                    return backupConnection;
                }
                catch (Exception e)
                {
                    // Catches every failure, including the load exceptions thrown above, so
                    // callers always receive a "see inner exception" error with the real cause
                    // nested inside.
                    throw new SQLBackupReaderLoadException(
                        "Cannot load the Backup Reader dll (see inner exception)!", e);
                }
            }
        }
    }
}
