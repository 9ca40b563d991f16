using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using App.Resources;

namespace ZalriLio.Reflector.Addin.Gui.Licensing
{
	/// <summary>
	/// Draws two thin vertical divider lines around the horizontal centre of the control.
	/// </summary>
	public class VerticalLinesControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;
		public VerticalLinesControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = (string)StringTable2.TextAt1476Len40();
            this.Size = new System.Drawing.Size(24, 504);
            this.AutoScaleMode = AutoScaleMode.Inherit;
		}
		#endregion
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			// A new pen is created on every paint.
			Pen pen = new Pen(SystemColors.ControlDark);
			// For a width of 24 the centre is 12, so lines are drawn at x = 11 and x = 13, leaving
			// one pixel between them.
			int num = base.Width / 2;
			graphics.DrawLine(pen, num - 1, 0, num - 1, base.Height);
			graphics.DrawLine(pen, num + 1, 0, num + 1, base.Height);
			pen.Dispose();
			base.OnPaint(e);
		}
	}
}
