using System.ComponentModel;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.BulkActions.CodeAnalysis
{
	partial class CodeAnalysisWindow
	{
		/// <summary>
		///  Required designer variable.
		/// </summary>
		private IContainer components = null;

		/// <summary>
		///  Clean up any resources being used.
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

		#region Windows Form Designer generated code

		/// <summary>
		///  Required method for Designer support - do not modify
		///  the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.Label directoryLabel;
			Label label1;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CodeAnalysisWindow));
			this.directoryBrowseButton = new System.Windows.Forms.Button();
			this.directoryTextbox = new System.Windows.Forms.TextBox();
			this.startAnalysisButton = new System.Windows.Forms.Button();
			this.ApplyFixesCheckbox = new System.Windows.Forms.CheckBox();
			this.CreateBackupsCheckbox = new System.Windows.Forms.CheckBox();
			directoryLabel = new System.Windows.Forms.Label();
			label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// directoryLabel
			// 
			directoryLabel.AutoSize = true;
			directoryLabel.Location = new System.Drawing.Point(12, 48);
			directoryLabel.Name = "directoryLabel";
			directoryLabel.Size = new System.Drawing.Size(52, 13);
			directoryLabel.TabIndex = 7;
			directoryLabel.Text = "Directory:";
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(12, 9);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(233, 13);
			label1.TabIndex = 10;
			label1.Text = "Run code analysis on all SQL files in a directory.";
			// 
			// directoryBrowseButton
			// 
			this.directoryBrowseButton.Anchor = ((AnchorStyles.Top | AnchorStyles.Right));
			this.directoryBrowseButton.Location = new System.Drawing.Point(569, 45);
			this.directoryBrowseButton.Name = "directoryBrowseButton";
			this.directoryBrowseButton.Size = new System.Drawing.Size(31, 20);
			this.directoryBrowseButton.TabIndex = 8;
			this.directoryBrowseButton.Text = "...";
			this.directoryBrowseButton.UseVisualStyleBackColor = true;
			this.directoryBrowseButton.Click += new System.EventHandler(this.OnDirectoryBrowseButtonClicked);
			// 
			// directoryTextbox
			// 
			this.directoryTextbox.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
			this.directoryTextbox.Location = new System.Drawing.Point(70, 45);
			this.directoryTextbox.Name = "directoryTextbox";
			this.directoryTextbox.Size = new System.Drawing.Size(493, 20);
			this.directoryTextbox.TabIndex = 6;
			this.directoryTextbox.TextChanged += new System.EventHandler(this.OnDirectoryTextBoxChanged);
			// 
			// startAnalysisButton
			// 
			this.startAnalysisButton.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.startAnalysisButton.Enabled = false;
			this.startAnalysisButton.Location = new System.Drawing.Point(525, 115);
			this.startAnalysisButton.Name = "startAnalysisButton";
			this.startAnalysisButton.Size = new System.Drawing.Size(75, 23);
			this.startAnalysisButton.TabIndex = 9;
			this.startAnalysisButton.Text = "Analyze";
			this.startAnalysisButton.UseVisualStyleBackColor = true;
			this.startAnalysisButton.Click += new System.EventHandler(this.OnStartAnalysisButtonClicked);
			// 
			// ApplyFixesCheckbox
			// 
			this.ApplyFixesCheckbox.AutoSize = true;
			this.ApplyFixesCheckbox.Location = new System.Drawing.Point(70, 71);
			this.ApplyFixesCheckbox.Name = "ApplyFixesCheckbox";
			this.ApplyFixesCheckbox.Size = new System.Drawing.Size(123, 17);
			this.ApplyFixesCheckbox.TabIndex = 11;
			this.ApplyFixesCheckbox.Text = "Apply auto fixes";
			this.ApplyFixesCheckbox.UseVisualStyleBackColor = true;
			this.ApplyFixesCheckbox.CheckedChanged += new System.EventHandler(this.OnApplyFixesCheckboxChanged);
			// 
			// CreateBackupsCheckbox
			// 
			this.CreateBackupsCheckbox.AutoSize = true;
			this.CreateBackupsCheckbox.Enabled = false;
			this.CreateBackupsCheckbox.Location = new System.Drawing.Point(90, 93);
			this.CreateBackupsCheckbox.Name = "CreateBackupsCheckbox";
			this.CreateBackupsCheckbox.Size = new System.Drawing.Size(101, 17);
			this.CreateBackupsCheckbox.TabIndex = 12;
			this.CreateBackupsCheckbox.Text = "Create backups of fixed files";
			this.CreateBackupsCheckbox.UseVisualStyleBackColor = true;
			// 
			// CodeAnalysisWindow
			// 
			this.AcceptButton = this.startAnalysisButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(612, 150);
			this.Controls.Add(this.CreateBackupsCheckbox);
			this.Controls.Add(this.ApplyFixesCheckbox);
			this.Controls.Add(label1);
			this.Controls.Add(this.startAnalysisButton);
			this.Controls.Add(this.directoryBrowseButton);
			this.Controls.Add(directoryLabel);
			this.Controls.Add(this.directoryTextbox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CodeAnalysisWindow";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Bulk Action: Code Analysis";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private Button directoryBrowseButton;
		private TextBox directoryTextbox;
		private Button startAnalysisButton;
		private CheckBox ApplyFixesCheckbox;
		private CheckBox CreateBackupsCheckbox;
	}
}
