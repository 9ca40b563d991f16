using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Controls;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
    partial class RevertChangesForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_CancelButton = new Button();
            this.m_AcceptButton = new Button();
            this.m_ChangesListGridControl = new CancellableDifferencesGridControl();
            this.m_InfoPanel = new Panel();
            this.m_HelpLabel = new Label();
            this.m_RevertInteractiveHelp = new InteractiveHelpAnchor();
            this.m_DatabaseContextLabel = new DatabaseContextNameLabel();
            this.m_CenterPanel = new Panel();
            this.m_ButtonPanel.SuspendLayout();
            this.m_InfoPanel.SuspendLayout();
            this.m_CenterPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ButtonPanel
            // 
            this.m_ButtonPanel.BackColor = SystemColors.Control;
            this.m_ButtonPanel.Controls.Add(this.m_CancelButton);
            this.m_ButtonPanel.Controls.Add(this.m_AcceptButton);
            this.m_ButtonPanel.Location = new Point(0, 519);
            this.m_ButtonPanel.Size = new Size(994, 37);
            this.m_ButtonPanel.TabIndex = 7;
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_CancelButton.DialogResult = DialogResult.Cancel;
            this.m_CancelButton.Location = new Point(913, 7);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new Size(75, 23);
            this.m_CancelButton.TabIndex = 2;
            this.m_CancelButton.Text = "Cancel";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            // 
            // m_AcceptButton
            // 
            this.m_AcceptButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_AcceptButton.Enabled = false;
            this.m_AcceptButton.Image = (Image)UiArtwork.UndoBlue16x16;
            this.m_AcceptButton.ImageAlign = ContentAlignment.MiddleLeft;
            this.m_AcceptButton.Location = new Point(788, 7);
            this.m_AcceptButton.Name = "m_AcceptButton";
            this.m_AcceptButton.Padding = new Padding(7, 0, 5, 0);
            this.m_AcceptButton.Size = new Size(119, 23);
            this.m_AcceptButton.TabIndex = 1;
            this.m_AcceptButton.Text = "Undo Changes";
            this.m_AcceptButton.TextAlign = ContentAlignment.MiddleRight;
            this.m_AcceptButton.UseVisualStyleBackColor = true;
            this.m_AcceptButton.Click += new System.EventHandler(this.OnAcceptButtonClick);
            // 
            // m_ChangesListGridControl
            // 
            this.m_ChangesListGridControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_ChangesListGridControl.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_ChangesListGridControl.Location = new Point(0, 60);
            this.m_ChangesListGridControl.Name = "m_ChangesListGridControl";
            this.m_ChangesListGridControl.Size = new Size(998, 460);
            this.m_ChangesListGridControl.TabIndex = 0;
            // 
            // m_InfoPanel
            // 
            this.m_InfoPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_InfoPanel.BackColor = Color.FromArgb(0, 0, 0, 0);
            this.m_InfoPanel.Controls.Add(this.m_HelpLabel);
            this.m_InfoPanel.Controls.Add(this.m_RevertInteractiveHelp);
            this.m_InfoPanel.Controls.Add(this.m_DatabaseContextLabel);
            this.m_InfoPanel.Location = new Point(0, 0);
            this.m_InfoPanel.Name = "m_InfoPanel";
            this.m_InfoPanel.Size = new Size(994, 60);
            this.m_InfoPanel.TabIndex = 6;
            // 
            // m_HelpLabel
            // 
            this.m_HelpLabel.AutoSize = true;
            this.m_HelpLabel.Location = new Point(12, 36);
            this.m_HelpLabel.Name = "m_HelpLabel";
            this.m_HelpLabel.Size = new Size(157, 13);
            this.m_HelpLabel.TabIndex = 4;
            this.m_HelpLabel.Text = "Choose which objects to revert";
            // 
            // m_RevertInteractiveHelp
            // 
            ((Control)this.m_RevertInteractiveHelp).Cursor = Cursors.Hand;
            ((Control)this.m_RevertInteractiveHelp).Location = new Point(170, 35);
            ((Control)this.m_RevertInteractiveHelp).MaximumSize = new Size(16, 16);
            ((Control)this.m_RevertInteractiveHelp).MinimumSize = new Size(16, 16);
            ((Control)this.m_RevertInteractiveHelp).Name = "m_RevertInteractiveHelp";
            this.m_RevertInteractiveHelp.ResourceName = "SOC_IH_RevertChangesForm";
            ((Control)this.m_RevertInteractiveHelp).Size = new Size(16, 16);
            ((Control)this.m_RevertInteractiveHelp).TabIndex = 3;
            // 
            // m_DatabaseContextLabel
            // 
            this.m_DatabaseContextLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_DatabaseContextLabel.BackColor = Color.White;
            this.m_DatabaseContextLabel.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_DatabaseContextLabel.ForeColor = Color.Silver;
            this.m_DatabaseContextLabel.Dock = DockStyle.Top;
            this.m_DatabaseContextLabel.Location = new Point(0, 0);
            this.m_DatabaseContextLabel.Name = "m_DatabaseContextLabel";
            this.m_DatabaseContextLabel.Size = new Size(300, 28);
            this.m_DatabaseContextLabel.TabIndex = 5;
            this.m_DatabaseContextLabel.TabStop = false;
            // 
            // m_CenterPanel
            // 
            this.m_CenterPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_CenterPanel.Controls.Add(this.m_ChangesListGridControl);
            this.m_CenterPanel.Location = new Point(-2, 0);
            this.m_CenterPanel.Name = "m_CenterPanel";
            this.m_CenterPanel.Size = new Size(996, 556);
            this.m_CenterPanel.TabIndex = 0;
            // 
            // RevertChangesForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new Size(994, 556);
            this.Controls.Add(this.m_InfoPanel);
            this.Controls.Add(this.m_CenterPanel);
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.Name = "RevertChangesForm";
            this.RememberPosition = true;
            this.FormClosed += new FormClosedEventHandler(this.OnFormClosed);
            this.Controls.SetChildIndex(this.m_CenterPanel, 0);
            this.Controls.SetChildIndex(this.m_InfoPanel, 0);
            this.Controls.SetChildIndex(this.m_ButtonPanel, 0);
            this.m_ButtonPanel.ResumeLayout(false);
            this.m_InfoPanel.ResumeLayout(false);
            this.m_InfoPanel.PerformLayout();
            this.m_CenterPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Button m_CancelButton;
        private Button m_AcceptButton;
        private CancellableDifferencesGridControl m_ChangesListGridControl;
        private Panel m_InfoPanel;
        private DatabaseContextNameLabel m_DatabaseContextLabel;
        private InteractiveHelpAnchor m_RevertInteractiveHelp;
        private Label m_HelpLabel;
        private Panel m_CenterPanel;
    }
}
