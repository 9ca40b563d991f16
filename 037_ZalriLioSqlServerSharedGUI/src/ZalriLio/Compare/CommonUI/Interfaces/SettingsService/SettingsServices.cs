using System.Windows.Forms;

namespace ZalriLio.Compare.CommonUI.Interfaces.SettingsService
{
    // The user's settings, each kept by its service under the application's registry key.

    public enum FontSize
    {
        Tiny,
        Small,
        Medium,
        Large
    }

    public enum EncodingType
    {
        Utf8,
        Utf8WithPreamble,
        Unicode,
        Ascii
    }

    public enum SynchronizationMethod
    {
        SyncByAlter,
        SyncByDeploymentScript
    }

    public interface ISnapshotSettingsService
    {
        string SnapshotDirectory { get; set; }
    }

    public interface IProjectSettingsService
    {
        string ProjectDirectory { get; set; }
    }

    public interface IDeploymentScriptSettingsService
    {
        string DeploymentScriptFolderPath { get; set; }

        EncodingType DeploymentScriptEncoding { get; set; }
    }

    public interface IDataDifferencesSettingsService
    {
        bool ShowFind { get; set; }

        bool ShowIdenticalColumns { get; set; }
    }

    public interface ISchemaDifferencesSettingsService
    {
        bool ShowLineNumbers { get; set; }

        bool ShowLineDifferences { get; set; }

        FontSize DiffsFontSize { get; set; }

        bool ViewSqlInGroups { get; set; }
    }

    public interface IFilterSettingsService
    {
        /// <summary>The folder the filter open and save dialogs start in.</summary>
        string FilterFolderPath { get; set; }
    }

    public interface IMainFormSettingsService
    {
        int DifferencePanelHeight { get; set; }

        bool FilterPanelVisible { get; set; }

        string[] FindHistory { get; set; }

        void SaveFormLayout(Form form);

        void LoadFormLayout(Form form);
    }

    public interface ISynchronizationWizardSettingsService
    {
        SynchronizationMethod SynchronizationMethod { get; set; }

        bool RecompareAfterSynchronization { get; set; }

        bool OpenExplorerAfterSynchronization { get; set; }

        bool CreateTargetSnapshotBeforeSynchronization { get; set; }

        bool SaveACopyOfTheSynchronizationScript { get; set; }
    }
}
