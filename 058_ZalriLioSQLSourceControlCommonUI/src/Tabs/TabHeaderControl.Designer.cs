using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Tabs
{
    partial class TabHeaderControl
    {
        private IContainer components;
        private Button m_CommitButton;
        private Button m_MigrationsButton;
        private Button m_LockingButton;
        private Button m_GetLatestButton;
        private Button m_SetupButton;
        private FlowLayoutPanel m_FlowLayoutPanel;
        private Button m_PrePostScriptsButton;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            m_CommitButton = new Button();
            m_MigrationsButton = new Button();
            m_LockingButton = new Button();
            m_GetLatestButton = new Button();
            m_SetupButton = new Button();
            m_FlowLayoutPanel = new FlowLayoutPanel();
            m_PrePostScriptsButton = new Button();
            m_FlowLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // m_CommitButton
            // 
            m_CommitButton.AutoSize = true;
            m_CommitButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            m_CommitButton.BackColor = Color.FromArgb(58, 58, 58);
            m_CommitButton.BackgroundImageLayout = ImageLayout.Stretch;
            m_CommitButton.Cursor = Cursors.Hand;
            m_CommitButton.FlatAppearance.BorderSize = 0;
            m_CommitButton.FlatStyle = FlatStyle.Flat;
            m_CommitButton.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_CommitButton.ForeColor = Color.FromArgb(200, 200, 200);
            m_CommitButton.Image = Properties.Resources.commit;
            m_CommitButton.Location = new Point(0, 0);
            m_CommitButton.Margin = new Padding(0);
            m_CommitButton.MinimumSize = new Size(58, 35);
            m_CommitButton.Name = "m_CommitButton";
            m_CommitButton.Padding = new Padding(2, 0, 0, 3);
            m_CommitButton.Size = new Size(95, 35);
            m_CommitButton.TabIndex = 1;
            m_CommitButton.Text = "Commit";
            m_CommitButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            m_CommitButton.UseVisualStyleBackColor = false;
            m_CommitButton.Click += SwitchTab;
            // 
            // m_MigrationsButton
            // 
            m_MigrationsButton.AutoSize = true;
            m_MigrationsButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            m_MigrationsButton.BackColor = Color.FromArgb(58, 58, 58);
            m_MigrationsButton.BackgroundImageLayout = ImageLayout.Stretch;
            m_MigrationsButton.Cursor = Cursors.Hand;
            m_MigrationsButton.FlatAppearance.BorderSize = 0;
            m_MigrationsButton.FlatStyle = FlatStyle.Flat;
            m_MigrationsButton.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_MigrationsButton.ForeColor = Color.FromArgb(200, 200, 200);
            m_MigrationsButton.Location = new Point(199, 0);
            m_MigrationsButton.Margin = new Padding(0);
            m_MigrationsButton.MinimumSize = new Size(58, 35);
            m_MigrationsButton.Name = "m_MigrationsButton";
            m_MigrationsButton.Padding = new Padding(0, 0, 0, 3);
            m_MigrationsButton.Size = new Size(95, 35);
            m_MigrationsButton.TabIndex = 3;
            m_MigrationsButton.Text = "Migrations";
            m_MigrationsButton.UseVisualStyleBackColor = false;
            m_MigrationsButton.Click += SwitchTab;
            // 
            // m_LockingButton
            // 
            m_LockingButton.AutoSize = true;
            m_LockingButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            m_LockingButton.BackColor = Color.FromArgb(58, 58, 58);
            m_LockingButton.BackgroundImageLayout = ImageLayout.Stretch;
            m_LockingButton.Cursor = Cursors.Hand;
            m_LockingButton.FlatAppearance.BorderSize = 0;
            m_LockingButton.FlatStyle = FlatStyle.Flat;
            m_LockingButton.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_LockingButton.ForeColor = Color.FromArgb(200, 200, 200);
            m_LockingButton.Location = new Point(421, 0);
            m_LockingButton.Margin = new Padding(0);
            m_LockingButton.MinimumSize = new Size(58, 35);
            m_LockingButton.Name = "m_LockingButton";
            m_LockingButton.Padding = new Padding(0, 0, 0, 3);
            m_LockingButton.Size = new Size(74, 35);
            m_LockingButton.TabIndex = 4;
            m_LockingButton.Text = "Locking";
            m_LockingButton.UseVisualStyleBackColor = false;
            m_LockingButton.Click += SwitchTab;
            // 
            // m_GetLatestButton
            // 
            m_GetLatestButton.AutoSize = true;
            m_GetLatestButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            m_GetLatestButton.BackColor = Color.FromArgb(58, 58, 58);
            m_GetLatestButton.BackgroundImageLayout = ImageLayout.Stretch;
            m_GetLatestButton.Cursor = Cursors.Hand;
            m_GetLatestButton.FlatAppearance.BorderSize = 0;
            m_GetLatestButton.FlatStyle = FlatStyle.Flat;
            m_GetLatestButton.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_GetLatestButton.ForeColor = Color.FromArgb(200, 200, 200);
            m_GetLatestButton.Image = Properties.Resources.get_latest;
            m_GetLatestButton.Location = new Point(95, 0);
            m_GetLatestButton.Margin = new Padding(0);
            m_GetLatestButton.MinimumSize = new Size(58, 35);
            m_GetLatestButton.Name = "m_GetLatestButton";
            m_GetLatestButton.Padding = new Padding(2, 0, 0, 3);
            m_GetLatestButton.Size = new Size(104, 35);
            m_GetLatestButton.TabIndex = 2;
            m_GetLatestButton.Text = "Get latest";
            m_GetLatestButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            m_GetLatestButton.UseVisualStyleBackColor = false;
            m_GetLatestButton.Click += SwitchTab;
            // 
            // m_SetupButton
            // 
            m_SetupButton.AutoSize = true;
            m_SetupButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            m_SetupButton.BackColor = Color.FromArgb(58, 58, 58);
            m_SetupButton.BackgroundImageLayout = ImageLayout.Stretch;
            m_SetupButton.Cursor = Cursors.Hand;
            m_SetupButton.FlatAppearance.BorderSize = 0;
            m_SetupButton.FlatStyle = FlatStyle.Flat;
            m_SetupButton.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_SetupButton.ForeColor = Color.FromArgb(200, 200, 200);
            m_SetupButton.Location = new Point(495, 0);
            m_SetupButton.Margin = new Padding(0);
            m_SetupButton.MinimumSize = new Size(58, 35);
            m_SetupButton.Name = "m_SetupButton";
            m_SetupButton.Padding = new Padding(0, 0, 0, 3);
            m_SetupButton.Size = new Size(60, 35);
            m_SetupButton.TabIndex = 4;
            m_SetupButton.Text = "Setup";
            m_SetupButton.UseVisualStyleBackColor = false;
            m_SetupButton.Click += SwitchTab;
            // 
            // m_FlowLayoutPanel
            // 
            m_FlowLayoutPanel.AutoSize = true;
            m_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            m_FlowLayoutPanel.Controls.Add(m_CommitButton);
            m_FlowLayoutPanel.Controls.Add(m_GetLatestButton);
            m_FlowLayoutPanel.Controls.Add(m_MigrationsButton);
            m_FlowLayoutPanel.Controls.Add(m_PrePostScriptsButton);
            m_FlowLayoutPanel.Controls.Add(m_LockingButton);
            m_FlowLayoutPanel.Controls.Add(m_SetupButton);
            m_FlowLayoutPanel.Dock = DockStyle.Fill;
            m_FlowLayoutPanel.Location = new Point(0, 0);
            m_FlowLayoutPanel.Name = "m_FlowLayoutPanel";
            m_FlowLayoutPanel.Size = new Size(555, 35);
            m_FlowLayoutPanel.TabIndex = 5;
            // 
            // m_PrePostScriptsButton
            // 
            m_PrePostScriptsButton.AutoSize = true;
            m_PrePostScriptsButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            m_PrePostScriptsButton.BackColor = Color.FromArgb(58, 58, 58);
            m_PrePostScriptsButton.BackgroundImageLayout = ImageLayout.Stretch;
            m_PrePostScriptsButton.Cursor = Cursors.Hand;
            m_PrePostScriptsButton.FlatAppearance.BorderSize = 0;
            m_PrePostScriptsButton.FlatStyle = FlatStyle.Flat;
            m_PrePostScriptsButton.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_PrePostScriptsButton.ForeColor = Color.FromArgb(200, 200, 200);
            m_PrePostScriptsButton.Location = new Point(294, 0);
            m_PrePostScriptsButton.Margin = new Padding(0);
            m_PrePostScriptsButton.MinimumSize = new Size(58, 35);
            m_PrePostScriptsButton.Name = "m_PrePostScriptsButton";
            m_PrePostScriptsButton.Padding = new Padding(0, 0, 0, 3);
            m_PrePostScriptsButton.Size = new Size(127, 35);
            m_PrePostScriptsButton.TabIndex = 5;
            m_PrePostScriptsButton.Text = "Pre && Post scripts";
            m_PrePostScriptsButton.UseVisualStyleBackColor = false;
            m_PrePostScriptsButton.Click += SwitchTab;
            // 
            // TabHeaderControl
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackColor = Color.White;
            Controls.Add(m_FlowLayoutPanel);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Margin = new Padding(2);
            MinimumSize = new Size(555, 35);
            Name = "TabHeaderControl";
            Size = new Size(555, 35);
            m_FlowLayoutPanel.ResumeLayout(false);
            m_FlowLayoutPanel.PerformLayout();
            ResumeLayout(false);
        }
    }
}
