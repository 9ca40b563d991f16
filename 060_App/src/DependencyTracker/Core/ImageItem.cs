using System.Drawing;
using System.Drawing.Imaging;

namespace DependencyTracker.Core;

/// <summary>
/// Wraps a drop-down value with the image to draw beside it.
/// </summary>
internal class ImageItem
{
	private static readonly Image DefaultImage;

	private object value;

	private Image image;

	public object Value
	{
		get
		{
			return value;
		}
		set
		{
			this.value = value;
		}
	}

	public Image Image
	{
		get
		{
			// Without an image, a shared blank 16x16 transparent bitmap is returned so drawing
			// never gets null.
			return image ?? DefaultImage;
		}
		set
		{
			image = value;
		}
	}

	public ImageItem(object value, Image image)
	{
		Value = value;
		this.image = image;
	}

	public override string ToString()
	{
		// The displayed text comes from Value, so Value must not be null.
		return Value.ToString();
	}

	static ImageItem()
	{
		DefaultImage = new Bitmap(16, 16, PixelFormat.Format32bppArgb);
	}
}
