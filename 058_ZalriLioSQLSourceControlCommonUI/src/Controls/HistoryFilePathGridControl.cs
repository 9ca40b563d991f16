/*
 * Shows the files touched by one history change set as a read-only, single-selection grid of
 * action and path, sorted by path. Assigning BoundValue turns the dictionary into a sorted
 * ChangedPath list and sets it as DataSource. The DataSourceChanged handler then greys the rows
 * outside the sub path and passes the first in-sub-path row to Select and ScrollTo. Next, the
 * setter raises OnFilePathListLoaded with schema and data flags. Both flags are false when every
 * change lies in a pre- or post-deployment script folder. Selecting a row raises OnFilePathChanged
 * with that row's path and change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Linq;
	using ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid;
	using ZalriLio.SQLSourceControl.Engine.Utils;
	using Resources.CommonUI.UiStrings;
	using Path = System.IO.Path;

	internal class HistoryFilePathGridControl : DataGridView,
	                                            IBindTo<PathDictionary<HistoryChange>>
	{
		IContainer components;

		/// <summary>
		/// Resolved from the service locator when the control is constructed, before the
		/// constructor body runs. It supplies the folder names that IsPreOrPostChange tests for.
		/// </summary>
		readonly IPrePostScriptLocations m_PrePostScriptLocations = NinjectExtensions.ServiceLocator.Get<IPrePostScriptLocations>();

		/// <summary>
		/// Raised with the selected row's path and change each time a non-empty selection changes.
		/// </summary>
		internal event EventHandler<HistoryFilePathSelectionChangedEventArgs> OnFilePathChanged;
		/// <summary>
		/// Raised once per BoundValue assignment, after the new list has been bound.
		/// </summary>
		internal event EventHandler<HistoryFilePathListLoadedEventArgs> OnFilePathListLoaded;

		void InvokeOnFilePathListLoaded(bool hasSchemaChanges, bool hasDataChanges)
		{
			if (OnFilePathListLoaded != null)
				OnFilePathListLoaded(this, new HistoryFilePathListLoadedEventArgs(hasSchemaChanges, hasDataChanges));
		}

		void InvokeHistoryFilePathSelectionChanged(HistoryFilePathSelectionChangedEventArgs e)
		{
			if (OnFilePathChanged != null)
				OnFilePathChanged(this, e);
		}

		internal sealed class HistoryFilePathSelectionChangedEventArgs : EventArgs
		{
			internal string Path { get; private set; }
			internal HistoryChange HistoryChange { get; private set; }

			internal HistoryFilePathSelectionChangedEventArgs(string path, HistoryChange historyChange)
			{
				Path = path;
				HistoryChange = historyChange;
			}
		}

		internal sealed class HistoryFilePathListLoadedEventArgs : EventArgs
		{
			readonly bool m_HasSchemaChanges;
			readonly bool m_HasDataChanges;

			internal HistoryFilePathListLoadedEventArgs(bool hasSchemaChanges, bool hasDataChanges)
			{
				m_HasSchemaChanges = hasSchemaChanges;
				m_HasDataChanges = hasDataChanges;
			}

			internal bool HasSchemaChanges { get { return m_HasSchemaChanges; } }
			internal bool HasDataChanges { get { return m_HasDataChanges; } }
		}

		/// <summary>
		/// Row item for the grid. The two columns bind to the Action and Path property names, so
		/// renaming those properties breaks the binding.
		/// </summary>
		internal class ChangedPath
		{
			/// <summary>
			/// Builds one item per dictionary entry, using the key as the path, and sorts the items
			/// by path with culture-sensitive comparison. For example, "b.sql" then "a.sql" become
			/// "a.sql", "b.sql". An empty dictionary gives an empty list.
			/// </summary>
			internal static IList<ChangedPath> GetChangedPathList(PathDictionary<HistoryChange> historyChanges)
			{
				var changedPaths = new List<ChangedPath>(historyChanges.Select(kvp => new ChangedPath(kvp.Value, kvp.Key)));
				changedPaths.Sort((x, y) => x.Path.CompareTo(y.Path));
				return changedPaths;
			}

			readonly HistoryChange m_Action;
			readonly string m_Path;

			ChangedPath(HistoryChange action, string path)
			{
				m_Action = action;
				m_Path = path;
			}

			public bool InSubPath
			{
				get { return Action.InSubPath; }
			}

			public HistoryChange Action
			{
				get { return m_Action; }
			}

			public string Path
			{
				get { return m_Path; }
			}
		}

		readonly DataGridViewTextBoxColumn m_ActionColumn = new DataGridViewTextBoxColumn();
		readonly DataGridViewTextBoxColumn m_PathColumn = new DataGridViewTextBoxColumn();

		public HistoryFilePathGridControl()
		{
			InitializeComponent();

			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			AllowUserToResizeRows = false;
			// With auto generation off, only the two columns added below are shown, and InSubPath
			// gets no column of its own.
			AutoGenerateColumns = false;
			AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			BackgroundColor = SystemColors.Window;
			CausesValidation = false;
			CellBorderStyle = DataGridViewCellBorderStyle.None;
			ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Sunken;
			ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			DefaultCellStyle.SelectionBackColor = UIColors.HighlightColor;
			DefaultCellStyle.SelectionForeColor = SystemColors.WindowText;
			// Single selection means SelectedRows holds at most one row, which OnSelectionChanged
			// relies on.
			MultiSelect = false;
			RowTemplate.Height = 24;
			SelectionMode = DataGridViewSelectionMode.FullRowSelect;

			Columns.AddRange(new DataGridViewColumn[] { 
													  m_ActionColumn, 
													  m_PathColumn 
													  });
			DataSourceChanged += OnDataSourceChanged;
			SelectionChanged += OnSelectionChanged;

			// 
			// m_ActionColumn
			// 
			m_ActionColumn.CellTemplate = new HistoryGridChangeTypeCell();
			m_ActionColumn.DataPropertyName = "Action";
			// The path column keeps the default fill weight of 100, so in Fill mode the action
			// column gets 25/125 of the width, which is one fifth.
			m_ActionColumn.FillWeight = 25F;
			m_ActionColumn.HeaderText = UiStrings.HistoryGrid_ActionHeader;
			m_ActionColumn.Name = "actionDataGridViewTextBoxColumn";
			m_ActionColumn.ReadOnly = true;
			m_ActionColumn.SortMode = DataGridViewColumnSortMode.NotSortable;

			// 
			// m_PathColumn
			// 
			m_PathColumn.DataPropertyName = "Path";
			m_PathColumn.HeaderText = UiStrings.HistoryGrid_PathHeader;
			m_PathColumn.Name = "pathDataGridViewTextBoxColumn";
			m_PathColumn.ReadOnly = true;
			m_PathColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
		}

		void OnSelectionChanged(object sender, EventArgs e)
		{
			// Nothing is raised while the selection is empty, for example after a list with no
			// rows is bound.
			if (SelectedRows.Count == 0)
				return;

			// UpdatePathList sets DataSource to a ChangedPath list, so each bound row item casts
			// to ChangedPath.
			var path = (ChangedPath)SelectedRows[0].DataBoundItem;
			InvokeHistoryFilePathSelectionChanged(new HistoryFilePathSelectionChangedEventArgs(path.Path, path.Action));
		}

		public PathDictionary<HistoryChange> BoundValue
		{
			set
			{
				// Null is treated as no changes: the grid is emptied and both flags are reported
				// as false.
				if (value == null)
				{
					SetEmptyPathList();
					InvokeOnFilePathListLoaded(false, false);
					return;
				}

				UpdatePathList(value);

				// All returns true on an empty dictionary, so an empty change set also reports no
				// schema changes and no data changes.
				var isOnlyPreOrPostScript = value.All(pair => IsPreOrPostChange(pair.Value.RelativePathFromFolder));
				// Any change that is not a data change counts as a schema change; the flag is false
				// when every change lies in a pre- or post-deployment folder.
				var hasSchemaChanges = !isOnlyPreOrPostScript &&
				                       value.Any(pair =>
				                                 (pair.Value.BasicType != BasicHistoryChangeType.Data && !UiUtils.IsDataChange(pair.Value) || pair.Value.BasicType == BasicHistoryChangeType.PossibleRename) ||
				                                 pair.Value.BasicType == BasicHistoryChangeType.Dependant);

				// Data changes are decided by UiUtils.IsDataChange alone. One entry can therefore
				// count as both a schema change, for example a PossibleRename, and a data change.
				var hasDataChanges = !isOnlyPreOrPostScript &&
				                     value.Any(pair => UiUtils.IsDataChange(pair.Value));

				InvokeOnFilePathListLoaded(hasSchemaChanges, hasDataChanges);
			}
		}

		/// <summary>
		/// Matches only when the folder name is wrapped in separators of the same kind. For a
		/// folder F, "a\F\b.sql" and "a/F/b.sql" match, but "F\b.sql" and the mixed "a\F/b.sql" do
		/// not.
		/// </summary>
		bool IsPreOrPostChange(string relativePathFromFolder)
		{
			return relativePathFromFolder.Contains(Path.DirectorySeparatorChar + m_PrePostScriptLocations.PreScriptFolderName + Path.DirectorySeparatorChar) ||
			       relativePathFromFolder.Contains(Path.DirectorySeparatorChar + m_PrePostScriptLocations.PostScriptFolderName + Path.DirectorySeparatorChar) ||
			       relativePathFromFolder.Contains(Path.AltDirectorySeparatorChar + m_PrePostScriptLocations.PreScriptFolderName + Path.AltDirectorySeparatorChar) ||
			       relativePathFromFolder.Contains(Path.AltDirectorySeparatorChar + m_PrePostScriptLocations.PostScriptFolderName + Path.AltDirectorySeparatorChar);
		}

		void SetEmptyPathList()
		{
			UpdatePathList(new PathDictionary<HistoryChange>());
		}

		void UpdatePathList(PathDictionary<HistoryChange> changedPaths)
		{
			DataSource = ChangedPath.GetChangedPathList(changedPaths);
		}

		void OnDataSourceChanged(object sender, EventArgs e)
		{
			// A single style object is shared by every greyed row. Its selection fore colour is
			// the same grey, so greyed rows stay grey when selected.
			var subPathCellStyle = new DataGridViewCellStyle
			                       	{
			                       		ForeColor = UIColors.DisabledRowForeColor,
			                       		SelectionForeColor = UIColors.DisabledRowForeColor
			                       	};

			// Ensures that only the first in-sub-path row, in path order, is passed to Select and
			// ScrollTo.
			var hasRowBeenSelected = false;
			foreach (DataGridViewRow row in Rows)
			{
				var changedPath = (ChangedPath)row.DataBoundItem;

				// Rows inside the sub path keep the default style, and rows outside it get the
				// greyed style in the else branch.
				if (changedPath.InSubPath)
				{
					if (!hasRowBeenSelected)
					{
						this.Select(row);
						this.ScrollTo(row);
						hasRowBeenSelected = true;
					}
				}
				else
					row.DefaultCellStyle = subPathCellStyle;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Disposes the container created in InitializeComponent before the base grid releases
			// its own resources.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
		}
	}
}
