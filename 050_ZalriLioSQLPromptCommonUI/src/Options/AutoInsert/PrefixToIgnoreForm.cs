/*
 * Shows a fixed-size modal dialog in which the user enters one prefix, which callers set and read
 * through Prefix. Save and Cancel, bound as the form's accept and cancel buttons, close it with OK
 * or Cancel. Asking for help opens the alias prefix help topic.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Controls;
using ZalriLio.SQLPrompt.CommonUI.Forms;
using ZalriLio.SQLPrompt.CommonUI.Help;

namespace ZalriLio.SQLPrompt.CommonUI.Options.AutoInsert
{
	public class PrefixToIgnoreForm : BaseForm
	{
		private IContainer components;

		private Panel panel1;

		private Button _save;

		private Button _cancel;

		private GradientPanel gradientPanel1;

		private TextBox _prefix;

		private Label _lblPrefix;

		private Label _lblPrefixHelp;

		public string Prefix
		{
			get
			{
				return _prefix.Text;
			}
			set
			{
				_prefix.Text = value;
			}
		}

		public PrefixToIgnoreForm()
		{
			InitializeComponent();
		}

		private void _prefix_TextChanged(object sender, EventArgs e)
		{
			// Save starts disabled and turns on only once the box holds a non-whitespace
			// character, so "  " keeps it off while "tbl" enables it; setting Prefix also raises
			// this event.
			_save.Enabled = !string.IsNullOrWhiteSpace(_prefix.Text);
		}

		private void PrefixToIgnoreForm_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			HelpUtils.ShowHelpTopicByContextId(HelpContextId.AliasesPrefixToIgnore);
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
			this.panel1 = new System.Windows.Forms.Panel();
			this._save = new System.Windows.Forms.Button();
			this._cancel = new System.Windows.Forms.Button();
			this.gradientPanel1 = new ZalriLio.SQLPrompt.CommonUI.Controls.GradientPanel();
			this._prefix = new System.Windows.Forms.TextBox();
			this._lblPrefix = new System.Windows.Forms.Label();
			this._lblPrefixHelp = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.gradientPanel1.SuspendLayout();
			base.SuspendLayout();
			this.panel1.Controls.Add(this._save);
			this.panel1.Controls.Add(this._cancel);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 98);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(298, 40);
			this.panel1.TabIndex = 1;
			this._save.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._save.Enabled = false;
			this._save.Location = new System.Drawing.Point(132, 7);
			this._save.Name = "_save";
			this._save.Size = new System.Drawing.Size(75, 25);
			this._save.TabIndex = 0;
			this._save.Text = "&Save";
			this._save.UseVisualStyleBackColor = true;
			this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancel.Location = new System.Drawing.Point(213, 7);
			this._cancel.Name = "_cancel";
			this._cancel.Size = new System.Drawing.Size(75, 25);
			this._cancel.TabIndex = 1;
			this._cancel.Text = "Cancel";
			this._cancel.UseVisualStyleBackColor = true;
			this.gradientPanel1.BackColor = System.Drawing.Color.Transparent;
			this.gradientPanel1.Controls.Add(this._prefix);
			this.gradientPanel1.Controls.Add(this._lblPrefix);
			this.gradientPanel1.Controls.Add(this._lblPrefixHelp);
			this.gradientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
			this.gradientPanel1.Name = "gradientPanel1";
			this.gradientPanel1.Size = new System.Drawing.Size(298, 98);
			this.gradientPanel1.TabIndex = 0;
			this._prefix.Location = new System.Drawing.Point(67, 51);
			this._prefix.Name = "_prefix";
			this._prefix.Size = new System.Drawing.Size(209, 21);
			this._prefix.TabIndex = 2;
			this._prefix.TextChanged += new System.EventHandler(_prefix_TextChanged);
			this._lblPrefix.AutoSize = true;
			this._lblPrefix.BackColor = System.Drawing.Color.Transparent;
			this._lblPrefix.Location = new System.Drawing.Point(22, 54);
			this._lblPrefix.Name = "_lblPrefix";
			this._lblPrefix.Size = new System.Drawing.Size(39, 13);
			this._lblPrefix.TabIndex = 1;
			this._lblPrefix.Text = "&Prefix:";
			this._lblPrefixHelp.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this._lblPrefixHelp.BackColor = System.Drawing.Color.Transparent;
			this._lblPrefixHelp.Location = new System.Drawing.Point(12, 9);
			this._lblPrefixHelp.Name = "_lblPrefixHelp";
			this._lblPrefixHelp.Size = new System.Drawing.Size(279, 34);
			this._lblPrefixHelp.TabIndex = 0;
			this._lblPrefixHelp.Text = "Specify the prefix to be ignored when SQL Prompt generates an alias for a table or view name.";
			base.AcceptButton = this._save;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.CancelButton = this._cancel;
			base.ClientSize = new System.Drawing.Size(298, 138);
			base.Controls.Add(this.gradientPanel1);
			base.Controls.Add(this.panel1);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "PrefixToIgnoreForm";
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Prefix to Ignore";
			base.HelpRequested += new System.Windows.Forms.HelpEventHandler(PrefixToIgnoreForm_HelpRequested);
			this.panel1.ResumeLayout(false);
			this.gradientPanel1.ResumeLayout(false);
			this.gradientPanel1.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
