/*
 * A caption strip: a white, vertically centred label over a dark gray (58,58,58) background. The
 * label is anchored on all four sides, so it stretches with the control, and Text reads and writes
 * the label.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace App.Controls
{
	internal class PanelCaption : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.Container components = null;

		public PanelCaption()
		{
			this.InitializeComponent();
			// Set after InitializeComponent so that it replaces any colour the designer code
			// assigned.
			this.BackColor = System.Drawing.Color.FromArgb(58, 58, 58);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(8, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(168, 24);
            this.label1.TabIndex = 0;
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PanelCaption
            // 
            this.Controls.Add(this.label1);
            this.Name = "PanelCaption";
            this.Size = new System.Drawing.Size(184, 24);
            this.ResumeLayout(false);

        }

		/// <summary>
		/// Forwards to the label's text, not to the control's own inherited Text.
		/// </summary>
		public string Text
		{
			get
			{
				return this.label1.Text;
			}
			set
			{
				this.label1.Text = value;
			}
		}

		/// <summary>
		/// The DefaultValue string names the same 58,58,58 colour that the constructor sets.
		/// </summary>
		[Browsable(false), DefaultValue("58,58,58")]
		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
			}
		}
	}
}
