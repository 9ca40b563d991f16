/*
 * Renders a warning severity cell as an icon, a coloured label and the severity's display name.
 * The cell value arrives as a WarningSeverity and is replaced by its name before the base renderer
 * draws it.
 */
using System.Drawing;

using ZalriLio.LogRescue.Grid;
using ZalriLio.LogRescue.Scripting;
using ZalriLio.Windows.Forms;

internal class SeverityCellRenderer : AlternatingRowRenderer
{
	
	private static readonly Color ndColorDefault = Color.Red;
	private static readonly Color ndColorSuggestion = Color.Green;
	
	private static readonly Image imgError;
	private static readonly Image imgWarning;
	private static readonly Image imgInformation;
	
	static SeverityCellRenderer()
	{
		ImageCache cache = ImageCache.GetImageCache( System.Reflection.Assembly.GetAssembly( typeof( SeverityCellRenderer ) ) );
		imgError = cache[ "ZalriLio.LogRescue.UI.images.error_16.png" ];
		imgWarning = cache[ "ZalriLio.LogRescue.UI.images.warning_16.png" ];
		imgInformation = cache[ "ZalriLio.LogRescue.UI.images.information_16.png" ];
	}
	
	public SeverityCellRenderer()
	{
	}
	
	public override void RenderCell( LightweightGrid grid, RowInfo rowInfo, Graphics g, Rectangle bounds, bool highlightSelection, GetCellEventArgs cellEvent, GetCellInfoEventArgs cellInfoEvent )
	{
		WarningSeverity ws;
		// A missing value is treated as PotentialDataLoss, so the cell still shows an icon and a
		// name.
		if( cellEvent == null || cellEvent.Value == null )
			ws = WarningSeverity.PotentialDataLoss;
		else
			ws = ( WarningSeverity )cellEvent.Value;
		
		// The two most severe levels use the error icon and the next two the warning icon; the
		// red-to-green mix weights go 3:1, 2:2, 1:3 as severity falls, and each result is adjusted
		// against the current background.
		switch( ws )
		{
			case WarningSeverity.DefiniteDataLoss:
				base.Image = imgError;
				base.Foreground = HSVColorSpace.GetRelatedColor( Color.White, ndColorDefault, base.Background );
				break;
				
			case WarningSeverity.ProbableDataLoss:
				base.Image = imgError;
				base.Foreground = HSVColorSpace.GetRelatedColor( Color.White, ColorUtils.Mix( ndColorDefault, ndColorSuggestion, 3, 1 ), base.Background );
				break;

			case WarningSeverity.PossibleDataLoss:
				base.Image = imgWarning;
				base.Foreground = HSVColorSpace.GetRelatedColor( Color.White, ColorUtils.Mix( ndColorDefault, ndColorSuggestion, 2, 2 ), base.Background );
				break;

			case WarningSeverity.PotentialDataLoss:
				base.Image = imgWarning;
				base.Foreground = HSVColorSpace.GetRelatedColor( Color.White, ColorUtils.Mix( ndColorDefault, ndColorSuggestion, 1, 3 ), base.Background );
				break;

			// Suggestions skip the background adjustment and use plain green.
			case WarningSeverity.Suggestion:
				base.Image = imgInformation;
				base.Foreground = ndColorSuggestion;
				break;
		}
		cellEvent.Value = WarningSeverityHelper.GetSeverityName( ws );
		base.RenderCell( grid, rowInfo, g, bounds, highlightSelection, cellEvent, cellInfoEvent );
	}
}
