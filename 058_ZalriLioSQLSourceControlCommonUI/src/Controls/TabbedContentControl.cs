/*
 * Hosts six tab panels in one tab control and switches between them when an external tab selector
 * reports a change, or hides them all behind a message label. The constructor maps each Tab value
 * to its designer panel. Initialize must then be called once: it stores the services, subscribes
 * to the selector's TabStateChanged event and fills each panel with content built by the factory.
 * When a tab becomes active, the old tab is announced as closed, the panel is switched and the new
 * tab is broadcast through the event aggregator.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.CommonUI.Tabs;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
	public partial class TabbedContentControl : UserControl
	{
		/// <summary>
		/// Maps each Tab to its panel; OnTabStateChanged ignores the tab-like states without one.
		/// </summary>
		private readonly Dictionary<Tab, Control> m_TabLookup;
		
		private IEventAggregator m_EventAggregator;
        private IUpdatesChecker m_UpdatesChecker;
		private ITabSelector m_TabSelector;
		private Tab m_SelectedTab;


		public TabbedContentControl()
		{
			InitializeComponent();
            m_TabLookup = new Dictionary<Tab, Control>
                              {
                                  { Tab.Commit, m_CommitTab },
                                  { Tab.GetLatest, m_GetLatestTab },
                                  { Tab.Migrations, m_MigrationsTab },
                                  { Tab.PrePostScripts, m_PrePostScriptsTab },
                                  { Tab.Locking, m_LockingTab },
                                  { Tab.Setup, m_SetupTab }
                              };
			// Starts as Setup, so the first switch has a recorded tab to deselect.
			m_SelectedTab = Tab.Setup;
		}

		internal void Initialize(IEventAggregator eventAggregator, IUpdatesChecker updatesChecker, IWinFormsTabFactory winFormsTabFactory, 
            ITabSelector tabSelector, bool objectLockingEnabled)
		{
			if (eventAggregator == null) throw new ArgumentNullException("eventAggregator");
			if (updatesChecker == null) throw new ArgumentNullException("updatesChecker");
			if (winFormsTabFactory == null) throw new ArgumentNullException("winFormsTabFactory");
            if (tabSelector == null) throw new ArgumentNullException("tabSelector");

			m_EventAggregator = eventAggregator;
		    m_UpdatesChecker = updatesChecker;
            m_TabSelector = tabSelector;
		    m_TabSelector.TabStateChanged += OnTabStateChanged;

            m_CommitTab.Controls.Add(winFormsTabFactory.CreateCommitTab());
            m_GetLatestTab.Controls.Add(winFormsTabFactory.CreateGetLatestTab());
            m_MigrationsTab.Controls.Add(winFormsTabFactory.CreateMigrationsTab());
            m_PrePostScriptsTab.Controls.Add(winFormsTabFactory.CreatePrePostScriptsTab());
            // When locking is disabled, the locking panel gets no content and is hidden instead.
            CreateLockingTab(winFormsTabFactory, objectLockingEnabled);
            m_SetupTab.Controls.Add(winFormsTabFactory.CreateSetupTab());           
		}

        private void CreateLockingTab(IWinFormsTabFactory tabFactory, bool objectLockingEnabled)
        {
            if (objectLockingEnabled)
                m_LockingTab.Controls.Add(tabFactory.CreateLockingTab());

            m_LockingTab.Visible = objectLockingEnabled;
        }

		public void ClearMessage()
		{
			// ClearMessage and ShowMessage toggle the tab control and the label in opposite
			// directions, so exactly one of them is visible after either call.
			m_TabControl.Visible = true;
			m_MessageLabel.Visible = false;
		}

		public void ShowMessage(string message)
		{
			m_TabControl.Visible = false;
			m_MessageLabel.Text = message;
			m_MessageLabel.Visible = true;
		}

        private void OnTabStateChanged(object sender, TabStateChangedEventArgs e)
        {
            // None and LicenseMessage have no panel (the main pane's start selects None).
            if (!m_TabLookup.TryGetValue(e.Tab, out var tabControl))
                return;
            // A switch happens only when a tab is reported Active and its panel is not already
            // selected; other states and repeats for the current panel do nothing. For example,
            // Commit becoming active while Setup is shown sends CloseMessage, selects the Commit
            // panel, runs an update check and broadcasts Tab.Commit.
            if (e.State == TabState.Active && (m_TabControl.SelectedTab != tabControl))
            {
                OnTabDeselected(m_SelectedTab);
                m_TabControl.SelectTab(tabControl);
                OnTabSelected(e.Tab);
            }
        }

		private void OnTabSelected(Tab tab)
		{
            // Only the Commit and Get Latest tabs start an update check when selected.
            if (tab == Tab.Commit || tab == Tab.GetLatest)
            {
                m_UpdatesChecker.CheckForUpdates(false);
            }

            // The tab is recorded before the broadcast, so the next switch deselects this one.
            m_SelectedTab = tab;
            m_EventAggregator.SendMessage(tab);
		}

		private void OnTabDeselected(Tab tab)
		{
			// The message does not name the tab being left, so listeners get the same CloseMessage
			// whichever tab it was.
			m_EventAggregator.SendMessage(UI.Services.Models.MessageType.CloseMessage);
		}
	}
}
