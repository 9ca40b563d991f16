/*
 * Colours each field value cell by the state of the matching field in the current log entry
 * summary, which arrives through a summary-changed event; unknown fields also have their value
 * replaced by a localized text.
 */
using System.Drawing;

using ZalriLio.Windows.Forms;

using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Grid;
using ZalriLio.LogRescue.UI;

internal class FieldValueCellRenderer : AlternatingRowRenderer
{
	public FieldValueCellRenderer()
	{
	}
	
	public void OnSummaryChanged( object sender, ViewerEventArgs e )
	{
		m_fields = e.Summary;
	}
	
	public override void RenderCell( LightweightGrid grid, RowInfo rowInfo, Graphics g, Rectangle bounds, bool highlightSelection, GetCellEventArgs cellEvent, GetCellInfoEventArgs cellInfoEvent )
	{
		Color color = UIDefaults.ColorWindowText;
		if( m_fields != null )
		{
			LogEntrySummary.Field field = m_fields.Fields[ cellEvent.Row ];
			if( field != null )
			{
				if( field.Unknown )
				{
					color = RowColors.Red;
					cellEvent.Value = Messages.GetResourceString( "COLUMNVALUE_UNKNOWN" );
				}
				else if( !field.Same )
					color = RowColors.Blue;
			}
		}
		// Set on every call because one renderer instance draws many cells; with no summary or no
		// field for the row, the colour stays window text.
		base.Foreground = color;
		base.RenderCell( grid, rowInfo, g, bounds, highlightSelection, cellEvent, cellInfoEvent );
	}
	
	// Fields currently being rendered
	private LogEntrySummary m_fields;
}
