using System.Drawing;

namespace ZalriLio.SQLSourceControl.Resources.CommonUI.RGEUI
{
    /// <summary>
    /// The comparison tools' button images. The images are in no file: each is a blank 16x16
    /// placeholder, as in UiArtwork.
    /// </summary>
    internal static class RGEUIArtworks
    {
        internal static Bitmap DalbeBex => new Bitmap(16, 16);
        internal static Bitmap SQLDataCompare => new Bitmap(16, 16);
    }
}
