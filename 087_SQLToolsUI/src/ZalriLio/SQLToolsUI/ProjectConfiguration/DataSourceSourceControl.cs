/*
 * Shows a read-only summary of a source-control data source: version, comment and a warning panel
 * shown when the source is invalid. PopulateFrom keeps a private clone of the source, which
 * GetNewDataSource clones again and IsValid checks. A hint label carries two links that open their
 * URLs when clicked.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using DevExpress.XtraEditors;
using ZalriLio.Shared.SQL;
using ZalriLio.SQLToolsUI.Common;
using System.Drawing;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
	public class DataSourceSourceControl : DataSourceBase
    {
        /// <summary>
        /// Stays null until PopulateFrom receives a SourceControlDataSource. While it is null,
        /// IsValid is false and GetNewDataSource returns an empty source.
        /// </summary>
        SourceControlDataSource m_sourceControlDatasource;

        private TextEdit m_VersionTextBox;
        private TextEdit m_CommentTextBox;
        private Panel m_VersionAndCommentPanel;
        private PictureBox m_SSMSWarningPicture;
        private Panel m_RunFromSSMSWarningPanel;
        private Label m_VersionLabel;
        private Label m_CommentLabel;
        private LinkLabel m_HintText;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        
		public DataSourceSourceControl()
		{
			InitializeComponent();

            string sourceControlName = Strings.SourceControlName;
            string ssmsIPName = Strings.SSMSIPName;
            
            // The link start comes from finding each name in the label text; for "Use X with Y"
            // and name "X" the start is 4 and the length is 1. Both names must appear in the
            // resource text.
            m_HintText.Links.Add(m_HintText.Text.IndexOf(sourceControlName), sourceControlName.Length, Strings.SourceControlLink);
            m_HintText.Links.Add(m_HintText.Text.IndexOf(ssmsIPName), ssmsIPName.Length, Strings.SSMSIPLink);            
            m_HintText.LinkClicked += new LinkLabelLinkClickedEventHandler(m_HintText_LinkClicked);
        }
        #region Component Designer generated code
        /// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Windows.Forms.Label m_SSMSWarningLabel1;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataSourceSourceControl));
            this.m_VersionLabel = new System.Windows.Forms.Label();
            this.m_CommentLabel = new System.Windows.Forms.Label();
            this.m_VersionTextBox = new DevExpress.XtraEditors.TextEdit();
            this.m_CommentTextBox = new DevExpress.XtraEditors.TextEdit();
            this.m_VersionAndCommentPanel = new System.Windows.Forms.Panel();
            this.m_SSMSWarningPicture = new System.Windows.Forms.PictureBox();
            this.m_RunFromSSMSWarningPanel = new System.Windows.Forms.Panel();
            this.m_HintText = new System.Windows.Forms.LinkLabel();
            m_SSMSWarningLabel1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_VersionTextBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_CommentTextBox.Properties)).BeginInit();
            this.m_VersionAndCommentPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_SSMSWarningPicture)).BeginInit();
            this.m_RunFromSSMSWarningPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_SSMSWarningLabel1
            // 
            resources.ApplyResources(m_SSMSWarningLabel1, "m_SSMSWarningLabel");
            m_SSMSWarningLabel1.ForeColor = System.Drawing.Color.Red;
            m_SSMSWarningLabel1.Name = "m_SSMSWarningLabel";
            // 
            // m_VersionLabel
            // 
            resources.ApplyResources(this.m_VersionLabel, "m_VersionLabel");
            this.m_VersionLabel.Name = "m_VersionLabel";
            // 
            // m_CommentLabel
            // 
            resources.ApplyResources(this.m_CommentLabel, "m_CommentLabel");
            this.m_CommentLabel.Name = "m_CommentLabel";
            // 
            // m_VersionTextBox
            // 
            resources.ApplyResources(this.m_VersionTextBox, "m_VersionTextBox");
            this.m_VersionTextBox.Name = "m_VersionTextBox";
            this.m_VersionTextBox.Properties.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.m_VersionTextBox.Properties.Appearance.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.m_VersionTextBox.Properties.Appearance.Options.UseBackColor = true;
            this.m_VersionTextBox.Properties.Appearance.Options.UseForeColor = true;
            this.m_VersionTextBox.Properties.ReadOnly = true;
            // 
            // m_CommentTextBox
            // 
            resources.ApplyResources(this.m_CommentTextBox, "m_CommentTextBox");
            this.m_CommentTextBox.Name = "m_CommentTextBox";
            this.m_CommentTextBox.Properties.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.m_CommentTextBox.Properties.Appearance.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.m_CommentTextBox.Properties.Appearance.Options.UseBackColor = true;
            this.m_CommentTextBox.Properties.Appearance.Options.UseForeColor = true;
            this.m_CommentTextBox.Properties.ReadOnly = true;
            // 
            // m_VersionAndCommentPanel
            // 
            resources.ApplyResources(this.m_VersionAndCommentPanel, "m_VersionAndCommentPanel");
            this.m_VersionAndCommentPanel.Controls.Add(this.m_CommentTextBox);
            this.m_VersionAndCommentPanel.Controls.Add(this.m_VersionTextBox);
            this.m_VersionAndCommentPanel.Controls.Add(this.m_CommentLabel);
            this.m_VersionAndCommentPanel.Controls.Add(this.m_VersionLabel);
            this.m_VersionAndCommentPanel.Name = "m_VersionAndCommentPanel";
            // 
            // m_SSMSWarningPicture
            // 
            resources.ApplyResources(this.m_SSMSWarningPicture, "m_SSMSWarningPicture");
            this.m_SSMSWarningPicture.Name = "m_SSMSWarningPicture";
            this.m_SSMSWarningPicture.TabStop = false;
            // 
            // m_RunFromSSMSWarningPanel
            // 
            this.m_RunFromSSMSWarningPanel.Controls.Add(m_SSMSWarningLabel1);
            this.m_RunFromSSMSWarningPanel.Controls.Add(this.m_SSMSWarningPicture);
            resources.ApplyResources(this.m_RunFromSSMSWarningPanel, "m_RunFromSSMSWarningPanel");
            this.m_RunFromSSMSWarningPanel.Name = "m_RunFromSSMSWarningPanel";
            // 
            // m_HintText
            // 
            this.m_HintText.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.m_HintText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.m_HintText, "m_HintText");
            this.m_HintText.Name = "m_HintText";
            // 
            // DataSourceSourceControl
            // 
            this.Appearance.BackColor = System.Drawing.SystemColors.Window;
            this.Appearance.Options.UseBackColor = true;
            this.Controls.Add(this.m_HintText);
            this.Controls.Add(this.m_RunFromSSMSWarningPanel);
            this.Controls.Add(this.m_VersionAndCommentPanel);
            this.Name = "DataSourceSourceControl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.m_VersionTextBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_CommentTextBox.Properties)).EndInit();
            this.m_VersionAndCommentPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_SSMSWarningPicture)).EndInit();
            this.m_RunFromSSMSWarningPanel.ResumeLayout(false);
            this.m_RunFromSSMSWarningPanel.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

        #region méthodes

        /// <summary>
        /// Returns a clone so callers never get the stored instance; Clone returns object, which is
        /// why the cast is needed.
        /// </summary>
        public override IDataSource GetNewDataSource()
        {
            if (m_sourceControlDatasource == null) 
            {
                return new SourceControlDataSource();
            }
            else
            {
                return (SourceControlDataSource)m_sourceControlDatasource.Clone();
            }
        }

        public override void PopulateFrom(IDataSource source, bool dataSource1)
        {
            DataSource1 = dataSource1;
            // Hide the SSMS Warning every time we populate.
            m_RunFromSSMSWarningPanel.Visible = false;

            // A source of another type returns early, keeping the previous stored source and
            // raising no event.
            SourceControlDataSource scSource = source as SourceControlDataSource;
            if (scSource == null)
            {
                return;
            }
            // Cloning stops later changes to the caller's object from altering what this panel
            // shows or validates.
            m_sourceControlDatasource = (SourceControlDataSource)scSource.Clone();
            // With no export folder the fields are cleared and the labels greyed out, and the
            // warning stays hidden even though IsValid is false.
            if (String.IsNullOrEmpty(m_sourceControlDatasource.ExportFolder))
            {
                m_VersionTextBox.Text = string.Empty;
                m_CommentTextBox.Text = string.Empty;
                m_VersionTextBox.BackColor = SystemColors.Control;
                m_CommentTextBox.BackColor = SystemColors.Control;
                m_VersionLabel.Enabled = false;
                m_CommentLabel.Enabled = false;
            }
            else
            {

                // When the newest revision is used, "Latest (Head)" is shown and the stored
                // revision and comment are not.
                if (m_sourceControlDatasource.UseNewestRevision)
                {
                    m_VersionTextBox.Text = "Latest (Head)";
                    m_CommentTextBox.Text = string.Empty;
                }
                else
                {
                    m_VersionTextBox.Text =
                        m_sourceControlDatasource.Revision.ToString();
                    m_CommentTextBox.Text = m_sourceControlDatasource.Comment;
                }
                m_VersionTextBox.BackColor = Color.White;
                m_CommentTextBox.BackColor = Color.White;

                // Ungray it...
                m_VersionLabel.Enabled = true;
                m_CommentLabel.Enabled = true;


                // Force the SSMS Warning to match the current validity state.
                m_RunFromSSMSWarningPanel.Visible = !IsValid;
            }
            // Raised for every accepted source, including one without an export folder.
            OnConfigurationChanged(true);
        }
        #endregion
        #region attributes

        /// <summary>
        /// Returns false, in this order, when there is no stored source, its export folder is
        /// empty, or the folder does not exist.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (m_sourceControlDatasource == null)
                {
                    return false;
                }
                if (String.IsNullOrEmpty(m_sourceControlDatasource.ExportFolder))
                {
                    return false;
                }
                if (!System.IO.Directory.Exists(m_sourceControlDatasource.ExportFolder))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// LinkData is the URL string given to Links.Add in the constructor. Any exception from
        /// Process.Start is swallowed, so a failed launch does nothing.
        /// </summary>
        static void m_HintText_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(e.Link.LinkData as string);
            }
            catch (Exception)
            {
                
            }
        }
        #endregion
	}
}
