using System.Windows;
using ZalriLio.SQLPrompt.CommonUI.Utils;

namespace ZalriLio.SqlPrompt.Metadata.UI
{
    /// <summary>
    /// Between the editor's screen pixels and WPF's 1/96-inch units, and windows kept within the screen.
    /// </summary>
    public static class WpfUtils
    {
        public static Point RealPixelsToWpf(this System.Drawing.Point point)
        {
            return new Point(point.X / DrawingUtils.DpiScaleFactor, point.Y / DrawingUtils.DpiScaleFactor);
        }

        /// <summary>A window larger than the work area is shrunk to it and moved onto it.</summary>
        public static void FitToScreenInSmallResolution(this Window window)
        {
            var workArea = SystemParameters.WorkArea;
            if (window.ActualHeight > workArea.Height)
            {
                window.Height = workArea.Height;
                window.Top = workArea.Top;
            }
            if (window.ActualWidth > workArea.Width)
            {
                window.Width = workArea.Width;
                window.Left = workArea.Left;
            }
        }
    }
}
