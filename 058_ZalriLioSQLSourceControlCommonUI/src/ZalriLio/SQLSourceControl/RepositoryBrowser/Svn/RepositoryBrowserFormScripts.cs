// Stands in for the repository browser's window, where the user picks a scripts folder on a
// Subversion server (a host: no Subversion client is here). It shows the empty tree and says it
// can't connect; nothing can be chosen in it.
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;

namespace ZalriLio.SQLSourceControl.RepositoryBrowser.Svn
{
    public sealed class RepositoryBrowserFormScripts : Form
    {
        public RepositoryBrowserFormScripts(RepositoryBrowserTree tree, ISrcCLocation browseToLocation)
        {
            Text = "Browse repository";
            ClientSize = new Size(400, 300);
            tree.Dock = DockStyle.Fill;
            Controls.Add(tree);
            Controls.Add(new Label { Dock = DockStyle.Top, Height = 40, Text = "Cannot connect to the repository: no Subversion client is installed." });
            var close = new Button { Dock = DockStyle.Bottom, Text = "Close", DialogResult = DialogResult.Cancel };
            Controls.Add(close);
            CancelButton = close;
        }
    }
}
