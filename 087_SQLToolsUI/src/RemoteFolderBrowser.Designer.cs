partial class RemoteFolderBrowser
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (this.components != null)
            {
                this.components.Dispose();
            }

            if (_populateTreeSemaphore != null)
            {
                _populateTreeSemaphore.Close();
            }

            if (_disableSelectSemaphore != null)
            {
                _disableSelectSemaphore.Close();
            }
        }

        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteFolderBrowser));
        this.m_lblSelectFolder = new System.Windows.Forms.Label();
        this.m_lblPath = new System.Windows.Forms.Label();
        this.m_tvFolders = new System.Windows.Forms.TreeView();
        this.m_tvFoldersImages = new System.Windows.Forms.ImageList(this.components);
        this.m_txtPath = new System.Windows.Forms.TextBox();
        this.m_btnCancel = new System.Windows.Forms.Button();
        this.m_btnOK = new System.Windows.Forms.Button();
        this.m_Spinner = new ZalriLio.Shared.Controls.Spinner.Spinner(this.components);
        this.m_SpinnyWidget = new ZalriLio.Shared.Controls.Spinner.SpinnyWidget();
        this.m_spinnerTimer = new System.Windows.Forms.Timer(this.components);
        this.SuspendLayout();
        // 
        // m_lblSelectFolder
        // 
        this.m_lblSelectFolder.AutoSize = true;
        this.m_lblSelectFolder.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
        this.m_lblSelectFolder.Location = new System.Drawing.Point(12, 9);
        this.m_lblSelectFolder.Name = "m_lblSelectFolder";
        this.m_lblSelectFolder.Size = new System.Drawing.Size(90, 13);
        this.m_lblSelectFolder.TabIndex = 1;
        this.m_lblSelectFolder.Text = "&Select the folder:";
        // 
        // m_lblPath
        // 
        this.m_lblPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.m_lblPath.AutoSize = true;
        this.m_lblPath.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
        this.m_lblPath.Location = new System.Drawing.Point(9, 392);
        this.m_lblPath.Name = "m_lblPath";
        this.m_lblPath.Size = new System.Drawing.Size(77, 13);
        this.m_lblPath.TabIndex = 3;
        this.m_lblPath.Text = "Selected &path:";
        // 
        // m_tvFolders
        // 
        this.m_tvFolders.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.m_tvFolders.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
        this.m_tvFolders.ImageIndex = 0;
        this.m_tvFolders.ImageList = this.m_tvFoldersImages;
        this.m_tvFolders.Location = new System.Drawing.Point(12, 25);
        this.m_tvFolders.Name = "m_tvFolders";
        this.m_tvFolders.SelectedImageIndex = 1;
        this.m_tvFolders.Size = new System.Drawing.Size(320, 358);
        this.m_tvFolders.TabIndex = 2;
        this.m_tvFolders.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.m_tvFolders_BeforeExpand);
        this.m_tvFolders.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.m_tvFolders_BeforeCollapse);
        this.m_tvFolders.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.m_tvFolders_AfterSelect);
        // 
        // m_tvFoldersImages
        // 
        this.m_tvFoldersImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_tvFoldersImages.ImageStream")));
        this.m_tvFoldersImages.TransparentColor = System.Drawing.Color.Transparent;
        this.m_tvFoldersImages.Images.SetKeyName(0, "folder_closed.png");
        this.m_tvFoldersImages.Images.SetKeyName(1, "folder.png");
        this.m_tvFoldersImages.Images.SetKeyName(2, "harddisk.png");
        this.m_tvFoldersImages.Images.SetKeyName(3, "server.png");
        // 
        // m_txtPath
        // 
        this.m_txtPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.m_txtPath.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
        this.m_txtPath.Location = new System.Drawing.Point(92, 389);
        this.m_txtPath.Name = "m_txtPath";
        this.m_txtPath.Size = new System.Drawing.Size(240, 21);
        this.m_txtPath.TabIndex = 4;
        // 
        // m_btnCancel
        // 
        this.m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.m_btnCancel.Location = new System.Drawing.Point(257, 416);
        this.m_btnCancel.Name = "m_btnCancel";
        this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
        this.m_btnCancel.TabIndex = 6;
        this.m_btnCancel.Text = "&Cancel";
        this.m_btnCancel.UseVisualStyleBackColor = true;
        // 
        // m_btnOK
        // 
        this.m_btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.m_btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.m_btnOK.Location = new System.Drawing.Point(176, 416);
        this.m_btnOK.Name = "m_btnOK";
        this.m_btnOK.Size = new System.Drawing.Size(75, 23);
        this.m_btnOK.TabIndex = 5;
        this.m_btnOK.Text = "&OK";
        this.m_btnOK.UseVisualStyleBackColor = true;
        // 
        // m_SpinnyWidget
        // 
        this.m_SpinnyWidget.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.m_SpinnyWidget.BackColor = System.Drawing.SystemColors.Window;
        this.m_SpinnyWidget.Location = new System.Drawing.Point(156, 170);
        this.m_SpinnyWidget.Name = "m_SpinnyWidget";
        this.m_SpinnyWidget.Size = new System.Drawing.Size(32, 32);
        this.m_SpinnyWidget.SpinnerDrawer = this.m_Spinner;
        this.m_SpinnyWidget.TabIndex = 7;
        this.m_SpinnyWidget.Visible = false;
        // 
        // m_spinnerTimer
        // 
        this.m_spinnerTimer.Interval = 300;
        this.m_spinnerTimer.Tick += new System.EventHandler(this.m_spinnerTimer_Tick);
        // 
        // RemoteFolderBrowser
        // 
        this.AcceptButton = this.m_btnOK;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.m_btnCancel;
        this.ClientSize = new System.Drawing.Size(344, 450);
        this.Controls.Add(this.m_SpinnyWidget);
        this.Controls.Add(this.m_btnOK);
        this.Controls.Add(this.m_btnCancel);
        this.Controls.Add(this.m_lblPath);
        this.Controls.Add(this.m_txtPath);
        this.Controls.Add(this.m_tvFolders);
        this.Controls.Add(this.m_lblSelectFolder);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.KeyPreview = true;
        this.MinimumSize = new System.Drawing.Size(278, 337);
        this.Name = "RemoteFolderBrowser";
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Select destination folder";
        this.Shown += new System.EventHandler(this.RemoteFolderBrowser_Shown);
        this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RemoteFolderBrowser_KeyDown);
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label m_lblSelectFolder;
    private System.Windows.Forms.Label m_lblPath;
    private System.Windows.Forms.TreeView m_tvFolders;
    private System.Windows.Forms.TextBox m_txtPath;
    private System.Windows.Forms.Button m_btnCancel;
    private System.Windows.Forms.Button m_btnOK;
    private System.Windows.Forms.ImageList m_tvFoldersImages;
    private ZalriLio.Shared.Controls.Spinner.Spinner m_Spinner;
    private ZalriLio.Shared.Controls.Spinner.SpinnyWidget m_SpinnyWidget;
    private System.Windows.Forms.Timer m_spinnerTimer;

}
