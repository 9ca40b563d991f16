using System;
using System.Drawing;
using System.Drawing.Imaging;
using App.Resources;
using ZalriLio.Shared.Utils.Collections;

namespace Links
{
	/// <summary>
	///  Helper functions for screen DPI, rectangles and colours.
	/// </summary>
	internal static class DpiHelper
	{
		/// <summary>
		/// Standard DPI. This may change in future versions of Windows Longhorn, which will allow the user to
		/// choose different DPIs, but it should stay constant for WinXP and Win2k.
		/// </summary>
		public static readonly float DefaultDpi;
		/// <summary>
		/// The DPI of the device the code is running on.
		/// </summary>
		public static readonly float ScreenDpi;
		/// <summary>
		/// Is the device using a different DPI than the standard?
		/// </summary>
		public static readonly bool isScaled;
		/// <summary>
		/// The ratio of the current screen's DPI to the standard DPI.
		/// </summary>
		public static readonly float scaleFactor;

		static DpiHelper()
		{
			DpiHelper.DefaultDpi = 96f;
			using (Graphics a = Graphics.FromHwnd(IntPtr.Zero))
			{
				// The desktop DC from a zero HWND gives the system DPI; only the vertical DPI is
				// used for both axes.
				DpiHelper.ScreenDpi = a.DpiY;
			}
			DpiHelper.scaleFactor = DpiHelper.ScreenDpi / DpiHelper.DefaultDpi;
			DpiHelper.isScaled = (DpiHelper.scaleFactor != 1f);
		}
		#region Misc. Functions

		/// <summary>
		/// Rounds a float to the nearest integer.
		/// </summary>
		internal static int RoundToInt(float value)
		{
			if (value < 0f)
			{
				// Rounds half away from zero: -2.5 gives -3 and 2.5 gives 3.
				return (int)(value - 0.5f);
			}
			return (int)(value + 0.5f);
		}

		/// <summary>
		/// Horizontally splits the rectangle into two, given a vertical split coordinate.
		/// </summary>
		/// <param name="rectangle">Rectangle to split.</param>
		/// <param name="splitX">Vertical split coordinate.</param>
		/// <returns>Pair of the left and right split rectangles.</returns>
		public static Pair<Rectangle, Rectangle> SplitRectangle(Rectangle rectangle, int splitX)
		{
			// The split is absolute; a splitX left of rectangle.X gives a negative left width.
			Rectangle left = new Rectangle(rectangle.Location, new Size(splitX - rectangle.X, rectangle.Height));
			Rectangle right = new Rectangle(left.Right, left.Top, rectangle.Right - left.Right, rectangle.Height);

			return new Pair<Rectangle, Rectangle>(left, right);
		}
		#endregion

		#region Colour Functions

		/// <summary>
		///  Converts a colour into an array [0..1, 0..1, 0..1, 0..1] of relative alpha, red, gree, blue components. If the
		/// colour is a known colour it's converted into an unknown colour with the same ARGB information.
		/// </summary>
		public static float[] ColorToFloats(Color color)
		{
			if (color.IsKnownColor)
				color = Color.FromKnownColor(color.ToKnownColor());

			float a = color.A / 255f;

			// Colour components are premultiplied by alpha; for example, A=128, R=255 gives
			// [0.502, 0.502, ...].
			float[] floatArray = new float[] { a, a * color.R / 255, a * color.G / 255, a * color.B / 255 };
			return floatArray;
		}

		/// <summary>
		/// Converts a colour array from ColorToFloats back to a colour object.
		/// </summary>
		public static Color FloatsToColor(float[] argb)
		{
			if (argb == null)
				throw new ArgumentNullException((string)StringTable2.TextAt152516Len10());
			
			if (argb.Length != 4)
				throw new ArgumentOutOfRangeException((string)StringTable2.TextAt152516Len10());

			float a = argb[0];
			// Zero alpha returns Transparent early, which also avoids dividing by zero while
			// unpremultiplying.
			if (a == 0)
				return Color.Transparent;

			// Each result is clamped to 0..255, since blended or hand-made arrays can round
			// outside the byte range.
			byte aComponent = (byte) Math.Max(0, Math.Min(255, DpiHelper.RoundToInt(255f * a)));
			byte rComponent = (byte) Math.Max(0, Math.Min(255, DpiHelper.RoundToInt(255f * argb[1] / a)));
			byte gComponent = (byte) Math.Max(0, Math.Min(255, DpiHelper.RoundToInt(255f * argb[2] / a)));
			byte bComponent = (byte) Math.Max(0, Math.Min(255, DpiHelper.RoundToInt(255f * argb[3] / a)));

			return Color.FromArgb(aComponent, rComponent, gComponent, bComponent);
		}

		/// <summary>
		/// Linearly interpolates between two colours (i.e. a quick fade from the first colour to the second).
		/// </summary>
		public static Color BlendColors(Color from, Color to, float weight)
		{
			// Get alpha-weighted color components for the endpoints
			float[] color0FloatArray = DpiHelper.ColorToFloats(from);
			float[] color1FloatArray = DpiHelper.ColorToFloats(to);

			// Linearly interpolate the endpoints
			float lerpWeight = 1.0f - weight;
			return DpiHelper.FloatsToColor(new float[] {
				color0FloatArray[0] * lerpWeight + color1FloatArray[0] * weight,
				color0FloatArray[1] * lerpWeight + color1FloatArray[1] * weight,
				color0FloatArray[2] * lerpWeight + color1FloatArray[2] * weight,
				color0FloatArray[3] * lerpWeight + color1FloatArray[3] * weight});
		}
		#endregion
	}
}
