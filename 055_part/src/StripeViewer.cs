using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DevExpress.XtraEditors;

#region StripeViewer class
public partial class StripeViewer : System.Windows.Forms.UserControl
{
	System.ComponentModel.Container components = null;
	DevExpress.XtraEditors.VScrollBar vert;
	DevExpress.XtraEditors.HScrollBar horiz;
	System.Windows.Forms.Panel panel1;
	DevExpress.XtraEditors.PanelControl pictureBoxBackground;

	/// <summary>
	/// Scroll offset in view pixels, subtracted when mapping stripe units to the screen; it starts
	/// negative so the content begins 60 pixels in from the top left.
	/// </summary>
	PointF offsetToCenter = new PointF(-60, -60);
	Image m_OffscreenBuffer = null;
	int highlightedStripe = -1;
	/// <summary>
	/// Nesting counter for UpdateScrollBars; while above zero the scroll handlers ignore
	/// ValueChanged so setting the bars does not write back into the offset.
	/// </summary>
	int m_nWindowUpdate = 0;
	Point mouseDragPosition;
	bool mouseDragging = false;

	public StripeViewer() : base()
	{
		// Starts in fit mode, so SetStripeExtent values are ignored until a non-zero width is set.
		m_maximumRowLengthInBytes_limit = MaximumRowLengthInBytes_Options.Fit;
		InitializeComponent();

		pictureBoxBackground.Visible = false;

		vert.ValueChanged += new System.EventHandler(this.vert_ValueChanged);
		horiz.ValueChanged += new System.EventHandler(this.horiz_ValueChanged);

		MouseMove += new System.Windows.Forms.MouseEventHandler(this.StripeViewer_MouseMove);
		MouseWheel += new System.Windows.Forms.MouseEventHandler(this.StripeViewer_MouseWheel);
		MouseDown += new System.Windows.Forms.MouseEventHandler(this.StripeViewer_MouseDown);
		MouseUp += new System.Windows.Forms.MouseEventHandler(this.StripeViewer_MouseUp);

		// Now we need to make a back buffer image for our double
		// buffered drawing
		CreateOffscreenBuffer();
	}

	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if ( components != null )
				components.Dispose();

			m_tooltip.Dispose();

			if (m_OffscreenBuffer != null)
			{
				m_OffscreenBuffer.Dispose();
				m_OffscreenBuffer = null;
			}
		}
		base.Dispose( disposing );
	}

	const int WM_ERASEBKGND = 0x0014;
	[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "ValidateRgn")]
	private static extern int ValidateRgn(IntPtr hWnd, IntPtr hRgn);

	/// <summary>
	/// Swallowing the erase message stops the background being cleared before OnPaint, which would
	/// flicker since the whole client area is repainted from the offscreen buffer.
	/// </summary>
	protected override void WndProc(ref Message m)
	{
		if (m.Msg == WM_ERASEBKGND)
		{
			m.Result = (IntPtr)1;
			return;
		}

		base.WndProc(ref m);
	}

	protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
	{
		if (m_OffscreenBuffer != null)
		{
			using (Graphics gB=Graphics.FromImage(m_OffscreenBuffer))
			{
				// The buffer is redrawn in full on every paint, not only the invalid region.
				Render(gB, AreaClient, null, null);
			}

			// Now that we've drawn everything in the buffer 
			// we will blt what is in the buffer to the screen
			using (Graphics gF=Graphics.FromHwnd(this.Handle))
			{
				gF.DrawImage(m_OffscreenBuffer, AreaClient, AreaClient, GraphicsUnit.Pixel);
			}
		}

		// And finally, tell the OS that we're actually repainted the client now.
		// Must be after the above otherwise we're repainting a few pixels.
		ValidateRgn(this.Handle, IntPtr.Zero);
	}

	#region Property Accessors

	IStripeProvider requiredRenderScheme = new StripeSource();
	public IStripeProvider GetStripeSource()
	{
		return requiredRenderScheme;
	}

	public void SetStripeSource(IStripeProvider value)
	{
		requiredRenderScheme = value;
		UpdateScrollBars();
	}

	DataEventHandler stripeClicked;

	ItemEventHandler toolTipRequired;

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddStripeClick(DataEventHandler handler)
	{
		stripeClicked += handler;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveStripeClick(DataEventHandler handler)
	{
		stripeClicked -= handler;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddStripeToolTip(ItemEventHandler handler)
	{
		toolTipRequired += handler;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveStripeToolTip(ItemEventHandler handler)
	{
		toolTipRequired -= handler;
	}

	public float GetUnitWidth() {return GetUnitSize().Width;}
	public float GetUnitHeight() {return GetUnitSize().Height;}
	/// <summary>
	/// One stripe unit is 3 by 4 pixels before zoom; at the default zoom of 0.8 that is 2.4 by 3.2
	/// pixels.
	/// </summary>
	public SizeF GetUnitSize() {return new SizeF(3.0f,4.0f);}

	int m_maximumRowLengthInBytes=100;
	/// <summary>
	/// Zero means fit; any other value switches to a fixed row length in bytes.
	/// </summary>
	public void SetStripeExtent(int value)
	{
		if (0==value)
		{
			m_maximumRowLengthInBytes_limit = MaximumRowLengthInBytes_Options.Fit;
		}
		else
		{
			m_maximumRowLengthInBytes_limit = MaximumRowLengthInBytes_Options.Limit;
			m_maximumRowLengthInBytes = value;
		}
	}

	#endregion

	#region Additional Property Accessors (for screen/logical unit conversion)

	/// <summary>
	/// Width is bytes per row; height is rows, rounded up and at least one. For example 250 bytes
	/// at 100 per row gives 3 rows.
	/// </summary>
	public SizeF GetContentSize()
	{
		int widthBytes=WidthBytes;
		// The integer division truncates before the float cast, so the remainder check below
		// supplies the partial row.
		float heightBytes=(float)(requiredRenderScheme.TotalExtent/widthBytes);
		if (requiredRenderScheme.TotalExtent%widthBytes!=0)
		{
			heightBytes+=1f;
		}
		return new SizeF(widthBytes, Math.Max(1f, heightBytes));
	}

	float zoomFactor = 0.8f;
	public float GetZoom()
	{
		return zoomFactor;
	}

	public void SetZoom(float value)
	{
		zoomFactor=value;
	}

	public SizeF ToViewSize(SizeF size)
	{
		return new SizeF(size.Width*GetUnitWidth()*zoomFactor, size.Height*GetUnitHeight()*zoomFactor);
	}

	/// <summary>
	/// Maps stripe units to view pixels: scale by unit size and zoom, then shift by the scroll
	/// offset. ToStripePoint is its inverse.
	/// </summary>
	public PointF ToViewPoint(PointF point)
	{
		return new PointF(point.X*GetUnitWidth()*zoomFactor-offsetToCenter.X, point.Y*GetUnitHeight()*zoomFactor-offsetToCenter.Y);
	}

	public PointF ToStripePoint(PointF point)
	{
		return new PointF((point.X+offsetToCenter.X)/GetUnitWidth()/zoomFactor, (point.Y+offsetToCenter.Y)/GetUnitHeight()/zoomFactor);
	}

	public SizeF ToStripeSize(SizeF size)
	{
		return new SizeF(size.Width/GetUnitWidth()/zoomFactor, size.Height/GetUnitHeight()/zoomFactor);
	} 

	/// <summary>
	/// Bar ranges are the content size in view pixels and LargeChange is the visible panel, so the
	/// bars track zoom as well as content size.
	/// </summary>
	public void UpdateScrollBars()
	{
		m_nWindowUpdate++;
		vert.Minimum=0;
		vert.Maximum=(int)ToViewSize(GetContentSize()).Height;
		vert.SmallChange=1;
		vert.LargeChange=pictureBoxBackground.Height;
		// Assigning Value raises ValueChanged; the counter above keeps that from feeding back into
		// offsetToCenter.
		vert.Value=(int)offsetToCenter.Y;
		horiz.Minimum=0;
		horiz.Maximum=(int)ToViewSize(GetContentSize()).Width;
		horiz.SmallChange=1;
		horiz.LargeChange=pictureBoxBackground.Width;
		horiz.Value=(int)offsetToCenter.X;
		m_nWindowUpdate--;
	}

	private Rectangle AreaClient
	{
		get {return new Rectangle(0, 0, pictureBoxBackground.Width, pictureBoxBackground.Height);}
	}

	#endregion

	#region Paint methods

	Color HighlightColour(Color colour)
	{
		return ColorUtil.Blend(colour, ColorUtil.Invert(colour), 4, 1);
	}

	/// <summary>
	/// Draws a darker block the size of the content, shifted 4 units right and down, so it shows as
	/// a drop shadow behind the stripes.
	/// </summary>
	void ShadePattern(Graphics gF)
	{
		PointF topLeft=ToViewPoint(new PointF(+4,+4));
		SizeF sizeArea=GetContentSize();
		// Content of one row or one column gets no shadow.
		if (sizeArea.Width<=1 || sizeArea.Height<=1)
		{
			return;
		}
		SizeF sizeBytePattern=ToViewSize(sizeArea);
		RectangleF r=new RectangleF(topLeft.X, topLeft.Y, sizeBytePattern.Width, sizeBytePattern.Height);
		using (Brush hbr=new SolidBrush(ColorUtil.Blend(SystemColors.AppWorkspace, Color.Black, 2, 1)))
		{
			gF.FillRectangle(hbr, r);
		}
	}

	private delegate bool StripeVisitor(int stripe, object tag, RectangleF pixelRect, object state);

	private class HitTestState
	{
		public Point point;
		public int hitStripe=-1;
		public object hitTag=null;
	}

	/// <summary>
	/// Walks every stripe in row order; with a Graphics it paints, and with a visitor it reports
	/// each stripe rectangle, stopping when the visitor returns false. Hit testing passes a null
	/// Graphics and uses the same layout.
	/// </summary>
	void Render(Graphics gF, Rectangle rcClient, StripeVisitor renderCallback, object state)
	{
		Color colourArea=SystemColors.AppWorkspace;
		if (null!=gF)
		{
			using (Brush hbrArea=new SolidBrush(colourArea))
			{
				// Note that the rect is half-opened (so normal GDI like measuring)
				// Therefore rect.Contains(rect.X and rect.Y but not rect.X+rect.Width and rect.Y+rect.Height
				gF.FillRectangle(hbrArea, rcClient);
			}

			ShadePattern(gF);
		}

		// 
		// Set pixel X and Y to point to the top left of the client area
		// Pixel X & Y are actually measured in units of bytes
		// 
		long remainingPixels=(int)GetContentSize().Width;

		// pixel point as our known point
		PointF pointPixel=new PointF(0,0);
		// and where we want to be
		SizeF distToMove=new SizeF(0,1);

		RectangleF rectStrip = new RectangleF();
		
		RectangleF rectClient=new RectangleF(rcClient.Left, rcClient.Top, rcClient.Width, rcClient.Height);
		
		// Now loop through each stripe
		for (int stripe=0; stripe< requiredRenderScheme.StripeCount; stripe++)
		{
			long distY=requiredRenderScheme.GetStripeExtent(stripe);
			Brush hbrFocus=requiredRenderScheme.GetStripeBrush(stripe);
			
			do
			{
				// Determine how far we can want to move in this block
				long modulo=0;
				long wholeRows=0;
				distToMove.Height=1;
				// A stripe crossing the row end is split: this piece fills the row and the carry
				// goes on the next row. For example 30 bytes with 20 left draws 20 now and 10 on
				// the next row. From the start of a row, the whole rows a stripe fills are one
				// piece (a 64-bit address space has stripes of millions of rows).
				if (0==pointPixel.X && distY>=2*remainingPixels)
				{
					wholeRows=distY/remainingPixels;
					modulo=distY-wholeRows*remainingPixels;
					distY=remainingPixels;
					distToMove.Height=wholeRows;
				}
				else if (distY>remainingPixels)
				{
					// Out of the X limit...push the modulo onto the next block
					modulo=distY-remainingPixels;
					// ... and carry on drawing the rest of this row size block
					distY=remainingPixels;
				}

				distToMove.Width=distY;

				rectStrip.Location=ToViewPoint(pointPixel);
				rectStrip.Size=ToViewSize(distToMove);

				// Pieces outside the client area are skipped for painting but still passed to the
				// visitor.
				if (null!=gF && rectClient.IntersectsWith(rectStrip))
				{
					gF.FillRectangle(hbrFocus, rectStrip);

					// The highlight is a checkerboard over the stripe, derived from the brush
					// colours; both checker colours end up the same, so the result is a solid
					// tint.
					if (highlightedStripe==stripe)
					{
						// Black and orange as a default
						Color foreColour=Color.Black;
						Color backColour=Color.Orange;

						SolidBrush solidBrush=hbrFocus as SolidBrush;
						if (solidBrush!=null)
						{
							backColour = HighlightColour(solidBrush.Color);
							foreColour= backColour;
						}
						else
						{
							HatchBrush hatchBrush=hbrFocus as HatchBrush;
							if (hatchBrush!=null)
							{
								foreColour = HighlightColour(hatchBrush.BackgroundColor);
								backColour = HighlightColour(hatchBrush.ForegroundColor);
								foreColour = backColour;
							}
						}

						using (Brush hbr=new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.SmallCheckerBoard, backColour, foreColour))
						{
							gF.FillRectangle(hbr, rectStrip);							
						}
					}
				}
				
				// A wrapped stripe is reported once per piece, so a hit on any row of it finds the
				// stripe.
				if (renderCallback!=null && !renderCallback(stripe, requiredRenderScheme.GetStripeTag(stripe), rectStrip, state))
				{
					return;
				}

				// We move along the X distance that we need to ...
				pointPixel.X+=distY;
				remainingPixels-=distY;

				// Row full: return to column zero of the next row (past the whole rows drawn).
				if (0==remainingPixels)
				{
					// if we're at the end then move the pixel y down a 
					// row and reset the x pixel
					pointPixel.X=0;
					pointPixel.Y+=Math.Max(1, wholeRows);
					remainingPixels=(int)GetContentSize().Width;
				}
				
				if (modulo>0)
				{
					distY=modulo;
				}
				else
				{
					distY=0;
				}
			} while (distY>0);
		}
	}

	#endregion

	#region Windows Form Designer generated code
	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	void InitializeComponent()
	{
		this.vert = new DevExpress.XtraEditors.VScrollBar();
		this.pictureBoxBackground=new DevExpress.XtraEditors.PanelControl();
		this.horiz = new DevExpress.XtraEditors.HScrollBar();
		this.panel1 = new System.Windows.Forms.Panel();
		((System.ComponentModel.ISupportInitialize)(this.pictureBoxBackground)).BeginInit();
		this.SuspendLayout();
		// 
		// vert
		// 
		this.vert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
					| System.Windows.Forms.AnchorStyles.Right));
		this.vert.Location = new System.Drawing.Point(175, 0);
		this.vert.Name = "vert";
		this.vert.Size = new System.Drawing.Size(17, 174);
		this.vert.TabIndex = 0;
		// 
		// pictureBoxBackground
		// 
		this.pictureBoxBackground.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
					| System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right)));
		this.pictureBoxBackground.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
		this.pictureBoxBackground.Location = new System.Drawing.Point(0, 0);
		this.pictureBoxBackground.Name = "pictureBoxBackground";
		this.pictureBoxBackground.Size = new System.Drawing.Size(175, 174);
		this.pictureBoxBackground.TabIndex = 1;
		this.pictureBoxBackground.Text = "pictureBoxBackground";
		// 
		// horiz
		// 
		this.horiz.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
					| System.Windows.Forms.AnchorStyles.Right));
		this.horiz.Location = new System.Drawing.Point(0, 174);
		this.horiz.Name = "horiz";
		this.horiz.Size = new System.Drawing.Size(176, 18);
		this.horiz.TabIndex = 2;
		// 
		// panel1
		// 
		this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.panel1.BackColor = System.Drawing.SystemColors.ControlLightLight;
		this.panel1.Location = new System.Drawing.Point(176, 174);
		this.panel1.Name = "panel1";
		this.panel1.Size = new System.Drawing.Size(16, 18);
		this.panel1.TabIndex = 3;
		// 
		// StripeViewer
		// 
		this.Controls.Add(this.vert);
		this.Controls.Add(this.horiz);
		this.Controls.Add(this.pictureBoxBackground);
		this.Controls.Add(this.panel1);
		this.Name = "StripeViewer";
		this.Size = new System.Drawing.Size(192, 192);
		this.Resize += new System.EventHandler(this.StripeViewer_Resize);
		((System.ComponentModel.ISupportInitialize)(this.pictureBoxBackground)).EndInit();
		this.ResumeLayout(false);

	}

	#endregion

	#region Button events

	private void StripeViewer_Resize(object sender, System.EventArgs e)
	{
		ResizeMem();

		// Now we need to make a back buffer image for our double
		// buffered drawing
		CreateOffscreenBuffer();
	}

	private void vert_ValueChanged(object sender, EventArgs e)
	{
		if (m_nWindowUpdate>0)
		{
			return;
		}

		offsetToCenter.Y=vert.Value;
		Invalidate();
	}

	private void horiz_ValueChanged(object sender, EventArgs e)
	{
		if (m_nWindowUpdate>0)
		{
			return;
		}

		offsetToCenter.X=horiz.Value;
		Invalidate();
	}

	private void CreateOffscreenBuffer()
	{
		// Get rid of any existing paint buffer
		if (m_OffscreenBuffer != null)
		{
			m_OffscreenBuffer.Dispose();
			m_OffscreenBuffer = null;
		}

		// A control of zero width or height gets no buffer, and OnPaint then only validates the
		// window.
		if (this.Width>0 && this.Height>0)
		{
			// Create a new one using the new size
			m_OffscreenBuffer = new Bitmap(this.Width, this.Height);
			using (Graphics gOff=Graphics.FromImage(m_OffscreenBuffer))
			{
				// The coloured fills only show where Render does not cover the buffer.
				gOff.FillRectangle(Brushes.Violet, 0,0,m_OffscreenBuffer.Width,m_OffscreenBuffer.Height);
				gOff.FillRectangle(Brushes.Yellow,0,m_OffscreenBuffer.Height-10,m_OffscreenBuffer.Width,m_OffscreenBuffer.Height);
				gOff.FillRectangle(Brushes.Red,0,0,m_OffscreenBuffer.Width,10);
				gOff.FillRectangle(Brushes.Green,0,0,10,m_OffscreenBuffer.Height);
				gOff.FillRectangle(Brushes.Blue,m_OffscreenBuffer.Width-10,0,10,m_OffscreenBuffer.Height);
			}
		}
	}

	/// <summary>
	/// Repaints at once, before the scroll bars are set, so drag and zoom show without waiting for
	/// the message queue.
	/// </summary>
	private void ResizeMem()
	{
		// Invalidate the whole client area
		Invalidate();
		// Update it now too
		Update();
		// Bring the scroll bars in line with the content
		UpdateScrollBars();
	}

	ToolTip m_tooltip = new ToolTip();

	private void StripeViewer_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		// Get mouse position in client
		Point position=PointToClient(Cursor.Position);

		if (mouseDragging)
		{
			SizeF distance = new SizeF(position.X-mouseDragPosition.X, position.Y-mouseDragPosition.Y);
			// Dragging moves the content with the pointer, so the offset moves the opposite way.
			offsetToCenter.X-=distance.Width;
			offsetToCenter.Y-=distance.Height;
			mouseDragPosition=position;

			ResizeMem();
		}

		HitTestState mouseStateThisTime=new HitTestState();
		mouseStateThisTime.point=position;
		// Hit test without drawing: Render with a null Graphics and a visitor that stops at the
		// first stripe containing the point.
		Render(null, AreaClient, new StripeVisitor(MouseTestProcession), mouseStateThisTime);

		// Tooltip and repaint change only when the stripe under the pointer changes; -1 means
		// none.
		if (highlightedStripe!=mouseStateThisTime.hitStripe)
		{
			highlightedStripe=mouseStateThisTime.hitStripe;

			if (toolTipRequired!=null)
			{
				StripeStateEventArgs e2 = new StripeStateEventArgs(mouseStateThisTime.hitStripe, mouseStateThisTime.hitTag);
				toolTipRequired(this, e2);
				if (e2.Flagged())
				{
					m_tooltip.SetToolTip(this, e2.Note());
				}
				else
				{
					m_tooltip.SetToolTip(this, MessageFormatter.Format(MessageFormatter.Localize("There was no information available.")));
				}
			}
			else
			{
				m_tooltip.SetToolTip(this, MessageFormatter.Format(MessageFormatter.Localize("There was no information available.")));
			}

			Invalidate();
		}
	}

	private bool MouseTestProcession(int stripe, object tag, RectangleF pixelRect, object state)
	{
		HitTestState mouseState=(HitTestState)state;

		Point mousePoint=mouseState.point;

		if (pixelRect.Contains(mousePoint))
		{
			mouseState.hitStripe=stripe;
			mouseState.hitTag=tag;
			// Returning false ends the walk at the first hit.
			return false;
		}

		return true;
	}

	private void StripeViewer_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		mouseDragPosition=PointToClient(Cursor.Position);
		Capture=true;

		// Raised when a button is pressed over a stripe.
		HitTestState mouseStateThisTime=new HitTestState();
		mouseStateThisTime.point=mouseDragPosition;
		Render(null, AreaClient, new StripeVisitor(MouseTestProcession), mouseStateThisTime);
		if (mouseStateThisTime.hitStripe!=-1 && stripeClicked!=null)
		{
			stripeClicked(this, new StripeEventArgs(mouseStateThisTime.hitStripe, mouseStateThisTime.hitTag));
		}

		if (e.Button==MouseButtons.Middle || e.Button==MouseButtons.Left)
		{
			mouseDragging=true;
		}
	}

	private void StripeViewer_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		if (Capture)
		{
			Capture=false;
		}

		if (mouseDragging)
		{
			mouseDragging=false;
		}
	}

	private void StripeViewer_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		// Get mouse position in client
		Point position=PointToClient(Cursor.Position);

		float factor=1.5f;
		if (e.Delta<0)
		{
			factor=(1.0f/1.5f);
		}

		// Keeps the point under the cursor still while zooming: convert its distance from the
		// content origin to stripe units, rescale, and set the offset so the same point is under
		// the cursor again.
		SizeF beforeZoom=ToStripeSize(new SizeF(offsetToCenter.X+position.X, offsetToCenter.Y+position.Y));
		zoomFactor*=factor;
		SizeF afterZoom=ToViewSize(beforeZoom);

		offsetToCenter.X=afterZoom.Width-position.X;
		offsetToCenter.Y=afterZoom.Height-position.Y;

		ResizeMem();
	}
	#endregion
}
#endregion
