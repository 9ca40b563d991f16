/*
 * Shows the retrieve buttons for a version control repository and forwards their clicks as panel
 * events. SetVcsMode switches between the Get latest button and the pair of Apply changes and
 * Pull. The constructor starts with isDvcs false, which shows only Get latest. Get latest and
 * Apply changes both raise RetrieveButtonClick, while Pull raises PullButtonClick.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Retrieve
{
    public class VersionControlSystemRetrievePanel : UserControl, IRetrievePanel
    {
        public event EventHandler RetrieveButtonClick;
        public event EventHandler PullButtonClick;

        public VersionControlSystemRetrievePanel()
        {
            InitializeComponent();

            // These icons replace the images loaded from resources in InitializeComponent.
            m_ApplyChangesButton.Image = UiArtwork.RetrieveButtonIcon;
            m_GetLatestButton.Image = UiArtwork.RetrieveButtonIcon;
            SetVcsMode(false);
        }

        public void EnableControls(bool hasSelectedChanges, bool isUpdatableDatabase)
        {
            m_ApplyChangesButton.Enabled = hasSelectedChanges;
            // Both retrieve buttons follow the selection, since only one of them is visible at a
            // time.
            m_GetLatestButton.Enabled = hasSelectedChanges;

            // Pull depends only on whether the database can be updated, not on the selection.
            m_PullButton.Enabled = isUpdatableDatabase;
        }

        public void SetVcsMode(bool isDvcs)
        {
            m_ApplyChangesButton.Visible = isDvcs;
            m_GetLatestButton.Visible = !isDvcs;

            m_PullButton.Visible = isDvcs;
        }

        private void OnPullButtonClick(object sender, EventArgs e)
        {
            var retrieveButtonClick = PullButtonClick;
            if (retrieveButtonClick != null)
            {
                retrieveButtonClick(this, e);
            }
        }

        private void OnRetrieveButtonClick(object sender, EventArgs e)
        {
            var retrieveButtonClick = RetrieveButtonClick;
            if (retrieveButtonClick != null)
            {
                retrieveButtonClick(this, e);
            }
        }

        #region Component Designer Code

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(VersionControlSystemRetrievePanel));
            m_ApplyChangesButton = new ZalriLio.Honeycomb.Winforms.HoneycombButton();
            m_PullButton = new ZalriLio.Honeycomb.Winforms.HoneycombButton();
            m_GetLatestButton = new ZalriLio.Honeycomb.Winforms.HoneycombButton();
            SuspendLayout();

            m_ApplyChangesButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_ApplyChangesButton.ButtonStyle = ZalriLio.Honeycomb.Winforms.HoneycombButtonStyle.Primary;
            m_ApplyChangesButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_ApplyChangesButton.Image = (System.Drawing.Image)resources.GetObject("m_ApplyChangesButton.Image");
            m_ApplyChangesButton.Location = new System.Drawing.Point(411, 3);
            m_ApplyChangesButton.Name = "m_ApplyChangesButton";
            m_ApplyChangesButton.Padding = new Padding(5, 0, 5, 0);
            m_ApplyChangesButton.Size = new System.Drawing.Size(131, 35);
            m_ApplyChangesButton.TabIndex = 2;
            m_ApplyChangesButton.Text = "Apply changes";
            m_ApplyChangesButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            m_ApplyChangesButton.UseVisualStyleBackColor = true;
            m_ApplyChangesButton.Click += new System.EventHandler(OnRetrieveButtonClick);

            m_PullButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_PullButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_PullButton.Image = (System.Drawing.Image)resources.GetObject("m_PullButton.Image");
            m_PullButton.Location = new System.Drawing.Point(206, 3);
            m_PullButton.Name = "m_PullButton";
            m_PullButton.Padding = new Padding(5, 0, 5, 0);
            m_PullButton.Size = new System.Drawing.Size(199, 35);
            m_PullButton.TabIndex = 0;
            m_PullButton.Text = "Pull from remote repository";
            m_PullButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            m_PullButton.UseVisualStyleBackColor = true;
            m_PullButton.Visible = false;
            m_PullButton.Click += new System.EventHandler(OnPullButtonClick);

            m_GetLatestButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_GetLatestButton.ButtonStyle = ZalriLio.Honeycomb.Winforms.HoneycombButtonStyle.Primary;
            m_GetLatestButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_GetLatestButton.Image = (System.Drawing.Image)resources.GetObject("m_GetLatestButton.Image");
            m_GetLatestButton.Location = new System.Drawing.Point(440, 3);
            m_GetLatestButton.Name = "m_GetLatestButton";
            m_GetLatestButton.Padding = new Padding(5, 0, 5, 0);
            m_GetLatestButton.Size = new System.Drawing.Size(102, 35);
            m_GetLatestButton.TabIndex = 3;
            m_GetLatestButton.Text = "Get latest";
            m_GetLatestButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            m_GetLatestButton.UseVisualStyleBackColor = true;
            m_GetLatestButton.Click += new System.EventHandler(OnRetrieveButtonClick);

            Controls.Add(m_GetLatestButton);
            Controls.Add(m_ApplyChangesButton);
            Controls.Add(m_PullButton);
            Name = "VersionControlSystemRetrievePanel";
            Size = new System.Drawing.Size(545, 41);
            ResumeLayout(false);
            PerformLayout();
        }

        private ZalriLio.Honeycomb.Winforms.HoneycombButton m_ApplyChangesButton;
        private ZalriLio.Honeycomb.Winforms.HoneycombButton m_PullButton;
        private ZalriLio.Honeycomb.Winforms.HoneycombButton m_GetLatestButton;

        #endregion
    }
}
