/*
 * Holds one of three things: a cached glyph with a hue, a ready-made Image, or an empty slot of a
 * given width. Instances come only from the static factories, and GetImage resolves them lazily.
 */
namespace ZalriLio.SqlServer.SharedGUI.Images.Helpers
{
	using System.Drawing;
	using System;

	public class HoneycombCompose
	{
		private readonly Hue m_Hue;
		private readonly HoneycombImage m_Icon;
		private readonly Image m_Image;

		private HoneycombCompose(HoneycombImage icon, Hue hue)
		{
			m_Icon = icon;
			m_Hue = hue;
			IsEmpty = false;
		}

		private HoneycombCompose(Image image)
		{
			m_Image = image;
			IsEmpty = false;
		}

		/// <summary>
		/// The empty form carries only a width; its icon and image fields stay at their defaults.
		/// </summary>
		private HoneycombCompose(int width)
		{
			IsEmpty = true;
			EmpthWidth = width;
		}

		public bool IsEmpty { get; }

		/// <summary>
		/// This is set only by Empty; the other two forms leave it at 0.
		/// </summary>
		public int EmpthWidth { get; }

		public static HoneycombCompose Create(HoneycombImage icon, Hue hue)
		{
			return new HoneycombCompose(icon, hue);
		}

		public static HoneycombCompose Create(Image image)
		{
			return new HoneycombCompose(image);
		}

		public static HoneycombCompose Empty(int width)
		{
			return new HoneycombCompose(width);
		}

		/// <summary>
		/// The checks run in order. An empty slot throws, so callers must test IsEmpty first. A
		/// supplied Image wins next, and otherwise the glyph is fetched from the cache on every
		/// call.
		/// </summary>
		public Image GetImage()
		{
			if (IsEmpty)
			{
				throw new InvalidOperationException("Attempt to image of empty image");
			}

			if (m_Image != null)
			{
				return m_Image;
			}

			return HoneycombImageCache.GetImage(m_Icon, m_Hue);
		}
	}
}
