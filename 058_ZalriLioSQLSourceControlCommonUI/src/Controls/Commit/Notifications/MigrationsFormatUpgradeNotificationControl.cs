/*
 * Information notification about the migration script format upgrade; clicking the link in its
 * message opens the upgrade page through WebPageLoader.
 */
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications.HoneycombStyling;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.Resources.CommonUI.Urls;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications;

public partial class MigrationsFormatUpgradeNotificationControl : CommitNotificationControl
{
    public MigrationsFormatUpgradeNotificationControl()
    {
        InitializeComponent();

        // Every link in the message text raises LinkClicked, and each one opens the same upgrade
        // page.
        m_Icon.Image = HoneycombStyle.GetImage(NotificationType);
        m_MessageLabel.Text = UiStrings.CommitNotification_MigrationScriptFormatUpgradeText;
        m_MessageLabel.LinkClicked += MessageLabelClicked;
    }

    public override HoneycombNotificationType NotificationType =>
        HoneycombNotificationType.Info;

    private void MessageLabelClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        WebPageLoader.ShowWebPage(Urls.MigrationsFormatUpgrade);
    }
}
