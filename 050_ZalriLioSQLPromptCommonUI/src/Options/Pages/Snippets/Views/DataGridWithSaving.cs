/*
 * A DataGrid that commits any pending cell or row edit whenever keyboard focus moves into or out
 * of it, and that supplies no automation peer.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.Views
{
    public class DataGridWithSaving : DataGrid
    {
        protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
        {
            return null;
        }

        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            CommitEdit();
        }
    }
}
