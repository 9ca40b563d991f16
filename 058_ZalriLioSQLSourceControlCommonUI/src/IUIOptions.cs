using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    /// <summary>
    /// The user's preferences: what UIOptions stores and DesignModeUIOptions holds in memory, and
    /// key-based access to the same store.
    /// </summary>
    public interface IUIOptions
    {
        UiDevelopmentModel PreferredDevelopmentModel { get; set; }

        string PreferredCommandLineHooks { get; set; }

        bool CloseProgressDialogsOnCompletion { get; set; }

        bool ShowTabOnSSMSStart { get; set; }

        string AssemblyVersion { get; set; }

        bool PostAddToolTipDismissed { get; set; }

        bool PostLinkToolTipDismissed { get; set; }

        bool PostConflictInteractiveHelpShown { get; set; }

        bool PreviouslyLinked { get; set; }

        bool ShowServerNameOnTabs { get; set; }

        int ShowHistoryFormX { get; set; }

        int ShowHistoryFormY { get; set; }

        int ShowHistoryFormWidth { get; set; }

        int ShowHistoryFormHeight { get; set; }

        bool ShowHistoryFormMaximized { get; set; }

        int RevertChangesFormX { get; set; }

        int RevertChangesFormY { get; set; }

        int RevertChangesFormWidth { get; set; }

        int RevertChangesFormHeight { get; set; }

        bool RevertChangesFormMaximized { get; set; }

        int ConfigureDataFormX { get; set; }

        int ConfigureDataFormY { get; set; }

        int ConfigureDataFormWidth { get; set; }

        int ConfigureDataFormHeight { get; set; }

        bool ConfigureDataFormMaximized { get; set; }

        int ConfigureFilteringFormX { get; set; }

        int ConfigureFilteringFormY { get; set; }

        int ConfigureFilteringFormWidth { get; set; }

        int ConfigureFilteringFormHeight { get; set; }

        bool ConfigureFilteringFormMaximized { get; set; }

        string CommandPromptExecutable { get; set; }

        bool DisplaySqlSourceControlToolbar { get; set; }

        bool StartedForTheFirstTime { get; set; }

        int ToastNotificationDelayInMilliseconds { get; set; }

        string UpdateChannel { get; set; }

        bool EnableLockIcons { get; set; }

        bool IncludeDependenciesCheckbox { get; set; }

        bool ShowPullConfirmation { get; set; }

        bool ShowPushConfirmation { get; set; }

        bool DisableAutoRefresh { get; set; }

        bool AlwaysEnableMigrationsPage { get; set; }

        void SetValue(string key, object value);

        object GetValue(string key);

        object GetDefaultValue(string key);

        string[] GetKeys(bool get, bool set);
    }
}

