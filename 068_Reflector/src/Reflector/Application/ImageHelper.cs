using WForms = System.Windows.Forms;
using WMedia = System.Windows.Media;
using WMedaImag = System.Windows.Media.Imaging;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Reflector.Application {
  internal static class ImageHelper {
    private static readonly object s_Lock = new object();
    private static readonly IDictionary<Image, System.Windows.Media.Imaging.BitmapSource> s_Cache = new Dictionary<Image, System.Windows.Media.Imaging.BitmapSource>();

    [DllImport("gdi32"), ]
    private static extern int DeleteObject(System.IntPtr o);

    /// <summary>
    /// Converts a GDI+ image to a WPF BitmapSource once per image instance and reuses the result on
    /// later calls.
    /// </summary>
    public static WMedaImag.BitmapSource ToBitmapSource(this Image source) {
      lock (s_Lock) {
        WMedaImag.BitmapSource bitmap;
        s_Cache.TryGetValue(source, out bitmap);

        if (bitmap == null) {
          // convert the system image to a bitmap
          Bitmap bmp = source is Bitmap ? source as Bitmap : new Bitmap(source);

          // convert the bitmap to an HBitmap
          System.IntPtr hbmp = bmp.GetHbitmap();

          try {
            bitmap = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hbmp, System.IntPtr.Zero, System.Windows.Int32Rect.Empty, WMedaImag.BitmapSizeOptions.FromWidthAndHeight(bmp.Width, bmp.Height));
          } finally {
            // don't forget to perform a gdi32 delete object call in a finally block to ensure this doesn't leak memory
            DeleteObject(hbmp);
            if ((object)bmp != source) bmp.Dispose();
          }

          // cache the bitmap out of interest of trying to be quick and efficient
          s_Cache[source] = bitmap;
        }

        return bitmap;
      }
    }
  }
}
