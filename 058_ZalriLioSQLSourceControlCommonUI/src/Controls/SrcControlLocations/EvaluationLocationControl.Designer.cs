using ZalriLio.Shared.Controls.Help;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations
{
    internal sealed partial class EvaluationLocationControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EvaluationLocationControl));
            this.m_EvaluationHelpLinkLabel = new System.Windows.Forms.LinkLabel();
            this.m_NewEvaluationTextbox = new System.Windows.Forms.TextBox();
            this.m_InteractiveHelpAnchor = new InteractiveHelpAnchor();
            this.m_InvalidRepositoryNameLabel = new System.Windows.Forms.Label();
            this.m_ExistingEvaluationComboBox = new System.Windows.Forms.ComboBox();
            this.m_NewEvaluationRadioButton = new System.Windows.Forms.RadioButton();
            this.m_ExistingEvaluationRadioButton = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // m_EvaluationHelpLinkLabel
            // 
            this.m_EvaluationHelpLinkLabel.AutoSize = true;
            this.m_EvaluationHelpLinkLabel.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.m_EvaluationHelpLinkLabel.LinkArea = new System.Windows.Forms.LinkArea(203, 36);
            this.m_EvaluationHelpLinkLabel.Location = new System.Drawing.Point(16, 0);
            this.m_EvaluationHelpLinkLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.m_EvaluationHelpLinkLabel.Name = "m_EvaluationHelpLinkLabel";
            this.m_EvaluationHelpLinkLabel.Size = new System.Drawing.Size(517, 53);
            this.m_EvaluationHelpLinkLabel.TabIndex = 3;
            this.m_EvaluationHelpLinkLabel.TabStop = true;
            this.m_EvaluationHelpLinkLabel.Text = resources.GetString("m_EvaluationHelpLinkLabel.Text");
            this.m_EvaluationHelpLinkLabel.UseCompatibleTextRendering = true;
            this.m_EvaluationHelpLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnHelpLinkLabelClicked);
            // 
            // m_NewEvaluationTextbox
            // 
            this.m_NewEvaluationTextbox.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.m_NewEvaluationTextbox.Location = new System.Drawing.Point(36, 75);
            this.m_NewEvaluationTextbox.Margin = new System.Windows.Forms.Padding(2);
            this.m_NewEvaluationTextbox.Name = "m_NewEvaluationTextbox";
            this.m_NewEvaluationTextbox.Size = new System.Drawing.Size(482, 23);
            this.m_NewEvaluationTextbox.TabIndex = 16;
            this.m_NewEvaluationTextbox.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // m_InteractiveHelpAnchor
            // 
            this.m_InteractiveHelpAnchor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_InteractiveHelpAnchor.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_InteractiveHelpAnchor.Location = new System.Drawing.Point(194, 57);
            this.m_InteractiveHelpAnchor.MaximumSize = new System.Drawing.Size(19, 18);
            this.m_InteractiveHelpAnchor.MinimumSize = new System.Drawing.Size(19, 18);
            this.m_InteractiveHelpAnchor.Name = "m_InteractiveHelpAnchor";
            this.m_InteractiveHelpAnchor.ResourceName = "SOC_IH_EvaluationLocation";
            this.m_InteractiveHelpAnchor.Size = new System.Drawing.Size(19, 18);
            this.m_InteractiveHelpAnchor.TabIndex = 15;
            this.m_InteractiveHelpAnchor.TabStop = false;
            // 
            // m_InvalidRepositoryNameLabel
            // 
            this.m_InvalidRepositoryNameLabel.AutoSize = true;
            this.m_InvalidRepositoryNameLabel.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.m_InvalidRepositoryNameLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.m_InvalidRepositoryNameLabel.Location = new System.Drawing.Point(33, 99);
            this.m_InvalidRepositoryNameLabel.Name = "m_InvalidRepositoryNameLabel";
            this.m_InvalidRepositoryNameLabel.Size = new System.Drawing.Size(99, 15);
            this.m_InvalidRepositoryNameLabel.TabIndex = 9;
            this.m_InvalidRepositoryNameLabel.Text = "Cannot be empty";
            this.m_InvalidRepositoryNameLabel.Visible = false;
            // 
            // m_ExistingEvaluationComboBox
            // 
            this.m_ExistingEvaluationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_ExistingEvaluationComboBox.Enabled = false;
            this.m_ExistingEvaluationComboBox.FormattingEnabled = true;
            this.m_ExistingEvaluationComboBox.Location = new System.Drawing.Point(36, 141);
            this.m_ExistingEvaluationComboBox.Name = "m_ExistingEvaluationComboBox";
            this.m_ExistingEvaluationComboBox.Size = new System.Drawing.Size(482, 21);
            this.m_ExistingEvaluationComboBox.TabIndex = 19;
            // 
            // m_NewEvaluationRadioButton
            // 
            this.m_NewEvaluationRadioButton.Checked = true;
            this.m_NewEvaluationRadioButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_NewEvaluationRadioButton.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.m_NewEvaluationRadioButton.Location = new System.Drawing.Point(16, 55);
            this.m_NewEvaluationRadioButton.Name = "m_NewEvaluationRadioButton";
            this.m_NewEvaluationRadioButton.Padding = new System.Windows.Forms.Padding(0, 0, 0, 40);
            this.m_NewEvaluationRadioButton.Size = new System.Drawing.Size(595, 59);
            this.m_NewEvaluationRadioButton.TabIndex = 12;
            this.m_NewEvaluationRadioButton.TabStop = true;
            this.m_NewEvaluationRadioButton.Text = "Create a new evaluation repository:";
            this.m_NewEvaluationRadioButton.UseVisualStyleBackColor = true;
            this.m_NewEvaluationRadioButton.Click += new System.EventHandler(this.OnNewEvaluationClick);
            // 
            // m_ExistingEvaluationRadioButton
            // 
            this.m_ExistingEvaluationRadioButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_ExistingEvaluationRadioButton.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.m_ExistingEvaluationRadioButton.Location = new System.Drawing.Point(16, 117);
            this.m_ExistingEvaluationRadioButton.Name = "m_ExistingEvaluationRadioButton";
            this.m_ExistingEvaluationRadioButton.Size = new System.Drawing.Size(592, 27);
            this.m_ExistingEvaluationRadioButton.TabIndex = 17;
            this.m_ExistingEvaluationRadioButton.TabStop = true;
            this.m_ExistingEvaluationRadioButton.Text = "Use an existing evaluation repository:";
            this.m_ExistingEvaluationRadioButton.UseVisualStyleBackColor = true;
            this.m_ExistingEvaluationRadioButton.Click += new System.EventHandler(this.OnExistingEvaluationClick);
            // 
            // EvaluationLocationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.m_NewEvaluationTextbox);
            this.Controls.Add(this.m_InteractiveHelpAnchor);
            this.Controls.Add(this.m_ExistingEvaluationComboBox);
            this.Controls.Add(this.m_InvalidRepositoryNameLabel);
            this.Controls.Add(this.m_EvaluationHelpLinkLabel);
            this.Controls.Add(this.m_ExistingEvaluationRadioButton);
            this.Controls.Add(this.m_NewEvaluationRadioButton);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "EvaluationLocationControl";
            this.Size = new System.Drawing.Size(611, 255);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.LinkLabel m_EvaluationHelpLinkLabel;
        private InteractiveHelpAnchor m_InteractiveHelpAnchor;
        private System.Windows.Forms.TextBox m_NewEvaluationTextbox;
        private System.Windows.Forms.Label m_InvalidRepositoryNameLabel;
        private System.Windows.Forms.ComboBox m_ExistingEvaluationComboBox;
        private System.Windows.Forms.RadioButton m_NewEvaluationRadioButton;
        private System.Windows.Forms.RadioButton m_ExistingEvaluationRadioButton;
    }
}
