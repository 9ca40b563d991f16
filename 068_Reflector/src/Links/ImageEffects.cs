using System.Drawing;
using System.Drawing.Imaging;

namespace Links
{
	/// <summary>
	///  Helper functions that change the colours of images.
	/// </summary>
	internal class ImageEffects
	{
		#region Image extensions

		/// <summary>
		/// Gets a colour matrix that will make the image greyscale and partly transparent.
		/// </summary>
		public static ColorMatrix GrayscaleColorMatrix()
		{
			// Rows 0–2 hold luminance weights (0.3, 0.59, 0.11) copied to every channel; row 3
			// scales alpha to 30%.
			float[][] colorMatrixArray = new float[][] {
				new float[] {0.3f, 0.3f, 0.3f, 0, 0},
				new float[] {0.59f, 0.59f, 0.59f, 0, 0},
				new float[] {0.11f, 0.11f, 0.11f, 0, 0},
				new float[] {0, 0, 0, 0.3f, 0},
				new float[] {0, 0, 0, 0, 1}};

			return new ColorMatrix(colorMatrixArray);
		}

		/// <summary>
		/// Gets a colour matrix that lightens the image.
		/// </summary>
		public static ColorMatrix LightenColorMatrix()
		{
			// The last row adds 0.15 to each colour channel, about 38 of 255, clamped at white.
			float[][] colorMatrixArray = new float[][] {
				new float[] {1, 0, 0, 0, 0},
				new float[] {0, 1, 0, 0, 0},
				new float[] {0, 0, 1, 0, 0},
				new float[] {0, 0, 0, 1, 0},
				new float[] {0.15f, 0.15f, 0.15f, 0, 1}};

			return new ColorMatrix(colorMatrixArray);
		}

		/// <summary>
		/// Gets ImageAttributes that can be used with DrawWithAttributes to greyscale an image.
		/// </summary>
		public static ImageAttributes GrayscaleAttributes()
		{
			ImageAttributes imageAttributes = new ImageAttributes();
			imageAttributes.SetColorMatrix(GrayscaleColorMatrix());

			return imageAttributes;
		}

		/// <summary>
		/// Gets image attributes that can be used with DrawWithAttributes to lighten an image.
		/// </summary>
		public static ImageAttributes LightenAttributes()
		{
			ImageAttributes imageAttributes = new ImageAttributes();
			imageAttributes.SetColorMatrix(LightenColorMatrix());

			return imageAttributes;
		}

		/// <summary>
		/// Renders an image into a new image and modifies the image colours with the specified image attributes.
		/// </summary>
		public static Image DrawWithAttributes(Image image, ImageAttributes imageAttributes)
		{
			if (image != null && imageAttributes != null)
			{
				// Copies the source into a Bitmap first, so any Image type can be drawn; this copy
				// is disposed once drawn.
				Bitmap original = new Bitmap(image);
				Bitmap target = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
				target.SetResolution(image.HorizontalResolution, image.VerticalResolution);
				using (Graphics graphics = Graphics.FromImage(target))
				{
					graphics.DrawImage(original, new Rectangle(new Point(), target.Size), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
				}
				original.Dispose();
				return target;
			}
			// With a null image or null attributes, the input itself is returned rather than a new
			// image, so callers cannot always dispose the result.
			return image;
		}
		#endregion
	}
}
