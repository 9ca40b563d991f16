/*
 * Base window with a fixed 400x358 client size and an icon read from the form's resources;
 * disposing it also disposes its component container.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Reflector.Application.Licensing {
	public class BaseForm : Form {
		private IContainer components = new Container();

		public BaseForm() {
			InitializeComponent();
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(BaseForm));
			SuspendLayout();
			ClientSize = new Size(400, 358);
			Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
			Name = "BaseForm";
			Text = "BaseForm";
			ResumeLayout(false);
		}
	}
}
