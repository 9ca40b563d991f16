using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Forms.ParserMessages
{
	/// <summary>
	/// This class allows a TransparentDataGridViewImageCell to be displayed under Vista, using the new DataGridView alignment properties from .Net 2.0
	/// </summary>
	public class VistaCompatiableTransparentDataGridViewImageCell : DataGridViewImageCell
	{
		private delegate Color GetBackgroundColorDelegate(object o, int x, int y, int xOffset, int yOffset);

		public VistaCompatiableTransparentDataGridViewImageCell() : base(false)
		{
		}

		public static Image MakeImageTransparent(Image img, IntPtr hdc, int xOffset, int yOffset)
		{
			// call same method as usual, but pass in the Native.GetPixel delegate wrapper method and an HDC
			return MakeImageTransparent(img, new GetBackgroundColorDelegate(GetPixel), hdc, xOffset, yOffset);
		}

		protected override void Paint(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
		{
			if (formattedValue is Image)
			{
				// The base call receives no value, so it paints background and borders but no
				// image; the blended image is drawn over them below.
				base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, null, null, errorText, cellStyle, advancedBorderStyle, paintParts);

				if ((paintParts & DataGridViewPaintParts.ContentForeground) == DataGridViewPaintParts.ContentForeground)
				{
					// Order matters below. The HDC is held only while the background is sampled,
					// and it must be released before SetClip, TranslateTransform or DrawImage,
					// because the Graphics cannot be used while its HDC is out.
					Image img = (Image) formattedValue;

					int xImagePosition = 0, yImagePosition = 0;
					// Positions are relative to the cell. They go negative when the image is
					// larger than the cell; the padding checks then raise them to the padding.
					switch (cellStyle.Alignment)
					{
						default:
						case DataGridViewContentAlignment.NotSet:
						case DataGridViewContentAlignment.TopLeft:
							xImagePosition = 0;
							yImagePosition = 0;
							break;
						case DataGridViewContentAlignment.BottomCenter:
							xImagePosition = (cellBounds.Width - img.Width)/2;
							yImagePosition = cellBounds.Height - img.Height;
							break;
						case DataGridViewContentAlignment.BottomLeft:
							xImagePosition = 0;
							yImagePosition = cellBounds.Height - img.Height;
							break;
						case DataGridViewContentAlignment.BottomRight:
							xImagePosition = cellBounds.Width - img.Width;
							yImagePosition = cellBounds.Height - img.Height;
							break;
						case DataGridViewContentAlignment.MiddleCenter:
							xImagePosition = (cellBounds.Width - img.Width)/2;
							yImagePosition = (cellBounds.Height - img.Height)/2;
							break;
						case DataGridViewContentAlignment.MiddleLeft:
							xImagePosition = 0;
							yImagePosition = (cellBounds.Height - img.Height)/2;
							break;
						case DataGridViewContentAlignment.MiddleRight:
							xImagePosition = cellBounds.Width - img.Width;
							yImagePosition = (cellBounds.Height - img.Height)/2;
							break;
						case DataGridViewContentAlignment.TopCenter:
							xImagePosition = (cellBounds.Width - img.Width)/2;
							yImagePosition = 0;
							break;
						case DataGridViewContentAlignment.TopRight:
							xImagePosition = cellBounds.Width - img.Width;
							yImagePosition = 0;
							break;
					}

					// get HDC
					IntPtr hdc = graphics.GetHdc();

					// honour the padding settings.
					// as cellBounds is set to the size remaining after padding has been applied (see here for details: http://forums.microsoft.com/MSDN/ShowPost.aspx?PostID=495807&SiteID=1)
					// then my calcs deliberately match the super-cell's painting. So all we need to do is bump the image away from the top and left to honour the padding.
					if (xImagePosition < cellStyle.Padding.Left)
					{
						xImagePosition = cellStyle.Padding.Left;
					}
					if (yImagePosition < cellStyle.Padding.Top)
					{
						yImagePosition = cellStyle.Padding.Top;
					}

					// call my method, which creates a copy of the image, making transparency, and returns it
					img = VistaCompatiableTransparentDataGridViewImageCell.MakeImageTransparent(img, hdc, xImagePosition + cellBounds.X, yImagePosition + cellBounds.Y);

					// release
					graphics.ReleaseHdc(hdc);

					// set clip
					graphics.SetClip(clipBounds);

					// move the coord system about inside the cell
					graphics.TranslateTransform(cellBounds.X, cellBounds.Y);

					// draw the image at its position inside the cell
					graphics.DrawImage(img, new Rectangle(xImagePosition, yImagePosition, img.Width, img.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, new ImageAttributes());
					img.Dispose();
					// Undoes the translation and clip set above, so later painting on this
					// Graphics is not offset or clipped.
					graphics.ResetTransform();
					graphics.ResetClip();
				}
			}
		}

		/// <summary>
		/// Wrapper to allow the simpler Native.GetPixel to be treated the same as the more complex Graphics.GetPixel
		/// </summary>
		/// <param name="o">An IntPtr containing the HDC to sample</param>
		/// <param name="nXPos">X coord to sample</param>
		/// <param name="nYPos">Y coord to sample</param>
		/// <param name="xOffset">The offset to add to the x coordinate</param>
		/// <param name="yOffset">The offset to add to the y coordinate</param>
		/// <returns>A Color structure containing the values from Native.GetPixel</returns>
		private static Color GetPixel(object o, int nXPos, int nYPos, int xOffset, int yOffset)
		{
			// o must be a boxed HDC.
			IntPtr hdc = (IntPtr)o;

			// GetPixel takes into account the current scrollbar position.
			// Image.GetPixel starts at the top left of the image, whichever position the area it's displaying is scrolled to.
			// xOffset and yOffset make allowances for this.

			uint pixel = Native.GetPixel(hdc, nXPos + xOffset, nYPos + yOffset);

			// The pixel is read as 0x00BBGGRR, red in the lowest byte. Example: 0x00FF8000 gives R
			// 0x00, G 0x80, B 0xFF, with alpha 255.
			return Color.FromArgb(((int)pixel & 0xFF), (((int)pixel & 0xFF00) >> 8), (((int)pixel & 0xFF0000) >> 16));
		}

		/// <summary>
		/// Makes an image transparent for the purpose of alpha blending.
		/// It uses a delegate to allow us to access the pixels of DataGridViewColumns that have been
		/// 'alignment-ised' instead of using the main DataGridView object.
		/// </summary>
		/// <param name="img">The image to make transparent</param>
		/// <param name="gbcd">A delegate used to provide the background colour to mix</param>
		/// <param name="o">The object containing the pointer to pass to the delegate method (either Graphics or an HDC containing the screen area)</param>
		/// <param name="xOffset">An offset to add to the x coordinate when requesting a colour from the background area</param>
		/// <param name="yOffset">An offset to add to the y coordinate when requesting a colour from the background area</param>
		/// <returns>The blended, transparent version of the image</returns>
		private static Image MakeImageTransparent(Image img, GetBackgroundColorDelegate gbcd, object o, int xOffset, int yOffset)
		{
			// Redrawing into 32bppArgb guarantees 4 bytes per pixel for the loop below, whatever
			// the source format.
			Bitmap bm = new Bitmap(img.Width, img.Height, PixelFormat.Format32bppArgb);

			Rectangle rect = new Rectangle(0, 0, img.Width, img.Height);

			using (Graphics g = Graphics.FromImage(bm))
			using (ImageAttributes attributes = new ImageAttributes())
			{
				g.DrawImage(img, rect, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, attributes);
			}

			BitmapData bmData = bm.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

			IntPtr ptOut = bmData.Scan0;

			int size = bmData.Stride*bmData.Height;
			byte[] data = new byte[size];
			Marshal.Copy(ptOut, data, 0, size);

			int currentXPos = 0;
			int currentYPos = 0;

			// One background sample per pixel, so a 16x16 icon costs 256 GetPixel calls.
			for (int i = 0; i < size; i += 4)
			{
				// get colours

				// background
				Color backgroundColor = gbcd(o, currentXPos, currentYPos, xOffset, yOffset);

				// Each pixel is stored in memory as B, G, R, A.
				Color bitmapColor = Color.FromArgb(data[i + 3], data[i + 2], data[i + 1], data[i]);

				Color blendedColor = AlphaBlend(bitmapColor, backgroundColor);

				data[i + 3] = blendedColor.A;
				data[i + 2] = blendedColor.R;
				data[i + 1] = blendedColor.G;
				data[i] = blendedColor.B;

				currentXPos++;
				// Moves to the next row at each stride boundary. Example: width 16 gives stride
				// 64, so the row ends when i + 4 reaches 64.
				if ((i + 4)%bmData.Stride == 0)
				{
					currentXPos = 0;
					currentYPos++;
				}
			}

			// Must be copied back before UnlockBits, or the blended pixels are lost. The caller
			// owns the returned bitmap.
			Marshal.Copy(data, 0, ptOut, size);

			bm.UnlockBits(bmData);

			return bm;
		}

		// assumes both colors are really RGB
		private static Color AlphaBlend(Color cForeground, Color cBackground)
		{
			// Opaque pixels are kept and fully transparent ones become the sampled background.
			// Every result therefore has alpha 255.
			if (cForeground.A == byte.MaxValue)
			{
				return cForeground;
			}
			if (cForeground.A == byte.MinValue)
			{
				return cBackground;
			}

			// Example: A = 128 with foreground R 200 over background R 0 gives fAlpha ≈ 0.502 and
			// R = 100.
			float fAlpha = cForeground.A/255f;

			return Color.FromArgb(255,
			                      (byte) ((1f - fAlpha)*cBackground.R + fAlpha*cForeground.R),
			                      (byte) ((1f - fAlpha)*cBackground.G + fAlpha*cForeground.G),
			                      (byte) ((1f - fAlpha)*cBackground.B + fAlpha*cForeground.B));
		}
	}
}
