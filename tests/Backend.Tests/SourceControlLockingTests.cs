using Microsoft.SqlServer.Management.Common;
using Xunit;
using ZalriLio.SQLSourceControl.CommonUI.Menus.Commands;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Database;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Locking;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace Backend.Tests
{
    public class SourceControlLockingTests
    {
        class Options : IEngineOptions { public bool EnableObjectLocking { get; set; } public ZalriLio.Shared.Utils.Logging.LogLevel LogLevel { get; set; } }

        class Installed : ILockingInstalledQuery { public bool Result; public int Runs; public bool Execute() { Runs++; return Result; } }

        class Connection : IDatabaseConnection, IDatabaseConnectionProvider
        {
            public bool IsAzure { get; set; }
            public bool IsOnline { get; set; } = true;
            public DatabaseId DatabaseId => null;
            public string ConnectionString => null;
            public string DatabaseName => "db";
            public ServerConnection ServerConnection => null;
            public string ActiveUser => null;
            public bool IsMasterAvailable => true;
            public System.Version SqlServerBuild => null;
            public bool TryGetDatabaseConnection(out IDatabaseConnection databaseConnection) { databaseConnection = this; return true; }
        }

        [Fact]
        public void SetUpIsOfferedOnlyWhereLockingIsUsableAndNotInstalled()
        {
            var installed = new Installed();
            var connection = new Connection();
            var provider = new ObjectLockingStatusProvider(new Options { EnableObjectLocking = true }, installed, connection);

            Assert.True(provider.CanSetupInCurrentContext());
            installed.Result = true;
            Assert.False(provider.CanSetupInCurrentContext());
            Assert.True(provider.IsInstalledForCurrentContext());

            // Azure databases never get locking, and the install query is then not run.
            connection.IsAzure = true;
            installed.Runs = 0;
            Assert.False(provider.IsInstalledForCurrentContext());
            Assert.False(provider.CanSetupInCurrentContext());
            Assert.Equal(0, installed.Runs);
        }
    }
}
