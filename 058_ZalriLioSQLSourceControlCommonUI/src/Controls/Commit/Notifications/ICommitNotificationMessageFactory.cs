/*
 * Builds commit notification controls from a list of differences and a push callback. The result
 * is an IEnumerable, so enumerate it once, or copy it to a list if it is needed again.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications;

internal interface ICommitNotificationMessageFactory
{
    IEnumerable<CommitNotificationControl> CreateCommitNotifications(IList<IDifference> changes, Action pushChanges);
}
