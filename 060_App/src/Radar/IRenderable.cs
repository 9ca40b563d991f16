/*
 * Contract for an object painted through Windows Forms PaintEventArgs. It reports its full and
 * visible bounds, can be recentred by setter or by method, and exposes UpdateNeeded and
 * VisibleBoundsChanged events.
 */
namespace Radar
{
    internal interface IRenderable
    {
        bool IsAnythingToDisplay { get; }
        System.Drawing.Rectangle Bounds { get; }
        System.Drawing.Rectangle VisibleBounds { get; }
        /// <summary>
        /// Write-only, so the centre cannot be read back through this interface.
        /// </summary>
        System.Drawing.Point CenterLocation { set; }

        event System.EventHandler UpdateNeeded;
        event System.EventHandler VisibleBoundsChanged;

        void Invalidate();
        void Refresh();
        void MoveCenterTo(System.Drawing.Point center);
        void Paint(System.Windows.Forms.PaintEventArgs e);
    }
}
