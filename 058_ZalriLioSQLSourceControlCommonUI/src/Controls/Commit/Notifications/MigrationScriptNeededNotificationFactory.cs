/*
 * Decides whether a commit needs the data-loss warning. It returns a
 * MigrationScriptNeededNotificationControl only when some change reports a data-loss message and a
 * current linked database can be found, and null otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Diff.Interfaces;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications;

internal class MigrationScriptNeededNotificationFactory : IMigrationScriptNeededNotificationFactory
{
    private readonly IViewController m_ViewController;

    public MigrationScriptNeededNotificationFactory(IViewController viewController)
    {
        if (viewController == null)
        {
            throw new ArgumentNullException("viewController");
        }

        m_ViewController = viewController;
    }

    public CommitNotificationControl CreateNotification(IList<IDifference> changes)
    {
        IMigrationsLinkedDatabaseDetails db;
        // Only object-id differences are checked, selected or not. Any stops at the first
        // data-loss message, and the linked database is looked up only after one is found. An
        // empty list gives null.
        if (changes.OfType<IDatabaseObjectIdDifference>().Any(difference => difference.TryGetDataLossMessage(out _))
            && m_ViewController.TryGetCurrentLinkedDatabase(out db))
        {
            return new MigrationScriptNeededNotificationControl();
        }

        return null;
    }
}
