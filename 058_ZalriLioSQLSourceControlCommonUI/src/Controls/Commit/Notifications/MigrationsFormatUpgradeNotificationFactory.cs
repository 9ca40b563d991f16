/*
 * Returns an upgrade notification when at least one selected difference has the
 * LegacyMigrationFormat change type. Unselected differences are ignored, and an empty or unmatched
 * list gives null.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications;

internal class MigrationsFormatUpgradeNotificationFactory : IMigrationsFormatUpgradeNotificationFactory
{
    public CommitNotificationControl CreateNotification(IList<IDifference> differences)
    {
        if (differences.Any(x => x.Selected && x.ChangeType == ChangeType.LegacyMigrationFormat))
        {
            return new MigrationsFormatUpgradeNotificationControl();
        }

        return null;
    }
}
