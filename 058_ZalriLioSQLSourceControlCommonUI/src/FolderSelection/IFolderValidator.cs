/*
 * Validates a path string and returns a FolderSelectionResult.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.FolderSelection;

internal interface IFolderValidator
{
    FolderSelectionResult Validate(string path);
}
