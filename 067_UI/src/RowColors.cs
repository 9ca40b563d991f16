/*
 * Palette of row colours for the grid renderers, recomputed on every property read rather than
 * cached. The base colours are the window background and LightControlMix, which mixes ControlLight
 * with the window colour. The orange and chartreuse tints are built by nesting ColorUtils.MidPoint
 * three times against one of those bases.
 */
using System.Drawing;
using ZalriLio.Windows.Forms;

internal class RowColors
{
	private RowColors()
	{}
	public static Color Blue
	{
		get{
			return Color.Blue;
		}
	}
	public static Color Red
	{
		get{
			return Color.Red;
		}
	}
	public static Color WindowBackground
	{
		get
		{
			return UIDefaults.ColorWindow;
		}
	}
	public static Color LightControlMix
	{
		get
		{
			return ColorUtils.Mix(SystemColors.ControlLight, WindowBackground, 2, 1);
		}
	}
	public static Color OrangeBlend
	{
		get
		{
			// Each level of nesting takes another midpoint with the window colour, so the orange
			// is diluted three times. The Chartreuse variants repeat this pattern, and the
			// MixLight variants use LightControlMix as the base.
			return ColorUtils.MidPoint(UIDefaults.ColorWindow, ColorUtils.MidPoint(UIDefaults.ColorWindow, ColorUtils.MidPoint(UIDefaults.ColorWindow, Color.Orange)));
		}
	}
	public static Color OrangeMixLight
	{
		get
		{
			return ColorUtils.MidPoint(RowColors.LightControlMix, ColorUtils.MidPoint(RowColors.LightControlMix, ColorUtils.MidPoint(RowColors.LightControlMix, Color.Orange)));
		}
	}
	public static Color ChartreuseBlend
	{
		get
		{
			return ColorUtils.MidPoint(UIDefaults.ColorWindow, ColorUtils.MidPoint(UIDefaults.ColorWindow, ColorUtils.MidPoint(UIDefaults.ColorWindow, Color.Chartreuse)));
		}
	}

	public static Color ChartreuseMixLight
	{
		get
		{
			return ColorUtils.MidPoint(RowColors.LightControlMix, ColorUtils.MidPoint(RowColors.LightControlMix, ColorUtils.MidPoint(RowColors.LightControlMix, Color.Chartreuse)));
		}
	}

	// The alternating row colours the cell renderers ask for (in no file: written from
	// AlternatingRowRenderer and TransactionCellRenderer, which pair even rows with the darker mix,
	// and from this class's own blends).
	public static Color DarkAlternate
	{
		get { return LightControlMix; }
	}

	public static Color LightAlternate
	{
		get { return WindowBackground; }
	}

	public static Color EvenBackground
	{
		get { return DarkAlternate; }
	}

	public static Color OddBackground
	{
		get { return LightAlternate; }
	}

	public static Color ZalriLioTransactionBackground
	{
		get { return ChartreuseMixLight; }
	}

	public static Color ZalriLioTransactionBackgroundAlternate
	{
		get { return ChartreuseBlend; }
	}
}
