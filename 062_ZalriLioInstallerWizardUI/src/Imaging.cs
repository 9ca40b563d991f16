/*
 * Wraps a 32-bit ARGB Bitmap so single pixels can be read and written through a raw pointer.
 * FromImage or the constructor creates the bitmap, and LockBitmap pins its bits and records the
 * row stride and base address. GetPixel and SetPixel then address memory through PixelAt, and
 * UnlockBitmap releases the bits and zeroes the stride. The zero stride is the flag both accessors
 * check, so pixel access works only between a LockBitmap and UnlockBitmap pair.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace ZalriLio.InstallerWizard.UI
{

    public sealed class UnsafeBitmap : IDisposable
    {
        Bitmap m_Bitmap;

        int m_Width;
        int m_Height;
        int m_Stride;
        BitmapData m_BitmapData;

        public int Width { get { return m_Width; } }
        public int Height { get { return m_Height; } }

        /// <summary>
        /// Copies any image into a new 32bpp ARGB bitmap of the same size by drawing it, so pointer
        /// access can assume four bytes per pixel whatever the source format; the caller owns and
        /// disposes the result.
        /// </summary>
        public static UnsafeBitmap FromImage(Image image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }
            var unsafeBitmap = new UnsafeBitmap(image.Width, image.Height);
            using (var graphics = Graphics.FromImage(unsafeBitmap.m_Bitmap))
            {
                graphics.DrawImage(image, 0, 0, unsafeBitmap.m_Bitmap.Width, unsafeBitmap.m_Bitmap.Height);
            }
            return unsafeBitmap;
        }

        /// <summary>
        /// Only allocates the bitmap; the stride stays zero and the base pointer null until
        /// LockBitmap runs.
        /// </summary>
        public unsafe UnsafeBitmap(int width, int height)
        {
            m_Bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            m_Width = width;
            m_Height = height;
        }

        public void Dispose()
        {
            m_Bitmap.Dispose();
        }
        public Bitmap Bitmap
        {
            get
            {
                return (m_Bitmap);
            }
        }

        private Point PixelSize
        {
            get
            {
                GraphicsUnit unit = GraphicsUnit.Pixel;
                RectangleF bounds = m_Bitmap.GetBounds(ref unit);

                return new Point((int)bounds.Width, (int)bounds.Height);
            }
        }

        private unsafe byte* m_pBase = null;

        public unsafe void LockBitmap()
        {
            GraphicsUnit unit = GraphicsUnit.Pixel;
            RectangleF boundsF = m_Bitmap.GetBounds(ref unit);
            Rectangle bounds = new Rectangle((int)boundsF.X, (int)boundsF.Y, (int)boundsF.Width, (int)boundsF.Height);

            // Figure out the number of bytes in a row
            // This is rounded up to be a multiple of 4
            // bytes, since a scan line in an image must always be a multiple of 4 bytes
            // in length. 
            m_BitmapData = m_Bitmap.LockBits(bounds, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            // Rows can be padded beyond Width * 4 bytes, so offsets must use the stride and not
            // the width.
            m_Stride = m_BitmapData.Stride;
            m_pBase = (byte*)m_BitmapData.Scan0.ToPointer();
        }

        /// <summary>
        /// Reads outside the bitmap return the transparent black PixelData.None instead of
        /// throwing, unlike SetPixel; reading while unlocked throws.
        /// </summary>
        public unsafe PixelData GetPixel(int x, int y)
        {
            if (m_Stride == 0)
            {
                throw new InvalidOperationException();
            }
            if (x < 0 || x >= m_Width)
            {
                return PixelData.None;
            }
            if (y < 0 || y >= m_Height)
            {
                return PixelData.None;
            }
            var result = *PixelAt(x, y);
            return (result);
        }

        public unsafe void SetPixel(int x, int y, PixelData colour)
        {
            if (m_Stride == 0)
            {
                throw new InvalidOperationException();
            }
            if (x < 0 || x >= m_Width)
            {
                throw new ArgumentOutOfRangeException("x");
            }
            if (y < 0 || y >= m_Height)
            {
                throw new ArgumentOutOfRangeException("y");
            }
            PixelData* pixel = PixelAt(x, y);
            *pixel = colour;
        }

        /// <summary>
        /// With the stride cleared, GetPixel and SetPixel throw until the bitmap is locked again.
        /// </summary>
        public unsafe void UnlockBitmap()
        {
            m_Bitmap.UnlockBits(m_BitmapData);
            m_BitmapData = null;
            m_pBase = null;
            m_Stride = 0;
        }

        private unsafe PixelData* PixelAt(int x, int y)
        {
            // Offset is row times stride plus column times the 4-byte pixel size: x = 3, y = 2
            // with a stride of 400 gives 2 * 400 + 3 * 4 = 812.
            return (PixelData*)(m_pBase + y * m_Stride + x * sizeof(PixelData));
        }
    }

    /// <summary>
    /// Field order B, G, R, A matches the in-memory byte order of a Format32bppArgb pixel, which
    /// lets PixelAt treat bitmap bytes as this struct.
    /// </summary>
    public struct PixelData
    {
        public byte B;

        public byte G;

        public byte R;

        public byte A;

        public PixelData(int red, int green, int blue) :
            this(red, green, blue, 255)
        {
        }

        public PixelData(int red, int green, int blue, int alpha)
        {
            // Each channel is clamped to 0..255 before the cast, so 300 becomes 255 and -5 becomes
            // 0 instead of wrapping.
            R = (byte)Math.Max(0, Math.Min(255, red));
            G = (byte)Math.Max(0, Math.Min(255, green));
            B = (byte)Math.Max(0, Math.Min(255, blue));
            A = (byte)Math.Max(0, Math.Min(255, alpha));
        }

        public static readonly PixelData None = new PixelData(0, 0, 0, 0);
    }
}
