/*
 * Provides a plain 400 by 358 form that loads its icon from resources and uses one string for both
 * its name and its caption.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App.Resources;

namespace ZalriLio.Reflector.Addin.Gui.Licensing
{
	public class BaseForm : Form
	{
		private IContainer components = new Container();

		public BaseForm()
		{
			this.InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(BaseForm));
			this.SuspendLayout();
			this.ClientSize = new Size(400, 358);
			this.Icon = (Icon)resources.GetObject((string)StringTable2.TextAt243488Len20());
			this.Name = (string)StringTable2.TextAt77870Len16();
			this.Text = (string)StringTable2.TextAt77870Len16();
			this.ResumeLayout(false);
		}
	}
}
