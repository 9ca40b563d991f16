using System;
using System.Windows.Forms;
using ZalriLio.Shared.SQL;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Projects;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
    /// <summary>
    /// The head of the project form: the kind of each data source (from the tool's
    /// ProjectHeaderOptions) and the synchronization direction between them. The first slot is
    /// data source 1, the second data source 2.
    /// </summary>
    public class ProjectHeaderNewControl : UserControl
    {
        private readonly ComboBox m_Type1 = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Left, FormattingEnabled = true };
        private readonly Button m_Direction = new Button { Dock = DockStyle.Left, Width = 40 };
        private readonly ComboBox m_Type2 = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Left, FormattingEnabled = true };
        private bool m_Populating;

        /// <summary>Raised when the user picks another kind of data source.</summary>
        public event EventHandler ConfigurationChanged;

        /// <summary>Raised when the user asks to swap the synchronization direction.</summary>
        public event EventHandler ProjectDirectionChanged;

        public ProjectHeaderNewControl()
        {
            Controls.Add(m_Type2);
            Controls.Add(m_Direction);
            Controls.Add(m_Type1);
            m_Type1.Format += OnFormatOption;
            m_Type2.Format += OnFormatOption;
            m_Type1.SelectedIndexChanged += OnTypeChanged;
            m_Type2.SelectedIndexChanged += OnTypeChanged;
            m_Direction.Click += delegate
            {
                if (ProjectDirectionChanged != null)
                    ProjectDirectionChanged(this, EventArgs.Empty);
            };
        }

        /// <summary>Shows the kinds of the given data sources; a null one leaves its slot as it is.</summary>
        public void Populate(IDataSource dataSource1, IDataSource dataSource2)
        {
            if (dataSource1 != null)
                SetRequiredProjectType(true, ApplicationConfiguration.ComponentSettings.GetProjectType(dataSource1));
            if (dataSource2 != null)
                SetRequiredProjectType(false, ApplicationConfiguration.ComponentSettings.GetProjectType(dataSource2));
        }

        public void Populate(IDataSource dataSource1, IDataSource dataSource2, UISyncDirection direction)
        {
            Populate(dataSource1, dataSource2);
            m_Direction.Text = direction == UISyncDirection.From1To2 ? "->" : "<-";
        }

        /// <summary>Selects the option with this value in the first slot (true) or the second.</summary>
        public void SetRequiredProjectType(bool first, int projectType)
        {
            ComboBox combo = Slot(first);
            m_Populating = true;
            try
            {
                foreach (ProjectHeaderOption option in combo.Items)
                    if (option.m_OptionValue == projectType)
                        combo.SelectedItem = option;
            }
            finally
            {
                m_Populating = false;
            }
        }

        /// <summary>The value of the option chosen in the slot, or -1 when none is.</summary>
        public int GetChosenProjectType(bool first)
        {
            var option = Slot(first).SelectedItem as ProjectHeaderOption;
            return option == null ? -1 : option.m_OptionValue;
        }

        public bool SelectNextHeaderControl(bool forward)
        {
            return SelectNextControl(ActiveControl, forward, true, true, false);
        }

        /// <summary>The slots and the direction button take the focus with Tab only while this is on.</summary>
        public void SetTabNavigation(bool on)
        {
            m_Type1.TabStop = m_Direction.TabStop = m_Type2.TabStop = on;
        }

        private ComboBox Slot(bool first)
        {
            ComboBox combo = first ? m_Type1 : m_Type2;
            if (combo.Items.Count == 0)
            {
                foreach (ProjectHeaderOption option in ApplicationConfiguration.ComponentSettings.ProjectHeaderOptions)
                    combo.Items.Add(option);
            }
            return combo;
        }

        private static void OnFormatOption(object sender, ListControlConvertEventArgs e)
        {
            e.Value = ((ProjectHeaderOption)e.ListItem).m_Caption;
        }

        private void OnTypeChanged(object sender, EventArgs e)
        {
            if (!m_Populating && ConfigurationChanged != null)
                ConfigurationChanged(this, EventArgs.Empty);
        }
    }
}
