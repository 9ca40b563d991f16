using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Update.Client.Interfaces;

// ReSharper disable once CheckNamespace
namespace ZalriLio.Update.Client.WinForms
{
    using Version = System.Version;

    /// <summary>
    /// How a check was started. An automatic check shows the strip only when there is an update
    /// to offer; a manual one also shows progress, "up to date" and errors.
    /// </summary>
    public enum CheckType
    {
        Auto,
        Manual,

        Automatic = Auto,
        UserInitiated = Manual
    }

    /// <summary>
    /// The strip along the top of a main window that shows the update facade's state: its two
    /// messages, the action (INSTALL / FIND OUT MORE) and a close button. Hidden until a check
    /// has something to show.
    /// </summary>
    public class UpdatesControl : UserControl
    {
        private readonly Label m_MessageLabel;
        private readonly LinkLabel m_ActionLink;
        private readonly LinkLabel m_CloseLink;
        private UpdateFacade m_Facade;
        private CheckType m_CheckType;

        public UpdatesControl()
        {
            m_MessageLabel = new Label { AutoSize = true, Dock = DockStyle.Left, Padding = new Padding(6, 5, 6, 0) };
            m_ActionLink = new LinkLabel { AutoSize = true, Dock = DockStyle.Left, Padding = new Padding(6, 5, 6, 0), LinkColor = Color.White, Visible = false };
            m_CloseLink = new LinkLabel { AutoSize = true, Dock = DockStyle.Right, Padding = new Padding(6, 5, 6, 0), LinkColor = Color.White, Text = "X" };
            m_ActionLink.LinkClicked += delegate { m_Facade?.PerformAction(); };
            m_CloseLink.LinkClicked += delegate { Visible = false; };
            Controls.Add(m_ActionLink);
            Controls.Add(m_MessageLabel);
            Controls.Add(m_CloseLink);
        }

        public void Initialize(string productName, Version version, string channelSettingName, IUpdateLogger updateLogger)
        {
            Initialize(new UpdateFacade(productName, version, channelSettingName, updateLogger));
        }

        public void Initialize(UpdateFacade facade)
        {
            m_Facade = facade ?? throw new ArgumentNullException(nameof(facade));
            m_Facade.StateChanged += Facade_StateChanged;
        }

        public string ChannelName
        {
            get { return m_Facade.ChannelName; }
            set { m_Facade.ChannelName = value; }
        }

        public void CheckForUpdates(string serialNumber, CheckType checkType)
        {
            m_CheckType = checkType;
            m_Facade.CheckForUpdates(serialNumber, checkType == CheckType.Auto);
        }

        /// <summary>The facade raises this from the thread that finished the check.</summary>
        private void Facade_StateChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    BeginInvoke(new Action(ShowState));
                return;
            }
            ShowState();
        }

        private void ShowState()
        {
            var state = m_Facade.State;
            m_MessageLabel.Text = m_Facade.PrimaryMessage + " " + m_Facade.SecondaryMessage;
            m_ActionLink.Text = m_Facade.ActionName;
            m_ActionLink.Visible = m_Facade.Update != null && state != UpdateFacade.DisplayState.Error;
            var offersUpdate = state == UpdateFacade.DisplayState.UpdatesAvailable || state == UpdateFacade.DisplayState.MajorUpdatesAvailable ||
                               state == UpdateFacade.DisplayState.MajorUpdatesAvailableNoSupport || state == UpdateFacade.DisplayState.ConfirmMajorUpdateInstallNoSupport;
            Visible = state != UpdateFacade.DisplayState.Hide && state != UpdateFacade.DisplayState.Initial && (offersUpdate || m_CheckType == CheckType.Manual);
        }
    }
}
