/*
 * Acts as a binding target that adds a non-null bound tree as a child and selects it, while null
 * values are ignored.
 */
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.RepositoryBrowser;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    class RepositoryBrowserTreeControl : UserControl, IBindTo<RepositoryBrowserTree>
    {
        public RepositoryBrowserTree BoundValue
        {
            set
            {
                if (value != null)
                {
                    Controls.Add(value);
                    value.Select();
                }
            }
        }
    }
}
