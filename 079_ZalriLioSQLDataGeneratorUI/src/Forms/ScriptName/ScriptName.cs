/*
 * A modal dialog that collects a script name, enabling OK only while the box holds non-whitespace
 * text and returning OK or Cancel through the buttons' dialog results.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLDataGenerator.UI.Forms.ScriptName
{
	public class ScriptName : Form
	{
		private IContainer components;

		private Button m_Cancel;

		private Button m_OK;

		private TextBox m_ScriptName;

		/// <summary>
		/// The getter trims but the setter does not, so setting " a " reads back as "a".
		/// </summary>
		public string SQLScriptName
		{
			get
			{
				return m_ScriptName.Text.Trim();
			}
			set
			{
				m_ScriptName.Text = value;
			}
		}

		public ScriptName()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Whitespace-only text such as "  " trims to length 0 and disables OK.
		/// </summary>
		public void EnableDisableOK()
		{
			m_OK.Enabled = m_ScriptName.Text.Trim().Length > 0;
		}

		private void m_ScriptName_TextChanged(object sender, EventArgs e)
		{
			EnableDisableOK();
		}

		private void ScriptName_Load(object sender, EventArgs e)
		{
			EnableDisableOK();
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
			this.m_Cancel = new Button();
			this.m_OK = new Button();
			this.m_ScriptName = new TextBox();
			base.SuspendLayout();
			this.m_Cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.m_Cancel.DialogResult = DialogResult.Cancel;
			this.m_Cancel.Location = new Point(206, 46);
			this.m_Cancel.Name = "m_Cancel";
			this.m_Cancel.Size = new Size(75, 23);
			this.m_Cancel.TabIndex = 2;
			this.m_Cancel.Text = "Cancel";
			this.m_Cancel.UseVisualStyleBackColor = true;
			this.m_OK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.m_OK.DialogResult = DialogResult.OK;
			this.m_OK.Location = new Point(126, 46);
			this.m_OK.Name = "m_OK";
			this.m_OK.Size = new Size(75, 23);
			this.m_OK.TabIndex = 1;
			this.m_OK.Text = "OK";
			this.m_OK.UseVisualStyleBackColor = true;
			this.m_ScriptName.Location = new Point(12, 12);
			this.m_ScriptName.Name = "m_ScriptName";
			this.m_ScriptName.Size = new Size(269, 21);
			this.m_ScriptName.TabIndex = 0;
			this.m_ScriptName.TextChanged += new EventHandler(m_ScriptName_TextChanged);
			AcceptButton = m_OK;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			CancelButton = m_Cancel;
			base.ClientSize = new Size(293, 81);
			base.Controls.Add(m_ScriptName);
			base.Controls.Add(m_Cancel);
			base.Controls.Add(m_OK);
			Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "ScriptName";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterParent;
			Text = "New Script Name";
			base.Load += new EventHandler(ScriptName_Load);
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
