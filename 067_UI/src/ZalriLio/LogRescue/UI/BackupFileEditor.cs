/*
 * Modal dialog for entering one backup file path, either typed into the text box or picked with an
 * open-file dialog. OK is enabled only while the text contains non-whitespace characters and
 * closes the form with DialogResult.OK; Cancel and Escape close it with Cancel, and F1 opens the
 * backups help topic. The Filename setter should be called before showing the form, since it
 * records the fallback path that Browse retries with when the file dialog rejects the current
 * text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace ZalriLio.LogRescue.UI
{
    /// <summary>
    /// Backup file editor.
    /// </summary>
    internal class BackupFileEditor : Form
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public BackupFileEditor()
        {
            InitializeComponent();
            // Replaces the filter loaded from resources, so it must follow InitializeComponent,
            // which creates the dialog.
            m_OpenFileDialog.Filter =
                Messages.GetString(@"FILTER_BACKUPFILES");
        }

        /// <summary>
        /// Filename to edit
        /// </summary>
        public string Filename
        {
            get { return m_Filename.Text; }
            set
            {
                // The value must not be null, as ToLower is called on it; the lowercased copy is
                // kept only as the Browse fallback.
                m_OldFilename = value.ToLower();
                m_Filename.Text = value;
                UpdateOK();
            }
        }

        /// <summary>
        /// Dispose of the form.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BackupFileEditor));
            this.m_Label = new System.Windows.Forms.Label();
            this.m_Filename = new System.Windows.Forms.TextBox();
            this.m_Cancel = new System.Windows.Forms.Button();
            this.m_OK = new System.Windows.Forms.Button();
            this.m_Browse = new System.Windows.Forms.Button();
            this.m_OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // m_Label
            // 
            this.m_Label.AccessibleDescription = resources.GetString("m_Label.AccessibleDescription");
            this.m_Label.AccessibleName = resources.GetString("m_Label.AccessibleName");
            this.m_Label.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Label.Anchor")));
            this.m_Label.AutoSize = ((bool)(resources.GetObject("m_Label.AutoSize")));
            this.m_Label.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Label.Dock")));
            this.m_Label.Enabled = ((bool)(resources.GetObject("m_Label.Enabled")));
            this.m_Label.Font = ((System.Drawing.Font)(resources.GetObject("m_Label.Font")));
            this.m_Label.Image = ((System.Drawing.Image)(resources.GetObject("m_Label.Image")));
            this.m_Label.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label.ImageAlign")));
            this.m_Label.ImageIndex = ((int)(resources.GetObject("m_Label.ImageIndex")));
            this.m_Label.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Label.ImeMode")));
            this.m_Label.Location = ((System.Drawing.Point)(resources.GetObject("m_Label.Location")));
            this.m_Label.Name = "m_Label";
            this.m_Label.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Label.RightToLeft")));
            this.m_Label.Size = ((System.Drawing.Size)(resources.GetObject("m_Label.Size")));
            this.m_Label.TabIndex = ((int)(resources.GetObject("m_Label.TabIndex")));
            this.m_Label.Text = resources.GetString("m_Label.Text");
            this.m_Label.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label.TextAlign")));
            this.m_Label.Visible = ((bool)(resources.GetObject("m_Label.Visible")));
            // 
            // m_Filename
            // 
            this.m_Filename.AccessibleDescription = resources.GetString("m_Filename.AccessibleDescription");
            this.m_Filename.AccessibleName = resources.GetString("m_Filename.AccessibleName");
            this.m_Filename.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Filename.Anchor")));
            this.m_Filename.AutoSize = ((bool)(resources.GetObject("m_Filename.AutoSize")));
            this.m_Filename.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_Filename.BackgroundImage")));
            this.m_Filename.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Filename.Dock")));
            this.m_Filename.Enabled = ((bool)(resources.GetObject("m_Filename.Enabled")));
            this.m_Filename.Font = ((System.Drawing.Font)(resources.GetObject("m_Filename.Font")));
            this.m_Filename.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Filename.ImeMode")));
            this.m_Filename.Location = ((System.Drawing.Point)(resources.GetObject("m_Filename.Location")));
            this.m_Filename.MaxLength = ((int)(resources.GetObject("m_Filename.MaxLength")));
            this.m_Filename.Multiline = ((bool)(resources.GetObject("m_Filename.Multiline")));
            this.m_Filename.Name = "m_Filename";
            this.m_Filename.PasswordChar = ((char)(resources.GetObject("m_Filename.PasswordChar")));
            this.m_Filename.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Filename.RightToLeft")));
            this.m_Filename.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("m_Filename.ScrollBars")));
            this.m_Filename.Size = ((System.Drawing.Size)(resources.GetObject("m_Filename.Size")));
            this.m_Filename.TabIndex = ((int)(resources.GetObject("m_Filename.TabIndex")));
            this.m_Filename.Text = resources.GetString("m_Filename.Text");
            this.m_Filename.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_Filename.TextAlign")));
            this.m_Filename.Visible = ((bool)(resources.GetObject("m_Filename.Visible")));
            this.m_Filename.WordWrap = ((bool)(resources.GetObject("m_Filename.WordWrap")));
            this.m_Filename.TextChanged += new System.EventHandler(this.OnTextChanged);
            this.m_Filename.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnFilenameKeyUp);
            // 
            // m_Cancel
            // 
            this.m_Cancel.AccessibleDescription = resources.GetString("m_Cancel.AccessibleDescription");
            this.m_Cancel.AccessibleName = resources.GetString("m_Cancel.AccessibleName");
            this.m_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Cancel.Anchor")));
            this.m_Cancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_Cancel.BackgroundImage")));
            this.m_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_Cancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Cancel.Dock")));
            this.m_Cancel.Enabled = ((bool)(resources.GetObject("m_Cancel.Enabled")));
            this.m_Cancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_Cancel.FlatStyle")));
            this.m_Cancel.Font = ((System.Drawing.Font)(resources.GetObject("m_Cancel.Font")));
            this.m_Cancel.Image = ((System.Drawing.Image)(resources.GetObject("m_Cancel.Image")));
            this.m_Cancel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Cancel.ImageAlign")));
            this.m_Cancel.ImageIndex = ((int)(resources.GetObject("m_Cancel.ImageIndex")));
            this.m_Cancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Cancel.ImeMode")));
            this.m_Cancel.Location = ((System.Drawing.Point)(resources.GetObject("m_Cancel.Location")));
            this.m_Cancel.Name = "m_Cancel";
            this.m_Cancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Cancel.RightToLeft")));
            this.m_Cancel.Size = ((System.Drawing.Size)(resources.GetObject("m_Cancel.Size")));
            this.m_Cancel.TabIndex = ((int)(resources.GetObject("m_Cancel.TabIndex")));
            this.m_Cancel.Text = resources.GetString("m_Cancel.Text");
            this.m_Cancel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Cancel.TextAlign")));
            this.m_Cancel.Visible = ((bool)(resources.GetObject("m_Cancel.Visible")));
            // 
            // m_OK
            // 
            this.m_OK.AccessibleDescription = resources.GetString("m_OK.AccessibleDescription");
            this.m_OK.AccessibleName = resources.GetString("m_OK.AccessibleName");
            this.m_OK.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_OK.Anchor")));
            this.m_OK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_OK.BackgroundImage")));
            this.m_OK.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_OK.Dock")));
            this.m_OK.Enabled = ((bool)(resources.GetObject("m_OK.Enabled")));
            this.m_OK.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_OK.FlatStyle")));
            this.m_OK.Font = ((System.Drawing.Font)(resources.GetObject("m_OK.Font")));
            this.m_OK.Image = ((System.Drawing.Image)(resources.GetObject("m_OK.Image")));
            this.m_OK.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_OK.ImageAlign")));
            this.m_OK.ImageIndex = ((int)(resources.GetObject("m_OK.ImageIndex")));
            this.m_OK.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_OK.ImeMode")));
            this.m_OK.Location = ((System.Drawing.Point)(resources.GetObject("m_OK.Location")));
            this.m_OK.Name = "m_OK";
            this.m_OK.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_OK.RightToLeft")));
            this.m_OK.Size = ((System.Drawing.Size)(resources.GetObject("m_OK.Size")));
            this.m_OK.TabIndex = ((int)(resources.GetObject("m_OK.TabIndex")));
            this.m_OK.Text = resources.GetString("m_OK.Text");
            this.m_OK.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_OK.TextAlign")));
            this.m_OK.Visible = ((bool)(resources.GetObject("m_OK.Visible")));
            this.m_OK.Click += new System.EventHandler(this.OnOKClick);
            // 
            // m_Browse
            // 
            this.m_Browse.AccessibleDescription = resources.GetString("m_Browse.AccessibleDescription");
            this.m_Browse.AccessibleName = resources.GetString("m_Browse.AccessibleName");
            this.m_Browse.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Browse.Anchor")));
            this.m_Browse.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_Browse.BackgroundImage")));
            this.m_Browse.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Browse.Dock")));
            this.m_Browse.Enabled = ((bool)(resources.GetObject("m_Browse.Enabled")));
            this.m_Browse.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_Browse.FlatStyle")));
            this.m_Browse.Font = ((System.Drawing.Font)(resources.GetObject("m_Browse.Font")));
            this.m_Browse.Image = ((System.Drawing.Image)(resources.GetObject("m_Browse.Image")));
            this.m_Browse.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Browse.ImageAlign")));
            this.m_Browse.ImageIndex = ((int)(resources.GetObject("m_Browse.ImageIndex")));
            this.m_Browse.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Browse.ImeMode")));
            this.m_Browse.Location = ((System.Drawing.Point)(resources.GetObject("m_Browse.Location")));
            this.m_Browse.Name = "m_Browse";
            this.m_Browse.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Browse.RightToLeft")));
            this.m_Browse.Size = ((System.Drawing.Size)(resources.GetObject("m_Browse.Size")));
            this.m_Browse.TabIndex = ((int)(resources.GetObject("m_Browse.TabIndex")));
            this.m_Browse.Text = resources.GetString("m_Browse.Text");
            this.m_Browse.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Browse.TextAlign")));
            this.m_Browse.Visible = ((bool)(resources.GetObject("m_Browse.Visible")));
            this.m_Browse.Click += new System.EventHandler(this.OnBrowse);
            // 
            // m_OpenFileDialog
            // 
            this.m_OpenFileDialog.Filter = resources.GetString("m_OpenFileDialog.Filter");
            this.m_OpenFileDialog.Title = resources.GetString("m_OpenFileDialog.Title");
            // 
            // BackupFileEditor
            // 
            this.AcceptButton = this.m_OK;
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.CancelButton = this.m_Cancel;
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.Controls.Add(this.m_Browse);
            this.Controls.Add(this.m_OK);
            this.Controls.Add(this.m_Cancel);
            this.Controls.Add(this.m_Filename);
            this.Controls.Add(this.m_Label);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.MaximizeBox = false;
            this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
            this.MinimizeBox = false;
            this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
            this.Name = "BackupFileEditor";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
            this.Text = resources.GetString("$this.Text");
            this.ResumeLayout(false);
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Enable/disable OK button
        /// </summary>
        private void UpdateOK()
        {
            string filename = m_Filename.Text;
            // For example, a text of three spaces disables OK and a.bak enables it.
            m_OK.Enabled = (filename != null && filename.Trim().Length != 0);
        }

        private void OnFilenameKeyUp(object sender, KeyEventArgs e)
        {
        } 

        private void OnOKClick(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it; the caller then reads Filename.
            this.DialogResult = DialogResult.OK;
        }

        private void ShowDialog()
        {
            try
            {
                // Cancelling the file dialog leaves the typed text unchanged.
                if (m_OpenFileDialog.ShowDialog() == DialogResult.OK)
                {
                    m_Filename.Text = m_OpenFileDialog.FileName;
                    UpdateOK();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Returning true marks F1 as handled so the base dialog key processing never sees it.
            if (keyData == Keys.F1)
            {
                AppHelp.ShowHelp(AppHelp.BackupsDialog);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        // This is a ridiculously complex way of setting an initial directory that already exists,
        // but we do it all.
        private void OnBrowse(object sender, EventArgs e)
        {
            try
            {
				// An existing folder becomes the starting directory with no file selected; any
				// other text, including a partial or invalid path, is offered as the file name.
				if (Directory.Exists(m_Filename.Text))
				{
					m_OpenFileDialog.InitialDirectory = m_Filename.Text;
					m_OpenFileDialog.FileName = "";
				}
				else
				{
					m_OpenFileDialog.FileName = m_Filename.Text;
				}
                ShowDialog();
            }
            catch (InvalidOperationException)
            {
                try
                {
                    // Maybe the filename is invalid; in which case, try the old filename
                    m_OpenFileDialog.FileName = m_OldFilename;
                    ShowDialog();
                }
                catch (InvalidOperationException)
                {
                    // Maybe the old filename is invalid; in which case, don't set it and try again.
                    m_OpenFileDialog.FileName = null;
                    // A failure on this third attempt is not caught and propagates out of the
                    // click handler.
                    ShowDialog();
                }
            }
        }
        

        private void OnTextChanged(object sender, EventArgs e)
        {
            UpdateOK();
        }
        #endregion //Event handlers

        /// <summary>
        /// Designer
        /// </summary>
        private System.Windows.Forms.Label m_Label;
        /// <summary>
        /// Designer
        /// </summary>
        private System.Windows.Forms.TextBox m_Filename;
        /// <summary>
        /// Designer
        /// </summary>
        private System.Windows.Forms.Button m_Cancel;
        /// <summary>
        /// Designer
        /// </summary>
        private System.Windows.Forms.Button m_OK;
        /// <summary>
        /// Designer
        /// </summary>
        private System.Windows.Forms.Button m_Browse;
        /// <summary>
        /// Designer
        /// </summary>
		private System.Windows.Forms.OpenFileDialog m_OpenFileDialog;

        /// <summary>
        /// Designer
        /// </summary>
        private System.ComponentModel.Container components = null;

        // settings from the last time we changed backup files:
        private string m_OldFilename;
    }
}
