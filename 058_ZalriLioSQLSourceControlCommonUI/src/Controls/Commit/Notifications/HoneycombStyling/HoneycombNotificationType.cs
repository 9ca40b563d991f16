/*
 * Five notification kinds; Default is first and so is the zero value.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications.HoneycombStyling;

public enum HoneycombNotificationType
{
    Default,
    Success,
    Info,
    Warning,
    Error
}
