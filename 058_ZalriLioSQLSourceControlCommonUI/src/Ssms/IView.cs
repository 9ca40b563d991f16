/*
 * View contract: open a tab from a template, try to get the current connection, activate the main
 * pane with or without focus, hide it, and save tab visibility.
 */
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms;

public interface IView
{
    void OpenNewTab(string templateFile);
    bool TryGetCurrentDatabaseConnection(out IDatabaseConnection databaseConnection);
    
    void ActivateMainPane(bool grabFocus);

    void HideMainPane();

    void SaveTabVisibility();
}
