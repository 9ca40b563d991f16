/*
 * Creates toolbar, tools menu and object explorer menu entries, the first two bound to caller
 * actions, and deletes all commands.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Ssms;

public interface ISsmsCommandManager
{
    void CreateSocToolbarItem(System.Action toolbarAction);
    void DeleteAllCommands();
    void CreateSocToolsMenuItem(System.Action toolsMenuAction);
    void CreateObjectExplorerMenuItems();
}
