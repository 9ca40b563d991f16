namespace ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid.RightClickContextMenu;

/// <summary>
/// Represents data for each menu item that might be clicked.
/// </summary>
internal enum ContextMenuItem
{
    /// <summary>
    /// Represents the "Revert" menu item
    /// </summary>
    Revert,

    /// <summary>
    /// Represents the "History" menu item
    /// </summary>
    History,

    /// <summary>
    /// Represents the "Filter" Menu Item
    /// </summary>
    Filter,

    /// <summary>
    /// Represents the "Edit Script Contents" Menu Item
    /// </summary>
    EditScriptContents,

    /// <summary>
    /// Represents the "Undo Change to Migration Script" Menu Item
    /// </summary>
    UndoChangeToMigrationScript,
}
