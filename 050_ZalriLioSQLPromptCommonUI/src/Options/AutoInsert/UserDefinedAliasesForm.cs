/*
 * Shows a fixed-size modal dialog that pairs an object name with the alias to use for it, and
 * callers exchange both values through ObjectName and Alias. Save and Cancel, bound as the accept
 * and cancel buttons, close it with OK or Cancel. Asking for help opens the user-defined aliases
 * topic.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Controls;
using ZalriLio.SQLPrompt.CommonUI.Forms;
using ZalriLio.SQLPrompt.CommonUI.Help;

namespace ZalriLio.SQLPrompt.CommonUI.Options.AutoInsert
{
	public class UserDefinedAliasesForm : BaseForm
	{
		private IContainer components;

		private Panel _bottomPanel;

		private GradientPanel gradientPanel1;

		private Button _save;

		private Button _cancel;

		private Label _lblNewAliasHelp;

		private TextBox _alias;

		private TextBox _tableName;

		private Label _lblAlias;

		private Label _lblName;

		public string Alias
		{
			get
			{
				return _alias.Text;
			}
			set
			{
				_alias.Text = value;
			}
		}

		public string ObjectName
		{
			get
			{
				return _tableName.Text;
			}
			set
			{
				_tableName.Text = value;
			}
		}

		public UserDefinedAliasesForm()
		{
			InitializeComponent();
		}

		private void TextBoxTextChanged(object sender, EventArgs e)
		{
			// Both text boxes share this handler, so editing either one rechecks that both hold
			// non-whitespace text: a name of "Orders" with an alias of "  " keeps Save disabled.
			_save.Enabled = !string.IsNullOrWhiteSpace(_alias.Text) && !string.IsNullOrWhiteSpace(_tableName.Text);
		}

		private void UserDefinedAliasesForm_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			HelpUtils.ShowHelpTopicByContextId(HelpContextId.AliasesUserDefined);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this._bottomPanel = new System.Windows.Forms.Panel();
			this._save = new System.Windows.Forms.Button();
			this._cancel = new System.Windows.Forms.Button();
			this.gradientPanel1 = new ZalriLio.SQLPrompt.CommonUI.Controls.GradientPanel();
			this._alias = new System.Windows.Forms.TextBox();
			this._tableName = new System.Windows.Forms.TextBox();
			this._lblAlias = new System.Windows.Forms.Label();
			this._lblName = new System.Windows.Forms.Label();
			this._lblNewAliasHelp = new System.Windows.Forms.Label();
			this._bottomPanel.SuspendLayout();
			this.gradientPanel1.SuspendLayout();
			base.SuspendLayout();
			this._bottomPanel.Controls.Add(this._save);
			this._bottomPanel.Controls.Add(this._cancel);
			this._bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._bottomPanel.Location = new System.Drawing.Point(0, 112);
			this._bottomPanel.Name = "_bottomPanel";
			this._bottomPanel.Size = new System.Drawing.Size(359, 40);
			this._bottomPanel.TabIndex = 1;
			this._save.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this._save.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._save.Enabled = false;
			this._save.Location = new System.Drawing.Point(192, 8);
			this._save.Name = "_save";
			this._save.Size = new System.Drawing.Size(75, 25);
			this._save.TabIndex = 0;
			this._save.Text = "&Save";
			this._save.UseVisualStyleBackColor = true;
			this._cancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancel.Location = new System.Drawing.Point(275, 8);
			this._cancel.Name = "_cancel";
			this._cancel.Size = new System.Drawing.Size(75, 26);
			this._cancel.TabIndex = 1;
			this._cancel.Text = "Cancel";
			this._cancel.UseVisualStyleBackColor = true;
			this.gradientPanel1.BackColor = System.Drawing.Color.Transparent;
			this.gradientPanel1.Controls.Add(this._alias);
			this.gradientPanel1.Controls.Add(this._tableName);
			this.gradientPanel1.Controls.Add(this._lblAlias);
			this.gradientPanel1.Controls.Add(this._lblName);
			this.gradientPanel1.Controls.Add(this._lblNewAliasHelp);
			this.gradientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
			this.gradientPanel1.Name = "gradientPanel1";
			this.gradientPanel1.Size = new System.Drawing.Size(359, 112);
			this.gradientPanel1.TabIndex = 0;
			this._alias.Location = new System.Drawing.Point(94, 71);
			this._alias.Name = "_alias";
			this._alias.Size = new System.Drawing.Size(253, 21);
			this._alias.TabIndex = 4;
			this._alias.TextChanged += new System.EventHandler(TextBoxTextChanged);
			this._tableName.Location = new System.Drawing.Point(94, 44);
			this._tableName.Name = "_tableName";
			this._tableName.Size = new System.Drawing.Size(253, 21);
			this._tableName.TabIndex = 2;
			this._tableName.TextChanged += new System.EventHandler(TextBoxTextChanged);
			this._lblAlias.AutoSize = true;
			this._lblAlias.BackColor = System.Drawing.Color.Transparent;
			this._lblAlias.Location = new System.Drawing.Point(55, 74);
			this._lblAlias.Name = "_lblAlias";
			this._lblAlias.Size = new System.Drawing.Size(33, 13);
			this._lblAlias.TabIndex = 3;
			this._lblAlias.Text = "&Alias:";
			this._lblName.AutoSize = true;
			this._lblName.BackColor = System.Drawing.Color.Transparent;
			this._lblName.Location = new System.Drawing.Point(16, 47);
			this._lblName.Name = "_lblName";
			this._lblName.Size = new System.Drawing.Size(72, 13);
			this._lblName.TabIndex = 1;
			this._lblName.Text = "Object &name:";
			this._lblNewAliasHelp.BackColor = System.Drawing.Color.Transparent;
			this._lblNewAliasHelp.Location = new System.Drawing.Point(12, 9);
			this._lblNewAliasHelp.Name = "_lblNewAliasHelp";
			this._lblNewAliasHelp.Size = new System.Drawing.Size(339, 38);
			this._lblNewAliasHelp.TabIndex = 0;
			this._lblNewAliasHelp.Text = "Define the alias to use for a table or view name.";
			base.AcceptButton = this._save;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.CancelButton = this._cancel;
			base.ClientSize = new System.Drawing.Size(359, 152);
			base.Controls.Add(this.gradientPanel1);
			base.Controls.Add(this._bottomPanel);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "UserDefinedAliasesForm";
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Define Custom Alias";
			base.HelpRequested += new System.Windows.Forms.HelpEventHandler(UserDefinedAliasesForm_HelpRequested);
			this._bottomPanel.ResumeLayout(false);
			this.gradientPanel1.ResumeLayout(false);
			this.gradientPanel1.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
