using System;
using System.Windows.Media;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring;

/// <summary>
/// Hue in degrees, with saturation and value in 0..1.
/// </summary>
public class HsvColor
{
	public readonly double H;

	public readonly double S;

	public readonly double V;

	public HsvColor(double h, double s, double v)
	{
		H = h;
		// S and V are clamped to 0..1, but H is stored as given.
		S = Math.Max(0.0, Math.Min(1.0, s));
		V = Math.Max(0.0, Math.Min(1.0, v));
	}

	public HsvColor(Color color)
	{
		int num = color.R;
		int num2 = color.G;
		int num3 = color.B;
		double v = Math.Min(Math.Min(num, num2), num3);
		double num4 = Math.Max(Math.Max(num, num2), num3);
		double num5 = num4 - v;
		// Black has saturation 0, which avoids dividing by zero.
		double s = ((!(num4 == 0.0)) ? (num5 / num4) : 0.0);
		double num6 = 0.0;
		if (s != 0.0)
		{
			if (num == num4)
			{
				num6 = (double)(num2 - num3) / num5;
			}
			else if (num2 == num4)
			{
				num6 = 2.0 + (double)(num3 - num) / num5;
			}
			else if (num3 == num4)
			{
				num6 = 4.0 + (double)(num - num2) / num5;
			}
			// Example: pure green (0,255,0) gives 2 + 0 = 2, so 120°.
			num6 *= 60.0;
			if (num6 < 0.0)
			{
				num6 += 360.0;
			}
		}
		H = num6;
		S = s;
		V = num4 / 255.0;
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
			// 360° is treated as 0°, so the sector index stays within 0..5.
			if (h == 360.0)
			{
				h = 0.0;
			}
			else
			{
				h /= 60.0;
			}
			int num = (int)Math.Truncate(h);
			double num2 = h - (double)num;
			double num3 = V * (1.0 - S);
			double num4 = V * (1.0 - S * num2);
			double num5 = V * (1.0 - S * (1.0 - num2));
			switch (num)
			{
			case 0:
				r = V;
				g = num5;
				b = num3;
				break;
			case 1:
				r = num4;
				g = V;
				b = num3;
				break;
			case 2:
				r = num3;
				g = V;
				b = num5;
				break;
			case 3:
				r = num3;
				g = num4;
				b = V;
				break;
			case 4:
				r = num5;
				g = num3;
				b = V;
				break;
			default:
				r = V;
				g = num3;
				b = num4;
				break;
			}
		}
		// Each channel is truncated, not rounded. V 0.5 gives 127.
		return Color.FromArgb(byte.MaxValue, (byte)(r * 255.0), (byte)(g * 255.0), (byte)(b * 255.0));
	}

	public HsvColor Brighten(double amount)
	{
		// Example: amount 0.2 gives S × 0.8 and V × 1.2, with V capped at 1.
		return new HsvColor(H, S * (1.0 - amount), V * (1.0 + amount));
	}
}
