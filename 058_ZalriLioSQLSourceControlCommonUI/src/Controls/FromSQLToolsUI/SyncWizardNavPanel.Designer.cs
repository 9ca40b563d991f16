namespace ZalriLio.SQLSourceControl.CommonUI.Controls.FromSQLToolsUI
{
    partial class SyncWizardNavPanel
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel m_OptionsLayoutPanel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_OptionsLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.SuspendLayout();
            // 
            // m_OptionsLayoutPanel
            // 
            this.m_OptionsLayoutPanel.ColumnCount = 1;
            this.m_OptionsLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.m_OptionsLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_OptionsLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.m_OptionsLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.m_OptionsLayoutPanel.Name = "m_OptionsLayoutPanel";
            this.m_OptionsLayoutPanel.Padding = new System.Windows.Forms.Padding(5, 10, 0, 0);
            this.m_OptionsLayoutPanel.RowCount = 2;
            this.m_OptionsLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.m_OptionsLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.m_OptionsLayoutPanel.Size = new System.Drawing.Size(291, 381);
            this.m_OptionsLayoutPanel.TabIndex = 1;
            // 
            // SyncWizardNavPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96, 96);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.m_OptionsLayoutPanel);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SyncWizardNavPanel";
            this.Size = new System.Drawing.Size(291, 381);
            this.ResumeLayout(false);
        }
    }
}
