/*
 * Draws a key icon for each field row of the current log entry summary, and defines the event data
 * that hands a new summary to the renderers. The icons are loaded once per type from the
 * assembly's image cache. The summary arrives through OnSummaryChanged and is then read on every
 * RenderCell call.
 */
using System;

using System.Drawing;

using ZalriLio.Windows.Forms;

using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Grid;
using ZalriLio.LogRescue.UI;

internal class KeyIconCellRenderer : AlternatingRowRenderer
{
	static KeyIconCellRenderer()
	{
		ImageCache cache = ImageCache.GetImageCache( System.Reflection.Assembly.GetAssembly( typeof( KeyIconCellRenderer ) ) );
		s_pkImage = cache[ "ZalriLio.LogRescue.UI.images.primarykey_16.png" ];
		s_uniqueImage = cache[ "ZalriLio.LogRescue.UI.images.uniqueindex_16.png" ];
	}
	
	public KeyIconCellRenderer()
	{
		base.Image = UIDefaults.Blank16x16;
	}
	
	public override void RenderCell( LightweightGrid grid, RowInfo rowInfo, Graphics g, Rectangle bounds, bool highlightSelection, GetCellEventArgs cellEvent, GetCellInfoEventArgs cellInfoEvent )
	{
		Image img = null;
		if( m_fields != null )
		{
			LogEntrySummary.Field field = m_fields.Fields[ cellEvent.Row ];
			// Primary key takes precedence over a unique index; a field that is neither gets no
			// icon.
			if( field != null )
				img = field.PrimaryKeyColumn ? s_pkImage : ( field.IsUniqueButNotPrimaryKey ? s_uniqueImage : null );
		}

		// The blank image stands in whenever no icon applies, including before any summary has
		// been set.
		base.Image = ( img == null ) ? UIDefaults.Blank16x16 : img;
		base.RenderCell( grid, rowInfo, g, bounds, highlightSelection, cellEvent, cellInfoEvent );
	}
	
	public void OnSummaryChanged( object sender, ViewerEventArgs e )
	{
		m_fields = e.Summary;
	}
	
	// PKImage
	private static readonly Image s_pkImage;
	
	// UniqueImage
	private static readonly Image s_uniqueImage;
	
	// Fields currently being rendered
	private LogEntrySummary m_fields;
}


internal class ViewerEventArgs : EventArgs
{
	public ViewerEventArgs( LogEntrySummary summary )
	{
		m_summary = summary;
	}
	
	public LogEntrySummary Summary { get { return m_summary; } }
	
	private LogEntrySummary m_summary;
}
