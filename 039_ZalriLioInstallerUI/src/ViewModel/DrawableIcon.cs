/*
 * Turns a System.Drawing icon into a WPF ImageSource sized for the main window's display scaling.
 * The icon is resampled to 48x48 times the DPI scale, converted to a bitmap, encoded as PNG into a
 * memory stream and decoded by BitmapFrame. Enabled icons keep their colors. Disabled ones pass
 * through MakeGrayscale, which desaturates them and then brightens them.
 */
#region

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using Size = System.Drawing.Size;

#endregion

namespace ZalriLio.Installer.UI.ViewModel {
  public class DrawableIcon {
    private const int m_DefaultPixelWidth = 48;
    private const int m_DefaultPixelHeight = 48;

    private readonly bool m_Enabled;
    private readonly Icon m_Icon;

    public DrawableIcon(Icon icon, bool enabled) {
      m_Icon = icon;
      m_Enabled = enabled;
    }

    private bool IsValidIcon => m_Icon != null;

    /// <summary>
    /// Returns null when no icon was supplied, so callers must accept a missing image.
    /// </summary>
    public ImageSource ImageSourceForIcon() {
      if (!IsValidIcon) {
        return null;
      }

      var size = GetScaledIconSize();
      // The scaled copy is disposed once the draw method returns.
      using (var scaledIcon = new Icon(m_Icon, size.Width, size.Height)) {
        return m_Enabled ? DrawColoredIcon(scaledIcon) : DrawGrayscaleIcon(scaledIcon);
      }
    }

    /// <summary>
    /// In the matrix each output channel takes the same weighted sum of R, G and B, so every pixel
    /// becomes gray, and the fourth row copies alpha unchanged.
    /// </summary>
    private static Bitmap MakeGrayscale(Bitmap original) {
      //create a blank bitmap the same size as original
      var newBitmap = new Bitmap(original.Width, original.Height);

      //get a graphics object from the new image
      using (var g = Graphics.FromImage(newBitmap)) {
        //create the grayscale ColorMatrix matrix
        var colorMatrix = new ColorMatrix(new[]
        {
          new[] {0.3f, 0.3f, 0.3f, 0.0f, 0.0f},
          new[] {0.3f, 0.3f, 0.3f, 0.0f, 0.0f},
          new[] {0.11f, 0.11f, 0.11f, 0.0f, 0.0f},
          new[] {0.0f, 0.0f, 0.0f, 1.0f, 0.0f},
          new[] {0.0f, 0.0f, 0.0f, 0.0f, 1.0f}
        });

        // This matrix maps the 24-bit color space to a monochrome display
        //    R    G    B    Alpha  W

        //create some image attributes
        using (var attributes = new ImageAttributes()) {
          //set the color matrix attribute
          attributes.SetColorMatrix(colorMatrix);

          //draw the original image on the new image
          //using the grayscale color matrix
          g.DrawImage(original,
            new Rectangle(0, 0, original.Width, original.Height),
            0, 0, original.Width, original.Height,
            GraphicsUnit.Pixel, attributes);
        }
      }

      // Make icon brighter
      for (var i = 0; i < newBitmap.Width; i++) {
        // Each channel is multiplied by brightenBy and capped at 255, and alpha is kept. A gray of
        // 50 becomes 140, while one of 100 would be 280 and is clamped to 255.
        for (var j = 0; j < newBitmap.Height; j++) {
          const double brightenBy = 2.8;
          var oldColor = newBitmap.GetPixel(i, j);
          var newColor = System.Drawing.Color.FromArgb(oldColor.A,
            Math.Min((int) (oldColor.R * brightenBy), 255),
            Math.Min((int) (oldColor.G * brightenBy), 255),
            Math.Min((int) (oldColor.B * brightenBy), 255));
          newBitmap.SetPixel(i, j, newColor);
        }
      }

      return newBitmap;
    }

    private Size GetScaledIconSize() {
      double scalingX = 1;
      double scalingY = 1;

      // Without a main window or a composition target the scale stays 1, which gives the plain
      // 48x48 size.
      if (Application.Current.MainWindow != null) {
        var pSource = PresentationSource.FromVisual(Application.Current.MainWindow);
        if (pSource?.CompositionTarget != null) {
          scalingX = pSource.CompositionTarget.TransformToDevice.M11;
          scalingY = pSource.CompositionTarget.TransformToDevice.M22;
        }
      }

      // M11 and M22 are the device scale factors. At 150% scaling they are 1.5, so the icon is
      // resampled to 72x72, and the int cast truncates any fractional size.
      var width = (int) (scalingX * m_DefaultPixelWidth);
      var height = (int) (scalingY * m_DefaultPixelHeight);

      return new Size(width, height);
    }

    private ImageSource DrawColoredIcon(Icon icon) {
      using (var bitmap = icon.ToBitmap()) {
        // Encoding to PNG keeps the bitmap's alpha channel when BitmapFrame decodes the stream.
        Stream stream = new MemoryStream();
        bitmap.Save(stream, ImageFormat.Png);
        return BitmapFrame.Create(stream);
      }
    }

    private ImageSource DrawGrayscaleIcon(Icon icon) {
      using (var bitmap = icon.ToBitmap()) {
        using (var grayBitmap = MakeGrayscale(bitmap)) {
          Stream stream = new MemoryStream();
          grayBitmap.Save(stream, ImageFormat.Png);
          return BitmapFrame.Create(stream);
        }
      }
    }
  }
}
