/*
 * Stands in for the object sync script form by showing the difference row's ToString text in a
 * message box.
 */
using System.Diagnostics.CodeAnalysis;
using ZalriLio.Compare.CommonUI.Interfaces;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Services.Fake
{
    [ExcludeFromCodeCoverage]
    public class FakeObjectSyncScriptFormLauncher : IObjectSyncScriptFormLauncher
    {
        public void DisplayObjectSyncScriptForm(object differenceRow)
        {
            MessageBox.Show(differenceRow.ToString());
        }
    }
}
