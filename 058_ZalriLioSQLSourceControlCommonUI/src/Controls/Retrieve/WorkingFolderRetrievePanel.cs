/*
 * A single Apply changes button that raises RetrieveButtonClick with the panel as sender, enabled
 * only while changes are selected.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Retrieve
{
    public class WorkingFolderRetrievePanel : UserControl, IRetrievePanel
    {
        public event EventHandler RetrieveButtonClick;

        public WorkingFolderRetrievePanel()
        {
            InitializeComponent();

            m_RetrieveButton.Image = UiArtwork.RetrieveButtonIcon;
        }

        public void EnableControls(bool hasSelectedChanges, bool isUpdatableDatabase)
        {
            // isUpdatableDatabase has no effect here, since this panel has no pull button.
            m_RetrieveButton.Enabled = hasSelectedChanges;
        }

        private void OnRetrieveButtonClick(object sender, EventArgs e)
        {
            // Copying the handler to a local before the null check means an unsubscribe between
            // the check and the call can't cause a null invocation.
            EventHandler retrieveButtonClick = RetrieveButtonClick;
            if (retrieveButtonClick != null)
            {
                retrieveButtonClick(this, e);
            }
        }

        #region Component Designer Code

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(WorkingFolderRetrievePanel));
            this.m_RetrieveButton = new ZalriLio.Honeycomb.Winforms.HoneycombButton();
            this.SuspendLayout();

            this.m_RetrieveButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_RetrieveButton.AutoSize = true;
            this.m_RetrieveButton.ButtonStyle = ZalriLio.Honeycomb.Winforms.HoneycombButtonStyle.Primary;
            this.m_RetrieveButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_RetrieveButton.Image = (System.Drawing.Image)resources.GetObject("m_RetrieveButton.Image");
            this.m_RetrieveButton.Location = new System.Drawing.Point(273, 3);
            this.m_RetrieveButton.Name = "m_RetrieveButton";
            this.m_RetrieveButton.Padding = new Padding(5, 0, 5, 0);
            this.m_RetrieveButton.Size = new System.Drawing.Size(131, 35);
            this.m_RetrieveButton.TabIndex = 0;
            this.m_RetrieveButton.Text = "Apply changes";
            this.m_RetrieveButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_RetrieveButton.UseVisualStyleBackColor = true;
            this.m_RetrieveButton.Click += new System.EventHandler(this.OnRetrieveButtonClick);

            this.Controls.Add(this.m_RetrieveButton);
            this.Name = "WorkingFolderRetrievePanel";
            this.Size = new System.Drawing.Size(407, 40);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private ZalriLio.Honeycomb.Winforms.HoneycombButton m_RetrieveButton;

        #endregion
    }
}
