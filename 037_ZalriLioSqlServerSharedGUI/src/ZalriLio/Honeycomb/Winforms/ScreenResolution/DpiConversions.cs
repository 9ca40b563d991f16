using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ZalriLio.Honeycomb.Winforms.ScreenResolution
{
    /// <summary>
    /// Sizes and images are designed for 96 dpi; these scale them to the screen's resolution.
    /// </summary>
    public static class DpiConversions
    {
        private static readonly Lazy<float> s_ScaleFactor = new Lazy<float>(() =>
        {
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
                return graphics.DpiX / 96F;
        });

        public static float ScaleFactor => s_ScaleFactor.Value;

        public static int Scale(int value)
        {
            return (int)Math.Round(value * ScaleFactor);
        }

        /// <summary>At 96 dpi the image itself; otherwise a resized copy.</summary>
        public static Image Scale(Image image)
        {
            if (image == null || Math.Abs(ScaleFactor - 1F) < 0.01F)
                return image;
            var result = new Bitmap(Scale(image.Width), Scale(image.Height));
            using (var graphics = Graphics.FromImage(result))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, 0, 0, result.Width, result.Height);
            }
            return result;
        }
    }

    public static class ScreenResolutionExtensions
    {
        public static Image Scale(this Image image) => DpiConversions.Scale(image);

        public static int Scale(this int value) => DpiConversions.Scale(value);
    }
}
