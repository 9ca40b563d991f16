/*
 * Turns an IList of differences into one commit notification control; the sibling polling-query
 * factory accepts any IEnumerable instead.
 */
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications;

internal interface IMigrationScriptNeededNotificationFactory
{
    CommitNotificationControl CreateNotification(IList<IDifference> changes);
}
