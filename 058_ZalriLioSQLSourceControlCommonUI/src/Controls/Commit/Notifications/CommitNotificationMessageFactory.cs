/*
 * Gathers the notification controls for a commit view from four injected sub-factories, each
 * handed either the list of differences or the push callback. CreateCommitNotifications drives a
 * lazy iterator that calls the sub-factories in a fixed order, drops the nulls they return when
 * they have nothing to show, and sorts the rest by notification type in descending order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;


namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications
{
	internal class CommitNotificationMessageFactory : ICommitNotificationMessageFactory
	{
		private readonly IPollingQueryNotificationFactory m_PollingQueryNotificationFactory;
		private readonly IUnpushedCommitsNotificationFactory m_UnpushedCommitsNotificationFactory;
		private readonly IMigrationScriptNeededNotificationFactory m_MigrationScriptNeededNotificationFactory;
		private readonly IMigrationsFormatUpgradeNotificationFactory m_MigrationsFormatUpgradeNotificationFactory;

		public CommitNotificationMessageFactory(IPollingQueryNotificationFactory pollingQueryNotificationFactory,
			IUnpushedCommitsNotificationFactory unpushedCommitsNotificationFactory, IMigrationScriptNeededNotificationFactory migrationScriptNeededNotificationFactory,
			IMigrationsFormatUpgradeNotificationFactory migrationsFormatUpgradeNotificationFactory)
		{
			// Each dependency is checked up front, so a missing sub-factory fails at construction
			// rather than later, when the notifications are enumerated.
			if (pollingQueryNotificationFactory == null)
				throw new ArgumentNullException(nameof(pollingQueryNotificationFactory));
			if (unpushedCommitsNotificationFactory == null)
				throw new ArgumentNullException(nameof(unpushedCommitsNotificationFactory));
			if (migrationScriptNeededNotificationFactory == null)
				throw new ArgumentNullException(nameof(migrationScriptNeededNotificationFactory));
			if (migrationsFormatUpgradeNotificationFactory == null)
				throw new ArgumentNullException(nameof(migrationsFormatUpgradeNotificationFactory));

			m_PollingQueryNotificationFactory = pollingQueryNotificationFactory;
			m_UnpushedCommitsNotificationFactory = unpushedCommitsNotificationFactory;
			m_MigrationScriptNeededNotificationFactory = migrationScriptNeededNotificationFactory;
			m_MigrationsFormatUpgradeNotificationFactory = migrationsFormatUpgradeNotificationFactory;
		}

		/// <summary>
		/// The result is deferred: no sub-factory runs until the caller enumerates it, and every
		/// enumeration calls all four again and builds new controls. OrderByDescending is a stable
		/// sort, so controls of equal type keep the order in which they are yielded below.
		/// </summary>
		public IEnumerable<CommitNotificationControl> CreateCommitNotifications(IList<IDifference> changes, Action pushChanges)
		{
			return CreateCommitAlertsInner(changes, pushChanges).Where(control => control != null).OrderByDescending(c => c.NotificationType);
		}

		/// <summary>
		/// Yields one entry per sub-factory, nulls included, and leaves the filtering to the
		/// caller.
		/// </summary>
		private IEnumerable<CommitNotificationControl> CreateCommitAlertsInner(IList<IDifference> changes, Action pushChanges)
		{
			yield return m_PollingQueryNotificationFactory.CreateNotification(changes);
			yield return m_UnpushedCommitsNotificationFactory.CreateNotification(pushChanges);
			yield return m_MigrationScriptNeededNotificationFactory.CreateNotification(changes);
			yield return m_MigrationsFormatUpgradeNotificationFactory.CreateNotification(changes);
		}
	}
}
