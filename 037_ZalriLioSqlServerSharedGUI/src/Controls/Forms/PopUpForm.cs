/*
 * A borderless base form whose window is created with the popup style and, when a derived form
 * sets ShowDropShadow, with a drop-shadow class style. Both are left out while the designer hosts
 * the form. CreateParams is read when the window handle is created, so ShowDropShadow must be set
 * before then to take effect.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Controls.Forms
{
	internal class PopUpForm : Form
	{
		/// <summary>
		/// unchecked is needed because 0x80000000 is larger than int.MaxValue, so the top bit
		/// becomes a negative int that can be OR-ed into Style.
		/// </summary>
		private const int WS_POPUP = unchecked((int)0x80000000);
		private const int CS_DROPSHADOW = 0x00020000;

		private IContainer components = null;

		protected bool ShowDropShadow { get; set; }

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Custom

        protected override CreateParams CreateParams
        {
            get
            {
                var createParams = base.CreateParams;

                // At design time the base parameters are returned unchanged, so the designer gets
                // an ordinary window.
                if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
                {
                    // Make this a popup form
                    createParams.Style |= WS_POPUP;

                    if (ShowDropShadow)
                    {
                        createParams.ClassStyle |= CS_DROPSHADOW;
                    }
                }
                return createParams;
            }
        }

        #endregion

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// PopUpForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 261);
			FormBorderStyle = FormBorderStyle.None;
			this.Name = "PopUpForm";
			this.Text = "PopUpForm";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
