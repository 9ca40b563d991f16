/*
 * Returns a copy of an image with each pixel's alpha cut to a quarter, building each copy once and
 * caching it by the source image instance.
 */
using System.Collections;
using System.Drawing;

namespace App.Graph
{
	internal class FadedImageCache
	{
		private readonly IDictionary fadedImages;

		public FadedImageCache()
		{
			fadedImages = new Hashtable();
		}

		public Image GetFadedImage(Image image)
		{
			Bitmap bitmap = (Bitmap)fadedImages[image];
			if (bitmap == null)
			{
				Bitmap source = new Bitmap(image);
				bitmap = new Bitmap(image.Width, image.Height);
				int width = source.Width;
				for (int i = 0; i < width; i++)
				{
					int height = source.Height;
					for (int j = 0; j < height; j++)
					{
						Color pixel = source.GetPixel(i, j);
						// Alpha is scaled and truncated by the byte cast, so 255 becomes 63 and 3
						// becomes 0, while the colour channels stay the same.
						bitmap.SetPixel(i, j, Color.FromArgb((byte)(pixel.A * 0.25), pixel));
					}
				}
				source.Dispose();
				fadedImages[image] = bitmap;
			}
			return bitmap;
		}
	}
}
