using System;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.Server;

namespace ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning
{
    /// <summary>
    /// The SQL Server versions the engine knows by name (build major and compatibility level).
    /// Unknown stands for a database whose version was never read.
    /// </summary>
    public static class WellKnownSqlVersions
    {
        public static readonly SqlVersion Unknown = new SqlVersion(false, new Version(0, 0), 0);
        public static readonly SqlVersion SqlServer2005 = new SqlVersion(false, new Version(9, 0), 90);
        public static readonly SqlVersion SqlServer2008 = new SqlVersion(false, new Version(10, 0), 100);
        public static readonly SqlVersion SqlServer2012 = new SqlVersion(false, new Version(11, 0), 110);
        public static readonly SqlVersion SqlServer2014 = new SqlVersion(false, new Version(12, 0), 120);
        public static readonly SqlVersion SqlServer2016 = new SqlVersion(false, new Version(13, 0), 130);
        public static readonly SqlVersion SqlServer2017 = new SqlVersion(false, new Version(14, 0), 140);

        public static SqlVersion Earliest => SqlServer2005;

        public static SqlVersion Latest => SqlServer2017;

        /// <summary>
        /// A version known only by its major (a script folder's database version): build major.0.
        /// </summary>
        public static SqlVersion CreateFromAzurenessAndShuVersion(bool isAzure, SQLVersion shuSqlVersion)
        {
            return new SqlVersion(isAzure, new Version((int)shuSqlVersion, 0), ShuSqlVersionUtils.GetCompatibilityLevelFromShuSqlVersion(shuSqlVersion));
        }

        /// <summary>
        /// The version of the database in an opened backup: the reader gives the server's and the
        /// compatibility level's major versions (10 for 2008), so the level is the major times ten.
        /// </summary>
        public static SqlVersion CreateFromBackup(IBackupConnection backupConnection)
        {
            return new SqlVersion(false, new Version(backupConnection.Version, 0), backupConnection.CompatibilityVersion * 10);
        }
    }
}
