/*
 * Folder selection outcome: Valid, the zero value, then Invalid or Cancelled.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.FolderSelection;

public enum FolderSelectionState
{
    Valid,
    Invalid,
    Cancelled
}
