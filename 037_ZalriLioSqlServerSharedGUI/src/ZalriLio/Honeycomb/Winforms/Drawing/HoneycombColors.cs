using System.Drawing;
using System.Drawing.Imaging;

namespace ZalriLio.Honeycomb.Winforms.Drawing
{
    /// <summary>
    /// The Honeycomb palette for Windows Forms. Each hue runs from 1 (lightest) to its highest
    /// number (darkest); Gray7 is the near-black used for black icons.
    /// </summary>
    public static class HoneycombColors
    {
        public static readonly Color White = Color.FromArgb(255, 255, 255);
        public static readonly Color Black = Color.FromArgb(0, 0, 0);

        public static readonly Color Gray1 = Color.FromArgb(247, 247, 247);
        public static readonly Color Gray2 = Color.FromArgb(232, 232, 232);
        public static readonly Color Gray3 = Color.FromArgb(208, 208, 208);
        public static readonly Color Gray4 = Color.FromArgb(160, 160, 160);
        public static readonly Color Gray5 = Color.FromArgb(112, 112, 112);
        public static readonly Color Gray6 = Color.FromArgb(64, 64, 64);
        public static readonly Color Gray7 = Color.FromArgb(32, 32, 32);

        public static readonly Color Blue1 = Color.FromArgb(229, 241, 251);
        public static readonly Color Blue3 = Color.FromArgb(128, 186, 232);
        public static readonly Color Blue4 = Color.FromArgb(0, 120, 212);
        public static readonly Color Blue5 = Color.FromArgb(0, 95, 170);
        public static readonly Color Blue6 = Color.FromArgb(0, 69, 124);

        public static readonly Color Green3 = Color.FromArgb(134, 200, 134);
        public static readonly Color Green4 = Color.FromArgb(16, 137, 62);
        public static readonly Color Green5 = Color.FromArgb(11, 106, 11);

        public static readonly Color Orange3 = Color.FromArgb(255, 170, 68);
        public static readonly Color Orange4 = Color.FromArgb(216, 120, 0);

        public static readonly Color Red1 = Color.FromArgb(253, 231, 233);
        public static readonly Color Red3 = Color.FromArgb(241, 112, 123);
        public static readonly Color Red4 = Color.FromArgb(209, 52, 56);
        public static readonly Color Red5 = Color.FromArgb(164, 38, 44);

        public static readonly Color Yellow1 = Color.FromArgb(255, 249, 219);
        public static readonly Color Yellow2 = Color.FromArgb(255, 241, 168);
        public static readonly Color Yellow3 = Color.FromArgb(255, 225, 92);
        public static readonly Color Yellow4 = Color.FromArgb(234, 189, 0);
    }

    /// <summary>Shared solid brushes of the palette colours; never dispose them.</summary>
    public static class HoneycombBrushes
    {
        public static readonly Brush Gray1 = new SolidBrush(HoneycombColors.Gray1);
        public static readonly Brush Gray2 = new SolidBrush(HoneycombColors.Gray2);
        public static readonly Brush Gray4 = new SolidBrush(HoneycombColors.Gray4);
        public static readonly Brush Gray5 = new SolidBrush(HoneycombColors.Gray5);
        public static readonly Brush Gray6 = new SolidBrush(HoneycombColors.Gray6);
        public static readonly Brush Gray7 = new SolidBrush(HoneycombColors.Gray7);
        public static readonly Brush Blue3 = new SolidBrush(HoneycombColors.Blue3);
        public static readonly Brush Blue5 = new SolidBrush(HoneycombColors.Blue5);
    }

    /// <summary>Shared pens of the palette colours; never dispose them.</summary>
    public static class HoneycombPens
    {
        public static readonly Pen Gray2 = new Pen(HoneycombColors.Gray2);
    }

    public static class HoneycombFonts
    {
        public static readonly Font NormalFont = new Font("Segoe UI", 9F, FontStyle.Regular);
        public static readonly Font BoldFont = new Font("Segoe UI", 9F, FontStyle.Bold);
    }

    public static class RecolourImage
    {
        /// <summary>
        /// A copy of a one-colour icon drawn in the given colour: every pixel takes the colour and
        /// keeps its own transparency.
        /// </summary>
        public static Image CreateImage(Image image, Color color)
        {
            var source = new Bitmap(image);
            var result = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
            for (var y = 0; y < source.Height; y++)
            {
                for (var x = 0; x < source.Width; x++)
                {
                    result.SetPixel(x, y, Color.FromArgb(source.GetPixel(x, y).A * color.A / 255, color));
                }
            }
            source.Dispose();
            return result;
        }
    }
}
