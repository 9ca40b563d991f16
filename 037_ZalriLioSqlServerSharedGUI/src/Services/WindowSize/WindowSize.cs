/*
 * A plain holder for a dialog's height and width, kept as public mutable fields.
 */
namespace ZalriLio.SqlServer.SharedGUI.Services.WindowSize
{
    public class WindowSize
    {
        public WindowSize(double height, double width)
        {
            Height = height;
            Width = width;
        }

        public double Height;
        public double Width;
    }
}
