/*
 * Holds the main window's persisted state: difference panel height, filter panel visibility and
 * find history under the "UI" key. Form size, position and window state are stored separately
 * under "UIFormLayout". The service registers with the event aggregator at construction, and on
 * ApplicationShuttingDown it saves the layout of the main form's DialogParent. LoadFormLayout is
 * the read side and falls back to a fresh layout when nothing usable loads.
 */
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared.Events;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.Shared.Controls;
using ZalriLio.SqlServer.SharedGUI.Forms.MainForm;
using ZalriLio.SqlServer.SharedGUI.Utils.Settings;

namespace ZalriLio.SqlServer.SharedGUI.Services.Settings
{
    /// <summary>
    /// Also listens for ApplicationShuttingDown, so the main form's layout is saved without any
    /// caller asking.
    /// </summary>
    internal class MainFormSettingsService : IMainFormSettingsService, IListener<ApplicationShuttingDown>
    {
        private readonly IntSetting m_DifferencePanelHeight;
        private readonly BoolSetting m_FilterPanelVisible;
        private readonly StringArraySetting m_FindHistory;
        private readonly string m_FormLayoutRoot;
        private readonly IMainForm m_MainForm;

        public MainFormSettingsService(IApplicationDetailsService applicationDetailsService, IMainForm mainForm,
            IEventAggregator eventAggregator)
        {
            m_MainForm = mainForm;

            m_FormLayoutRoot = applicationDetailsService.GetRegistryKey("UIFormLayout");
            var uiRoot = applicationDetailsService.GetRegistryKey("UI");

            // A panel height of 190 is the default given to the setting.
            m_DifferencePanelHeight = new IntSetting(uiRoot, "DifferencePanelHeight", 190);
            m_FilterPanelVisible = new BoolSetting(uiRoot, "FilterPanelVisible", false);
            // The find history defaults to an empty array rather than null.
            m_FindHistory = new StringArraySetting(uiRoot, "ProjectFindHistory", new string[0]);

            // Registration happens in the constructor, so the shutdown save is in place for any
            // constructed instance.
            eventAggregator.AddListener<ApplicationShuttingDown>(this);
        }

        public void OnNext(ApplicationShuttingDown message)
        {
            SaveFormLayout(m_MainForm.DialogParent);
        }

        public int DifferencePanelHeight
        {
            get { return m_DifferencePanelHeight.Value; }
            set { m_DifferencePanelHeight.Value = value; }
        }

        public bool FilterPanelVisible
        {
            get { return m_FilterPanelVisible.Value; }
            set { m_FilterPanelVisible.Value = value; }
        }

        public string[] FindHistory
        {
            get { return m_FindHistory.Value; }
            set { m_FindHistory.Value = value; }
        }

        public void SaveFormLayout(Form form)
        {
            // Size, location and window state are assigned from the form after construction, so
            // these three values are what gets persisted.
            var formLayout = new FormLayout(form)
            {
                Size = form.Size,
                Location = form.Location,
                WindowState = form.WindowState
            };
            formLayout.PersistToRegistry(m_FormLayoutRoot, true);
        }

        public void LoadFormLayout(Form form)
        {
            FormLayout formLayout = null;
            try
            {
                formLayout = FormLayout.LoadFromRegistry(m_FormLayoutRoot, true, form);
            }
            catch
            {
                // Don't worry if the form layout doesn't load properly. We just won't use it then.
            }

            // The layout is null when loading threw or returned nothing, and SavedOK is false for
            // an incomplete save. In either case a layout built from the form itself is used, so
            // RestoreLayout is called every time.
            if (formLayout == null || !formLayout.SavedOK)
            {
                formLayout = new FormLayout(form);
            }
            formLayout.RestoreLayout(form);
        }
    }
}
