/*
 * Same shape as the migration-script-needed factory: one commit notification control built from an
 * IList of differences.
 */
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications;

internal interface IMigrationsFormatUpgradeNotificationFactory
{
    CommitNotificationControl CreateNotification(IList<IDifference> differences);
}
