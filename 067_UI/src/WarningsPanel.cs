/*
 * User control that shows script warnings in a lightweight grid. SetWarnings stores the warnings
 * collection and copies its items into a local list, and the grid is restarted when its Filter
 * event fires. The grid's data, cell, filter and drop-down events are wired to this panel in
 * InitializeComponent. Sort state is modelled as a list of column and direction pairs held by a
 * comparer.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using ZalriLio.Windows.Forms;
using ZalriLio.LogRescue.Grid;
using ZalriLio.LogRescue.Scripting;

internal partial class WarningsPanel : UserControl
{
	private partial class ColumnComparer : IComparer
	{
		private IList m_criteria;
		
		public ColumnComparer( IList criteria )
		{
			m_criteria = criteria;
		}
	}

	/// <summary>
	/// One sort key: a warning column and whether it sorts descending.
	/// </summary>
	private class SortCriterion
	{
		private WarningColumn m_column;
		private bool	m_bDescending;

		public SortCriterion( WarningColumn column, bool descending )
		{
			m_column = column;
			m_bDescending = descending;
		}
		
		public WarningColumn ColumnDefinition { get { return m_column; } }
		public bool Descending { get { return m_bDescending; } }
	}

	private ZalriLio.LogRescue.Grid.LightweightGrid m_Grid;
	private ZalriLio.LogRescue.Grid.Column m_firstColumn;
	private ZalriLio.LogRescue.Grid.Column m_secondColumn;
	private ZalriLio.LogRescue.Grid.Column m_thirdColumn;
	private ZalriLio.LogRescue.Grid.Column m_fourthColumn;
	private ZalriLio.LogRescue.Scripting.Warnings m_dataSource;
	private ArrayList m_arrayList;
	private System.ComponentModel.Container components = null;

	public WarningsPanel()
	{
		InitializeComponent();
		// Replaces the designer's fixed no-data text with the localized resource string, so it
		// must run after InitializeComponent.
		m_Grid.NoDataMessage = Messages.GetResourceString( "MSG_NOSCRIPTWARNINGS" );
		m_arrayList = new ArrayList();
		
		InitializeGrid();
	}

	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if( components != null )
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	#region Design

	#pragma warning disable 1591

	private void InitializeComponent()
	{
		ResourceManager resources = new System.Resources.ResourceManager(typeof(WarningsPanel));
		this.m_Grid = new ZalriLio.LogRescue.Grid.LightweightGrid();
		this.SuspendLayout();
		// 
		// m_Grid
		// 
		this.m_Grid.AccessibleDescription = resources.GetString("m_Grid.AccessibleDescription");
		this.m_Grid.AccessibleName = resources.GetString("m_Grid.AccessibleName");
		this.m_Grid.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Grid.Anchor")));
		this.m_Grid.AutoScroll = ((bool)(resources.GetObject("m_Grid.AutoScroll")));
		this.m_Grid.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("m_Grid.AutoScrollMargin")));
		this.m_Grid.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("m_Grid.AutoScrollMinSize")));
		this.m_Grid.BackColor = System.Drawing.SystemColors.Window;
		this.m_Grid.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_Grid.BackgroundImage")));
		this.m_Grid.Border3DStyle = System.Windows.Forms.Border3DStyle.Sunken;
		this.m_Grid.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Grid.Dock")));
		this.m_Grid.Enabled = ((bool)(resources.GetObject("m_Grid.Enabled")));
		this.m_Grid.Font = ((System.Drawing.Font)(resources.GetObject("m_Grid.Font")));
		this.m_Grid.HighlightColor = System.Drawing.Color.Red;
		this.m_Grid.HighlightSelectedCell = false;
		this.m_Grid.HighlightSelectedRow = true;
		this.m_Grid.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Grid.ImeMode")));
		this.m_Grid.Location = ((System.Drawing.Point)(resources.GetObject("m_Grid.Location")));
		this.m_Grid.Name = "m_Grid";
		this.m_Grid.NoDataImage = ((System.Drawing.Image)(resources.GetObject("m_Grid.NoDataImage")));
		this.m_Grid.NoDataMessage = "SQL Log Rescue has finished generating the SQL script and has found no problems."+
			"";
		this.m_Grid.NoDataMessageColor = System.Drawing.SystemColors.ControlText;
		this.m_Grid.NoDataMessageColorDisabled = System.Drawing.SystemColors.ControlText;
		this.m_Grid.RenderDisabledNoDataImage = false;
		this.m_Grid.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Grid.RightToLeft")));
		this.m_Grid.SelectedActualRow = -1;
		this.m_Grid.ShowCheckboxes = false;
		this.m_Grid.ShowGroupingBar = false;
		this.m_Grid.ShowHorizontalLines = true;
		this.m_Grid.Size = ((System.Drawing.Size)(resources.GetObject("m_Grid.Size")));
		this.m_Grid.TabIndex = ((int)(resources.GetObject("m_Grid.TabIndex")));
		this.m_Grid.Visible = ((bool)(resources.GetObject("m_Grid.Visible")));
		this.m_Grid.Filter += new ZalriLio.LogRescue.Grid.FilterDelegate(this.OnFilter);
		this.m_Grid.GetData += new ZalriLio.LogRescue.Grid.GetDataDelegate(this.OnGetData);
		this.m_Grid.DropDown += new ZalriLio.LogRescue.Grid.DropDownDelegate(this.OnDropDown);
		this.m_Grid.GetCell += new ZalriLio.LogRescue.Grid.GetCellDelegate(this.OnGetCell);
		// 
		// WarningsPanel
		// 
		this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
		this.AccessibleName = resources.GetString("$this.AccessibleName");
		this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
		this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
		this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
		this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
		this.Controls.Add(this.m_Grid);
		this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
		this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
		this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
		this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
		this.Name = "ScriptWarningsGrid";
		this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
		this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
		this.ResumeLayout(false);

	}

	#pragma warning restore 1591

	#endregion

	private void InitializeGrid()
	{
	}

	public ZalriLio.LogRescue.Scripting.Warnings GetWarnings()
	{
		return m_dataSource;
	}

	public void SetWarnings( ZalriLio.LogRescue.Scripting.Warnings value )
	{
		m_dataSource = value;
		
		// clear data
		m_arrayList.Clear();
		
		// refresh information
		if( m_dataSource == null )
			return;
		
		// Each warning is copied by index into the local list; a null source has already returned
		// above, leaving the list empty and skipping the refresh.
		for( int index = 0, count = m_dataSource.Count; index < count; index++ )
			m_arrayList.Add( m_dataSource[ index ] );
		
		RefreshWarnings();
	}

	private void Refresh()
	{		
		m_Grid.Start( false, false );
	}

	private void OnDropDown( object sender, DropDownEventArgs e )
	{
	}

	private void OnFilter( object sender, FilterEventArgs e )
	{
		Refresh();
	}
}
