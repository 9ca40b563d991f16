using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace ZalriLio.SqlServer.SharedGUI.Utils
{
	static class DrawingUtils
	{
		/// <summary>
		/// Compares only the ARGB channels. Color equality also compares names, so a named color
		/// and the same FromArgb value would differ there.
		/// </summary>
		public static bool EqualColors(Color c1, Color c2)
		{
			return c1.A == c2.A && c1.R == c2.R && c1.G == c2.G && c1.B == c2.B;
		}

		/// <summary>
		/// Returns a new opaque 32bpp bitmap in which each partly transparent pixel is blended onto
		/// c. img itself is left unchanged.
		/// </summary>
		public static Image MakeImageTransparent(Image img, Color c)
		{
			// make a 32bpp ARGB image the same size as the original one
			Bitmap tmpBitmap = new Bitmap(img.Width, img.Height, PixelFormat.Format32bppArgb);
			// draw the original image on top of the new image
			Rectangle rect = new Rectangle(0, 0, img.Width, img.Height);
			using (Graphics graphics = Graphics.FromImage(tmpBitmap))
			using (ImageAttributes attributes = new ImageAttributes())
			{
				graphics.DrawImage(img, rect, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, attributes);
			}
			// lock the bits of the new bitmap to we can access the raw data directly
			BitmapData bitmapData = tmpBitmap.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			IntPtr scanLine0 = bitmapData.Scan0;
			// 32bpp rows have no padding, so stepping by 4 over Stride times Height visits every
			// pixel once.
			int nBytesStride = bitmapData.Stride*bitmapData.Height;
			byte[] rgbValues = new byte[nBytesStride];
			Marshal.Copy(scanLine0, rgbValues, 0, nBytesStride);
			// modify the copy of the data
			for (int i = 0; i < nBytesStride; i += 4)
			{
				// Pixels sit in memory as B, G, R, A, hence the reversed indices.
				Color cPixel = AlphaBlend(Color.FromArgb(rgbValues[i + 3], rgbValues[i + 2], rgbValues[i + 1], rgbValues[i]), c);
				rgbValues[i + 3] = cPixel.A;
				rgbValues[i + 2] = cPixel.R;
				rgbValues[i + 1] = cPixel.G;
				rgbValues[i + 0] = cPixel.B;
			}

			// copy the data back into the bitmap
			Marshal.Copy(rgbValues, 0, scanLine0, nBytesStride);
			// unlock the bits
			tmpBitmap.UnlockBits(bitmapData);
			return tmpBitmap;
		}

		static Color AlphaBlend(Color cForeground, Color cBackground)
		{
			// a-byte-value / 255 = percent value
			if (cForeground.A == 255)
				return cForeground;

			// A fully transparent pixel takes the background unchanged, alpha included.
			if (cForeground.A == 0)
				return cBackground;

			// Example: A=128 gives alpha of about 0.502, so a foreground red of 200 over a
			// background red of 0 gives 100. The result is always opaque.
			float alpha = cForeground.A/255f;
			return Color.FromArgb(255, (byte) ((1 - alpha)*cBackground.R + alpha*cForeground.R),
				(byte) ((1 - alpha)*cBackground.G + alpha*cForeground.G),
				(byte) ((1 - alpha)*cBackground.B + alpha*cForeground.B));
		}
	}
}
