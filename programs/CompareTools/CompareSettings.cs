using System;
using System.Collections.Generic;
using System.IO;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Printing;
using ZalriLio.Shared.SQL;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Common;
using ZalriLio.SQLToolsUI.ProjectConfiguration;
using ZalriLio.SQLToolsUI.ProjectConfiguration.Options;
using ZalriLio.SQLToolsUI.Synchronization;
using DataSourceBase = ZalriLio.SQLToolsUI.ProjectConfiguration.DataSourceBase;
using MainWindow = ZalriLio.SQLToolsUI.MainForm.MainForm;

namespace CompareTools
{
    /// <summary>
    /// The compare program's pieces of 087's shared screens: which data sources a project can
    /// have (a live database, a backup, a scripts folder, a snapshot), the project types they map
    /// to, and how a scripts folder is checked.
    /// </summary>
    internal sealed class CompareSettings : IComponentSettings
    {
        internal const int LiveDatabase = 0, Backup = 1, ScriptsFolder = 2, Snapshot = 3;

        /// <summary>
        /// New pages for each data source panel (a page has one parent), in project type order:
        /// the live database, the backup, the scripts folder (087's switcher: a scripts folder or
        /// a revision from source control) and the snapshot.
        /// </summary>
        public IList<DataSourceBase> DataSourceControls =>
            new List<DataSourceBase> { new DataSourceLive(), new DataSourceBackup(), new DataSourceControlSwitcher(), new DataSourceSnapshot() };

        /// <summary>
        /// The save dialog's pages, in the order of its type list: database, backup, snapshot, scripts folder.
        /// </summary>
        public IList<DataSourceBase> DataSourceControlsForExport => new List<DataSourceBase>
        {
            new ZalriLio.SQLToolsUI.ProjectConfiguration.SaveDataSource.DataSourceLiveExport(),
            new ZalriLio.SQLToolsUI.ProjectConfiguration.SaveDataSource.DataSourceBackupExport(),
            new ZalriLio.SQLToolsUI.ProjectConfiguration.SaveDataSource.DataSourceSnapshotExport(),
            new ZalriLio.SQLToolsUI.ProjectConfiguration.SaveDataSource.DataSourceScriptExport(),
        };

        public int GetProjectType(IDataSource ds)
        {
            if (ds is BackupDatabaseSource) return Backup;
            if (ds is FolderDataSource || ds is SourceControlDataSource) return ScriptsFolder;
            if (ds is SnapshotSource) return Snapshot;
            return LiveDatabase;
        }

        /// <summary>
        /// A page's type is the type of the data source it makes.
        /// </summary>
        public int GetProjectType(DataSourceBase dsb) => GetProjectType(dsb.GetNewDataSource());

        /// <summary>
        /// The engine's comparison options are kept in the project itself; the shared options page
        /// has none of its own.
        /// </summary>
        public IList<IOption> DefaultOptions => new List<IOption>();

        public void InitializeOptions(OptionController controller)
        {
        }

        public bool UseFilterPanels => false;

        public IList<ProjectHeaderOption> ProjectHeaderOptions => new List<ProjectHeaderOption>
        {
            new ProjectHeaderOption("Database", LiveDatabase),
            new ProjectHeaderOption("Backup", Backup),
            new ProjectHeaderOption("Scripts folder", ScriptsFolder),
            new ProjectHeaderOption("Snapshot", Snapshot),
        };

        public IList<ProjectConfigurationTab> AdditionalProjectConfigurationTabs(ProjectConfigurationForm pcf) => new List<ProjectConfigurationTab>();

        // The product's own comparison screens are in no file of the tree: the object list,
        // differences viewer, report and sync executor are this program's; the filter chooser
        // and grid print info (DevExpress grid printing) are not written.
        public IFilterChooserControl GetFilterChooserControl(MainWindow mainForm) => throw Missing("filter chooser");
        public BaseObjectGridControl GetObjectGrid(MainWindow mainForm) => new DifferenceList(mainForm);
        public IObjectDifferenceViewer GetObjectDifferencesViewer(MainWindow mainForm) => new DifferenceViewer();
        public BaseViewPrintInfo CustomGridViewPrintInfo(PrintInfoArgs args, int groupingStyle, BaseObjectGridControl objectGrid) => throw Missing("grid print info");
        public BaseComparisonTitleControl ComparisonTitleControl(BaseObjectGridControl objectGrid) => new SmallComparisonTitleControl();
        public IGenerateReportForm GenerateReportForm(MainWindow mainForm) => new ReportForm();
        public SynchronizationWizardExecutor SyncWizardExecutor(SynchronizationWizard wizard) => new CompareSyncExecutor(wizard);

        private static NotSupportedException Missing(string what)
        {
            return new NotSupportedException("The product's " + what + " is in no file of the tree.");
        }

        /// <summary>
        /// Objects are grouped by type, then not grouped.
        /// </summary>
        public object[] GroupingStyles => new object[] { "Type", "None" };

        public int GroupingObjectToGroupingStyle(object groupingObject) => Array.IndexOf(GroupingStyles, groupingObject);

        public int DefaultGroupingStyle => 0;

        /// <summary>
        /// The application options write themselves to the registry as they change.
        /// </summary>
        public void PersistDataToRegistry()
        {
        }

        public IApplicationOptionsForm ApplicationOptionsForm(MainWindow mainForm) => new CompareOptionsForm();

        public BarButtonItem[] AdditionalFileMenuOptions => new BarButtonItem[0];

        public bool ShowDependencies => false;

        public SyncPageBase SyncDependenciesPage(SynchronizationWizard wizard) => null;

        public bool CanCheckOutFromSourceControl(FolderDataSource dataSource) => false;

        public bool ShowScriptCreateButtonInScriptDataSource => true;

        public bool CanBackupWithSnapshot => true;

        public string DescriptiveSelectionItemName => "objects";

        public IEnumerable<OptionSettingConfig> OptionsToChangeEnabledState(IOption o, bool newValue) => new OptionSettingConfig[0];

        /// <summary>
        /// A scripts folder must exist; a missing one may be created from the page.
        /// </summary>
        public bool IsScriptFolderValid(string scriptFolderFilename, out string explanation, out WarningSeverity ws, out bool enableCreateLink)
        {
            if (string.IsNullOrEmpty(scriptFolderFilename)) {
                explanation = "No scripts folder is chosen.";
                ws = WarningSeverity.High;
                enableCreateLink = false;
                return false;
            }
            if (!Directory.Exists(scriptFolderFilename)) {
                explanation = "The scripts folder does not exist.";
                ws = WarningSeverity.High;
                enableCreateLink = true;
                return false;
            }
            explanation = string.Empty;
            ws = WarningSeverity.None;
            enableCreateLink = false;
            return true;
        }

        public string GenerateReportsFormMenuCaption => "&Generate Report...";

        public bool ShowMaximumTransactionSizeControls => false;

        /// <summary>
        /// Only a live database is backed up before it is synchronized.
        /// </summary>
        public bool ValidDataSourceToBackup(IDataSource ds) => ds is LiveDatabaseSource;
    }

    /// <summary>
    /// 087's application options, with no pages of the product's own.
    /// </summary>
    internal sealed class CompareOptionsForm : ZalriLio.SQLToolsUI.ApplicationOptionsForm.ApplicationOptionsForm
    {
    }

    /// <summary>
    /// Loads and makes projects: the engine's project files (*.ctproj) in the user's project folder.
    /// </summary>
    internal sealed class ProjectFiles : ZalriLio.SQLToolsUI.Projects.IProjectLoader, ZalriLio.SQLToolsUI.Projects.IProjectUtilities
    {
        public ZalriLio.SQLToolsUI.Projects.IProject LoadProject(string filename)
        {
            return new CompareProject(Project.LoadFromDisk(filename)) { LastModified = File.GetLastWriteTime(filename) };
        }

        /// <summary>
        /// Mapping runs inside the comparison; there is no separate executor to hand out.
        /// </summary>
        public ZalriLio.SQLToolsUI.Projects.IMappingExecutor GetMappingExecutor(IController engineController, ProjectConfiguration pc,
            ZalriLio.SQLToolsUI.Projects.IProject p, IList<IOption> options, long allOptions) => null;

        public void DeleteMappingExecutor(IController c)
        {
        }

        public IController NewControllerForProject(ZalriLio.SQLToolsUI.Projects.IProject p) => new CompareController((CompareProject)p);

        public string ProjectFileExtension => "ctproj";

        public IEnumerable<string> ProjectFileExtensionsForProjectChooser => new[] { ".ctproj" };

        public ZalriLio.SQLToolsUI.Projects.DataSourcePainter PainterForDataSource(IDataSource ds) => new SourcePainter(ds);

        /// <summary>
        /// A copy with its own data sources and selections, not yet saved anywhere new.
        /// </summary>
        public ZalriLio.SQLToolsUI.Projects.IProject Clone(ZalriLio.SQLToolsUI.Projects.IProject p)
        {
            var source = ((CompareProject)p).Inner;
            var copy = new Project
            {
                FileName = source.FileName,
                DataSource1 = source.DataSource1?.Clone(),
                DataSource2 = source.DataSource2?.Clone(),
                Direction = source.Direction,
                ComparisonOptions = source.ComparisonOptions,
                Filter = source.Filter,
                LastCompared = source.LastCompared,
            };
            copy.SelectTableActions.AddRange(source.SelectTableActions);
            if (!source.Dirty) {
                copy.SetClean();
            }
            return new CompareProject(copy) { LastModified = p.LastModified, GroupingStyle = p.GroupingStyle };
        }

        /// <summary>
        /// A new project compares two scripts folders until its dialog says otherwise.
        /// </summary>
        public ZalriLio.SQLToolsUI.Projects.IProject NewProject()
        {
            return new CompareProject(new Project { DataSource1 = new FolderDataSource(), DataSource2 = new FolderDataSource() });
        }

        public System.Drawing.StringTrimming Trimming(IDataSource ds) =>
            ds is FolderDataSource || ds is SnapshotSource ? System.Drawing.StringTrimming.EllipsisPath : System.Drawing.StringTrimming.EllipsisCharacter;

        public string ProjectFolder =>
            Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Program.ProductName), "Projects");
    }
}
