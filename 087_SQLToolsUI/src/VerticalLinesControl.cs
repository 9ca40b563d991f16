/*
 * A narrow control that paints two thin vertical lines down its full height, centred horizontally,
 * in the system's dark control colour.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

internal class VerticalLinesControl : System.Windows.Forms.UserControl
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
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	private void InitializeComponent()
	{
		this.SuspendLayout();
		// 
		// VerticalLinesControl
		// 
		this.Name = "VerticalLinesControl";
		this.Size = new System.Drawing.Size(24, 504);
		this.ResumeLayout(false);

	}

	protected override void OnPaint(PaintEventArgs e)
	{
		Graphics l_Graphics = e.Graphics;
		Pen l_LinePen = new Pen(SystemColors.ControlDark);
		// With the default width 24, half is 12, so the lines sit at x=11 and x=13 with a
		// one-pixel gap at 12.
		int l_iHalfPixels = Width / 2;
		int l_iStart = 0;
		l_Graphics.DrawLine(l_LinePen, l_iHalfPixels - 1, l_iStart, l_iHalfPixels - 1, Height);
		l_Graphics.DrawLine(l_LinePen, l_iHalfPixels + 1, l_iStart, l_iHalfPixels + 1, Height);
		// A new pen is made on every paint, so it is disposed here to release its GDI handle.
		l_LinePen.Dispose();

		base.OnPaint (e);
	}
}
