using System;
using System.Drawing;
using System.Drawing.Imaging;
using ZalriLio.SqlPrompt.Core;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
	/// <summary>
	/// Static helpers for layout, colour arithmetic on float arrays in a,r,g,b order with each
	/// channel from 0 to 1, and scaling against the 96-DPI standard.
	/// </summary>
	public static class DrawingUtils
	{
		/// <summary>
		/// A <see cref="Point"/> value with coordinates near to plus infinity.
		/// </summary>
		public static Point NonPoint => new Point(int.MaxValue, int.MaxValue);


		/// <summary>
		/// The DPI "standard" value (96 DPI is used as a default in Windows).
		/// </summary>
		public static readonly float StandardDpi = 96.0f;

		/// <summary>
		/// The DPI value of the screen we're currently on
		/// </summary>
		public static readonly float ScreenDpi; // Set statically in the static ctor

		/// <summary>
		/// Whether or not scaling should be needed based on our analysis of the screen DPI
		/// </summary>
		public static readonly bool NeedScaling;

		/// <summary>
		/// Conversion factor between <see cref="ScreenDpi"/> and <see cref="StandardDpi"/>
		/// </summary>
		public static readonly float DpiScaleFactor;

		/// <summary>
		/// Static ctor that is neccessary to initialize the static fields (not executed unless <code>DrawingUtils</code> is actually used)
		/// </summary>
		static DrawingUtils()
		{
			// A zero handle gives a screen device context. DpiY is read once and also used for
			// horizontal scaling, so later DPI changes are not picked up.
			using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
			{
				ScreenDpi = graphics.DpiY;
			}
			
			// Example: 144 DPI gives a factor of 1.5.
			DpiScaleFactor = ScreenDpi / StandardDpi;

			NeedScaling = !DpiScaleFactor.Equals(1);
		}

		/// <summary>
		/// Round a floating point value to an integer using standard rounding rules,
		/// i.e. round 0.5 away from zero, to positive and negative infinity.
		/// </summary>
		/// <param name="number"></param>
		/// <returns></returns>
		public static int Round(float number)
		{
			// Adding or subtracting 0.5 and then truncating toward zero rounds halves away from
			// zero: 2.5 gives 3, -2.5 gives -3.
			if (number >= 0.0f)
				return (int)(number + 0.5f);
			return (int)(number - 0.5f);
		}

		/// <summary>
		/// Given two rectangles, A and B, return a new rectangle of
		/// the size of B, but such that it is centred around A.
		/// </summary>
		/// <param name="basis">A</param>
		/// <param name="size">B</param>
		public static Rectangle CentredRectangle(Rectangle basis, Size size)
		{
			// Integer division puts an odd leftover pixel on the right or below, and a size larger
			// than the basis gives a negative offset. Example: basis X 10, width 100, size width
			// 30 gives X 45.
			return new Rectangle(
				basis.X + (basis.Width - size.Width) / 2,
				basis.Y + (basis.Height - size.Height) / 2,
				size.Width, size.Height);
		}

		/// <summary>
		/// Given two rectangles, A and B, and an alignment value,
		/// return a new rectangle of the size of B. with one
		/// of its side aligned to the corresponding side of A or
		/// otherwise aligned according to the alignment value.
		/// </summary>
		/// <param name="basis">A</param>
		/// <param name="size">B</param>
		/// <param name="align">The alignment option</param>
		/// <returns>The adjusted rectangle for B</returns>
		public static Rectangle CentredRectangle(Rectangle basis, Size size, ContentAlignment align)
		{
			// ContentAlignment values are bit flags. Left is tested first, then centre, and
			// anything else, including no flag at all, falls to the right edge.
			var left = (align & (ContentAlignment.BottomLeft | ContentAlignment.MiddleLeft | ContentAlignment.TopLeft)) != 0 ? basis.Left : ((align & (ContentAlignment.BottomCenter | ContentAlignment.MiddleCenter | ContentAlignment.TopCenter)) != 0 ? basis.X + (basis.Width - size.Width) / 2 : basis.Right - size.Width);
			// Same scheme vertically: top first, then middle, otherwise bottom.
			var top = (align & (ContentAlignment.TopCenter | ContentAlignment.TopLeft | ContentAlignment.TopRight)) != 0 ? basis.Top : ((align & (ContentAlignment.MiddleCenter | ContentAlignment.MiddleLeft | ContentAlignment.MiddleRight)) != 0 ? basis.Y + (basis.Height - size.Height) / 2 : basis.Bottom - size.Height);
			return new Rectangle(left, top, size.Width, size.Height);
		}

		/// <summary>
		/// Return the size that the rectangle would need to be to fit
		/// rectangle A to the left of rectangle B.
		/// </summary>
		public static Size AddHorizontally(Size a, Size b)
		{
			return new Size(a.Width + b.Width, Math.Max(a.Height, b.Height));
		}

		/// <summary>
		/// Return the size that the rectangle would need to be to fit
		/// all rectangles into one another from left to right, with margin
		/// gaps between.
		/// </summary>
		public static Size AddHorizontally(int margin, params Size[] sizes)
		{
			// Starting from an empty size puts no margin before the first item, and zero-width
			// items add no margin. Example: margin 4 with widths 10, 0, 20 gives 34.
			var result = new Size();
			foreach (var sz in sizes)
				result = AddHorizontally(margin, result, sz);
			return result;
		}

		/// <summary>
		/// Return the size that the rectangle would need to be to fit
		/// rectangle A to the left of rectangle B, leaving a margin gap.
		/// </summary>
		public static Size AddHorizontally(int margin, Size a, Size b)
		{
			var width = a.Width + b.Width;
			// The margin only separates two items that both have width.
			if (a.Width > 0 && b.Width > 0)
				width += margin;
			return new Size(width, Math.Max(a.Height, b.Height));
		}

		/// <summary>
		/// Return the size that the rectangle would need to be to fit
		/// rectangle A above rectangle B, assuming no gap needs to be allowed,
		/// e.g. aligning text left.
		/// </summary>
		public static Size AddVertically(Size a, Size b)
		{
			return new Size(Math.Max(a.Width, b.Width), a.Height + b.Height);
		}

		/// <summary>
		/// Convert a GDI+ colour into an alpha-pre-multiplied ARGB value,
		/// ready for subsequent mathematical operations. This will be a 
		/// array of four values {a,r,g,b}, each in the range 0.0 to 1.0.
		/// </summary>
		public static float[] ColourToPArgb(Color colour)
		{
			if (colour.IsKnownColor)
			{
				// Turn colours like Control into the colour they represent
				colour = Color.FromKnownColor(colour.ToKnownColor());
			}

			// Example: A 128, R 255 gives about 0.502 for both alpha and premultiplied red.
			var a = colour.A/255.0f;
			return new[]
			{
				a, a * colour.R/255.0f, a * colour.G/255.0f, a * colour.B/255.0f
			};
		}

		/// <summary>
		/// Convert a GDI+ colour into an ARGB value. This will be a 
		/// array of four values {a,r,g,b}, each in the range 0.0 to 1.0.
		/// </summary>
		public static float[] ColourToArgb(Color colour)
		{
			if (colour.IsKnownColor)
			{
				// Turn colours like Control into the colour they represent
				colour = Color.FromKnownColor(colour.ToKnownColor());
			}

			var a = colour.A/255.0f;
			return new[]
			{
				a, colour.R/255.0f, colour.G/255.0f, colour.B/255.0f
			};
		}

		/// <summary>
		/// Convert an alpha-pre-multiplied ARGB value into
		/// into a GDI+ colour. This will be a 
		/// array of four values {a,r,g,b}, each in the range 0.0 to 1.0.
		/// </summary>
		public static Color ColourFromPArgb(float[] pargb)
		{
			if (pargb == null)
				throw new ArgumentNullException(nameof(pargb));
			if (pargb.Length != 4)
				throw new ArgumentOutOfRangeException("pargb.Length");

			var a = pargb[0];
			// Zero alpha leaves no recoverable colour, and the channels below would divide by
			// zero.
			if (a == 0.0f)
				return Color.Transparent;

			// Clamping absorbs values outside 0 to 1 from interpolation or extrapolation. Example:
			// alpha 0.5 with premultiplied red 0.25 gives 127.5, rounded to 128.
			var ai = (byte)Math.Max(0, Math.Min(255, Round(255 * a)));
			var ri = (byte)Math.Max(0, Math.Min(255, Round(255 * pargb[1] / a)));
			var gi = (byte)Math.Max(0, Math.Min(255, Round(255 * pargb[2] / a)));
			var bi = (byte)Math.Max(0, Math.Min(255, Round(255 * pargb[3] / a)));

			return Color.FromArgb(ai, ri, gi, bi);
		}

		/// <summary>
		/// Convert an ARGB value into
		/// into a GDI+ colour. This will be a 
		/// array of four values {a,r,g,b}, each in the range 0.0 to 1.0.
		/// </summary>
		public static Color ColourFromArgb(float[] argb)
		{
			if (argb == null)
				throw new ArgumentNullException(nameof(argb));
			if (argb.Length != 4)
				throw new ArgumentOutOfRangeException("argb.Length");

			var a = argb[0];
			// Any zero alpha yields Transparent, whatever the colour channels hold.
			if (a == 0.0f)
				return Color.Transparent;

			var ai = (byte)Math.Max(0, Math.Min(255, Round(255 * a)));
			var ri = (byte)Math.Max(0, Math.Min(255, Round(255 * argb[1])));
			var gi = (byte)Math.Max(0, Math.Min(255, Round(255 * argb[2])));
			var bi = (byte)Math.Max(0, Math.Min(255, Round(255 * argb[3])));

			return Color.FromArgb(ai, ri, gi, bi);
		}

		/// <summary>
		/// Return an intermediate colour between x (at lambda=0) and
		/// y (at lambda=1).
		/// </summary>
		public static Color InterpolateColours(Color x, Color y, float lambda)
		{
			// Mixing premultiplied values keeps a transparent end from tinting the result with its
			// RGB. A lambda outside 0 to 1 extrapolates and is then clamped.
			var xa = ColourToPArgb(x);
			var ya = ColourToPArgb(y);
			var mu = 1.0f - lambda;

			return ColourFromPArgb(new[]
			{
				xa[0]*mu + ya[0]*lambda,
				xa[1]*mu + ya[1]*lambda,
				xa[2]*mu + ya[2]*lambda,
				xa[3]*mu + ya[3]*lambda
			});
		}

		/// <summary>
		/// Overprint two colours using a trivial RGBA algorithm.
		/// </summary>
		public static Color OverprintColour(Color below, Color onTop)
		{
			var bArgb = ColourToPArgb(below);
			var tArgb = ColourToPArgb(onTop);
			// Source-over compositing adds the top colour to the lower one, weighted by how much
			// the top lets through. An opaque top therefore returns the top colour.
			var csub = 1.0f - tArgb[0];

			return ColourFromPArgb(new[]
			{
				bArgb[0]*csub + tArgb[0],
				bArgb[1]*csub + tArgb[1],
				bArgb[2]*csub + tArgb[2],
				bArgb[3]*csub + tArgb[3]
			});
		}

		/// <summary>
		/// Transform a colour through a given transformation matrix.
		/// </summary>
		public static Color TransformColour(ColorMatrix matrix, Color colour)
		{
			// ColorMatrix treats the colour as a row vector r,g,b,a,1. Index 3 is alpha and row 4
			// is a constant offset, so the sums are reordered back into a,r,g,b, using straight
			// values, not premultiplied.
			var argb = ColourToArgb(colour);
			// A null matrix still resolves known colours and rounds the channels back to bytes.
			if (matrix == null)
				return ColourFromArgb(argb);

			// See MSFT doco on how ColorMatrix values are actually used.
			var result = new[]
			{
				argb[0]*matrix.Matrix33 + argb[1]*matrix.Matrix03 + argb[2]*matrix.Matrix13 + argb[3]*matrix.Matrix23 + matrix.Matrix43,
				argb[0]*matrix.Matrix30 + argb[1]*matrix.Matrix00 + argb[2]*matrix.Matrix10 + argb[3]*matrix.Matrix20 + matrix.Matrix40,
				argb[0]*matrix.Matrix31 + argb[1]*matrix.Matrix01 + argb[2]*matrix.Matrix11 + argb[3]*matrix.Matrix21 + matrix.Matrix41,
				argb[0]*matrix.Matrix32 + argb[1]*matrix.Matrix02 + argb[2]*matrix.Matrix12 + argb[3]*matrix.Matrix22 + matrix.Matrix42
			};

			return ColourFromArgb(result);
		}

		/// <summary>
		/// Return the recommended colour for greyed-out text (somewhere between Control and BtnShadow).
		/// </summary>
		public static Color GreyText => InterpolateColours(SystemColors.Control, SystemColors.ControlText, 0.48f);

		/// <summary>
		/// Scales an int (X or Y) from standard DPI to the current screen DPI
		/// </summary>
		/// <param name="length">The length to scale</param>
		/// <returns>The scaled length</returns>
		public static int ScaleForDpi (int length)
		{
			// Rounds even when no scaling is needed, which leaves whole numbers unchanged.
			return Round(length * DpiScaleFactor);
		}

		/// <summary>
		/// Scales a float (X or Y) from standard DPI to the current screen DPI
		/// </summary>
		/// <param name="length">The length to scale</param>
		/// <returns>The scaled length</returns>
		public static float ScaleForDpi(float length)
		{
			return length * DpiScaleFactor;
		}

		/// <summary>
		/// Scales a size in standard DPI to the current screen DPI
		/// </summary>
		/// <param name="size">The size to scale</param>
		/// <returns>The scaled size</returns>
		public static Size ScaleForDpi(Size size)
		{
			// At a factor of one the input is returned untouched.
			if (!NeedScaling) return size;
			return new Size(Round(size.Width * DpiScaleFactor), Round(size.Height * DpiScaleFactor));
		}

		/// <summary>
		/// Scales a PaddingEx from standard DPI to the current screen DPI
		/// </summary>
		/// <param name="padding">PaddingEx to scale</param>
		/// <returns>The scaled padding</returns>
		public static PaddingEx ScaleForDpi(PaddingEx padding)
		{
			if (!NeedScaling) return padding;

			return new PaddingEx(ScaleForDpi(padding.Left), ScaleForDpi(padding.Top), ScaleForDpi(padding.Right), ScaleForDpi(padding.Bottom));
		}

		/// <summary>
		/// Gets the actual size to display an image at, for the current DPI
		/// </summary>
		/// <param name="image">The image to calculate the size for</param>
		/// <returns>The desired image size, in px for the current DPI</returns>
		public static Size ImageSizeForDpi (Image image)
		{
			if (image == null)
				throw new ArgumentNullException(nameof(image));

			// Scales from the image's own stored resolution, not from the standard DPI. Example: a
			// 32-pixel image saved at 96 DPI shows at 48 pixels on a 144-DPI screen.
			var factor = ScreenDpi / image.VerticalResolution;
			return new Size(Round(image.Width * factor), Round(image.Height * factor));
		}

		public static Size Max(Size sz1, Size sz2)
		{
			return new Size(Math.Max(sz1.Width, sz2.Width), Math.Max(sz1.Height, sz2.Height));
		}

		public static Size Min(Size sz1, Size sz2)
		{
			return new Size(Math.Min(sz1.Width, sz2.Width), Math.Min(sz1.Height, sz2.Height));
		}

		/// <summary>
		/// Set the current clipping rectangle to the specified rectangle,
		/// overriding any clipping already set. When disposed, the original
		/// clipping rectangle will be restored.
		/// </summary>
		public static IDisposable ClipGraphics(Graphics g, RectangleF rectangle)
		{
			if (g == null)
				throw new ArgumentNullException(nameof(g));

			// The saved region is replaced by the new one rather than intersected with it. Nested
			// clips must be disposed in reverse order to restore correctly.
			var oldClip = g.Clip;
			g.SetClip(rectangle);
			return DisposeUtils.ActionDisposable(() =>
			{
				// Restore before disposing the saved region, since assigning it to Clip uses it.
				g.Clip = oldClip;
				oldClip.Dispose();
			});
		}
	}
}
