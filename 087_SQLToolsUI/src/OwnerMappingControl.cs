/*
 * Splits owner/schema mappings into two grids: pairs with both sides set go to the top grid, and
 * half-filled ones go to the lower grid, where the Map and Unmap buttons join or split them. A
 * mapping executor drives loading through listener callbacks (TasksStarting, TasksFinished,
 * CancelledTask, ExceptionOccured, RefreshMapping). When the window handle does not exist yet, a
 * callback stores itself in m_NextExpectedCall, and OnVisibleChanged replays it once the control
 * is shown. FinishLoading clones the controller's mappings, replays the recorded user actions onto
 * the clone and rebuilds both grids. Each map or unmap is appended to m_PreviousUserActions,
 * raised through MappingRemoved and handed back to the executor so the display is rebuilt with the
 * same changes.
 */
using System.Collections.Generic;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLToolsUI.ProjectConfiguration;
using ZalriLio.SQLToolsUI.Projects;
using ZalriLio.Shared.Controls.Spinner;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.Shared.SQL;
using ZalriLio.SQLToolsUI;

/// <summary>
/// The control which handles selecting and showing the owner mappings
/// </summary>
internal partial class OwnerMappingControl : ProjectConfigTabsFrame, ISharedMappingControllerListener
{
	#region various members
	/// <summary>
	/// Working copy produced by controller.CloneMappings; it is owned here and disposed when
	/// ShowTableMappings replaces it and in Dispose.
	/// </summary>
	private IMappableObject m_SchemaMappings;
	/// <summary>
	/// Rows whose mapping has both Obj1 and Obj2 set; RebuildRows rebuilds this list and binds it
	/// to the top grid.
	/// </summary>
	private List<OwnerMappingRow> m_MappedObjects;
	/// <summary>
	/// Rows whose mapping lacks Obj1 or Obj2; RebuildRows binds this list to the lower grid.
	/// </summary>
	private List<OwnerMappingRow> m_UnmappedObjects;
	/// <summary>
	/// Taken from controller.DefaultMappings on each ShowTableMappings; the restore defaults button
	/// rebuilds the grids from it.
	/// </summary>
	private IMappableObject m_WantedSchemaMappings;
	/// <summary>
	/// Ordered log of map and unmap actions. TasksStarting reseeds it from a copy of the
	/// controller's UserActions, and cancel, restore defaults and an unstarted Populate clear it.
	/// </summary>
	private List<SelectTableEvent> m_PreviousUserActions = new List<SelectTableEvent>();

	/// <summary>
	/// Set in Dispose; the executor callbacks and the timer check it before calling Invoke.
	/// </summary>
	private bool m_AlreadyDisposed;
	/// <summary>
	/// True once an exception message is on screen, so TasksFinished and the timer tick leave the
	/// error panel in place; TasksStarting and Populate set it back to false.
	/// </summary>
	private bool m_ShowMessageInsteadOfMappings;
	private UISyncDirection m_SyncDirection;
	private string m_ExceptionToShow;
	/// <summary>
	/// Callback deferred because no handle existed when it arrived; OnVisibleChanged dispatches on
	/// it.
	/// </summary>
	private TaskState m_NextExpectedCall;
	/// <summary>
	/// True only while a button handler runs ForceRefreshOfDisplay, so a TasksFinished raised
	/// during that call does not reload the grids through FinishLoading.
	/// </summary>
	private bool m_RedrewGridAfterUserChanges;
	/// <summary>
	/// Remembers that Populate ran without starting mapping; its value is passed to StartMapping
	/// the next time mapping does start.
	/// </summary>
	private bool m_NeverStartedMapping;

	public event EventHandler DefaultsRestored;
	public event EventHandler<UserActionEventArgs> MappingRemoved;

	private IMappingExecutor m_MappingExecutor;

	/// <summary>
	/// True means the unmapped grid is picking the left owner (stored as ownerSelection.MapsTo);
	/// false means the right owner (MapsFrom). The Right and Left arrow keys toggle it.
	/// </summary>
	private bool m_DisableNavigation = true;
	#endregion

	#region designer members
	private System.ComponentModel.IContainer components;
	private PanelControl m_TopBorder;
	private PanelControl m_MiddlePanel;
	private PanelControl m_MiddleTopBorder;
	private PanelControl m_MiddleBottomBorder;
	private GridColumn gridColumn1;
	private GridColumn gridColumn2;
	private GridColumn gridColumn3;
	private GridColumn gridColumn4;
	private GridColumn gridColumn5;
	private GridColumn gridColumn6;
	private GridControl m_MappedGrid;
	private GridControl m_UnmappedGrid;
	private SimpleButton m_DefaultsButton;
	private DefaultToolTipController m_ToolTipController;
	private TableLayoutPanel m_TableLayoutMappingButtons;
	private Panel m_PanelMappingButtons;
	private SimpleButton m_btnUnmap;
	private SimpleButton m_btnMap;
	private System.Windows.Forms.Timer m_LoadDelayTimer;
	private ZalriLio.Shared.Controls.Spinner.Spinner m_Spinner;
	private Panel m_ShowErrorPanel;
	private Panel m_ShowSpinnyPanel;
	private PictureBox m_PictureBoxShowError;
	private Label m_LabelErrorMessage;
	private Label m_SpinnyWidgetLabel;
	private SpinnyWidget m_SpinnyWidget;
	private SafeGridView gridView1;
	private SafeGridView gridView3;
	private SafeGridView m_MappedView;
	private SafeGridView m_UnmappedView;
	#endregion

	public OwnerMappingControl()
	{
		InitializeComponent();

		// Docking uses reverse add order, so the last-added top border docks first. The mapped
		// grid and middle panel then stack below it, and the unmapped grid fills what remains.
		ContentPanel.Controls.Add(m_ShowErrorPanel);
		ContentPanel.Controls.Add(m_ShowSpinnyPanel);
		ContentPanel.Controls.Add(m_UnmappedGrid);
		ContentPanel.Controls.Add(m_MiddlePanel);
		ContentPanel.Controls.Add(m_MappedGrid);
		ContentPanel.Controls.Add(m_TopBorder);

		// Put our images in the panel souring the image
		if (ApplicationConfiguration.ImageRepository != null)
			m_PictureBoxShowError.Image = ApplicationConfiguration.ImageRepository.Warning48;

		// Both selection states start empty, so the map and unmap buttons have nothing to act on
		// until the user picks rows.
		mappedSelection = default(ResettableState);
		ownerSelection = default(ResettableState);

		// Tab leaves each grid instead of moving between cells.
		m_MappedView.OptionsNavigation.UseTabKey = false;
		m_UnmappedView.OptionsNavigation.UseTabKey = false;

		// make them look like focus rectangles, but never show them so that we can do our own focus banner handling.
		m_UnmappedView.FocusRectStyle = DrawFocusRectStyle.CellFocus;
		m_MappedView.FocusRectStyle = DrawFocusRectStyle.CellFocus;

		m_MappedView.GotFocus += m_MappedGrid_GotFocus;
		m_MappedView.FocusedRowChanged += m_MappedGrid_FocusedRowChanged;
		m_UnmappedView.GotFocus += m_UnmappedGrid_GotFocus;
		m_UnmappedView.FocusedRowChanged += m_UnmappedGrid_FocusedRowChanged;
		m_UnmappedGrid.KeyDown += GridKey;

		// A control has one parent, so adding these panels here moves them out of ContentPanel,
		// and the error and loading panels cover the mapped grid area.
		m_MappedGrid.Controls.Add(m_ShowErrorPanel);
		m_MappedGrid.Controls.Add(m_ShowSpinnyPanel);

		m_btnUnmap.Enabled = false;
		m_btnMap.Enabled = false;

		// stop the bands going wider than the grid
		m_MappedView.Columns[0].Width = m_MappedView.Columns[0].Width + 4;
		// The +4 and -4 width changes cancel out, so the total width of the three columns is
		// unchanged.
		m_MappedView.Columns[2].Width = m_MappedView.Columns[2].Width - 4;
		m_UnmappedView.Columns[0].Width = m_UnmappedView.Columns[0].Width + 4;
		m_UnmappedView.Columns[2].Width = m_UnmappedView.Columns[2].Width - 4;

		m_MappedView.Name = "ZalriLio.SQLToolsUI.ProjectConfiguration.OwnerMappingControl.m_MappedView";
		m_UnmappedView.Name = "ZalriLio.SQLToolsUI.ProjectConfiguration.OwnerMappingControl.m_UnmappedView";
	}

	/// <summary>
	/// Gets whether the content has been created
	/// </summary>
	public override bool ContentCreated
	{
		// Always reports false, whatever has been loaded.
		get { return false; }
	}

	/// <summary>
	/// Switch between selecting the left and the right owner in the unmapped grid
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void GridKey(object sender, KeyEventArgs e)
	{
		// only relevant for the unmapped grid
		if (m_UnmappedGrid.FocusedView != m_UnmappedView)
			return;

		// Only a change of side does anything. The focused-row handler is then re-run for the
		// current row, so the selection moves to that row's owner on the new side at once.
		switch (e.KeyCode)
		{
			case Keys.Right:
				if (m_DisableNavigation)
				{
					m_DisableNavigation = false;
					m_UnmappedGrid_FocusedRowChanged(m_MappedView, new FocusedRowChangedEventArgs(-1, m_UnmappedView.FocusedRowHandle));
				}

				break;

			case Keys.Left:
				if (!m_DisableNavigation)
				{
					m_DisableNavigation = true;
					m_UnmappedGrid_FocusedRowChanged(m_MappedView, new FocusedRowChangedEventArgs(-1, m_UnmappedView.FocusedRowHandle));
				}
				break;
		}
	}

	/// <summary>
	/// The unmapped grid selected row has changed
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void m_UnmappedGrid_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
	{
		// Left mode accepts only rows with a left owner as MapsTo. A row without one leaves the
		// previous selection untouched.
		if (m_DisableNavigation)
		{
			OwnerMappingRow row = (OwnerMappingRow)m_UnmappedView.GetRow(e.FocusedRowHandle);
			if (row != null && !string.IsNullOrEmpty(row.LeftOwner))
			{
				ownerSelection.MapsTo = m_UnmappedView.GetRow(e.FocusedRowHandle) as OwnerMappingRow;
				AdjustUnmappedSelected(ownerSelection.MapsTo);
				m_UnmappedView.Invalidate();
				return;
			}
		}
		else
		{
			// Right mode accepts only rows with a right owner and stores them as MapsFrom, so one
			// left pick and one right pick can coexist for the Map button.
			OwnerMappingRow row = (OwnerMappingRow)m_UnmappedView.GetRow(e.FocusedRowHandle);
			if (row != null && !string.IsNullOrEmpty(row.RightOwner))
			{
				ownerSelection.MapsFrom = m_UnmappedView.GetRow(e.FocusedRowHandle) as OwnerMappingRow;
				AdjustUnmappedSelected(ownerSelection.MapsFrom);
				m_UnmappedView.Invalidate();
			}
		}
	}

	/// <summary>
	/// The table mappings grid selected row has changed
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void m_MappedGrid_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
	{
		// Keeps mappedSelection in step with keyboard focus moves, and not only with mouse clicks.
		FocusOnMapping(e.FocusedRowHandle);
		UpdateButtons();
		// this needs to be invalidated so that it stops drawing the old focus rectangle
	
		m_MappedView.Invalidate();
	}

	/// <summary>
	/// The unmapped grid has received focus
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void m_UnmappedGrid_GotFocus(object sender, EventArgs e)
	{
		UnmapSelectedMapping();
		UpdateButtons();
	}

	/// <summary>
	/// The table mappings grid has received focus
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void m_MappedGrid_GotFocus(object sender, EventArgs e)
	{
		UnmapSelectedRows();
		UpdateButtons();
	}

	/// <summary>
	/// Event when something shows or hides this control
	/// </summary>
	protected override void OnVisibleChanged(EventArgs e)
	{
		// The spinner animates only while the control is visible.
		m_SpinnyWidget.Spin = Visible;

		if (Visible)
		{
			// Replays whichever callback arrived before a handle existed. Each handler clears
			// m_NextExpectedCall once it runs with a handle, except CancelledTask.
			switch (m_NextExpectedCall)
			{
				case TaskState.NeedToCallFinished:
					TasksFinished();
					break;
				case TaskState.NeedToCallCancel:
					CancelledTask();
					break;
				case TaskState.NeedToCallException:
					ExceptionOccured(m_ExceptionToShow);
					break;
				case TaskState.NeedToCallRefresh:
					RefreshMapping();
					break;
				case TaskState.NeedToCallStarted:
					TasksStarting();
					break;
			}

			//Add our grids to collection of grid view persisters so that we save their sorting state to the filename
			DXGridSortPersister.RegisterGrid(m_MappedView);
			DXGridSortPersister.RegisterGrid(m_UnmappedView);
		}
		else
		{
			DXGridSortPersister.UnregisterGrid(m_MappedView);
			DXGridSortPersister.UnregisterGrid(m_UnmappedView);
		}
		base.OnVisibleChanged(e);
	}

	/// <summary>
	/// Get the list of user actions
	/// </summary>
	internal List<SelectTableEvent> GetUserActions()
	{
		// Returns null until Populate has supplied an executor.
		return m_MappingExecutor != null ? m_PreviousUserActions : null;
	}

	/// <summary>
	/// Set the owner mappings that this control will edit
	/// </summary>
	/// <param name="controller">the controller holding the mappings</param>
	internal void ApplyController(IController controller)
	{
		ShowTableMappings(controller, controller.GetMappings(), controller.UserActions);
	}
	/// <summary>
	/// The order matters: it disposes the old working copy, clones, replays user actions onto the
	/// clone, rebuilds rows, and only then selects the first mapped row.
	/// </summary>
	private void ShowTableMappings(IController controller, IMappableObject mappings, List<SelectTableEvent> userActions)
	{
		m_WantedSchemaMappings = controller.DefaultMappings;

		// if we've already shown another mappings, dispose of it
		if (m_SchemaMappings != null)
		{
			m_SchemaMappings.Dispose();
		}

		// Edits go to the clone returned by CloneMappings rather than to the passed mappings, so
		// Join and Split leave the controller's copy alone.
		m_SchemaMappings = controller.CloneMappings(mappings);
		// Re-applies the recorded map and unmap actions, so changes made before a reload survive
		// it.
		controller.ReplayMappings(m_SchemaMappings, userActions);

		// populate the unmapped list
		RebuildRows();

		// Row 0 exists only when there is at least one mapped pair.
		if (m_MappedObjects.Count > 0)
			FocusOnMapping(0);

		UnmapSelectedRows();
		UpdateButtons();
	}

	/// <summary>
	/// Create a new list of mapped and unmapped owner mappings
	/// </summary>
	internal void RebuildRows()
	{
		m_MappedObjects = new List<OwnerMappingRow>();
		m_UnmappedObjects = new List<OwnerMappingRow>();

		foreach (Mapping<IOwner> mapping in m_SchemaMappings)
		{
			// A mapping with Obj1 "dbo" and Obj2 null becomes an unmapped row; one with both sides
			// set becomes a mapped row.
			if (mapping.Obj1 != null && mapping.Obj2 != null)
				m_MappedObjects.Add(new OwnerMappingRow(mapping));
			else
				m_UnmappedObjects.Add(new OwnerMappingRow(mapping));
		}

		// Binding fresh lists replaces the grids' rows, so any row objects held in the selection
		// states are no longer rows of the grid.
		m_MappedGrid.DataSource = m_MappedObjects;
		m_UnmappedGrid.DataSource = m_UnmappedObjects;
	}

	/// <summary>
	/// Use the listed owner mapping
	/// </summary>
	/// <param name="mappingIndex"></param>
	private void FocusOnMapping(int mappingIndex)
	{
		// Makes the given row the single mapped selection, clears MapsFrom, and scrolls the row
		// into view.
		m_MappedView.SelectRow(mappingIndex);
	
		mappedSelection.SelectionLength = 1;
		mappedSelection.MapsTo = (m_MappedView.GetRow(mappingIndex)) as OwnerMappingRow;
		mappedSelection.MapsFrom = null;

		m_MappedView.MakeRowVisible(mappingIndex, true);
	}

	/// <summary>
	/// The mouse has been pressed in the mapped grid, process it to select the owner mapping(s)
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void m_MappedGrid_MouseDown(object sender, MouseEventArgs e)
	{
		DXMouseEventArgs mouseArgs = DXMouseEventArgs.GetMouseArgs(m_MappedGrid, e);
		GridHitInfo info = m_MappedView.CalcHitInfo(mouseArgs.X, mouseArgs.Y);

		// Clicks outside a row change no selection and only refresh the button states.
		if( info.InRow )
		{
			// need to deselect the rows from the other grid
			UnmapSelectedMapping();

			OwnerMappingRow targetRow = m_MappedView.GetRow(info.RowHandle) as OwnerMappingRow;
			if (targetRow != null)
			{
				// just toggle the selection if we're the only thing selected
				if (targetRow.Equals(mappedSelection.MapsTo))
				{
					mappedSelection.SelectionLength = 0;
					mappedSelection.MapsTo = null;
					mappedSelection.MapsFrom = null;

					m_MappedView.Invalidate();
				}
				else
				{
					// select just the one
					mappedSelection.SelectionLength = 1;
					mappedSelection.MapsTo = targetRow;
					mappedSelection.MapsFrom = null;
					m_MappedView.Invalidate();
				}
			}
		}
		UpdateButtons();
	}

	/// <summary>
	/// Disables the spinner that shows while we wait for tables to load
	/// </summary>
	internal void StopSpinner()
	{
		// Stops the animation only; the spinner panel stays visible.
		m_SpinnyWidget.Spin = false;
	}

	/// <summary>
	/// Stops and hides the spinner that shows while we wait for tables to load
	/// </summary>
	internal void FinishLoading()
	{
		// Stops the progress timer and hides the loading panel before the grids are filled.
		m_LoadDelayTimer.Stop();
		m_SpinnyWidget.Spin = false;
		m_ShowSpinnyPanel.Visible = false;

		// Grids are filled and the defaults button is enabled only when the controller has
		// mappings. Otherwise the button stays disabled from TasksStarting or Populate.
		if (m_MappingExecutor.Controller != null && m_MappingExecutor.Controller.GetMappings() != null)
		{
			ApplyController(m_MappingExecutor.Controller);
			m_DefaultsButton.Enabled = true;
		}
	}

	/// <summary>
	/// Sets the string to display when we are waiting for tables to load
	/// </summary>
	/// <param name="spinnyLabel"></param>
	/// <param name="message"></param>
	/// <param name="percentage"></param>
	internal static void UpdateSpinnerLabel(Label spinnyLabel, string message, int percentage)
	{
		// An empty message keeps the label's current text, and the percentage is appended to it.
		// For example, ("Preparing Mappings: owners", 40) gives "Preparing Mappings: owners: 40%",
		// and a negative percentage shows as 0%.
		if (!string.IsNullOrEmpty(message))
			spinnyLabel.Text = message;

		if (percentage < 0)
			percentage = 0;
		spinnyLabel.Text = string.Format("{0}: {1}%", spinnyLabel.Text, percentage);
	}

	/// <summary>
	/// Event handler for LoadDelayTimer.Tick
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void m_LoadDelayTimer_Tick(object sender, EventArgs e)
	{
		// Skipped after disposal, while an error is shown, before an executor exists, or before a
		// handle exists, since Invoke needs a handle.
		if (!m_AlreadyDisposed && !m_ShowMessageInsteadOfMappings && m_MappingExecutor != null && IsHandleCreated)
		{
			// Shows the executor's current step text and percentage, prefixed with "Preparing
			// Mappings: ".
			Invoke(new SpinnerLabelUpdater(UpdateSpinnerLabel), m_SpinnyWidgetLabel, "Preparing Mappings: " + m_MappingExecutor.CurrentText, m_MappingExecutor.CurrentPercentage);
		}
	}

	/// <summary>
	/// Show an error message without the warning picture
	/// </summary>
	/// <param name="message"></param>
	private void ShowErrorMessage(string message)
	{
		// The picture box is hidden after the text is set, so only the message shows;
		// ExceptionOccured uses ShowErrorText and keeps the picture.
		ShowErrorText(message);
		m_PictureBoxShowError.Visible = false;
	}

	private void ShowErrorText(string message)
	{
		m_ShowErrorPanel.Visible = true;
		m_LabelErrorMessage.Text = message;
	}

	#region Implement ITablesFrameContent
	/// <summary>
	/// Something went wrong in the tables executor
	/// </summary>
	/// <param name="exMessage"></param>
	public void ExceptionOccured(string exMessage)
	{
		// The message is stored before the handle check, so the replay from OnVisibleChanged can
		// show it.
		m_ExceptionToShow = exMessage;

		if (!IsHandleCreated)
		{
			m_NextExpectedCall = TaskState.NeedToCallException;
			return;
		}

		if( !m_AlreadyDisposed )
		{
			// The order matters: loading finishes first, which may fill the grids. Only then is
			// m_ShowMessageInsteadOfMappings set and the error panel shown over them.
			Invoke(new MethodInvoker(StopSpinner));
			Invoke(new MethodInvoker(FinishLoading));
			m_ShowMessageInsteadOfMappings = true;
			Invoke(new Action<string>(ShowErrorText), m_ExceptionToShow);
		}
		m_NextExpectedCall = TaskState.None;
	}
	
	public void RefreshMapping()
	{
		// Asks the executor for a fresh mapping run on the UI thread when a handle exists; without
		// an executor it does nothing.
		MethodInvoker del = null;

		if (!IsHandleCreated)
		{
			m_NextExpectedCall = TaskState.NeedToCallRefresh;
			return;
		}

		if( !m_AlreadyDisposed && m_MappingExecutor != null )
		{
			if( del == null ) del = ForceMapping;
			Invoke(del);
		}
		m_NextExpectedCall = TaskState.None;
	}

	/// <summary>
	/// The tables executor finished
	/// </summary>
	public void TasksFinished()
	{
		// A finish raised by ForceRefreshOfDisplay inside a button handler is ignored, because
		// that handler has already rebuilt the rows itself.
		if (m_RedrewGridAfterUserChanges)
		{
			m_NextExpectedCall = TaskState.None;
			return;
		}

		if (!IsHandleCreated)
		{
			m_NextExpectedCall = TaskState.NeedToCallFinished;
			return;
		}

		// While an error is displayed, a later finish does not reload the grids.
		if( !m_AlreadyDisposed && !m_ShowMessageInsteadOfMappings )
			Invoke(new MethodInvoker(FinishLoading));
		m_NextExpectedCall = TaskState.None;
	}

	/// <summary>
	/// The tables executor started
	/// </summary>
	public void TasksStarting()
	{
		if (!IsHandleCreated)
		{
			m_NextExpectedCall = TaskState.NeedToCallStarted;
			return;
		}

		// Re-enters itself on the UI thread, because it touches controls.
		if (InvokeRequired)
		{
			Invoke(new MethodInvoker(TasksStarting));
		}
		else
		{
			// NB: we need to hide the grid, otherwise it can get into a state where the vertical 
			// scrollbar is showing, but the table data is null
			m_MappedGrid.DataSource = null;
			m_MappedGrid.RefreshDataSource();
			m_UnmappedGrid.DataSource = null;
			m_UnmappedGrid.RefreshDataSource();
			m_ShowMessageInsteadOfMappings = false;
			m_ShowErrorPanel.Visible = false;
			m_PictureBoxShowError.Visible = true;

			m_btnUnmap.Enabled = false;
			m_btnMap.Enabled = false;
			m_DefaultsButton.Enabled = false;
			
			// Seeds the action log with a new list copied from the controller's actions, so
			// appending here does not change the controller's list.
			if (m_MappingExecutor.Controller == null || m_MappingExecutor.Controller.UserActions == null)
				m_PreviousUserActions = new List<SelectTableEvent>();
			else
				m_PreviousUserActions = new List<SelectTableEvent>(m_MappingExecutor.Controller.UserActions);

			m_SpinnyWidget.Visible = true;
			m_SpinnyWidget.Spin = true;
			m_ShowSpinnyPanel.Visible = true;
			// Each timer tick refreshes the label with the executor's progress until FinishLoading
			// stops it.
			m_LoadDelayTimer.Start();
		}

		m_NextExpectedCall = TaskState.None;
	}

	/// <summary>
	/// The tables executor exited because it was cancelled in the mean time
	/// </summary>
	public void CancelledTask()
	{
		if (!IsHandleCreated)
		{
			m_NextExpectedCall = TaskState.NeedToCallCancel;
			return;
		}

		if (InvokeRequired)
		{
			Invoke(new MethodInvoker(CancelledTask));
		}
		else
		{
			// un init our lists
			StopSpinner();
			// FinishLoading may fill the grids from the controller, but they are then rebound to
			// empty lists, so a cancelled run shows no rows.
			FinishLoading();

			m_PreviousUserActions = new List<SelectTableEvent>();
			
			m_MappedObjects = new List<OwnerMappingRow>();
			m_UnmappedObjects = new List<OwnerMappingRow>();

			m_MappedGrid.DataSource = m_MappedObjects;
			m_UnmappedGrid.DataSource = m_UnmappedObjects;

			Invalidate(true);
		}
	}

	/// <summary>
	/// Pass a reference to the executor class that we'll get events on
	/// </summary>
	/// <param name="executor"></param>
	public override void Register(IMappingExecutor executor)
	{
		executor.AddListener(this);
	}

	/// <summary>
	/// Get our reference to the tables executor back
	/// </summary>
	public override void UnRegister(IMappingExecutor executor)
	{
		executor.RemoveListener(this);
	}

	/// <summary>
	/// Populate the frame with these owner mappings
	/// </summary>
	/// <param name="mappingExecutor"></param>
	/// <param name="dataSource1"></param>
	/// <param name="dataSource2"></param>
	/// <param name="fullyPopulated"></param>
	public override void Populate(IMappingExecutor mappingExecutor, 
		IDataSource dataSource1, 
		IDataSource dataSource2,
		bool fullyPopulated)
	{
		m_MappingExecutor = mappingExecutor;

		// NB: normally the header already has the direction set, but it doesn't down in case data population
		Header.Direction = mappingExecutor.Controller.Project.Direction;

		Header.Populate(dataSource1, dataSource2);

		// Mapping starts only when both sources are fully populated and a handle exists. Otherwise
		// the control shows "No data sources selected" with empty grids and disabled buttons.
		if (fullyPopulated && IsHandleCreated)
		{
			// Passes true when an earlier Populate skipped starting, then clears the flag.
			mappingExecutor.StartMapping(m_NeverStartedMapping);
			m_NeverStartedMapping = false;
		}
		else
		{
			m_NeverStartedMapping = true;

			// Stop the spinner
			m_ShowMessageInsteadOfMappings = false;
			m_ShowErrorPanel.Visible = false;
			m_PictureBoxShowError.Visible = true;

			m_btnUnmap.Enabled = false;
			m_btnMap.Enabled = false;
			m_DefaultsButton.Enabled = false;
                  
			ShowErrorMessage("No data sources selected");

			m_SpinnyWidget.Spin = false;
			m_ShowSpinnyPanel.Visible = false;

			m_PreviousUserActions = new List<SelectTableEvent>();

			m_MappedObjects = new List<OwnerMappingRow>();
			m_UnmappedObjects = new List<OwnerMappingRow>();

			m_MappedGrid.DataSource = m_MappedObjects;
			m_UnmappedGrid.DataSource = m_UnmappedObjects;

			Invalidate(true);
		}
	}
	#endregion

	/// <summary>
	/// Map the selected owners together
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void m_BtnMap_Click(object sender, System.EventArgs e)
	{
		// MapsTo is the row picked in left mode and MapsFrom the row picked in right mode. The
		// join pairs the first row's Obj1 with the second row's Obj2, for example left "dbo" with
		// right "sales".
		OwnerMappingRow from = ownerSelection.MapsTo; 
		OwnerMappingRow to = ownerSelection.MapsFrom;

		// record the change that we've performed, so that if the objects change, we can re-create the changes we made.
		SelectTableEvent userAction = new SelectTableEvent(
			SelectTableEventAction.MapOwners,
			new ZalriLio.SQLDataCompare.Engine.OwnerPairReference(from.OwnerMapping.Obj1.FullyQualifiedName, to.OwnerMapping.Obj2.FullyQualifiedName));
		// The action is recorded before the join, so ReplayMappings can rebuild the same pair by
		// fully qualified names after a reload.
		m_PreviousUserActions.Add(userAction);

		// Join returns the resulting pair, which is found again by reference after RebuildRows so
		// the new row is focused.
		Mapping<IOwner> resultingOwnerMapping = m_SchemaMappings.Join(from.OwnerMapping.Obj1, to.OwnerMapping.Obj2);

		RebuildRows();
		FocusOnMapping(resultingOwnerMapping);
		m_UnmappedView.Invalidate();
		m_MappedView.Invalidate();

		UnmapSelectedRows();
		UnmapSelectedMapping();
		UpdateButtons();

		if (MappingRemoved != null)
			MappingRemoved(this, new UserActionEventArgs(userAction));

		// The flag makes any TasksFinished raised during this synchronous refresh a no-op; it is
		// cleared straight after.
		m_RedrewGridAfterUserChanges = true;
		m_MappingExecutor.ForceRefreshOfDisplay(m_PreviousUserActions);
		m_RedrewGridAfterUserChanges = false;
	}

	/// <summary>
	/// Bring the specified mapping (probably just added) into focus, so that it's in view when it's added
	/// </summary>
	/// <param name="resultingOwnerMapping"></param>
	private void FocusOnMapping(Mapping<IOwner> resultingOwnerMapping)
	{
		// A linear search by reference over the current view order. If no row holds the mapping,
		// focus is left unchanged.
		for (int i = 0; i < m_MappedView.RowCount; i++)
		{
			OwnerMappingRow item = (OwnerMappingRow)m_MappedView.GetRow(i);

			if (resultingOwnerMapping == item.OwnerMapping)
			{
				FocusOnMapping(i);
				break;
			} 
		}
	}

	/// <summary>
	/// Unmap the selected owner mapping
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void m_BtnUnmap_Click(object sender, System.EventArgs e)
	{
		// With no mapped row selected the button does nothing.
		OwnerMappingRow from = mappedSelection.MapsTo; 
		if (from == null)
			return;

		// record the change that we've performed, so that if the objects change, we can re-create the changes we made.
		SelectTableEvent userAction = new SelectTableEvent(
			SelectTableEventAction.UnmapMapping,
			from.OwnerMapping.Obj1.FullyQualifiedName	// NB: we only need to hold one
			);
		m_PreviousUserActions.Add(userAction);

		// Split breaks the pair apart in the working copy, and RebuildRows then moves the result
		// to the lower grid.
		m_SchemaMappings.Split(from.OwnerMapping);

		// refill up the lists
		RebuildRows();
		
		AdjustUnmappedSelection(from.OwnerMapping);
		
		m_MappedView.Invalidate();
		m_UnmappedView.Invalidate();
		m_UnmappedView.Focus();

		UnmapSelectedRows();
		UnmapSelectedMapping();
		UpdateButtons();

		if (MappingRemoved != null)
			MappingRemoved(this, new UserActionEventArgs(userAction));

		m_RedrewGridAfterUserChanges = true;
		m_MappingExecutor.ForceRefreshOfDisplay(m_PreviousUserActions);
		m_RedrewGridAfterUserChanges = false;
	}

	/// <summary>
	/// Scans the unmapped rows for the first one whose left owner name equals Obj1's name or whose
	/// right owner name equals Obj2's name, and stops there.
	/// </summary>
	private void AdjustUnmappedSelection(Mapping<IOwner> mapping)
	{
		for (int i = 0; i < m_UnmappedView.RowCount; i++)
		{
			OwnerMappingRow item = (OwnerMappingRow)m_UnmappedView.GetRow(i);
			if (item.LeftOwner == mapping.Obj1.Name)
			{
				break;
			}
			else if (item.RightOwner == mapping.Obj2.Name)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Draw a column header as unselected (keep it looking like it's not active)
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void MappedView_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
	{
		// If we don't want to ever show the headers as selected when they click on them
		e.Info.State = ObjectState.Normal;
	}

	/// <summary>
	/// Draw a column header as unselected (keep it looking like it's not active)
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void UnmappedView_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
	{
		// If we don't want to ever show the headers as selected when they click on them
		e.Info.State = ObjectState.Normal;
	}

	/// <summary>
	/// The restore defaults button was clicked, reload the defaults and refresh
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void m_RestoreDefaults_Click(object sender, System.EventArgs e)
	{
		// Clears the action log, then rebuilds the grids from the default mappings with no actions
		// replayed, before raising DefaultsRestored.
		m_PreviousUserActions = new List<SelectTableEvent>();
		ShowTableMappings(ApplicationConfiguration.Controller, m_WantedSchemaMappings, m_PreviousUserActions);

		if (DefaultsRestored != null)
			DefaultsRestored(this, EventArgs.Empty);
	}

	private void m_MappedGrid_StartSorting(object sender, EventArgs e)
	{
		// Sorting reorders the rows, so the stored mapped selection is reset.
		mappedSelection.Reset();
	}

	private void m_UnmappedGrid_StartSorting(object sender, EventArgs e)
	{
		// The unmapped pick is reset for the same reason when that grid sorts.
		ownerSelection.Reset();
	}

	/// <summary>
	/// Get the UI group (top left) that we want to be connecting to
	/// </summary>
	internal UISyncDirection GetSyncDirection()
	{
		return m_SyncDirection;
	}

	internal void SetSyncDirection(UISyncDirection value)
	{
		// Repaints only when the direction actually changes, since the gradient colours depend on
		// it.
		if (m_SyncDirection != value)
		{
			m_SyncDirection = value;
			Invalidate();
		}
	}

	/// <summary>
	/// Paint our borders
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void ZalriLio_SQLToolsUI_Projects_ProjectConfigure_TablesFrame_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
	{
		// Limit the panel's drawing to within its clip rectangle to avoid drawing on the tabs on the left.
		e.Graphics.SetClip(e.ClipRectangle);

            
            // Inflate(0, -1) moves the top down 1 pixel and shrinks the height by 2; for example,
            // bounds (0,0,1298,42) become (0,1,1298,40).
            Rectangle gradientRectangle = ((Control)sender).Bounds;
            gradientRectangle.Inflate(0, -1);

		// add a blend of color to the background
		ColorPair bottomColor = ApplicationConfiguration.Colors.GetGradedBackgroundColor(m_SyncDirection);
		// The gradient runs horizontally from the colour pair's second colour to its first, chosen
		// by the current sync direction.
		using (LinearGradientBrush brush = new LinearGradientBrush(gradientRectangle, bottomColor.m_Color2, bottomColor.m_Color1,
			LinearGradientMode.Horizontal ))
		{
			e.Graphics.FillRectangle(brush, gradientRectangle);
		}

		using (Pen pen = new Pen(SystemColors.ControlDarkDark))
		{
			// Draw line to the right of the pane description
			e.Graphics.DrawLine(pen, new Point(0, 0), new Point(gradientRectangle.Width, 0));
			// Border lines are drawn at y 0 and at the shrunk height, using coordinates local to
			// the panel.
			e.Graphics.DrawLine(pen, new Point(0, gradientRectangle.Height), new Point(gradientRectangle.Width, gradientRectangle.Height));
		}

		e.Graphics.ResetClip();
	}

	/// <summary>
	/// Cleanup timers held by the control
	/// </summary>
	/// <param name="disposing"></param>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (m_MappingExecutor != null)
			{
				// Disposes the executor under a lock on it, and clears the reference so later
				// callbacks see null.
				lock (m_MappingExecutor)
				{
					m_MappingExecutor.Dispose();
					m_MappingExecutor = null;
				}
			}

			if (m_SchemaMappings != null)
			{
				m_SchemaMappings.Dispose();
			}

			// Set after the executor and mappings are disposed, so later executor callbacks stop
			// calling Invoke.
			m_AlreadyDisposed = true;

			if( components != null )
				components.Dispose();
		}

		base.Dispose (disposing);
	}

	/// <summary>
	/// Builds the child controls. Both grids bind the LeftOwner, Mapping and RightOwner properties
	/// of OwnerMappingRow, and the mouse, custom-draw and sort handlers above are wired here.
	/// </summary>
	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OwnerMappingControl));
		m_Spinner = new ZalriLio.Shared.Controls.Spinner.Spinner(components);
		m_TopBorder = new PanelControl();
		m_MappedGrid = new GridControl();
		m_MappedView = new SafeGridView();
		gridColumn1 = new GridColumn();
		gridColumn2 = new GridColumn();
		gridColumn3 = new GridColumn();
		gridView1 = new SafeGridView();
		m_MiddlePanel = new PanelControl();
		m_TableLayoutMappingButtons = new TableLayoutPanel();
		m_PanelMappingButtons = new Panel();
		m_btnUnmap = new SimpleButton();
		m_btnMap = new SimpleButton();
		m_DefaultsButton = new SimpleButton();
		m_ToolTipController = new DefaultToolTipController(components);
		m_MiddleBottomBorder = new PanelControl();
		m_MiddleTopBorder = new PanelControl();
		m_UnmappedGrid = new GridControl();
		m_UnmappedView = new SafeGridView();
		gridColumn4 = new GridColumn();
		gridColumn5 = new GridColumn();
		gridColumn6 = new GridColumn();
		gridView3 = new SafeGridView();
		m_LoadDelayTimer = new System.Windows.Forms.Timer(components);
		m_ShowErrorPanel = new Panel();
		m_LabelErrorMessage = new Label();
		m_PictureBoxShowError = new PictureBox();
		m_ShowSpinnyPanel = new Panel();
		m_SpinnyWidgetLabel = new Label();
		m_SpinnyWidget = new SpinnyWidget();
		((System.ComponentModel.ISupportInitialize)(m_TopBorder)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(m_MappedGrid)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(m_MappedView)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(gridView1)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(m_MiddlePanel)).BeginInit();
		m_MiddlePanel.SuspendLayout();
		m_TableLayoutMappingButtons.SuspendLayout();
		m_PanelMappingButtons.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(m_MiddleBottomBorder)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(m_MiddleTopBorder)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(m_UnmappedGrid)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(m_UnmappedView)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(gridView3)).BeginInit();
		m_ShowErrorPanel.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(m_PictureBoxShowError)).BeginInit();
		m_ShowSpinnyPanel.SuspendLayout();
		SuspendLayout();
		// 
		// m_TopBorder
		// 
		m_TopBorder.Appearance.BackColor = SystemColors.ControlDarkDark;
		m_TopBorder.Appearance.Options.UseBackColor = true;
		m_TopBorder.BorderStyle = BorderStyles.Simple;
		m_TopBorder.Dock = DockStyle.Top;
		m_TopBorder.Location = new Point(0, 0);
		m_TopBorder.Name = "m_TopBorder";
		m_TopBorder.Size = new Size(1298, 1);
		m_TopBorder.TabIndex = 3;
		// 
		// m_MappedGrid
		// 
		m_MappedGrid.Dock = DockStyle.Top;
		m_MappedGrid.EmbeddedNavigator.Name = "";
		m_MappedGrid.Location = new Point(0, 1);
		m_MappedGrid.MainView = m_MappedView;
		m_MappedGrid.Name = "m_MappedGrid";
		m_MappedGrid.Size = new Size(1298, 166);
		m_MappedGrid.TabIndex = 4;
		m_MappedGrid.ViewCollection.AddRange(new BaseView[] { m_MappedView, gridView1 });
		// 
		// m_MappedView
		// 
		m_MappedView.Appearance.HorzLine.BackColor = SystemColors.ControlLight;
		m_MappedView.Appearance.HorzLine.Options.UseBackColor = true;
		m_MappedView.Appearance.VertLine.BackColor = SystemColors.ControlLight;
		m_MappedView.Appearance.VertLine.Options.UseBackColor = true;
		m_MappedView.BorderStyle = BorderStyles.NoBorder;
		m_MappedView.Columns.AddRange(new GridColumn[] { gridColumn1, gridColumn2, gridColumn3 });
		m_MappedView.FocusRectStyle = DrawFocusRectStyle.None;
		m_MappedView.GridControl = m_MappedGrid;
		m_MappedView.Name = "m_MappedView";
		m_MappedView.OptionsBehavior.AutoPopulateColumns = false;
		m_MappedView.OptionsBehavior.AutoSelectAllInEditor = false;
		m_MappedView.OptionsBehavior.AutoUpdateTotalSummary = false;
		m_MappedView.OptionsBehavior.Editable = false;
		m_MappedView.OptionsBehavior.ImmediateUpdateRowPosition = false;
		m_MappedView.OptionsBehavior.KeepFocusedRowOnUpdate = false;
		m_MappedView.OptionsBehavior.KeepGroupExpandedOnSorting = false;
		m_MappedView.OptionsCustomization.AllowColumnMoving = false;
		m_MappedView.OptionsCustomization.AllowFilter = false;
		m_MappedView.OptionsCustomization.AllowGroup = false;
		m_MappedView.OptionsDetail.AllowZoomDetail = false;
		m_MappedView.OptionsDetail.EnableMasterViewMode = false;
		m_MappedView.OptionsDetail.ShowDetailTabs = false;
		m_MappedView.OptionsDetail.SmartDetailExpand = false;
		m_MappedView.OptionsFilter.AllowColumnMRUFilterList = false;
		m_MappedView.OptionsFilter.AllowMRUFilterList = false;
		m_MappedView.OptionsHint.ShowColumnHeaderHints = false;
		m_MappedView.OptionsMenu.EnableColumnMenu = false;
		m_MappedView.OptionsMenu.EnableFooterMenu = false;
		m_MappedView.OptionsMenu.EnableGroupPanelMenu = false;
		m_MappedView.OptionsNavigation.AutoMoveRowFocus = false;
		m_MappedView.OptionsPrint.AutoWidth = false;
		m_MappedView.OptionsSelection.EnableAppearanceFocusedCell = false;
		m_MappedView.OptionsSelection.EnableAppearanceFocusedRow = false;
		m_MappedView.OptionsSelection.EnableAppearanceHideSelection = false;
		m_MappedView.OptionsSelection.UseIndicatorForSelection = false;
		m_MappedView.OptionsView.ShowDetailButtons = false;
		m_MappedView.OptionsView.ShowFilterPanelMode = ShowFilterPanelMode.Never;
		m_MappedView.OptionsView.ShowGroupPanel = false;
		m_MappedView.OptionsView.ShowIndicator = false;
		m_MappedView.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Always;
		m_MappedView.CustomDrawCell += new RowCellCustomDrawEventHandler(MappedView_CustomDrawCell);
		m_MappedView.MouseDown += new MouseEventHandler(m_MappedGrid_MouseDown);
		m_MappedView.CustomDrawColumnHeader += new ColumnHeaderCustomDrawEventHandler(MappedView_CustomDrawColumnHeader);
		m_MappedView.StartSorting += new EventHandler(m_MappedGrid_StartSorting);
		// 
		// gridColumn1
		// 
		gridColumn1.AppearanceCell.Options.UseTextOptions = true;
		gridColumn1.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
		gridColumn1.AppearanceHeader.Options.UseTextOptions = true;
		gridColumn1.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Far;
		gridColumn1.Caption = "Owner";
		gridColumn1.FieldName = "LeftOwner";
		gridColumn1.MinWidth = 100;
		gridColumn1.Name = "gridColumn1";
		gridColumn1.OptionsColumn.AllowEdit = false;
		gridColumn1.OptionsColumn.AllowMove = false;
		gridColumn1.UnboundType = UnboundColumnType.String;
		gridColumn1.Visible = true;
		gridColumn1.VisibleIndex = 0;
		gridColumn1.Width = 100;
		// 
		// gridColumn2
		// 
		gridColumn2.AppearanceCell.Options.UseTextOptions = true;
		gridColumn2.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
		gridColumn2.AppearanceHeader.Options.UseTextOptions = true;
		gridColumn2.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
		gridColumn2.Caption = "Status";
		gridColumn2.FieldName = "Mapping";
		gridColumn2.MinWidth = 75;
		gridColumn2.Name = "gridColumn2";
		gridColumn2.OptionsColumn.AllowEdit = false;
		gridColumn2.OptionsColumn.AllowMove = false;
		gridColumn2.OptionsColumn.AllowSize = false;
		gridColumn2.OptionsColumn.AllowSort = DefaultBoolean.False;
		gridColumn2.OptionsColumn.FixedWidth = true;
		gridColumn2.OptionsColumn.ReadOnly = true;
		gridColumn2.Visible = true;
		gridColumn2.VisibleIndex = 1;
		// 
		// gridColumn3
		// 
		gridColumn3.Caption = "Owner";
		gridColumn3.FieldName = "RightOwner";
		gridColumn3.MinWidth = 100;
		gridColumn3.Name = "gridColumn3";
		gridColumn3.OptionsColumn.AllowEdit = false;
		gridColumn3.OptionsColumn.AllowMove = false;
		gridColumn3.OptionsColumn.ReadOnly = true;
		gridColumn3.UnboundType = UnboundColumnType.String;
		gridColumn3.Visible = true;
		gridColumn3.VisibleIndex = 2;
		gridColumn3.Width = 100;
		// 
		// gridView1
		// 
		gridView1.GridControl = m_MappedGrid;
		gridView1.Name = "gridView1";
		// 
		// m_MiddlePanel
		// 
		m_MiddlePanel.BorderStyle = BorderStyles.NoBorder;
		m_MiddlePanel.Controls.Add(m_TableLayoutMappingButtons);
		m_MiddlePanel.Controls.Add(m_MiddleBottomBorder);
		m_MiddlePanel.Controls.Add(m_MiddleTopBorder);
		m_MiddlePanel.Dock = DockStyle.Top;
		m_MiddlePanel.Location = new Point(0, 167);
		m_MiddlePanel.Margin = new System.Windows.Forms.Padding(0);
		m_MiddlePanel.Name = "m_MiddlePanel";
		m_MiddlePanel.Size = new Size(1298, 42);
		m_MiddlePanel.TabIndex = 5;
		// 
		// m_TableLayoutMappingButtons
		// 
		m_TableLayoutMappingButtons.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		m_TableLayoutMappingButtons.BackColor = SystemColors.Window;
		m_TableLayoutMappingButtons.ColumnCount = 3;
		m_TableLayoutMappingButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 49.99917F));
		m_TableLayoutMappingButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 170F));
		m_TableLayoutMappingButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50.00083F));
		m_TableLayoutMappingButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
		m_TableLayoutMappingButtons.Controls.Add(m_PanelMappingButtons, 1, 0);
		m_TableLayoutMappingButtons.Controls.Add(m_DefaultsButton, 2, 0);
		m_TableLayoutMappingButtons.Location = new Point(0, 0);
		m_TableLayoutMappingButtons.Margin = new System.Windows.Forms.Padding(0);
		m_TableLayoutMappingButtons.Name = "m_TableLayoutMappingButtons";
		m_TableLayoutMappingButtons.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		m_TableLayoutMappingButtons.RightToLeft = RightToLeft.No;
		m_TableLayoutMappingButtons.RowCount = 1;
		m_TableLayoutMappingButtons.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
		m_TableLayoutMappingButtons.Size = new Size(1298, 42);
		m_TableLayoutMappingButtons.TabIndex = 5;
		m_TableLayoutMappingButtons.Paint += new PaintEventHandler(ZalriLio_SQLToolsUI_Projects_ProjectConfigure_TablesFrame_Paint);
		// 
		// m_PanelMappingButtons
		// 
		m_PanelMappingButtons.BackColor = Color.Transparent;
		m_PanelMappingButtons.Controls.Add(m_btnUnmap);
		m_PanelMappingButtons.Controls.Add(m_btnMap);
		m_PanelMappingButtons.Dock = DockStyle.Fill;
		m_PanelMappingButtons.Location = new Point(563, 5);
		m_PanelMappingButtons.Margin = new System.Windows.Forms.Padding(0);
		m_PanelMappingButtons.Name = "m_PanelMappingButtons";
		m_PanelMappingButtons.Size = new Size(170, 32);
		m_PanelMappingButtons.TabIndex = 0;
		// 
		// m_btnUnmap
		// 
		m_btnUnmap.Enabled = false;
		m_btnUnmap.Image = (Image)resources.GetObject("m_btnUnmap.Image");
		m_btnUnmap.Location = new Point(92, 3);
		m_btnUnmap.Name = "m_btnUnmap";
		m_btnUnmap.Size = new Size(75, 23);
		m_btnUnmap.TabIndex = 10;
		m_btnUnmap.Text = "&Unmap";
		m_btnUnmap.ToolTip = "Unmap the selected objects";
		m_btnUnmap.Click += new EventHandler(m_BtnUnmap_Click);
		// 
		// m_btnMap
		// 
		m_btnMap.Anchor = AnchorStyles.Left | AnchorStyles.Right;
		m_btnMap.Enabled = false;
		m_btnMap.Image = (Image)resources.GetObject("m_btnMap.Image");
		m_btnMap.Location = new Point(3, 3);
		m_btnMap.Name = "m_btnMap";
		m_btnMap.Size = new Size(83, 23);
		m_btnMap.TabIndex = 9;
		m_btnMap.Text = "&Map";
		m_btnMap.ToolTip = "Map the selected objects";
		m_btnMap.Click += new EventHandler(m_BtnMap_Click);
		// 
		// m_DefaultsButton
		// 
		m_DefaultsButton.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
		m_DefaultsButton.Location = new Point(1153, 8);
		m_DefaultsButton.Margin = new System.Windows.Forms.Padding(3, 3, 7, 3);
		m_DefaultsButton.Name = "m_RestoreDefaults";
		m_DefaultsButton.RightToLeft = RightToLeft.No;
		m_DefaultsButton.Size = new Size(138, 26);
		m_DefaultsButton.TabIndex = 4;
		m_DefaultsButton.Text = "&Restore Default Mappings";
		m_DefaultsButton.ToolTip = "Restore the owner/schema mappings to their default for this project";
		m_DefaultsButton.ToolTipController = m_ToolTipController.DefaultController;
		m_DefaultsButton.Click += new EventHandler(m_RestoreDefaults_Click);
		// 
		// m_ToolTipController
		// 
		m_ToolTipController.DefaultController.AutoPopDelay = 60000;
		m_ToolTipController.DefaultController.ToolTipType = DevExpress.Utils.ToolTipType.Standard;
		// 
		// m_MiddleBottomBorder
		// 
		m_MiddleBottomBorder.Appearance.BackColor = SystemColors.ControlDarkDark;
		m_MiddleBottomBorder.Appearance.Options.UseBackColor = true;
		m_MiddleBottomBorder.BorderStyle = BorderStyles.Simple;
		m_MiddleBottomBorder.Dock = DockStyle.Bottom;
		m_MiddleBottomBorder.Location = new Point(0, 41);
		m_MiddleBottomBorder.Name = "m_MiddleBottomBorder";
		m_MiddleBottomBorder.Size = new Size(1298, 1);
		m_MiddleBottomBorder.TabIndex = 4;
		// 
		// m_MiddleTopBorder
		// 
		m_MiddleTopBorder.Appearance.BackColor = SystemColors.ControlDarkDark;
		m_MiddleTopBorder.Appearance.Options.UseBackColor = true;
		m_MiddleTopBorder.BorderStyle = BorderStyles.Simple;
		m_MiddleTopBorder.Dock = DockStyle.Top;
		m_MiddleTopBorder.Location = new Point(0, 0);
		m_MiddleTopBorder.Name = "m_MiddleTopBorder";
		m_MiddleTopBorder.Size = new Size(1298, 1);
		m_MiddleTopBorder.TabIndex = 3;
		// 
		// m_UnmappedGrid
		// 
		m_UnmappedGrid.Dock = DockStyle.Fill;
		m_UnmappedGrid.EmbeddedNavigator.Name = "";
		m_UnmappedGrid.Location = new Point(0, 209);
		m_UnmappedGrid.MainView = m_UnmappedView;
		m_UnmappedGrid.Name = "m_UnmappedGrid";
		m_UnmappedGrid.Size = new Size(1298, 548);
		m_UnmappedGrid.TabIndex = 7;
		m_UnmappedGrid.ViewCollection.AddRange(new BaseView[] { m_UnmappedView, gridView3 });
		// 
		// m_UnmappedView
		// 
		m_UnmappedView.Appearance.HorzLine.BackColor = SystemColors.ControlLight;
		m_UnmappedView.Appearance.HorzLine.Options.UseBackColor = true;
		m_UnmappedView.Appearance.VertLine.BackColor = SystemColors.ControlLight;
		m_UnmappedView.Appearance.VertLine.Options.UseBackColor = true;
		m_UnmappedView.BorderStyle = BorderStyles.NoBorder;
		m_UnmappedView.Columns.AddRange(new GridColumn[] { gridColumn4, gridColumn5, gridColumn6 });
		m_UnmappedView.FocusRectStyle = DrawFocusRectStyle.None;
		m_UnmappedView.GridControl = m_UnmappedGrid;
		m_UnmappedView.Name = "m_UnmappedView";
		m_UnmappedView.OptionsBehavior.Editable = false;
		m_UnmappedView.OptionsCustomization.AllowColumnMoving = false;
		m_UnmappedView.OptionsCustomization.AllowFilter = false;
		m_UnmappedView.OptionsDetail.EnableMasterViewMode = false;
		m_UnmappedView.OptionsDetail.ShowDetailTabs = false;
		m_UnmappedView.OptionsMenu.EnableColumnMenu = false;
		m_UnmappedView.OptionsMenu.EnableFooterMenu = false;
		m_UnmappedView.OptionsMenu.EnableGroupPanelMenu = false;
		m_UnmappedView.OptionsSelection.EnableAppearanceFocusedCell = false;
		m_UnmappedView.OptionsSelection.EnableAppearanceFocusedRow = false;
		m_UnmappedView.OptionsView.ShowDetailButtons = false;
		m_UnmappedView.OptionsView.ShowFilterPanelMode = ShowFilterPanelMode.Never;
		m_UnmappedView.OptionsView.ShowGroupPanel = false;
		m_UnmappedView.OptionsView.ShowIndicator = false;
		m_UnmappedView.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Always;
		m_UnmappedView.CustomDrawCell += new RowCellCustomDrawEventHandler(UnmappedView_CustomDrawCell);
		m_UnmappedView.MouseDown += new MouseEventHandler(UnmappedView_MouseDown);
		m_UnmappedView.CustomDrawColumnHeader += new ColumnHeaderCustomDrawEventHandler(UnmappedView_CustomDrawColumnHeader);
		m_UnmappedView.StartSorting += new EventHandler(m_UnmappedGrid_StartSorting);
		// 
		// gridColumn4
		// 
		gridColumn4.AppearanceCell.Options.UseTextOptions = true;
		gridColumn4.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
		gridColumn4.AppearanceHeader.Options.UseTextOptions = true;
		gridColumn4.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Far;
		gridColumn4.Caption = "Owner";
		gridColumn4.FieldName = "LeftOwner";
		gridColumn4.MinWidth = 100;
		gridColumn4.Name = "gridColumn4";
		gridColumn4.OptionsColumn.AllowEdit = false;
		gridColumn4.OptionsColumn.AllowGroup = DefaultBoolean.False;
		gridColumn4.OptionsColumn.AllowMove = false;
		gridColumn4.OptionsColumn.ReadOnly = true;
		gridColumn4.Visible = true;
		gridColumn4.VisibleIndex = 0;
		gridColumn4.Width = 100;
		// 
		// gridColumn5
		// 
		gridColumn5.AppearanceCell.Options.UseTextOptions = true;
		gridColumn5.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
		gridColumn5.AppearanceHeader.Options.UseTextOptions = true;
		gridColumn5.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
		gridColumn5.Caption = "Status";
		gridColumn5.FieldName = "Mapping";
		gridColumn5.MinWidth = 75;
		gridColumn5.Name = "gridColumn5";
		gridColumn5.OptionsColumn.AllowGroup = DefaultBoolean.False;
		gridColumn5.OptionsColumn.AllowMove = false;
		gridColumn5.OptionsColumn.AllowSize = false;
		gridColumn5.OptionsColumn.AllowSort = DefaultBoolean.False;
		gridColumn5.OptionsColumn.FixedWidth = true;
		gridColumn5.OptionsColumn.ReadOnly = true;
		gridColumn5.Visible = true;
		gridColumn5.VisibleIndex = 1;
		// 
		// gridColumn6
		// 
		gridColumn6.Caption = "Owner";
		gridColumn6.FieldName = "RightOwner";
		gridColumn6.MinWidth = 100;
		gridColumn6.Name = "gridColumn6";
		gridColumn6.OptionsColumn.AllowEdit = false;
		gridColumn6.OptionsColumn.AllowMove = false;
		gridColumn6.OptionsColumn.ReadOnly = true;
		gridColumn6.Visible = true;
		gridColumn6.VisibleIndex = 2;
		gridColumn6.Width = 100;
		// 
		// gridView3
		// 
		gridView3.GridControl = m_UnmappedGrid;
		gridView3.Name = "gridView3";
		// 
		// m_LoadDelayTimer
		// 
		m_LoadDelayTimer.Tick += new EventHandler(m_LoadDelayTimer_Tick);
		// 
		// m_ShowErrorPanel
		// 
		m_ShowErrorPanel.BackColor = SystemColors.Window;
		m_ShowErrorPanel.Controls.Add(m_LabelErrorMessage);
		m_ShowErrorPanel.Controls.Add(m_PictureBoxShowError);
		m_ShowErrorPanel.Dock = DockStyle.Fill;
		m_ShowErrorPanel.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
		m_ShowErrorPanel.Location = new Point(0, 209);
		m_ShowErrorPanel.Name = "m_ShowErrorPanel";
		m_ShowErrorPanel.Size = new Size(1298, 548);
		m_ShowErrorPanel.TabIndex = 8;
		m_ShowErrorPanel.Visible = false;
		// 
		// m_LabelErrorMessage
		// 
		m_LabelErrorMessage.Anchor = AnchorStyles.Left | AnchorStyles.Right;
		m_LabelErrorMessage.Location = new Point(157, 278);
		m_LabelErrorMessage.Name = "m_LabelErrorMessage";
		m_LabelErrorMessage.Size = new Size(984, 54);
		m_LabelErrorMessage.TabIndex = 1;
		m_LabelErrorMessage.Text = "Error Message";
		m_LabelErrorMessage.TextAlign = ContentAlignment.MiddleCenter;
		// 
		// m_PictureBoxShowError
		// 
		m_PictureBoxShowError.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		m_PictureBoxShowError.Location = new Point(235, 31);
		m_PictureBoxShowError.Name = "m_ShowErrorBox";
		m_PictureBoxShowError.Size = new Size(823, 440);
		m_PictureBoxShowError.SizeMode = PictureBoxSizeMode.CenterImage;
		m_PictureBoxShowError.TabIndex = 0;
		m_PictureBoxShowError.TabStop = false;
		// 
		// m_ShowSpinnyPanel
		// 
		m_ShowSpinnyPanel.BackColor = SystemColors.Window;
		m_ShowSpinnyPanel.Controls.Add(m_SpinnyWidgetLabel);
		m_ShowSpinnyPanel.Controls.Add(m_SpinnyWidget);
		m_ShowSpinnyPanel.Dock = DockStyle.Fill;
		m_ShowSpinnyPanel.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
		m_ShowSpinnyPanel.Location = new Point(0, 209);
		m_ShowSpinnyPanel.Name = "m_ShowSpinnyPanel";
		m_ShowSpinnyPanel.Size = new Size(1298, 548);
		m_ShowSpinnyPanel.TabIndex = 9;
		m_ShowSpinnyPanel.Visible = false;
		// 
		// m_SpinnyWidgetLabel
		// 
		m_SpinnyWidgetLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
		m_SpinnyWidgetLabel.Location = new Point(157, 278);
		m_SpinnyWidgetLabel.Name = "m_LabelSpinnyMessage";
		m_SpinnyWidgetLabel.Size = new Size(984, 54);
		m_SpinnyWidgetLabel.TabIndex = 1;
		m_SpinnyWidgetLabel.TextAlign = ContentAlignment.MiddleCenter;
		// 
		// m_SpinnyWidget
		// 
		m_SpinnyWidget.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		m_SpinnyWidget.BackColor = SystemColors.Window;
		m_SpinnyWidget.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
		m_SpinnyWidget.Location = new Point(264, 50);
		m_SpinnyWidget.Name = "m_PreparingMappingsSpinny";
		m_SpinnyWidget.Size = new Size(762, 419);
		m_SpinnyWidget.SpinnerDrawer = m_Spinner;
		m_SpinnyWidget.TabIndex = 0;
		m_SpinnyWidget.TabStop = false;
		// 
		// OwnerMappingControl
		// 
		Name = "OwnerMappingControl";
		Size = new Size(924, 809);
		((System.ComponentModel.ISupportInitialize)(m_TopBorder)).EndInit();
		((System.ComponentModel.ISupportInitialize)(m_MappedGrid)).EndInit();
		((System.ComponentModel.ISupportInitialize)(m_MappedView)).EndInit();
		((System.ComponentModel.ISupportInitialize)(gridView1)).EndInit();
		((System.ComponentModel.ISupportInitialize)(m_MiddlePanel)).EndInit();
		m_MiddlePanel.ResumeLayout(false);
		m_TableLayoutMappingButtons.ResumeLayout(false);
		m_PanelMappingButtons.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(m_MiddleBottomBorder)).EndInit();
		((System.ComponentModel.ISupportInitialize)(m_MiddleTopBorder)).EndInit();
		((System.ComponentModel.ISupportInitialize)(m_UnmappedGrid)).EndInit();
		((System.ComponentModel.ISupportInitialize)(m_UnmappedView)).EndInit();
		((System.ComponentModel.ISupportInitialize)(gridView3)).EndInit();
		m_ShowErrorPanel.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(m_PictureBoxShowError)).EndInit();
		m_ShowSpinnyPanel.ResumeLayout(false);
		ResumeLayout(false);
	}

	/// <summary>
	/// Allow us to ask the tables executor for another update
	/// </summary>
	private void ForceMapping()
	{
		// Always passes true when a refresh is requested through RefreshMapping.
		m_MappingExecutor.StartMapping(true);
	}

	#region User selection classes

	/// <summary>
	/// Carries the recorded map or unmap action to MappingRemoved subscribers, who read it through
	/// GetUserAction.
	/// </summary>
	internal class UserActionEventArgs : EventArgs
	{
		private readonly SelectTableEvent m_UserAction;

		internal UserActionEventArgs(SelectTableEvent userAction)
		{
			m_UserAction = userAction;
		}

		internal SelectTableEvent GetUserAction()
		{
			return m_UserAction;
		}
	}
	#endregion

	/// <summary>
	/// Matches UpdateSpinnerLabel's signature, so the timer tick can pass it to Invoke with its
	/// three arguments.
	/// </summary>
	private delegate void SpinnerLabelUpdater(Label spinnyLabel, string message, int percentage);
}
