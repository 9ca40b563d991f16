/*
 * Shows the rows of one table's data comparison in a read-only DevExpress grid and lets the user
 * move between differences, search, sort, inspect cells and mark rows for inclusion. Populate
 * takes a reader from the difference row for the chosen DataRowType and builds m_ColumnData, whose
 * index always matches a grid column's AbsoluteIndex. Index 0 is the Include checkbox, 1 the
 * direction icon, and from 2 on come value columns: one per matching field, or a left and a right
 * column per non-matching field. The custom draw and style handlers colour each cell from that
 * list and from the next/previous highlight state. Arrow navigation and sorting run on a worker
 * thread through DoLongOperation; a request made while one is running is queued and started by the
 * finished handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Ninject;
using ZalriLio.Compare.CommonUI.Interfaces.ErrorService;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.Compare.CommonUI.Shared.Data;
using ZalriLio.Compare.CommonUI.Shared.Model.Data;
using ZalriLio.Compare.CommonUI.Shared.Model.Schema;
using ZalriLio.Honeycomb.Winforms;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.Honeycomb.Winforms.ScreenResolution;
using ScreenResolution = ZalriLio.Honeycomb.Winforms.ScreenResolution;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.Shared.Controls.Utils;
using ZalriLio.SqlServer.SharedGUI.Colors;
using ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Data.Adapters;
using ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Data.Rendering;
using ZalriLio.SqlServer.SharedGUI.Events;
using ZalriLio.SqlServer.SharedGUI.Forms.DifferenceViewer;
using ZalriLio.SqlServer.SharedGUI.Forms.MainForm;
using ZalriLio.SqlServer.SharedGUI.Images.DifferencesGridImages.GroupingImages;

namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Data
{
	public partial class TableViewControl : UserControl, ZalriLio.Legacy.ProgressTasks.ICancellable, ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation.IListener<ZalriLio.SqlServer.SharedGUI.Events.RowStateChanged>, ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation.IListener<ZalriLio.SqlServer.SharedGUI.Events.SelectedItemsChanged>
	{
		/// <summary>
		/// Raised with four flags telling listeners which moves are currently possible, in the
		/// order left, up, down, right.
		/// </summary>
		internal delegate void NavigationChangeEvent(bool enableLeft, bool enableUp, bool enableDown, bool enableRight);

		/// <summary>
		/// Text the viewer shows for a null cell value.
		/// </summary>
		internal const string NullString = "<NULL>";
		/// <summary>
		/// Upper bound for every column's starting width; CreateColumnData also stops widening a
		/// column once it reaches this value.
		/// </summary>
		private const int c_DefaultColWidth = 140;
		/// <summary>
		/// Only this many leading rows are measured when sizing columns, so a large result set does
		/// not slow Populate.
		/// </summary>
		private const int c_WidthDetectionRows = 50;
		private const int c_DefaultRowHeight = 19;
		/// <summary>
		/// Lower bound applied to every column's starting width, special columns included.
		/// </summary>
		private const int c_MinColWidth = 36;

		/// <summary>
		/// Set by CancelOperation, which the progress task calls through ICancellable; the
		/// navigation and search loops poll it, and DoLongOperation and Find reset it before they
		/// start.
		/// </summary>
		private bool m_Cancelled;
		/// <summary>
		/// One entry per grid column, looked up by GridColumn.AbsoluteIndex everywhere in this
		/// class; rebuilt by CreateColumnData on each Populate.
		/// </summary>
		private readonly List<ColumnData> m_ColumnData = new List<ColumnData>();
		/// <summary>
		/// Reader for the current row type; disposed on repopulate and in Dispose, and replaced by
		/// a new one when a sort is cancelled or fails.
		/// </summary>
		private ZalriLio.Compare.CommonUI.Shared.Model.Data.IReader m_CurrentReader;
		private ZalriLio.Compare.CommonUI.Shared.Model.Data.IDataDifferenceRow m_DataObjectDifference;
		private readonly ColumnHidingHelper m_ColumnHidingHelper = new ColumnHidingHelper();
		/// <summary>
		/// True from DoAsyncSort until the worker finishes or throws; it makes those handlers
		/// refresh the grid instead of draining the navigation queue, and header clicks are ignored
		/// while it is set.
		/// </summary>
		private bool m_DoingSort;
		/// <summary>
		/// When true, the cell to the right of the highlighted column is highlighted as well, which
		/// for a non-matching field is its right-hand column.
		/// </summary>
		private bool m_NextPreviousHighlightGridCellPair;
		private int m_NextPreviousHighlightGridColumn = -1;
		/// <summary>
		/// Row handle of the last next/previous result, or -1 when there is no highlight;
		/// RaiseNavigationChanged with clearHighlight resets all four highlight fields.
		/// </summary>
		private int m_NextPreviousHighlightGridRowHandle = -1;
		/// <summary>
		/// When true the whole highlighted row is coloured instead of a single cell; set for
		/// MatchCount and Similar rows, which have no cell-level differences to point at.
		/// </summary>
		private bool m_NextPreviousHighlightRow;
		private ZalriLio.Compare.CommonUI.Shared.Data.DataRowType m_ResultsStoreType;
		/// <summary>
		/// Sort direction remembered per grid column, used to cycle a column's order on repeated
		/// header clicks.
		/// </summary>
		private readonly Dictionary<GridColumn, ColumnSortOrder> m_CurrentColumnSortOrders = new Dictionary<GridColumn, ColumnSortOrder>();
		/// <summary>
		/// Ordered sort keys; a click without Shift starts a new list, a Shift-click adds to or
		/// updates it.
		/// </summary>
		private List<GridColumnSortInfo> m_GridSortActions = new List<GridColumnSortInfo>();
		private ZalriLio.Compare.CommonUI.Shared.Data.IRowLevelSelections m_RowsIncluded;
		/// <summary>
		/// Navigation moves requested while a worker task is running; always read and written under
		/// lock(this).
		/// </summary>
		private Queue<ProgressTaskMethod> m_NavigationQueue = new Queue<ProgressTaskMethod>();
		/// <summary>
		/// Created on first use by CheckCreateViewer and reused afterwards.
		/// </summary>
		private Viewer m_Viewer;

		private System.ComponentModel.IContainer components;
		private DevExpress.XtraEditors.PanelControl m_LowerPanel;
		private ZalriLio.Shared.Controls.InLineProgressBar m_InLineProgressBar;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel m_progressPanel;
		private DevExpress.XtraEditors.PanelControl panelControl2;
		private System.Windows.Forms.Timer m_ProgressBarTimer;
		private ZalriLio.Shared.Controls.TextBoxControls.IncrementalSearch m_incrementalSearch;
		private DevExpress.XtraGrid.GridControl m_Grid;
		private DevExpress.XtraGrid.Views.Grid.GridView m_GridView;
		private System.Windows.Forms.ContextMenuStrip m_ContextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem findToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showViewerToolStripMenuItem;
		private System.Windows.Forms.Panel m_BorderPanel;

		/// <summary>
		/// Set by ObjectFactory.Inject in the constructor; supplies the ShowIdenticalColumns
		/// setting applied at the end of Populate.
		/// </summary>
		[Inject]
		[Obfuscation(Exclude=true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ZalriLio.Compare.CommonUI.Interfaces.SettingsService.IDataDifferencesSettingsService DataDifferencesSettingsService { get; set; }

		/// <summary>
		/// Set by injection; used to report exceptions thrown by the worker thread.
		/// </summary>
		[Inject]
		[Obfuscation(Exclude=true)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ZalriLio.Compare.CommonUI.Interfaces.ErrorService.IErrorService ErrorService { get; set; }
		/// <summary>
		/// Set by injection; carries the include-state messages sent by ToggleIncludeRows.
		/// </summary>
		[Inject]
		[Obfuscation(Exclude=true)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation.IEventAggregator EventAggregator { get; set; }

		/// <summary>
		/// Set by injection; owns the lazily created viewer window.
		/// </summary>
		[Inject]
		[Obfuscation(Exclude=true)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ZalriLio.SqlServer.SharedGUI.Forms.MainForm.IMainForm MainForm { get; set; }

		/// <summary>
		/// Padding of the panel that surrounds the grid, so the panel's back colour shows as a
		/// border of this width.
		/// </summary>
		public Padding BorderSize { set => m_BorderPanel.Padding = value;
	}
		public Color BorderColor { set => m_BorderPanel.BackColor = value; }

		/// <summary>
		/// Supplies unbound column values: each item in the adapter's list is a CellAdapter, and
		/// GetCellViewModel turns it into the cell object that the style, draw and search code
		/// tests by type.
		/// </summary>
		private void GridViewOnCustomUnboundColumnData(object sender, CustomColumnDataEventArgs args)
		{
		    var source = ((GridView)sender).DataSource;
		    var row = (DataReaderAdapter.CellAdapter)((System.Collections.IList)source)[args.ListSourceRowIndex];
		    args.Value = row.GetCellViewModel(args.Column);
		}

	    public void CancelOperation()
		{
			m_Cancelled = true;
		}

		public StatusEventHandler Status { get; set; }

		/// <summary>
		/// Include state changed somewhere, so the rows are repainted to redraw their checkboxes;
		/// no data is reloaded.
		/// </summary>
		public void OnNext(RowStateChanged rsc)
		{
			m_GridView.InvalidateRows();
		}

		/// <summary>
		/// Same repaint as for RowStateChanged, since selection changes also alter the checkbox
		/// state.
		/// </summary>
		public void OnNext(SelectedItemsChanged message)
		{
			m_GridView.InvalidateRows();
		}

		internal event NavigationChangeEvent NavigationChanged;

		/// <summary>
		/// Grows a rectangle by the margin on every side, for example (10,10,50,20) with margin 1
		/// becomes (9,9,52,22), so custom fills also cover the grid lines around a cell.
		/// </summary>
		private static Rectangle InflateArea(Rectangle bounds, int margin = 1)
		{
			var area = bounds;
			area.Inflate(margin, margin);

			return area;
		}

		/// <summary>
		/// A 13 by 13 box scaled for the screen DPI and centred in the cell; both the checkbox
		/// drawing and the click hit-test use it, so a click counts only where the box is drawn.
		/// </summary>
		private static Rectangle CheckboxTarget(Rectangle cell)
		{
			var checkboxTreeWalkSize = new Size(ScreenResolution.DpiConversions.Scale(13), ScreenResolution.DpiConversions.Scale(13));
			return cell.CentredRectangle(checkboxTreeWalkSize);
		}

		/// <summary>
		/// Only these five row types have a reader; any other value, such as AllDifferent, throws.
		/// m_DataObjectDifference must already be set.
		/// </summary>
		private void CreateResultsStoreReader()
		{
			switch (m_ResultsStoreType)
			{
				case DataRowType.MatchCount:
				case DataRowType.Unique:
				case DataRowType.Similar:
				case DataRowType.Unknown:
				case DataRowType.All:
					m_CurrentReader = m_DataObjectDifference.GetReader(m_ResultsStoreType);
					break;
				default:
					throw new ArgumentException("Unknown Enum value");
			}
		}

		private void CheckCreateViewer()
		{
			if (m_Viewer == null)
			{
				m_Viewer = new Viewer();
		        // The main form owns the viewer so it stays with that window.
		        MainForm.AddOwnedForm(m_Viewer);
			}
		}

		/// <summary>
		/// True only when the focused column is a value column and the focused row handle lies
		/// inside the reader's rows; columnData may be set even when the row check then fails.
		/// </summary>
		private bool CanShowViewerForFocusedCell(out ValueColumnData columnData)
		{
			columnData = null;
			if (m_GridView.FocusedColumn == null)
				return false;
			columnData = m_ColumnData[m_GridView.FocusedColumn.AbsoluteIndex] as ValueColumnData;
			if (columnData == null)
				return false;
			var rowIndex = m_GridView.FocusedRowHandle;
			if (rowIndex < 0 || rowIndex >= m_CurrentReader.RowCount)
				return false;
			return true;
		}

		/// <summary>
		/// Fills the viewer from the focused cell. A row that is not Unique, or a field that
		/// matches on both sides, shows a single value; a Unique row on a non-matching field shows
		/// the left and right values side by side.
		/// </summary>
		private void ShowViewerForFocusedCell()
		{
			ValueColumnData columnData;
			if (!CanShowViewerForFocusedCell(out columnData))
				return;
			try
			{
				CheckCreateViewer();

				var rowReader = m_CurrentReader.GetRow(m_GridView.FocusedRowHandle);
				var columnField = columnData.Field;
				// Single-value path: the left value is preferred and the right one is used only
				// when the left is Missing.
				if (rowReader.Type != DataRowType.Unique || columnField.Matching)
				{
					var isLeft = true;
					var type = rowReader.GetCellLDatatype(columnField.OrdinalInResultsLeft);

					if (type == CellDatatype.Missing)
					{
						isLeft = false;
						type = rowReader.GetCellRDatatype(columnField.OrdinalInResultsRight);
					}

					switch (type)
					{
						case CellDatatype.Missing:
							m_Viewer.ShowMissing();
							break;
						case CellDatatype.Null:
							m_Viewer.ShowAsText(NullString);
							break;
						case CellDatatype.Binary:
							var data = isLeft ? rowReader.GetCellLBinaryData(columnField.OrdinalInResultsLeft) : rowReader.GetCellRBinaryData(columnField.OrdinalInResultsRight);
							m_Viewer.ShowAsBinary(data);
							break;
						// Any remaining datatype is read as a string.
						default:
							var value = isLeft ? rowReader.GetCellLValue(columnField.OrdinalInResultsLeft) : rowReader.GetCellRValue(columnField.OrdinalInResultsRight);
							m_Viewer.ShowAsText(value);
							break;
					}
					return;
				}
				
				// Two-value path for a Unique row whose field differs in name between the sides.
				var column1Type = rowReader.GetCellLDatatype(columnField.OrdinalInResultsLeft);
				var column2Type = rowReader.GetCellRDatatype(columnField.OrdinalInResultsRight);

				// A binary comparison is used when at least one side is binary and the other is
				// binary or null; a null side is passed to the viewer as null data.
				if ((column1Type == CellDatatype.Binary && column2Type == CellDatatype.Binary) ||
					(column1Type == CellDatatype.Null && column2Type == CellDatatype.Binary) ||
					(column1Type == CellDatatype.Binary && column2Type == CellDatatype.Null))
				{
					//both binary, or one is binary and the other null
					var value1 = column1Type == CellDatatype.Null ? null : rowReader.GetCellLBinaryData(columnField.OrdinalInResultsLeft);
					var value2 = column2Type == CellDatatype.Null ? null : rowReader.GetCellRBinaryData(columnField.OrdinalInResultsRight);
					m_Viewer.ShowAsBinary(value1, value2);
				}
				else
				{
					// Datatypes not handled by these switches leave their value null.
					string value1 = null, value2 = null;
					switch (column1Type)
					{
						case (CellDatatype.Missing):
							value1 = string.Empty;
							break;
						case (CellDatatype.String):
							value1 = rowReader.GetCellLValue(columnField.OrdinalInResultsLeft);
							break;
						case (CellDatatype.Null):
							value1 = NullString;
							break;
					}
					switch (column2Type)
					{
						case (CellDatatype.Missing):
							value2 = string.Empty;
							break;
						case (CellDatatype.String):
							value2 = rowReader.GetCellRValue(columnField.OrdinalInResultsRight);
							break;
						case (CellDatatype.Null):
							value2 = NullString;
							break;
					}
					m_Viewer.ShowAsText(value1, value2);
				}
			}
			catch (OutOfMemoryException)
			{
				MessageBox.Show("The system reported there was not enough memory while trying to show field.");
			}
		}

		/// <summary>
		/// Builds the column list and starting widths. Header text is measured with the grid font,
		/// then the first rows widen value columns that are still under the default width. For
		/// fields A (matching) and B (non-matching) the list becomes Include, Icon, A, B left, B
		/// right.
		/// </summary>
		private void CreateColumnData()
		{
			using var g = m_Grid.CreateGraphics();
            m_ColumnData.Clear();
			m_ColumnData.Add(new SpecialColumnData("Include", HeaderType.Include, Header.MeasureColHeaderNoIcon(g, m_Grid.Font, "Include").Width));
			m_ColumnData.Add(new SpecialColumnData(string.Empty, HeaderType.Icon, Header.MeasureIconColHeader(c_DefaultRowHeight).Width));
			foreach (var field in m_DataObjectDifference.Fields)
			{
				var col = new ValueColumnData(field.LColumnName, field, true, Header.MeasureColHeaderWithIcon(g, m_Grid.Font, field.LColumnName).Width);
				col.SetHeaderColors(m_ResultsStoreType, m_DataObjectDifference);
				m_ColumnData.Add(col);
				if (!field.Matching)
				{
					var col2 = new ValueColumnData(field.RColumnName, field, false, Header.MeasureColHeaderWithIcon(g, m_Grid.Font, field.RColumnName).Width);
					col2.SetHeaderColors(m_ResultsStoreType, m_DataObjectDifference);
					m_ColumnData.Add(col2);
				}
			}

			// Measuring stops at the reader's last row or after c_WidthDetectionRows rows,
			// whichever comes first.
			for (var x = 0; x < c_WidthDetectionRows; x++)
			{
				if (m_CurrentReader.RowCount <= x)
					break;

				// Stays true only if every value column already reached the default width, which
				// ends the measuring early.
				var resizeNecessary = true;
				var resultsRow = m_CurrentReader.GetSummaryRow(x);
				foreach (var colData in m_ColumnData.OfType<ValueColumnData>())
				{
					if (colData.Field == null)
						continue;

					if (colData.DesiredWidth >= c_DefaultColWidth)
						continue;

					resizeNecessary = false;
					// The measured width is limited by c_DefaultColWidth, and a column only ever
					// grows here.
					var len = MeasureDisplayString.Measure(g, m_Grid.Font, resultsRow, colData.Field.Matching, colData.InLeft, colData.Field.OrdinalInResultsLeft, colData.Field.OrdinalInResultsRight, c_DefaultColWidth).Width;
					if (len > colData.DesiredWidth)
						colData.DesiredWidth = len;
				}
				if (resizeNecessary)
					break;
			}

			// cap the size just in case.
			foreach (var cd in m_ColumnData)
			{
				// Clamps every width into 36..140: a measured 20 becomes 36 and 200 becomes 140.
				if (cd.DesiredWidth > c_DefaultColWidth)
					cd.DesiredWidth = c_DefaultColWidth;
				else if (cd.DesiredWidth < c_MinColWidth)
					cd.DesiredWidth = c_MinColWidth;
			}
		}

		/// <summary>
		/// Runs when the worker task ends, marshalled to the UI thread. After a sort it refreshes
		/// the grid; otherwise it starts the next queued navigation, or drops the whole queue if
		/// the last task was cancelled or failed.
		/// </summary>
		private void m_InLineProgressBar_WorkerThreadFinishedEvent(object sender, WorkerThreadFinishedEventArgs eventArgs)
		{
			if (InvokeRequired)
				BeginInvoke(new WorkerThreadFinishedEvent(m_InLineProgressBar_WorkerThreadFinishedEvent), sender,
					eventArgs);
			else
			{
				m_ProgressBarTimer.Stop();
				m_LowerPanel.Hide();
				m_InLineProgressBar.Hide();
                if (m_DoingSort)
				{
					m_DoingSort = false;
					// After a cancelled or failed sort the reader's row order is not relied on, so
					// a new reader replaces it.
					if (eventArgs.TasksState == ProgressExecState.Cancelled ||
						eventArgs.TasksState == ProgressExecState.Errored ||
						eventArgs.TasksState == ProgressExecState.ErroredCancelling)
						CreateResultsStoreReader();
					// Rebinds so the grid reads the rows in their new order.
					m_Grid.RefreshDataSource();
                    m_GridView.ClearSelection();
                    // The old highlight is cleared because its row handle may now point at a
                    // different row.
                    RaiseNavigationChanged(true);
                }
                else
				{
					// Same lock as DoLongOperation, so a move cannot be queued while the queue is
					// being drained.
					lock (this)
					{
						// another operation to do
						if (m_NavigationQueue.Count > 0)
						{
							// first check for cancelled or errored. if so wipe the queue.
							if (eventArgs.TasksState == ProgressExecState.Cancelled ||
								eventArgs.TasksState == ProgressExecState.Errored ||
								eventArgs.TasksState == ProgressExecState.ErroredCancelling)
							{
								m_NavigationQueue.Clear();
							}
							else
							{
								var method = m_NavigationQueue.Dequeue();
								DoLongOperation(method);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Reports the worker's exception, then resets: a failed sort gets a new reader and a
		/// refresh, and any other failure clears the pending navigation moves.
		/// </summary>
		private void m_InLineProgressBar_WorkerThreadExceptionEvent(object sender, WorkerThreadExceptionEventArgs eventArgs)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new WorkerThreadExceptionEvent(m_InLineProgressBar_WorkerThreadExceptionEvent), sender, eventArgs);
				return;
			}

		    ErrorService.DisplayError("An error occured, the message from the engine was " + eventArgs.WorkerException.Message);

			if (m_DoingSort)
			{
				m_DoingSort = false;
				CreateResultsStoreReader();
				m_Grid.RefreshDataSource();
			}
			else
			{
				lock (this)
				{
					// clear the actions
					m_NavigationQueue.Clear();
				}
			}
			m_ProgressBarTimer.Stop();
			m_LowerPanel.Hide();
			m_InLineProgressBar.Hide();
		}

		/// <summary>
		/// The timer runs 1000 ms after a task starts, so the progress bar only appears for tasks
		/// still running by then.
		/// </summary>
		private void m_ProgressBarTimer_Tick(object sender, EventArgs e)
		{
			if (m_InLineProgressBar.StateOfTasks == ProgressExecState.WorkerThreadRunning)
			{
				m_LowerPanel.Show();
				m_InLineProgressBar.Show();
			}
		}

		/// <summary>
		/// Takes a text string and attempts to find it in the grid starting from the current grid focus.
		/// </summary>
		/// <param name="down">if true we search down for the find string else we search up for the find string.</param>
		/// <param name="textToFind">The string to find in the grid.</param>
		/// <returns>true if we find it else false</returns>
		private bool Find(bool down, string textToFind)
		{
			// Search starts in the focused row at the column after the focused one, then continues
			// row by row; at either end of the table the user is asked whether to wrap. With rows
			// 0..9, searching down from row 7 checks 7, 8, 9, asks, then 0..7, and only after row
			// 7 fails a second time reports that nothing was found.
			m_Cancelled = false;
			var resultCount = m_CurrentReader.RowCount;
            if (resultCount == 0)
				return false;

            var workingRowNum = m_GridView.FocusedRowHandle;
			var startItemNum = workingRowNum;
            bool haveLoopedAroundToEndOfArray = false;
			bool searchedWholeTable = false;
            // -1 when no column is focused, which makes SearchRow start at the edge of the row.
            int actualResultIndex = m_GridView.FocusedColumn?.AbsoluteIndex ?? -1;

			while (!SearchRow(workingRowNum, textToFind, down, ref actualResultIndex))
			{
				if (m_Cancelled)
					return false;

				if (haveLoopedAroundToEndOfArray && workingRowNum == startItemNum)
					searchedWholeTable = true;

				workingRowNum += down ? 1 : -1;
				if (searchedWholeTable)
				{
					MessageBox.Show("Could not find any instances of the search string", SQLApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return false;
				}
				if (workingRowNum < 0)
				{
					var response = MessageBox.Show("Search has reached the start of the table. Do you want to continue from the end?", SQLApplication.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (response != DialogResult.Yes)
						return false;

					workingRowNum = resultCount-1;
					haveLoopedAroundToEndOfArray = true;
				}
				else if (workingRowNum >= resultCount)
				{
					var response = MessageBox.Show("Search has reached the end of the table. Do you want to continue from the start?", SQLApplication.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (response != DialogResult.Yes)
						return false;

                    workingRowNum = 0;
                    haveLoopedAroundToEndOfArray = true;
				}
			}

			// The match is shown with the same selection and focus code the navigation uses,
			// highlighting just the one cell.
			SelectNextPreviousGridRow(workingRowNum, actualResultIndex, false, false);
			return true;
        }

		/// <summary>
		/// Looks for the text in one row, stepping through value columns only (index 2 and up);
		/// columns 0 and 1 are never searched. gridColumn at or below 0 means start from the row's
		/// edge, otherwise start one column past it: down from column 3 in a six-column grid checks
		/// 4 and 5. On a hit gridColumn is set to the matching column; on a miss it becomes -1 so
		/// the next row starts from its edge.
		/// </summary>
		private bool SearchRow(int rowHandle, string find, bool down, ref int gridColumn)
		{
			var nextcol = down ? 1 : -1;

			int gridColNumToSearchFrom;
			if(gridColumn<=0)
				gridColNumToSearchFrom = down ? 2 : m_ColumnData.Count - 1;
			else
				gridColNumToSearchFrom = gridColumn + nextcol;

			while (gridColNumToSearchFrom >= 2 && gridColNumToSearchFrom < m_ColumnData.Count)
			{
				// Only cells with a non-null display value are compared, case-insensitively with
				// invariant culture rules, so null cells never match.
				if(m_GridView.GetRowCellValue(rowHandle, m_GridView.Columns[gridColNumToSearchFrom]) is DataReaderAdapter.CellValueData cv)
				{
					var cell = cv.Value;
					if (cell != null)
					{
						if (cell.IndexOf(find, StringComparison.InvariantCultureIgnoreCase) >= 0)
						{
							gridColumn = gridColNumToSearchFrom;
							return true;
						}
					}
				}
				gridColNumToSearchFrom += nextcol;
			}
			gridColumn = -1;
			return false;
		}

	    public void ShowOrHideIdenticalColumns(bool show)
	    {
            m_ColumnHidingHelper.ShowOrHideIdenticalColumns(show, m_GridView.Columns, m_ColumnData, m_ResultsStoreType);
	    }

        /// <summary>
        /// Rebinds the grid to a new difference row. Any running worker task is cancelled first and
        /// the grid is updated in one batch. A null difference row returns early, leaving the
        /// current grid bound, though the finally block still ends the update and applies the
        /// identical-columns setting.
        /// </summary>
        public void Populate(IDataDifferenceRow dataDifferenceRow, IRowLevelSelections rowLevelSelection, DataRowType rt)
		{
			m_InLineProgressBar.CancelOperation();
			m_GridView.BeginUpdate();
			try
			{
			    m_ResultsStoreType = rt;
				m_DataObjectDifference = dataDifferenceRow;
				m_RowsIncluded = rowLevelSelection;
                if (m_DataObjectDifference == null)
					return;

			    if (m_CurrentReader != null)
				{
                    // The data source is detached before the old reader is disposed so the grid
                    // never reads from a disposed reader.
                    m_Grid.DataSource = null;
					m_CurrentReader.Dispose();
					m_GridView.Columns.Clear();
					m_CurrentReader = null;
				}

				// Determine which data store in the object store to use based on the display type.
				CreateResultsStoreReader();

                // Clears the previous table's highlight and refreshes the navigation buttons for
                // the new data.
                RaiseNavigationChanged(true);

				CreateColumnData();

				// check whether the fixed columns fit into half of the grid
				var fixColLength = m_ColumnData.Where(cd => cd.FixColumn).Sum(cd=>cd.DesiredWidth);
				var enoughRoom = (fixColLength <= m_Grid.Width / 2);

				m_ColumnHidingHelper.BuildOriginalIndexForColumn(enoughRoom, m_ColumnData, m_GridView.Columns);

				// The grid must not read rows until both the columns and the reader are ready.
				m_Grid.DataSource = new DataReaderAdapter(m_ColumnData, m_CurrentReader);

				m_GridView.FocusedColumn = null;
				m_GridView.ClearSelection();
			}
			finally
			{
				m_GridView.EndUpdate();
                // Applied after EndUpdate and on every exit path, including the early return for a
                // null difference row.
                ShowOrHideIdenticalColumns(DataDifferencesSettingsService.ShowIdenticalColumns);
			}
		}

		[Category("Search")]
		public event System.EventHandler SearchClosed;

		[Category("Search")]
		public event System.EventHandler SearchOpened;

		/// <summary>
		/// Shows or hides the search bar and raises SearchOpened or SearchClosed.
		/// </summary>
		public void ShowFind(bool show)
		{
			ShowFind(show, true);
		}

		/// <summary>
		/// Moves to the next difference, wrapping to the first row. The wait cursor covers only the
		/// queuing or starting of the task, because the search itself runs on the worker thread.
		/// </summary>
		public void GoRight()
		{
			UseWaitCursor = true;
			try
			{
				DoLongOperation(()=>GoToNextInRow(true));
			}
			finally
			{
				UseWaitCursor = false;
			}
		}

		/// <summary>
		/// Moves to the previous difference, wrapping to the last row.
		/// </summary>
		public void GoLeft()
		{
			UseWaitCursor = true;
			try
			{
				DoLongOperation(() => GoToPreviousInRow(true));
			}
			finally
			{
				UseWaitCursor = false;
			}
		}

		/// <summary>
		/// Moves up the focused column without wrapping; reaching the top disables Up.
		/// </summary>
		public void GoUp()
		{
			UseWaitCursor = true;
			try
			{
				DoLongOperation(() => GoToPreviousInColumn(false));
			}
			finally
			{
				UseWaitCursor = false;
			}
			
		}

		/// <summary>
		/// Moves down the focused column without wrapping; reaching the bottom disables Down.
		/// </summary>
		public void GoDown()
		{
			UseWaitCursor = true;
			try
			{
				DoLongOperation(() => GoToNextInColumn(false));
			}
			finally
			{
				UseWaitCursor = false;
			}
		}

		/// <summary>
		/// Recomputes the navigation buttons without claiming that a column search reached an edge.
		/// </summary>
		public void RaiseNavigationChanged(bool clearHighlight)
		{
			RaiseNavigationChanged(false, false, clearHighlight);
		}

		/// <summary>
		/// noMoreInColUp and noMoreInColDown come from column searches that hit the top or bottom
		/// without wrapping. Everything is disabled when there are no rows, the type is Unknown, or
		/// there are no differences. MatchCount and Similar views allow only up and down, bounded
		/// by the focused row: row 0 of 5 gives up false and down true. Other views always allow
		/// left and right, and allow up and down only when the focused value column's field has
		/// differences.
		/// </summary>
		private void RaiseNavigationChanged(bool noMoreInColUp, bool noMoreInColDown, bool clearHighlight)
		{
			if (clearHighlight)
			{
				// The grid layout is refreshed only when a highlight actually existed, which
				// avoids a repaint on every focus change.
				var hadHighlight = m_NextPreviousHighlightGridRowHandle != -1;
				m_NextPreviousHighlightGridRowHandle = -1;
				m_NextPreviousHighlightGridColumn = -1;
				m_NextPreviousHighlightGridCellPair = false;
				m_NextPreviousHighlightRow = false;
				if (hadHighlight)
					m_GridView.LayoutChanged();
			}

			if (m_DataObjectDifference == null)
				return;

			var handler = NavigationChanged;
			if (handler == null)
				return;

			if (m_CurrentReader == null || m_CurrentReader.RowCount == 0 || m_ResultsStoreType == DataRowType.Unknown ||
				m_DataObjectDifference.DifferenceCount(DataRowType.AllDifferent) == 0)
			{
				handler(false, false, false, false);
				return;
			}

			if (m_ResultsStoreType == DataRowType.MatchCount || m_ResultsStoreType == DataRowType.Similar)
			{
				// whole rows only, so there is nothing to move to within a row
				handler(false,
					!noMoreInColUp && m_GridView.FocusedRowHandle > 0,
					!noMoreInColDown && m_GridView.FocusedRowHandle < m_CurrentReader.RowCount - 1,
					false);
				return;
			}

			var columnHasDifferences = false;
			ValueColumnData columnData = null;
			if (m_GridView.FocusedColumn != null)
				columnData = m_ColumnData[m_GridView.FocusedColumn.AbsoluteIndex] as ValueColumnData;
			if (columnData != null)
				columnHasDifferences = m_DataObjectDifference.DifferenceCount(columnData.Field) > 0;

			handler(true,
				columnHasDifferences && !noMoreInColUp && m_GridView.FocusedRowHandle > 0,
				columnHasDifferences && !noMoreInColDown && m_GridView.FocusedRowHandle < m_CurrentReader.RowCount - 1,
				true);
		}

		/// <summary>
		/// Steps the bar once per row examined and shows whole percentages by integer division, for
		/// example value 3 of 8 gives 37%; the label is rewritten only when the text changes.
		/// </summary>
		private void IncrementProgress()
		{
			m_InLineProgressBar.ProgressBar.Increment(1);
			var percentage = string.Format("{0}%", m_InLineProgressBar.ProgressBar.Value * 100 / m_InLineProgressBar.ProgressBar.Maximum);
			if (!percentage.Equals(m_InLineProgressBar.PercentageLabel.Text))
				m_InLineProgressBar.PercentageLabel.Text = percentage;
		}

		/// <summary>
		/// Starts a move or sort as a single progress task with this control as its cancellation
		/// target. If a task is starting, running or cancelling after an error, the method is
		/// queued instead and the finished handler runs it later.
		/// </summary>
		private void DoLongOperation(ProgressTaskMethod method)
		{
			lock (this)
			{
				var state = m_InLineProgressBar.StateOfTasks;
				if (state == ProgressExecState.WorkerThreadStarting ||
					state == ProgressExecState.WorkerThreadRunning ||
					state == ProgressExecState.ErroredCancelling)
				{
					// an operation is still running, run this one when it has finished
					m_NavigationQueue.Enqueue(method);
					return;
				}

				m_Cancelled = false;
				m_InLineProgressBar.ExecuteTasks(new[] { new ProgressTask(method, this) });
				m_ProgressBarTimer.Start();
			}
		}

		/// <summary>
		/// Reports to the search bar whether the text was found going down.
		/// </summary>
		private void m_incrementalSearch_SearchForNext(object sender, ZalriLio.Shared.Controls.TextBoxControls.SearchEventArgs e)
		{
			e.Found = Find(true, e.SearchString);
		}

		/// <summary>
		/// Same as SearchForNext but searching up.
		/// </summary>
		private void m_incrementalSearch_SearchForPrevious(object sender, ZalriLio.Shared.Controls.TextBoxControls.SearchEventArgs e)
		{
			e.Found = Find(false, e.SearchString);
		}

		private void m_incrementalSearch_Close(object sender, System.EventArgs e)
		{
            SearchClosed?.Invoke(sender, e);
        }

		/// <summary>
		/// Go to the next different field in this row
		/// </summary>
		/// <param name="wrap">wrap to the first element if at the last element</param>
		private void GoToNextInRow(bool wrap)
		{
			// Finds the next differing cell to the right, continuing through the following rows.
			// Unique rows are scanned for value cells flagged Different on left-side columns,
			// which include matching fields; MatchCount and Similar rows are taken as a whole,
			// except the starting row. The highlight marks a pair so a non-matching field's
			// right-hand column is coloured too.
			if (m_CurrentReader.RowCount == 0)
				return;

			var startRow = m_GridView.FocusedRowHandle;
			var currRow = startRow;

			// No focused column starts at index 2, so its first check is column 3; a focused
			// Include or Icon column starts at 1, so the check begins at the first value column.
			var currCol = m_GridView.FocusedColumn == null ? 2 : m_GridView.FocusedColumn.AbsoluteIndex < 2 ? 1 : m_GridView.FocusedColumn.AbsoluteIndex;
			var loopedRound = false;

			// One progress step per row, so a full wrap fills the bar.
			m_InLineProgressBar.ProgressBar.Maximum = m_CurrentReader.RowCount;
			
			while (true)
			{
				if (m_Cancelled)
					break;
				IncrementProgress();

				// Column 0 always holds a CellData, whose Type gives the row kind; any other value
				// ends the search.
				if(m_GridView.GetRowCellValue(currRow, m_GridView.Columns[0]) is not DataReaderAdapter.CellData value) 
					break;

				if (value.Type == DataRowType.Unique)
				{
					for (var i = currCol + 1; i < m_ColumnData.Count; i++)
					{
						if (m_ColumnData[i] is not ValueColumnData colData || !colData.InLeft)
							continue;

						if(m_GridView.GetRowCellValue(currRow, m_GridView.Columns[i]) is DataReaderAdapter.CellValueData cv)
						{
							if (cv.Different)
							{
								SelectNextPreviousGridRow(currRow, i, true, false);
								return;
							}
						}
					}
				}
				else if (currRow != startRow)
				{
					if (value.Type == DataRowType.MatchCount || value.Type == DataRowType.Similar)
					{
						// nothing to search, go straight to row
						SelectNextPreviousGridRow(currRow, 2, false, true);
						return;
					}
				}

				currRow++;
				// Rows after the first are scanned from their first value column.
				currCol = 1;

				// After wrapping, passing the start row means every row was checked.
				if (loopedRound && currRow > startRow)
					break;

				if (currRow >= m_CurrentReader.RowCount) //wrap around
				{
					if (!wrap)
						break;
					currRow = 0;
					loopedRound = true;
				}
			}
		}

		/// <summary>
		/// Go to the previous different field in this row
		/// </summary>
		/// <param name="wrap">wrap to the last element if at the first element</param>
		private void GoToPreviousInRow(bool wrap)
		{
			// Mirror of GoToNextInRow, scanning leftwards through the columns and upwards through
			// the rows.
			if (m_CurrentReader.RowCount == 0)
				return;

			var startRow = m_GridView.FocusedRowHandle;
			var currRow = startRow;

			// A focused value column scans from its left neighbour; with Include or Icon focused
			// the scan starts at the last column; with nothing focused it starts at 2, which
			// leaves nothing to check in that row.
			var currCol = m_GridView.FocusedColumn == null ? 2 : m_GridView.FocusedColumn.AbsoluteIndex >= 2 ? m_GridView.FocusedColumn.AbsoluteIndex : m_ColumnData.Count;
			var loopedRound = false;

			m_InLineProgressBar.ProgressBar.Maximum = m_CurrentReader.RowCount;

			while (true)
			{
				if (m_Cancelled)
					break;
				IncrementProgress();

				if (m_GridView.GetRowCellValue(currRow, m_GridView.Columns[0]) is not DataReaderAdapter.CellData value)
					break;

				if (value.Type == DataRowType.Unique)
				{
					for (var i = currCol - 1; i >= 2; i--)
					{
						if (m_ColumnData[i] is not ValueColumnData colData || !colData.InLeft)
							continue;

						if(m_GridView.GetRowCellValue(currRow, m_GridView.Columns[i]) is DataReaderAdapter.CellValueData cv)
						{
							if (cv.Different)
							{
								SelectNextPreviousGridRow(currRow, i, true, false);
								return;
							}
						}
					}
				}
				else if (currRow != startRow)
				{
					if (value.Type == DataRowType.MatchCount || value.Type == DataRowType.Similar)
					{
						SelectNextPreviousGridRow(currRow, 2, false, true);
						return;
					}
				}

				currRow--;
				// Earlier rows are scanned from their last column.
				currCol = m_ColumnData.Count;

				if (loopedRound && currRow < startRow)
					break;

				if (currRow < 0)
				{
					if (!wrap)
					{
						// Without wrapping, reaching the top refreshes the buttons; GoLeft always
						// wraps, so this only runs for other callers.
						RaiseNavigationChanged(false);
						break;
					}
					currRow = m_CurrentReader.RowCount - 1;
					loopedRound = true;
				}
			}
		}

		/// <summary>
		/// Go to the next different field in this column
		/// </summary>
		/// <param name="wrap">wrap to the first row if at the last row</param>
		private void GoToNextInColumn(bool wrap)
		{
			// Finds the next row below whose cell in the focused column differs. The start is the
			// last highlighted row if there is one, otherwise the focused row. With no focused
			// column only MatchCount and Similar views proceed, from row -1 at column 2, so row 0
			// is checked first.
			if (m_CurrentReader.RowCount == 0)
				return;

			int startRow, currCol;

			if (m_GridView.FocusedColumn == null)
			{
				startRow = -1;
				if (m_ResultsStoreType != DataRowType.MatchCount && m_ResultsStoreType != DataRowType.Similar)
					return;
				currCol = 2;
			}
			else
			{
                startRow = m_NextPreviousHighlightGridRowHandle >= 0 ? m_NextPreviousHighlightGridRowHandle :
                    m_GridView.FocusedRowHandle;

                currCol = m_GridView.FocusedColumn.AbsoluteIndex;
			}
			var currRow = startRow;

			var loopedRound = false;

			// Rows still below the start: 10 rows starting at row 3 gives 7, and a start of -1
			// gives 11.
			m_InLineProgressBar.ProgressBar.Maximum = m_CurrentReader.RowCount - currRow;

			while (true)
			{
				if (m_Cancelled)
					break;
				IncrementProgress();

				// The row advances before it is checked, so the start row is only revisited after
				// a wrap.
				currRow++;
				if (loopedRound && currRow > startRow)
				{
					RaiseNavigationChanged(false);
					break;
				}

				// GoDown does not wrap, so reaching the end disables Down through noMoreInColDown.
				if (currRow >= m_CurrentReader.RowCount)
				{
					if (!wrap)
					{
                        RaiseNavigationChanged(false, true, false);
                        break;
					}
					currRow = 0;
					loopedRound = true;
                }

				if (m_GridView.GetRowCellValue(currRow, m_GridView.Columns[0]) is not DataReaderAdapter.CellData value)
					break;

				// Unique rows stop the search at their first Different cell in this column; the
				// row is skipped when the cell is not different.
				if (value.Type == DataRowType.Unique)
				{
					if (m_GridView.GetRowCellValue(currRow, m_GridView.Columns[currCol]) is not DataReaderAdapter.CellValueData cellValue) 
						continue;
						if (!cellValue.Different) 
							continue;

					// A right-hand column of a non-matching pair is moved one column left, so the
					// pair highlight covers both sides of the field.
					if (m_ColumnData[currCol] is not ValueColumnData cd || cd.InLeft)
					{
						SelectNextPreviousGridRow(currRow, currCol, true, false);
					}
					else
					{
						//we have to ignore only selecting right, jump to left
						SelectNextPreviousGridRow(currRow, currCol - 1, true, false);
					}
					break;
				}
				// MatchCount and Similar rows are selected whole; rows of other types are passed
				// over.
				if (currRow != startRow)
				{
					if (value.Type == DataRowType.MatchCount || value.Type == DataRowType.Similar)
					{
						//nothing to search, go straight to row
						SelectNextPreviousGridRow(currRow, currCol, false, true);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Go to the previous different field in this column
		/// </summary>
		/// <param name="wrap">wrap to the last row if at the first row</param>
		private void GoToPreviousInColumn(bool wrap)
		{
			// Mirror of GoToNextInColumn, moving upwards; reaching the top without wrapping
			// disables Up.
			if (m_CurrentReader.RowCount == 0)
				return;

			int startRow, currCol;

			if (m_GridView.FocusedColumn == null)
			{
				startRow = -1;
				if (m_ResultsStoreType != DataRowType.MatchCount && m_ResultsStoreType != DataRowType.Similar)
					return;
				currCol = 2;
			}
			else
			{
				startRow = m_NextPreviousHighlightGridRowHandle >= 0 ? m_NextPreviousHighlightGridRowHandle : 
                    m_GridView.FocusedRowHandle;
				
				currCol = m_GridView.FocusedColumn.AbsoluteIndex;
			}

			var currRow = startRow;
			var loopedRound = false;

			// Rows above the start, with a minimum of 1 so the percentage never divides by zero.
			m_InLineProgressBar.ProgressBar.Maximum = currRow <= 0 ? 1 : currRow;

			while (true)
			{
				if (m_Cancelled)
					break;
				IncrementProgress();

				// The row moves before it is checked, as in GoToNextInColumn.
				currRow--;
				if (loopedRound && currRow < 0)
				{
					RaiseNavigationChanged(false);
					break;
				}
                    
				if (currRow < 0)
				{
					if (!wrap)
					{
                        RaiseNavigationChanged(true, false, false);
                        break;
                    } 
					currRow = m_CurrentReader.RowCount - 1;
					loopedRound = true;
				}

				if (m_GridView.GetRowCellValue(currRow, m_GridView.Columns[0]) is not DataReaderAdapter.CellData value)
					break;
					
				if (value.Type == DataRowType.Unique)
				{
					if (m_GridView.GetRowCellValue(currRow, m_GridView.Columns[currCol]) is not DataReaderAdapter.CellValueData cellValue) 
						continue;
					if (!cellValue.Different) 
						continue;
					if (m_ColumnData[currCol] is not ValueColumnData cd || cd.InLeft)
					{
						SelectNextPreviousGridRow(currRow, currCol, true, false);
					}
					else
					{
						//we have to ignore only selecting right, jump to left
						SelectNextPreviousGridRow(currRow, currCol - 1, true, false);
					}
					break;
					
				}

				if (currRow != startRow)
				{
					if (value.Type == DataRowType.MatchCount || value.Type == DataRowType.Similar)
					{
						//nothing to search, go straight to row
						SelectNextPreviousGridRow(currRow, currCol, false, true);
						break;
					}
				}
			}
		}

        /// <summary>
        /// raiseEvent false changes only the visibility and tells no listeners.
        /// </summary>
        private void ShowFind(bool show, bool raiseEvent)
        {
			m_incrementalSearch.Visible = show;

            if (!raiseEvent)
                return;

            if (show)
                SearchOpened?.Invoke(this, EventArgs.Empty);
            else
                SearchClosed?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Signature used to marshal SelectNextPreviousGridRow onto the UI thread.
		/// </summary>
		delegate void SelectNextPrevious(int rowHandle, int gridColumn, bool highlightPair, bool highlightRow);

		/// <summary>
		/// Moves focus to a navigation or search result and records it as the highlight. Navigation
		/// calls this from the worker thread, so it re-posts itself to the UI thread. The highlight
		/// fields are set before focus changes, so the FocusedRowChanged and FocusedColumnChanged
		/// handlers see the new highlight and do not clear it.
		/// </summary>
		private void SelectNextPreviousGridRow(int rowHandle, int gridColumn, bool highlightPair, bool highlightRow)
		{
            if (this.InvokeRequired)
			{
				BeginInvoke(new SelectNextPrevious(SelectNextPreviousGridRow), rowHandle, gridColumn, highlightPair, highlightRow);
                return;
            }

			// The previously highlighted row is repainted so its old colouring disappears.
			if (m_NextPreviousHighlightGridRowHandle != rowHandle)
				m_GridView.InvalidateRow(m_NextPreviousHighlightGridRowHandle);

    		m_NextPreviousHighlightGridRowHandle = rowHandle;
			m_NextPreviousHighlightGridColumn = gridColumn;
			m_NextPreviousHighlightGridCellPair = highlightPair;
			m_NextPreviousHighlightRow = highlightRow;
					
			m_GridView.ClearSelection();
			m_GridView.SelectRow(rowHandle);
			m_GridView.MakeRowVisible(rowHandle);
			// A column index of 0 or below falls back to the first column.
			var col = m_GridView.Columns[gridColumn > 0 ? gridColumn : 0];
			m_GridView.MakeColumnVisible(col);
			m_GridView.FocusedRowHandle = rowHandle;
			m_GridView.FocusedColumn = col;
			m_GridView.SelectCell(rowHandle, col);

			m_GridView.InvalidateRow(rowHandle);
			// An open viewer follows the newly focused cell.
			if (m_Viewer != null && m_Viewer.Visible)
			{
				ShowViewerForFocusedCell();
			}
			RaiseNavigationChanged(false);
		}

		/// <summary>
		/// Paints the cells the default renderer cannot: value cells with no value get a hatched
		/// fill, Include cells a checkbox on the row's background, and Icon cells a left, right or
		/// both image. Each painted cell is grown by one pixel to cover the grid lines.
		/// </summary>
		private void m_GridView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
		{
			var columnData = m_ColumnData[e.Column.AbsoluteIndex];
		    Rectangle? enclosingRectangle = default;
			switch (columnData.HeaderType)
			{
				case HeaderType.Column:
					if (e.CellValue is DataReaderAdapter.CellValueData cellValue && cellValue.Value == null)
					{
						Color fill, mask;
						// The hatch colour follows the same priority as the row styles:
						// highlighted row, then selected row, then ordinary different row.
						if (m_NextPreviousHighlightGridRowHandle == e.RowHandle && m_NextPreviousHighlightRow)
						{
							fill = TableViewColors.HighlightRowColor;
							mask = SystemColors.Window;
						}
						else if (m_GridView.IsRowSelected(e.RowHandle))
						{
							fill = TableViewColors.SelectedDifferentRowColor;
							mask = SystemColors.Window;
						}
						else
						{
							fill = TableViewColors.DifferentRowColor;
							mask = SystemColors.Window;
						}
						enclosingRectangle = InflateArea(e.Bounds, 1);
						using (var brush = UIColors.CreateHatchBrush(fill, mask))
						    e.Graphics.FillRectangle(brush, enclosingRectangle.Value);
					    
						e.Handled = true;
					}
					break;
				case HeaderType.Include:
					if(e.CellValue is DataReaderAdapter.CellSelectedData cellSelectedData)
					{
						DefaultRowCellStyle(e.RowHandle, e.Appearance, cellSelectedData);

						enclosingRectangle = InflateArea(e.Bounds, 1);
						e.Appearance.DrawBackground(e.Cache, enclosingRectangle.Value);

						// Unknown rows get their background but no checkbox, and the click handler
						// ignores them too.
						if (cellSelectedData.Type != DataRowType.Unknown)
						{
							var checkState = m_RowsIncluded.IsRowSelected(cellSelectedData.Row) ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal;
							CheckBoxRenderer.DrawCheckBox(e.Graphics, CheckboxTarget(e.Bounds).Location, checkState);
						}
						e.Handled = true;
					}
					break;
				case HeaderType.Icon:
					if(e.CellValue is DataReaderAdapter.CellIconData cellIconData)
					{
						Image image = null;
						switch (cellIconData.UiDirectionType)
						{
							case DataRowUiDirectionType.Left:
								image = GroupingImageHelper.GetImage(SchemaDifferenceType.Left);
								break;
							case DataRowUiDirectionType.Right:
								image = GroupingImageHelper.GetImage(SchemaDifferenceType.Right);
								break;
							case DataRowUiDirectionType.Both:
								image = GroupingImageHelper.GetImage(SchemaDifferenceType.Both);
								break;
						}
						// Icon cells with no recognised direction fall through to the grid's
						// default drawing.
						if (image == null) 
							break;

						DefaultRowCellStyle(e.RowHandle, e.Appearance, cellIconData);
						enclosingRectangle = InflateArea(e.Bounds, 1);
						e.Appearance.DrawBackground(e.Cache, enclosingRectangle.Value);

						var rect = e.Bounds.CentredRectangle(image.Size, System.Drawing.ContentAlignment.MiddleCenter);
						e.Graphics.DrawImage(image, rect);

						e.Handled = true;
					}
					break;
			}

			// Setting Handled skips the grid's own painting, including its focus frame, so the
			// frame is drawn here for the focused cell when this handler painted it.
			if (e.Handled && enclosingRectangle.HasValue && e.RowHandle == m_GridView.FocusedRowHandle && e.Column == m_GridView.FocusedColumn && m_GridView.IsFocusedView)
				e.Cache.Paint.DrawFocusRectangle(e.Cache.Graphics, enclosingRectangle.Value,
					e.Appearance.GetForeColor(), e.Appearance.GetBackColor());
		}

		/// <summary>
		/// Sets colours and alignment per cell. A value cell counts as different when its
		/// CellValueData is flagged Different, or when its field does not match and the row is
		/// MatchCount or Similar. Different cells take highlight, selected or plain difference
		/// colours, and in high contrast mode differences are underlined while identical,
		/// unselected cells are greyed.
		/// </summary>
		private void m_GridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
		{
			var column = m_ColumnData[e.Column.AbsoluteIndex];

			if(e.CellValue is not DataReaderAdapter.CellData value)
				return;

			var appearance = e.Appearance;
			switch (column.HeaderType)
			{
				case HeaderType.Include:
					{
						appearance.TextOptions.HAlignment = HorzAlignment.Center;
						DefaultRowCellStyle(e.RowHandle, appearance, value);
						break;
					}
				case HeaderType.Icon:
					{
						DefaultRowCellStyle(e.RowHandle, appearance, value);
						break;
					}
				case HeaderType.Column:
					var stringColumn = (ValueColumnData)column;
					var cellValue = value as DataReaderAdapter.CellValueData;

					// True when the whole row is the next/previous highlight, which takes priority
					// over the single-cell highlight below.
					var highlightRow = DefaultRowCellStyle(e.RowHandle, appearance, value);

					var isIdenticalRow = true;

					if ((cellValue != null && cellValue.Different) ||
						(!stringColumn.Field.Matching && (value.Type == DataRowType.MatchCount || value.Type == DataRowType.Similar)))
					{
						isIdenticalRow = false;
						if (highlightRow)
						{
							appearance.ForeColor = TableViewColors.HighlightFieldForeColor;
							appearance.BackColor = TableViewColors.HighlightFieldColor;
						}
						else if (m_GridView.IsRowSelected(e.RowHandle))
							appearance.BackColor = TableViewColors.SelectedDifferentFieldColor;
						else
						{
							appearance.BackColor = TableViewColors.DifferentFieldColor;
							appearance.ForeColor = TableViewColors.DifferentForeColor;
						}
					}

					//we highlight with an underline in high contrast
					if (SystemInformation.HighContrast)
					{						
						if (!isIdenticalRow)
						{
							appearance.Font = new Font(UIColors.NormalFont, FontStyle.Underline);
						}

						if(!m_GridView.IsRowSelected(e.RowHandle) && isIdenticalRow)
						{
							appearance.ForeColor = SystemColors.GrayText;
						}
					}

					// The single-cell highlight covers the focused column and, for a pair, the
					// column to its right.
					if (highlightRow == false &&
						e.RowHandle == m_NextPreviousHighlightGridRowHandle &&
						(e.Column.AbsoluteIndex == m_GridView.FocusedColumn.AbsoluteIndex ||
						(e.Column.AbsoluteIndex == m_GridView.FocusedColumn.AbsoluteIndex + 1 && m_NextPreviousHighlightGridCellPair)))
					{
						appearance.ForeColor = TableViewColors.HighlightFieldForeColor;
						appearance.BackColor = TableViewColors.HighlightFieldColor;
					}

					// The left column of a non-matching pair is aligned to the far side; every
					// other value column to the near side.
					appearance.TextOptions.HAlignment = stringColumn.InLeft && !stringColumn.Field.Matching
						? HorzAlignment.Far
						: HorzAlignment.Near;

					break;
			}
		}

		/// <summary>
		/// Base row colouring shared by the style and draw handlers. MatchCount, Unique and Similar
		/// rows take highlight, selected or difference backgrounds; other rows change only their
		/// text colour when selected. Returns true only for the highlighted whole row, so callers
		/// skip field-level colours.
		/// </summary>
		private bool DefaultRowCellStyle(int rowHandle, AppearanceObject appearance, DataReaderAdapter.CellData cellData)
		{
			appearance.ForeColor = TableViewColors.ForeColor;

			switch (cellData.Type)
			{
				case DataRowType.MatchCount:
				case DataRowType.Unique:
				case DataRowType.Similar:
					{
						if (m_NextPreviousHighlightGridRowHandle == rowHandle && m_NextPreviousHighlightRow)
						{
							appearance.BackColor = TableViewColors.HighlightRowColor;
							return true;
						}
						
						if (m_GridView.IsRowSelected(rowHandle))
						{
							appearance.ForeColor = TableViewColors.SelectedForeColor;
							appearance.BackColor = TableViewColors.SelectedDifferentRowColor;							
						}
						else
						{
							appearance.BackColor = TableViewColors.DifferentRowColor;
						}
					}
					break;
				default:
					if (m_GridView.IsRowSelected(rowHandle))
						appearance.ForeColor = TableViewColors.SelectedForeColor;
					break;
			}
			return false;
		}

		/// <summary>
		/// Draws every header from its m_ColumnData entry: caption, alignment, font and background.
		/// The bounds shrink by one pixel so the outline stays inside the header, and a 2-pixel
		/// line is drawn at Bottom + 1 - 2; a header ending at 30 gets its line at 29.
		/// </summary>
		private void m_GridView_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
		{
			if (e.Column == null)
				return;

			var columnData = m_ColumnData[e.Column.AbsoluteIndex];
			e.Info.Caption = columnData.Name;
			e.Info.Appearance.TextOptions.HAlignment = columnData.HorzAlignment;
			e.Info.Appearance.TextOptions.Trimming = Trimming.EllipsisCharacter;
			e.Info.Appearance.Font = columnData.Font;
			var bounds = e.Bounds;
			bounds.Width -= 1;
			bounds.Height -= 1;

			var target = e.Cache.GetSolidBrush(columnData.BackColor);
			e.Graphics.DrawRectangle(e.Cache.GetPen(UIColors.GridLineColor), bounds);
			e.Graphics.FillRectangle(target, bounds);

			var captionRect = e.Info.CaptionRect;
			// detect sorted results on diff side and compensate accordingly!
			if (columnData is ValueColumnData svc && svc.InLeft && !svc.Field.Matching &&
				e.Column.SortOrder != ColumnSortOrder.None)
			{
				foreach (var drawinfo in e.Info.InnerElements)
				{
					if (!(drawinfo.ElementPainter is SortedShapeObjectPainter))
						continue;

					var bs = bounds;
					bs = bs.CentredRectangle(drawinfo.ElementInfo.Bounds.Size, System.Drawing.ContentAlignment.MiddleLeft);
					bs.X += 2;
					drawinfo.ElementInfo.Bounds = bs;

					captionRect = e.Info.CaptionRect;
					captionRect.X += drawinfo.ElementInfo.Bounds.Size.Width + 2;
				}
			}
			e.Appearance.DrawString(e.Cache, e.Info.Caption, captionRect);

			const int HDR_BORDER_THICKNESS = 2; 
			var offset = e.Bounds.Bottom + 1 - HDR_BORDER_THICKNESS;

			using (var pen = new Pen(HoneycombColors.Gray3, HDR_BORDER_THICKNESS))
				e.Graphics.DrawLine(pen, e.Bounds.Left, offset, e.Bounds.Right, offset);

			// The grid's own sort glyph is replaced by a custom shape in the slot it would use.
			foreach (var drawinfo in e.Info.InnerElements)
			{
				if (drawinfo.ElementPainter is SortedShapeObjectPainter)
					UIColors.DrawCustomSortedShape(e, drawinfo.ElementInfo.Bounds, e.Column.SortOrder);
			}

			e.Handled = true;
		}

		/// <summary>
		/// Left button only: a header click on a value column sorts unless a sort is already
		/// running, and a click in an Include cell may toggle inclusion.
		/// </summary>
		private void m_GridView_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
            var gridTreeWalk = m_GridView.CalcHitInfo(e.Location);
			
			if(gridTreeWalk.InColumn && m_ColumnData[gridTreeWalk.Column.AbsoluteIndex].HeaderType == HeaderType.Column)
			{
				if (m_DoingSort)
					return;
				
				ClickSort(gridTreeWalk);
			}
			else if (gridTreeWalk.InRowCell && m_ColumnData[gridTreeWalk.Column.AbsoluteIndex].HeaderType == HeaderType.Include)
			{
				ClickSelected(e, gridTreeWalk);
			}
		}

		/// <summary>
		/// Acts only when the click lands inside the drawn checkbox of a row that is not Unknown.
		/// The new state is the opposite of the clicked row's; if that row is part of the
		/// selection, every includable selected row gets the same state. The mouse event is marked
		/// handled so the grid does no further processing of the click.
		/// </summary>
		private void ClickSelected(MouseEventArgs e, GridHitInfo hitInfo)
		{
			if (m_GridView.GetRowCellValue(hitInfo.RowHandle, hitInfo.Column) is DataReaderAdapter.CellSelectedData cellSelectedData)
			{
				if (cellSelectedData.Type != DataRowType.Unknown)
				{
					if (CheckboxTarget(((GridViewInfo)m_GridView.GetViewInfo()).GetGridCellInfo(hitInfo.RowHandle, hitInfo.Column).Bounds).Contains(hitInfo.HitPoint))
					{
						var includeRows = !m_RowsIncluded.IsRowSelected(cellSelectedData.Row);
						// if the current row is not in the selected set, don't use the selected set
						ICollection<DataReaderAdapter.CellSelectedData> rows = m_GridView.IsRowSelected(hitInfo.RowHandle)
							? GetSelectedIncludableRows()
							: new List<DataReaderAdapter.CellSelectedData> { cellSelectedData };

						ToggleIncludeRows(includeRows, rows);
						DXMouseEventArgs.GetMouseArgs(e).Handled = true;
					}
				}
			}
		}

		/// <summary>
		/// Without Shift the sort list restarts and every other column goes back to unsorted; with
		/// Shift the clicked column is added to, or updated within, the existing list, keeping its
		/// position. The clicked column cycles unsorted, ascending, descending, ascending. For
		/// example, click A, Shift-click B, then Shift-click A gives A descending and B ascending.
		/// </summary>
		private void ClickSort(GridHitInfo hitInfo)
		{
			if ((ModifierKeys & Keys.Shift) == 0)
			{
                m_GridSortActions = new List<GridColumnSortInfo>();
			}
		    foreach (GridColumn column in m_GridView.Columns)
		    {
                if (hitInfo.Column != column)
                {
                    if ((ModifierKeys & Keys.Shift) == 0)
                    {
                        SetSortOrder(column, ColumnSortOrder.None);
                    }
                }
                else
                {
                    {
                        switch (GetColumnSortOrder(column))
                        {
                            case ColumnSortOrder.Ascending:
                                SetSortOrder(column, ColumnSortOrder.Descending);
                                break;
                            case ColumnSortOrder.Descending:
                                SetSortOrder(column, ColumnSortOrder.Ascending);
                                break;
                            default:
                                SetSortOrder(column, ColumnSortOrder.Ascending);
                                break;
                        }

                        var column1 = column;
                        var cf = m_GridSortActions.FirstOrDefault(gsi => gsi.Column == column1);
                        if (cf != null)
                        {
                            cf.SortOrder = GetColumnSortOrder(column1);
                        }
                        else
                        {
							m_GridSortActions.Add(new GridColumnSortInfo(column, GetColumnSortOrder(column)));
                        }
                    }
                }
            }
			// The grid's sort info is set from the same list, so headers show their sort glyphs
			// while the reader does the actual ordering.
			m_GridView.SortInfo.ClearAndAddRange(m_GridSortActions.ToArray());
			DoAsyncSort();
		}

		private void DoAsyncSort()
		{
			// The reader orders its rows on the worker thread; the finished handler refreshes the
			// grid, or takes a new reader when the sort was cancelled or failed.
			var keys = m_GridSortActions.Select(sortInfo =>
			{
				// Only value columns reach this point, because MouseDown sorts only on
				// HeaderType.Column headers.
				var columnData = (ValueColumnData)m_ColumnData[sortInfo.Column.AbsoluteIndex];
				return (columnData.Field, columnData.InLeft, sortInfo.SortOrder == ColumnSortOrder.Ascending);
			}).ToList();
			m_DoingSort = true;
			DoLongOperation(() => m_CurrentReader.Sort(keys));
		}

        /// <summary>
        /// Columns never clicked count as unsorted.
        /// </summary>
        private ColumnSortOrder GetColumnSortOrder(GridColumn column)
        {
            if (!m_CurrentColumnSortOrders.ContainsKey(column))
                return ColumnSortOrder.None;
            return m_CurrentColumnSortOrders[column];
        }
        private void SetSortOrder(GridColumn column, ColumnSortOrder columnSortOrder)
        {
            if (m_CurrentColumnSortOrders.ContainsKey(column))
                m_CurrentColumnSortOrders[column] = columnSortOrder;
            else
                m_CurrentColumnSortOrders.Add(column, columnSortOrder);
        }

		/// <summary>
		/// Reads the Include cell of each selected row and keeps those whose row type is not
		/// Unknown.
		/// </summary>
		private ICollection<DataReaderAdapter.CellSelectedData> GetSelectedIncludableRows()
		{
            var includeColumn = m_GridView.Columns[m_ColumnData.FindIndex(cd => cd.HeaderType == HeaderType.Include)];
			return m_GridView.GetSelectedRows().Select(selectedRow => m_GridView.GetRowCellValue(selectedRow, includeColumn) as DataReaderAdapter.CellSelectedData)
				.Where(cellSelectedData => cellSelectedData != null && cellSelectedData.Row.Type != DataRowType.Unknown).ToList();
		}

		private void ToggleIncludeRows()
		{
			var rows = GetSelectedIncludableRows();

			// the first selected row decides whether to include or exclude
			var cellSelectedData = rows.FirstOrDefault();

			// With no includable selected rows nothing changes.
			if (cellSelectedData != null)
			{
				ToggleIncludeRows(!m_RowsIncluded.IsRowSelected(cellSelectedData.Row), rows);
			}
		}

		/// <summary>
		/// Applies one include state to every given row, then sends both messages only if at least
		/// one row was processed; RowStateChanged carries the state and the row count, and both
		/// messages return to OnNext, which repaints.
		/// </summary>
		private void ToggleIncludeRows(bool include, IEnumerable<DataReaderAdapter.CellSelectedData> rows)
		{
			var i = 0;
			foreach (var cellSelectedData in rows)
			{
				m_RowsIncluded.SetRowSelected(cellSelectedData.Row, include);
				i++;
			}
			if (i > 0)
			{
				EventAggregator.SendMessage<SelectedItemsChanged>();
				EventAggregator.SendMessage(new RowStateChanged(include, i));
			}
		}

		private void showViewerToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ShowViewerForFocusedCell();
		}

		/// <summary>
		/// Hit-tests at the current cursor position, because this event carries no mouse
		/// coordinates, and opens the viewer only for value cells.
		/// </summary>
		private void m_GridView_DoubleClick(object sender, EventArgs e)
		{
			var hInfo = m_GridView.CalcHitInfo(m_GridView.GridControl.PointToClient(Cursor.Position));
			if (hInfo.InRowCell && m_ColumnData[hInfo.Column.AbsoluteIndex].HeaderType == HeaderType.Column)
			{
				ShowViewerForFocusedCell();
			}
		}

		private void findToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ShowFind(true, true);
		}

		private void m_GridView_KeyDown(object sender, KeyEventArgs e)
		{
			// Space toggles inclusion for the whole selection, deciding the state from the first
			// selected row.
			if (e.KeyCode == Keys.Space)
			{
				ToggleIncludeRows();
				e.Handled = true;
			}
			if (e.KeyCode == Keys.F && e.Control)
			{
				ShowFind(true);
			}
		}

		/// <summary>
		/// The highlight survives only when focus lands on the highlighted row.
		/// </summary>
		private void m_GridView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
		{
			RaiseNavigationChanged(e.FocusedRowHandle != m_NextPreviousHighlightGridRowHandle);
		}

		private void m_GridView_FocusedColumnChanged(object sender, FocusedColumnChangedEventArgs e)
		{
			// The highlight is cleared when no column is focused, or when a cell highlight exists
			// and focus moves to another column; a whole-row highlight survives column changes.
			RaiseNavigationChanged(e.FocusedColumn == null || (!m_NextPreviousHighlightRow && e.FocusedColumn.AbsoluteIndex != m_NextPreviousHighlightGridColumn));
		}

		private void m_ContextMenuStrip_Opening(object sender, CancelEventArgs e)
		{
		    // The viewer item is enabled only when the focused cell can be shown.
		    showViewerToolStripMenuItem.Enabled = CanShowViewerForFocusedCell(out _);
		}

		/// <summary>
		/// Arrow keys are always taken over by difference navigation, so they never move the grid's
		/// focus cell by cell.
		/// </summary>
		private void m_Grid_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Left)
			{
				GoLeft();
				e.Handled = true;
			}
			if (e.KeyCode == Keys.Right)
			{
				GoRight();
				e.Handled = true;
			}
			if (e.KeyCode == Keys.Up)
			{
				GoUp();
				e.Handled = true;
			}
			if (e.KeyCode == Keys.Down)
			{
				GoDown();
				e.Handled = true;
			}
		}

		/// <summary>
		/// Injection runs first so the service properties are set before any handler can use them.
		/// The constructor then styles the search bar, subscribes to the progress bar's finished
		/// and exception events, sets the selection and focus colours, and wires the unbound column
		/// data handler.
		/// </summary>
		public TableViewControl()
		{
			ObjectFactory.Inject(this);

			InitializeComponent();

			m_Grid.DefaultView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			m_incrementalSearch.BackColor = SystemColors.Control;
			m_incrementalSearch.Font = UIColors.NormalFontMedium;
			m_incrementalSearch.LayoutStyle = ZalriLio.Shared.Controls.TextBoxControls.LayoutStyle.RightToLeft;
			m_incrementalSearch.FindNextImage = Images.Helpers.HoneycombImageCache.GetImage(Images.Helpers.HoneycombImage.down_16x16, Images.Helpers.Hue.Blue);
			m_incrementalSearch.FindPreviousImage = Images.Helpers.HoneycombImageCache.GetImage(Images.Helpers.HoneycombImage.up_16x16, Images.Helpers.Hue.Blue);
			m_incrementalSearch.CloseImage = Images.Helpers.HoneycombImageCache.GetImage(Images.Helpers.HoneycombImage.cross_16x16, Images.Helpers.Hue.Blue);
			m_incrementalSearch.NotFoundColor = HoneycombColors.Red1;
			m_incrementalSearch.NotFoundFlashColor = HoneycombColors.Red3;
			m_incrementalSearch.SearchTextBoxBorderStyle = BorderStyle.FixedSingle;

			m_InLineProgressBar.Hide();
			m_InLineProgressBar.WorkerThreadFinishedEvent += m_InLineProgressBar_WorkerThreadFinishedEvent;
			m_InLineProgressBar.WorkerThreadExceptionEvent += m_InLineProgressBar_WorkerThreadExceptionEvent;

			SetStyle(ControlStyles.DoubleBuffer, true);

			// from normal grid mode
			m_GridView.Appearance.FocusedRow.BackColor = TableViewColors.SelectedRowColor;
			m_GridView.Appearance.FocusedRow.Options.UseBackColor = true;
			m_GridView.Appearance.FocusedRow.ForeColor = TableViewColors.ForeColor;
			m_GridView.Appearance.FocusedRow.Options.UseForeColor = true;

			m_GridView.Appearance.SelectedRow.BackColor = TableViewColors.SelectedRowColor;
			m_GridView.Appearance.SelectedRow.Options.UseBackColor = true;
			m_GridView.Appearance.SelectedRow.ForeColor = TableViewColors.SelectedForeColor;
			m_GridView.Appearance.SelectedRow.Options.UseForeColor = true;

			// focus
			m_GridView.Appearance.HideSelectionRow.BackColor = TableViewColors.SelectedRowColor;
			m_GridView.Appearance.HideSelectionRow.Options.UseBackColor = true;
			m_GridView.Appearance.HideSelectionRow.ForeColor = TableViewColors.SelectedForeColor;
			m_GridView.Appearance.HideSelectionRow.Options.UseForeColor = true;

			m_GridView.Appearance.FocusedCell.BackColor = TableViewColors.SelectedRowColor;
			m_GridView.Appearance.FocusedCell.Options.UseBackColor = true;
			m_GridView.Appearance.FocusedCell.ForeColor = TableViewColors.SelectedForeColor;
			m_GridView.Appearance.FocusedCell.Options.UseForeColor = true;

			m_GridView.Appearance.VertLine.BackColor = UIColors.GridLineColor;
			m_GridView.Appearance.HorzLine.BackColor = Color.Transparent;
			m_GridView.Appearance.FixedLine.BackColor = UIColors.GridLineColor;

			m_GridView.CustomUnboundColumnData += GridViewOnCustomUnboundColumnData;
		}

		/// <summary>
		/// Disposes the current reader along with the designer components.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && m_CurrentReader != null)
			{
				m_CurrentReader.Dispose();
				m_CurrentReader = null;
			}
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out the control: a bordered panel holding the grid fills the space, a hidden
		/// progress panel and a hidden search bar dock at the bottom, and the grid view is set
		/// read-only, multi-select and without automatic columns; the progress timer is set to 1000
		/// ms.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TableViewControl));
			this.m_LowerPanel = new DevExpress.XtraEditors.PanelControl();
			this.panel1 = new System.Windows.Forms.Panel();
			this.m_progressPanel = new System.Windows.Forms.Panel();
			this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
			this.m_InLineProgressBar = new ZalriLio.Shared.Controls.InLineProgressBar();
			this.m_incrementalSearch = new ZalriLio.Shared.Controls.TextBoxControls.IncrementalSearch();
			this.m_ProgressBarTimer = new System.Windows.Forms.Timer(this.components);
			this.m_Grid = new DevExpress.XtraGrid.GridControl();
			this.m_GridView = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.m_ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.findToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showViewerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_BorderPanel = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.m_LowerPanel)).BeginInit();
			this.m_LowerPanel.SuspendLayout();
			this.m_progressPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_Grid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_GridView)).BeginInit();
			this.m_ContextMenuStrip.SuspendLayout();
			this.m_BorderPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_LowerPanel
			// 
			this.m_LowerPanel.Appearance.BackColor = System.Drawing.SystemColors.Control;
			this.m_LowerPanel.Appearance.Options.UseBackColor = true;
			this.m_LowerPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.m_LowerPanel.Controls.Add(this.panel1);
			this.m_LowerPanel.Controls.Add(this.m_progressPanel);
			this.m_LowerPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_LowerPanel.Location = new System.Drawing.Point(0, 321);
			this.m_LowerPanel.Name = "m_LowerPanel";
			this.m_LowerPanel.Size = new System.Drawing.Size(815, 24);
			this.m_LowerPanel.TabIndex = 1;
			this.m_LowerPanel.Visible = false;
			// 
			// panel1
			// 
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(345, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(470, 24);
			this.panel1.TabIndex = 1;
			// 
			// m_progressPanel
			// 
			this.m_progressPanel.Controls.Add(this.panelControl2);
			this.m_progressPanel.Controls.Add(this.m_InLineProgressBar);
			this.m_progressPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_progressPanel.Location = new System.Drawing.Point(0, 0);
			this.m_progressPanel.Name = "m_progressPanel";
			this.m_progressPanel.Size = new System.Drawing.Size(345, 24);
			this.m_progressPanel.TabIndex = 2;
			// 
			// panelControl2
			// 
			this.panelControl2.Appearance.BorderColor = System.Drawing.SystemColors.ControlDark;
			this.panelControl2.Appearance.Options.UseBorderColor = true;
			this.panelControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.panelControl2.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelControl2.Location = new System.Drawing.Point(343, 0);
			this.panelControl2.Name = "panelControl2";
			this.panelControl2.Size = new System.Drawing.Size(2, 24);
			this.panelControl2.TabIndex = 1;
			// 
			// m_InLineProgressBar
			// 
			this.m_InLineProgressBar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_InLineProgressBar.Location = new System.Drawing.Point(0, 0);
			this.m_InLineProgressBar.Name = "m_InLineProgressBar";
			this.m_InLineProgressBar.Size = new System.Drawing.Size(345, 24);
			this.m_InLineProgressBar.TabIndex = 0;
			this.m_InLineProgressBar.TabStop = false;
			this.m_InLineProgressBar.Visible = false;
			// 
			// m_incrementalSearch
			// 
			this.m_incrementalSearch.CloseImage = null;
			this.m_incrementalSearch.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_incrementalSearch.FindNextImage = ((System.Drawing.Image)(resources.GetObject("m_incrementalSearch.FindNextImage")));
			this.m_incrementalSearch.FindPreviousImage = ((System.Drawing.Image)(resources.GetObject("m_incrementalSearch.FindPreviousImage")));
			this.m_incrementalSearch.LayoutStyle = ZalriLio.Shared.Controls.TextBoxControls.LayoutStyle.LeftToRight;
			this.m_incrementalSearch.Location = new System.Drawing.Point(0, 345);
			this.m_incrementalSearch.MaximumSize = new System.Drawing.Size(2000, 28);
			this.m_incrementalSearch.MinimumSize = new System.Drawing.Size(166, 28);
			this.m_incrementalSearch.Name = "m_incrementalSearch";
			this.m_incrementalSearch.NotFoundColor = System.Drawing.Color.Pink;
			this.m_incrementalSearch.NotFoundFlashColor = System.Drawing.Color.Red;
			this.m_incrementalSearch.SearchTextBoxBorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_incrementalSearch.Size = new System.Drawing.Size(815, 28);
			this.m_incrementalSearch.TabIndex = 0;
			this.m_incrementalSearch.Visible = false;
			this.m_incrementalSearch.Close += new System.EventHandler(this.m_incrementalSearch_Close);
			this.m_incrementalSearch.SearchForNext += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.SearchEventArgs>(this.m_incrementalSearch_SearchForNext);
			this.m_incrementalSearch.SearchForPrevious += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.SearchEventArgs>(this.m_incrementalSearch_SearchForPrevious);
			// 
			// m_ProgressBarTimer
			// 
			this.m_ProgressBarTimer.Interval = 1000;
			this.m_ProgressBarTimer.Tick += new System.EventHandler(this.m_ProgressBarTimer_Tick);
			// 
			// m_Grid
			// 
			this.m_Grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_Grid.Location = new System.Drawing.Point(10, 10);
			this.m_Grid.MainView = this.m_GridView;
			this.m_Grid.Name = "m_Grid";
			this.m_Grid.Size = new System.Drawing.Size(795, 301);
			this.m_Grid.TabIndex = 0;
			this.m_Grid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
			this.m_GridView});
			this.m_Grid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_Grid_KeyDown);
			// 
			// m_GridView
			// 
			this.m_GridView.ActiveFilterEnabled = false;
			this.m_GridView.GridControl = this.m_Grid;
			this.m_GridView.HorzScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Always;
			this.m_GridView.Name = "m_GridView";
			this.m_GridView.OptionsBehavior.AutoPopulateColumns = false;
			this.m_GridView.OptionsBehavior.Editable = false;
			this.m_GridView.OptionsBehavior.ReadOnly = true;
			this.m_GridView.OptionsCustomization.AllowColumnMoving = false;
			this.m_GridView.OptionsCustomization.AllowFilter = false;
			this.m_GridView.OptionsCustomization.AllowGroup = false;
			this.m_GridView.OptionsFind.AllowFindPanel = false;
			this.m_GridView.OptionsLayout.Columns.StoreLayout = false;
			this.m_GridView.OptionsMenu.EnableColumnMenu = false;
			this.m_GridView.OptionsMenu.EnableFooterMenu = false;
			this.m_GridView.OptionsMenu.EnableGroupPanelMenu = false;
			this.m_GridView.OptionsNavigation.UseTabKey = false;
			this.m_GridView.OptionsSelection.MultiSelect = true;
			this.m_GridView.OptionsSelection.UseIndicatorForSelection = false;
			this.m_GridView.OptionsView.ColumnAutoWidth = false;
			this.m_GridView.OptionsView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowForFocusedCell;
			this.m_GridView.OptionsView.ShowGroupPanel = false;
			this.m_GridView.OptionsView.ShowIndicator = false;
			this.m_GridView.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Always;
			this.m_GridView.CustomDrawColumnHeader += new DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventHandler(this.m_GridView_CustomDrawColumnHeader);
			this.m_GridView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.m_GridView_CustomDrawCell);
			this.m_GridView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.m_GridView_RowCellStyle);
			this.m_GridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.m_GridView_FocusedRowChanged);
			this.m_GridView.FocusedColumnChanged += new DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventHandler(this.m_GridView_FocusedColumnChanged);
			this.m_GridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_GridView_KeyDown);
			this.m_GridView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_GridView_MouseDown);
			this.m_GridView.DoubleClick += new System.EventHandler(this.m_GridView_DoubleClick);
			// 
			// m_ContextMenuStrip
			// 
			this.m_ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.findToolStripMenuItem,
			this.showViewerToolStripMenuItem});
			this.m_ContextMenuStrip.Name = "contextMenuStrip1";
			this.m_ContextMenuStrip.Size = new System.Drawing.Size(150, 48);
			this.m_ContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.m_ContextMenuStrip_Opening);
			// 
			// findToolStripMenuItem
			// 
			this.findToolStripMenuItem.Name = "findToolStripMenuItem";
			this.findToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
			this.findToolStripMenuItem.Text = "&Find...";
			this.findToolStripMenuItem.Click += new System.EventHandler(this.findToolStripMenuItem_Click);
			// 
			// showViewerToolStripMenuItem
			// 
			this.showViewerToolStripMenuItem.Name = "showViewerToolStripMenuItem";
			this.showViewerToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
			this.showViewerToolStripMenuItem.Text = "&Show viewer...";
			this.showViewerToolStripMenuItem.Click += new System.EventHandler(this.showViewerToolStripMenuItem_Click);
			// 
			// m_BorderPanel
			// 
			this.m_BorderPanel.BackColor = System.Drawing.SystemColors.ControlDark;
			this.m_BorderPanel.Controls.Add(this.m_Grid);
			this.m_BorderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_BorderPanel.Location = new System.Drawing.Point(0, 0);
			this.m_BorderPanel.Name = "m_BorderPanel";
			this.m_BorderPanel.Padding = new System.Windows.Forms.Padding(10);
			this.m_BorderPanel.Size = new System.Drawing.Size(815, 321);
			this.m_BorderPanel.TabIndex = 2;
			// 
			// TableViewControl
			// 
			this.ContextMenuStrip = this.m_ContextMenuStrip;
			this.Controls.Add(this.m_BorderPanel);
			this.Controls.Add(this.m_LowerPanel);
			this.Controls.Add(this.m_incrementalSearch);
			this.Name = "TableViewControl";
			this.Size = new System.Drawing.Size(815, 373);
			((System.ComponentModel.ISupportInitialize)(this.m_LowerPanel)).EndInit();
			this.m_LowerPanel.ResumeLayout(false);
			this.m_progressPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_Grid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_GridView)).EndInit();
			this.m_ContextMenuStrip.ResumeLayout(false);
			this.m_BorderPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
