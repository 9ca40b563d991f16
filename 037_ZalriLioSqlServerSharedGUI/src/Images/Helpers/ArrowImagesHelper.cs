/*
 * Turns a synchronization direction and a nominal arrow size into a left or right arrow bitmap.
 * The public methods pick the direction, a private switch per direction picks the glyph for the
 * size, and HoneycombImageCache renders that glyph in the requested hue.
 */
namespace ZalriLio.SqlServer.SharedGUI.Images.Helpers
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using Compare.CommonUI.Interfaces;
	using Compare.CommonUI.Shared.Model;
	using Compare.CommonUI.Interfaces.CurrentProjectService;

	public static class ArrowImagesHelper
	{
		/// <summary>
		/// Any direction other than LeftToRight, including values not named in the enum, yields the
		/// left arrow.
		/// </summary>
		public static Image GetArrow(SynchronizationDirection synchronizationDirection, ArrowImageSize arrowImageSize, Hue hue = Hue.White)
		{
			if (synchronizationDirection != SynchronizationDirection.LeftToRight)
			{
				return GetLeftArrow(arrowImageSize, hue);
			}

			return GetRightArrow(arrowImageSize, hue);
		}

		/// <summary>
		/// The size switch runs before the cache call, so an unsupported size throws before any
		/// image is requested.
		/// </summary>
		public static Image GetLeftArrow(ArrowImageSize arrowImageSize, Hue hue = Hue.White)
		{
			return HoneycombImageCache.GetImage(GetLeftArrowHoneycombImage(arrowImageSize), hue);
		}

		public static Image GetRightArrow(ArrowImageSize arrowImageSize, Hue hue = Hue.White)
		{
			return HoneycombImageCache.GetImage(GetRightArrowHoneycombImage(arrowImageSize), hue);
		}

		private static HoneycombImage GetLeftArrowHoneycombImage(ArrowImageSize arrowImageSize)
		{
			// Each nominal size maps to a glyph half its label, so Regular32 gives left_16x16 and
			// Regular96 gives left_48x48.
			switch (arrowImageSize)
			{
				case ArrowImageSize.Regular16:
					return HoneycombImage.left_8x8;
				case ArrowImageSize.Regular20:
					return HoneycombImage.left_10x10;
				case ArrowImageSize.Regular32:
					return HoneycombImage.left_16x16;
				case ArrowImageSize.Regular48:
					return HoneycombImage.left_24x24;
				case ArrowImageSize.Regular96:
					return HoneycombImage.left_48x48;
				default:
					// Sizes not listed above, including undefined enum values cast from integers,
					// are rejected here.
					throw new ArgumentOutOfRangeException(nameof(arrowImageSize));
			}
		}

		private static HoneycombImage GetRightArrowHoneycombImage(ArrowImageSize arrowImageSize)
		{
			// This mirrors the left-arrow table case for case, so adding a size means adding it to
			// both switches.
			switch (arrowImageSize)
			{
				case ArrowImageSize.Regular16:
					return HoneycombImage.right_8x8;
				case ArrowImageSize.Regular20:
					return HoneycombImage.right_10x10;
				case ArrowImageSize.Regular32:
					return HoneycombImage.right_16x16;
				case ArrowImageSize.Regular48:
					return HoneycombImage.right_24x24;
				case ArrowImageSize.Regular96:
					return HoneycombImage.right_48x48;
				default:
					throw new ArgumentOutOfRangeException(nameof(arrowImageSize));
			}
		}
	}
}
