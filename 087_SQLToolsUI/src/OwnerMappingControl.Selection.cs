using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using ZalriLio.SQLToolsUI;
using ZalriLio.SQLToolsUI.ProjectConfiguration;

/// <summary>
/// The selection half of OwnerMappingControl: the picked mapping in the mapped grid
/// (mappedSelection) and the left and right owners picked in the unmapped grid (ownerSelection),
/// how they are drawn, and the buttons they enable.
/// </summary>
internal partial class OwnerMappingControl
{
	private ResettableState mappedSelection;
	private ResettableState ownerSelection;

	/// <summary>
	/// Unmap is possible with a mapping picked; Map with both a left and a right owner picked.
	/// </summary>
	private void UpdateButtons()
	{
		m_btnUnmap.Enabled = mappedSelection.MapsTo != null;
		m_btnMap.Enabled = ownerSelection.MapsTo != null && ownerSelection.MapsFrom != null;
	}

	/// <summary>
	/// Drop the pick in the mapped grid
	/// </summary>
	private void UnmapSelectedMapping()
	{
		mappedSelection = default(ResettableState);
		m_MappedView.Invalidate();
	}

	/// <summary>
	/// Drop the owners picked in the unmapped grid
	/// </summary>
	private void UnmapSelectedRows()
	{
		ownerSelection = default(ResettableState);
		m_UnmappedView.Invalidate();
	}

	/// <summary>
	/// An owner (of row) was picked in the unmapped grid: count the picks and update the buttons
	/// </summary>
	private void AdjustUnmappedSelected(OwnerMappingRow row)
	{
		ownerSelection.SelectionLength = (ownerSelection.MapsTo != null ? 1 : 0) + (ownerSelection.MapsFrom != null ? 1 : 0);
		UpdateButtons();
	}

	/// <summary>
	/// Pick the left or the right owner of the row clicked in the unmapped grid, by its column
	/// </summary>
	private void UnmappedView_MouseDown(object sender, MouseEventArgs e)
	{
		DXMouseEventArgs mouseArgs = DXMouseEventArgs.GetMouseArgs(m_UnmappedGrid, e);
		GridHitInfo info = m_UnmappedView.CalcHitInfo(mouseArgs.X, mouseArgs.Y);
		if (!info.InRow || info.Column == null)
			return;

		OwnerMappingRow row = m_UnmappedView.GetRow(info.RowHandle) as OwnerMappingRow;
		if (row == null)
			return;

		if (info.Column.FieldName == "LeftOwner" && !string.IsNullOrEmpty(row.LeftOwner))
		{
			m_DisableNavigation = true;
			ownerSelection.MapsTo = row;
		}
		else if (info.Column.FieldName == "RightOwner" && !string.IsNullOrEmpty(row.RightOwner))
		{
			m_DisableNavigation = false;
			ownerSelection.MapsFrom = row;
		}
		else
			return;

		AdjustUnmappedSelected(row);
		m_UnmappedView.Invalidate();
	}

	/// <summary>
	/// Show the picked mapping's row as selected
	/// </summary>
	private void MappedView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
	{
		if (mappedSelection.MapsTo != null && mappedSelection.MapsTo.Equals(m_MappedView.GetRow(e.RowHandle)))
			DrawSelected(e);
	}

	/// <summary>
	/// Show the picked owners' cells as selected: the left owner's cell and the right owner's cell
	/// </summary>
	private void UnmappedView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
	{
		object row = m_UnmappedView.GetRow(e.RowHandle);
		if ((e.Column.FieldName == "LeftOwner" && ownerSelection.MapsTo != null && ownerSelection.MapsTo.Equals(row))
			|| (e.Column.FieldName == "RightOwner" && ownerSelection.MapsFrom != null && ownerSelection.MapsFrom.Equals(row)))
			DrawSelected(e);
	}

	private static void DrawSelected(RowCellCustomDrawEventArgs e)
	{
		e.Appearance.BackColor = SystemColors.Highlight;
		e.Appearance.ForeColor = SystemColors.HighlightText;
	}
}
