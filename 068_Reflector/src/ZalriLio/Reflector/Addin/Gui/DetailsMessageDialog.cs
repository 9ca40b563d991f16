/*
 * Shows a resizable dialog with a headline label above a read-only, non-wrapping multiline text
 * box. Headline and Message read and write those controls' text directly.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App.Resources;

namespace ZalriLio.Reflector.Addin.Gui
{
	public class DetailsMessageDialog : Form
	{
		private IContainer components;
		private TextBox details;
		private Label headline;
		private Button okButton;

		public DetailsMessageDialog()
		{
			this.InitializeComponent();
		}

		public string Headline
		{
			get
			{
				return this.headline.Text;
			}
			set
			{
				this.headline.Text = value;
			}
		}

		public string Message
		{
			get
			{
				return this.details.Text;
			}
			set
			{
				this.details.Text = value;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The OK button has zero size but is both the accept and the cancel button, so Enter and
		/// Escape close the dialog with DialogResult.OK.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DetailsMessageDialog));
			this.details = new TextBox();
			this.headline = new Label();
			this.okButton = new Button();
			this.SuspendLayout();
			// 
			// details
			// 
			this.details.BackColor = SystemColors.Window;
			this.details.Dock = DockStyle.Fill;
			this.details.Location = new Point(0, 24);
			this.details.Multiline = true;
			this.details.Name = (string)StringTable2.TextAt35150Len18();
			this.details.ReadOnly = true;
			this.details.ScrollBars = ScrollBars.Both;
			this.details.Size = new Size(629, 378);
			this.details.TabIndex = 2;
			this.details.WordWrap = false;
			// 
			// headline
			// 
			this.headline.BackColor = SystemColors.Window;
			this.headline.Dock = DockStyle.Top;
			this.headline.Location = new Point(0, 0);
			this.headline.Name = (string)StringTable2.TextAt79776Len40();
			this.headline.Size = new Size(629, 24);
			this.headline.TabIndex = 1;
			this.headline.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// okButton
			// 
			this.okButton.Location = new Point(203, 259);
			this.okButton.Name = (string)StringTable2.ReadFragment155708Len28();
			this.okButton.Size = new Size(0, 0);
			this.okButton.TabIndex = 0;
			this.okButton.Text = (string)StringTable2.ReadFragment154828Len16();
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.DialogResult = DialogResult.OK;
			// 
			// DetailsMessageDialog
			// 
			this.AcceptButton = this.okButton;
			this.CancelButton = this.okButton;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(629, 402);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.details);
			this.Controls.Add(this.headline);
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.Icon = (Icon)resources.GetObject((string)StringTable2.TextAt243488Len20());
			this.Name = (string)StringTable2.ReadFragment34064Len40();
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = (string)StringTable2.ReadFragment33324Len30();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
