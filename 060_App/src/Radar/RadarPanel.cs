/*
 * Shows a scaled-down picture of a target's whole drawing, with a tinted rectangle and crosshair
 * marking the part that is visible now. Clicking or dragging moves that view. UpdateRadarImage
 * paints the picture into a cached bitmap. It runs on load, resize, becoming visible and target
 * change, and when the 750 ms refresh timer fires after the target asks for an update. OnPaint
 * only draws the bitmap and the view marker. A change of visible bounds repaints the marker
 * without redrawing the bitmap. Events raised on other threads are posted back to the UI thread
 * first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Reflection;
using System.Resources;
using System.Timers;
using System.Windows.Forms;

namespace Radar
{
	internal class RadarPanel : UserControl
	{
		private const string NoTargetMessageKey = "MSG_NOTARGET";

		private const string UpdatingMessageKey = "MSG_UPDATING";

		private const int MarginPixels = 10;

		private const int MaxFillAlpha = 200;

		private const int FillAlphaLimit = 100;

		private const int MinAlpha = 0;

		private const int MaxAlpha = 255;

		private static readonly ResourceManager resourceManager;

		private readonly global::System.ComponentModel.Container components;

		/// <summary>
		/// In target coordinates, the gap between the view's center and the point where a drag
		/// began inside the view, so dragging does not jump the center to the cursor.
		/// </summary>
		private global::System.Drawing.Point dragOffset;

		private global::System.Drawing.Point mouseDownLocation;

		/// <summary>
		/// Set by the Load event. Before it, image updates and visible-bounds changes do nothing.
		/// </summary>
		private bool isLoaded;

		private bool isDragging;

		private global::Radar.IRenderable target;

		private readonly global::System.EventHandler updateNeededHandler;

		private readonly global::System.EventHandler visibleBoundsChangedHandler;

		/// <summary>
		/// The target's bounds as taken at the last image update. OnPaint and ToTargetCoordinates
		/// use them to map between bitmap pixels and target coordinates.
		/// </summary>
		private global::System.Drawing.Rectangle targetBounds;

		/// <summary>
		/// Cached rendering at the panel's size, rebuilt when the size changes and dropped when the
		/// target changes.
		/// </summary>
		private global::System.Drawing.Bitmap radarImage;

		private global::System.Drawing.Rectangle visibleBounds;

		private readonly global::System.Timers.Timer refreshTimer;

		private string noTargetMessage;

		private bool updateEnabled = true;

		private bool enableFocusStealing = true;

		[Browsable(false)]
		public global::Radar.IRenderable Target
		{
			get
			{
				return target;
			}
			// The old target is unsubscribed and the cached image dropped before the new target is
			// hooked up, so a replaced target's events stop reaching the panel. A null target
			// leaves no image, and the no-target message is painted.
			set
			{
				if (target != null)
				{
					target.UpdateNeeded -= updateNeededHandler;
					target.VisibleBoundsChanged -= visibleBoundsChangedHandler;
				}
				target = value;
				radarImage?.Dispose();
				radarImage = null;
				if (target != null)
				{
					target.UpdateNeeded += updateNeededHandler;
					target.VisibleBoundsChanged += visibleBoundsChangedHandler;
					UpdateRadarImage();
				}
			}
		}

		[Category("Appearance")]
		[Description("Message to be displayed when no target has been set.")]
		public string NoTargetMessage
		{
			get
			{
				return noTargetMessage;
			}
			set
			{
				noTargetMessage = value;
			}
		}

		[Description("Enables/disables radar update. Best to disable whilst initially populating graph.")]
		[DefaultValue(true)]
		[Category("Behaviour")]
		public bool UpdateEnabled
		{
			get
			{
				return updateEnabled;
			}
			set
			{
				updateEnabled = value;
			}
		}

		[Description("Indicates whether or not the RadarPanel should steal focus when the mouse moves over it.")]
		[DefaultValue(true)]
		[Category("Behaviour")]
		public bool EnableFocusStealing
		{
			get
			{
				return enableFocusStealing;
			}
			set
			{
				enableFocusStealing = value;
			}
		}

		public RadarPanel()
		{
			InitializeComponent();
			refreshTimer = new global::System.Timers.Timer();
			// A one-shot 750 ms timer batches update requests. Each request restarts the
			// countdown, so the image is redrawn once, after the requests pause for 750 ms.
			refreshTimer.Interval = 750.0;
			refreshTimer.Enabled = false;
			refreshTimer.AutoReset = false;
			refreshTimer.Elapsed += RefreshTimer_Elapsed;
			updateNeededHandler = Target_UpdateNeeded;
			visibleBoundsChangedHandler = Target_VisibleBoundsChanged;
			// Double-buffered user painting, redrawn in full on resize.
			SetStyle(global::System.Windows.Forms.ControlStyles.DoubleBuffer, value: true);
			SetStyle(global::System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, value: true);
			SetStyle(global::System.Windows.Forms.ControlStyles.UserPaint, value: true);
			SetStyle(global::System.Windows.Forms.ControlStyles.ResizeRedraw, value: true);
			NoTargetMessage = resourceManager.GetString("MSG_NOTARGET");
		}

		public void RestartRefreshTimer()
		{
			if (refreshTimer.Enabled)
			{
				refreshTimer.Stop();
			}
			refreshTimer.Start();
		}

		protected override void Dispose(bool disposing)
		{
			// The nested finally blocks make sure the timer is disposed and base.Dispose runs even
			// if an earlier disposal throws.
			try
			{
				if (disposing)
				{
					if (target != null)
					{
						target.UpdateNeeded -= updateNeededHandler;
						target.VisibleBoundsChanged -= visibleBoundsChangedHandler;
					}
					radarImage?.Dispose();
					try
					{
						if (components != null)
						{
							components.Dispose();
						}
					}
					finally
					{
						if (refreshTimer != null)
						{
							refreshTimer.Dispose();
						}
					}
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			UpdateRadarImage();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (base.Visible)
			{
				UpdateRadarImage();
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// Maps the visible area into bitmap pixels by shifting it by the target origin and
			// scaling by bitmap size over target size. For example, target (0,0,2000,1000), a
			// 200×100 bitmap and visible (500,200,400,300) give (50,20,40,30).
			global::System.Drawing.RectangleF viewRect = new global::System.Drawing.RectangleF(visibleBounds.Location, visibleBounds.Size);
			viewRect.X -= (float)targetBounds.X;
			viewRect.Y -= (float)targetBounds.Y;
			float scaleX = (radarImage != null) ? ((float)radarImage.Width / (float)targetBounds.Width) : 1f;
			float scaleY = (radarImage != null) ? ((float)radarImage.Height / (float)targetBounds.Height) : 1f;
			viewRect.X *= scaleX;
			viewRect.Y *= scaleY;
			viewRect.Width *= scaleX;
			viewRect.Height *= scaleY;
			Graphics graphics = e.Graphics;
			// The Graphics settings are saved here and restored at the end of the method.
			SmoothingMode smoothingMode = graphics.SmoothingMode;
			TextRenderingHint textRenderingHint = graphics.TextRenderingHint;
			graphics.SmoothingMode = SmoothingMode.HighQuality;
			graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
			if (target != null && radarImage != null && target.IsAnythingToDisplay)
			{
				if (viewRect.Width > 0f && viewRect.Height > 0f)
				{
					graphics.DrawImageUnscaled(radarImage, 0, 0);
					float imageArea = (float)(radarImage.Width * radarImage.Height);
					float viewArea = viewRect.Width * viewRect.Height;
					// A ratio of logarithms of the view area and the image area, capped at 1. For
					// a 40×30 view on a 200×100 image it is ln 1200 / ln 20000 ≈ 0.716, which
					// gives a fill alpha of min(100, 200 − 136) = 64 and a pen alpha of 255 − 182
					// = 73.
					float areaRatio = (float)(Math.Log(viewArea) / Math.Log(imageArea));
					if (areaRatio > 1f)
					{
						areaRatio = 1f;
					}
					// Views of one pixel area or less get no fill. Below one pixel the log ratio
					// turns negative, and Math.Min then keeps the pen alpha at 255.
					if (viewArea > 1f)
					{
						using global::System.Drawing.Brush brush = new global::System.Drawing.SolidBrush(global::System.Drawing.Color.FromArgb(global::System.Math.Min(100, 200 - (int)(areaRatio * 190f)), global::System.Drawing.Color.DodgerBlue));
						graphics.FillRectangle(brush, viewRect);
					}
					float centerX = viewRect.X + viewRect.Width / 2f;
					float centerY = viewRect.Y + viewRect.Height / 2f;
					// The crosshair is drawn without antialiasing, from each bitmap edge to the
					// middle of the nearest view side.
					graphics.SmoothingMode = SmoothingMode.None;
					using global::System.Drawing.Pen pen = new global::System.Drawing.Pen(global::System.Drawing.Color.FromArgb(global::System.Math.Min(255, 255 - (int)(areaRatio * 255f)), global::System.Drawing.SystemColors.ActiveCaption), 1f);
					graphics.DrawLine(pen, centerX, 0f, centerX, viewRect.Y);
					graphics.DrawLine(pen, 0f, centerY, viewRect.X, centerY);
					graphics.DrawLine(pen, viewRect.X + viewRect.Width, centerY, radarImage.Width, centerY);
					graphics.DrawLine(pen, centerX, viewRect.Y + viewRect.Height, centerX, radarImage.Height);
				}
			}
			else
			{
				using global::System.Drawing.StringFormat stringFormat = new global::System.Drawing.StringFormat();
				stringFormat.Alignment = global::System.Drawing.StringAlignment.Center;
				stringFormat.LineAlignment = global::System.Drawing.StringAlignment.Center;
				using global::System.Drawing.Brush textBrush = new global::System.Drawing.SolidBrush(global::System.Drawing.SystemColors.GrayText);
				// A null NoTargetMessage falls back to the resource text.
				graphics.DrawString(NoTargetMessage ?? resourceManager.GetString("MSG_NOTARGET"), Font, textBrush, ClientRectangle, stringFormat);
			}
			graphics.SmoothingMode = smoothingMode;
			graphics.TextRenderingHint = textRenderingHint;
		}

		private void InitializeComponent()
		{
			BackColor = global::System.Drawing.SystemColors.Window;
			Name = "RadarPanel";
			VisibleChanged += new global::System.EventHandler(RadarPanel_VisibleChanged);
			base.Load += new global::System.EventHandler(RadarPanel_Load);
		}

		private void UpdateRadarImage()
		{
			if (!UpdateEnabled || !isLoaded || target == null)
			{
				return;
			}
			targetBounds = target.Bounds;
			visibleBounds = target.VisibleBounds;
			global::System.Drawing.Size size = base.Size;
			// A zero-size panel is skipped, since a Bitmap cannot have a zero dimension.
			if (size.Width <= 0 || size.Height <= 0)
			{
				return;
			}
			// The bitmap is reused while the panel size stays the same.
			if (radarImage == null || radarImage.Width != size.Width || radarImage.Height != size.Height)
			{
				if (radarImage != null)
				{
					radarImage.Dispose();
				}
				radarImage = new global::System.Drawing.Bitmap(size.Width, size.Height, PixelFormat.Format32bppPArgb);
			}
			using (global::System.Drawing.Graphics graphics = global::System.Drawing.Graphics.FromImage(radarImage))
			{
				graphics.SmoothingMode = SmoothingMode.HighQuality;
				graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
				using global::System.Drawing.Brush brush = new global::System.Drawing.SolidBrush(BackColor);
				graphics.FillRectangle(brush, 0, 0, size.Width, size.Height);
				using (global::System.Drawing.Drawing2D.Matrix matrix = new global::System.Drawing.Drawing2D.Matrix())
				{
					// Matrix calls prepend by default, so points are first shifted by the target
					// origin and then scaled. With target (100,50,1000,500) and a 200×100 panel,
					// point (600,300) lands at (100,50).
					matrix.Scale((float)size.Width / (float)targetBounds.Width, (float)size.Height / (float)targetBounds.Height);
					matrix.Translate(-targetBounds.X, -targetBounds.Y);
					graphics.Transform = matrix;
					target.Paint(new global::System.Windows.Forms.PaintEventArgs(graphics, targetBounds));
				}
			}
			// Update paints at once instead of waiting for the next paint message.
			Invalidate();
			Update();
		}

		private void Target_UpdateNeeded(object sender, global::System.EventArgs e)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new global::System.EventHandler(Target_UpdateNeeded), new object[2] { sender, e });
			}
			else
			{
				RestartRefreshTimer();
			}
		}

		private void RefreshTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// The timer is stopped before posting to the UI thread, so the pending request is not
			// repeated.
			refreshTimer.Stop();
			if (InvokeRequired)
			{
				BeginInvoke(new global::System.Timers.ElapsedEventHandler(RefreshTimer_Elapsed), new object[2] { sender, e });
			}
			else
			{
				UpdateRadarImage();
			}
		}

		private void Target_VisibleBoundsChanged(object sender, global::System.EventArgs e)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new global::System.EventHandler(Target_VisibleBoundsChanged), new object[2] { sender, e });
			}
			else if (UpdateEnabled && isLoaded && target != null)
			{
				visibleBounds = target.VisibleBounds;
				Invalidate();
				Update();
			}
		}

		private void RadarPanel_Load(object sender, global::System.EventArgs e)
		{
			isLoaded = true;
			UpdateRadarImage();
		}

		private void RadarPanel_VisibleChanged(object sender, global::System.EventArgs e)
		{
			if (base.Visible)
			{
				RestartRefreshTimer();
			}
		}

		/// <summary>
		/// The inverse of the bitmap mapping: with target (100,50,1000,500) and a 200×100 bitmap,
		/// pixel (100,50) gives (600,300). Without a bitmap the point is returned unchanged.
		/// </summary>
		private global::System.Drawing.Point ToTargetCoordinates(global::System.Drawing.Point point)
		{
			if (radarImage == null)
			{
				return point;
			}
			return new global::System.Drawing.Point((int)((float)point.X * ((float)targetBounds.Width / (float)radarImage.Width)) + targetBounds.X, (int)((float)point.Y * ((float)targetBounds.Height / (float)radarImage.Height)) + targetBounds.Y);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (target != null && e.Button == MouseButtons.Left)
			{
				mouseDownLocation = ToTargetCoordinates(new global::System.Drawing.Point(e.X, e.Y));
				isDragging = true;
				// A press inside the view keeps the offset to its center. A press outside centers
				// the view on the click with no offset.
				if (visibleBounds.Contains(mouseDownLocation))
				{
					dragOffset = new global::System.Drawing.Point(mouseDownLocation.X - (visibleBounds.X + visibleBounds.Width / 2), mouseDownLocation.Y - (visibleBounds.Y + visibleBounds.Height / 2));
				}
				else
				{
					dragOffset = new global::System.Drawing.Point(0, 0);
					target.CenterLocation = mouseDownLocation;
				}
				base.Cursor = Cursors.SizeAll;
			}
			base.OnMouseDown(e);
		}

		protected override void OnDoubleClick(global::System.EventArgs e)
		{
			// Moves the center to the last left-press location through MoveCenterTo instead of
			// setting CenterLocation.
			if (target != null && isDragging)
			{
				target.MoveCenterTo(mouseDownLocation);
			}
			base.OnDoubleClick(e);
		}

		protected override void OnMouseEnter(global::System.EventArgs e)
		{
			if (EnableFocusStealing)
			{
				Focus();
			}
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(global::System.EventArgs e)
		{
			base.OnMouseLeave(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (target != null)
			{
				global::System.Drawing.Point point = ToTargetCoordinates(new global::System.Drawing.Point(e.X, e.Y));
				// While dragging, the center follows the cursor minus the offset. Otherwise the
				// cursor shows a move shape over the view.
				if (isDragging)
				{
					target.CenterLocation = new global::System.Drawing.Point(point.X - dragOffset.X, point.Y - dragOffset.Y);
				}
				else
				{
					base.Cursor = (visibleBounds.Contains(point) ? Cursors.SizeAll : Cursors.Default);
				}
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				base.Cursor = Cursors.Default;
			}
			// With no target, the method returns before base.OnMouseUp.
			if (target == null)
			{
				return;
			}
			if (e.Button == MouseButtons.Left)
			{
				isDragging = false;
			}
			base.OnMouseUp(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (target != null)
			{
				// Wheel down refreshes the target and wheel up invalidates it.
				if (e.Delta < 0)
				{
					target.Refresh();
				}
				else
				{
					target.Invalidate();
				}
			}
			base.OnMouseWheel(e);
		}

		static RadarPanel()
		{
			// Messages come from the named resource set in the assembly that contains this panel
			// type.
			resourceManager = new ResourceManager("ZalriLio.DependencyViewer.Graph.Radar.RadarPanelMessages", Assembly.GetAssembly(typeof(global::Radar.RadarPanel)));
		}
	}
}
