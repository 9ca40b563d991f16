/*
 * Converts colors between RGB and HSV, with H in degrees and S and V held in 0..1, and derives
 * lighter shades by trading saturation for value.
 */
using System;
using System.Windows.Media;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring;

public class HsvColor
{
	public readonly double H;

	public readonly double S;

	public readonly double V;

	public HsvColor(double h, double s, double v)
	{
		H = h;
		S = Math.Max(0.0, Math.Min(1.0, s));
		V = Math.Max(0.0, Math.Min(1.0, v));
	}

	public HsvColor(Color color)
	{
		int red = color.R;
		int green = color.G;
		int blue = color.B;
		double min = Math.Min(Math.Min(red, green), blue);
		double max = Math.Max(Math.Max(red, green), blue);
		double delta = max - min;
		// A gray or black pixel has no spread between channels, so S is 0 and hue stays 0.
		double s = ((!(max == 0.0)) ? (delta / max) : 0.0);
		double hue = 0.0;
		if (s != 0.0)
		{
			if (red == max)
			{
				hue = (green - blue) / delta;
			}
			else if (green == max)
			{
				hue = 2.0 + (blue - red) / delta;
			}
			else if (blue == max)
			{
				hue = 4.0 + (red - green) / delta;
			}
			// Hue is first measured in sixths of the circle, then scaled to degrees; e.g. (255, 0,
			// 128) gives (0 - 128) / 255 ≈ -0.50, times 60 ≈ -30.1, wrapped to ≈ 329.9.
			hue *= 60.0;
			if (hue < 0.0)
			{
				hue += 360.0;
			}
		}
		H = hue;
		S = s;
		V = max / 255.0;
	}

	public Color ToColor()
	{
		double h = H;
		double r;
		double g;
		double b;
		if (S == 0.0)
		{
			r = V;
			g = V;
			b = V;
		}
		else
		{
			if (h == 360.0)
			{
				h = 0.0;
			}
			else
			{
				h /= 60.0;
			}
			// Example: H 90, S 1, V 1 gives h 1.5, sector 1 and fraction 0.5, so r = falling =
			// 0.5, g = 1 and b = low = 0; the byte cast then truncates 127.5 to 127.
			int sector = (int)Math.Truncate(h);
			double fraction = h - sector;
			double low = V * (1.0 - S);
			double falling = V * (1.0 - S * fraction);
			double rising = V * (1.0 - S * (1.0 - fraction));
			switch (sector)
			{
			case 0:
				r = V;
				g = rising;
				b = low;
				break;
			case 1:
				r = falling;
				g = V;
				b = low;
				break;
			case 2:
				r = low;
				g = V;
				b = rising;
				break;
			case 3:
				r = low;
				g = falling;
				b = V;
				break;
			case 4:
				r = rising;
				g = low;
				b = V;
				break;
			default:
				r = V;
				g = low;
				b = falling;
				break;
			}
		}
		return Color.FromArgb(byte.MaxValue, (byte)(r * 255.0), (byte)(g * 255.0), (byte)(b * 255.0));
	}

	public HsvColor Brighten(double amount)
	{
		// Lowers S and raises V by the same fraction, and the constructor clamps the result; e.g.
		// amount 0.2 on S 0.5, V 0.9 gives S 0.4 and V 1.08, clamped to 1.0.
		return new HsvColor(H, S * (1.0 - amount), V * (1.0 + amount));
	}
}
