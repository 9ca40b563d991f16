using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLToolsUI.Synchronization
{
    /// <summary>
    /// A group of the deployment messages shown together in the sync review's summary grid, with
    /// a title and an icon.
    /// </summary>
    public abstract class SummaryGroup : List<ZalriLio.DalbeBex.Engine.Message>
    {
        public abstract string GroupTitle { get; }

        public abstract Image Image { get; }

        /// <summary>The font a group is drawn in when its cell is given none.</summary>
        public static Font GetRegularFont()
        {
            return Control.DefaultFont;
        }
    }
}
