/*
 * A header strip of six tab buttons that both drives and mirrors tab selection through an
 * ITabSelector. Clicking a button looks up its Tab, asks the selector to select it, and then runs
 * a license check. State changes reported by the selector are mapped back to the matching button
 * and restyled. Initialize must run before any click or state change, because both handlers use
 * the services it stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Properties;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.UI.Services.Licensing;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;

namespace ZalriLio.SQLSourceControl.CommonUI.Tabs
{
    public partial class TabHeaderControl : UserControl
    {
        private ITabSelector m_TabSelector;
        private TabButtonStyler m_ButtonStyler;
        private LicenseChecker m_LicenseChecker;
        private Dictionary<Button, Tab> m_TabLookup;

        public TabHeaderControl()
        {
            InitializeComponent();
            // Only five captions are replaced from the resource strings, so the pre and post
            // scripts button keeps its designer text.
            m_CommitButton.Text = UiStrings.ToCommitTabName;
            m_GetLatestButton.Text = UiStrings.ToRetrieveTabName;
            m_MigrationsButton.Text = UiStrings.MigrationsTabName;
            m_LockingButton.Text = UiStrings.LockingTabName;
            m_SetupButton.Text = UiStrings.SetupTabName;
            // This must run after InitializeComponent, because the dictionary keys are the button
            // instances it creates.
            SetTabIds();
        }

        private void SetTabIds()
        {
            // This map is the only link between buttons and Tab values: clicks look it up by key,
            // and state changes search it by value.
            m_TabLookup = new Dictionary<Button, Tab>
            {
                {m_CommitButton, Tab.Commit},
                {m_GetLatestButton, Tab.Retrieve},
                {m_MigrationsButton, Tab.Migrations},
                {m_PrePostScriptsButton, Tab.PrePostScripts},
                {m_LockingButton, Tab.Locking},
                {m_SetupButton, Tab.Setup},
            };
        }

        internal void Initialize(ITabSelector tabSelector, TabButtonStyler buttonStyler, LicenseChecker licenseChecker)
        {
            if (tabSelector == null)
                throw new ArgumentNullException("tabSelector");
            if (buttonStyler == null)
                throw new ArgumentNullException("buttonStyler");
            if (licenseChecker == null)
                throw new ArgumentNullException("licenseChecker");

            m_TabSelector = tabSelector;
            // The handler is only attached here, so any state change raised before Initialize is
            // never shown on the buttons.
            m_TabSelector.TabStateChanged += OnTabStateChanged;
            m_ButtonStyler = buttonStyler;
            m_LicenseChecker = licenseChecker;
        }

        private void OnTabStateChanged(object sender, TabStateChangedEventArgs e)
        {
            // None and LicenseMessage have no button; SingleOrDefault still throws for a tab with two.
            var button = m_TabLookup.SingleOrDefault(p => p.Value == e.Tab).Key;
            // A tab with no button in the map gives a null key and is ignored.
            if (button == null)
                return;
            m_ButtonStyler.StyleButton(button, e.State);
        }

        private void SwitchTab(object sender, EventArgs e)
        {
            var button = (Button) sender;
            // The sender is one of the six buttons wired to SwitchTab in the designer, so both the
            // cast and the lookup find a match.
            var tab = m_TabLookup[button];
            m_TabSelector.SelectTab(tab);
            // The license check runs after every switch, with the argument false.
            m_LicenseChecker.CheckLicense(false);
        }
    }
}
