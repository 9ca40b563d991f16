/*
 * Creates one commit notification control around a push action supplied by the caller.
 */
using System;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications;

internal interface IUnpushedCommitsNotificationFactory
{
    CommitNotificationControl CreateNotification(Action pushChangesAction);
}
