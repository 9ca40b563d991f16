/*
 * Keeps one state per tab in a concurrent dictionary, starting with GetLatest selected, and raises
 * TabStateChanged for each state written through SetTabState. Selecting a tab moves the single
 * selection. A singleton tab disables every other visible tab, and clearing it returns selected
 * and disabled tabs to unselected.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;

namespace ZalriLio.SQLSourceControl.CommonUI.Tabs
{
	internal sealed class TabSelector : ITabSelector
	{
		private readonly ConcurrentDictionary<Tab, TabState> m_TabStates;

		public event EventHandler<TabStateChangedEventArgs> TabStateChanged;

		public TabSelector()
		{
			m_TabStates = new ConcurrentDictionary<Tab, TabState>(new Dictionary<Tab, TabState>
				{
					{ Tab.Objects, TabState.Unselected },
					{ Tab.Migrations, TabState.Unselected },
					{ Tab.PrePostScripts, TabState.Unselected },
					{ Tab.Locking, TabState.Unselected },
					{ Tab.Setup, TabState.Unselected },
					{ Tab.GetLatest, TabState.Selected },
					// No tab (the pane's start, the commit in progress) and the licence message.
					{ Tab.None, TabState.Unselected },
					{ Tab.LicenseMessage, TabState.Unselected },
				});
		}

		public Tab GetCurrentlySelectedTab()
		{
			var selectedTabs = m_TabStates
				.Where(p => p.Value == TabState.Selected)
				.ToList();

			// When no tab is selected, as after ClearSingletonTab, GetLatest is reported.
			return !selectedTabs.Any() ? Tab.GetLatest : selectedTabs.Single().Key;
		}

		public void SelectTab(Tab tab)
		{
			var tabState = m_TabStates[tab];
			if (tabState == TabState.Disabled || tabState == TabState.Hidden)
				return;
			
			var selectedTab = GetCurrentlySelectedTab();
			// The fallback can return GetLatest while it is not selected; this check keeps a
			// hidden or disabled GetLatest from being set to unselected.
			if (m_TabStates[selectedTab] == TabState.Selected)
				SetTabState(selectedTab, TabState.Unselected);
			SetTabState(tab, TabState.Selected);
		}

		public void HideTab(Tab tab)
		{
			SetTabState(tab, TabState.Hidden);
		}

		public void SetSingletonTab(Tab singletonTab)
		{
			SelectTab(singletonTab);
			// If the singleton is disabled or hidden, SelectTab ignores it, but the other visible
			// tabs are still disabled.
			TabsToProcess((tab, state) => tab != singletonTab && state != TabState.Hidden).ForEach(tab => SetTabState(tab, TabState.Disabled));
		}

		public void ClearSingletonTab()
		{
			// The singleton is set to unselected as well, so afterwards no tab is selected.
			TabsToProcess((tab, state) => state != TabState.Hidden && state != TabState.Unselected).ForEach(tab => SetTabState(tab, TabState.Unselected));
		}

		private List<Tab> TabsToProcess(Func<Tab, TabState, bool> predicate)
		{
			// ToList takes a snapshot of the keys before any SetTabState writes to the dictionary.
			return m_TabStates.Where(p => predicate(p.Key, p.Value)).Select(p => p.Key).ToList();
		}

		private void SetTabState(Tab tab, TabState state)
		{
			m_TabStates[tab] = state;
			// Copying the handler before the null check means an unsubscribe between the check and
			// the call cannot null it; the event fires even when the state is unchanged.
			var tabStateChanged = TabStateChanged;
			if (tabStateChanged == null)
			{
				return;
			}
			tabStateChanged(this, new TabStateChangedEventArgs(tab, state));
		}
	}
}
