/*
 * Paints one slide at a time from a designer-editable collection, drawing the current slide's
 * image into the client area through a color matrix whose alpha scale comes from
 * m_transitionSpeed. SelectedSlideIndex chooses the slide that OnPaint and the timer setup read,
 * and the size mode decides how the image's source rectangle maps onto the control. A
 * System.Timers.Timer, started when the control is created, is raised on the control's own thread
 * because the control is its synchronizing object.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Timers;

namespace ZalriLio.SQL.Controls
{
	public enum FadingPictureBoxSizeMode {
		Normal,
		StretchImage
	}

	public partial class SlideShowControl : Control
	{
		private System.Timers.Timer StopWatch;
		
		/// <summary>
		/// Typed Add and indexer over CollectionBase's list; the designer fills it because Slides
		/// is serialized as content.
		/// </summary>
		public class SlideCollection : CollectionBase {
			public void Add(Slide slide) {
				List.Add(slide);
			}

			public Slide this[int index] {
				get { return (Slide)List[index]; }
				set { List[index] = value; }
			}
		}

		private SlideCollection _items;
		/// <summary>
		/// -1 means no slide; any other value outside 0..Count-1 makes CurrentSlide throw when
		/// painting.
		/// </summary>
		private int _selectedIndex;

		private BorderStyle m_borderStyle;
		private FadingPictureBoxSizeMode m_sizeMode;
		private ImageAttributes m_imgAttr;
		private ColorMatrix m_ColorMatrix;
		/// <summary>
		/// Copied into Matrix33, the alpha scale of the color matrix; 1 leaves the image's alpha
		/// unchanged.
		/// </summary>
		private int m_transitionSpeed;

		// Timer initialisation
		private void InitializeComponent()
		{
			this.StopWatch = new System.Timers.Timer();
			((System.ComponentModel.ISupportInitialize)(this.StopWatch)).BeginInit();
			// 
			// StopWatch
			// 
			this.StopWatch.Interval = 1000;
			this.StopWatch.SynchronizingObject = this;
			this.StopWatch.Elapsed += new System.Timers.ElapsedEventHandler(this.StopWatch_Elapsed);
			((System.ComponentModel.ISupportInitialize)(this.StopWatch)).EndInit();
		}

		public SlideShowControl() {
			_items = new SlideCollection();
			_selectedIndex = 0;
			m_transitionSpeed = 1;
			m_Alpha = 0;

			this.InitializeComponent();

			this.m_borderStyle = BorderStyle.None;
			this.m_sizeMode = FadingPictureBoxSizeMode.Normal;

			// Double buffering plus ResizeRedraw let each paint redraw the whole client area with
			// less flicker.
			this.SetStyle(ControlStyles.Opaque, false);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.Selectable, false);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor , true);
			this.ResizeRedraw = true;

			m_imgAttr = new System.Drawing.Imaging.ImageAttributes();
			m_ColorMatrix = new System.Drawing.Imaging.ColorMatrix();
			// Identity matrix: the diagonal of ones leaves colors and alpha unchanged until
			// OnPaint rewrites Matrix33.
			m_ColorMatrix.Matrix00 = 1F;
			m_ColorMatrix.Matrix11 = 1F;
			m_ColorMatrix.Matrix22 = 1F;
			m_ColorMatrix.Matrix33 = 1F;
			m_ColorMatrix.Matrix44 = 1F;
			m_imgAttr.SetColorMatrix(m_ColorMatrix);
			
		}

		protected override void OnPaint(PaintEventArgs pe) {
			// Sets up the new matrix
			m_ColorMatrix.Matrix33 = m_transitionSpeed;
			// Reapplied on every paint so a change to m_transitionSpeed takes effect on the next
			// redraw.
			m_imgAttr.SetColorMatrix(m_ColorMatrix);

			// Takes the current slide and checks it is not null
			Slide source = CurrentSlide();

			// Produces the transistion slide if not null
			if (source != null && source.Image != null) {
				// Source rectangle: in Normal mode it is client-sized from the image's top-left,
				// so a 200x100 image in a 100x100 control shows its left half unscaled; in
				// StretchImage mode it is the whole image, scaled into the client rectangle.
				Rectangle imageSize = this.ImageRectangle();

				// The new image
				pe.Graphics.DrawImage(CurrentSlide().Image, this.ClientRectangle, 
					imageSize.Left,imageSize.Top,imageSize.Width,imageSize.Height,GraphicsUnit.Pixel,m_imgAttr);
			}

			base.OnPaint(pe);

		}		

		protected override void OnResize(EventArgs e) {
            base.OnResize(e);
			
			if (SizeMode == FadingPictureBoxSizeMode.StretchImage) {
				// Repaint our control if we're stretching the image
				Invalidate();
			}
		}

		protected override void OnCreateControl()
		{
			// The current slide's Duration becomes the timer interval, so Slides must hold a slide
			// at SelectedSlideIndex before the control is created.
			StopWatch.Interval = CurrentSlide().Duration;
			StopWatch.Enabled = true;
            
			Invalidate();
            base.OnCreateControl();
		}

		
		public FadingPictureBoxSizeMode SizeMode {
			get { return m_sizeMode; }
			set { m_sizeMode = value; }
		}

		private Rectangle ImageRectangle() {
			Rectangle result = Rectangle.Empty;
		
			// Without an image the result stays Rectangle.Empty.
			if (CurrentSlide().Image != null) {
				switch (m_sizeMode) {
					case FadingPictureBoxSizeMode.Normal:
						result.Size = this.ClientSize;
						break;
					case FadingPictureBoxSizeMode.StretchImage:
						result.Size = CurrentSlide().Image.Size;
						break;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns null only for -1; every other index goes straight to the collection's indexer.
		/// </summary>
		private Slide CurrentSlide() {
			if (_selectedIndex == -1) {
				return null;
			}

			return _items[_selectedIndex];
		}

		[Category("Appearance")]
		[Description("The slides to show")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SlideCollection Slides {
			get { return _items; }
		}

		/// <summary>
		/// No range check, and setting it does not invalidate, so the new slide appears only at the
		/// next repaint.
		/// </summary>
		public int SelectedSlideIndex {
			get { return _selectedIndex; }
			set { _selectedIndex = value; }}
	}
}
