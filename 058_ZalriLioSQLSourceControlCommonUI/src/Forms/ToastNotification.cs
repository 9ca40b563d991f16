using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Initialization;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
    /// <summary>
    /// A small window at the bottom right of the screen with one line of text that can be clicked
    /// (written from the callers: FirstTimeNotification and the commit toasts give the text and
    /// what a click does; the toast controller sends CloseToast before it shows a new one, and the
    /// main pane sends it with the tab the user opens). A click runs the action and closes it.
    /// </summary>
    internal abstract class ToastNotification : Form, IToastNotification, IRequireInitialization, IListener<CloseToast>
    {
        protected readonly LinkLabel m_VisitTabLabel = new LinkLabel
        {
            Dock = DockStyle.Fill,
            TextAlign = ContentAlignment.MiddleLeft,
            Padding = new Padding(8)
        };

        protected ToastNotification()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = new Size(320, 64);
            Controls.Add(m_VisitTabLabel);
            m_VisitTabLabel.LinkClicked += (sender, e) =>
            {
                ControlClicked();
                Close();
            };
        }

        /// <summary>
        /// The tab the toast is about; a CloseToast naming another tab leaves it open.
        /// </summary>
        protected virtual Tab? AboutTab => null;

        protected abstract string GetLabelText();

        protected abstract void ControlClicked();

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            m_VisitTabLabel.Text = GetLabelText();
            var area = Screen.PrimaryScreen.WorkingArea;
            Location = new Point(area.Right - Width, area.Bottom - Height);
            InitializationActivationStrategy.Initialize(this);
        }

        public void OnNext(CloseToast message)
        {
            if (message.Tab == null || message.Tab == AboutTab)
                Close();
        }
    }
}
