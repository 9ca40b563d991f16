/*
 * Supplies custom captions for the column chooser and the custom filter dialog buttons; every
 * other grid string id falls back to GridLocalizer's default text.
 */
using DevExpress.XtraGrid.Localization;

internal sealed class GridTextLocalizer : GridLocalizer
{
	public override string GetLocalizedString(GridStringId id)
	{
		switch (id) {
			case GridStringId.CustomizationCaption:
			case GridStringId.MenuColumnColumnCustomization:
				return "Choose columns";
			case GridStringId.CustomFilterDialogOkButton:
				return "OK";
			case GridStringId.CustomFilterDialogCancelButton:
				return "Cancel";
			default: return base.GetLocalizedString(id);
		}
	}
}
