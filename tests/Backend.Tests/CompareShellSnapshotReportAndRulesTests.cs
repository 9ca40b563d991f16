using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ninject;
using Ninject.Modules;
using Xunit;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.Compare.CommonUI.Shared.Services.Progress;
using ZalriLio.Compare.CommonUI.Shared.Services.ScriptsFolders;
using ZalriLio.Compare.CommonUI.Shared.Services.Snapshots;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Filter;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.UIProject.UIProject;
using ZalriLio.Compare.CommonUI.Shared.LoggingService;
using ZalriLio.Compare.CommonUI.Shared.Services.SOC;
using ZalriLio.SqlServer.ConnectionControl.Containers;
using ZalriLio.SqlServer.SharedGUI.Services.Sca;
using ZalriLio.SqlServer.SharedGUI;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.Settings;
using ZalriLio.SqlServer.SharedGUI.Services.Common;
using ZalriLio.SqlServer.SharedGUI.Infrastructure.Commands;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Services.ApplicationSettings;
using ZalriLio.SqlServer.SharedGUI.Services.CaseSensitivityDetection;
using ZalriLio.SqlServer.SharedGUI.Services.DataSources;
using ZalriLio.SqlServer.SharedGUI.Services.Filesystem;
using ZalriLio.SqlServer.SharedGUI.Services.MRU;
using ZalriLio.SqlServer.SharedGUI.Services.Progress;
using ZalriLio.SqlServer.SharedGUI.Services.ScriptsFolders;
using ZalriLio.SqlServer.SharedGUI.Services.Snapshots;
using ZalriLio.SqlServer.SharedGUI.Utils.Settings;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;
using ZalriLio.SqlServer.SharedGUI.ViewModels.CreateScriptsFolder;
using ZalriLio.SqlServer.SharedGUI.ViewModels.CreateSnapshot;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Filtering;
using ZalriLio.Compare.CommonUI.Shared.Utils;
using Zalrilio.Client.Common.Domain;
using EngineOptions = ZalriLio.DalbeBex.Engine.Options;

namespace Backend.Tests
{
    public class CompareShellSnapshotReportAndRulesTests
    {
        // Create a snapshot: the dialog's view model writes the snapshot, which loads back
        // as a snapshot source; an empty name or a folder that doesn't exist is refused, and a
        // scripts folder source is refused while the product is not licensed.
        [Fact]
        public async Task TheCreateSnapshotDialogWritesASnapshotThatLoadsBack()
        {
            var root = ScriptsFolder(out var folder);
            var kernel = Kernel();
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                var first = Path.Combine(root, "Sales.snp");
                await new SnapshotCreationService().CreateSnapshotFrom(new FolderDataSource(folder), first, EngineOptions.Default, new Progress<PercentDone>());
                var closed = 0;
                var factory = Factory(kernel);
                var viewModel = await CreateSnapshotViewModel.Create(factory.Live(null, DataSourceSide.Left), factory.ScriptsFolder(), factory.Snapshot(), factory.Backup(null),
                    factory.SourceControl(), factory.ScaProject(), DataSourceType.Scripts, kernel.Get<ISupportedDatatypes>(), null,
                    kernel.Get<ISnapshotCreationService>(), kernel.Get<ISnapshotSettingsService>(), kernel.Get<ISnapshotMRUListerService>(),
                    new RunAtOnce(), null, kernel.Get<IFileNameSanitizer>(), kernel.Get<ICaseSensitivityDetectionService>(),
                    kernel.Get<ICloseOnCompletionSettingsService>(), kernel.Get<IFileExistenceService>(), () => closed++, () => IntPtr.Zero);

                ((ScriptsFolderDataSourceViewModel)viewModel.SnapshotDataSource).ScriptsFolder = folder;
                Assert.False(viewModel.CreateSnapshot.CanExecute(null));

                viewModel.SelectedDataSourceType = DataSourceType.Snapshot;
                ((SnapshotDataSourceViewModel)viewModel.SnapshotDataSource).SnapshotPath = first;
                Assert.Equal("Sales", viewModel.SnapshotDestinationFileName);
                viewModel.SnapshotDestinationFileName = "";
                Assert.False(viewModel.CreateSnapshot.CanExecute(null));

                viewModel.SnapshotDestinationFileName = "Copy";
                viewModel.SnapshotDestinationFolder = Path.Combine(root, "missing");
                viewModel.CreateSnapshot.Execute(null);
                Assert.Equal(0, closed);

                viewModel.SnapshotDestinationFolder = root;
                viewModel.CreateSnapshot.Execute(null);
                var copy = Path.Combine(root, "Copy.snp");
                Assert.Equal(1, closed);
                Assert.Equal(new[] { copy }, kernel.Get<ISnapshotMRUListerService>().GetRecentlyReadSnapshots());
                var loaded = new SnapshotSourceLoaderService().Load(copy);
                Assert.Null(loaded.ErrorMessage);
                var database = ComparisonService.Register(loaded.SnapshotSource, EngineOptions.Default);
                Assert.NotNull(database.Tables["dbo", "Orders"]);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        // Create a scripts folder: the command stays off while the product is not
        // licensed (pro features); the creation it runs scripts a snapshot into a folder that
        // reads back.
        [Fact]
        public async Task AScriptsFolderIsScriptedFromASnapshotAndTheCommandNeedsALicence()
        {
            var root = ScriptsFolder(out var folder);
            var kernel = Kernel();
            try
            {
                var snapshot = Path.Combine(root, "Sales.snp");
                await new SnapshotCreationService().CreateSnapshotFrom(new FolderDataSource(folder), snapshot, EngineOptions.Default, new Progress<PercentDone>());
                var viewModel = CreateScriptsFolderViewModel.Create(kernel.Get<ISupportedDatatypes>(), null, kernel.Get<IScriptsFolderCreationService>(),
                    kernel.Get<IScriptsFolderSettingService>(), kernel.Get<ICaseSensitivityDetectionService>(), kernel.Get<IScriptFolderMRUListerService>(),
                    Factory(kernel), new RunAtOnce(), null, kernel.Get<ICloseOnCompletionSettingsService>(),
                    kernel.Get<IFileNameSanitizer>(), kernel.Get<IFileExistenceService>(), () => IntPtr.Zero, () => { }, null, kernel.Get<ILicensingEditionViewModel>());
                viewModel.SelectedDataSourceType = DataSourceType.Snapshot;
                ((SnapshotDataSourceViewModel)viewModel.ScriptsFolderDataSource).SnapshotPath = snapshot;
                viewModel.ScriptsFolderDestinationFolder = root;
                Assert.True(viewModel.DataSourceIsValid && viewModel.ScriptsFolderDestinationIsValid);
                Assert.False(viewModel.CreateScriptsFolder.CanExecute(null));

                var scripted = Path.Combine(root, "Scripted");
                await kernel.Get<IScriptsFolderCreationService>().CreateScriptsFolder(new SnapshotSource(snapshot), scripted, EngineOptions.Default, new Progress<PercentDone>());
                var database = ComparisonService.Register(new FolderDataSource(scripted), EngineOptions.Default);
                Assert.NotNull(database.Tables["dbo", "Orders"]);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        // Create a report: the menu command is hooked and enabled, and the current
        // comparison's differences are written to the report file.
        [Fact]
        public void TheCreateReportCommandWritesTheCurrentComparison()
        {
            var root = ScriptsFolder(out var folder);
            var other = Directory.CreateDirectory(Path.Combine(root, "Other")).FullName;
            File.WriteAllText(Path.Combine(other, "Orders.sql"), "CREATE TABLE dbo.Orders (id INT NOT NULL)\nGO\n");
            try
            {
                var details = new ApplicationDetailsService("CompareShell12 " + Guid.NewGuid().ToString("N"), new Version(13, 1));
                var events = new EventAggregator();
                var commands = new CommandService(new UIThreadInvoker());
                var currentProject = new CurrentProjectService(events, commands, new MainFormSettingsService(details, null, events));
                var project = new SqlServerProject(new Project { DataSource1 = new FolderDataSource(folder), DataSource2 = new FolderDataSource(other) });
                currentProject.LoadProjectComparisonResults(new ComparisonService(null).RunPopulationAndComparison(null, project, true, false));
                var reports = new ReportsService(commands, currentProject, null, null);
                Assert.True(commands[Command.ReportsCreateReport].Enabled);

                var file = Path.Combine(root, "report.xml");
                reports.WriteReport(file);
                Assert.Contains("Orders", File.ReadAllText(file));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        // The filter rule editor: the rule for all object types comes first; OK writes back a
        // changed condition as a condition and an emptied one as a plain include of the type.
        [Fact]
        public void TheRuleEditorListsAllTypesFirstAndWritesItsRulesBack()
        {
            // Every type opens with a stored rule: a new (default) rule tree needs WPF's command
            // manager, which Mono lacks.
            var filter = new DifferenceFilter();
            foreach (var type in DifferenceFilter.ObjectTypes)
                filter.SetObjectTypeFilter(type, true, new Condition(false, FilterOn.Name, FilterType.LIKE, "x%"));
            var viewModel = new EditFilterViewModel(ObjectType.View, false, filter, null);
            Assert.Equal(ObjectType.All, viewModel.ObjectTypeFilters[0].ObjectType);
            Assert.Equal(ObjectType.View, viewModel.CurrentObjectTypeFilterViewModel.ObjectType);

            ((ConditionFilterNodeViewModel)viewModel.CurrentObjectTypeFilterViewModel.Children[0]).Expression = "";
            var tables = viewModel.ObjectTypeFilters.Single(f => f.ObjectType == ObjectType.Table);
            tables.FilterMode = FilterMode.ExcludeIf;
            ((ConditionFilterNodeViewModel)tables.Children[0]).Expression = "tmp";
            Assert.True(viewModel.OkCommand.CanExecute(null));
            viewModel.Update(filter);

            Assert.True(filter.GetFilter(ObjectType.View).Include);
            Assert.Null(filter.GetFilter(ObjectType.View).Filter);
            Assert.False(filter.GetFilter(ObjectType.Table).Include);
            Assert.Equal(true, filter.GetFilter(ObjectType.Table).Filter.ObjectIncluded(new FilterableObjectId("dbo", "tmpOrders", ObjectType.Table), null));
        }

        // A rule for all object types, written in the rule editor, leaves out the objects
        // it matches, whatever their type.
        [Fact]
        public void TheRuleForAllObjectTypesLeavesOutTheObjectsItMatches()
        {
            var root = ScriptsFolder(out var folder);
            File.WriteAllText(Path.Combine(folder, "tmp.sql"), "CREATE TABLE dbo.tmpOrders (id INT)\nGO\nCREATE VIEW dbo.tmpTotals AS SELECT id FROM dbo.tmpOrders\nGO\n");
            try
            {
                var source = new Database();
                source.Register(folder, new ScriptDatabaseInformation());
                var differences = source.CompareWith(source, EngineOptions.Default, null);
                // Every type opens with a stored rule (a default rule tree needs WPF).
                var filter = new DifferenceFilter();
                foreach (var type in DifferenceFilter.ObjectTypes)
                    filter.SetObjectTypeFilter(type, false, new Condition(false, FilterOn.Name, FilterType.LIKE, "x%"));
                var viewModel = new EditFilterViewModel(ObjectType.All, false, filter, null);
                ((ConditionFilterNodeViewModel)viewModel.CurrentObjectTypeFilterViewModel.Children[0]).Expression = "tmp";
                viewModel.Update(filter);

                Assert.True(filter.DifferenceIncluded(differences.Single(d => d.ObjectIn1.Name == "Orders")));
                Assert.False(filter.DifferenceIncluded(differences.Single(d => d.ObjectIn1.Name == "tmpOrders")));
                Assert.False(filter.DifferenceIncluded(differences.Single(d => d.ObjectIn1.Name == "tmpTotals")));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        private static string ScriptsFolder(out string folder)
        {
            var root = Path.Combine(Path.GetTempPath(), "CompareShell12 " + Guid.NewGuid().ToString("N"));
            folder = Directory.CreateDirectory(Path.Combine(root, "Sales")).FullName;
            File.WriteAllText(Path.Combine(folder, "Orders.sql"), "CREATE TABLE dbo.Orders (id INT NOT NULL, total MONEY NULL)\nGO\n");
            return root;
        }

        /// <summary>The shell's two modules, the view models get progress run at once in place of its WPF dialog.</summary>
        private static IKernel Kernel()
        {
            var name = "CompareShell12 " + Guid.NewGuid().ToString("N");
            var kernel = new StandardKernel();
            kernel.Bind<ProductInformation>().ToConstant(new ProductInformation { ProductName = name, MajorVersion = 13, MinorVersion = 1 });
            kernel.Bind<IFur>().ToConstant(null);
            kernel.Bind<IFileNameSanitizer>().To<FileNameSanitizer>();
            kernel.Load(new INinjectModule[] { new SqlServerCompareDISetup(new ApplicationDetailsService(name, new Version(13, 1)), null), new SqlServerCompareProductDISetup() });
            return kernel;
        }

        /// <summary>The data source view models' factory, without the window services Mono can't load.</summary>
        private static DataSourceViewModelFactory Factory(IKernel kernel) =>
            new DataSourceViewModelFactory(null, kernel.Get<ILiveControllerFactory>(), null, null, null, null, null, null, kernel.Get<ISqlSharedSettingsService>(),
                kernel.Get<ISnapshotMRUListerService>(), kernel.Get<ISnapshotSettingsService>(), kernel.Get<ISOCLinkBuilderService>(),
                kernel.Get<IScriptFolderMRUListerService>(), kernel.Get<IScriptsFolderSourceLoaderService>(), kernel.Get<ISupportedSqlVersionList>(),
                kernel.Get<ISupportedCollationList>(), new MessageBoxPresenterService(), kernel.Get<ISnapshotSourceLoaderService>(), kernel.Get<ISOCRepoMRUListerService>(),
                kernel.Get<IFileNameSanitizer>(), kernel.Get<ISupportedDatatypes>(), kernel.Get<ILicensingEditionViewModel>(),
                kernel.Get<IScriptsFolderSettingService>(), kernel.Get<ILoggingService>(), kernel.Get<IScaProjectReader>(),
                kernel.Get<IScaSettingsService>(), kernel.Get<IScaProjectMRUListerService>());

        private sealed class RunAtOnce : IProgressDialogRunner
        {
            public TResult RunProgressDialog<TResult>(Func<IProgress<ProgressDialogProgressInfo>, CancellationToken, Task<TResult>> createTask,
                IntPtr hwndParent = default(IntPtr), ISetting<bool> closeOnCompletion = null) =>
                createTask(new Progress<ProgressDialogProgressInfo>(), CancellationToken.None).Result;

            public void RunProgressDialog(Func<IProgress<ProgressDialogProgressInfo>, CancellationToken, Task> createTask,
                IntPtr hwndParent = default(IntPtr), ISetting<bool> closeOnCompletion = null) =>
                createTask(new Progress<ProgressDialogProgressInfo>(), CancellationToken.None).Wait();
        }
    }
}
