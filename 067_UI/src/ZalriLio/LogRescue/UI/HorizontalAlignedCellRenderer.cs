/*
 * Grid cell renderer with alternating row backgrounds and left-aligned text.
 */
namespace ZalriLio.LogRescue.UI
{
	internal class HorizontalAlignedCellRenderer : AlternatingRowRenderer
	{
        public HorizontalAlignedCellRenderer()
        {
            TextHorizontalAlignment = ZalriLio.LogRescue.Grid.DefaultGridCellRenderer.Horizontal.LEFT;
        }

	}
}
