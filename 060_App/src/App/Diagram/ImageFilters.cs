using System.Drawing;

namespace App.Diagram
{
	/// <summary>
	/// Image filters for node icons drawn where transparency is not wanted (the non-transparent
	/// image switch, reports).
	/// </summary>
	internal static class ImageFilters
	{
		/// <summary>
		/// Draws the image over white, so its transparent pixels become white. The result goes into
		/// target when one is given, else into a new bitmap of the image's size.
		/// </summary>
		internal static Image WhiteOutTransparent(Image target, Image image)
		{
			if (image == null)
			{
				return target;
			}
			Image result = target ?? new Bitmap(image.Width, image.Height);
			using (Graphics graphics = Graphics.FromImage(result))
			{
				graphics.Clear(Color.White);
				graphics.DrawImage(image, 0, 0, image.Width, image.Height);
			}
			return result;
		}
	}
}
