/*
 * Converts colours between RGB and an HSV form in which hue, saturation and value all run from 0
 * to 255, with hue mapped linearly onto 0–360 degrees. HsvToRgb and FromRgb do the arithmetic, and
 * the other static methods only wrap them to build or accept Color values. Results are cast to
 * int, which truncates, so a round trip can lose a unit.
 */
using System;
using System.Drawing;

namespace App.Core;

internal class HsvColor
{
    public const int MinHue = 0;

    public const int MinSaturation = 0;

    public const int MinValue = 0;

    public const int MaxHue = 255;

    public const int MaxSaturation = 255;

    public const int MaxValue = 255;

    public int hue;

    public int saturation;

    public int value;

    public HsvColor(int H, int S, int V)
    {
        hue = H;
        saturation = S;
        value = V;
    }

    public static RgbColor ToRgb(int hue, int saturation, int value)
    {
        return HsvToRgb(new HsvColor(hue, saturation, value));
    }

    public static Color ToColor(HsvColor hsv)
    {
        RgbColor rgb = HsvToRgb(hsv);
        // Color.FromArgb throws if a component falls outside 0–255, which inputs above 255
        // produce.
        return Color.FromArgb(rgb.red, rgb.green, rgb.blue);
    }

    public static Color ToColor(int hue, int saturation, int value)
    {
        return ToColor(new HsvColor(hue, saturation, value));
    }

    public static RgbColor HsvToRgb(HsvColor hsv)
    {
        double red = 0.0;
        double green = 0.0;
        double blue = 0.0;
        // A hue of 255 becomes 360 and wraps to 0 degrees, the same red as hue 0.
        double h = ((double)hsv.hue / 255.0 * 360.0) % 360.0;
        double s = (double)hsv.saturation / 255.0;
        double v = (double)hsv.value / 255.0;
        if (s == 0.0)
        {
            red = v;
            green = v;
            blue = v;
        }
        else
        {
            // Each 60-degree sector picks which channel sits at v and which at p, and fraction
            // places the hue within that sector.
            double sector = h / 60.0;
            int sectorIndex = (int)Math.Floor(sector);
            double fraction = sector - (double)sectorIndex;
            double p = v * (1.0 - s);
            double q = v * (1.0 - s * fraction);
            double t = v * (1.0 - s * (1.0 - fraction));
            // A negative hue gives a negative sector that no case matches, leaving all channels at
            // 0.
            switch (sectorIndex)
            {
                // Example: hue 0, saturation 255, value 255 gives fraction 0, p = 0 and t = 0, so
                // red 255, green 0, blue 0.
                case 0:
                    red = v;
                    green = t;
                    blue = p;
                    break;
                case 1:
                    red = q;
                    green = v;
                    blue = p;
                    break;
                case 2:
                    red = p;
                    green = v;
                    blue = t;
                    break;
                case 3:
                    red = p;
                    green = q;
                    blue = v;
                    break;
                case 4:
                    red = t;
                    green = p;
                    blue = v;
                    break;
                case 5:
                    red = v;
                    green = p;
                    blue = q;
                    break;
            }
        }
        return new RgbColor((int)(red * 255.0), (int)(green * 255.0), (int)(blue * 255.0));
    }

    public static HsvColor FromColor(Color color)
    {
        return FromRgb(new RgbColor(color.R, color.G, color.B));
    }

    public static HsvColor FromRgb(RgbColor rgb)
    {
        double red = (double)rgb.red / 255.0;
        double green = (double)rgb.green / 255.0;
        double blue = (double)rgb.blue / 255.0;
        double min = Math.Min(Math.Min(red, green), blue);
        double max = Math.Max(Math.Max(red, green), blue);
        double v = max;
        double delta = max - min;
        double h;
        double s;
        // Greys, including black, have no hue, so both hue and saturation are 0.
        if (max == 0.0 || delta == 0.0)
        {
            s = 0.0;
            h = 0.0;
        }
        else
        {
            s = delta / max;
            if (red == max)
            {
                h = (green - blue) / delta;
            }
            else if (green == max)
            {
                // Example: pure green gives h = 2, which becomes 120 degrees and then hue 85.
                h = 2.0 + (blue - red) / delta;
            }
            else
            {
                h = 4.0 + (red - green) / delta;
            }
        }
        h *= 60.0;
        // Red-dominant colours with blue above green give a negative angle, which is brought into
        // 0–360 here.
        if (h < 0.0)
        {
            h += 360.0;
        }
        return new HsvColor((int)(h / 360.0 * 255.0), (int)(s * 255.0), (int)(v * 255.0));
    }

    public override string ToString()
    {
        return string.Format("({0}, {1}, {2})", hue, saturation, value);
    }
}
