/*
 * Returns a selected folder path as a string from one parameterless call.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.FolderSelection;

public interface IFolderSelector
{
    string GetSelectedFolder();
}
