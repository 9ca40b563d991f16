/*
 * Shows a wizard page that lists the objects picked for deployment and the objects they depend on
 * or that depend on them, and lets the user include all or individual dependencies. The
 * controller's DependenciesChanged event drives a full reload: the selected grid is refilled, then
 * the dependency list is split between a checkbox grid of deployable objects and a read-only grid
 * of ghost objects. The set of included dependencies is shared with the controller through
 * m_IncludedDeps, which row checkboxes add to and remove from. A custom header cell reads that set
 * and the count of deployable rows to draw a tri-state "select all" box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Ninject;
using ZalriLio.Compare.CommonUI.Interfaces.HelpService;
using ZalriLio.Compare.CommonUI.Interfaces.HelpTextService;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard;
using ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard;
using ZalriLio.SqlServer.SharedGUI.Model.Schema;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard
{
	internal sealed partial class SyncDependenciesPage : SyncPageBase
	{
		/// <summary>
		/// Source of the selected objects, the dependency map, ghost checks and the include flags;
		/// also raises the event that triggers reloads.
		/// </summary>
		private readonly ISynchronizationWizardController m_Controller;

		/// <summary>
		/// Number of rows in the dependent grid that carry a checkbox; the header compares the
		/// included count against it.
		/// </summary>
		private int m_AvailableDepsCount;
		private bool m_ColDepSelectReadOnly;
		/// <summary>
		/// Collection returned by the controller's IncludedDependencies at the last reload;
		/// checkbox edits add to and remove from it, and it stays null until the first reload.
		/// </summary>
		private ICollection<IDifferenceRow> m_IncludedDeps;

		public SyncDependenciesPage(ISynchronizationWizardController controller)
		{
			m_Controller = controller;
			// The [Inject] properties below are read later in this constructor, so injection must
			// run before them.
			ObjectFactory.Inject(this);
			InitializeComponent();
			m_InteractiveHelpAnchor.Location = new Point(m_SelectDeps.Right + 10, m_SelectDeps.Location.Y);
			m_InteractiveHelpAnchor.HelpText = HelpTextService.SyncWizardDepends;
			SetUpDataCols();
			SetUpController();
			// Column 0 is the include checkbox column; it is shown only when dependencies can be
			// deployed one by one.
			m_DependentObjectsGrid.Columns[0].Visible = ApplicationConfiguration.EnableIndividualDependencyDeployment;

			Int32 initialSplitterDistance;
			using (Graphics graphics = CreateGraphics())
			{
				// Scales a 200-pixel splitter position by screen DPI, e.g. at 144 DPI it becomes
				// 200 * 1.5 = 300.
				initialSplitterDistance = (Int32) (200d * (graphics.DpiX / 96d));
			}
			splitContainer1.SplitterDistance = initialSplitterDistance;
			tableLayoutPanel1.SendToBack();
		}

		[Inject]
		[System.Reflection.Obfuscation(Exclude = true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IHelpTextService HelpTextService { get; set; }

		[Inject]
		[System.Reflection.Obfuscation(Exclude = true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IApplicationConfiguration ApplicationConfiguration { get; set; }

		/// <summary>
		/// Counts only deployable dependencies, because ghost objects are placed in a separate
		/// grid.
		/// </summary>
		private int DependentObjectsCount
		{
			get { return m_DependentObjectsGrid.Rows.Count; }
		}

		public override HelpContextId HelpContextId
		{
			get { return HelpContextId.DependenciesPage; }
		}

		/// <summary>
		/// Swaps in custom cell types so rows built by the loaders render objects, links and
		/// include checkboxes, and gives the checkbox column the tri-state header.
		/// </summary>
		private void SetUpDataCols()
		{
			colSelectedObjects.CellTemplate = new DataGridViewObjectCell();
			colDepSelect.HeaderCell = new DataGridViewColDepSelectHeader(this);
			colDepSelect.CellTemplate = new DataGridViewIncludeDepCell();
			colDeps.CellTemplate = new DataGridViewObjectLinkCell();
			colDepSelect.HeaderCell.Value = string.Empty;
		}

		private void SetUpController()
		{
			m_Controller.DependenciesChanged += (a, b) => LoadDependencies();
		}

		/// <summary>
		/// Rebuilds the whole page from the controller each time its dependencies change.
		/// </summary>
		private void LoadDependencies()
		{
			m_SelectedObjectsGrid.SuspendLayout();
			m_SelectedObjectsGrid.Rows.Clear();
			var count = 0;
			// The array is sized from SelectedObjects.Count and filled in one pass so all rows go
			// in with a single AddRange.
			var rows = new DataGridViewRow[m_Controller.SelectedObjects.Count];
			foreach (var diffRow in m_Controller.SelectedObjects)
			{
				var row = (DataGridViewRow) m_SelectedObjectsGrid.RowTemplate.Clone();
				row.CreateCells(m_SelectedObjectsGrid, diffRow);
				rows[count++] = row;
			}
			m_SelectedObjectsGrid.Rows.AddRange(rows);

			// Fills both dependency grids and resets m_IncludedDeps and m_AvailableDepsCount
			// before the counts below are read.
			LoadDependencies(m_Controller);	
			
			if (ApplicationConfiguration.EnableIndividualDependencyDeployment)
			{
				// Applied from the checkbox's current state first; if the next line changes
				// Checked, the CheckedChanged handler applies it again with the new value.
				ColDepSelectReadOnly = m_SelectDeps.Checked;			
			}
			// Setting Checked raises CheckedChanged only when the value differs, and that handler
			// writes the same value back to the controller.
			m_SelectDeps.Checked = m_Controller.IncludeAllDependencies;
			colSelectedObjects.MinimumWidth = m_SelectedObjectsGrid.Width - 2;
			m_SelectedObjectsGrid.ResumeLayout();

		    m_NoDependenciesLabel.Visible = DependentObjectsCount == 0;
			m_SelectDeps.Enabled = DependentObjectsCount != 0;

			// With no ghost objects the ghost panel is hidden and the dependent grid is stretched
			// down by the gap to where the panel ended.
			if (m_GhostObjectsGrid.Rows.Count == 0)
			{
				m_GhostPanel.Visible = false;
				var newSize = m_DependentObjectsGrid.Size;
				newSize.Height += m_GhostPanel.Bottom - m_DependentObjectsGrid.Bottom;
				m_DependentObjectsGrid.Size = newSize;
			}
			else
			{
				SetObjectCount(m_GhostNumber, m_GhostNumberLabel, m_GhostObjectsGrid.Rows.Count);
				// The label texts are plural by default, so a count of exactly one swaps in the
				// singular wording.
				if (m_GhostObjectsGrid.Rows.Count == 1)
				{
					m_GhostNumberLabel.Text = "missing ghost object that cannot be deployed";
				}
			}
			SetObjectCount(m_SelectedNumber, m_SelectedNumberLabel, m_SelectedObjectsGrid.Rows.Count);
			if (m_SelectedObjectsGrid.Rows.Count == 1)
			{
				m_SelectedNumberLabel.Text = "object you selected for deployment";
			}
			SetObjectCount(m_DependenciesNumber, m_DependenciesNumberLabel, DependentObjectsCount);
			if (DependentObjectsCount == 1)
			{
				m_DependenciesNumberLabel.Text = "object that references or is referenced by the objects you selected";
			}

			var syncStepName = m_Controller.DependenciesToDisplay.Any() ? "Dependencies" : "No dependencies";
			// UpdateSyncSteps is called only when the step title actually changes between
			// "Dependencies" and "No dependencies".
			if (SyncStepName != syncStepName)
			{
				SyncStepName = syncStepName;
				m_Controller.UpdateSyncSteps();
			}
		}

		private void m_SelectDeps_CheckedChanged(object sender, EventArgs e)
		{						
			if (ApplicationConfiguration.EnableIndividualDependencyDeployment)
			{
				ColDepSelectReadOnly = m_SelectDeps.Checked;
			}			
			m_Controller.IncludeAllDependencies = m_SelectDeps.Checked;
		}
		
		/// <summary>
		/// Setting this rewrites every include checkbox: its value becomes true when individual
		/// deployment is enabled or "deploy all" is checked, and it is locked when the value is
		/// true; the column is then invalidated so the header redraws too.
		/// </summary>
		private bool ColDepSelectReadOnly
		{
			get { return m_ColDepSelectReadOnly; }
			set
			{
				m_ColDepSelectReadOnly = value;
				foreach (DataGridViewRow row in m_DependentObjectsGrid.Rows)
				{
					var includeDepCell = row.Cells[colDepSelect.Index] as DataGridViewIncludeDepCell;
					if (includeDepCell != null)
					{
						includeDepCell.Value = ApplicationConfiguration.EnableIndividualDependencyDeployment || m_SelectDeps.Checked;
						includeDepCell.ReadOnly = value;
					}
				}
				m_DependentObjectsGrid.InvalidateColumn(colDepSelect.Index);
			}
		}

		/// <summary>
		/// Link cell used when an object has more than five related objects; it keeps the list so a
		/// click can open it in a dialog.
		/// </summary>
		private sealed class DataGridViewDependenciesCell : DataGridViewLinkCell
		{
			public IList<IDifferenceRow> Dependencies { get; set; }
		}

		/// <summary>
		/// Builds one row per entry of DependenciesToDisplay; deployable rows get an include
		/// checkbox, the object cell and the related-objects cell, while ghost rows get only the
		/// last two, matching the ghost grid's two columns.
		/// </summary>
		private void LoadDependencies(ISynchronizationWizardController controller)
		{
			m_IncludedDeps = controller.IncludedDependencies;
			m_AvailableDepsCount = 0;
			this.SuspendLayout();
			m_DependentObjectsGrid.Rows.Clear();
			m_GhostObjectsGrid.Rows.Clear();
			var availableDependencies = new List<DataGridViewRow>();
			var ghostObjects = new List<DataGridViewRow>();
			foreach (var kvp in controller.DependenciesToDisplay)
			{
				var referencedCell = new DataGridViewObjectLinkCell
				{
					Value = kvp.Key
				};

				var dependencies = kvp.Value;
				DataGridViewCell dependenciesCell;
				// Above five related objects the cell shows a count such as "7 objects..." instead
				// of listing the names.
				if (dependencies.Count > 5)
				{
					dependenciesCell = new DataGridViewDependenciesCell
					{
						TrackVisitedState = false,
						Dependencies = dependencies,
						Value = string.Format("{0} objects...", dependencies.Count)
					};
				}
				else
				{
					var builder = new StringBuilder();
					foreach (var item in dependencies)
					{
						builder.Append(DifferenceUtils.GetFullyQualifiedName(item));
						builder.Append(", ");
					}
					if (builder.Length > 0)
					{
						// Drops the trailing ", " so names "a" and "b" read "a, b"; an empty list
						// shows "Unknown".
						builder.Length -= 2;
					}
					else
					{
						builder.Append("Unknown");
					}
					dependenciesCell = new DataGridViewTextBoxCell
					{
						Value = builder.ToString()
					};
				}

				var row = new DataGridViewRow();

				// ghost objects get no checkbox
				if (controller.IsGhostObject(kvp.Key))
				{
					ghostObjects.Add(row);
				}
				else
				{
					availableDependencies.Add(row);
					m_AvailableDepsCount++;
					row.Cells.Add(new DataGridViewIncludeDepCell
					{
						Difference = kvp.Key
					});
				}

				row.Cells.Add(referencedCell);
				row.Cells.Add(dependenciesCell);
			}

			// Adding rows raises RowsAdded, which sets each checkbox from m_IncludedDeps, so that
			// field must already be assigned above.
			m_DependentObjectsGrid.Rows.AddRange(availableDependencies.ToArray());
			m_GhostObjectsGrid.Rows.AddRange(ghostObjects.ToArray());
			ResumeLayout();
			Invalidate();
		}

		private sealed class DataGridViewColDepSelectHeader : DataGridViewColumnHeaderCell
		{
			private SyncDependenciesPage m_ParentPage;

			public DataGridViewColDepSelectHeader()
			{
			}

			public DataGridViewColDepSelectHeader(SyncDependenciesPage parent)
			{
				m_ParentPage = parent;
			}

			/// <summary>
			/// Header state: disabled-checked while locked, checked when the included non-ghost
			/// count reaches the deployable row count, mixed when some are included, unchecked when
			/// none are, e.g. 2 of 3 gives mixed.
			/// </summary>
			private CheckBoxState State
			{
				get
				{
					if (m_ParentPage != null)
					{
						if(m_ParentPage.ColDepSelectReadOnly)
						{
							return CheckBoxState.CheckedDisabled;
						}
						// Ghost objects have no checkbox, so they are not counted.
						var included = m_ParentPage.m_IncludedDeps.Count(d => !m_ParentPage.m_Controller.IsGhostObject(d));
						if (included >= m_ParentPage.m_AvailableDepsCount)
						{
							return CheckBoxState.CheckedNormal;
						}

						if (included > 0)
						{
							return CheckBoxState.MixedNormal;
						}

						return CheckBoxState.UncheckedNormal;
					}

					// A header built without a parent page draws as disabled and unchecked.
					return CheckBoxState.UncheckedDisabled;
				}
			}

			public override object Clone()
			{
				// The base clone does not copy the parent page, so it is copied here to keep the
				// header state working.
				var tb = (DataGridViewColDepSelectHeader)base.Clone();
				tb.m_ParentPage = m_ParentPage;
				return tb;
			}

			protected override void Paint(
				Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
				DataGridViewElementStates dataGridViewElementState, object value, object formattedValue,
				string errorText, DataGridViewCellStyle cellStyle,
				DataGridViewAdvancedBorderStyle advancedBorderStyle,
				DataGridViewPaintParts paintParts)
			{
				// Custom drawing happens only when rows exist and the foreground is requested; the
				// base draws everything except the foreground, then the glyph is centred, e.g.
				// width 20 and glyph 13 give an offset of (20 - 13 - 1) / 2 = 3.
				if (DataGridView != null && DataGridView.Rows.Count>0 &&
				    (paintParts & DataGridViewPaintParts.ContentForeground)
				    != 0)
				{
					base.Paint(graphics, clipBounds, cellBounds, rowIndex,
						dataGridViewElementState, value, formattedValue, errorText, cellStyle,
						advancedBorderStyle,
						paintParts & ~DataGridViewPaintParts.ContentForeground);
					var cbState = State;
					var size = CheckBoxRenderer.GetGlyphSize(graphics, cbState);
					var location = cellBounds.Location;
					location.Offset((cellBounds.Width - size.Width - 1) / 2,
						(cellBounds.Height - size.Height - 1) / 2 + 1);
					CheckBoxRenderer.DrawCheckBox(graphics, location, cbState);
				}
				else
				{
					base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState,
						value, formattedValue, errorText, cellStyle, advancedBorderStyle,
						paintParts);
				}
			}

			protected override void OnClick(DataGridViewCellEventArgs e)
			{
				if (!OwningColumn.ReadOnly)
				{
					// Only a fully checked header unchecks every row; an unchecked or mixed header
					// checks every row.
					if (State == CheckBoxState.CheckedNormal)
					{
						SetCellsValue(false);
					}
					else
					{
						SetCellsValue(true);
					}
				}
				base.OnClick(e);
			}

			private void SetCellsValue(bool value)
			{
				foreach (DataGridViewRow dataGridViewRow in DataGridView.Rows)
				{
					// Only cells of the include-checkbox type are set, which skips any row without
					// one.
					DataGridViewCell cell = dataGridViewRow.Cells[this.ColumnIndex];
					if (cell is DataGridViewIncludeDepCell)
					{
						cell.Value = value;
					}
				}
				// Commits the new values so the grid's CellValueChanged handler updates the
				// included set.
				DataGridView.EndEdit();
			}
		}

		private void m_DependentObjectsGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			DisplayGridDialogs((DataGridView) sender, e, colReferenced.Index, colDeps.Index);
            ForceDepsCellEndEdit(sender, e);
		}

		/// <summary>
		/// For the colReferenced column, opens the full list held by a many-objects cell, titled
		/// with the object from the column to its left; for the colDeps column, opens a diff of the
		/// object in that cell.
		/// </summary>
		private void DisplayGridDialogs(DataGridView grid, DataGridViewCellEventArgs e, int colReferencedIndex, int colDepsIndex)
		{
			if (e.RowIndex >= 0)
			{
				var row = grid.Rows.SharedRow(e.RowIndex);
				if (e.ColumnIndex == colReferencedIndex)
				{
					var cell = row.Cells[e.ColumnIndex] as DataGridViewDependenciesCell;
					if (cell != null)
					{
						using (var form = new DependenciesList(cell.Dependencies))
						{
							var difference = (IDifferenceRow) row.Cells[e.ColumnIndex - 1].Value;
							form.Text += DifferenceUtils.GetFullyQualifiedName(difference);
							form.ShowDialog(this);
						}
					}
				}
				else if (e.ColumnIndex == colDepsIndex)
				{
					var rowDiff = row.Cells[e.ColumnIndex].Value as ISchemaDifferenceRow;
					if (rowDiff != null)
					{
						using (var form = new DependencyObjectDiffForm(rowDiff))
						{
							form.ShowDialog(this);
						}
					}
				}
			}
		}

		private void m_DependentObjectsGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			// Reacts only to real data rows in the checkbox column, and only after a reload has
			// set m_IncludedDeps and when individual deployment is enabled.
			if (m_IncludedDeps != null && e.ColumnIndex == colDepSelect.Index && e.RowIndex >=0 && ApplicationConfiguration.EnableIndividualDependencyDeployment)
			{
				var cell = m_DependentObjectsGrid.Rows.SharedRow(e.RowIndex).Cells[e.ColumnIndex] as DataGridViewIncludeDepCell;
				if (cell != null)
				{
					if ((bool) cell.Value)
					{
						// The Contains check keeps the same difference from being added twice.
						if (!m_IncludedDeps.Contains(cell.Difference))
						{
							m_IncludedDeps.Add(cell.Difference);			
						}
					}
					else
					{
						m_IncludedDeps.Remove(cell.Difference);
					}					
				}

				// this will force a recalculation of the header checkbox
				m_DependentObjectsGrid.InvalidateCell(e.ColumnIndex, e.RowIndex);
				m_DependentObjectsGrid.InvalidateCell(e.ColumnIndex, -1);
			}
		}

		/// <summary>
		/// Each new row starts checked only if its difference is already in the included set.
		/// </summary>
		private void m_DependentObjectsGrid_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
		{
			if (m_IncludedDeps != null)
			{
				for (int i = e.RowIndex; i < e.RowIndex + e.RowCount; i++)
				{
					DataGridViewIncludeDepCell cell = (DataGridViewIncludeDepCell) m_DependentObjectsGrid.Rows[i].Cells[colDepSelect.Name];
					cell.Value = m_IncludedDeps.Contains(cell.Difference);
				}
			}
		}

		private void ForceDepsCellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex >= 0 && e.ColumnIndex == colDepSelect.Index)
			{
				// Since the cell has a checkbox, when it s clicked it will switch to editing mode. However the event only fires when it's
				// switched to non-editing mode, so invoke it manually here

				m_DependentObjectsGrid.EndEdit();
			}
		}
	}
}
