/*
 * Stacks commit notifications vertically. Each added notification is wrapped in a top-docked,
 * auto-sizing panel, and clearing disposes every panel along with its contents. The control itself
 * auto-sizes, so its height follows the notifications it holds.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications;

public class CommitNotificationsContainerControl : UserControl, ICommitNotificationsContainer
{
    private IContainer components;

    public CommitNotificationsContainerControl()
    {
        InitializeComponent();
    }

    public void ClearNotifications()
    {
        // Removes and disposes the panels, along with the notifications they hold.
        for (var i = Controls.Count - 1; i >= 0; i--)
        {
            // Disposing a child also takes it out of Controls, so walking from the end keeps the
            // remaining indices valid.
            Controls[i].Dispose();
        }
        Controls.Clear();
    }

    public void AddNotification(CommitNotificationControl commitNotification)
    {
        commitNotification.Dock = DockStyle.Fill; // Stop it growing to preferred size
        var panel = new Panel
                    {
                        Padding = new Padding(0, 0, 0, 2),
                        Dock = DockStyle.Top,
                        AutoSize = true,
                        AutoSizeMode = AutoSizeMode.GrowAndShrink
                    };
        panel.Controls.Add(commitNotification);
        Controls.Add(panel);
        // Index 0 is docked last, so the new panel sits below the earlier ones: add A, then B, and
        // A stays on top.
        Controls.SetChildIndex(panel, 0);

        // To avoid a worrying rendering bug where notifications are still showing
        // when cleared, but don't have their borders/shadows drawn correctly.
        commitNotification.Invalidate();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        SuspendLayout();
        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Margin = new Padding(0, 3, 0, 3);
        Name = "CommitNotificationsContainerControl";
        Padding = new Padding(0, 3, 0, 0);
        Size = new Size(0, 3);
        ResumeLayout(false);
    }
}
