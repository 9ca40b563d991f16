/*
 * A panel used as a tab container: each child control is a page, and one page is shown at a time.
 * Adding a child selects it. Selecting by index or by control hides every page, shows the chosen
 * one and records it as the selection, but a disabled page is never selected.
 */
using System.ComponentModel;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Win32;

namespace ZalriLio.SQLSourceControl.CommonUI.Tabs
{
    [DesignerCategory("")]
    internal class TabControlEx : Panel
    {
        private int m_CurrentPageIndex;

        public Control SelectedTab { get; private set; }
        
        /// <summary>
        /// Each newly added page becomes the selection, so after several additions the last one
        /// added is shown.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            SelectTab(e.Control);
            base.OnControlAdded(e);
        }

        public int SelectedIndex
        {
            get
            {
                return m_CurrentPageIndex;
            }
            set
            {
                // An out-of-range index throws from the Controls indexer, and a disabled page
                // leaves the current selection unchanged.
                Control tabControl = Controls[value];

                if (!tabControl.Enabled)
                    return;

                using (UnManagedApi.SuspendRepaint(this))
                {
                    foreach(Control control in Controls)
                        control.Visible = false;
                    tabControl.Visible = true;
                    SelectedTab = tabControl;
                    m_CurrentPageIndex = value;
                }
            }
        }

        /// <summary>
        /// A page's index is its position in Controls, and a control that is not a child selects
        /// nothing.
        /// </summary>
        public void SelectTab(Control tabControl)
        {
            int i = 0;
            foreach (Control control in Controls)
            {
                if (control == tabControl)
                    SelectedIndex = i;
                i++;
            }
        }
    }
}
