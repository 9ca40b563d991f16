/*
 * Supplies the product-specific pieces the shared UI is assembled from: data source controls,
 * option defaults, grid, filter and difference-viewer controls, report and options forms, and sync
 * wizard pages and executor. Factory members take the MainForm or SynchronizationWizard they build
 * for, so an implementation can wire its controls to that host. Boolean and string properties
 * decide whether shared UI features such as filter panels, dependencies, snapshot backup and
 * transaction-size controls appear, and supply captions.
 */
using System.Collections.Generic;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Printing;
using ZalriLio.Shared.SQL;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.SQLToolsUI.Common;
using ZalriLio.SQLToolsUI.MainForm;
using ZalriLio.SQLToolsUI.ProjectConfiguration;
using ZalriLio.SQLToolsUI.ProjectConfiguration.Options;
using ZalriLio.SQLToolsUI.Synchronization;
using DataSourceBase = ZalriLio.SQLToolsUI.ProjectConfiguration.DataSourceBase;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    public interface IComponentSettings
    {
        IList<DataSourceBase> DataSourceControls { get; }
        IList<DataSourceBase> DataSourceControlsForExport { get; }

        /// <summary>
        /// The two overloads map either a live data source or its configuration control to an int
        /// project type.
        /// </summary>
        int GetProjectType(IDataSource ds);
        int GetProjectType(DataSourceBase dsb);

        IList<IOption> DefaultOptions { get; }
        void InitializeOptions(OptionController controller);

        bool UseFilterPanels { get; }

        IList<ProjectHeaderOption> ProjectHeaderOptions { get; }

        IList<ProjectConfigurationTab> AdditionalProjectConfigurationTabs(ProjectConfigurationForm pcf);

        IFilterChooserControl GetFilterChooserControl(MainForm.MainForm mainForm);

        BaseObjectGridControl GetObjectGrid(MainForm.MainForm mainForm);

        IObjectDifferenceViewer GetObjectDifferencesViewer(MainForm.MainForm mainForm);

        BaseViewPrintInfo CustomGridViewPrintInfo(PrintInfoArgs args, int groupingStyle, BaseObjectGridControl objectGrid);
        BaseComparisonTitleControl ComparisonTitleControl(BaseObjectGridControl objectGrid);

        /// <summary>
        /// GroupingObjectToGroupingStyle maps an entry of GroupingStyles to an int style, the same
        /// type that DefaultGroupingStyle returns and CustomGridViewPrintInfo takes.
        /// </summary>
        object[] GroupingStyles { get; }
        int GroupingObjectToGroupingStyle(object groupingObject);
        int DefaultGroupingStyle { get; }

        void PersistDataToRegistry();

        IGenerateReportForm GenerateReportForm(MainForm.MainForm mainForm);
        IApplicationOptionsForm ApplicationOptionsForm(MainForm.MainForm mainForm);

        BarButtonItem[] AdditionalFileMenuOptions { get; }

        SynchronizationWizardExecutor SyncWizardExecutor(SynchronizationWizard wizard);

        bool ShowDependencies { get; }

        SyncPageBase SyncDependenciesPage(SynchronizationWizard wizard);

        bool CanCheckOutFromSourceControl(FolderDataSource dataSource);

        bool ShowScriptCreateButtonInScriptDataSource { get; }
        bool CanBackupWithSnapshot { get; }
        string DescriptiveSelectionItemName { get; }

        /// <summary>
        /// Given an option and its new value, yields the option settings whose enabled state should
        /// change as a result.
        /// </summary>
        IEnumerable<OptionSettingConfig> OptionsToChangeEnabledState(IOption o, bool newValue);

        /// <summary>
        /// Returns validity as a bool and reports an explanation text, a WarningSeverity and
        /// whether a create link should be enabled; every implementation must assign all three out
        /// parameters, including on success.
        /// </summary>
        bool IsScriptFolderValid(string scriptFolderFilename, out string explanation, out WarningSeverity ws,
                                 out bool enableCreateLink);
        string GenerateReportsFormMenuCaption { get; }
        bool ShowMaximumTransactionSizeControls { get; }

        bool ValidDataSourceToBackup(IDataSource ds);
    }
}
