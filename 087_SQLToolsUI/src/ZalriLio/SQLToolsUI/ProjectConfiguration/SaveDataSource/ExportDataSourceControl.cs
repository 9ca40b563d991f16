/*
 * Shows one data source editor at a time, chosen in the m_DataSourceType combo, from a list
 * supplied by ApplicationConfiguration.ComponentSettings. That list's order must match the combo
 * items, since SelectedIndex indexes it directly. All editors sit hidden in m_DataSourceEditor,
 * and only the current one is visible. Combo changes and each editor's ConfigurationChanged are
 * re-raised as this control's ConfigurationChanged, and the data source methods all work through
 * the current editor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.Shared.SQL;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration.SaveDataSource
{
    public partial class ExportDataSourceControl : XtraUserControl
    {
        private DataSourceBase m_CurrentControl;
        /// <summary>
        /// The constructor replaces this with the ComponentSettings list, which fixes the editor
        /// order.
        /// </summary>
        private readonly IList<DataSourceBase> m_DataSourceControls = new List<DataSourceBase>();
        private bool m_Persistent = true;

        public ExportDataSourceControl()
        {
            this.InitializeComponent();

            m_DataSourceControls = ApplicationConfiguration.ComponentSettings.DataSourceControlsForExport;
            // Each editor is added once, hidden, to the editor panel; UpdateUserControls later
            // only changes which one is visible.
            foreach (var c in m_DataSourceControls)
            {
                c.Persistent = this.Persistent;
                c.Visible = false;
                c.HelpAnchorVisible = false;
                m_DataSourceEditor.Controls.Add(c);
                c.ConfigurationChanged += ControlInResultsChanged;
            }
            m_CurrentControl = null;
            // This must come after the editors are added, because setting the index raises
            // SelectedIndexChanged, whose handler makes the first editor current and visible.
            this.m_DataSourceType.SelectedIndex = 0;
        }

        /// <summary>
        /// Affects only the editor currently shown, so one must be current; setting index 0 in the
        /// constructor ensures that.
        /// </summary>
        public bool ShowSourceControl
        {
            get { return m_CurrentControl.ShowSourceControl; }
            set { m_CurrentControl.ShowSourceControl = value; }
        }

        private void OnLoad(object sender, EventArgs e)
        {
            UpdateColours(sender, e);
        }

        /// <summary>
        /// Runs on Load and on BackColorChanged, copying the back colour to every editor, hidden or
        /// not, and to both panels.
        /// </summary>
        private void UpdateColours(object sender, EventArgs e)
        {
            Color c = this.BackColor;
            foreach (var d in m_DataSourceControls)
            {
                d.BackColor = c;
            }
            m_DataSourceEditor.BackColor = m_TopPanel.BackColor = c;
        }

        public bool Persistent
        {
            get { return m_Persistent; }
            set
            {
                m_Persistent = value;
                foreach (var c in m_DataSourceControls)
                {
                    c.Persistent = value;
                }
            }
        }

        public Boolean ShowBorder
        {
            get { return !(m_MainPanel.BorderStyle == DevExpress.XtraEditors.Controls.BorderStyles.NoBorder); }
            set { m_MainPanel.BorderStyle = value ? DevExpress.XtraEditors.Controls.BorderStyles.Simple : DevExpress.XtraEditors.Controls.BorderStyles.NoBorder; }
        }

        public Boolean HeaderVisible
        {
            get
            {
                // The setter gives all editors the same value, so the first one stands for all; an
                // empty list reports false.
                if (m_DataSourceControls.Count <= 0) return false;
                return m_DataSourceControls[0].HeaderVisible;
            }
            set
            {
                foreach (var c in m_DataSourceControls)
                {
                    c.HeaderVisible = value;
                }
            }
        }

        private DataSourceBase CurrentSelectedControl
        {
            get { return m_DataSourceControls[m_DataSourceType.SelectedIndex]; }
        }

        private void UpdateUserControls()
        {
            m_DataSourceEditor.SuspendLayout();
            try
            {
                // Returning here still passes through finally, so the layout suspended above is
                // always resumed.
                if (m_CurrentControl == this.CurrentSelectedControl) return;
                if (m_CurrentControl != null)
                {
                    m_CurrentControl.Visible = false;
                }
                m_CurrentControl = this.CurrentSelectedControl;
                if (m_CurrentControl != null)
                {
                    m_CurrentControl.Dock = DockStyle.Fill;
                    m_CurrentControl.Visible = true;
                    m_DataSourceEditor.Controls.Add(m_CurrentControl);
                }
            }
            finally
            {
                m_DataSourceEditor.ResumeLayout();
            }
        }

        /// <summary>
        /// The editor is swapped before ConfigurationChanged fires, so handlers that call
        /// GetNewDataSource or HasValidSource see the new selection.
        /// </summary>
        private void OnDataSourceTypeValueChanged(object sender, EventArgs e)
        {
            UpdateUserControls();
            RaiseConfigurationChanged();
        }

        public event EventHandler ConfigurationChanged;

        private void RaiseConfigurationChanged()
        {
            var handler = ConfigurationChanged;
            if (handler != null) handler(this, new EventArgs());
        }

        private void ControlInResultsChanged(object sender, ConfigurationChangedEventArgs e)
        {
            RaiseConfigurationChanged();
        }

        /// <summary>
        /// Subscribers go straight onto the combo's SelectedIndexChanged, so they receive the combo
        /// as sender and run after OnDataSourceTypeValueChanged, which was attached first.
        /// </summary>
        public event EventHandler ProjectTypeChanged
        {
            add { m_DataSourceType.SelectedIndexChanged += value; }
            remove { m_DataSourceType.SelectedIndexChanged -= value; }
        }

        public bool DividerShown
        {
            // The divider is hidden by painting it in the top panel's colour, so shown means the
            // two colours differ.
            get { return m_DividerControl.BackColor != m_TopPanel.BackColor; }
            set
            {
                m_DividerControl.BackColor = value ? SystemColors.ControlDarkDark : m_TopPanel.BackColor;
            }
        }

        /// <summary>
        /// Selects the first editor whose project type matches the source's, which swaps the
        /// current editor through SelectedIndexChanged, then fills that editor from ds. If nothing
        /// matches, or the type is negative, the current editor is kept and still filled. A null ds
        /// only raises ConfigurationChanged.
        /// </summary>
        internal void SetDataSource(IDataSource ds)
        {
            if (ds != null)
            {
                var projectType = ApplicationConfiguration.ComponentSettings.GetProjectType(ds);
                if (projectType >= 0)
                {
                    for (var i = 0; i < m_DataSourceControls.Count; i++)
                    {
                        if (ApplicationConfiguration.ComponentSettings.GetProjectType(m_DataSourceControls[i]) == projectType)
                        {
                            this.m_DataSourceType.SelectedIndex = i;
                            break;
                        }
                    }
                }
                if (m_CurrentControl != null)
                {
                    m_CurrentControl.PopulateFrom(ds, true);
                }
            }
            RaiseConfigurationChanged();
        }

        internal void CopyFromEditor()
        {
            // Sends the current editor's data source back through SetDataSource, so the type
            // selection and the editor contents are rebuilt from it; a null result changes
            // nothing.
            var currentDS = m_CurrentControl.GetNewDataSource();
            if (currentDS != null)
            {
                SetDataSource(currentDS);
            }
        }

        internal IDataSource GetNewDataSource()
        {
            // Returns null when no editor is current; HasValidSource below reports false in that
            // case.
            return m_CurrentControl == null ? null : m_CurrentControl.GetNewDataSource();
        }

        internal bool HasValidSource()
        {
            return m_CurrentControl == null ? false : m_CurrentControl.IsValid;
        }

        internal int GetSelectedProjectType()
        {
            return ApplicationConfiguration.ComponentSettings.GetProjectType(m_CurrentControl);
        }
    }
}
