using System.Drawing;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Honeycomb.Winforms.Drawing;

namespace ZalriLio.SqlServer.SharedGUI.Colors
{
    /// <summary>
    /// Colours of the source and target headers. The text of each side takes the colour of its
    /// role, which swaps with the deployment direction; the back and arrow colours are shared.
    /// </summary>
    public static class ProjectHeaderColors
    {
        public static readonly Color SourceForeColor = HoneycombColors.Blue4;
        public static readonly Color TargetForeColor = HoneycombColors.Red4;
        public static readonly Color SourceBackColor = HoneycombColors.White;
        public static readonly Color TargetBackColor = HoneycombColors.Gray4;

        public static Color GetForeColor(DataSourceSide side, SynchronizationDirection direction)
        {
            var isSource = (side == DataSourceSide.Left) == (direction == SynchronizationDirection.Forwards);
            return isSource ? SourceForeColor : TargetForeColor;
        }
    }
}
