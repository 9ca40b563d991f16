using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace App.Core
{
	/// <summary>
	/// Drawing helpers of the object lists and the node renderer, in no file: colour mixing, fitted
	/// and cached scaled images, tinted icons and the rounded node outline.
	/// </summary>
	internal static class GraphicsHelper
	{
		private static readonly Dictionary<string, Image> scaledImages = new Dictionary<string, Image>();

		/// <summary>
		/// The colour halfway between the two (used to dim text, fade nodes and soften highlights).
		/// </summary>
		public static Color Mix(Color first, Color second)
		{
			return App.Graph.ColorUtility.Average(first, second);
		}

		/// <summary>
		/// The largest size of the image's shape that fits in bounds, never larger than the image.
		/// </summary>
		public static Size ScaleToFit(Image image, Size bounds)
		{
			if (image == null || image.Width == 0 || image.Height == 0)
			{
				return Size.Empty;
			}
			float scale = Math.Min(1f, Math.Min((float)bounds.Width / image.Width, (float)bounds.Height / image.Height));
			return new Size((int)(image.Width * scale), (int)(image.Height * scale));
		}

		/// <summary>
		/// A copy of image at width × height, made once per key and kept.
		/// </summary>
		public static Image GetScaledImage(string key, Image image, int width, int height)
		{
			if (image == null)
			{
				return null;
			}
			lock (scaledImages)
			{
				Image scaled;
				if (!scaledImages.TryGetValue(key, out scaled))
				{
					scaled = new Bitmap(width, height);
					using (Graphics graphics = Graphics.FromImage(scaled))
					{
						graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
						graphics.DrawImage(image, 0, 0, width, height);
					}
					scaledImages.Add(key, scaled);
				}
				return scaled;
			}
		}

		/// <summary>
		/// Draws image with its colour channels scaled by tint (a white icon comes out in the tint).
		/// </summary>
		public static void DrawTintedImage(Graphics graphics, Image image, Color tint, int x, int y, int width, int height)
		{
			ColorMatrix matrix = new ColorMatrix();
			matrix.Matrix00 = tint.R / 255f;
			matrix.Matrix11 = tint.G / 255f;
			matrix.Matrix22 = tint.B / 255f;
			using (ImageAttributes attributes = new ImageAttributes())
			{
				attributes.SetColorMatrix(matrix);
				graphics.DrawImage(image, new Rectangle(x, y, width, height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
			}
		}

		/// <summary>
		/// The outline of rectangle with corners rounded to the given diameter.
		/// </summary>
		public static GraphicsPath CreateRoundedRectangle(Rectangle rectangle, int diameter)
		{
			diameter = Math.Max(1, Math.Min(diameter, Math.Min(rectangle.Width, rectangle.Height)));
			GraphicsPath path = new GraphicsPath();
			path.AddArc(rectangle.Left, rectangle.Top, diameter, diameter, 180, 90);
			path.AddArc(rectangle.Right - diameter, rectangle.Top, diameter, diameter, 270, 90);
			path.AddArc(rectangle.Right - diameter, rectangle.Bottom - diameter, diameter, diameter, 0, 90);
			path.AddArc(rectangle.Left, rectangle.Bottom - diameter, diameter, diameter, 90, 90);
			path.CloseFigure();
			return path;
		}

		public static void FillPath(Graphics graphics, GraphicsPath path, Color color)
		{
			using (Brush brush = new SolidBrush(color))
			{
				graphics.FillPath(brush, path);
			}
		}

		/// <summary>
		/// Fills the node's path, lighter at the top of rectangle, and draws its border.
		/// </summary>
		public static void FillAndOutline(Graphics graphics, Rectangle rectangle, GraphicsPath path, Color backColor, Color borderColor, int penSize, int diameter)
		{
			if (rectangle.Width > 0 && rectangle.Height > 0)
			{
				using (Brush brush = new LinearGradientBrush(rectangle, Mix(backColor, Color.White), backColor, LinearGradientMode.Vertical))
				{
					graphics.FillPath(brush, path);
				}
			}
			using (Pen pen = new Pen(borderColor, penSize))
			{
				graphics.DrawPath(pen, path);
			}
		}
	}
}
