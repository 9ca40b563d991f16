/*
 * Shows a banner of messages from the in-product notification service, any of which can be a
 * clickable link. CheckForNotifications builds the label text and its link ranges, then animates
 * the banner in if there is at least one message. The Remind Me button opens a RemindMeForm below
 * itself; the user's choice is passed to the service and the banner is animated out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.SqlServer.SharedGUI.Controls.Forms;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Controls
{
    internal class InProductNotificationBanner : UserControl
    {
        private readonly IInProductNotificationService m_InProductNotificationService;

        /// <summary>
        /// Holds the popup only while it is open. Its Closed handler resets this to null, so the
        /// next click builds a new popup.
        /// </summary>
        private RemindMeForm m_RemindMeForm;
        private System.ComponentModel.IContainer components;
        private Button m_RemindMe;
        private LinkLabel m_PrimaryMessage;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel m_InfoPanel;

        public InProductNotificationBanner(IInProductNotificationService inProductNotificationService)
        {
            m_InProductNotificationService = inProductNotificationService;

            InitializeComponent();
        }

        public void CheckForNotifications()
        {
            IList<Tuple<string, string>> notificationObject = m_InProductNotificationService.GetNotificationObject();

            // Links stay without underline unless at least one message carries a link target,
            // which switches the behaviour back to the default.
            m_PrimaryMessage.LinkBehavior = LinkBehavior.NeverUnderline;

            if (notificationObject.Count > 0)
            {
                // Link ranges are counted from zero, so they match the label only when it starts
                // empty. One space follows each message: a 12-character message and a second one
                // give links starting at 0 (length 12) and at 13.
                var startIndex = 0;
                foreach (Tuple<string, string> obj in notificationObject)
                {
                    // Newlines become single spaces, so the label shows one line and the offsets
                    // are counted on the text as it is drawn.
                    var text = obj.Item1.Replace(Environment.NewLine, " ");
                    m_PrimaryMessage.Text += text;

                    if (!string.IsNullOrEmpty(obj.Item2))
                    {
                        m_PrimaryMessage.Links.Add(startIndex, text.Length, obj.Item2);
                        m_PrimaryMessage.LinkBehavior = LinkBehavior.SystemDefault;
                    }

                    m_PrimaryMessage.Text += " ";
                    startIndex = startIndex + text.Length + 1; //+1 for added space
                }
                ContainerControlUtils.Animate(this, true);
            }
        }

        private void PrimaryLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // LinkData holds the message's second item. Any error while starting it is
                // swallowed, so the click then does nothing.
                Process.Start((string) e.Link.LinkData);
            }
            catch (Exception)
            {
            }
        }

        private void RemindMeClicked(object sender, EventArgs e)
        {
            if (m_RemindMeForm == null)
            {
                m_RemindMeForm = new RemindMeForm(m_RemindMe.Width, m_RemindMe.Height)
                {
                    StartPosition = FormStartPosition.Manual
                };

                m_RemindMeForm.RemindMeSet += (s, args) =>
                {
                    Close(m_RemindMeForm);

                    // Later defers and Never dismisses through the service, and both hide the
                    // banner; any other result only closes the popup.
                    switch (args.RemindMeResult)
                    {
                        case RemindMeForm.RemindMeResult.Later:
                            m_InProductNotificationService.DeferNotification();
                            Close(this);
                            break;
                        case RemindMeForm.RemindMeResult.Never:
                            m_InProductNotificationService.DismissNotification();
                            Close(this);
                            break;
                    }
                };

                m_RemindMeForm.Closed += (s, args) =>
                {
                    m_RemindMeForm = null;
                };
            }

            var location = PointToScreen(m_RemindMe.Location);
            // Right-aligns the popup with the button and places it just below. For example, a
            // button at screen (500, 100) sized 80x24 and a popup 200 wide give (380, 124).
            location.Offset(m_RemindMe.Width - m_RemindMeForm.Width, m_RemindMe.Height);
            m_RemindMeForm.Location = location;

            m_RemindMeForm.Show(this);
            m_RemindMeForm.Activate();
        }

        private void Close(ContainerControl containerControl)
        {
            ContainerControlUtils.Animate(containerControl, false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // ReSharper disable once InconsistentNaming
        private void InitializeComponent()
        {
            m_PrimaryMessage = new LinkLabel();
            tableLayoutPanel1 = new TableLayoutPanel();
            m_RemindMe = new Button();
            m_InfoPanel = new Panel();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 4;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.Controls.Add(m_InfoPanel, 0, 0);
            tableLayoutPanel1.Controls.Add(m_PrimaryMessage, 1, 0);
            tableLayoutPanel1.Controls.Add(m_RemindMe, 3, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.TabIndex = 0;
            tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.AutoSize = true;
            // 
            // m_InfoPanel
            // 
            m_InfoPanel.BackgroundImageLayout = ImageLayout.Zoom;
            m_InfoPanel.Dock = DockStyle.Fill;
            m_InfoPanel.Margin = new Padding(6, 0, 3, 0);
            m_InfoPanel.Name = "m_InfoPanel";
            m_InfoPanel.BackgroundImage = SharedGUI.Images.Helpers.HoneycombImageCache.GetImage(
                SharedGUI.Images.Helpers.HoneycombImage.warning_24x24,
                SharedGUI.Images.Helpers.Hue.Black
            );
            m_InfoPanel.Size = new Size(HoneycombFonts.BoldFont.Height + 3, HoneycombFonts.BoldFont.Height + 3);
            m_InfoPanel.TabIndex = 0;
            // 
            // m_PrimaryMessage
            // 
            m_PrimaryMessage.Anchor = AnchorStyles.Left;
            m_PrimaryMessage.AutoSize = true;
            m_PrimaryMessage.TextAlign = ContentAlignment.MiddleLeft;
            m_PrimaryMessage.Margin = new Padding(0);
            m_PrimaryMessage.Font = HoneycombFonts.BoldFont;
            m_PrimaryMessage.LinkColor = Color.Black;
            m_PrimaryMessage.ActiveLinkColor = Color.Black;
            m_PrimaryMessage.BorderStyle = BorderStyle.None;
            m_PrimaryMessage.AutoEllipsis = true;
            m_PrimaryMessage.Name = "m_PrimaryMessage";
            m_PrimaryMessage.LinkBehavior = LinkBehavior.SystemDefault;
            m_PrimaryMessage.TabIndex = 1;
            m_PrimaryMessage.LinkClicked += PrimaryLinkClicked;
            // 
            // m_RemindMe
            // 
            m_RemindMe.AutoSize = true;
            m_RemindMe.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            m_RemindMe.Dock = DockStyle.Fill;
            m_RemindMe.FlatAppearance.BorderSize = 0;
            m_RemindMe.FlatAppearance.MouseDownBackColor = HoneycombColors.Yellow3;
            m_RemindMe.FlatAppearance.MouseOverBackColor = HoneycombColors.Yellow3;
            m_RemindMe.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
            m_RemindMe.FlatStyle = FlatStyle.Flat;
            m_RemindMe.Margin = new Padding(0);
            m_RemindMe.Name = "m_RemindMe";
            m_RemindMe.Padding = new Padding(5, 0, 5, 0);
            m_RemindMe.Text = "REMIND ME";
            m_RemindMe.Image = SharedGUI.Images.Helpers.HoneycombImageCache.GetImage(
                SharedGUI.Images.Helpers.HoneycombImage.chevron_down_16x16,
                SharedGUI.Images.Helpers.Hue.Black
            );
            m_RemindMe.ImageAlign = ContentAlignment.MiddleRight;
            m_RemindMe.Font = HoneycombFonts.NormalFont;
            m_RemindMe.TextImageRelation = TextImageRelation.TextBeforeImage;
            m_RemindMe.UseVisualStyleBackColor = true;
            m_RemindMe.TabIndex = 2;
            m_RemindMe.TabStop = false;
            m_RemindMe.Click += RemindMeClicked;
            // 
            // UpdatesControl
            // 
            Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(254, 209, 0);
            ForeColor = Color.Black;
            Name = "UpdatesControl";
            Visible = false;
            Height = HoneycombFonts.BoldFont.Height + 9;
            Controls.Add(tableLayoutPanel1);
            tableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
