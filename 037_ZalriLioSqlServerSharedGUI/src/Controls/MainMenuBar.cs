using System.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Controls;
using DevExpress.XtraBars.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Controls
{
    /// <summary>
    /// Custom MainMenu bar (toolstrip) that stretches to fit the bar container width.
    /// </summary>
    internal class MainMenuBar : Bar, IDockableObject
    {
        public int MinHeight { get; set; }

        /// <summary>
        /// Calculate size is called by the host BarDockPanel so that it can inform the DesignPanel of the correct control size 
        /// </summary>
        /// <param name="width">The size of the containing BarDockPanel</param>
        /// <returns>The new size of the menu</returns>
        public Size CalcSize(int width)
        {
            var rtn = ((CustomControl) BarControl).CalcSize(width);
            // Width always matches the container. Height is the measured height, raised to
            // MinHeight if smaller. Example: measured 20 with MinHeight 24 gives 24.
            return new Size(width, (rtn.Height < MinHeight) ? MinHeight : rtn.Height);
        }
    }
}
