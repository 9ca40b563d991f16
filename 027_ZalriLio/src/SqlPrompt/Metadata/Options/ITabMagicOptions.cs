/*
 * Settings for tab history and restore. They include enable flags, window sizes as doubles, filter
 * selections as ints, a keyboard shortcut and a database file path. Limits cover query size, tabs
 * restored and connections restored per tab.
 */
using System.ComponentModel;

namespace ZalriLio.SqlPrompt.Metadata.Options
{
    public interface ITabMagicOptions
    {
        bool Supported { get; set; }
        bool Enabled { get; set; }
        bool OpenTabsOnStartup { get; set; }
        bool ReconnectTabs { get; set; }
        bool UseKeyboardShortcut { get; set; }
        double RecentlyClosedTabsWidth { get; set; }
        double RecentlyClosedTabsHeight { get; set; }
        double GridSplitterLeftWidth { get; set; }

        bool LastRunWasLicensed { get; set; }
        /// <summary>
        /// Filter selections are stored as ints rather than an enum, so their valid values are not
        /// enforced by this type.
        /// </summary>
        int SelectedFilterType { get; set; }
        int SelectedFilterTypeForKeyboardShortcut { get; set; }
        string KeyboardShortcut { get; set; }
        string DatabaseFilePath { get; set; }
        int MaximumQuerySize { get; set; }
        int MaximumNumberOfTabsToRestore { get; set; }
        int MaximumNumberOfConnectionsToRestorePerTab { get; set; }

        bool ShownZalriLioToolbar { get; set; }

        /// <summary>
        /// Declared directly here rather than inherited from INotifyPropertyChanged or
        /// INotifiableOptions. A reference typed as ITabMagicOptions is therefore not accepted
        /// where those interfaces are expected.
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;
    }
}
