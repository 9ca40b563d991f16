/*
 * Describes what a server offers for backups. An IServerFactory builds an
 * IServerBackupCapabilities from an IDataSource, and that object reports whether the backup tool
 * is installed, its version, its license level, and a default folder for each BackupProvider.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment
{
    using ZalriLio.DalbeBex.Engine;
    using ZalriLio.DalbeBex.ASTParser;
    using ZalriLio.Shared.SQL;

    [ZalriLio.DalbeBex.Engine.SmartAssembly.DoNotObfuscateType]
    public enum SqlBackupLicenseType
    {
        /// <summary>
        /// None is 0, so an unset license field reads as None.
        /// </summary>
        None,
        Lite,
        Standard,
        Pro,
        Web,
        DevelopmentTeam,

        // the name the backup pages (037) give None
        Unlicensed = None
    }

    public interface IServerBackupCapabilities
    {
        int SqlBackupVersion { get; }

        bool IsSqlBackupInstalled { get; }

        SqlBackupLicenseType SqlBackupLicenseType { get; }

        string DefaultBackupFolder(BackupProvider provider);
    }

    public interface IServerFactory
    {
        IServerBackupCapabilities CreateServerBackupCapabilities(IDataSource dataSource);
    }
}
