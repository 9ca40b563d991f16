using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;

/// <summary>
/// Image box that fades by stepping m_alpha on each timer tick and raises FadeCompleted once the
/// value leaves the 1..255 range.
/// </summary>
internal sealed class FadeBox : UserControl
{
	private IContainer components;

	#region Display
	// This shimmy is to fade the image in
	// rather than snap it in (boring).

	private Timer timer;
	private Image m_img;
	private float m_alpha = 255;
	private int m_alphaStep;

	public EventHandler FadeCompleted;
	public FadeBox()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Hides the inherited property. Setting it does not repaint, so the new image appears at the
	/// next invalidate.
	/// </summary>
	public new Image BackgroundImage // property
	{
		get { return m_img;  }
		set { m_img = value; }
	} // BackgroundImage

	private void OnChanged()
	{
		if(FadeCompleted != null)
			FadeCompleted(this, EventArgs.Empty);
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if(components != null)
				components.Dispose();
		}
		base.Dispose( disposing );
	}

	/// <summary>
	/// When an image is set, OnPaint fills BackColor itself, so the base background painting is
	/// skipped.
	/// </summary>
	protected override void OnPaintBackground(PaintEventArgs e)
	{
		// we want to be transparent if no image
		if(m_img == null)
			base.OnPaintBackground(e);
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		// A Bitmap cannot be created with zero width or height.
		if ((e.ClipRectangle.Width <= 0) || (e.ClipRectangle.Height <= 0))
			return;

		if(m_img == null)
			return;

		// drawing in a bitmap first prevents flicker
		Bitmap bm = new Bitmap (e.ClipRectangle.Width, e.ClipRectangle.Height, e.Graphics);

		Graphics bmg = Graphics.FromImage (bm);
		// Maps client coordinates into the bitmap: with a clip at (10, 20), client point (10, 20)
		// lands on bitmap pixel (0, 0).
		bmg.TranslateTransform (-e.ClipRectangle.X, -e.ClipRectangle.Y);
		bmg.SetClip (e.ClipRectangle);

		Graphics g = bmg;

		// paint the background the correct color
		using (var backBrush = new SolidBrush(BackColor))
			g.FillRectangle(backBrush, ClientRectangle);

		// a matrix for transparently painting the image
		var i_attr = new ImageAttributes();
		var matrix = new ColorMatrix();

		// make sure to transform the image to our alpha: m_alpha counts transparency, FadeIn
		// runs it from 255 (hidden) down to 1 (opaque)
		matrix.Matrix33 = (255 - m_alpha) / 254f;
		matrix.Matrix00 = matrix.Matrix11 = matrix.Matrix22 = matrix.Matrix44 = 1;

		// set the matrix
		i_attr.SetColorMatrix(matrix);

		// draw the image onto the graphics object using the matrix
		g.DrawImage(m_img, 
			new Rectangle(0, 0, m_img.Width, m_img.Height),
			0, 0, m_img.Width, m_img.Height, GraphicsUnit.Pixel,
			i_attr);

		// now paint the whole thing
		e.Graphics.DrawImageUnscaled (bm, e.ClipRectangle.X, e.ClipRectangle.Y);

		bmg.Dispose();
		i_attr.Dispose();
		bm.Dispose();
	}
	#endregion

	#region Component Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.timer = new System.Windows.Forms.Timer(this.components);
		this.timer.Tick += new System.EventHandler(this.OnTimer);
		// 
		// FadeBox
		// 
		this.Name = "FadeBox";
		this.Size = new System.Drawing.Size(224, 216);
	}
	#endregion

	private void OnTimer(object sender, EventArgs e)
	{
		// From FadeIn, alpha runs 255, 245, ... 5, then -5 is clamped to 1 and the timer stops.
		// That is 26 ticks, about 2.6 seconds at the timer's default 100 ms interval.
		m_alpha += m_alphaStep;

		if(m_alpha > 0 && m_alpha <= 255)
		{
			Invalidate();
			return;
		}
		
		if(m_alpha < 1) m_alpha = 1;
		if(m_alpha > 255) m_alpha = 255; // happens

		Invalidate();
		timer.Enabled = false;
		OnChanged();
	}

	public void FadeIn()
	{
		// Each call restarts from its end value, even if a fade is still running.
		m_alpha = 255;
		m_alphaStep = -10;
		timer.Enabled = true;
	} // FadeIn

	public void FadeOut()
	{
		m_alpha = 1;
		m_alphaStep = 10;
		timer.Enabled = true;
	}
}
