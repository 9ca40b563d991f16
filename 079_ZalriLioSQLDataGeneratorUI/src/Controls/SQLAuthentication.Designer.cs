namespace ZalriLio.SQLDataGenerator.UI.Controls
{
    partial class SQLAuthentication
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_ChkSavePassword = new System.Windows.Forms.CheckBox();
            this.m_Database = new System.Windows.Forms.ComboBox();
            this.m_RefreshDatabaseContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_RefreshDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.label3 = new System.Windows.Forms.Label();
            this.m_Server = new System.Windows.Forms.ComboBox();
            this.m_RefreshContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_RefreshServerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.label2 = new System.Windows.Forms.Label();
            this.m_UserName = new System.Windows.Forms.TextBox();
            this.m_SQLAuthentication = new System.Windows.Forms.RadioButton();
            this.m_WindowsAuthentication = new System.Windows.Forms.RadioButton();
            this.m_lblPassword = new System.Windows.Forms.Label();
            this.m_lblUserName = new System.Windows.Forms.Label();
            this.m_Password = new System.Windows.Forms.TextBox();
            this.m_RefreshDatabaseContextMenuStrip.SuspendLayout();
            this.m_RefreshContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ChkSavePassword
            // 
            this.m_ChkSavePassword.AutoSize = true;
            this.m_ChkSavePassword.Location = new System.Drawing.Point(151, 128);
            this.m_ChkSavePassword.Name = "m_ChkSavePassword";
            this.m_ChkSavePassword.Size = new System.Drawing.Size(99, 17);
            this.m_ChkSavePassword.TabIndex = 8;
            this.m_ChkSavePassword.Text = "Save password";
            this.m_ChkSavePassword.UseVisualStyleBackColor = true;
            // 
            // m_Database
            // 
            this.m_Database.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Database.ContextMenuStrip = this.m_RefreshDatabaseContextMenuStrip;
            this.m_Database.FormattingEnabled = true;
            this.m_Database.Location = new System.Drawing.Point(62, 164);
            this.m_Database.Name = "m_Database";
            this.m_Database.Size = new System.Drawing.Size(317, 21);
            this.m_Database.TabIndex = 10;
            this.m_Database.SelectedIndexChanged += new System.EventHandler(this.m_Database_SelectedIndexChanged);
            this.m_Database.TextChanged += new System.EventHandler(this.m_Database_TextChanged);
            this.m_Database.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextKeyDown);
            this.m_Database.DropDown += new System.EventHandler(this.m_Database_DropDown);
            // 
            // m_RefreshDatabaseContextMenuStrip
            // 
            this.m_RefreshDatabaseContextMenuStrip.DropShadowEnabled = false;
            this.m_RefreshDatabaseContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_RefreshDatabaseToolStripMenuItem});
            this.m_RefreshDatabaseContextMenuStrip.Name = "m_RefreshDatabaseContextMenuStrip";
            this.m_RefreshDatabaseContextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.m_RefreshDatabaseContextMenuStrip.ShowImageMargin = false;
            this.m_RefreshDatabaseContextMenuStrip.ShowItemToolTips = false;
            this.m_RefreshDatabaseContextMenuStrip.Size = new System.Drawing.Size(99, 26);
            // 
            // m_RefreshDatabaseToolStripMenuItem
            // 
            this.m_RefreshDatabaseToolStripMenuItem.Name = "m_RefreshDatabaseToolStripMenuItem";
            this.m_RefreshDatabaseToolStripMenuItem.Size = new System.Drawing.Size(98, 22);
            this.m_RefreshDatabaseToolStripMenuItem.Text = "Re&fresh";
            this.m_RefreshDatabaseToolStripMenuItem.Click += new System.EventHandler(this.m_RefreshDatabaseToolStripMenuItem_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(0, 167);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Database:";
            // 
            // m_Server
            // 
            this.m_Server.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Server.ContextMenuStrip = this.m_RefreshContextMenuStrip;
            this.m_Server.FormattingEnabled = true;
            this.m_Server.Location = new System.Drawing.Point(62, 2);
            this.m_Server.Name = "m_Server";
            this.m_Server.Size = new System.Drawing.Size(317, 21);
            this.m_Server.TabIndex = 1;
            this.m_Server.SelectedIndexChanged += new System.EventHandler(this.m_Server_SelectedIndexChanged);
            this.m_Server.TextChanged += new System.EventHandler(this.m_Server_TextChanged);
            this.m_Server.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextKeyDown);
            this.m_Server.DropDown += new System.EventHandler(this.m_Server_DropDown);
            // 
            // m_RefreshContextMenuStrip
            // 
            this.m_RefreshContextMenuStrip.DropShadowEnabled = false;
            this.m_RefreshContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_RefreshServerToolStripMenuItem});
            this.m_RefreshContextMenuStrip.Name = "m_RefreshContextMenuStrip";
            this.m_RefreshContextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.m_RefreshContextMenuStrip.ShowImageMargin = false;
            this.m_RefreshContextMenuStrip.ShowItemToolTips = false;
            this.m_RefreshContextMenuStrip.Size = new System.Drawing.Size(99, 26);
            // 
            // m_RefreshServerToolStripMenuItem
            // 
            this.m_RefreshServerToolStripMenuItem.Name = "m_RefreshServerToolStripMenuItem";
            this.m_RefreshServerToolStripMenuItem.Size = new System.Drawing.Size(98, 22);
            this.m_RefreshServerToolStripMenuItem.Text = "Re&fresh";
            this.m_RefreshServerToolStripMenuItem.Click += new System.EventHandler(this.m_RefreshServerToolStripMenuItem_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 5);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Server:";
            // 
            // m_UserName
            // 
            this.m_UserName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_UserName.Location = new System.Drawing.Point(151, 73);
            this.m_UserName.Name = "m_UserName";
            this.m_UserName.Size = new System.Drawing.Size(228, 20);
            this.m_UserName.TabIndex = 5;
            this.m_UserName.TextChanged += new System.EventHandler(this.m_UserName_TextChanged);
            this.m_UserName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextKeyDown);
            // 
            // m_SQLAuthentication
            // 
            this.m_SQLAuthentication.AutoSize = true;
            this.m_SQLAuthentication.Location = new System.Drawing.Point(62, 52);
            this.m_SQLAuthentication.Name = "m_SQLAuthentication";
            this.m_SQLAuthentication.Size = new System.Drawing.Size(150, 17);
            this.m_SQLAuthentication.TabIndex = 3;
            this.m_SQLAuthentication.Text = "SQL Server &authentication";
            this.m_SQLAuthentication.UseVisualStyleBackColor = true;
            // 
            // m_WindowsAuthentication
            // 
            this.m_WindowsAuthentication.AutoSize = true;
            this.m_WindowsAuthentication.Checked = true;
            this.m_WindowsAuthentication.Location = new System.Drawing.Point(62, 29);
            this.m_WindowsAuthentication.Name = "m_WindowsAuthentication";
            this.m_WindowsAuthentication.Size = new System.Drawing.Size(139, 17);
            this.m_WindowsAuthentication.TabIndex = 2;
            this.m_WindowsAuthentication.TabStop = true;
            this.m_WindowsAuthentication.Text = "&Windows authentication";
            this.m_WindowsAuthentication.UseVisualStyleBackColor = true;
            this.m_WindowsAuthentication.CheckedChanged += new System.EventHandler(this.m_WindowsAuthentication_CheckedChanged);
            // 
            // m_lblPassword
            // 
            this.m_lblPassword.AutoSize = true;
            this.m_lblPassword.Location = new System.Drawing.Point(81, 104);
            this.m_lblPassword.Name = "m_lblPassword";
            this.m_lblPassword.Size = new System.Drawing.Size(56, 13);
            this.m_lblPassword.TabIndex = 6;
            this.m_lblPassword.Text = "&Password:";
            // 
            // m_lblUserName
            // 
            this.m_lblUserName.AutoSize = true;
            this.m_lblUserName.Location = new System.Drawing.Point(81, 76);
            this.m_lblUserName.Name = "m_lblUserName";
            this.m_lblUserName.Size = new System.Drawing.Size(61, 13);
            this.m_lblUserName.TabIndex = 4;
            this.m_lblUserName.Text = "&User name:";
            // 
            // m_Password
            // 
            this.m_Password.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Password.Location = new System.Drawing.Point(151, 101);
            this.m_Password.Name = "m_Password";
            this.m_Password.PasswordChar = '*';
            this.m_Password.Size = new System.Drawing.Size(228, 20);
            this.m_Password.TabIndex = 7;
            this.m_Password.TextChanged += new System.EventHandler(this.m_Password_TextChanged);
            this.m_Password.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextKeyDown);
            // 
            // SQLAuthentication
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_ChkSavePassword);
            this.Controls.Add(this.m_Database);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_Server);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_UserName);
            this.Controls.Add(this.m_SQLAuthentication);
            this.Controls.Add(this.m_WindowsAuthentication);
            this.Controls.Add(this.m_lblPassword);
            this.Controls.Add(this.m_lblUserName);
            this.Controls.Add(this.m_Password);
            this.Name = "SQLAuthentication";
            this.Size = new System.Drawing.Size(382, 189);
            this.Load += new System.EventHandler(this.SQLAuthentication_Load);
            this.m_RefreshDatabaseContextMenuStrip.ResumeLayout(false);
            this.m_RefreshContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckBox m_ChkSavePassword;
        private System.Windows.Forms.ComboBox m_Database;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox m_Server;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox m_UserName;
        private System.Windows.Forms.RadioButton m_SQLAuthentication;
        private System.Windows.Forms.RadioButton m_WindowsAuthentication;
        private System.Windows.Forms.Label m_lblPassword;
        private System.Windows.Forms.Label m_lblUserName;
        private System.Windows.Forms.TextBox m_Password;
        private System.Windows.Forms.ContextMenuStrip m_RefreshDatabaseContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem m_RefreshDatabaseToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip m_RefreshContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem m_RefreshServerToolStripMenuItem;
    }
}
