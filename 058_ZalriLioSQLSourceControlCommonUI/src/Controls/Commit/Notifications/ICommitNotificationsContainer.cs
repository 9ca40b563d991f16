/*
 * Holds commit notification controls: ClearNotifications empties the container and AddNotification
 * adds one control per call.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications;

internal interface ICommitNotificationsContainer
{
    void ClearNotifications();

    void AddNotification(CommitNotificationControl commitNotification);
}
