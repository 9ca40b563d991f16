/*
 * Rebuilds a notifications container from a list of changes. The injected factory builds the
 * notification controls, then the container is cleared and refilled in the order the factory
 * returns them.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications;

internal sealed class CommitNotificationsUiPopulator
{
    private readonly ICommitNotificationMessageFactory m_CommitNotificationMessageFactory;

    public CommitNotificationsUiPopulator(ICommitNotificationMessageFactory commitNotificationMessageFactory)
    {
        if (commitNotificationMessageFactory == null)
        {
            throw new ArgumentNullException("commitNotificationMessageFactory");
        }

        m_CommitNotificationMessageFactory = commitNotificationMessageFactory;
    }

    public void PopulateNotifications(ICommitNotificationsContainer commitWarningsPanelControl, IList<IDifference> changes, Action pushChangesCallback = null)
    {
        // Building happens before clearing, so if the factory throws, the notifications already
        // shown stay in place. The optional callback is only passed on to the factory.
        var warnings = m_CommitNotificationMessageFactory.CreateCommitNotifications(changes, pushChangesCallback);
        commitWarningsPanelControl.ClearNotifications();

        foreach (var commitNotification in warnings)
        {
            commitWarningsPanelControl.AddNotification(commitNotification);
        }
    }
}
