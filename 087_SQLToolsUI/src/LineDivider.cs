/*
 * Draws a divider line, optionally after a caption written at the top-left in LineColor; the line
 * itself uses ShadowColor and runs to the right edge, or down to the bottom edge when Vertical.
 * Each property setter stores its value and calls Invalidate so OnPaint repaints with it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class LineDivider : UserControl
{
	private System.ComponentModel.IContainer components = null;

	public LineDivider()
	{
		// This call is required by the Windows.Forms Designer.
		InitializeComponent();

		TabStop = false;
		// Disabled and out of the tab order, the divider takes no focus or input and serves only
		// as decoration.
		Enabled = false;
	}

	private bool m_vertical = false;
	private Color m_lineColor = ColorTranslator.FromHtml("#0046D5");
	private Color m_shadowColor = SystemColors.ControlDark;

	public bool Vertical
	{
		get { return m_vertical; }
		set 
		{
			m_vertical = value;
			Invalidate();
		}
	}

	public Color LineColor
	{
		get { return m_lineColor; }
		set 
		{
			m_lineColor = value;
			Invalidate();
		}
	}

	public Color ShadowColor
	{
		get { return m_shadowColor; }
		set
		{
			m_shadowColor = value;
			Invalidate();
		}
	}

	public string Caption
	{
		get { return base.Text; }
		set
		{
			base.Text = value;
			Invalidate();
		}
	}

	protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
	{

		Graphics g = e.Graphics;
		int topPadding = 0;
		int lineOffset = 0;

		if (!String.IsNullOrEmpty(Text)&& Text.Length > 0)
		{
			SizeF size = e.Graphics.MeasureString(Text, Font);
			// The cast binds before the division: a caption measuring 60.7 by 13.8 gives
			// topPadding 13 / 2 + 1 = 7 and lineOffset 60 + 4 = 64, so the line begins just past
			// the text at about its middle; with no caption both stay 0.
			topPadding = (int)size.Height / 2 + 1;
			lineOffset = (int)size.Width + 4;
			using (Brush brush = new SolidBrush(LineColor))
				g.DrawString(Text, Font, brush, 0, 0);
		}

		// Set after DrawString, so anti-aliasing applies only to the line.
		g.SmoothingMode = SmoothingMode.AntiAlias;

		using (Pen pen = new Pen(ShadowColor, 1))
			if (Vertical)
				g.DrawLine(pen, lineOffset, topPadding, lineOffset, Size.Height);
			else
				g.DrawLine(pen, lineOffset, topPadding, Size.Width, topPadding);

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
		this.SuspendLayout();
		// 
		// LineDivider
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Name = "LineDivider";
		this.Size = new System.Drawing.Size(150, 20);
		this.ResumeLayout(false);

	}
	#endregion
}
