/*
 * A popup container with a single docked multiline text box; Update sets its text to
 * content.ToString(), so content must not be null.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;

namespace ZalriLio.Profiler.UI
{
	public sealed class SourceCodePopup : PopupControlContainer
	{
	
		private TextBox textBox1;

		public SourceCodePopup()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBox1.Location = new System.Drawing.Point(0, 0);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(200, 100);
			this.textBox1.TabIndex = 0;
			this.textBox1.Text = "textBox1";
			this.Controls.Add(this.textBox1);
			this.ResumeLayout(false);
		}

		public void Update(object content)
		{
			textBox1.Text = content.ToString();
		}
	}
}
