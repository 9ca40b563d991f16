using System;
using System.Windows.Forms;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration.Options
{
    /// <summary>
    /// The project form's options tab: a filter box over the list of the controller's options.
    /// </summary>
    public class OptionPanel : UserControl
    {
        private readonly TextBox m_FilterBox;
        private readonly OptionsListControl m_OptionsList;
        private OptionController m_Controller;

        public OptionPanel()
        {
            m_OptionsList = new OptionsListControl { Dock = DockStyle.Fill };
            m_FilterBox = new TextBox { Dock = DockStyle.Top };
            m_FilterBox.TextChanged += OnFilterTextChanged;
            Controls.Add(m_OptionsList);
            Controls.Add(m_FilterBox);
        }

        /// <summary>Shows the options of this controller; typing in the filter box filters them.</summary>
        public void ConfigureFor(OptionController controller)
        {
            m_Controller = controller;
            m_OptionsList.Controller = controller;
        }

        /// <summary>Sets the filter box's text, and with it the controller's filter; null clears it.</summary>
        public void SetFilterPhrase(string phrase)
        {
            m_FilterBox.Text = phrase ?? string.Empty;
        }

        private void OnFilterTextChanged(object sender, EventArgs e)
        {
            if (m_Controller != null)
                m_Controller.FilterPhrase = m_FilterBox.Text;
        }
    }
}
