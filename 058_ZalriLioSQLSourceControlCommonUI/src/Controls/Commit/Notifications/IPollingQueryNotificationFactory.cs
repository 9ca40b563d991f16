/*
 * Builds one commit notification control from differences; unlike its sibling factories it accepts
 * any IEnumerable, not just an IList.
 */
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications;

internal interface IPollingQueryNotificationFactory
{
    CommitNotificationControl CreateNotification(IEnumerable<IDifference> changes);
}
