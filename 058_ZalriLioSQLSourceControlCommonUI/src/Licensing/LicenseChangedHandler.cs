/*
 * Reacts to a license change by switching the tab selector between normal use and a single forced
 * license-message tab. In both cases it then broadcasts a LicenseChangedEvent carrying the same
 * license info.
 */
using System;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.CommonUI.Tabs;
using ZalriLio.SQLSourceControl.UI.Services.Events;
using ZalriLio.SQLSourceControl.UI.Services.Models;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;

namespace ZalriLio.SQLSourceControl.CommonUI.Licensing
{
    internal sealed class LicenseChangedHandler
    {
        private readonly ITabSelector m_TabSelector;
        private readonly IEventAggregator m_EventAggregator;

        /// <summary>
        /// Set each time an unlicensed change arrives and never cleared, so every later licensed
        /// change selects this tab again.
        /// </summary>
        private Tab? m_SelectedTabWhenDisabled;

        public LicenseChangedHandler(ITabSelector tabSelector, IEventAggregator eventAggregator)
        {
            if (tabSelector == null)
                throw new ArgumentNullException("tabSelector");
            if (eventAggregator == null)
                throw new ArgumentNullException("eventAggregator");
            
            m_TabSelector = tabSelector;
            m_EventAggregator = eventAggregator;
        }

        public void HandleLicenseChanged(LicenseInfo licenseInfo)
        {
            if (licenseInfo.IsCurrentlyLicensed)
            {
                m_TabSelector.ClearSingletonTab();
                
                if (m_SelectedTabWhenDisabled.HasValue)
                    m_TabSelector.SelectTab(m_SelectedTabWhenDisabled.Value);
            }
            else
            {
                // The current tab is saved before the license tab is forced, so it can be restored
                // when a licensed change arrives.
                m_SelectedTabWhenDisabled = m_TabSelector.GetCurrentlySelectedTab();
                m_TabSelector.SetSingletonTab(Tab.LicenseMessage);
            }

            var eventMessage = new LicenseChangedEvent(licenseInfo);
            m_EventAggregator.SendMessage(eventMessage);
        }
    }
}
