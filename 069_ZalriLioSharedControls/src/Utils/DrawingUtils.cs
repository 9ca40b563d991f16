using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.Shared.Controls.Utils
{
	public static class DrawingUtils
	{
		public static readonly float StandardDpi = 96f;
		public static readonly float ScreenDpi;
		public static readonly bool NeedScaling;
		public static readonly float DpiScaleFactor;

		static DrawingUtils()
		{
			// A null window handle gives a screen Graphics object. The DPI is read once per
			// process and never updated.
			using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
			{
				ScreenDpi = graphics.DpiY;
			}
			DpiScaleFactor = ScreenDpi / StandardDpi;
			// For example, 144 DPI gives a factor of 1.5. At exactly 96 DPI the Point, Size and
			// Rectangle overloads return their input unchanged.
			NeedScaling = DpiScaleFactor != 1.0f;
		}

		/// <summary>
		/// Round the supplied number to the nearest whole number.
		/// </summary>
		/// <param name="number">The number to round.</param>
		/// <returns>The input number, rounded to the nearest whole number.</returns>
		internal static int Round(float number)
		{
			// Rounds half away from zero. For example, 2.5 gives 3 and -2.5 gives -3, unlike
			// Math.Round's default banker's rounding.
			if (number >= 0)
				return (int)(number + 0.5f);
			return (int)(number - 0.5f);
		}

		/// <summary>
		/// Create a rectangle of the supplied size centered on the centre of the supplied basis rectangle.
		/// </summary>
		/// <param name="basis">Rectangle in whose centre the new rectangle should be centered.</param>
		/// <param name="size">Size of the new rectangle.</param>
		/// <returns>New rectangle, of <see cref="size"/> centered on <see cref="basis"/>'s centre.</returns>
		public static Rectangle CentredRectangle(this Rectangle basis, Size size)
		{
			// Integer division floors odd differences. For example, width 11 inside width 20 gives
			// offset 4, leaving 5 on the right.
			return new Rectangle(
					  basis.X + (basis.Width - size.Width) / 2,
					  basis.Y + (basis.Height - size.Height) / 2,
					  size.Width,
					  size.Height);
		}

		/// <summary>
		/// Create a rectangle of the supplied size with its edge or centre positioned at the
		/// corresponding edge or centre of the supplied basis rectangle as specified.
		/// </summary>
		/// <param name="basis">Rectangle to align to.</param>
		/// <param name="size">Size of the new rectangle.</param>
		/// <param name="align">Alignment of the new rectangle relative to <see cref="basis"/>.</param>
		/// <returns>New rectangle, of <see cref="size"/>, aligned to the corresponding edge or
		/// centre of <see cref="basis"/> as specified by <see cref="align"/>.</returns>
		public static Rectangle CentredRectangle(this Rectangle basis, Size size, ContentAlignment align)
		{
			int x, y;

			// horizontal position (left, centre or right edge)
			if ((align & (ContentAlignment.TopLeft | ContentAlignment.MiddleLeft | ContentAlignment.BottomLeft)) != 0)
			{
				x = basis.Left;
			}
			else if ((align & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
			{
				x = basis.X + (basis.Width - size.Width) / 2;
			}
			else
			{
				x = basis.Right - size.Width;
			}

			// vertical position (top, centre or bottom edge)
			if ((align & (ContentAlignment.TopLeft | ContentAlignment.TopCenter | ContentAlignment.TopRight)) != 0)
			{
				y = basis.Top;
			}
			else if ((align & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
			{
				y = basis.Y + (basis.Height - size.Height) / 2;
			}
			else
			{
				y = basis.Bottom - size.Height;
			}

			return new Rectangle(x, y, size.Width, size.Height);
		}

		/// <summary>
		/// Takes a given rectangle, representing a conceptual grid location, and splits it
		/// vertically down a line positioned at the given X coordinate.
		/// The new, cell rectangle is returned.
		/// </summary>
		/// <param name="rect">The <see cref="Rectangle"/> to split.</param>
		/// <param name="xPos">
		/// The X (pixel) coord at which the cell should be cut.
		/// </param>
		public static Rectangle SplitRectangleVerticallyLeft(Rectangle rect, int xPos)
		{
			// If xPos is left of rect.X, the width is negative.
			return new Rectangle(rect.Location, new Size(xPos - rect.X, rect.Height));
		}

		public static Rectangle SplitRectangleVerticallyRight(Rectangle rect, int xPos)
		{
			Rectangle leftRect = new Rectangle(rect.Location, new Size(xPos - rect.X, rect.Height));
			// The right part starts where the left part ends, so together they cover rect exactly.
			return new Rectangle(leftRect.Right, leftRect.Top, rect.Right - leftRect.Right, rect.Height);
		}

		/// <summary>
		/// Arrange a pair of sizes horizontally, i.e. side by side, summing the widths of the sizes and taking the height of the taller.
		/// </summary>
		/// <param name="a">Size of the left-hand child region.</param>
		/// <param name="b">Size of the right-hand child region.</param>
		/// <returns>Size that would be occupied by a parent/container of sizes <see cref="a"/> and <see cref="b"/> containing two child regions arranged horizontally.</returns>
		public static Size AddHorizontally(Size a, Size b)
		{
			return new Size(a.Width + b.Width, Math.Max(a.Height, b.Height));
		}

		/// <summary>
		/// Arrange a list of sizes horizontally, i.e. side by side, summing the widths of the sizes and taking the height of the tallest.
		/// </summary>
		/// <param name="sizes">Sizes of a number of child regions, in a row, left to right.</param>
		/// <returns>
		/// Size that would be occupied by a parent/container of sizes <see cref="a"/> and <see cref="b"/>
		/// containing the specified child regions arranged horizontally.
		/// </returns>
		public static Size AddHorizontally(params Size[] sizes)
		{
			// The result starts at 0x0, so an empty list gives Size.Empty.
			Size result = new Size();
			foreach (Size s in sizes)
			{
				result = AddHorizontally(result, s);
			}
			return result;
		}

		/// <summary>
		/// Arrange a pair of sizes horizontally, i.e. side by side, summing the widths of the sizes and taking the height of the taller.
		/// </summary>
		/// <param name="margin">Margin to position in between the sizes.</param>
		/// <param name="a">Size of the left-hand child region.</param>
		/// <param name="b">Size of the right-hand child region.</param>
		/// <returns>Size that would be occupied by a parent/container of sizes <see cref="a"/> and <see cref="b"/> containing two child regions arranged horizontally.</returns>
		public static Size AddHorizontally(int margin, Size a, Size b)
		{
			int width = a.Width + b.Width;

			// The margin is added only when both sides have width, so an empty region adds no gap.
			if (a.Width > 0 && b.Width > 0)
			{
				width = width + margin;
			}
			return new Size(width, Math.Max(a.Height, b.Height));
		}

		/// <summary>
		/// Arrange a pair of sizes vertically, i.e. one for position, summing the heights of the sizes and taking the width of the widest.
		/// </summary>
		/// <param name="a">Size of the upper child region.</param>
		/// <param name="b">Size of the lower child region.</param>
		/// <returns>Size that would be occupied by a parent/container of sizes <see cref="a"/> and <see cref="b"/> containing two child regions arranged vertically.</returns>
		public static Size AddVertically(Size a, Size b)
		{
			return new Size(Math.Max(a.Width, b.Width), a.Height + b.Height);
		}

		/// <summary>
		/// Arrange a list of sizes vertically, i.e. one for position, summing the heights of the sizes and taking the width of the widest.
		/// </summary>
		/// <param name="sizes">Sizes of a number of child regions, in a row, top to bottom.</param>
		/// <returns>
		/// Size that would be occupied by a parent/container of sizes <see cref="a"/> and <see cref="b"/>
		/// containing the specified child regions arranged vertically.
		/// </returns>
		public static Size AddVertically(params Size[] sizes)
		{
			Size result = new Size();
			foreach (Size s in sizes)
			{
				result = AddVertically(result, s);
			}
			return result;
		}

		/// <summary>
		/// Arrange a pair of sizes vertically, i.e. one for position, summing the heights of the sizes and taking the width of the widest.
		/// </summary>
		/// <param name="margin">Margin to position in between the sizes.</param>
		/// <param name="a">Size of the upper child region.</param>
		/// <param name="b">Size of the lower child region.</param>
		/// <returns>Size that would be occupied by a parent/container of sizes <see cref="a"/> and <see cref="b"/> containing two child regions arranged vertically.</returns>
		public static Size AddVertically(int margin, Size a, Size b)
		{
			int height = a.Height + b.Height;

			// As in the horizontal case, the margin goes in only between two non-empty heights.
			if (a.Height > 0 && b.Height > 0)
			{
				height = height + margin;
			}
			return new Size(Math.Max(a.Width, b.Width), height);
		}

		/// <summary>
		/// Convert the specified colour from the <see cref="Color"/> struct representation to a
		/// <see cref="float"/> array in AARRGGBB premultiplied alpha format.
		/// </summary>
		/// <param name="colour">The colour to convert.</param>
		/// <returns>A <see cref="float"/> array with length 4, laid out hi-dword-to-lo-dword as:
		///   - A = Alpha
		///   - R = Red (premultiplied by Alpha)
		///   - G = Green (premultiplied by Alpha)
		///   - B = Blue (premultiplied by Alpha)
		///   - all v in [0, 1]
		/// </returns>
		public static float[] ColourToPArgb(Color colour)
		{
			// A known colour such as a system colour is resolved again here, so the current system
			// value is used.
			if (colour.IsKnownColor)
				colour = Color.FromKnownColor(colour.ToKnownColor());
			float alpha = colour.A / 255.0f;
			return new[] { alpha, alpha * colour.R / 255.0f, alpha * colour.G / 255.0f, alpha * colour.B / 255.0f };
		}

		/// <summary>
		/// Convert the specified colour from a <see cref="float"/> array in AARRGGBB premultiplied alpha format
		/// to a <see cref="Color"/> struct.
		/// </summary>
		/// <param name="pargb">The colour to convert.</param>
		/// <returns>A <see cref="Color"/> struct.</returns>
		/// <exception cref="ArgumentNullException">Thrown when <paramref name="pargb"/> is null.</exception>
		/// <exception cref="ArgumentOutOfRangeException">
		/// Thrown when <paramref name="pargb"/> is not of length 4 (see <see cref="ColourToPArgb"/>).
		/// </exception>
		public static Color ColourFromPArgb(float[] pargb)
		{
			if (pargb == null)
				throw new ArgumentNullException("pargb");
			if (pargb.Length != 4)
				throw new ArgumentOutOfRangeException("pargb");
			float a = pargb[0];
			// Zero alpha would divide by zero below. Colour is undefined for that case, so
			// Transparent is returned.
			if (a == 0.0f)
				return Color.Transparent;
			else
			{
				// The result is clamped because interpolated or rounded values can step just
				// outside 0..255.
				byte alpha = (byte)Math.Max(0, Math.Min(255, Round(255.0f * a)));
				byte red = (byte)Math.Max(0, Math.Min(255, Round(255.0f * pargb[1] / a)));
				byte green = (byte)Math.Max(0, Math.Min(255, Round(255.0f * pargb[2] / a)));
				byte blue = (byte)Math.Max(0, Math.Min(255, Round(255.0f * pargb[3] / a)));
				return Color.FromArgb(alpha, red, green, blue);
			}
		}

		/// <summary>
		/// Linearly interpolate between two colours in premultiplied-alpha space with the specified seperation.
		/// </summary>
		/// <remarks>
		/// Simply calls <see cref="ColourToPArgb"/> on <see cref="x"/> and <see cref="y"/>,
		/// interpolates in their groups of four floats, and calls <see cref="ColourFromPArgb"/> on the result to obtain the final colour.
		/// </remarks>
		/// <param name="x">Parameter value for 0.0, i.e. when <paramref name="lambda"/> is 0.</param>
		/// <param name="y">Parameter value for 1.0, i.e. when <paramref name="lambda"/> is 1.</param>
		/// <param name="lambda">Interpolation factor, linearly mapping from <paramref name="x"/> to <paramref name="y"/> as it ranges from 0 to 1.</param>
		/// <returns>Colour interpolated between the two given colours, in premultiplied-alpha space.</returns>
		public static Color InterpolateColours(Color x, Color y, float lambda)
		{
			float[] chanx = ColourToPArgb(x);
			float[] chany = ColourToPArgb(y);
			// For example, with lambda 0.25 the result takes 75% of x and 25% of y.
			float rambda = 1.0f - lambda;
			// Premultiplying before mixing stops a transparent colour's RGB from tinting the
			// result. Lambda is not clamped, but ColourFromPArgb clamps the channels.
			float[] chanr = new[] { (chanx[0] * rambda) + (chany[0] * lambda), (chanx[1] * rambda) + (chany[1] * lambda), (chanx[2] * rambda) + (chany[2] * lambda), (chanx[3] * rambda) + (chany[3] * lambda) };
			return ColourFromPArgb(chanr);
		}

		/// <summary>
		/// Rescale an integer distance to be appropriate for the current screen DPI.
		/// </summary>
		/// <param name="length">Distance in pixels at 96dpi.</param>
		/// <returns>Distance in pixels appropriate to the current screen DPI.</returns>
		public static int ScaleForDpi(int length)
		{
			// For example, 10 px at 1.25 gives 12.5, which rounds to 13.
			return Round(length * DpiScaleFactor);
		}

		/// <summary>
		/// Rescale an floating point distance to be appropriate for the current screen DPI.
		/// </summary>
		/// <param name="length">Distance in pixels at 96dpi.</param>
		/// <returns>Floating point distance in pixels appropriate to the current screen DPI.</returns>
		public static float ScaleForDpi(float length)
		{
			return length * DpiScaleFactor;
		}

		/// <summary>
		/// Rescale a point to be appropriate for the current screen DPI.
		/// </summary>
		/// <param name="point">Point at 96dpi.</param>
		/// <returns>Point appropriate to the current screen DPI.</returns>
		public static Point ScaleForDpi(Point point)
		{
			if (!NeedScaling)
				return point;
			return new Point(Round(point.X * DpiScaleFactor), Round(point.Y * DpiScaleFactor));
		}

		/// <summary>
		/// Rescale a point to be appropriate for the current screen DPI.
		/// </summary>
		/// <param name="point">Point at 96dpi.</param>
		/// <returns>Point appropriate to the current screen DPI.</returns>
		public static PointF ScaleForDpi(PointF point)
		{
			if (!NeedScaling)
				return point;
			return new PointF(point.X * DpiScaleFactor, point.Y * DpiScaleFactor);
		}

		/// <summary>
		/// Rescale a size to be appropriate for the current screen DPI.
		/// </summary>
		/// <param name="size">Size at 96dpi.</param>
		/// <returns>Size appropriate to the current screen DPI.</returns>
		public static Size ScaleForDpi(Size size)
		{
			if (!NeedScaling)
				return size;
			return new Size(Round(size.Width * DpiScaleFactor), Round(size.Height * DpiScaleFactor));
		}

		/// <summary>
		/// Rescale a size to be appropriate for the current screen DPI.
		/// </summary>
		/// <param name="size">Size at 96dpi.</param>
		/// <returns>Size appropriate to the current screen DPI.</returns>
		public static SizeF ScaleForDpi(SizeF size)
		{
			if (!NeedScaling)
				return size;
			return new SizeF(size.Width * DpiScaleFactor, size.Height * DpiScaleFactor);
		}

		/// <summary>
		/// Rescale a rectangle to be appropriate for the current screen DPI.
		/// </summary>
		/// <param name="rectangle">Rectangle at 96dpi.</param>
		/// <returns>Rectangle appropriate to the current screen DPI.</returns>
		public static Rectangle ScaleForDpi(Rectangle rectangle)
		{
			if (!NeedScaling)
				return rectangle;
			// The edges are scaled instead of the size, so adjacent rectangles stay adjacent after
			// rounding.
			return Rectangle.FromLTRB(ScaleForDpi(rectangle.Left), ScaleForDpi(rectangle.Top), ScaleForDpi(rectangle.Right), ScaleForDpi(rectangle.Bottom));
		}

		/// <summary>
		/// Rescale a rectangle to be appropriate for the current screen DPI.
		/// </summary>
		/// <param name="rectangle">Rectangle at 96dpi.</param>
		/// <returns>Rectangle appropriate to the current screen DPI.</returns>

		public static RectangleF ScaleForDpi(RectangleF rectangle)
		{
			if (!NeedScaling)
				return rectangle;
			return RectangleF.FromLTRB(ScaleForDpi(rectangle.Left), ScaleForDpi(rectangle.Top), ScaleForDpi(rectangle.Right), ScaleForDpi(rectangle.Bottom));
		}

		/// <summary>
		/// Calculate the size of the image scaled for DPI.
		/// </summary>
		/// <param name="image">The image to calculate an adjusted size for.</param>
		/// <returns>The new size of the image.</returns>
		/// <exception cref="ArgumentNullException">Thrown when <paramref name="image"/> is null.</exception>
		public static Size ImageSizeForDpi(Image image)
		{
			if (image == null)
				throw new ArgumentNullException("image");

			// Images are scaled by their own vertical DPI against the screen's. For example, a
			// 72-DPI image shown on a 96-DPI screen is scaled by 1.33.
			float adjustFactor = ScreenDpi / image.VerticalResolution;

			return new Size(Round(image.Width * adjustFactor), Round(image.Height * adjustFactor));
		}

		/// <summary>
		/// Get the smallest <see cref="Size"/> whose width and height are both no larger than
		/// the width and height of the specified two.
		/// </summary>
		/// <param name="sz1">The first size.</param>
		/// <param name="sz2">The second size.</param>
		/// <returns>A size no larger than either of the input sizes.</returns>
		public static Size Min(Size sz1, Size sz2)
		{
			return new Size(Math.Min(sz1.Width, sz2.Width), Math.Min(sz1.Height, sz2.Height));
		}


		public static void SetDoubleBuffered(Control control, bool doubleBuffer)
		{
			//Disable this method when Terminal Server to prevent display issues
			if (SystemInformation.TerminalServerSession)
				return;

			typeof(Control).GetProperty("DoubleBuffered", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(control, doubleBuffer, null);
		}

		public static void SetDoubleBufferedRecursive(Control control, bool doubleBuffer)
		{
			// Child controls are set before their parent.
			foreach (Control c in control.Controls)
			{
				SetDoubleBufferedRecursive(c, doubleBuffer);
			}
			SetDoubleBuffered(control, doubleBuffer);
		}
	}
}
