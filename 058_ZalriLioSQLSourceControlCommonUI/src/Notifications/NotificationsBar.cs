/*
 * Shows the tracker's active notification as a themed bar with one optional web link, and hides
 * the bar when no notification is active. After construction the bar stays hidden until Initialize
 * supplies the tracker and parser, subscribes to change events and shows the current notification.
 * Each change is moved onto the UI thread with Invoke and goes through
 * SetCurrentlyShowingNotification, which skips repeats and then applies the message, theme and DPI
 * layout. The close button opens a menu whose two items dismiss the notification through the
 * tracker, differing only in the flag they pass.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Analytics.Notifications;
using ZalriLio.Honeycomb.Winforms.Drawing;

namespace ZalriLio.SQLSourceControl.CommonUI.Notifications
{
    internal class NotificationsBar : UserControl
    {
        private IActiveNotificationTracker m_ActiveNotificationTracker;
        /// <summary>
        /// Set by the first ScaleForDpi call, so menu item sizes are scaled once; later calls only
        /// re-place the close button.
        /// </summary>
        private bool m_IsScaledForDpi;
        private HyperlinkParser m_HyperlinkParser;
        /// <summary>
        /// Last notification applied, compared with Equals so an unchanged notification skips the
        /// work; null while the bar is hidden.
        /// </summary>
        private NotificationDetails m_CurrentlyShowingNotification;

        private IContainer components;
        private LinkLabel m_NotificationLabel;
        private PictureBox m_CloseButtonPictureBox;
        private ContextMenuStrip m_ContextMenuStrip;
        private ToolStripMenuItem remindToolStripMenuItem;
        private ToolStripMenuItem dontRemindMToolStripMenuItem;
        private ToolTip m_Tooltip;
        private PictureBox m_NotificationTypeIcon;

        public NotificationsBar()
        {
            InitializeComponent();

            m_ContextMenuStrip.Cursor = Cursors.Hand;
            Visible = false;
        }

        /// <summary>
        /// Must run before either menu item is clicked, because the click handlers call the
        /// tracker.
        /// </summary>
        internal void Initialize(IActiveNotificationTracker activeNotificationTracker, HyperlinkParser hyperlinkParser)
        {
            if (activeNotificationTracker == null)
                throw new ArgumentNullException("activeNotificationTracker");
            if (hyperlinkParser == null)
                throw new ArgumentNullException("hyperlinkParser");

            m_ActiveNotificationTracker = activeNotificationTracker;
            m_HyperlinkParser = hyperlinkParser;

            m_ActiveNotificationTracker.ActiveNotificationChanged += OnActiveNotificationChanged;
            // Shows whatever is active now instead of waiting for the next change event.
            ShowActiveMessage();
        }

        private void ShowActiveMessage()
        {
            SetCurrentlyShowingNotification(m_ActiveNotificationTracker.ActiveNotification);
        }

        private void OnActiveNotificationChanged(object sender, EventArgs e)
        {
            // Invoke runs the update on the control's UI thread and blocks the raising thread
            // until it completes.
            Invoke((MethodInvoker) ShowActiveMessage);
        }

        private void SetCurrentlyShowingNotification(NotificationDetails notification)
        {
            // Two nulls in a row also count as equal, so a repeated hide returns here.
            if (Equals(m_CurrentlyShowingNotification, notification))
                return;

            if (notification != null)
            {
                SetMessage(notification.Message);
                SetTheme(notification.Type == NotificationType.Warning ? NotificationTheme.Warning : NotificationTheme.Information);
                Show();
                ScaleForDpi();
            }
            else
                Hide();

            m_CurrentlyShowingNotification = notification;
        }

        private void SetMessage(string message)
        {
            // The parser yields display text, one link range and a URL; the URL is kept in Tag for
            // the click handler.
            var link = m_HyperlinkParser.Parse(message);
            m_NotificationLabel.Text = link.Text;
            m_NotificationLabel.LinkArea = new LinkArea(link.LinkStartPosition, link.LinkLength);
            m_NotificationLabel.Tag = link.Url;
        }

        private void SetTheme(NotificationTheme theme)
        {
            ForeColor = theme.ForeColor;
            m_ContextMenuStrip.ForeColor = theme.ForeColor;
            m_NotificationLabel.LinkColor = theme.ForeColor;
            BackColor = theme.BackColor;
            m_ContextMenuStrip.BackColor = theme.BackColor;
            m_NotificationTypeIcon.Image = theme.NotificationImage;
            m_CloseButtonPictureBox.Image = theme.CloseImage;
        }

        private void OnNotificationLabelLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Uri uri;
            // Only absolute http or https URLs are opened through Process.Start; a null Tag or any
            // other scheme leaves the click doing nothing.
            if (Uri.TryCreate(m_NotificationLabel.Tag as string, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                Process.Start(uri.AbsoluteUri);
        }

        private void OnCloseButtonPictureBoxClick(object sender, EventArgs e)
        {
            // Lines the menu's right edge up with the button's right edge, just below it: a
            // 25-pixel button and a 207-pixel menu give (-182, 25).
            var location = new Point(m_CloseButtonPictureBox.Width - m_ContextMenuStrip.Width,
                m_CloseButtonPictureBox.Height);
            m_ContextMenuStrip.Show(m_CloseButtonPictureBox, location);
        }

        private void OnRemindLaterClicked(object sender, EventArgs e)
        {
            // Passing false dismisses the notification without the flag the other menu item sets.
            m_ActiveNotificationTracker.DismissActiveNotification(false);
        }

        private void OnDoNotRemindAgainClicked(object sender, EventArgs e)
        {
            m_ActiveNotificationTracker.DismissActiveNotification(true);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            using (var pen = new Pen(HoneycombColors.Gray6))
            {
                // Draws a one-pixel line across the top edge after the normal background.
                e.Graphics.DrawLine(pen, new Point(0, 0), new Point(Width, 0));
            }
        }

        private void OnNotificationBarSizeChange(object sender, EventArgs e)
        {
            FixCloseButtonPossition();
        }

        private void ScaleForDpi()
        {
            if (m_IsScaledForDpi)
            {
                FixCloseButtonPossition();
                return;
            }
            m_IsScaledForDpi = true;

            remindToolStripMenuItem.Size = DrawingUtils.ScaleForDpi(remindToolStripMenuItem.Size);
            dontRemindMToolStripMenuItem.Size = DrawingUtils.ScaleForDpi(dontRemindMToolStripMenuItem.Size);

            var scaledYPosition = DrawingUtils.ScaleForDpiInverse(m_CloseButtonPictureBox.Location.Y);
            // The X set here is replaced by FixCloseButtonPossition below, which uses the same
            // formula.
            m_CloseButtonPictureBox.Location = new Point(Width - 45, scaledYPosition);

            DrawingUtils.ScaleForDpi(m_NotificationTypeIcon.Size);

            FixCloseButtonPossition();
        }

        private void FixCloseButtonPossition()
        {
            // Puts the button 45 pixels in from the right edge and keeps its Y, so a width of 933
            // gives X 888.
            m_CloseButtonPictureBox.Location = new Point(Width - 45, m_CloseButtonPictureBox.Location.Y);
        }

        protected override void Dispose(bool disposing)
        {
            // The null check covers a bar that was never initialized; unsubscribing stops the
            // tracker calling a disposed control.
            if (disposing && m_ActiveNotificationTracker != null)
                m_ActiveNotificationTracker.ActiveNotificationChanged -= OnActiveNotificationChanged;
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The menu and tooltip are created with components, so Dispose releases them along with
        /// it.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(NotificationsBar));
            m_NotificationLabel = new LinkLabel();
            m_CloseButtonPictureBox = new PictureBox();
            m_ContextMenuStrip = new ContextMenuStrip(components);
            remindToolStripMenuItem = new ToolStripMenuItem();
            dontRemindMToolStripMenuItem = new ToolStripMenuItem();
            m_Tooltip = new ToolTip(components);
            m_NotificationTypeIcon = new PictureBox();
            ((ISupportInitialize) m_CloseButtonPictureBox).BeginInit();
            m_ContextMenuStrip.SuspendLayout();
            ((ISupportInitialize) m_NotificationTypeIcon).BeginInit();
            SuspendLayout();

            m_NotificationLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_NotificationLabel.AutoEllipsis = true;
            m_NotificationLabel.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_NotificationLabel.Location = new Point(33, 11);
            m_NotificationLabel.Margin = new Padding(4, 0, 4, 0);
            m_NotificationLabel.Name = "m_NotificationLabel";
            m_NotificationLabel.Size = new Size(867, 18);
            m_NotificationLabel.TabIndex = 0;
            m_NotificationLabel.TabStop = true;
            m_NotificationLabel.Text = "[notification text]";
            m_NotificationLabel.LinkClicked += OnNotificationLabelLinkClicked;

            m_CloseButtonPictureBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            m_CloseButtonPictureBox.Cursor = Cursors.Hand;
            m_CloseButtonPictureBox.Image = (Image) resources.GetObject("m_CloseButtonPictureBox.Image");
            m_CloseButtonPictureBox.Location = new Point(908, 10);
            m_CloseButtonPictureBox.Margin = new Padding(4, 0, 4, 0);
            m_CloseButtonPictureBox.Name = "m_CloseButtonPictureBox";
            m_CloseButtonPictureBox.Size = new Size(25, 25);
            m_CloseButtonPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            m_CloseButtonPictureBox.TabIndex = 1;
            m_CloseButtonPictureBox.TabStop = false;
            m_Tooltip.SetToolTip(m_CloseButtonPictureBox, "Dismiss");
            m_CloseButtonPictureBox.Click += OnCloseButtonPictureBoxClick;

            m_ContextMenuStrip.ImageScalingSize = new Size(20, 20);
            m_ContextMenuStrip.Items.AddRange(new ToolStripItem[] { remindToolStripMenuItem, dontRemindMToolStripMenuItem });
            m_ContextMenuStrip.Name = "m_ContextMenuStrip";
            m_ContextMenuStrip.RenderMode = ToolStripRenderMode.System;
            m_ContextMenuStrip.ShowImageMargin = false;
            m_ContextMenuStrip.Size = new Size(207, 48);

            remindToolStripMenuItem.AutoSize = false;
            remindToolStripMenuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            remindToolStripMenuItem.Name = "remindToolStripMenuItem";
            remindToolStripMenuItem.Size = new Size(171, 22);
            remindToolStripMenuItem.Text = "Remind me later";
            remindToolStripMenuItem.ToolTipText = "You will be reminded next time you start SQL Source Control";
            remindToolStripMenuItem.Click += OnRemindLaterClicked;

            dontRemindMToolStripMenuItem.AutoSize = false;
            dontRemindMToolStripMenuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            dontRemindMToolStripMenuItem.Name = "dontRemindMToolStripMenuItem";
            dontRemindMToolStripMenuItem.Size = new Size(171, 22);
            dontRemindMToolStripMenuItem.Text = "Don't remind me again";
            dontRemindMToolStripMenuItem.ToolTipText = "You will not be reminded again";
            dontRemindMToolStripMenuItem.Click += OnDoNotRemindAgainClicked;

            m_NotificationTypeIcon.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            m_NotificationTypeIcon.Cursor = Cursors.Default;
            m_NotificationTypeIcon.Image = (Image) resources.GetObject("m_NotificationTypeIcon.Image");
            m_NotificationTypeIcon.Location = new Point(4, 10);
            m_NotificationTypeIcon.Margin = new Padding(4, 0, 4, 0);
            m_NotificationTypeIcon.Name = "m_NotificationTypeIcon";
            m_NotificationTypeIcon.Size = new Size(25, 25);
            m_NotificationTypeIcon.SizeMode = PictureBoxSizeMode.CenterImage;
            m_NotificationTypeIcon.TabIndex = 2;
            m_NotificationTypeIcon.TabStop = false;

            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_NotificationTypeIcon);
            Controls.Add(m_CloseButtonPictureBox);
            Controls.Add(m_NotificationLabel);
            Margin = new Padding(4);
            Name = "NotificationsBar";
            Size = new Size(933, 41);
            SizeChanged += OnNotificationBarSizeChange;
            ((ISupportInitialize) m_CloseButtonPictureBox).EndInit();
            m_ContextMenuStrip.ResumeLayout(false);
            ((ISupportInitialize) m_NotificationTypeIcon).EndInit();
            ResumeLayout(false);
        }
    }
}
