/*
 * Chooses the provider implementation for a database. Backup-set databases get the backup
 * provider, databases with a non-empty script folder path get the folder provider, and all others
 * get the live provider. The type check comes first, so a backup database counts as a backup even
 * if it has a script path.
 */
using System;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromBackup;
using ZalriLio.SQLDataCompare.Engine.FolderReader;

namespace ZalriLio.SQLDataCompare.Engine.SQLProvider
{
    static class SQLProviderFactory
    {
        internal static ProviderType GetSQLProviderType(IDatabase db)
        {
            if (db is BackupSetDatabase)
            {
                return ProviderType.Backup;
            }
            else if (!string.IsNullOrEmpty(db.ScriptFolderPath))
            {
                return ProviderType.Scripts;
            }
            else
            {
                return ProviderType.Live;
            }
        }

        internal static ISQLProvider GetSQLProvider(IDatabase db, SessionSettings ss)
        {
            switch (GetSQLProviderType(db))
            {
                case ProviderType.Live:
                    // Only the live provider receives the session settings.
                    return new LiveSQLProvider(db, ss);
                case ProviderType.Backup:
                    return new BackupSQLProvider((BackupSetDatabase) db);
                case ProviderType.Scripts:
                    return new FolderSQLProvider(db);
                default:
                    throw new ArgumentOutOfRangeException("db", "GetSQLProviderType(db)");
            }
        }
    }
}
