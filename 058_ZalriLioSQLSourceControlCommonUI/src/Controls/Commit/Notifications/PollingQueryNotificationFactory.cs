/*
 * Turns the users associated with a set of changes into at most one information notification. The
 * users are grouped by state and checked in a fixed priority order: default trace problems first,
 * then polling-query problems, then changes made by someone other than the current user. The first
 * match picks the message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.User;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications;

internal class PollingQueryNotificationFactory : IPollingQueryNotificationFactory
{
    public CommitNotificationControl CreateNotification(IEnumerable<IDifference> changes)
    {
        // Returns null when no state calls for a message, so callers must expect to get no
        // notification.
        string pollingQueryWarningMessage = GetPollingQueryWarningMessage(changes.Select(diff => diff.AssociatedUser));

        if (pollingQueryWarningMessage == null)
        {
            return null;
        }

        return new CommitNotificationInformationControl
        {
            Message = pollingQueryWarningMessage
        };
    }

    private static string GetPollingQueryWarningMessage(IEnumerable<AssociatedUser> users)
    {
        // A lookup returns an empty group for a missing state, so the Success check below needs no
        // Contains test.
        var associatedUsers = users.ToLookup(u => u.State);

        // Priority example: with one user in DefaultTraceDisabled and another in
        // PollingQueryTimeout, the switched-off trace message wins.
        if (associatedUsers.Contains(AssociatedUserState.DefaultTraceNotSupported))
        {
            return UiStrings.DefaultTraceNotSupportedWarningText;
        }

        if (associatedUsers.Contains(AssociatedUserState.DefaultTraceNoRequiredPermissions))
        {
            return UiStrings.DefaultTracePermissionsWarningText;
        }

        if (associatedUsers.Contains(AssociatedUserState.DefaultTraceDisabled))
        {
            return UiStrings.DefaultTraceSwitchedOffWarningText;
        }

        if (associatedUsers.Contains(AssociatedUserState.PollingQueryTimeout))
        {
            return UiStrings.PollingQueryTimeoutWarningText;
        }

        if (associatedUsers.Contains(AssociatedUserState.PollingQueryPermissionsError))
        {
            return UiStrings.PollingQueryPermissionsWarningText;
        }

        if (associatedUsers[AssociatedUserState.Success].Any(u => !u.IsCurrentUser))
        {
            return UiStrings.CommitNotification_ChangesMadeBySomeoneElse;
        }

        return null;
    }
}
