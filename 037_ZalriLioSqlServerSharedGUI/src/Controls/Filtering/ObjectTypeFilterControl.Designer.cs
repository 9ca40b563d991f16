namespace ZalriLio.SqlServer.SharedGUI.Controls.Filtering
{
	partial class ObjectTypeFilterControl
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
			if (disposing && components != null)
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
			this.m_ObjectTypeCheckBox = new System.Windows.Forms.CheckBox();
			this.m_EditFilterButton = new System.Windows.Forms.Button();
			this.m_ButtonPanel = new System.Windows.Forms.Panel();
			this.m_DeleteFilterButton = new System.Windows.Forms.Button();
			this.m_FilterDescriptionLabel = new System.Windows.Forms.Label();
			this.m_FilterDescriptionPanel = new System.Windows.Forms.Panel();
			this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.m_ButtonPanel.SuspendLayout();
			this.m_FilterDescriptionPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_ObjectTypeCheckBox
			// 
			this.m_ObjectTypeCheckBox.AutoSize = true;
			this.m_ObjectTypeCheckBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_ObjectTypeCheckBox.Location = new System.Drawing.Point(0, 0);
			this.m_ObjectTypeCheckBox.Margin = new System.Windows.Forms.Padding(0);
			this.m_ObjectTypeCheckBox.Name = "m_ObjectTypeCheckBox";
			this.m_ObjectTypeCheckBox.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.m_ObjectTypeCheckBox.Size = new System.Drawing.Size(174, 17);
			this.m_ObjectTypeCheckBox.TabIndex = 0;
			this.m_ObjectTypeCheckBox.Text = "checkBox1";
			this.m_ObjectTypeCheckBox.UseVisualStyleBackColor = true;
			// 
			// m_EditFilterButton
			// 
			this.m_EditFilterButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.m_EditFilterButton.Cursor = System.Windows.Forms.Cursors.Hand;
			this.m_EditFilterButton.FlatAppearance.BorderSize = 0;
			this.m_EditFilterButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_EditFilterButton.Image = global::ZalriLio.SqlServer.SharedGUI.Properties.Resources.edit_16x16;
			this.m_EditFilterButton.Location = new System.Drawing.Point(0, 0);
			this.m_EditFilterButton.Name = "m_EditFilterButton";
			this.m_EditFilterButton.Size = new System.Drawing.Size(16, 16);
			this.m_EditFilterButton.TabIndex = 1;
			this.m_EditFilterButton.TabStop = false;
			this.m_EditFilterButton.UseVisualStyleBackColor = true;
			this.m_EditFilterButton.Click += new System.EventHandler(this.m_EditFilterButton_Click);
			// 
			// m_ButtonPanel
			// 
			this.m_ButtonPanel.Controls.Add(this.m_DeleteFilterButton);
			this.m_ButtonPanel.Controls.Add(this.m_EditFilterButton);
			this.m_ButtonPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.m_ButtonPanel.Location = new System.Drawing.Point(174, 0);
			this.m_ButtonPanel.Margin = new System.Windows.Forms.Padding(0);
			this.m_ButtonPanel.Name = "m_ButtonPanel";
			this.m_ButtonPanel.Size = new System.Drawing.Size(16, 36);
			this.m_ButtonPanel.TabIndex = 2;
			// 
			// m_DeleteFilterButton
			// 
			this.m_DeleteFilterButton.BackColor = System.Drawing.Color.Transparent;
			this.m_DeleteFilterButton.Cursor = System.Windows.Forms.Cursors.Hand;
			this.m_DeleteFilterButton.FlatAppearance.BorderSize = 0;
			this.m_DeleteFilterButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_DeleteFilterButton.Image = global::ZalriLio.SqlServer.SharedGUI.Properties.Resources.clear_cross_16x16;
			this.m_DeleteFilterButton.Location = new System.Drawing.Point(0, 16);
			this.m_DeleteFilterButton.Name = "m_DeleteFilterButton";
			this.m_DeleteFilterButton.Size = new System.Drawing.Size(16, 16);
			this.m_DeleteFilterButton.TabIndex = 2;
			this.m_DeleteFilterButton.TabStop = false;
			this.m_DeleteFilterButton.UseVisualStyleBackColor = true;
			this.m_DeleteFilterButton.Click += new System.EventHandler(this.m_DeleteFilterButton_Click);
			// 
			// m_FilterDescriptionLabel
			// 
			this.m_FilterDescriptionLabel.AutoEllipsis = true;
			this.m_FilterDescriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_FilterDescriptionLabel.Location = new System.Drawing.Point(0, 17);
			this.m_FilterDescriptionLabel.Name = "m_FilterDescriptionLabel";
			this.m_FilterDescriptionLabel.Size = new System.Drawing.Size(174, 19);
			this.m_FilterDescriptionLabel.TabIndex = 3;
			this.m_FilterDescriptionLabel.Text = "Exclude if ( object name begins with abc )";
			// 
			// m_FilterDescriptionPanel
			// 
			this.m_FilterDescriptionPanel.Controls.Add(this.m_FilterDescriptionLabel);
			this.m_FilterDescriptionPanel.Controls.Add(this.m_ObjectTypeCheckBox);
			this.m_FilterDescriptionPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_FilterDescriptionPanel.Location = new System.Drawing.Point(0, 0);
			this.m_FilterDescriptionPanel.Margin = new System.Windows.Forms.Padding(0);
			this.m_FilterDescriptionPanel.Name = "m_FilterDescriptionPanel";
			this.m_FilterDescriptionPanel.Size = new System.Drawing.Size(174, 36);
			this.m_FilterDescriptionPanel.TabIndex = 4;
			// 
			// ObjectTypeFilterControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.m_FilterDescriptionPanel);
			this.Controls.Add(this.m_ButtonPanel);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "ObjectTypeFilterControl";
			this.Size = new System.Drawing.Size(190, 36);
			this.m_ButtonPanel.ResumeLayout(false);
			this.m_FilterDescriptionPanel.ResumeLayout(false);
			this.m_FilterDescriptionPanel.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.CheckBox m_ObjectTypeCheckBox;
		private System.Windows.Forms.Button m_EditFilterButton;
		private System.Windows.Forms.Panel m_ButtonPanel;
		private System.Windows.Forms.Button m_DeleteFilterButton;
		private System.Windows.Forms.Label m_FilterDescriptionLabel;
		private System.Windows.Forms.Panel m_FilterDescriptionPanel;
		private System.Windows.Forms.ToolTip m_ToolTip;
	}
}
