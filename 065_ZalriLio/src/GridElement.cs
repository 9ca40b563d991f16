using System.Drawing;

/// <summary>
/// Encapsulates a paintable box with a font and colours
/// </summary>
internal abstract class GridElement
{
	#region Data

	/// <summary>
	/// The left,top pixel of the box
	/// </summary>
	private Point topLeft;	

	/// <summary>
	/// The size of the box in pixels
	/// </summary>
	private Size size;	

	/// <summary>
	/// Whether this element is visible
	/// </summary>
	private bool visible = false;

	/// <summary>
	/// The font used to draw this element
	/// </summary>
	private System.Drawing.Font font;

	/// <summary>
	/// The foreground colour of this element
	/// </summary>
	private Color foreColor;

	/// <summary>
	/// The background color of this element
	/// </summary>
	private Color backColor;

	#endregion

	#region Interface

	/// <summary>
	/// The outer rectangle of the box
	/// </summary>
	public System.Drawing.Rectangle ClientRectangle
	{
		get
		{
			// A new Rectangle is built on each call, so changing the returned value does not move
			// or resize the element.
			return new System.Drawing.Rectangle( topLeft, size );
		}
	}

	/// <summary>
	/// The left,top pixel of the box
	/// </summary>
	public System.Drawing.Point Location
	{
		get
		{
			return topLeft;
		}
		set
		{
			topLeft = value;
		}
	}


	/// <summary>
	/// The width of the box in pixels
	/// </summary>
	public int CharWidth
	{
		get
		{
			return size.Width;
		}
	}

	/// <summary>
	/// The height of the box in pixels
	/// </summary>
	public int CharHeight
	{
		get
		{
			return size.Height;
		}
	}

	/// <summary>
	/// The size of the box in pixels
	/// </summary>
	public Size Size
	{
		get
		{
			return size;
		}
		set
		{
			size = value;
		}
	}

	/// <summary>
	/// Whether this element is visible
	/// </summary>
	public bool Visible
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
		}
	}

	/// <summary>
	/// The font used to draw this element
	/// </summary>
	public System.Drawing.Font Font
	{
		get
		{
			return font;
		}
		set
		{
			font = value;
		}
	}

	/// <summary>
	/// The foreground colour of this element
	/// </summary>
	public Color ForeColor
	{
		get
		{
			return foreColor;
		}
		set
		{
			foreColor = value;
		}
	}

	/// <summary>
	/// The background colour of this element
	/// </summary>
	public Color BackColor
	{
		get
		{
			return backColor;
		}
		set
		{
			backColor = value;
		}
	}

	/// <summary>
	/// Draw the contents of this element at the ViewPort's External Window position
	/// </summary>
	/// <param name="g">Graphics surface</param>
	/// <param name="viewPort">View port</param>
	/// <param name="enabled">Whether to draw in the enabled colours</param>
	public virtual void Render(Graphics g, Rectangle viewPort, bool enabled)
	{
		// By default fill the rectangle with the defaults colour
		System.Drawing.Brush brush = new SolidBrush( enabled ? BackColor : ZalriLio.Windows.Forms.UIDefaults.ColorWindowDisabled);
		// Drawing starts at 0,0 rather than at Location, so the caller must set up the Graphics so
		// that 0,0 is the element's corner.
		g.FillRectangle(brush, 0, 0, size.Width, size.Height);
		// Each brush is disposed as soon as it has been used, because a SolidBrush holds a GDI
		// resource.
		brush.Dispose();
		brush = new SolidBrush(ForeColor);
		g.DrawString("Something will go here", this.Font, brush, 0, 0);
		brush.Dispose();
	}

	/// <summary>
	/// Recalculate the size and shape of this element
	/// </summary>
	public virtual void CalculateLayout()
	{
	}
	#endregion
}
