namespace ZalriLio.SQLPrompt.CommonUI.Forms.SchemaInformation
{
    partial class ScriptPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._errorPanel = new System.Windows.Forms.Panel();
            this._errorBox = new ZalriLio.Shared.Controls.InteractiveHelp.Html2RtfBox();
            this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._sqlLabel = new ZalriLio.SQLPrompt.CommonUI.Controls.SQLScript.SQLLabel();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._errorPanel.SuspendLayout();
            this._contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // copyToolStripMenuItem
            // 
            copyToolStripMenuItem.Image = global::ZalriLio.SQLPrompt.CommonUI.Resources.Images.CopySmall;
            copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            copyToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            copyToolStripMenuItem.Text = "Copy";
            copyToolStripMenuItem.Click += new System.EventHandler(this.CopyToolStripMenuItemClick);
            // 
            // _errorPanel
            // 
            this._errorPanel.BackColor = System.Drawing.Color.White;
            this._errorPanel.Controls.Add(this._errorBox);
            this._errorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._errorPanel.Location = new System.Drawing.Point(0, 0);
            this._errorPanel.Name = "_errorPanel";
            this._errorPanel.Size = new System.Drawing.Size(283, 164);
            this._errorPanel.TabIndex = 1;
            this._errorPanel.Visible = false;
            // 
            // _errorBox
            // 
            this._errorBox.BackColor = System.Drawing.Color.White;
            this._errorBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._errorBox.HTML = "";
            this._errorBox.Location = new System.Drawing.Point(0, 0);
            this._errorBox.Name = "_errorBox";
            this._errorBox.Size = new System.Drawing.Size(283, 164);
            this._errorBox.TabIndex = 0;
            // 
            // _contextMenuStrip
            // 
            this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            copyToolStripMenuItem,
            this.selectAllToolStripMenuItem});
            this._contextMenuStrip.Name = "_contextMenuStrip";
            this._contextMenuStrip.Size = new System.Drawing.Size(153, 70);
            // 
            // _sqlLabel
            // 
            this._sqlLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._sqlLabel.Location = new System.Drawing.Point(0, 0);
            this._sqlLabel.Name = "_sqlLabel";
            this._sqlLabel.ShowBorder = true;
            this._sqlLabel.Size = new System.Drawing.Size(283, 164);
            this._sqlLabel.TabIndex = 0;
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            this.selectAllToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.selectAllToolStripMenuItem.Text = "Select All";
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.SelectAllToolStripMenuItemClick);
            // 
            // ScriptPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this._contextMenuStrip;
            this.Controls.Add(this._errorPanel);
            this.Controls.Add(this._sqlLabel);
            this.Name = "ScriptPanel";
            this.Size = new System.Drawing.Size(283, 164);
            this._errorPanel.ResumeLayout(false);
            this._contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private ZalriLio.SQLPrompt.CommonUI.Controls.SQLScript.SQLLabel _sqlLabel;
        private System.Windows.Forms.Panel _errorPanel;
        private ZalriLio.Shared.Controls.InteractiveHelp.Html2RtfBox _errorBox;
        private System.Windows.Forms.ContextMenuStrip _contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
    }
}
