/*
 * Shows commit-complete or commit-failed toasts, deferring both the decision and the display
 * through an IDelayedInvoker. When the deferred action runs, it reads the selected tab and the
 * current database connection. Only then does it decide whether to close any open toast and show a
 * new one built by the factory.
 */
namespace ZalriLio.SQLSourceControl.CommonUI
{
	using System;
	using ZalriLio.SQLSourceControl.CommonUI.Events;
	using ZalriLio.SQLSourceControl.CommonUI.Forms;
	using ZalriLio.SQLSourceControl.CommonUI.Tabs;
	using ZalriLio.SQLSourceControl.Engine.Diff.Interfaces;
	using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
	using ZalriLio.SQLSourceControl.UI.Services.Tabs;

	class ToastController : IToastController
	{
		private readonly IToastControlFactory m_ToastControlFactory;
		private readonly IDelayedInvoker m_DelayedInvoker;
		private readonly ITabSelector m_TabSelector;
		private readonly IEventAggregator m_Aggregator;
		private readonly IDatabaseViewController m_DatabaseViewController;

		public ToastController(IToastControlFactory toastControlFactory,
			IDelayedInvoker delayedInvoker,
			ITabSelector tabSelector,
			IEventAggregator aggregator,
			IDatabaseViewController databaseViewController)
		{
			if (toastControlFactory == null) throw new ArgumentNullException("toastControlFactory");
			if (delayedInvoker == null) throw new ArgumentNullException("delayedInvoker");
			if (tabSelector == null) throw new ArgumentNullException("tabSelector");
			if (aggregator == null) throw new ArgumentNullException("aggregator");
			if (databaseViewController == null) throw new ArgumentNullException("databaseViewController");

			m_ToastControlFactory = toastControlFactory;
			m_DelayedInvoker = delayedInvoker;
			m_TabSelector = tabSelector;
			m_Aggregator = aggregator;
			m_DatabaseViewController = databaseViewController;
		}

		public void ShowCommitCompleteToast(IDatabaseConnection connection)
		{
			ShowToastIfNecessary(Tab.Commit, connection,
				() => m_ToastControlFactory.CreateCommitCompleteControl(connection));
		}

		public void ShowCommitFailedToast(IDatabaseConnection connection)
		{
			ShowToastIfNecessary(Tab.Commit, connection,
				() => m_ToastControlFactory.CreateCommitFailedControl(connection));
		}

		private void ShowToastIfNecessary(Tab tabToDisplay,
			IDatabaseConnection databaseConnection,
			Func<IToastNotification> toastMaker)
		{
			// Everything, including the tab and connection checks, runs later. The state used is
			// the state at run time, not at call time, and the toast is only built if it will be
			// shown.
			m_DelayedInvoker.BeginInvoke(() =>
			{
				var currentlySelectedTab = m_TabSelector.GetCurrentlySelectedTab();
				IDatabaseConnection currentDatabaseConnection;
				// True when there is no current connection or it differs from the toast's
				// connection. For example, with the Commit tab selected on connection A, a toast
				// for connection B is still shown, while one for A is not.
				var isSameConnection = !m_DatabaseViewController.TryGetCurrentDatabaseConnection(out currentDatabaseConnection) ||
				                       !currentDatabaseConnection.Equals(databaseConnection);
				// If the user is already on the tab that the toast is about, suppress it
				if (tabToDisplay != currentlySelectedTab || isSameConnection)
				{
					// A CloseToast message is sent before the new toast is shown, so any previous
					// toast is asked to close first.
					m_Aggregator.SendMessage(new CloseToast());
					toastMaker().Show();
				}
			}
			);
		}
	}
}
