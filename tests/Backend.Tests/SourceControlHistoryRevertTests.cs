using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.Common;
using Xunit;
using ZalriLio.SQLSourceControl.CommonUI;
using ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.CommonUI.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Initialization;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase.Data;
using ZalriLio.SQLSourceControl.Engine.Model;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.Data;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Logging;
using ZalriLio.Vcs.Common.Common;

namespace Backend.Tests
{
    public class SourceControlHistoryRevertTests
    {
        class Database : IBoundDatabase, IDatabaseConnection
        {
            public DatabaseId DatabaseId { get; } = new DatabaseId("Server=.\\SQL2019;Database=Sales", ".\\SQL2019", "Sales");
            public IDatabaseConnection DatabaseConnection => this;
            public IMigrationsLinkedDatabaseDetails LinkedDatabaseDetails => null;
            public ILinkedDatabase LinkedDatabase => null;
            public bool IsLiveDatabaseCaseSensitive => false;
            public DevelopmentModel DevModel => default(DevelopmentModel);
            public ICancellableOperation<ToRevertChangeSet> GetCancellableRevertableChanges() => null;
            public ICancellableOperation<IToCommitChangeSet> GetCancellableCommitableChanges(ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace.INotifyUserCallbacks callBacks) => null;
            public ICancellableOperation<ToRetrieveChangeSet> GetCancellableRetrievableChanges() => null;
            public ICancellableOperation GetCancellablePush() => null;
            public ICancellableOperation GetCancellablePull() => null;
            public string ConnectionString => DatabaseId.ConnectionString;
            public string DatabaseName => "Sales";
            public ServerConnection ServerConnection => null;
            public string ActiveUser => null;
            public bool IsAzure => false;
            public bool IsMasterAvailable => true;
            public bool IsOnline => true;
            public System.Version SqlServerBuild => null;
            public ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase.IDifferenceFilterSet DifferenceFilterSet => null;
            public void ApplyNewDifferenceFilter(ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase.IDifferenceFilterSet differenceFilterSet) => throw new NotSupportedException();
            public Func<IEnumerable<string>> GetCancellableSchemaPath(IEnumerable<DatabaseObjectId> objectIds, IEnumerable<ZalriLio.DalbeBex.Engine.ObjectType> containedObjectTypes) => throw new NotSupportedException();
            public string GetRelatedScriptsFolder(IDatabaseObjectCollection objectCollection) => throw new NotSupportedException();
            public ICancellableOperation<IHistoryEntries> GetCancellableHistory(IEnumerable<ZalriLio.DalbeBex.Engine.ObjectType> containedObjectTypes, IEnumerable<DatabaseObjectId> databaseObjectIds, IEnumerable<string> customScriptPaths, ZalriLio.SQLSourceControl.Engine.Model.Vcs.HistoryType historyType) => throw new NotSupportedException();
        }

        class CompareTools : IProjectFile, IDataCompareManager, IPrePostScriptLocations
        {
            public List<string> Launched = new List<string>();
            public bool LaunchSourceControlToDatabaseProject(string serverName, string databaseName, SourceControlRevision revision) { Launched.Add(serverName + " " + databaseName + " " + revision); return true; }
            public bool LaunchSourceControlToSourceControlProject(string server, string databaseName, SourceControlRevision source, SourceControlRevision target) => true;
            public DataCompareExportValidity Validity => DataCompareExportValidity.Success;
            public void DoComparison(string server, string databaseName, SourceControlRevision revision) { Launched.Add("data " + server + " " + databaseName + " " + revision); }
            public void DoComparison(string server, string databaseName, SourceControlRevision source, SourceControlRevision target) { }
            public string PreScriptFolderName => "Custom Scripts\\Pre-Deployment";
            public string PostScriptFolderName => "Custom Scripts\\Post-Deployment";
            public string CustomScriptPreScriptFolderPath => null; public string CustomScriptPostScriptFolderPath => null; public string PreScriptFilename => null; public string PostScriptFilename => null;
        }

        class History : List<IHistoryEntry>, IHistoryEntries { }

        [Fact]
        public void History_shows_a_revisions_data_file_before_and_after_and_reverts_the_data_to_it()
        {
            var tools = new CompareTools();
            CompositionRoot.Reset();
            CompositionRoot.LoadModules(new ThreadManagementModule(), new InlineModule("history", m =>
            {
                m.Bind<IBackgroundErrorReporter>().ToConstant(new BackgroundErrorReporter(LogManager.GetLogger<SourceControlHistoryRevertTests>()));
                m.Bind<UIOptions>().ToConstant(ZalriLio.SqlPrompt.Engine.Options.OptionsBase.CreateInstance<UIOptions>());
                m.Bind<IPrePostScriptLocations>().ToConstant(tools);
                m.Bind<IWithErrorsReported>().To<SaErrorReporter>();
                m.Bind<IExceptionReporter>().To<ExceptionReporterNoOp>();
                m.Bind<IEventAggregator>().To<EventAggregator>().InSingletonScope();
            }));
            var texts = new Dictionary<string, string> { ["1"] = "INSERT Customer VALUES (1)", ["2"] = "INSERT Customer VALUES (1, N'Ann')" };
            var read = new List<string>();
            Func<string, SourceControlRevision, ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task.ICancellableOperationStatus, string> readFile =
                (path, revision, status) => { read.Add(path + "@" + revision); return texts[revision.ToString()]; };
            var path = System.IO.Path.Combine(CompareScriptFolderStructure.DataFilesFolder, "dbo.Customer_Data.sql");
            var history = new History
            {
                new HistoryEntry(new DateTime(2026, 12, 2), new SourceControlRevision(2), "ann", "Customer names", new Dictionary<string, HistoryChange> { [path] = new HistoryChange(BasicHistoryChangeType.Modified, path, null, true) }, new SourceControlRevision(1), readFile, null),
                new HistoryEntry(new DateTime(2026, 12, 1), new SourceControlRevision(1), "bob", "Customers", new Dictionary<string, HistoryChange> { [path] = new HistoryChange(BasicHistoryChangeType.Created, path, null, true) }, null, readFile, null),
            };
            var operation = new MutexedCancellableOperation<IHistoryEntries>(status => history, ServiceLocator.Get<IStatusHandlerFactory>());
            var link = new SsmsIntegrationProviderLink(tools, tools, null);

            using (var form = new ShowHistoryForm(new Database(), new BreadcrumbTrail("Sales", "dbo.Customer"), operation, false, null, link, null, null))
            {
                form.Show();
                var revert = (Button)typeof(ShowHistoryForm).GetField("m_RevertDataButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                var until = DateTime.Now.AddSeconds(20);
                while ((!revert.Enabled || read.Count < 2) && DateTime.Now < until)
                    Application.DoEvents();

                Assert.Equal(new SourceControlRevision(2), form.Revision);
                Assert.Equal(new[] { path + "@1", path + "@2" }, read.Distinct());
                revert.PerformClick();
            }
            Assert.Equal(new[] { "data .\\SQL2019 Sales 2" }, tools.Launched);
        }

        [Fact]
        public void History_offers_a_schema_revert_for_a_revision_that_changed_a_table_and_not_for_one_that_changed_only_data()
        {
            var tools = new CompareTools();
            CompositionRoot.Reset();
            CompositionRoot.LoadModules(new ThreadManagementModule(), new InlineModule("history", m =>
            {
                m.Bind<IBackgroundErrorReporter>().ToConstant(new BackgroundErrorReporter(LogManager.GetLogger<SourceControlHistoryRevertTests>()));
                m.Bind<UIOptions>().ToConstant(ZalriLio.SqlPrompt.Engine.Options.OptionsBase.CreateInstance<UIOptions>());
                m.Bind<IPrePostScriptLocations>().ToConstant(tools);
                m.Bind<IWithErrorsReported>().To<SaErrorReporter>();
                m.Bind<IExceptionReporter>().To<ExceptionReporterNoOp>();
                m.Bind<IEventAggregator>().To<EventAggregator>().InSingletonScope();
            }));
            Func<string, SourceControlRevision, ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task.ICancellableOperationStatus, string> readFile = (path, revision, status) => "";
            var link = new SsmsIntegrationProviderLink(tools, tools, null);
            // The revert buttons of the form showing a single revision that changed this one file.
            Func<string, bool[]> buttons = path =>
            {
                var history = new History { new HistoryEntry(new DateTime(2026, 12, 2), new SourceControlRevision(2), "ann", "Customers", new Dictionary<string, HistoryChange> { [path] = new HistoryChange(BasicHistoryChangeType.Modified, path, null, true) }, new SourceControlRevision(1), readFile, null) };
                var operation = new MutexedCancellableOperation<IHistoryEntries>(status => history, ServiceLocator.Get<IStatusHandlerFactory>());
                using (var form = new ShowHistoryForm(new Database(), new BreadcrumbTrail("Sales", "dbo.Customer"), operation, false, null, link, null, null))
                {
                    form.Show();
                    var schema = (Button)typeof(ShowHistoryForm).GetField("m_RevertSchemaButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                    var data = (Button)typeof(ShowHistoryForm).GetField("m_RevertDataButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                    var until = DateTime.Now.AddSeconds(20);
                    while (!Equals(new SourceControlRevision(2), form.Revision) && DateTime.Now < until)
                        Application.DoEvents();
                    Assert.Equal(new SourceControlRevision(2), form.Revision);
                    return new[] { schema.Enabled, data.Enabled };
                }
            };

            Assert.Equal(new[] { true, false }, buttons(System.IO.Path.Combine("Tables", "dbo.Customer.sql")));
            Assert.Equal(new[] { false, true }, buttons(System.IO.Path.Combine(CompareScriptFolderStructure.DataFilesFolder, "dbo.Customer_Data.sql")));
        }
    }
}
