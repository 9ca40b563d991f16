/*
 * Immutable event data naming the tab whose state TabSelector.SetTabState just wrote, together
 * with that new state.
 */
using System;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;

namespace ZalriLio.SQLSourceControl.CommonUI.Tabs
{
	public sealed class TabStateChangedEventArgs : EventArgs
	{
		private readonly Tab m_Tab;
		private readonly TabState m_State;

		public Tab Tab { get { return m_Tab; } }
		public TabState State { get { return m_State;  } }

		public TabStateChangedEventArgs(Tab tab, TabState state)
		{
			m_Tab = tab;
			m_State = state;
		}
	}
}
