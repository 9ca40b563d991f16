/*
 * Information notification saying that a push will create an upstream branch, with a Push button
 * that runs a callback supplied by the owner.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications.HoneycombStyling;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications;

public partial class PushToCreateUpstreamNotificationControl : CommitNotificationControl
{
    private Action m_PushButtonClick;

    public PushToCreateUpstreamNotificationControl()
    {
        InitializeComponent();

        m_Icon.Image = HoneycombStyle.GetImage(NotificationType);
        m_MessageLabel.Text = UiStrings.PushWillCreateAnUpstreamBranchMessage;
        m_PushButton.Text = UiStrings.PushWillCreateAnUpstreamBranchButtonText;
    }

    public override HoneycombNotificationType NotificationType =>
        HoneycombNotificationType.Info;

    /// <summary>
    /// Can be set at any time, because the button reads the current value on each click.
    /// </summary>
    public Action PushButtonClick
    {
        get => m_PushButtonClick;
        set => m_PushButtonClick = value;
    }

    private void PushButtonClicked(object sender, EventArgs e)
    {
        // With no callback set, a click does nothing.
        m_PushButtonClick?.Invoke();
    }
}
