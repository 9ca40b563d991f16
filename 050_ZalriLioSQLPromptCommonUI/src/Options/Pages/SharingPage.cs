/*
 * Shows a one-button options page that turns sharing on or off by logging in to or out of the
 * platform through IAuthenticationActions. Each click is routed by login state and by the button's
 * current text, which is the page's only record of a pending login. StartLogin and CancelLogin
 * share one cancellation token source, and a source that has been cancelled is replaced so the
 * next call gets a live token. Each long call is awaited on the UI thread, and its outcome is
 * written back into the button text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Options;
using ZalriLio.SqlPrompt.Platform.Client.Authentication;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages
{
    public class SharingPage : OptionsPageBase
    {
        /// <summary>
        /// The button text doubles as state: OnSharingButtonClicked compares it with _loggingInText
        /// to tell a pending login from a logged-out page.
        /// </summary>
        const string _loggedInText = "Disable sharing";
        const string _loggingInText = "Cancel";
        const string _loggedOutText = "Enable sharing...";

        readonly IAuthenticationActions _authenticationActions;

        /// <summary>
        /// Not readonly, because a cancelled source cannot be reset, so StartLogin swaps in a new
        /// one after a cancel.
        /// </summary>
        CancellationTokenSource _cancellationTokenSource;
        IContainer components;
        Button SharingButton;

        public override string Title => "Sharing";

        public SharingPage(AllOptions options, IAuthenticationActions authenticationActions) : base(options)
        {
            _authenticationActions = authenticationActions;
            _cancellationTokenSource = new CancellationTokenSource();
            InitializeComponent();
            // Overwrites the logged-out text that InitializeComponent set, so a page opened while
            // logged in offers to disable sharing.
            SharingButton.Text = authenticationActions.IsUserLoggedIn ? _loggedInText : _loggedOutText;
        }

        async void OnSharingButtonClicked(object sender, EventArgs e)
        {
            // Checked first, so a logged-in user gets the log-out prompt whatever the button text
            // says.
            if (_authenticationActions.IsUserLoggedIn)
            {
                await LogOut();
            }
            else if (SharingButton.Text == _loggingInText)
            {
                CancelLogin();
            }
            else
            {
                await StartLogin();
            }
        }

        void CancelLogin()
        {
            // Stays disabled until LogIn returns, which re-enables it, so the wait
            // can't be cancelled twice.
            SharingButton.Enabled = false;
            _cancellationTokenSource.Cancel();
        }

        async Task StartLogin()
        {
            var message = 
                "You will now be redirected to the Zalrilio Platform in your browser." +
                Environment.NewLine +
                Environment.NewLine +
                "When you have logged in, please close the browser window and return back to SQL Server Management Studio.";
            if (MessageBox.Show(this,
                message,
                "Redirecting to Zalrilio Platform",
                MessageBoxButtons.OKCancel,
                MessageBoxIcon.Information) != DialogResult.OK)
                return;
            
            // Set only after the user confirms the dialog. From here until LogIn returns, a click
            // goes to CancelLogin instead of starting a second login.
            SharingButton.Text = _loggingInText;

            var result = await _authenticationActions.LogIn(_cancellationTokenSource.Token);
            // Handles a cancel that arrived even though LogIn returned Success or Error, so the
            // next login or log-out is not handed an already cancelled token.
            if (_cancellationTokenSource.IsCancellationRequested)
                _cancellationTokenSource = new CancellationTokenSource();
            // Re-enables the button that CancelLogin disabled.
            SharingButton.Enabled = true;
            switch (result)
            {
                case LoginResult.Success:
                    SharingButton.Text = _loggedInText;
                    break;
                case LoginResult.Cancellation:
                    _cancellationTokenSource = new CancellationTokenSource();
                    SharingButton.Enabled = true;
                    SharingButton.Text = _loggedOutText;
                    break;
                case LoginResult.Error:
                    var errorMessage = "An error occured while logging into the Zalrilio Platform. Please try again.";
                    MessageBox.Show(this, errorMessage, "Zalrilio Platform log in error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    SharingButton.Text = _loggedOutText;
                    break;
            }
        }

        async Task LogOut()
        {
            var message = "Are you sure you want to stop sharing?";

            if (MessageBox.Show(this, message, "Log out from Zalrilio Platform", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            // Passes the token source that StartLogin keeps uncancelled, so the log-out request
            // starts with a live token.
            var logOutSucceeded = await _authenticationActions.LogOut(_cancellationTokenSource.Token);
 
            if (logOutSucceeded)
            {
                SharingButton.Text = _loggedOutText;
            }
            else
            {
                var errorMessage = "An error occured while logging out of the Zalrilio Platform. Please try again.";
                MessageBox.Show(this, errorMessage, "Zalrilio Platform log out error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                SharingButton.Text = _loggedInText;
            }
        }

        #region dispose + initializing the GUI

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the info label and the sharing button and wires the click handler. The button
        /// starts with logged-out text, which the constructor then corrects from the current login
        /// state.
        /// </summary>
        void InitializeComponent()
        {
            SharingButton = new Button();
            var lblInfo = new Label();
            SuspendLayout();
            // 
            // SharingButton
            // 
            SharingButton.Location = new Point(18, 27);
            SharingButton.Name = "SharingButton";
            SharingButton.Size = new Size(131, 27);
            SharingButton.TabIndex = 4;
            SharingButton.Text = _loggedOutText;
            SharingButton.UseVisualStyleBackColor = true;
            SharingButton.Click += OnSharingButtonClicked;
            // 
            // lblInfo
            // 
            lblInfo.AutoSize = true;
            lblInfo.Location = new Point(3, 1);
            lblInfo.Name = "lblInfo";
            lblInfo.Size = new Size(311, 13);
            lblInfo.TabIndex = 3;
            lblInfo.Text = "To share things with your team, enable sharing below.";
            // 
            // SharingPage
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "SharingPage";
            Size = new Size(646, 369);
            Controls.Add(lblInfo);
            Controls.Add(SharingButton);
            ResumeLayout(false);
        }

        #endregion

    }
}
