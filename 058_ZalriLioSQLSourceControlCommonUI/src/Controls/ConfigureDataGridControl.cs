/*
 * Shows a list of table data configuration models as a grid. A checkbox column is bound to each
 * model's Selected flag, next to read-only table, key and schema columns. Rows whose model is not
 * Enabled get a disabled checkbox and grey text. A click on the checkbox of an already selected
 * row, or a Ctrl-click, is intercepted across mouse-down, cell mouse-down and mouse-up. One click
 * then sets the same value on every selected row, while Space flips each selected row on its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using ZalriLio.Shared.Controls.DataGridViewExtensions;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
	internal class ConfigureDataGridControl : DataGridView, IBindTo<IList<TableDataConfigModel>>
	{
		/// <summary>
		/// Kept as a field so its name and width can be used after binding.
		/// </summary>
		private readonly DataGridViewDisableCheckBoxColumn m_SelectedColumn;
		private const string CheckboxColumnName = "selectedDataGridViewDisableCheckBoxColumn";

		/// <summary>
		/// Only read inside SetReadonlyness, so InitiallyHighlightedTable must be set before
		/// BoundValue to have any effect.
		/// </summary>
		private DatabaseObjectId m_InitialTable;
		public ConfigureDataGridControl()
		{
			InitializeComponent();
			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			AllowUserToResizeRows = false;
			AutoGenerateColumns = false;
			AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;
			BackgroundColor = SystemColors.Window;
			BorderStyle = BorderStyle.None;
			CausesValidation = false;
			CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
			GridColor = SystemColors.Control;
			ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Sunken;
			ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			DefaultCellStyle.SelectionBackColor = UIColors.HighlightColor;
			DefaultCellStyle.SelectionForeColor = SystemColors.WindowText;
			MultiSelect = true;
			RowHeadersVisible = false;
			RowTemplate.Height = 24;
			SelectionMode = DataGridViewSelectionMode.FullRowSelect;

			CurrentCellDirtyStateChanged += OnCurrentCellDirtyStateChanged;

			m_SelectedColumn = new DataGridViewDisableCheckBoxColumn
			{
				DataPropertyName = "Selected",
				HeaderText = "",
				Name = CheckboxColumnName,
				ReadOnly = false,
				SortMode = DataGridViewColumnSortMode.NotSortable,
				MinimumWidth = 30
			};
			DataGridViewTextBoxColumn tableDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn
			{
				DataPropertyName = "TableName",
				HeaderText = UiStrings.ConfigureDataGridHeaderTable,
				Name = "tableDataGridViewTextBoxColumn",
				ReadOnly = true,
				SortMode = DataGridViewColumnSortMode.NotSortable,
				MinimumWidth = 100
			};
			// A null PrimaryKeyName shows the no-primary-key text instead of an empty cell.
			DataGridViewTextBoxColumn keyDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn
			{
				DataPropertyName = "PrimaryKeyName",
				HeaderText = UiStrings.ConfigureDataGridHeaderKey,
				Name = "keyDataGridViewTextBoxColumn",
				ReadOnly = true,
				SortMode = DataGridViewColumnSortMode.NotSortable,
				MinimumWidth = 100,
				DefaultCellStyle = { NullValue = UiStrings.TableHasNoPk}
			};
			DataGridViewTextBoxColumn schemaColumn = new DataGridViewTextBoxColumn
			{
				DataPropertyName = "SchemaName",
				HeaderText = UiStrings.ConfigureDataGridHeaderSchema,
				Name = "schemaDataGridViewTextBoxColumn",
				ReadOnly = true,
				SortMode = DataGridViewColumnSortMode.NotSortable,
				MinimumWidth = 100
			};
			Columns.AddRange(new DataGridViewColumn[] { m_SelectedColumn, tableDataGridViewTextBoxColumn, keyDataGridViewTextBoxColumn, schemaColumn });
			KeyUp += OnKeyUp;
			MouseDown += OnMouseDown;
			MouseUp += OnMouseUp;
		}

		/// <summary>
		/// Space toggles each selected row independently, so a mix of checked and unchecked rows
		/// stays mixed but flipped, and rows with a disabled checkbox are skipped.
		/// </summary>
		private void OnKeyUp(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Space)
			{
				foreach (var selectedRow in SelectedRows)
				{
					var row = (DataGridViewRow)selectedRow;
					if (((DataGridViewDisableCheckBoxCell)row.Cells[m_SelectedColumn.Name]).Enabled)
					{
						var item = (TableDataConfigModel) row.DataBoundItem;
							// An enabled checkbox on a model that is not Enabled means the cells
							// no longer match the data that SetReadonlyness aligns them with, so
							// the toggle is refused.
							if (!item.Enabled)
							{
								throw new InvalidOperationException("This operation is only valid when tables are candidates for data");
							}
							item.Selected = !item.Selected;
							InvalidateRow(row.Index);
					}
				}
			}
		}

		/// <summary>
		/// Cell under the last mouse-down, and mouse-up only acts if the button is released on the
		/// same cell.
		/// </summary>
		private int m_MouseDownColIndex;
		private int m_MouseDownRowIndex;
		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			DataGridView grid = (DataGridView)sender;
			var htInfo = grid.HitTest(e.X, e.Y);
			Keys modifierKeys = ModifierKeys;
			// Ctrl counts only without Alt, so Ctrl+Alt is not taken as a multi-select click.
			bool crtlPressed = (modifierKeys & Keys.Control) == Keys.Control && (modifierKeys & Keys.Alt) == 0;
			m_MouseDownRowIndex = htInfo.RowIndex;
			m_MouseDownColIndex = htInfo.ColumnIndex;

			if (e.Button == MouseButtons.Left &&
				htInfo.Type == DataGridViewHitTestType.Cell &&
				htInfo.RowIndex >= 0)
			{
				var checkCell = (DataGridViewDisableCheckBoxCell)Rows[htInfo.RowIndex].Cells[CheckboxColumnName];
				if (htInfo.ColumnIndex == this.Columns[CheckboxColumnName].Index &&
					((Rows[htInfo.RowIndex].Selected) || crtlPressed) && checkCell.Enabled)
				{
					// Suppresses the grid's own cell mouse-down handling so the selection is not
					// changed before mouse-up applies the value to every selected row.
					m_IgnoreCellMouseDown = true;

					//Toggles selection so that the checkbox cell can handle Ctrl+Mouse1 event.
					if (crtlPressed)
					{
						// With Ctrl the row's selection is flipped here by hand, since the base
						// handler is skipped. Mouse-up is then told to do nothing, so a Ctrl-click
						// only selects or deselects the row.
						var targetRow = Rows[htInfo.RowIndex];
						targetRow.Selected = !targetRow.Selected;
						m_IgnoreMouseUp = true;
					}
				}
			}
		}

		/// <summary>
		/// Set by mouse-down for an intercepted checkbox click and cleared at the next mouse-up.
		/// While it is set, base cell mouse-down is skipped and dirty edits are cancelled.
		/// </summary>
		private bool m_IgnoreCellMouseDown;
		protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
		{
			if (!m_IgnoreCellMouseDown)
				base.OnCellMouseDown(e);
		}

		private bool m_IgnoreMouseUp;
		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			var grid = (DataGridView) sender;
			var ignoreEndEdit = false;
			var htInfo = grid.HitTest(e.X, e.Y);

			if (m_IgnoreCellMouseDown)
			{
				ignoreEndEdit = true;
				m_IgnoreCellMouseDown = false;
			}

			if (!m_IgnoreMouseUp && e.Button == MouseButtons.Left && htInfo.Type == DataGridViewHitTestType.Cell && htInfo.RowIndex >= 0)
			{
				var checkCell = (DataGridViewDisableCheckBoxCell)Rows[htInfo.RowIndex].Cells[CheckboxColumnName];

				if (htInfo.ColumnIndex == this.Columns[CheckboxColumnName].Index && 
					htInfo.RowIndex == m_MouseDownRowIndex &&
					htInfo.ColumnIndex == m_MouseDownColIndex &&
					ignoreEndEdit)
				{
					// The new value is the inverse of the clicked cell and goes to every enabled
					// selected row. For example, clicking an unchecked cell with three rows
					// selected, one already checked, leaves all three checked.
					var check = (bool) checkCell.Value;
					var cheked = !check;

					EndEdit();
					foreach (DataGridViewRow selectedRow in SelectedRows)
					{
						var toSetCell = (DataGridViewDisableCheckBoxCell)Rows[selectedRow.Index].Cells[CheckboxColumnName];
						if (toSetCell.Enabled)
						{
							((TableDataConfigModel) selectedRow.DataBoundItem).Selected = cheked;
							InvalidateCell(toSetCell);
						}
					}
				}
			}

			// Reset on every release so one Ctrl-click does not block later clicks.
			m_IgnoreMouseUp = false;
		}

		/// <summary>
		/// Commits a checkbox edit as soon as the cell turns dirty, so the bound Selected value
		/// changes on the click rather than when the cell loses focus. During an intercepted click
		/// the edit is cancelled and mouse-up sets the values instead.
		/// </summary>
		private void OnCurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			if (IsCurrentCellDirty)
			{
				if (m_IgnoreCellMouseDown)
					CancelEdit();
				else
					CommitEdit(DataGridViewDataErrorContexts.Commit);
			}
			
		}

		/// <summary>
		/// Assumes row i shows BoundValue[i], which holds while columns are not sortable and rows
		/// cannot be added or deleted.
		/// </summary>
		private void SetReadonlyness()
		{
			for (var index = 0; index < BoundValue.Count; index++)
			{
				var grid = Rows[index];
				if (!BoundValue[index].Enabled)
				{
					((DataGridViewDisableCheckBoxCell)grid.Cells[CheckboxColumnName]).Enabled = false;
					foreach (var cell in grid.Cells)
					{
						DataGridViewTextBoxCell tbCell;
						if ((tbCell = cell as DataGridViewTextBoxCell) != null)
						{
							tbCell.Style.ForeColor = SystemColors.GrayText;
							tbCell.Style.SelectionForeColor = SystemColors.GrayText;
						}
					}
				}
				// Matches the initial table by the displayed table name and the model's owner.
				if (m_InitialTable != null && (string) grid.Cells["tableDataGridViewTextBoxColumn"].Value == m_InitialTable.Name &&
					BoundValue[index].ObjectId.Owner == m_InitialTable.Owner)
				{
					this.Select(index);
					this.ScrollTo(index);
				}
			}
		}
		public IList<TableDataConfigModel> BoundValue
		{
			get { return (IList<TableDataConfigModel>) DataSource; }
			set
			{
				// A null value is ignored and the previous data source stays bound.
				if(value != null)
				{
					DataSource = value;
					SetReadonlyness();
					// this has to be done as the width of the column once bound is set to 100 (?)
					m_SelectedColumn.Width = 30;
					Invalidate();
				}
					
			}
		}

		public DatabaseObjectId InitiallyHighlightedTable
		{
			set { m_InitialTable = value; }
		}

		private IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

	}
}
