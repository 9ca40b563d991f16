using System.Drawing;
using System.Drawing.Imaging;

namespace ZalriLio.Shared.Controls.Utils
{
	/// <summary>
	/// Variants of an image drawn through a colour matrix: greyed and faded for disabled, lightened
	/// for hot (the same matrices as SQL Prompt's image utilities).
	/// </summary>
	public static class ImageUtils
	{
		public static ImageAttributes DisabledImageAttributes
		{
			get
			{
				var attributes = new ImageAttributes();
				attributes.SetColorMatrix(new ColorMatrix(new[] {
					new[] { 0.3f, 0.3f, 0.3f, 0f, 0f },
					new[] { 0.59f, 0.59f, 0.59f, 0f, 0f },
					new[] { 0.11f, 0.11f, 0.11f, 0f, 0f },
					new[] { 0f, 0f, 0f, 0.3f, 0f },
					new[] { 0f, 0f, 0f, 0f, 1f }}));
				return attributes;
			}
		}

		public static ImageAttributes HotImageAttributes
		{
			get
			{
				var attributes = new ImageAttributes();
				attributes.SetColorMatrix(new ColorMatrix(new[] {
					new[] { 1f, 0f, 0f, 0f, 0f },
					new[] { 0f, 1f, 0f, 0f, 0f },
					new[] { 0f, 0f, 1f, 0f, 0f },
					new[] { 0f, 0f, 0f, 1f, 0f },
					new[] { 0.15f, 0.15f, 0.15f, 0f, 1f }}));
				return attributes;
			}
		}

		/// <summary>
		/// A new 32-bit image of the same size, the source drawn through the attributes.
		/// </summary>
		public static Image CreateImageWithAttribute(Image image, ImageAttributes attributes)
		{
			var result = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
			using (var g = Graphics.FromImage(result))
			{
				g.DrawImage(image, new Rectangle(Point.Empty, result.Size), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
			}
			return result;
		}
	}
}
