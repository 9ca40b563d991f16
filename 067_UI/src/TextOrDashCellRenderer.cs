/*
 * Shows string cell values left-aligned, and anything else, including null, as a centred dash in a
 * colour mixed between window and window text.
 */
using System.Drawing;

using ZalriLio.Windows.Forms;

using ZalriLio.LogRescue.Grid;
using ZalriLio.LogRescue.UI;

internal class TextOrDashCellRenderer : AlternatingRowRenderer
{
	public override void RenderCell( LightweightGrid grid, RowInfo rowInfo, Graphics g, Rectangle bounds, bool highlightSelection, GetCellEventArgs cellEvent, GetCellInfoEventArgs cellInfoEvent )
	{
		if( !( cellEvent.Value is string ) )
		{
			cellEvent.Value = "-";
			this.TextHorizontalAlignment = Horizontal.Center;
			// Foreground is only changed for unselected rows; selected rows keep the foreground
			// last set on this renderer.
			if( !rowInfo.Selected )
				this.Foreground = ColorUtils.Mix( UIDefaults.ColorWindow, UIDefaults.ColorWindowText, 1, 2 );
		}
		else
		{
			this.TextHorizontalAlignment = Horizontal.Left;
			if( !rowInfo.Selected )
				this.Foreground = UIDefaults.ColorWindowText;
		}

		base.RenderCell( grid, rowInfo, g, bounds, highlightSelection, cellEvent, cellInfoEvent );
	}
}
