/*
 * Grid cell renderer that draws an operation icon beside the localized operation name of a
 * LogEntryExtract cell. The five icons are loaded once per type in the static constructor.
 * RenderCell resets the inherited Image property before every call to the base renderer, and
 * GetRenderableValue supplies the text for an entry.
 */
using System.Drawing;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Grid;
using ZalriLio.LogRescue.UI;
using ZalriLio.Windows.Forms;

internal class OperationCellRenderer : TransactionCellRenderer
{
	#region constructor
	private static readonly Image addImage;
	private static readonly Image removeImage;
	private static readonly Image modifyImage;
	private static readonly Image dropImage;
	private static readonly Image truncateImage;

	/// <summary>
	/// Runs once before the type is first used, so every instance shares these images, which are
	/// looked up by embedded resource name in the image cache of this type's assembly.
	/// </summary>
	static OperationCellRenderer()
	{
		ImageCache imageCache = ImageCache.GetImageCache(System.Reflection.Assembly.GetAssembly(typeof(OperationCellRenderer)));
		addImage = imageCache["ZalriLio.LogRescue.UI.images.add_16.png"];
		removeImage = imageCache["ZalriLio.LogRescue.UI.images.remove_16.png"];
		modifyImage = imageCache["ZalriLio.LogRescue.UI.images.modify_16.png"];
		dropImage = imageCache["ZalriLio.LogRescue.UI.images.tabledrop_16.png"];
		truncateImage = imageCache["ZalriLio.LogRescue.UI.images.tabletruncate_16.png"];

	}

	public OperationCellRenderer()
	{
		// Starting with the blank image gives the renderer an image before any cell sets one;
		// ImageTextGap spaces the image from the text.
		base.Image = UIDefaults.Blank16x16;
		base.ImageTextGap = 4;
	}
	#endregion

	public override void RenderCell(LightweightGrid grid, RowInfo rowInfo, Graphics g, Rectangle bounds,
		bool highlightSelection, GetCellEventArgs cellEvent, GetCellInfoEventArgs cellInfoEvent)
	{
		// Image is instance state shared by every cell this renderer draws, so it is set again on
		// each call. Non-entry values and unlisted operations get the blank image, and the same
		// five operations handled in OperationNames get their own icons.
		LogEntryExtract entry = cellEvent.Value as LogEntryExtract;
		if (entry == null)
			base.Image = UIDefaults.Blank16x16;
		else switch (entry.Operation)
		{
			case LogEntryExtract.SimpleOperation.Delete:
				base.Image = removeImage;
				break;
			case LogEntryExtract.SimpleOperation.Insert:
				base.Image = addImage;
				break;
			case LogEntryExtract.SimpleOperation.Update:
				base.Image = modifyImage;
				break;
			case LogEntryExtract.SimpleOperation.DropTable:
				base.Image = dropImage;
				break;
			case LogEntryExtract.SimpleOperation.TruncateTable:
				base.Image = truncateImage;
				break;
			default:
				base.Image = UIDefaults.Blank16x16;
				break;
		}
		base.RenderCell(grid, rowInfo, g, bounds, highlightSelection, cellEvent, cellInfoEvent);
	}

	protected override string GetRenderableValue(LogEntryExtract lex)
	{
		// A null entry shows the localized unknown caption instead of an operation name.
		if (lex == null)
			return Messages.GetResourceString("COLUMNVALUE_UNKNOWN");
		return OperationNames.GetOperationName(lex.Operation);
	}
}
