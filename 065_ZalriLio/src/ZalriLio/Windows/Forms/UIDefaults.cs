using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;

namespace ZalriLio.Windows.Forms
{
	/// <summary>
	/// The colours, font and blank image that the grid and its cell renderers draw with (in no
	/// file: written from their callers, over the system colours).
	/// </summary>
	public static class UIDefaults
	{
		private static Image s_Blank16x16;

		public static Color ColorWindow { get { return SystemColors.Window; } }

		public static Color ColorWindowText { get { return SystemColors.WindowText; } }

		public static Color ColorHighlight { get { return SystemColors.Highlight; } }

		public static Color ColorWindowDisabled { get { return SystemColors.Control; } }

		public static Color ColorWindowTextDisabled { get { return SystemColors.GrayText; } }

		public static Font DefaultFont { get { return SystemFonts.DefaultFont; } }

		/// <summary>
		/// A transparent 16x16 image, drawn where a cell has no icon so that texts line up.
		/// </summary>
		public static Image Blank16x16
		{
			get
			{
				if (s_Blank16x16 == null)
				{
					s_Blank16x16 = new Bitmap(16, 16, PixelFormat.Format32bppArgb);
				}
				return s_Blank16x16;
			}
		}
	}

	/// <summary>
	/// Colour blending used by the row colours (in no file: the names its callers use, over 060's ColorUtility).
	/// </summary>
	public static class ColorUtils
	{
		/// <summary>
		/// The weighted mix of two colours: weightA parts of a to weightB parts of b.
		/// </summary>
		public static Color Mix(Color a, Color b, int weightA, int weightB)
		{
			return App.Graph.ColorUtility.Blend(a, b, weightA, weightB);
		}

		public static Color MidPoint(Color a, Color b)
		{
			return App.Graph.ColorUtility.Average(a, b);
		}
	}

	/// <summary>
	/// One cache per assembly of the images embedded in it, by resource name (in no file: written
	/// from its callers). A name the assembly doesn't hold gives null.
	/// </summary>
	public class ImageCache
	{
		private static readonly Hashtable s_Caches = new Hashtable();
		private readonly Assembly m_Source;
		private readonly Hashtable m_Images = new Hashtable();

		private ImageCache(Assembly source)
		{
			m_Source = source;
		}

		public static ImageCache GetImageCache(Assembly source)
		{
			lock (s_Caches)
			{
				ImageCache cache = (ImageCache)s_Caches[source];
				if (cache == null)
				{
					cache = new ImageCache(source);
					s_Caches[source] = cache;
				}
				return cache;
			}
		}

		public Image this[string resourceName]
		{
			get
			{
				lock (m_Images)
				{
					if (!m_Images.ContainsKey(resourceName))
					{
						Stream stream = m_Source.GetManifestResourceStream(resourceName);
						m_Images[resourceName] = stream == null ? null : Image.FromStream(stream);
					}
					return (Image)m_Images[resourceName];
				}
			}
		}
	}

	/// <summary>
	/// The grid's disabled look for its no-data image (in no file: written from GridRenderer).
	/// </summary>
	public class ImageUtils
	{
		private readonly Hashtable m_Disabled = new Hashtable();

		public Image GetDisabledImage(Image image)
		{
			Image disabled = (Image)m_Disabled[image];
			if (disabled == null)
			{
				Bitmap bitmap = new Bitmap(image.Width, image.Height);
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					System.Windows.Forms.ControlPaint.DrawImageDisabled(g, image, 0, 0, Color.Transparent);
				}
				disabled = bitmap;
				m_Disabled[image] = disabled;
			}
			return disabled;
		}
	}
}
