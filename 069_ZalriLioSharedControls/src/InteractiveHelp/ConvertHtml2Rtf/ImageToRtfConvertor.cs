/*
 * Turns an image into an RTF picture group whose data is a Windows metafile written as hexadecimal
 * text. The image is replayed into an enhanced metafile recorded against its own device context,
 * and GDI+ then converts that to WMF bytes. The picture size is given in hundredths of a
 * millimetre, worked out from the image's resolution. Indexed-colour images are first copied into
 * a new bitmap, because a Graphics cannot be created on them.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace ZalriLio.Shared.Controls.InteractiveHelp.ConvertHtml2Rtf
{
    internal static class ImageToRtfConvertor
    {
        [DllImport("gdiplus.dll")]
        private static extern uint GdipEmfToWmfBits(
            IntPtr _hEmf, uint _bufferSize,
            byte[] _buffer, int _mappingMode, EmfToWmfBitsFlags _flags);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteEnhMetaFile(IntPtr _hEmf);

        private enum EmfToWmfBitsFlags
        {
            EmfToWmfBitsFlagsDefault = 0x00000000,
        }

        private const int MM_ANISOTROPIC = 8;

        private const string RTF_OPEN = "{";
        private const string RTF_CLOSE = "}";

        public static string GetRtfForImage(Image image)
        {
            // The copy is not indexed, so the recursive call goes on to the normal path.
            if ((image.PixelFormat & PixelFormat.Indexed) != 0)
            {
                using (Bitmap copy = new Bitmap(image))
                {
                    return GetRtfForImage(copy);
                }
            }

            float dpiX;
            float dpiY;

            using (Graphics graph = Graphics.FromImage(image))
            {
                dpiX = graph.DpiX;
                dpiY = graph.DpiY;
            }
            return GetRtfForImage(image, dpiX, dpiY);
        }

        private static string GetRtfForImage(Image image, float dpiX, float dpiY)
        {
            string attributes = GetImageAttributes(image.Size, dpiX, dpiY);
            string imageData = ConvertToHexString(ConvertToMetaFile(image));
            return (RTF_OPEN + attributes + imageData + RTF_CLOSE);
        }

        private static byte[] ConvertToMetaFile(Image sourceImage)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(sourceImage))
                {
                    IntPtr hdc = g.GetHdc();
                    Metafile mf;
                    try
                    {
                        // The metafile is recorded against the image's device context; that handle
                        // must be released before the Graphics is used again or disposed.
                        mf = new Metafile(stream, hdc);
                    }
                    finally
                    {
                        g.ReleaseHdc(hdc);
                    }

                    using (mf)
                    {
                        // Disposing this Graphics ends the recording, so the handle below is taken
                        // only after it.
                        using (Graphics gMf = Graphics.FromImage(mf))
                        {
                            gMf.DrawImageUnscaled(sourceImage, Point.Empty);
                        }

                        // After GetHenhmetafile the Metafile object no longer owns the handle, so
                        // the handle is deleted explicitly below.
                        IntPtr hEmf = mf.GetHenhmetafile();

                        // The first call, with no buffer, only returns the size needed; the second
                        // call fills a buffer of that size.
                        uint bufferSize = GdipEmfToWmfBits(hEmf, 0, null,
                                                           MM_ANISOTROPIC,
                                                           EmfToWmfBitsFlags
                                                               .
                                                               EmfToWmfBitsFlagsDefault);
                        byte[] buffer = new byte[bufferSize];
                        GdipEmfToWmfBits(hEmf, bufferSize, buffer,
                                         MM_ANISOTROPIC,
                                         EmfToWmfBitsFlags
                                             .
                                             EmfToWmfBitsFlagsDefault);

                        DeleteEnhMetaFile(hEmf);
                        return buffer;
                    }
                }
            }
        }

        private static string ConvertToHexString(byte[] bytes)
        {
            const string HexBits = "0123456789ABCDEF";
            StringBuilder sb = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                // Each byte is written high nibble first, in uppercase: 0x3C becomes "3C".
                sb.Append(HexBits[b >> 4]);
                sb.Append(HexBits[b & 0xF]);
            }
            return sb.ToString();
        }

        private static string GetImageAttributes(Size imageSize, float xDpi, float yDpi)
        {
            const int hmm100PerInch = 2540; /* hundredths of millimeter per inch */
            // A 200-pixel width at 96 dpi gives 2540*200/96 = 5291.67, which rounds to 5292
            // hundredths of a millimetre.
            int widthAsHundreds = (int) Math.Round(hmm100PerInch*imageSize.Width/xDpi);
            int heightAsHundreds = (int) Math.Round(hmm100PerInch*imageSize.Height/yDpi);
            // picw and pich give the picture's size for the metafile data that follows the
            // trailing space.
            return String.Format(@"\pict\wmetafile8\picw{0}\pich{1} ", widthAsHundreds, heightAsHundreds);
        }
    }
}
