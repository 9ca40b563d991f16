/*
 * A DataGrid that exposes no UI automation peer and commits any pending cell or row edit whenever
 * keyboard focus moves into or out of it.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.Views
{
    public class DataGridWithSaving : DataGrid
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return null;
        }

        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            CommitEdit();
        }
    }
}
