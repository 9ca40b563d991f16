/*
 * Turns an image into the picture and mask pair that a COM command bar button takes. The picture
 * is the image alpha-blended onto a fixed background in a 16 by 16 RGB bitmap. The mask marks
 * mostly transparent pixels white and the rest black. Both are converted to StdPicture through an
 * AxHost subclass.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using App.Resources;
using Microsoft.VisualStudio.CommandBars;
using stdole;

namespace Commands
{
    internal static class ButtonIconHelper
    {
        private static readonly Color BackgroundColor = Color.FromArgb(236, 233, 216);

        private static Bitmap CompositeOnBackground(Image image, Color background)
        {
            Bitmap bitmap1 = new Bitmap(image);
            Bitmap bitmap2 = new Bitmap(16, 16, global::System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            for (int index1 = 0; index1 < bitmap2.Width; ++index1)
            {
                for (int index2 = 0; index2 < bitmap2.Height; ++index2)
                {
                    // Pixels outside the source read as Transparent, whose alpha of 0 leaves only
                    // the background; a source larger than 16 by 16 is clipped.
                    Color pixel = index1 < bitmap1.Width && index2 < bitmap1.Height ? bitmap1.GetPixel(index1, index2) : Color.Transparent;
                    bitmap2.SetPixel(index1, index2, BlendColor(background, pixel));
                }
            }
            bitmap1.Dispose();
            return bitmap2;
        }

        private static Color BlendColor(Color background, Color foreground)
        {
            BlendChannel blender = delegate(byte backgroundChannel, byte foregroundChannel)
            {
                // Weights each channel by the foreground alpha and divides by 256, so results come
                // out slightly low. Alpha 255 with channel 200 gives 51000 / 256 = 199, and alpha
                // 0 over background 236 gives 60180 / 256 = 235.
                return (byte)((backgroundChannel * (255 - foreground.A) + foregroundChannel * foreground.A) / 256);
            };
            return Color.FromArgb(blender(background.R, foreground.R), blender(background.G, foreground.G), blender(background.B, foreground.B));
        }

        private static Bitmap CreateMask(Image image)
        {
            Bitmap bitmap1 = new Bitmap(image);
            Bitmap bitmap2 = new Bitmap(16, 16, global::System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            for (int index1 = 0; index1 < image.Width; ++index1)
            {
                for (int index2 = 0; index2 < image.Height; ++index2)
                {
                    Color pixel = bitmap1.GetPixel(index1, index2);
                    // Alpha below 64 counts as transparent and gives white; alpha of 64 or more
                    // counts as opaque and gives black.
                    Color color = pixel.A < 64 ? Color.White : Color.Black;
                    bitmap2.SetPixel(index1, index2, color);
                }
            }
            bitmap1.Dispose();
            return bitmap2;
        }

        public static void ApplyButtonIcon(CommandBarButton button, Image image)
        {
            using (Bitmap bitmap1 = CompositeOnBackground(image, BackgroundColor))
            using (Bitmap bitmap2 = CreateMask(image))
            {
                button.Picture = ToStdPicture(bitmap1);
                try
                {
                    // Mask failures are swallowed, so the button keeps its picture even when the
                    // mask cannot be set.
                    button.Mask = ToStdPicture(bitmap2);
                }
                catch (Exception)
                {
                }
            }
        }

        private static StdPicture ToStdPicture(Image image)
        {
            return (StdPicture)PictureHost.ToPictureDisp(image);
        }

        /// <summary>
        /// Subclassing AxHost gives access to its protected static GetIPictureDispFromPicture.
        /// </summary>
        private class PictureHost : AxHost
        {
            internal PictureHost()
                : base((string)StringTable2.ReadFragment85772Len72())
            {
            }

            public static IPictureDisp ToPictureDisp(Image image)
            {
                return (IPictureDisp)GetIPictureDispFromPicture(image);
            }
        }

        private delegate byte BlendChannel(byte background, byte foreground);
    }
}
