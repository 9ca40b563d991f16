using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using ZalriLio.Compare.CommonUI.Interfaces.ApplicationService;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Interfaces.ErrorService;
using ZalriLio.Compare.CommonUI.Interfaces.ExternalEditorService;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.SqlServer.SharedGUI.Forms.ConfirmSynchronization;
using ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.Fake;
using ZalriLio.SqlServer.SharedGUI.Services.Settings;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace Backend.Tests
{
    public class CompareShellWizardDependenciesTests
    {
        // Deployment wizard job: dependencies are worked out again only after a switch to or from
        // updating the scripts folder, and the issues page joins the steps only when the search
        // finds issues that apply (updating a scripts folder drops them all).
        [Fact]
        public async Task TheWizardRecalculatesDependenciesAfterAScriptsFolderSwitchAndListsIssuesOnlyWhenFound()
        {
            var details = new ApplicationDetailsService("CompareShell8 " + Guid.NewGuid().ToString("N"), new Version(13, 1));
            // Stored as "by alter", so the wizard starts on AlterTarget without asking for the target.
            var settings = new SynchronizationWizardSettingsService(details) { SynchronizationMethod = SynchronizationMethod.SyncByAlter };
            Bind<ISynchronizationWizardSettingsService>(settings);
            Bind<IDeploymentScriptSettingsService>(new DeploymentScriptSettingsService(details));
            Bind<ISnapshotSettingsService>(new SnapshotSettingsService(details));
            Bind<ICurrentProjectService>(new FakeCurrentProjectService());
            Bind<IApplicationConfiguration>(new FakeApplicationConfiguration());
            Bind<IPageFactory>(new Pages());
            Bind<IApplicationService>(null);
            Bind<IErrorService>(null);
            Bind<IExternalEditorService>(null);
            Bind<IDeploymentScriptOpenerService>(null);
            Bind<IOpenFolderDialogService>(null);

            var state = new State();
            var none = new Progress<string>();
            using (var container = new Container())
            {
                var wizard = new SynchronizationWizardController(state, container);
                Assert.Equal("method", wizard.StartWizard().Page.SyncStepName);
                Assert.Equal("dependencies", (await wizard.NextPage(none, CancellationToken.None)).Page.SyncStepName);
                Assert.Equal(1, state.Calculations);

                await wizard.PrevPage(none, CancellationToken.None);
                wizard.SyncAction = SynchronizationAction.GenerateWithNoSyncScript;
                await wizard.NextPage(none, CancellationToken.None);
                Assert.Equal(1, state.Calculations);

                await wizard.PrevPage(none, CancellationToken.None);
                wizard.SyncAction = SynchronizationAction.UpdateScriptsFolder;
                await wizard.NextPage(none, CancellationToken.None);
                Assert.Equal(2, state.Calculations);
                // The search finds an issue, but none applies to a scripts folder update.
                await wizard.NextPage(none, CancellationToken.None);
                Assert.Equal(new[] { "method", "dependencies", "review" }, wizard.GetSyncStepNames());

                await wizard.PrevPage(none, CancellationToken.None);
                wizard.SyncAction = SynchronizationAction.GenerateWithNoSyncScript;
                await wizard.NextPage(none, CancellationToken.None);
                Assert.Equal(3, state.Calculations);
                Assert.Equal("issues", (await wizard.NextPage(none, CancellationToken.None)).Page.SyncStepName);
                Assert.Equal(new[] { "method", "dependencies", "issues", "review" }, wizard.GetSyncStepNames());
            }
        }

        private static void Bind<T>(T service) =>
            ObjectFactory.Kernel.Bind<T>().ToConstant(service).WhenInjectedInto<SynchronizationWizardController>();

        private sealed class State : ISynchronizationState
        {
            public int Calculations;
            public IWin32Window WindowParent { get; set; }
            public IEnumerable<IDifferenceRow> SelectedDifferences => new IDifferenceRow[0];
            public bool CanSaveSnapshot => true;
            public bool SaveSnapshot { get; set; }
            public FileInfo SaveSnapshotFileInfo { get; set; }
            public bool IncludeAllDependencies { get; set; }
            public IDictionary<IDifferenceRow, IList<IDifferenceRow>> DependenciesToDisplay { get; } =
                new Dictionary<IDifferenceRow, IList<IDifferenceRow>> { { new Row(), new List<IDifferenceRow>() } };
            public IEnumerable<ISyncIssue> SyncIssues => new ISyncIssue[] { new NotifyIssue(null) };
            public EngineEdition TargetEngineEdition => EngineEdition.Enterprise;
            public bool ShowDependencies => true;
            public SynchronizationDirection Direction => SynchronizationDirection.LeftToRight;
            public bool BackupTarget { get; set; }
            public SynchronizationAction SyncAction { get; set; }
            public ISynchronizationWizardPage BackupPage => null;
            public bool IsGhostObject(IDifferenceRow differenceRow) => false;
            public Task<bool> CalculateDependencies(SynchronizationAction syncAction, IProgress<string> message, CancellationToken token) =>
                Task.FromResult(++Calculations > 0);
            public Task<IDeploymentResult> GenerateScriptActions(SynchronizationAction syncAction, IProgress<string> progress, CancellationToken cancel) =>
                Task.FromResult<IDeploymentResult>(null);
            public bool RunSynchronization(IDataSource dataSource, FileInfo snapshotFileInfo, IDeploymentResult syncScript) => false;
            public Task<bool> FindSyncIssues(IProgress<string> message, CancellationToken token) => Task.FromResult(true);
            public IEnumerable<IResolutionType> GetResolutions() => new IResolutionType[0];
        }

        private sealed class Row : IDifferenceRow
        {
            public bool LExists => true;
            public string LOwner => "dbo";
            public string LName => "Orders";
            public string LFullyQualifiedName => "[dbo].[Orders]";
            public ObjectType? LeftObjectType => null;
            public bool RExists => false;
            public string ROwner => null;
            public string RName => null;
            public string RFullyQualifiedName => null;
            public ObjectType? RightObjectType => null;
            public bool IsMigrations => false;
            public bool Include { get; set; }
        }

        /// <summary>Plain pages named by their step, running the controller's tasks as PageFactory's do.</summary>
        private sealed class Pages : IPageFactory
        {
            public ISynchronizationWizardPage MakeSyncDependenciesPage(ISynchronizationWizardController controller, ProgressTask runCalculateDependencies, ProgressTask runFindSyncIssues) =>
                new FakePage("dependencies", runCalculateDependencies, runFindSyncIssues);
            public ISynchronizationWizardPage MakeSyncIssuesPage(ISynchronizationWizardController controller) => new FakePage("issues", null, null);
            public ISynchronizationWizardPage MakeSyncMethodPage(ISynchronizationWizardController controller, IOpenFolderDialogService openFolderDialogService, IApplicationConfiguration applicationConfiguration, ProgressTask runFindSyncIssues) =>
                new FakePage("method", null, runFindSyncIssues);
            public ISynchronizationWizardPage MakeSyncReviewPage(ISynchronizationWizardController controller, ProgressTask runGenerateScriptActions, ProgressTask runFinalAction) =>
                new FakePage("review", runGenerateScriptActions, runFinalAction);
            public IDialog MakeConfirmSynchronizationDialog() => null;
            public SyncWizardPage WrapPage(bool isFirstPage, bool isLastPage, ISynchronizationWizardPage page) => new SyncWizardPage(isFirstPage, isLastPage, page);
        }

        private sealed class FakePage : ISynchronizationWizardPage
        {
            private readonly ProgressTask m_Before, m_After;
            public FakePage(string name, ProgressTask before, ProgressTask after) { SyncStepName = name; m_Before = before; m_After = after; }
            public bool IsValid => true;
            public HelpPageContext HelpPageContext => null;
            public string SyncStepName { get; }
            public Control Page { get; } = new Control();
            public bool SkipPage { get; set; }
            public event EventHandler<ValidEventArgs> IsValidChanged { add { } remove { } }
            public void OnShowPage() { }
            public Task<bool> RunBeforeAction(IProgress<string> message, CancellationToken token) => m_Before?.Invoke(message, token) ?? Task.FromResult(true);
            public Task<bool> RunAfterAction(IProgress<string> message, CancellationToken token) => m_After?.Invoke(message, token) ?? Task.FromResult(true);
        }
    }
}
