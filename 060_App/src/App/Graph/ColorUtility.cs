/*
 * Static color helpers: weighted blending, channel averaging, scaling a color up to full
 * intensity, lightening toward white, and random colors drawn from one shared generator. The
 * random helpers build on each other: a random opaque color is normalized, and for the light
 * variant it is lightened repeatedly until bright enough.
 */
using System;
using System.Drawing;

namespace App.Graph
{
	internal sealed class ColorUtility
	{
		private ColorUtility()
		{
		}

		/// <summary>
		/// Weighted per-channel average using integer division, e.g. R 200 and 0 with parts 3 and 1
		/// gives (600 + 0) / 4 = 150. Negative parts are rejected.
		/// </summary>
		public static Color Blend(Color color1, Color color2, int parts1, int parts2)
		{
			if (parts1 < 0)
			{
				throw new ArgumentOutOfRangeException("parts1", parts1, string.Format("{0} is not a valid value for parts1.", parts1));
			}
			if (parts2 < 0)
			{
				throw new ArgumentOutOfRangeException("parts2", parts2, string.Format("{0} is not a valid value for parts2.", parts2));
			}
			int totalParts = parts1 + parts2;
			// With both parts zero every numerator is zero, so substituting 2 only avoids dividing
			// by zero and yields all channels 0.
			if (totalParts == 0)
			{
				totalParts = 2;
			}
			int alpha = (int)(color1.A * parts1 + color2.A * parts2) / totalParts;
			if (alpha < 0)
			{
				Console.WriteLine("Oh dear!!!!");
			}
			return Color.FromArgb(alpha, (int)(color1.R * parts1 + color2.R * parts2) / totalParts, (int)(color1.G * parts1 + color2.G * parts2) / totalParts, (int)(color1.B * parts1 + color2.B * parts2) / totalParts);
		}

		public static Color RandomColor()
		{
			return Color.FromArgb(255, ColorUtility.random.Next(256), ColorUtility.random.Next(256), ColorUtility.random.Next(256));
		}

		public static Color RandomNormalizedColor()
		{
			return ColorUtility.Normalize(ColorUtility.RandomColor());
		}

		/// <summary>
		/// Each Lighten step moves every channel halfway to 255, so the loop ends once brightness
		/// reaches 0.9.
		/// </summary>
		public static Color RandomLightColor()
		{
			Color result = ColorUtility.RandomNormalizedColor();
			while (result.GetBrightness() < 0.9)
			{
				result = ColorUtility.Lighten(result);
			}
			return result;
		}

		/// <summary>
		/// Scales all color channels so the largest becomes 255 while keeping alpha, e.g. (51, 17,
		/// 0) has factor 5 and becomes (255, 85, 0).
		/// </summary>
		public static Color Normalize(Color color)
		{
			int max = Math.Max(Math.Max((int)color.R, (int)color.G), (int)color.B);
			float factor = 255f / (float)max;
			return Color.FromArgb((int)color.A, (int)((float)color.R * factor), (int)((float)color.G * factor), (int)((float)color.B * factor));
		}

		public static Color BlendNormalized(Color color1, Color color2, int parts1, int parts2)
		{
			return ColorUtility.Normalize(ColorUtility.Blend(color1, color2, parts1, parts2));
		}

		public static Color Average(Color color1, Color color2)
		{
			return Color.FromArgb((int)(color1.A + color2.A) / 2, (int)(color1.R + color2.R) / 2, (int)(color1.G + color2.G) / 2, (int)(color1.B + color2.B) / 2);
		}

		/// <summary>
		/// Averages with an opaque-white color carrying the input's alpha, so alpha stays unchanged
		/// and each color channel becomes (c + 255) / 2.
		/// </summary>
		public static Color Lighten(Color color)
		{
			return ColorUtility.Average(color, Color.FromArgb((int)color.A, (int)Color.White.A, (int)Color.White.G, (int)Color.White.B));
		}

		/// <summary>
		/// Shared by all random helpers so repeated calls draw from one sequence.
		/// </summary>
		private static readonly Random random = new Random();
	}
}
