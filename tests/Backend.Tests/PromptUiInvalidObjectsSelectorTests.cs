using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Xunit;
using ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects;
using ZalriLio.Honeycomb.Switcher.Interface;
using ZalriLio.Honeycomb.Switcher.Programs;
using ZalriLio.SQLPrompt.CommonUI.ObjectExplorer;
using ZalriLio.SQLPrompt.CommonUI.ProductIntegration;
using ZalriLio.SQLPrompt.CommonUI.ProductIntegration.DependencyTracker;
using ZalriLio.SqlPrompt.Core.IO.FileSystem;
using ZalriLio.SqlPrompt.Logging;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Shell.Api;

namespace Backend.Tests
{
    /// <summary>
    /// Find invalid objects: the tool window's server and database choice.
    /// Also the dependency tracker's install folder (PathProvider over the installed-programs list).
    /// The search itself needs a live server and the engine's database check (not in the build).
    /// </summary>
    public class PromptUiInvalidObjectsSelectorTests
    {
        private sealed class Explorer : IObjectExplorer
        {
            public ConnectionProperties[] Servers;
            public event Action<ConnectionProperties> SelectionChanged { add { } remove { } }
            public IEnumerable<IObjectExplorerNode> GetSelectedNodes() => Enumerable.Empty<IObjectExplorerNode>();
            public IEnumerable<ConnectionProperties> GetServerConnections() => Servers;
            public void SelectObject(IDbObject dbObject) { }
        }

        /// <summary>A server whose only answer is its list of databases.</summary>
        private sealed class Server : IConnectionFactory
        {
            public readonly List<string> Asked = new List<string>();

            public IDbConnection CreateMsDataConnection(ConnectionProperties connectionProperties)
            {
                Asked.Add(connectionProperties.Server + "/" + connectionProperties.Database);
                return new Connection();
            }
        }

        private sealed class Connection : DbConnection
        {
            private ConnectionState _state;
            public override string ConnectionString { get; set; }
            public override string Database => "";
            public override string DataSource => "";
            public override string ServerVersion => "15.0.2000.5";
            public override ConnectionState State => _state;
            public override void ChangeDatabase(string databaseName) { }
            public override void Close() => _state = ConnectionState.Closed;
            public override void Open() => _state = ConnectionState.Open;
            protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => throw new NotSupportedException();
            protected override DbCommand CreateDbCommand() => new Command();
        }

        private sealed class Command : DbCommand
        {
            public override string CommandText { get; set; }
            public override int CommandTimeout { get; set; }
            public override CommandType CommandType { get; set; }
            public override bool DesignTimeVisible { get; set; }
            public override UpdateRowSource UpdatedRowSource { get; set; }
            protected override DbConnection DbConnection { get; set; }
            protected override DbParameterCollection DbParameterCollection => null;
            protected override DbTransaction DbTransaction { get; set; }
            public override void Cancel() { }
            public override int ExecuteNonQuery() => 0;
            public override object ExecuteScalar() => null;
            public override void Prepare() { }
            protected override DbParameter CreateDbParameter() => throw new NotSupportedException();

            protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
            {
                var names = new DataTable();
                names.Columns.Add("name", typeof(string));
                foreach (var name in new[] { "master", "Sales", "tempdb" })
                    names.Rows.Add(name);
                return names.CreateDataReader();
            }
        }

        [Fact]
        public void TheSelectorPicksTheQueryWindowsServerAndLoginAndListsThatServersDatabases()
        {
            var dev = new ConnectionProperties("dev", null, "sa", "pw", false, false, AuthenticationMethod.NotSpecified);
            var prodAsSa = new ConnectionProperties("prod", null, "sa", "pw", false, false, AuthenticationMethod.NotSpecified);
            var prod = new ConnectionProperties("prod", null, null, null, true, false, AuthenticationMethod.NotSpecified);
            var server = new Server();
            using (var selector = new ServerAndDatabaseSelector())
            {
                selector.ShowNewConnectionProperties(new ConnectionProperties { Server = "prod", Database = "Sales" },
                    new Explorer { Servers = new[] { dev, prodAsSa, prod } }, server);

                Assert.Equal(3, selector.AvailableServers.Count());
                Assert.Same(prod, selector.SelectedServer.ConnectionProperties);
                Assert.Equal("Sales", selector.SelectedDatabase);
                Assert.True(selector.HasValidSelection);
                // The names are read with no database named, so the query needs no access to one.
                Assert.Equal(new[] { "prod/" }, server.Asked);
            }
        }

        private sealed class Installed : IMsiLocatorWrapper
        {
            public SwitcherProgram[] Programs;
            public IEnumerable<SwitcherProgram> GetProducts() => Programs;
        }

        private sealed class Files : IFile
        {
            public string[] Present;
            public bool Exists(string path) => Present.Contains(path);
            public string ReadAllText(string path) => throw new NotSupportedException();
            public void WriteAllText(string path, string contents) => throw new NotSupportedException();
        }

        [Fact]
        public void TheDependencyTrackerIsFoundBesideItsInstalledProgramAndNotFoundWhenNoneIsInstalled()
        {
            var log = LogService.GetLogger();
            var exe = System.IO.Path.Combine("opt", "tracker", "Tracker.exe");
            var integration = System.IO.Path.Combine("opt", "tracker", DependencyTrackerLocator.IntegrationExecutableFileName);
            var files = new Files { Present = new[] { integration } };
            var installed = new PathProvider(log, new Installed { Programs = new[] { new SwitcherProgram(KnownProgram.Sdt, exe) } });
            var none = new PathProvider(log, new MsiLocatorWrapper(log));

            Assert.Equal(integration, new DependencyTrackerLocator(log, files, installed).LocateExecutablePath());
            Assert.Equal("", none.GetDirectoryPath(Product.SqlDependencyTracker));
            Assert.Null(new DependencyTrackerLocator(log, files, none).LocateExecutablePath());
        }
    }
}
