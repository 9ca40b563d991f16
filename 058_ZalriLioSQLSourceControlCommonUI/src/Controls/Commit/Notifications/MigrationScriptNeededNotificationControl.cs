/*
 * Warning notification about changes that might lose data, with a link to a page on the subject.
 */
using System.Diagnostics;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications.HoneycombStyling;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.Resources.CommonUI.Urls;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications;

public partial class MigrationScriptNeededNotificationControl : CommitNotificationControl
{
    public MigrationScriptNeededNotificationControl()
    {
        InitializeComponent();

        // The icon follows NotificationType, so overriding that property also changes the image.
        m_Icon.Image = HoneycombStyle.GetImage(NotificationType);
        m_MessageLabel.Text = UiStrings.CommitNotification_DataLossWarning;
        m_LearnMore.LinkClicked += LearnMoreLinkClicked;
    }

    public override HoneycombNotificationType NotificationType =>
        HoneycombNotificationType.Warning;

    private void LearnMoreLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        // Marks the link visited before handing the versioned URL to Process.Start.
        m_LearnMore.LinkVisited = true;
        Process.Start(VersionedUrls.ChangesMightCauseDataLossPage);
    }
}
