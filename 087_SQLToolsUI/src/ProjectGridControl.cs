/*
 * Shows the project files of a folder in a four-column grid and switches between that grid, a
 * waiting spinner, an error message and a "no projects" page as the list refreshes. A
 * ProjectBinding, created on Load, feeds the grid and raises Refreshing and Refreshed. Those
 * events drive a timer, the spinner and the page choice. Custom handlers sort, draw and label each
 * cell from its ProjectItem. Clicks, double-clicks and Up/Down keys update m_LastClickedRowHandle
 * and raise the control's own events to the host. The sort order is packed into one byte in the
 * saved application options, and it is written back only after the initial state has loaded.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Data.Selection;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTab;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.ProjectChooser;
using ZalriLio.SQLToolsUI.Projects;
using ZalriLio.Shared.Controls.Spinner;

/// <summary>
/// Shows a list of projects.
/// </summary>
partial class ProjectGridControl : UserControl
{
	/// <summary>
	/// The grid's data source. It is null until Load runs outside the designer, so members that
	/// read it directly need Load to have run first; only SelectedProject checks for null.
	/// </summary>
	private ProjectBinding m_ProjectList;

	/// <summary>
	/// Raised whenever the selected row changes.
	/// </summary>
	private EventHandler m_SelectionChanged;

	/// <summary>
	/// Raised when the user double-clicks a project to open it.
	/// </summary>
	private EventHandler m_ProjectOpenRequested;

	/// <summary>
	/// Handlers are added and removed through AddRefreshStartingHandler and
	/// RemoveRefreshStartingHandler and are cleared on Dispose.
	/// </summary>
	private EventHandler m_RefreshStarting;

	/// <summary>
	/// Raised when this control should open the highlighted project.
	/// </summary>
	private EventHandler m_OpenClick; // open the selected project

	/// <summary>
	/// m_ArrowDownImage comes from the image repository, and m_ArrowUpImage is a 180-degree rotated
	/// copy of it that CreateRepositoryImages builds. Both stay null when there is no repository,
	/// and the header painter then draws no sort arrows.
	/// </summary>
	private Image m_ArrowDownImage;
	private Image m_ArrowUpImage;

	private string m_Directory;
	/// <summary>
	/// The row handle last clicked or reached by keyboard, with -1 meaning none. RaiseProjectChosen
	/// does nothing while it is -1, and SelectFirstRow and SelectLastRow use it to skip reselecting
	/// the row already chosen.
	/// </summary>
	private int m_LastClickedRowHandle = -1;
	private readonly ToolTipController toolTipController;
	/// <summary>
	/// Message from the binding's last failure, painted by m_ErrorPanel_Paint. It is set to an
	/// empty string when no exception is available.
	/// </summary>
	private string m_ErrorMessage;

	/// <summary>
	/// False until Load has applied the saved sort order. It keeps SaveSortOrder from writing while
	/// that order is being applied.
	/// </summary>
	private bool m_LoadedInitialState;
	/// <summary>
	/// True from the first Refreshing event until a complete Refreshed event. IsSpinning exposes
	/// it.
	/// </summary>
	private bool m_EnteringNewProjectName;

	/// <summary>
	/// Raised when a refresh of the project list starts.
	/// </summary>
	private static EventHandler SpinStarted;

	/// <summary>
	/// Raised when a refresh of the project list has completed.
	/// </summary>
	private static EventHandler RefreshCompleted;

	/// <summary>
	/// Per-instance record of what this control added to the static SpinStarted and
	/// RefreshCompleted delegates, so that Dispose can remove exactly those handlers.
	/// </summary>
	private EventHandler m_OwnSpinStartedHandlers;
	private EventHandler m_OwnRefreshCompletedHandlers;

	#region Constructor
	public ProjectGridControl()
	{
		// The captions set here replace the ones InitializeComponent assigns, so they have to come
		// after it.
		InitializeComponent();

		m_DataSource1Column.Caption = ProjectChooserResources.GetDataSource1ColumnCaption();
		m_DataSource2Column.Caption = ProjectChooserResources.GetDataSource2ColumnCaption();
		m_DateModifiedColumn.Caption = ProjectChooserResources.GetDateModifiedColumnCaption();
		m_FilenameColumn.Caption = ProjectChooserResources.GetFileNameColumnCaption();
		
		m_ProjectGridView.Click += SingleClickOnGrid;

		m_ProjectGridView.CustomDrawColumnHeader += DrawGridHeaderCell;

		toolTipController = new ToolTipController();
		m_ProjectGridControl.ToolTipController = toolTipController;
		toolTipController.GetActiveObjectInfo += ToolTipControllerGetActiveObjectInfo;
		toolTipController.ToolTipType = ToolTipType.Default;
		// Each completed sort goes to SaveSortOrder, which persists the packed byte once
		// m_LoadedInitialState is set.
		m_ProjectGridView.EndSorting += SaveSortOrder;            


		m_ProjectGridView.OptionsSelection.MultiSelect = true; //make multi selection enabled
		m_ProjectGridView.OptionsSelection.MultiSelectMode = GridMultiSelectMode.RowSelect; // select whole rows

		CreateRepositoryImages(); //use the DownArrow image to generate an upward one
		m_ProjectGridView.Name = "ZalriLio.SQLToolsUI.ProjectChooser.ProjectGridControl.m_ProjectGridView";

	}
	
	
	protected override void OnVisibleChanged(EventArgs e)
	{
		if(Visible)
		{
			// The grid is registered with DXGridSortPersister only while the control is visible
			// and unregistered when it is hidden.
			DXGridSortPersister.RegisterGrid(m_ProjectGridView);
		}
		else
		{
			DXGridSortPersister.UnregisterGrid(m_ProjectGridView);
		}
		base.OnVisibleChanged(e);
	}
	#endregion

	private void UnselectAllRows()
	{
		var selection = m_ProjectGridView.DataController.Selection;
		// Clears the selection row by row through the data controller, using the handles that are
		// selected right now.
		foreach(int index in selection.GetSelectedRows())
		{
			selection.SetSelected(index, false);
		}

	}

	private void SaveSortOrder(object sender, EventArgs e)
	{
		if(m_LoadedInitialState)
		{
			ApplicationConfiguration.SavedApplicationOptions.ProjectChooserSortOrder = SortOrder;
		}
	}

	/// <summary>
	/// Packs the four column sort orders into one byte, two bits per column, in the order
	/// DataSource1, DataSource2, DateModified, FileName from the high bits down. The codes come
	/// from ToByte: 2 is ascending, 1 is descending, 0 is none. For example, DateModified
	/// descending with FileName ascending gives (1 &lt;&lt; 2) | 2 = 6.
	/// </summary>
	private byte SortOrder
	{
		get
		{
			var data = (byte) 0;
			data |= (byte) (ToByte(m_DataSource1Column.SortOrder) << 6);
			data |= (byte) (ToByte(m_DataSource2Column.SortOrder) << 4);
			data |= (byte) (ToByte(m_DateModifiedColumn.SortOrder) << 2);
			data |= (byte) (ToByte(m_FilenameColumn.SortOrder));
			return (byte) (data & 0xff);
		}
	}

	/// <summary>
	/// Reverses SortOrder: each two-bit field is masked, shifted down and mapped through
	/// ToColumnSortOrder. For the stored value 6, (6 &amp; 0x0c) &gt;&gt; 2 = 1 sets DateModified
	/// to descending and 6 &amp; 0x03 = 2 sets FileName to ascending. The two top fields are 0,
	/// which leaves those columns unsorted.
	/// </summary>
	private void SetSortOrder()
	{
		var data = ApplicationConfiguration.SavedApplicationOptions.ProjectChooserSortOrder;
		m_DataSource1Column.SortOrder = ToColumnSortOrder((byte)((data & 0xc0) >> 6));
		m_DataSource2Column.SortOrder = ToColumnSortOrder((byte)((data & 0x30) >> 4));
		m_DateModifiedColumn.SortOrder = ToColumnSortOrder((byte)((data & 0x0c) >> 2));
		m_FilenameColumn.SortOrder = ToColumnSortOrder((byte)(data & 0x03));
	}

	private static byte ToByte(ColumnSortOrder sortOrder)
	{
		switch (sortOrder)
		{
			case ColumnSortOrder.Ascending:
				return 2;
			case ColumnSortOrder.Descending:
				return 1;
			default:
				return 0;
		}
	}

	private static ColumnSortOrder ToColumnSortOrder(byte b)
	{
		switch (b)
		{
			case 2: // bits 10 == 2
				return ColumnSortOrder.Ascending;
			case 1: // bits 01 == 1
				return ColumnSortOrder.Descending;
			default:
				// The unused code 3 and any other value decode to no sorting.
				return ColumnSortOrder.None;
		}
	}

	// for the tooltips
	void ToolTipControllerGetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
	{
		if (e.SelectedControl != m_ProjectGridControl)
		{
			return; // We will get a getinfo for every control the mouse goes over, and only want to act for the grid
		}

		// The mouse position is in grid-control coordinates, and the same point gives both the
		// view and the cell under the cursor.
		GridView view = m_ProjectGridControl.GetViewAt(e.ControlMousePosition) as GridView;
		if (view == null)
		{
			return;
		}
		GridHitInfo hitInfo = view.CalcHitInfo(e.ControlMousePosition);

		if (!hitInfo.InRowCell)
		{
			return; // only show tooltips for cells
		}

		// The cell's column tag decides the tooltip. The data-source columns list both sources'
		// server and database on four lines, and DateModified and FileName show their text. Any
		// other tag leaves the text empty, so no tooltip is shown.
		ProjectItem projectItem = (ProjectItem)view.GetRow(hitInfo.RowHandle);
		string tooltipText = "";

		// Check column tags to work out what kind of column we've just moused over
		switch (hitInfo.Column.Tag as string)
		{
			case "DataSource1":
			case "DataSource2":
				DataSourcePainter ds1 = projectItem.GetSourcePainter1();
				DataSourcePainter ds2 = projectItem.GetSourcePainter2();
				tooltipText = ds1.ServerText + "\n" + ds1.DatabaseText + "\n" + ds2.ServerText + "\n" + ds2.DatabaseText;
				break;
			case "DateModified":
				tooltipText = projectItem.DateModified;
				break;
			case "FileName":
				string filenameDisplayText = Path.GetFileName(projectItem.Filename);
				if (!string.IsNullOrEmpty(filenameDisplayText))
				{
					tooltipText = filenameDisplayText;
				}
				break;
		}

		if (!string.IsNullOrEmpty(tooltipText))
		{
			e.Info = new ToolTipControlInfo();
			e.Info.Text = tooltipText;
			// The key joins the column tag and the row handle, for example "DateModified:3".
			// Moving to another cell changes the key, and that is how the controller knows the
			// tooltip must change.
			e.Info.Object = hitInfo.Column.Tag + ":" + hitInfo.RowHandle; // if this changes, so does the tooltip
		}
		else
		{
			e.Info = null;
		}
	}

	/// <summary>
	/// Selects the top row in the current sort order, since visible index 0 is converted to a row
	/// handle. Nothing is done when that row is already the last clicked one.
	/// </summary>
	public void SelectFirstRow()
	{
		int rowHandle = m_ProjectGridView.GetVisibleRowHandle(0);
		if (rowHandle != m_LastClickedRowHandle)// if we're not already on that row
		{
			m_LastClickedRowHandle = rowHandle;
			UnselectAllRows(); // Hide the current one
			m_ProjectGridView. SelectRow(m_LastClickedRowHandle); // Select the new one
			Refresh();
		}
	}

	public void SelectLastRow()
	{
		// Converts the last row index to a handle and selects it only when it differs from the
		// recorded row. The selection is cleared first so that exactly one row stays selected.
		int rowHandle = m_ProjectGridView.GetRowHandle(m_ProjectGridView.RowCount-1);
		if (rowHandle != m_LastClickedRowHandle) // if we're not already on that row
		{
			m_LastClickedRowHandle = rowHandle;
			UnselectAllRows();  // Hide the current one
			m_ProjectGridView.SelectRow(m_LastClickedRowHandle);  // Select the new one
			Refresh();
		}
	}

	/// <summary>
	/// Everything here needs the real project directory, so it is skipped in the designer.
	/// </summary>
	private void ProjectGridControl_Load(object sender, EventArgs e)
	{
		if(!DesignMode)
		{
			m_ProjectList = new ProjectBinding(ApplicationOptions.DefaultProjectDirectory, this);
			m_Spinny.Spin = false;
			m_ProjectGridControl.DataSource = m_ProjectList;
			m_ProjectList.Refreshing += ProjectList_Refreshing;
			m_ProjectList.Refreshed += ProjectList_Refreshed;
			// Two handlers are subscribed to Refreshed, in this order. The second only updates the
			// selection after the refresh.
			m_ProjectList.Refreshed += ProjectList_Refreshed2;
			m_LastClickedRowHandle = -1;
			// The saved order is applied before m_LoadedInitialState becomes true. Any EndSorting
			// raised while it is applied is therefore not written back to the options.
			SetSortOrder();
			m_LoadedInitialState = true;
		}
	}


	private void SingleClickOnGrid(object sender, EventArgs e)
	{
		// Cursor.Position is in screen coordinates, so it is converted to grid client coordinates
		// before the hit test.
		GridHitInfo hitInfo = m_ProjectGridView.CalcHitInfo(m_ProjectGridControl.PointToClient(Cursor.Position));
		if (!hitInfo.InRow)
		{
			return; // if we didn't click on a row, don't open the project
		}

		// Every single click on a row records that row, repaints the grid so the highlight
		// follows, and raises the project-chosen event.
		m_LastClickedRowHandle = hitInfo.RowHandle;
		m_ProjectGridView.Invalidate();
		if (m_OpenClick != null)
		{
			m_OpenClick(this, new EventArgs());
		}
	}

	// Public methods used elsewhere
	public void RaiseProjectChosen() // opens the active project
	{
		// Raises the project-chosen event only after a row has been clicked or reached with the
		// keyboard.
		if (m_LastClickedRowHandle != -1 && m_OpenClick != null)
		{
			m_OpenClick(this, new EventArgs());
		}
	}

	
	public ProjectBinding Binding
	{
		get { return m_ProjectList; }
	}

	/// <summary>
	/// Stores the filter and the directory, then asks the binding to reload. Refreshing and
	/// Refreshed then drive the page changes.
	/// </summary>
	public void BrowseFolder(string directory, ProjectListScope projectTypeFilter)
	{
		m_ProjectTypeFilter = projectTypeFilter;
		m_Directory = directory;

		if (!DesignMode)
		{
			m_ProjectList.RefreshList();
		}
	}

	public bool IsRefreshing
	{
		get
		{
			// Reads the updater's state directly, so it reports a refresh that is still under way
			// even before Refreshed has been raised.
			return m_ProjectList.ProjectListUpdater.IsRefreshing;
		}
	}

	public string Directory
	{
		get
		{
			return m_ProjectList.ProjectListUpdater.Directory;
		}
		set
		{
			if (!DesignMode)
			{
				// In the designer no binding exists, so the value is dropped.
				m_ProjectList.Directory = value;
			}
		}
	}

	public bool IsValid
	{
		get { return m_ProjectList.IsValid; }
	}

	public Exception LastFailureReason
	{
		get { return m_ProjectList.LastFailureReason; }
	}

	// Used when sorting
	void MultiDBListBox_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
	{
		// e.ListSourceRowIndex1 or 2 are the index of the rows being compared within ProjectList
		ProjectItem item1 = m_ProjectList[e.ListSourceRowIndex1];
		ProjectItem item2 = m_ProjectList[e.ListSourceRowIndex2];

		if (item1.ProjectState > item2.ProjectState)
		{
			e.Result = e.SortOrder == ColumnSortOrder.Ascending ? 1 : -1;
			e.Handled = true;
		}
		else if (item1.ProjectState < item2.ProjectState)
		{
			e.Result = e.SortOrder == ColumnSortOrder.Ascending ? -1 : 1;
			e.Handled = true;
		}
		else
		{
			if (item1.ProjectState != ProjectState.OK || item1.Project == null || item2.Project == null)
			{
				e.Result = item1.DateModified.CompareTo(item2.DateModified);
				e.Handled = true;
			}
			else if ((string)e.Column.Tag == "DateModified")
			{
				// The active project always compares greater than the other item. This check comes
				// before the date comparison, so the active project is placed by this rule and not
				// by its date.
				if (item1.IsActiveProject)
				{
					e.Result = 1;
					e.Handled = true;
				}
				else if (item2.IsActiveProject)
				{
					e.Result = -1;
					e.Handled = true;
				}
				else
				{
					DateTime date1 = item1.Project.LastModified;
					DateTime date2 = item2.Project.LastModified;

					// Unsaved projects report DateTime.MinValue. Turning that into MaxValue ranks
					// them as newer than any saved date, so when both are unsaved they compare
					// equal.
					if (date1 == DateTime.MinValue) // sort projects without a modified date below saved projects...
					{
						date1 = DateTime.MaxValue;
					}
					if (date2 == DateTime.MinValue)
					{
						date2 = DateTime.MaxValue;
					}
					e.Result = date1.CompareTo(date2);
					e.Handled = true;
				}
			}
			else if ((string)e.Column.Tag == "DataSource1" || (string)e.Column.Tag == "DataSource2")
			{
				// get the sorter that we need for this project
				IDataSourceSorter ds1 = (string) e.Column.Tag == "DataSource1" ? item1.Project.SorterForDataSource1 : item1.Project.SorterForDataSource2;
				IDataSourceSorter ds2 = (string) e.Column.Tag == "DataSource1" ? item2.Project.SorterForDataSource1 : item2.Project.SorterForDataSource2;

				e.Result = ds1.ServerText.ToLower().CompareTo(ds2.ServerText.ToLower());
				if(e.Result == 0)
				{
					e.Result = ds1.DatabaseText.ToLower().CompareTo(ds2.DatabaseText.ToLower());
				}
				e.Handled = true;
			}
			else if ((string)e.Column.Tag == "FileName" && !((object)e.Value1).Equals((object)e.Value2))
			{
				if (string.IsNullOrEmpty((string)e.Value1))
				{
					e.Result = e.SortOrder == ColumnSortOrder.Ascending ? 1 : -1; // Always put files with no filename at the bottom
					e.Handled = true;
				}
				else if (string.IsNullOrEmpty((string)e.Value2))
				{
					e.Result = e.SortOrder == ColumnSortOrder.Ascending ? -1 : 1;
					e.Handled = true;
				}
				else
				{
					e.Result = ((string)e.Value1).CompareTo((string)e.Value2);
					e.Handled = true;
				}
			}

		}

	}

	/// <summary>
	/// Draws every cell by hand and sets e.Handled so the grid's default painting is skipped. Each
	/// cell clears its bounds grown by 1 pixel and adds the highlight if its row is the only
	/// selected one. It then paints either the error text or the column's content. The clip is set
	/// to the cell, and both the clip and the font are restored or disposed in the finally block.
	/// </summary>
	private void m_ProjectGridView_RowCellCustomDrawGradientRows(object sender, RowCellCustomDrawEventArgs e)
	{
		var view = (GridView) sender;
		var project = (ProjectItem) view.GetRow(e.RowHandle);
		var font = new Font("Tahoma", 8.25f);


		// Paint base Back
		Rectangle backRect = e.Bounds;
		// Growing the rectangle by 1 pixel on each side covers the edges between cells, so
		// neighbouring cells join without gaps.
		backRect.Inflate(1, 1);

		// Paint the linked-together back between values
		Rectangle bigRect = backRect;
		bigRect.X = view.ViewRect.X + 1;

		// bigRect spans the visible width of all columns. The error message is laid out in this
		// whole-row rectangle in every cell and then clipped to that cell, so the pieces line up
		// as one line of text across the row.
		int sum = 0;
		foreach (GridColumn column in view.Columns)
		{
			sum += column.VisibleWidth;
		}
		bigRect.Width = sum - 2;

		Region oldClip = e.Graphics.Clip;
		e.Graphics.IntersectClip(backRect);
		try
		{
			using (Brush backBrush = new SolidBrush(SystemColors.Window))
			{
				Rectangle backBounds = backRect;
				e.Graphics.FillRectangle(backBrush, backBounds);
			                         
				// If this is the selected row, paint a gently inset blue rectangle in the back
				int[] selectedRows = view.GetSelectedRows();
				// The highlight is drawn only when exactly one row is selected. During a
				// multi-selection no row gets the inset colour.
				if (selectedRows != null && selectedRows.Length == 1 && selectedRows[0] == e.RowHandle)
				{
					using (SolidBrush blueBrush = new SolidBrush(ApplicationConfiguration.Colors.SelectedRow))
					{
						backBounds.Inflate(0, -2);
						// The outermost columns lose 1 pixel at their outer edge so the highlight
						// sits inside the row border.
						switch (e.Column.Name)
						{
							case "m_DataSource1Column":
								backBounds = new Rectangle(backBounds.X + 1, backBounds.Y, backBounds.Width - 1, backBounds.Height);
								break;
							case "m_FilenameColumn":
								backBounds = new Rectangle(backBounds.X, backBounds.Y, backBounds.Width - 1, backBounds.Height);
								break;
						}

						e.Graphics.FillRectangle(blueBrush, backBounds);
					}
				}

				if (project == null || project.ProjectState != ProjectState.OK || project.Project == null)
				{
					// Show an error message
					string failureReason = "because of an unknown failure";
					// A null project gets its own message. An unlisted state keeps the generic
					// "unknown failure" text.
					if(project != null)
					{
						switch (project.ProjectState)
						{
							case ProjectState.CouldNotOpen:
								failureReason = "because it could not be opened";
								break;
							case ProjectState.InvalidFile:
								failureReason = string.Format("because it does not appear to be a {0} project file", ApplicationConfiguration.ProductName);
								break;
							case ProjectState.NotFound:
								failureReason = "because it could not be found";
								break;
							case ProjectState.NewerVersion:
								failureReason = string.Format("because it was created using a different version of {0}", ApplicationConfiguration.ProductName);
								break;
							case ProjectState.InvalidForThisProduct:
								failureReason = string.Format("because {0} does not support the data sources used in this project", ApplicationConfiguration.ProductName);
								break;
						}
					}
					else
					{
						failureReason = "because it is not available";
					}

					string message = string.Format("Could not display {0} {1}", project == null ? "an unknown project" : Path.GetFileName(project.Filename), failureReason);

					Rectangle textBounds = bigRect;
					textBounds.Inflate(-16, -12);
					StringFormat format = new StringFormat();
					format.Alignment = StringAlignment.Near;
					format.LineAlignment = StringAlignment.Center;
					e.Graphics.DrawString(message, font, SystemBrushes.ControlDarkDark, textBounds, format);
					// The message is the cell's whole content, so the method returns here and the
					// column painting below is skipped.
					e.Handled = true;
					return;
				}

				// Work out what to write in it
				Image arrow = project.Project.Direction == UISyncDirection.From2To1 ? ApplicationConfiguration.ImageRepository.LeftArrow24 : ApplicationConfiguration.ImageRepository.RightArrow24;
				switch (e.Column.Tag as string)
				{
					case "DataSource1":
						DataSourcePainter ds1Painter = project.GetSourcePainter1();
						Rectangle ds1Rect = backRect;
						ds1Rect.X += 8;
						ds1Rect.Width -= 8;
						ds1Rect.Y += 4;
						ds1Rect.Height -= 8;
						ds1Painter.PaintSourceDescription(e.Graphics, ds1Rect, SystemBrushes.ControlText, 8.25f, false, project.Project);

						// The arrow is centred on the right edge of the DataSource1 cell, and the
						// DataSource2 case centres it on that cell's left edge. Each cell draws
						// only its half inside its clip, so the two halves meet over the column
						// boundary.
						e.Graphics.DrawImage(arrow, backRect.Right - (arrow.Width - 2) / 2 - 1, backRect.Y + (backRect.Height - arrow.Height) / 2, arrow.Width - 2 , arrow.Height);
						break;
					case "DataSource2":
						DataSourcePainter ds2Painter = project.GetSourcePainter2();
						Rectangle ds2Rect = backRect;
						ds2Rect.Y += 5;
						ds2Rect.Height -= 8;

						ds2Painter.PaintSourceDescription(e.Graphics, ds2Rect, SystemBrushes.ControlText, 8.25f, true, project.Project);

						e.Graphics.DrawImage(arrow, backRect.Left - (arrow.Width - 2) / 2 + 1, backRect.Y + (backRect.Height - arrow.Height) / 2, arrow.Width - 2 , arrow.Height);
						break;
					case "DateModified":
					case "FileName":
						Rectangle rect = backRect;
						Brush textBrush = SystemBrushes.ControlText;
						rect.X += 1;
						rect.Width -= 11;
						rect.Y += 6;
						rect.Height -= 11;
						StringFormat stringFormat = new StringFormat();
						stringFormat.Alignment = StringAlignment.Center;
						stringFormat.LineAlignment = StringAlignment.Center;
						stringFormat.Trimming = StringTrimming.EllipsisCharacter;

						// The text is centred and trimmed with an ellipsis in a rectangle shrunk
						// by a few pixels. Only the file name part of the path is shown.
						string text = ((string)e.Column.Tag == "DateModified") ? project.DateModified : Path.GetFileName(project.Filename);

						if(!string.IsNullOrEmpty(text))
						{
							e.Graphics.DrawString(text, font, textBrush, rect, stringFormat);
						}

						break;
				}
			}
		}
		finally
		{
			e.Graphics.Clip = oldClip;
			font.Dispose();
		}

		e.Handled = true;
	}

	// Only allow editing rows that hold a valid project.
	void gridView_ShowingEditor(object sender, CancelEventArgs e)
	{
		var view = (GridView)sender;
		// Editing is refused for rows with no item and for items whose state is not OK.
		var project = view.GetRow(view.FocusedRowHandle) as ProjectItem;

		if(project == null)
		{
			e.Cancel = true;
			return;
		}

		if(project.ProjectState != ProjectState.OK)
		{
			e.Cancel = true;
		}
	}

	// Convert each project item into display strings for each column in the list
	private void MultiDBListBox_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
	{
		GridView view = (GridView)sender;
		ProjectItem item = (ProjectItem)view.GetRow(e.RowHandle);
		// Items with no loaded Project get empty display text. The data-source columns join the
		// tooltip texts for server and database with a line break.
		if (item == null || item.Project == null)
		{
			e.DisplayText = "";
			return;
		}
		switch(e.Column.Tag as string)
		{
			case "DataSource1":
				DataSourcePainter sourcePainter1 = item.GetSourcePainter1();
				e.DisplayText = sourcePainter1.ServerToolTipText + "\n" + sourcePainter1.DatabaseToolTipText;
				break;
			case "DataSource2":
				DataSourcePainter sourcePainter2 = item.GetSourcePainter2();
				e.DisplayText = sourcePainter2.ServerToolTipText + "\n" + sourcePainter2.DatabaseToolTipText;
				break;
			case "DateModified":
				e.DisplayText = item.DateModified;
				break;
			case "FileName":
				e.DisplayText = item.Filename;
				break;
		}
	}
	
	/// <summary>
	/// Called externally so we can handle up/down keys as if the focus is on the list
	/// </summary>
	/// <param name="m"></param>
	/// <param name="keyData"></param>
	/// <returns></returns>
	public bool HandleNavigationKey(ref Message m, Keys keyData)
	{
		// Up and Down move the grid's focus. The key counts as handled only if exactly one row is
		// selected afterwards. That row is then recorded, the grid is repainted and
		// SelectionChanged is raised. Every other key returns false, and the caller then processes
		// it normally.
		bool workOut = false;
		switch (keyData)
		{
			case Keys.Down:
				m_ProjectGridView.MoveNext();
				workOut = true;
				break;
			case Keys.Up:
				m_ProjectGridView.MovePrev();
				workOut = true;
				break;
		}       

		if(workOut)
		{
			if(m_ProjectGridView.SelectedRowsCount != 1)
			{
				return false;
			}
			else
			{
				m_LastClickedRowHandle = m_ProjectGridView.GetSelectedRows()[0];
				m_ProjectGridView.Invalidate();
				OnSelectionChanged();
				return workOut;
			}
		}
		return false;
	}

	private void OnSelectionChanged() // Moving up and down
	{
		if (m_SelectionChanged != null)
		{
			m_SelectionChanged(this, new EventArgs());
		}
	}

	/// <summary>
	/// The Synchronized add and remove methods run under a lock on this instance.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddRowNavigatedHandler(EventHandler value)
	{
		m_SelectionChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveRowNavigatedHandler(EventHandler value)
	{
		m_SelectionChanged -= value;
	}

	/// <summary>
	/// Returns the highlighted project, or null if no project is highlighted.
	/// </summary>
	public ProjectItem SelectedProject
	{
		get
		{
			if(m_ProjectList == null)
			{
				return null;
			}
			// Returns null for no selection, for a multi-selection, and for handles that are
			// invalid or are not data rows.
			if(m_ProjectGridView.SelectedRowsCount != 1)
			{
				// No rows are selected or multiple rows are selected
				return null;
			}

			int rowIndex = m_ProjectGridView.GetSelectedRows()[0];
			if(!m_ProjectGridView.IsValidRowHandle(rowIndex) || !m_ProjectGridView.IsDataRow(rowIndex))
			{
				// Row appears to be out of bounds or not a data row
				return null;
			}
			return (ProjectItem) m_ProjectGridView.GetRow(rowIndex);
		}
	}

	/// <summary>
	/// The path of the highlighted project, or null if no project is highlighted.
	/// Setting it highlights the project with that path.
	/// </summary>
	public string SelectedFilename
	{
		get
		{
			ProjectItem projectItem = SelectedProject;
			if(projectItem == null)
			{
				return null;
			}
			return projectItem.Filename;
		}
		set
		{
			if(value == null)
			{
				return;
			}
			// Null is ignored and a path that is not in the list throws. The list index is
			// converted to a row handle, because the row's position on screen changes with
			// sorting. The row is then focused and selected, and SelectionChanged is raised.
			int indexOfProject = m_ProjectList.IndexOfFilename(value);
			if(indexOfProject < 0)
			{
				throw new ArgumentException(string.Format("File {0} is not in the project list", value));
			}
			else
			{
				int handle = m_ProjectGridView.GetRowHandle(indexOfProject);
				m_ProjectGridView.FocusedRowHandle = handle;
				m_ProjectGridView.SelectRow(handle);
				OnSelectionChanged();
			}
		}
	}

	// Invalidate column values for the highlighted item. If its state has changed, we need to repaint it
	private void RefreshSelectedItem()
	{
		ProjectItem projectItem = SelectedProject;
		if (projectItem != null)
		{
			// UpdateCurrentRow is called only when Refresh reports a change, so an unchanged item
			// costs no redraw.
			if (projectItem.Refresh()) // Whether the state has changed
			{
				m_ProjectGridView.UpdateCurrentRow();
			}
		}
	}

	// Small down triangle, and an upward copy of it
	private void CreateRepositoryImages()
	{
		// Without an image repository both arrow fields stay null.
		if (ApplicationConfiguration.ImageRepository != null)
		{
			m_ArrowDownImage = ApplicationConfiguration.ImageRepository.DownArrow;
			m_ArrowUpImage = new Bitmap(m_ArrowDownImage.Width, m_ArrowDownImage.Height);
			using (Graphics ug = Graphics.FromImage(m_ArrowUpImage))
			{
				// Moving the origin to the image's centre, rotating by 180 degrees and moving it
				// back turns the image upside down inside the same bounds.
				ug.TranslateTransform((float)m_ArrowDownImage.Width / 2, (float)m_ArrowDownImage.Height / 2);
				ug.RotateTransform(180);
				ug.TranslateTransform( -(float)m_ArrowDownImage.Width / 2, -(float)m_ArrowDownImage.Height / 2);
				ug.InterpolationMode = InterpolationMode.HighQualityBicubic;
				ug.DrawImage(m_ArrowDownImage, 0, 0, m_ArrowDownImage.Width, m_ArrowDownImage.Height);
			}
		}

	}

	private void DrawGridHeaderCell(object sender, ColumnHeaderCustomDrawEventArgs e)
	{
		var graphics = e.Graphics;

		Rectangle rect = e.Bounds;

		// Fills the header with a vertical gradient, draws a border 2 pixels shorter than the
		// cell, and draws a window-coloured line along the bottom. The caption is then centred and
		// a sort arrow added.
		using (Brush brush = new LinearGradientBrush(rect, SystemColors.Window, ApplicationConfiguration.Colors.LightGrayTextColor, LinearGradientMode.Vertical))
		{
			graphics.FillRectangle(brush, rect);
		}

		Rectangle fillRect = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height - 2);
		graphics.DrawRectangle(SystemPens.ActiveBorder, fillRect);
		using (Pen pen = new Pen(SystemColors.Window))
		{
			graphics.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
		}

		Font font = new Font("Tahoma", 8, FontStyle.Regular);

		// measure the string
		SizeF fontSize = graphics.MeasureString(e.Column.Caption, font);

		// work out where to put the string so that it's centered
		RectangleF textRect = new RectangleF();
		// The caption is centred from its measured size. For example, a 344-pixel header and a
		// 70-pixel caption give an X of 137 pixels past the header's left edge.
		textRect.X  = (rect.Width - fontSize.Width) / 2 + rect.X;
		textRect.Y = (rect.Height - fontSize.Height) / 2 + rect.Y;
		textRect.Width = fontSize.Width;
		textRect.Height = fontSize.Height;

		// draw the string..            
		graphics.DrawString(e.Column.Caption, font, SystemBrushes.WindowText, textRect, StringFormat.GenericTypographic);
		font.Dispose();

		// m_ArrowUpImage is null only when no repository existed, and then m_ArrowDownImage is
		// null as well, so this check covers both. The arrow sits 10 pixels in from the right
		// edge.
		if (m_ArrowUpImage != null)
		{
			switch (e.Column.SortOrder)
			{
				case ColumnSortOrder.Ascending:
					graphics.DrawImage(m_ArrowUpImage, fillRect.Right - m_ArrowUpImage.Width - 10, (fillRect.Bottom - m_ArrowUpImage.Height) / 2, m_ArrowUpImage.Width, m_ArrowUpImage.Height);
					break;
				case ColumnSortOrder.Descending:
					graphics.DrawImage(m_ArrowDownImage, fillRect.Right - m_ArrowDownImage.Width - 10, (fillRect.Bottom - m_ArrowDownImage.Height) / 2, m_ArrowDownImage.Width, m_ArrowDownImage.Height);
					break;
			}
		}

		e.Handled = true;
	}

	#region m_ProjectGridView event handlers
	/// <summary>
	/// Both selection and focus changes re-read the selected item and then tell listeners.
	/// </summary>
	private void m_ProjectGridView_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		RefreshSelectedItem();
		OnSelectionChanged();
	}

	private void m_ProjectGridView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
	{
		RefreshSelectedItem();
		OnSelectionChanged();
	}
	#endregion

	#region Project events

	private void OnProjectOpenRequested(EventArgs e)
	{
		if (m_ProjectOpenRequested != null)
		{
			m_ProjectOpenRequested(this, e);
		}
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddProjectOpenRequestedHandler(EventHandler value)
	{
		m_ProjectOpenRequested += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveProjectOpenRequestedHandler(EventHandler value)
	{
		m_ProjectOpenRequested -= value;
	}
	#endregion

	#region m_ProjectGridControl events and panel resizing

	// Asks for the double-clicked project to be opened.
	private void OnDoubleClickOnRow(object sender, EventArgs e)
	{
		// Only a valid row handle holding a ProjectItem raises ProjectOpenRequested. The item
		// travels in ProjectItemEventArgs.
		MouseEventArgs mouseArgs = (MouseEventArgs) e;
		GridHitInfo info = m_ProjectGridView.CalcHitInfo(mouseArgs.X, mouseArgs.Y);
		int rowHandle = info.RowHandle;
		if (m_ProjectGridView.IsValidRowHandle(rowHandle))
		{
			ProjectItem projectItem = m_ProjectGridView.GetRow(rowHandle) as ProjectItem;
			if (projectItem != null)
			{
				OnProjectOpenRequested(new ProjectItemEventArgs(projectItem));
			}
		}
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddProjectChosenHandler(EventHandler value)
	{
		m_OpenClick += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveProjectChosenHandler(EventHandler value)
	{
		m_OpenClick -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddRefreshStartingHandler(EventHandler value)
	{
		m_RefreshStarting += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveRefreshStartingHandler(EventHandler value)
	{
		m_RefreshStarting -= value;
	}

	/// <summary>
	/// SpinStarted is static, so the handler is shared by every instance. The copy in
	/// m_OwnSpinStartedHandlers lets Dispose remove it again.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddSpinStartedHandler(EventHandler value)
	{
		SpinStarted += value;
		m_OwnSpinStartedHandlers += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveSpinStartedHandler(EventHandler value)
	{
		SpinStarted -= value;
		m_OwnSpinStartedHandlers -= value;
	}

	/// <summary>
	/// Same pattern for the static RefreshCompleted event.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddRefreshCompletedHandler(EventHandler value)
	{
		RefreshCompleted += value;
		m_OwnRefreshCompletedHandlers += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveRefreshCompletedHandler(EventHandler value)
	{
		RefreshCompleted -= value;
		m_OwnRefreshCompletedHandlers -= value;
	}

	public bool IsSpinning
	{
		get { return m_EnteringNewProjectName; }
	}

	private void m_ProjectGridControl_MouseMove(object sender, MouseEventArgs e)
	{
		// The cursor becomes a hand over any row and returns to the default elsewhere. It is only
		// assigned when it changes.
		GridHitInfo hitInfo = m_ProjectGridView.CalcHitInfo(e.X, e.Y);
		if (hitInfo.InRow)
		{
			if (m_ProjectGridControl.Cursor != Cursors.Hand)
			{
				m_ProjectGridControl.Cursor = Cursors.Hand;
			}
		}
		else
		{
			if (m_ProjectGridControl.Cursor != Cursors.Default)
			{
				m_ProjectGridControl.Cursor = Cursors.Default;
			}
		}
	}
	#endregion

	public string FilterPhrase
	{
		get { return m_ProjectList.FilterPhrase; }
		set { m_ProjectList.FilterPhrase = value; }
	}

	public int FilteredOutCount
	{
		// Projects hidden by the filter: the updater's total minus the filtered binding's count.
		// For example, 12 found and 9 shown gives 3.
		get { return m_ProjectList.ProjectListUpdater.Count - m_ProjectList.Count; }
	}

	#region Wait panel and error page

	// Centre the panel if we resize it
	private void m_WaitPanel_Resize(object sender, EventArgs e)
	{
		// Centres the wait panel in its parent. For example, a 200x100 panel in a 1280x372 parent
		// goes to (540, 136).
		Rectangle waitPanelBounds = m_WaitPanel.Bounds;
		Rectangle panelBounds = m_WaitPanel.Parent.Bounds;
		waitPanelBounds = new Rectangle(
			panelBounds.Left + (panelBounds.Width - waitPanelBounds.Width) / 2,
			panelBounds.Top + (panelBounds.Height - waitPanelBounds.Height) / 2,
			waitPanelBounds.Width,
			waitPanelBounds.Height);

		m_WaitPanel.Bounds = waitPanelBounds;
	}

	private void ProjectList_Refreshing(object sender, EventArgs e)
	{
		if (DesignMode)
		{
			return;
		}

		// Later Refreshing events while the timer is already running do nothing, so SpinStarted is
		// raised once per pending refresh.
		if(!m_WaitTimer.Enabled)
		{
			m_WaitTimer.Start();
			m_EnteringNewProjectName = true;
			if (SpinStarted != null)
			{
				SpinStarted(this, new EventArgs());
			}
		}
	}

	private void m_WaitTimer_Tick(object sender, EventArgs e)
	{
		if (DesignMode)
		{
			return;
		}

		// The timer keeps ticking while ShouldCancel and IsRefreshing are equal. An uncancelled
		// refresh in progress (IsRefreshing true, ShouldCancel false) gets past this check, stops
		// the timer, starts the spinner and shows the waiting page.
		if(m_ProjectList.ProjectListUpdater.ShouldCancel == m_ProjectList.ProjectListUpdater.IsRefreshing)
		{
			return;
		}

		m_WaitTimer.Stop();
		m_Spinny.Spin = true;

		// When the page actually changes it is invalidated and repainted right away. TabStop is
		// cleared on both paths so the waiting page takes no focus.
		if(m_GridTabControl.SelectedTabPage != m_WaitingTab)
		{
			TabStop = false;
			m_GridTabControl.SelectedTabPage = m_WaitingTab;
			m_GridTabControl.Invalidate();
			m_GridTabControl.Refresh();
		}
		else
		{
			TabStop = false;
			m_GridTabControl.SelectedTabPage = m_WaitingTab;
		}
	}

	private void ProjectList_Refreshed(object sender, EventArgs e)
	{
		if (DesignMode)
		{
			return;
		}

		// The page is chosen in a fixed order: the error page if the binding is invalid, the
		// no-projects page if the updater found nothing, and the grid otherwise. Only the grid
		// page sets TabStop and focuses the view. The first row is selected only when the page
		// changes, except on the error path, where it is always selected.
		if(!m_ProjectList.ProjectListUpdater.IsRefreshing) // Ignore partial refreshes
		{
			m_WaitTimer.Stop();
			m_EnteringNewProjectName = false;
			m_Spinny.Spin = false;

			if (IsValid == false)
			{
				Exception error = LastFailureReason;
				m_ErrorMessage = (error == null) ? "" : error.Message;

				SelectFirstRow();
				m_ErrorPanel.Invalidate();
				m_GridTabControl.SelectedTabPage = m_ErrorTabPage;
				TabStop = false;
			}
			else if (m_ProjectList.ProjectListUpdater.Count == 0)
			{
				if(m_GridTabControl.SelectedTabPage != m_NoProjectsPage)
				{
					SelectFirstRow();
					m_GridTabControl.SelectedTabPage = m_NoProjectsPage;
					TabStop = false;
				}
			}
			else
			{
				if(m_GridTabControl.SelectedTabPage != m_GridTab)
				{
					SelectFirstRow();
					m_GridTabControl.SelectedTabPage = m_GridTab;
					m_ProjectGridView.Focus();
					TabStop = true;
				}
			}

			if (RefreshCompleted != null)
			{
				RefreshCompleted(this, new EventArgs());
			}
		}

		// These two calls run after every Refreshed, including partial ones that skip the page
		// logic above.
		RebindDataSource();
		OnSelectionChanged();
	}

	private void ProjectList_Refreshed2(object sender, EventArgs e)
	{
		UpdateSelectionAfterRefresh();
	}

	// Draw the error message.
	private void m_ErrorPanel_Paint(object sender, PaintEventArgs e)
	{
		Control errorPanel = (Control)sender;

		Image exclamationImage = ApplicationConfiguration.ImageRepository.Error;
		Font fnt = new Font("Tahoma", 8.25f);
		Font boldFnt = new Font(fnt, FontStyle.Bold);

		// Draws the error image at (4, 4) with a bold heading to its right. The stored message is
		// wrapped in the space below the heading, keeping an 8-pixel right margin.
		e.Graphics.DrawImage(exclamationImage, 4, 4, exclamationImage.Width, exclamationImage.Height);
		e.Graphics.DrawString("Unable to browse this folder", boldFnt, SystemBrushes.ControlText, 4 + exclamationImage.Width + 4, 4);
		StringFormat sf = new StringFormat();
		if (m_ErrorMessage != null)
		{
			e.Graphics.DrawString(m_ErrorMessage, fnt, SystemBrushes.ControlText, new RectangleF(4 + exclamationImage.Width + 4, 4 + boldFnt.Height + 2, errorPanel.Bounds.Width - (4 + exclamationImage.Width + 4 + 8), errorPanel.Bounds.Height - 4), sf);
		}
		boldFnt.Dispose();
		fnt.Dispose();
	}

	#endregion

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
			{
				components.Dispose();
			}

			m_LoadedInitialState = false;
			// The grid is detached from the binding before the binding is disposed.
			m_ProjectGridControl.DataSource = null;

			if(m_ProjectList != null)
			{
				m_ProjectList.Dispose();
				m_ProjectList = null;
			}

			// Only the up arrow was created by this control. The down arrow came from the image
			// repository.
			if(m_ArrowUpImage != null)
			{
				m_ArrowUpImage.Dispose();
			}
			// SpinStarted and RefreshCompleted are static, so only the handlers registered
			// through this instance are removed here.
			if (m_OwnSpinStartedHandlers != null)
			{
				foreach (EventHandler handler in m_OwnSpinStartedHandlers.GetInvocationList())
				{
					SpinStarted -= handler;
				}
			}
			if (m_OwnRefreshCompletedHandlers != null)
			{
				foreach (EventHandler handler in m_OwnRefreshCompletedHandlers.GetInvocationList())
				{
					RefreshCompleted -= handler;
				}
			}
			m_OwnSpinStartedHandlers = null;
			m_OwnRefreshCompletedHandlers = null;
			m_ProjectOpenRequested = null;
			m_SelectionChanged = null;
			m_RefreshStarting = null;

		}
		
		base.Dispose(disposing);
	}

#region Component Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
		this.m_WaitPanel = new DevExpress.XtraEditors.PanelControl();
		this.m_Spinny = new ZalriLio.Shared.Controls.Spinner.SpinnyWidget();
		this.m_waiter = new ZalriLio.Shared.Controls.Spinner.Spinner(this.components);
		DevExpress.XtraEditors.PanelControl panelControl1 = new DevExpress.XtraEditors.PanelControl();
		DevExpress.XtraEditors.PanelControl panelControl2 = new DevExpress.XtraEditors.PanelControl();
		this.m_ErrorPanel = new DevExpress.XtraEditors.PanelControl();
		DevExpress.XtraEditors.PanelControl m_NoProjectsPanel = new DevExpress.XtraEditors.PanelControl();
		System.Windows.Forms.Label m_NoProjectsLabel = new System.Windows.Forms.Label();
		this.m_ProjectGridControl = new DevExpress.XtraGrid.GridControl();
		this.m_ProjectGridView = new ZalriLio.SQLToolsUI.ApplicationHandling.SafeGridView();
		this.m_DataSource1Column = new DevExpress.XtraGrid.Columns.GridColumn();
		this.m_DataSource2Column = new DevExpress.XtraGrid.Columns.GridColumn();
		this.m_DateModifiedColumn = new DevExpress.XtraGrid.Columns.GridColumn();
		this.m_FilenameColumn = new DevExpress.XtraGrid.Columns.GridColumn();
		this.m_GridTabControl = new DevExpress.XtraTab.XtraTabControl();
		this.m_GridTab = new DevExpress.XtraTab.XtraTabPage();
		this.m_WaitingTab = new DevExpress.XtraTab.XtraTabPage();
		this.m_ErrorTabPage = new DevExpress.XtraTab.XtraTabPage();
		this.m_NoProjectsPage = new DevExpress.XtraTab.XtraTabPage();
		this.m_WaitTimer = new System.Windows.Forms.Timer(this.components);
		((System.ComponentModel.ISupportInitialize)(panelControl1)).BeginInit();
		panelControl1.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.m_WaitPanel)).BeginInit();
		this.m_WaitPanel.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(panelControl2)).BeginInit();
		panelControl2.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.m_ErrorPanel)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(m_NoProjectsPanel)).BeginInit();
		m_NoProjectsPanel.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.m_ProjectGridControl)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.m_ProjectGridView)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.m_GridTabControl)).BeginInit();
		this.m_GridTabControl.SuspendLayout();
		this.m_GridTab.SuspendLayout();
		this.m_WaitingTab.SuspendLayout();
		this.m_ErrorTabPage.SuspendLayout();
		this.m_NoProjectsPage.SuspendLayout();
		this.SuspendLayout();
		// 
		// label1
		// 
		label1.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		label1.Location = new System.Drawing.Point(3, 66);
		label1.Name = "label1";
		label1.Size = new System.Drawing.Size(194, 23);
		label1.TabIndex = 3;
		label1.Text = "Updating the List of Projects...";
		label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
		// 
		// panelControl1
		// 
		panelControl1.Appearance.BackColor = System.Drawing.SystemColors.ControlLight;
		panelControl1.Appearance.Options.UseBackColor = true;
		panelControl1.Controls.Add(this.m_WaitPanel);
		panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
		panelControl1.Location = new System.Drawing.Point(0, 0);
		panelControl1.Name = "panelControl1";
		panelControl1.Size = new System.Drawing.Size(1280, 372);
		panelControl1.TabIndex = 1;
		// 
		// m_WaitPanel
		// 
		this.m_WaitPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
		this.m_WaitPanel.Controls.Add(label1);
		this.m_WaitPanel.Controls.Add(this.m_Spinny);
		this.m_WaitPanel.Location = new System.Drawing.Point(201, 161);
		this.m_WaitPanel.Name = "m_WaitPanel";
		this.m_WaitPanel.Size = new System.Drawing.Size(200, 100);
		this.m_WaitPanel.TabIndex = 2;
		// 
		// m_Spinny
		// 
		this.m_Spinny.BackColor = System.Drawing.Color.Transparent;
		this.m_Spinny.Location = new System.Drawing.Point(84, 28);
		this.m_Spinny.MaximumSize = new System.Drawing.Size(32, 32);
		this.m_Spinny.MinimumSize = new System.Drawing.Size(32, 32);
		this.m_Spinny.Name = "m_Spinny";
		this.m_Spinny.Size = new System.Drawing.Size(32, 32);
		this.m_Spinny.SpinnerDrawer = this.m_waiter;
		this.m_Spinny.TabIndex = 2;
		// 
		// panelControl2
		// 
		panelControl2.Appearance.BackColor = System.Drawing.SystemColors.ControlLight;
		panelControl2.Appearance.Options.UseBackColor = true;
		panelControl2.Controls.Add(this.m_ErrorPanel);
		panelControl2.Dock = System.Windows.Forms.DockStyle.Fill;
		panelControl2.Location = new System.Drawing.Point(0, 0);
		panelControl2.Name = "panelControl2";
		panelControl2.Size = new System.Drawing.Size(1280, 372);
		panelControl2.TabIndex = 2;
		// 
		// m_ErrorPanel
		// 
		this.m_ErrorPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
		this.m_ErrorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_ErrorPanel.Location = new System.Drawing.Point(2, 2);
		this.m_ErrorPanel.Name = "m_ErrorPanel";
		this.m_ErrorPanel.Padding = new System.Windows.Forms.Padding(0, 8, 8, 8);
		this.m_ErrorPanel.Size = new System.Drawing.Size(1276, 368);
		this.m_ErrorPanel.TabIndex = 1;
		this.m_ErrorPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.m_ErrorPanel_Paint);
		// 
		// m_NoProjectsPanel
		// 
		m_NoProjectsPanel.Appearance.BackColor = System.Drawing.SystemColors.ControlLight;
		m_NoProjectsPanel.Appearance.Options.UseBackColor = true;
		m_NoProjectsPanel.Controls.Add(m_NoProjectsLabel);
		m_NoProjectsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		m_NoProjectsPanel.Location = new System.Drawing.Point(0, 0);
		m_NoProjectsPanel.Name = "m_NoProjectsPanel";
		m_NoProjectsPanel.Size = new System.Drawing.Size(1280, 372);
		m_NoProjectsPanel.TabIndex = 1;
		// 
		// m_NoProjectsLabel
		// 
		m_NoProjectsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
		m_NoProjectsLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		m_NoProjectsLabel.Location = new System.Drawing.Point(2, 2);
		m_NoProjectsLabel.Name = "m_NoProjectsLabel";
		m_NoProjectsLabel.Size = new System.Drawing.Size(1276, 368);
		m_NoProjectsLabel.ForeColor = System.Drawing.SystemColors.WindowText;
		m_NoProjectsLabel.BackColor = System.Drawing.SystemColors.Window;
		m_NoProjectsLabel.TabIndex = 1;
		m_NoProjectsLabel.Text = "No projects are available in this folder.\r\n\r\nTo create a new project, click the New button. To" +
"  pick a different folder, click the \'...\' button.";
		m_NoProjectsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		// 
		// m_ProjectGridControl
		// 
		this.m_ProjectGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_ProjectGridControl.Location = new System.Drawing.Point(0, 0);
		this.m_ProjectGridControl.MainView = this.m_ProjectGridView;
		this.m_ProjectGridControl.Name = "m_ProjectGridControl";
		this.m_ProjectGridControl.Size = new System.Drawing.Size(1280, 372);
		this.m_ProjectGridControl.TabIndex = 1;
		this.m_ProjectGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
        this.m_ProjectGridView});
		// 
		// m_ProjectGridView
		// 
		this.m_ProjectGridView.ActiveFilterEnabled = false;
		this.m_ProjectGridView.Appearance.FocusedCell.BorderColor = System.Drawing.Color.Goldenrod;
		this.m_ProjectGridView.Appearance.FocusedCell.Options.UseBorderColor = true;
		this.m_ProjectGridView.Appearance.FocusedRow.BorderColor = System.Drawing.Color.Goldenrod;
		this.m_ProjectGridView.Appearance.FocusedRow.Options.UseBorderColor = true;
		this.m_ProjectGridView.Appearance.Row.BorderColor = System.Drawing.SystemColors.ControlDark;
		this.m_ProjectGridView.Appearance.Row.Options.UseBorderColor = true;
		this.m_ProjectGridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
		this.m_ProjectGridView.ColumnPanelRowHeight = 25;
		this.m_ProjectGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
        this.m_DataSource1Column,
        this.m_DataSource2Column,
        this.m_DateModifiedColumn,
        this.m_FilenameColumn});
		this.m_ProjectGridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
		this.m_ProjectGridView.GridControl = this.m_ProjectGridControl;
		this.m_ProjectGridView.Name = "m_ProjectGridView";
		this.m_ProjectGridView.OptionsBehavior.AutoPopulateColumns = false;
		this.m_ProjectGridView.OptionsBehavior.Editable = false;
		this.m_ProjectGridView.OptionsCustomization.AllowColumnMoving = false;
		this.m_ProjectGridView.OptionsCustomization.AllowFilter = false;
		this.m_ProjectGridView.OptionsCustomization.AllowGroup = false;
		this.m_ProjectGridView.OptionsLayout.StoreDataSettings = false;
		this.m_ProjectGridView.OptionsLayout.StoreVisualOptions = false;
		this.m_ProjectGridView.OptionsMenu.EnableColumnMenu = false;
		this.m_ProjectGridView.OptionsMenu.EnableFooterMenu = false;
		this.m_ProjectGridView.OptionsMenu.EnableGroupPanelMenu = false;
		this.m_ProjectGridView.OptionsNavigation.UseTabKey = false;
		this.m_ProjectGridView.OptionsSelection.EnableAppearanceHideSelection = false;
		this.m_ProjectGridView.OptionsSelection.UseIndicatorForSelection = false;
		this.m_ProjectGridView.OptionsView.ShowGroupPanel = false;
		this.m_ProjectGridView.OptionsView.ShowHorzLines = false;
		this.m_ProjectGridView.OptionsView.ShowIndicator = false;
		this.m_ProjectGridView.OptionsView.ShowPreviewLines = false;
		this.m_ProjectGridView.OptionsView.ShowVertLines = false;
		this.m_ProjectGridView.RowHeight = 49;
		this.m_ProjectGridView.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
        new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.m_DateModifiedColumn, DevExpress.Data.ColumnSortOrder.Descending)});
		this.m_ProjectGridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.m_ProjectGridView_FocusedRowChanged);
		this.m_ProjectGridView.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.m_ProjectGridView_SelectionChanged);
		this.m_ProjectGridView.DoubleClick += new System.EventHandler(this.OnDoubleClickOnRow);
		this.m_ProjectGridView.CustomColumnDisplayText += new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(this.MultiDBListBox_CustomColumnDisplayText);
		this.m_ProjectGridView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.m_ProjectGridView_RowCellCustomDrawGradientRows);
		this.m_ProjectGridView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_ProjectGridControl_MouseMove);
		this.m_ProjectGridView.CustomColumnSort += new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventHandler(this.MultiDBListBox_CustomColumnSort);
		this.m_ProjectGridView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.gridView_ShowingEditor);
		// 
		// m_DataSource1Column
		// 
		this.m_DataSource1Column.AppearanceCell.Options.UseTextOptions = true;
		this.m_DataSource1Column.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
		this.m_DataSource1Column.AppearanceHeader.Options.UseTextOptions = true;
		this.m_DataSource1Column.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
		this.m_DataSource1Column.Caption = "Data Source 1";
		this.m_DataSource1Column.FieldName = "DataSource1";
		this.m_DataSource1Column.MinWidth = 184;
		this.m_DataSource1Column.Name = "m_DataSource1Column";
		this.m_DataSource1Column.OptionsColumn.AllowEdit = false;
		this.m_DataSource1Column.OptionsColumn.AllowFocus = false;
		this.m_DataSource1Column.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
		this.m_DataSource1Column.Tag = "DataSource1";
		this.m_DataSource1Column.Visible = true;
		this.m_DataSource1Column.VisibleIndex = 0;
		this.m_DataSource1Column.Width = 344;
		// 
		// m_DataSource2Column
		// 
		this.m_DataSource2Column.AppearanceCell.Options.UseTextOptions = true;
		this.m_DataSource2Column.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
		this.m_DataSource2Column.AppearanceHeader.Options.UseTextOptions = true;
		this.m_DataSource2Column.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
		this.m_DataSource2Column.Caption = "Data Source 2";
		this.m_DataSource2Column.FieldName = "DataSource2";
		this.m_DataSource2Column.MinWidth = 184;
		this.m_DataSource2Column.Name = "m_DataSource2Column";
		this.m_DataSource2Column.OptionsColumn.AllowEdit = false;
		this.m_DataSource2Column.OptionsColumn.AllowFocus = false;
		this.m_DataSource2Column.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
		this.m_DataSource2Column.Tag = "DataSource2";
		this.m_DataSource2Column.Visible = true;
		this.m_DataSource2Column.VisibleIndex = 1;
		this.m_DataSource2Column.Width = 363;
		// 
		// m_DateModifiedColumn
		// 
		this.m_DateModifiedColumn.AppearanceCell.Options.UseTextOptions = true;
		this.m_DateModifiedColumn.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
		this.m_DateModifiedColumn.AppearanceHeader.Options.UseTextOptions = true;
		this.m_DateModifiedColumn.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
		this.m_DateModifiedColumn.Caption = "Date Modified";
		this.m_DateModifiedColumn.FieldName = "DateModified";
		this.m_DateModifiedColumn.MinWidth = 121;
		this.m_DateModifiedColumn.Name = "m_DateModifiedColumn";
		this.m_DateModifiedColumn.OptionsColumn.AllowEdit = false;
		this.m_DateModifiedColumn.OptionsColumn.AllowFocus = false;
		this.m_DateModifiedColumn.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
		this.m_DateModifiedColumn.Tag = "DateModified";
		this.m_DateModifiedColumn.Visible = true;
		this.m_DateModifiedColumn.VisibleIndex = 2;
		this.m_DateModifiedColumn.Width = 231;
		// 
		// m_FilenameColumn
		// 
		this.m_FilenameColumn.AppearanceCell.Options.UseTextOptions = true;
		this.m_FilenameColumn.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
		this.m_FilenameColumn.AppearanceHeader.Options.UseTextOptions = true;
		this.m_FilenameColumn.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
		this.m_FilenameColumn.Caption = "File Name";
		this.m_FilenameColumn.FieldName = "FileName";
		this.m_FilenameColumn.MinWidth = 121;
		this.m_FilenameColumn.Name = "m_FilenameColumn";
		this.m_FilenameColumn.OptionsColumn.AllowEdit = false;
		this.m_FilenameColumn.OptionsColumn.AllowFocus = false;
		this.m_FilenameColumn.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
		this.m_FilenameColumn.Tag = "FileName";
		this.m_FilenameColumn.Visible = true;
		this.m_FilenameColumn.VisibleIndex = 3;
		this.m_FilenameColumn.Width = 338;
		// 
		// m_GridTabControl
		// 
		this.m_GridTabControl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
		this.m_GridTabControl.BorderStylePage = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
		this.m_GridTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_GridTabControl.Location = new System.Drawing.Point(0, 0);
		this.m_GridTabControl.Name = "m_ControlViews";
		this.m_GridTabControl.PaintStyleName = "Flat";
		this.m_GridTabControl.SelectedTabPage = this.m_GridTab;
		this.m_GridTabControl.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
		this.m_GridTabControl.Size = new System.Drawing.Size(1280, 372);
		this.m_GridTabControl.TabIndex = 2;
		this.m_GridTabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
        this.m_GridTab,
        this.m_WaitingTab,
        this.m_ErrorTabPage,
        this.m_NoProjectsPage});
		this.m_GridTabControl.TabStop = false;
		this.m_GridTabControl.Text = "xtraTabControl1";
		// 
		// m_GridTab
		// 
		this.m_GridTab.Controls.Add(this.m_ProjectGridControl);
		this.m_GridTab.Name = "m_GridTab";
		this.m_GridTab.Size = new System.Drawing.Size(1280, 372);
		this.m_GridTab.Text = "xtraTabPage1";
		// 
		// m_WaitingTab
		// 
		this.m_WaitingTab.Controls.Add(panelControl1);
		this.m_WaitingTab.Name = "m_WaitingTab";
		this.m_WaitingTab.Size = new System.Drawing.Size(1280, 372);
		this.m_WaitingTab.Text = "xtraTabPage2";
		this.m_WaitingTab.Resize += new System.EventHandler(this.m_WaitPanel_Resize);
		// 
		// m_ErrorTabPage
		// 
		this.m_ErrorTabPage.Controls.Add(panelControl2);
		this.m_ErrorTabPage.Name = "m_ErrorTabPage";
		this.m_ErrorTabPage.Size = new System.Drawing.Size(1280, 372);
		this.m_ErrorTabPage.Text = "xtraTabPage1";
		// 
		// m_NoProjectsPage
		// 
		this.m_NoProjectsPage.Controls.Add(m_NoProjectsPanel);
		this.m_NoProjectsPage.Name = "m_NoProjectsPage";
		this.m_NoProjectsPage.Size = new System.Drawing.Size(1280, 372);
		this.m_NoProjectsPage.Text = "xtraTabPage1";
		// 
		// m_WaitTimer
		// 
		this.m_WaitTimer.Tick += new System.EventHandler(this.m_WaitTimer_Tick);
		// 
		// ProjectGridControl
		// 
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
		this.Controls.Add(this.m_GridTabControl);
		this.Name = "ProjectGridControl";
		this.Size = new System.Drawing.Size(1280, 372);
		this.Load += new System.EventHandler(this.ProjectGridControl_Load);
		((System.ComponentModel.ISupportInitialize)(panelControl1)).EndInit();
		panelControl1.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.m_WaitPanel)).EndInit();
		this.m_WaitPanel.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(panelControl2)).EndInit();
		panelControl2.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.m_ErrorPanel)).EndInit();
		((System.ComponentModel.ISupportInitialize)(m_NoProjectsPanel)).EndInit();
		m_NoProjectsPanel.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.m_ProjectGridControl)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.m_ProjectGridView)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.m_GridTabControl)).EndInit();
		this.m_GridTabControl.ResumeLayout(false);
		this.m_GridTab.ResumeLayout(false);
		this.m_WaitingTab.ResumeLayout(false);
		this.m_ErrorTabPage.ResumeLayout(false);
		this.m_NoProjectsPage.ResumeLayout(false);
		this.ResumeLayout(false);

	}
#endregion

	private System.ComponentModel.IContainer components;
	private DevExpress.XtraGrid.GridControl m_ProjectGridControl;
	private DevExpress.XtraGrid.Views.Grid.GridView m_ProjectGridView;
	private DevExpress.XtraGrid.Columns.GridColumn m_DataSource1Column;
	private DevExpress.XtraGrid.Columns.GridColumn m_DateModifiedColumn;
	private DevExpress.XtraGrid.Columns.GridColumn m_FilenameColumn;
	/// <summary>
	/// Its tab headers are hidden, so it works as a page switcher between the grid, waiting, error
	/// and no-projects pages.
	/// </summary>
	private XtraTabControl m_GridTabControl;
	private XtraTabPage m_GridTab;
	private XtraTabPage m_WaitingTab;
	private PanelControl m_WaitPanel;
	private SpinnyWidget m_Spinny;
	private Spinner m_waiter;
	private System.Windows.Forms.Timer m_WaitTimer;
	private XtraTabPage m_ErrorTabPage;
	private PanelControl m_ErrorPanel;
	private XtraTabPage m_NoProjectsPage;
	private DevExpress.XtraGrid.Columns.GridColumn m_DataSource2Column;
}
