using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ninject;
using Xunit;
using ZalriLio.Compare.CommonUI.Interfaces.ApplicationService;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Interfaces.ErrorService;
using ZalriLio.Compare.CommonUI.Interfaces.ExternalEditorService;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlServer.SharedGUI.Forms.ConfirmSynchronization;
using ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard;
using ZalriLio.SqlServer.SharedGUI.Infrastructure.Commands;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.Common;
using ZalriLio.SqlServer.SharedGUI.Services.Fake;
using ZalriLio.SqlServer.SharedGUI.Services.Settings;

namespace Backend.Tests
{
    public class CompareShellWizardDeploymentTests
    {
        private static readonly Type[] s_Services =
        {
            typeof(ISynchronizationWizardSettingsService), typeof(IDeploymentScriptSettingsService), typeof(ISnapshotSettingsService),
            typeof(ICurrentProjectService), typeof(IApplicationConfiguration), typeof(IPageFactory), typeof(IApplicationService),
            typeof(IErrorService), typeof(IExternalEditorService), typeof(IDeploymentScriptOpenerService), typeof(IOpenFolderDialogService)
        };

        // Deployment wizard job: the wizard, over the comparison's synchronization state,
        // deploys the ticked difference into the target scripts folder and leaves the unticked one.
        [Fact]
        public async Task TheWizardDeploysTheSelectedObjectToTheTargetScriptsFolder()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var left = Directory.CreateDirectory(Path.Combine(root, "left")).FullName;
            var right = Directory.CreateDirectory(Path.Combine(root, "right")).FullName;
            File.WriteAllText(Path.Combine(left, "schema.sql"), "CREATE TABLE dbo.Orders (id INT NOT NULL, total MONEY NULL)\nGO\nCREATE TABLE dbo.Notes (id INT NOT NULL, body NVARCHAR(50) NULL)\nGO\n");
            File.WriteAllText(Path.Combine(right, "Orders.sql"), "CREATE TABLE dbo.Orders (id INT NOT NULL)\nGO\n");
            File.WriteAllText(Path.Combine(right, "Notes.sql"), "CREATE TABLE dbo.Notes (id INT NOT NULL)\nGO\n");
            var details = new ApplicationDetailsService("CompareShell11 " + Guid.NewGuid().ToString("N"), new Version(13, 1));
            var events = new EventAggregator();
            var project = new SqlServerProject(new Project { DataSource1 = new FolderDataSource(left), DataSource2 = new FolderDataSource(right) });
            var comparison = (SqlServerComparisonState)new ComparisonService(null).RunPopulationAndComparison(null, project, true, false);
            var currentProject = new CurrentProjectService(events, new CommandService(new UIThreadInvoker()), new MainFormSettingsService(details, null, events));
            currentProject.LoadProjectComparisonResults(comparison);
            var state = new SqlServerSynchronizationState(comparison, currentProject.SynchronizationDirection);
            foreach (Difference difference in comparison.Differences)
                difference.Selected = difference.Type != DifferenceType.Equal && difference.Name.Contains("Orders");
            try
            {
                Bind<ISynchronizationWizardSettingsService>(new SynchronizationWizardSettingsService(details)
                {
                    SynchronizationMethod = SynchronizationMethod.SyncByDeploymentScript,
                    RecompareAfterSynchronization = false,
                    OpenExplorerAfterSynchronization = false
                });
                Bind<IDeploymentScriptSettingsService>(new DeploymentScriptSettingsService(details));
                Bind<ISnapshotSettingsService>(new SnapshotSettingsService(details));
                Bind<ICurrentProjectService>(currentProject);
                Bind<IApplicationConfiguration>(new FakeApplicationConfiguration());
                Bind<IPageFactory>(new Pages());
                Bind<IApplicationService>(null);
                Bind<IErrorService>(null);
                Bind<IExternalEditorService>(null);
                Bind<IDeploymentScriptOpenerService>(null);
                Bind<IOpenFolderDialogService>(null);

                // The fake pages are controls; with no message loop here, awaits must not post to a
                // Windows Forms context.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                SynchronizationContext.SetSynchronizationContext(null);
                var none = new Progress<string>();
                using (var container = new Container())
                {
                    var wizard = new SynchronizationWizardController(state, container);
                    Assert.Equal(SynchronizationAction.UpdateScriptsFolder, wizard.SyncAction);
                    wizard.StartWizard();
                    Assert.Equal("review", (await wizard.NextPage(none, CancellationToken.None)).Page.SyncStepName);
                    Assert.Null(await wizard.NextPage(none, CancellationToken.None));
                }
                Assert.Contains("total", File.ReadAllText(Path.Combine(right, "Orders.sql")));
                Assert.Equal("CREATE TABLE dbo.Notes (id INT NOT NULL)\nGO\n", File.ReadAllText(Path.Combine(right, "Notes.sql")));
            }
            finally
            {
                WindowsFormsSynchronizationContext.AutoInstall = true;
                foreach (var service in s_Services) Unbind(service);
                Directory.Delete(root, true);
            }
        }

        // The deployment script saved from the review page keeps each of its lines on a line of its own.
        [Fact]
        public async Task TheSavedDeploymentScriptKeepsItsLineBreaks()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var left = Directory.CreateDirectory(Path.Combine(root, "left")).FullName;
            var right = Directory.CreateDirectory(Path.Combine(root, "right")).FullName;
            File.WriteAllText(Path.Combine(left, "schema.sql"), "CREATE TABLE dbo.Notes (id INT NOT NULL)\nGO\n");
            File.WriteAllText(Path.Combine(right, "Orders.sql"), "CREATE TABLE dbo.Orders (id INT NOT NULL)\nGO\n");
            var project = new SqlServerProject(new Project { DataSource1 = new FolderDataSource(left), DataSource2 = new FolderDataSource(right) });
            var comparison = (SqlServerComparisonState)new ComparisonService(null).RunPopulationAndComparison(null, project, true, false);
            foreach (Difference difference in comparison.Differences)
                difference.Selected = difference.Type != DifferenceType.Equal;
            var file = new FileInfo(Path.Combine(root, "deploy.sql"));
            try
            {
                var state = new SqlServerSynchronizationState(comparison, SynchronizationDirection.Forwards);
                using (var script = await state.GenerateScriptActions(SynchronizationAction.AlterTarget, new Progress<string>(), CancellationToken.None))
                    script.SaveScript(file, System.Text.Encoding.UTF8);
                var lines = File.ReadAllLines(file.FullName);
                Assert.Contains("CREATE TABLE [dbo].[Notes]", lines);
                Assert.Contains("GO", lines);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        private static void Bind<T>(T service)
        {
            Unbind(typeof(T));
            ObjectFactory.Kernel.Bind<T>().ToConstant(service).WhenInjectedInto<SynchronizationWizardController>();
        }

        /// <summary>
        /// Drops the shared kernel's bindings of the service made for the controller (another test
        /// class binds the same services), so exactly one stands.
        /// </summary>
        private static void Unbind(Type service)
        {
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            var all = (IDictionary)typeof(StandardKernel).GetField("m_Bindings", flags).GetValue(ObjectFactory.Kernel);
            if (!(all[service] is IList bindings)) return;
            for (var i = bindings.Count - 1; i >= 0; i--)
            {
                var configuration = bindings[i].GetType().GetProperty("Configuration", flags).GetValue(bindings[i]);
                if (configuration.GetType().GetProperty("Condition", flags).GetValue(configuration) is Func<Type, bool> condition
                    && condition(typeof(SynchronizationWizardController)))
                    bindings.RemoveAt(i);
            }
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
