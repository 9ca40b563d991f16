/*
 * Shows diagram objects as grid rows and turns keystrokes into selection, visibility and removal
 * calls on AppHost.Project.Diagram.Controller. Row state is read from the ObjectNode behind each
 * row handle, but every change goes through the controller. The affected row or the main form is
 * then invalidated so it repaints. Group rows and rows that are not ObjectNode instances count as
 * unselected and are skipped.
 */
namespace App.Controls {
using System.ComponentModel;
using System.Diagnostics;
using System.Resources;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using App.Core;
using App.Diagram;

internal class ObjectGridControl : GridControl {
	/// <summary>
	/// Anchor row handle, recorded when a plain Enter starts a new selection; int.MinValue means
	/// none has been recorded yet.
	/// </summary>
	private int firstRowSelected;

	public ObjectGridControl() {
		firstRowSelected = int.MinValue;
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public int FirstRowSelected {
		[DebuggerStepThrough] get { return firstRowSelected; }
		[DebuggerStepThrough] set { firstRowSelected = value; }
	}

	public bool IsFocusedRowSelected {
		[DebuggerStepThrough] get { return IsRowSelected(GridView.FocusedRowHandle); }
	}

	public GridView GridView {
		[DebuggerStepThrough] get { return (GridView)FocusedView; }
	}

	public bool IsRowSelected(int rowHandle) {
		if(GridView.IsGroupRow(rowHandle))
			return false;
		ObjectNode node = GridView.GetRow(rowHandle) as ObjectNode;
		if(node != null)
			return node.IsSelected;
		return false;
	}

	/// <summary>
	/// The focused node decides the action for the whole selection. A visible node hides the
	/// selected nodes and keeps them selected, while a hidden node, or no node at all, shows them.
	/// </summary>
	public void ToggleFocusedVisibility() {
		ObjectNode node = GridView.GetRow(GridView.FocusedRowHandle) as ObjectNode;
		bool show = true;
		if(node != null)
			show = !node.IsVisible;
		if(show)
			AppHost.Project.Diagram.Controller.ShowSelectedNodes();
		else
			AppHost.Project.Diagram.Controller.HideSelectedNodesWithoutClearing();
	}

	public void ToggleFocusedRowVisible() {
		if(GridView.IsGroupRow(GridView.FocusedRowHandle))
			return;
		ObjectNode node = GridView.GetRow(GridView.FocusedRowHandle) as ObjectNode;
		if(node != null) {
			node.IsVisible = !node.IsVisible;
			GridView.InvalidateRow(GridView.FocusedRowHandle);
		}
		AppHost.Project.Diagram.Controller.InvalidateMainForm();
	}

	public void RemoveFocusedRow() {
		if(GridView.IsGroupRow(GridView.FocusedRowHandle))
			return;
		ObjectNode node = GridView.GetRow(GridView.FocusedRowHandle) as ObjectNode;
		if(node != null) {
			AppHost.Project.Diagram.Controller.RemoveNodes(new object[] { node });
			// The project is marked dirty only when an ObjectNode was passed to the controller for
			// removal.
			AppHost.Project.IsDirty = true;
		}
	}

	public void DeleteFocusedItem() {
		// Delete acts on the whole selection when the focused row belongs to it, otherwise on the
		// focused row alone.
		if(IsFocusedRowSelected)
			DeleteSelectedItems();
		else
			RemoveFocusedRow();
	}

	public void DeleteSelectedItems() {
		AppHost.Project.Diagram.Controller.RemoveSelectedNodes();
	}

	public void ClearAllSelection() {
		AppHost.Project.Diagram.Controller.ClearSelection();
	}

	protected override void OnKeyDown(KeyEventArgs e) {
		if(e.KeyCode == Keys.Delete) {
			// Delete runs only while the main form exists and allows actions; either way the key
			// still reaches the base grid below.
			if(AppHost.MainForm != null && AppHost.MainForm.IsActionAllowedMaster)
				DeleteFocusedItem();
		}
		else {
			if(e.KeyCode == Keys.Space) {
				// Without Ctrl, a selected focused row changes visibility for the whole selection;
				// with Ctrl, or on an unselected row, only that row flips. The return skips the
				// base handler.
				if(IsFocusedRowSelected && !e.Control)
					ToggleFocusedVisibility();
				else
					ToggleFocusedRowVisible();
				AppHost.Project.Diagram.Controller.InvalidateMainForm();
				return;
			}
			if(e.KeyCode == Keys.Return
			   || e.KeyCode == Keys.Enter) {
				ObjectNode node = GridView.GetRow(GridView.FocusedRowHandle) as ObjectNode;
				// Read before the selection is cleared. A plain Enter on a selected node therefore
				// leaves nothing selected, and on an unselected node makes it the only selection.
				// With Ctrl or Shift, Enter toggles the node within the existing selection.
				bool wasSelected = node != null && node.IsSelected;
				if(!e.Control
				   && !e.Shift) {
					ClearAllSelection();
					FirstRowSelected = GridView.FocusedRowHandle;
				}
				if(node != null) {
					if(wasSelected)
						AppHost.Project.Diagram.Controller.DeselectNodes(new object[] { node });
					else
						AppHost.Project.Diagram.Controller.SelectNodesByFilter(new object[] { node }, SortColumn.Extended);
					GridView.InvalidateRow(GridView.FocusedRowHandle);
				}
				return;
			}
			if(e.KeyCode == Keys.A && e.Control) {
				AppHost.Project.Diagram.Controller.SelectAllNodes(SortColumn.Extended);
				AppHost.Project.Diagram.Controller.InvalidateMainForm();
			}
		}
		if(e.KeyCode == Keys.Up
		   || e.KeyCode == Keys.Down
		   || e.KeyCode == Keys.Prior
		   || e.KeyCode == Keys.Next
		   || e.KeyCode == Keys.Home
		   || e.KeyCode == Keys.End) {
			// Navigation keys reach the base grid as their Ctrl forms, and the Ctrl scope wraps
			// only the base call. Ctrl+A also falls through to here.
			e = new KeyEventArgs(e.KeyData | Keys.Control);
			using(new NativeMethods.KeyPressScope(Keys.ControlKey)) {
				base.OnKeyDown(e);
			}
		}
		else {
			base.OnKeyDown(e);
		}
	}
}
}
