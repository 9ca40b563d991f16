/*
 * Simple data holders for the project configuration screens: a caption with an integer option
 * value, a caption with its tab frame control, and an option paired with its behaviour. Each
 * constructor only stores its arguments. The fields are public and writable, so the read-only
 * properties of OptionSettingConfig do not stop callers from changing m_Option or m_Behaviour.
 */
using System.Windows.Forms;
using ZalriLio.SQLToolsUI.ProjectConfiguration;
using ZalriLio.SQLToolsUI.ProjectConfiguration.Options;
using ZalriLio.SQLToolsUI.Projects;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    public class ProjectHeaderOption
    {
        public string m_Caption;
        public int m_OptionValue;

        public ProjectHeaderOption(string caption, int optionValue)
        {
            m_Caption = caption;
            m_OptionValue = optionValue;
        }
    }

      public class ProjectConfigurationTab
    {
        public string m_Caption;
        public ProjectConfiguration.ProjectConfigTabsFrame m_TabControl;

        public ProjectConfigurationTab(string caption, ProjectConfiguration.ProjectConfigTabsFrame tabControl)
        {
            m_Caption = caption;
            m_TabControl = tabControl;
        }
    }

    public class OptionSettingConfig
    {
        public IOption m_Option;
        public OptionBehaviour m_Behaviour;

        public OptionSettingConfig(IOption o, OptionBehaviour behav)
        {
            m_Option = o;
            m_Behaviour = behav;
        }

        public IOption Option
        {
            get { return m_Option; }
        }

        public OptionBehaviour OptionBehaviour
        {
            get { return m_Behaviour;}
        }
    }	
}
