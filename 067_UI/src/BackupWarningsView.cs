/*
 * A Windows Forms control that lists backup-analysis warnings in a grid, with a localized message
 * and a severity for each one. Callers on any thread pass warnings and a file-name map to
 * LoadWarnings. It switches to the UI thread, stores a copy of the list and the map, re-sorts the
 * data and repaints. The grid pulls rows and cells through its GetData and GetCell events. Each
 * warning's status is turned into a severity and a message, with the mapped file name in brackets.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;

using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Grid;
using ZalriLio.LogRescue.Grid.Columns;
using ZalriLio.LogRescue.Scripting;

internal partial class BackupWarningsView : System.Windows.Forms.UserControl
{
	private LightweightGrid m_Grid;

	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;
	private readonly object syncRoot = new Object();
    private IntPtr m_Handle;

    /// <summary>
    /// Both start empty, so the getters return empty collections rather than null before the first
    /// load.
    /// </summary>
    private IList m_ProblemRecords = new ArrayList();
    /// <summary>
    /// Maps a warning's FileName to the name shown in brackets after its message.
    /// </summary>
    private IDictionary m_OriginalFileNames = new Hashtable();

	public BackupWarningsView()
	{
		// This call is required by the Windows.Forms Designer.
		InitializeComponent();
        // Reading Handle creates the window handle now. Without a handle, InvokeRequired returns
        // false, and a call from a worker thread would run directly on that thread.
        m_Handle = Handle;
        m_Grid.NoDataMessage = Messages.GetResourceString("MSG_NOBACKUPPROBLEMS");
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
            m_Handle = IntPtr.Zero;
		}
		base.Dispose( disposing );
	}

	#region Component Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BackupWarningsView));
		this.m_Grid = new ZalriLio.LogRescue.Grid.LightweightGrid();
		this.SuspendLayout();
		// 
		// m_Grid
		// 
		this.m_Grid.AccessibleDescription = ((string)(resources.GetObject("m_Grid.AccessibleDescription")));
		this.m_Grid.AccessibleName = ((string)(resources.GetObject("m_Grid.AccessibleName")));
		this.m_Grid.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Grid.Anchor")));
		this.m_Grid.AutoScroll = ((bool)(resources.GetObject("m_Grid.AutoScroll")));
		this.m_Grid.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("m_Grid.AutoScrollMargin")));
		this.m_Grid.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("m_Grid.AutoScrollMinSize")));
		this.m_Grid.BackColor = System.Drawing.SystemColors.Window;
		this.m_Grid.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_Grid.BackgroundImage")));
		this.m_Grid.Border3DStyle = System.Windows.Forms.Border3DStyle.Sunken;
		this.m_Grid.CanFilter = true;
		this.m_Grid.CanGroup = true;
		this.m_Grid.CanMoveColumns = true;
		this.m_Grid.CanSort = true;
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
		this.m_Grid.NoDataMessage = "SQL Log Rescue has finished analyzing your backup files and has found no problems" +
			". When you click Finish, SQL Log Rescue will begin its detailed analysis of the" +
			" live log and backup files. This may take some time to complete.";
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
		this.m_Grid.GetData += new ZalriLio.LogRescue.Grid.GetDataDelegate(this.m_Grid_GetData);
		this.m_Grid.GetCell += new ZalriLio.LogRescue.Grid.GetCellDelegate(this.m_Grid_GetCell);
		// 
		// BackupWarningsView
		// 
		this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
		this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
		this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
		this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
		this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
		this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
		this.Controls.Add(this.m_Grid);
		this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
		this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
		this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
		this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
		this.Name = "BackupWarningsGrid";
		this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
		this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
		this.ResumeLayout(false);

	}
	#endregion

    /// <summary>
    /// The signature matches LoadWarnings, so the call can be queued again on the UI thread with
    /// the same arguments.
    /// </summary>
    private delegate void WarningsUpdateHandler( IList backupWarnings, IDictionary originalFilenames );

	public void LoadWarnings( IList backupWarnings, IDictionary originalFilenames )
	{
        // Off the UI thread, the call is posted and returns at once without waiting, so the grid
        // updates later.
        if ( InvokeRequired )
        {
            WarningsUpdateHandler d = new WarningsUpdateHandler( LoadWarnings );
            BeginInvoke( d, new object[] { backupWarnings, originalFilenames } );
            return;
        }

		// The list is copied, so later changes to the caller's list don't reach the grid. The
		// dictionary is kept by reference.
		m_ProblemRecords = new ArrayList( backupWarnings );
        m_OriginalFileNames = originalFilenames;
		ReSortData();

		Invalidate();
	}

    /// <summary>
    /// This is the internal list itself, so changes a caller makes show up in the view.
    /// </summary>
    public IList GetWarnings()
    {
        return m_ProblemRecords;
    }

    public IDictionary GetOriginalFilenames()
    {
        return m_OriginalFileNames;
    }

	#region Data retrieval event handlers

	/// <summary>
	/// Pairs one grid column with a sort direction; a ColumnComparer holds a list of these.
	/// </summary>
	private class SortCriterion
	{
		BackupWarningsView.GridColumn column;
		bool descending;

        public SortCriterion( BackupWarningsView.GridColumn column, bool descending )
		{
			this.column = column;
			this.descending = descending;
		}

        public BackupWarningsView.GridColumn Column
		{
			get { return column; }
		}

		public bool Descending
		{
			get { return descending; }
		}
	}

	private partial class ColumnComparer : IComparer
	{
		IList sortingParameters;
		public ColumnComparer( IList criteria )
		{
			this.sortingParameters = criteria;
		}
	}

	#endregion

    /// <summary>
    /// Statuses not listed fall back to Info instead of throwing, unlike StatusToString.
    /// </summary>
    private static WarningSeverity StatusToSeverity( BackupWarning.Status status )
    {
        switch ( status )
        {
            case BackupWarning.Status.NoFullBackup:
                return WarningSeverity.Error;
            case BackupWarning.Status.RAIDDependentMissing :
            case BackupWarning.Status.NonContiguousLog :
                return WarningSeverity.Warning;
            case BackupWarning.Status.SuitableDiffBackup :
            case BackupWarning.Status.SplatteredLog :
                return WarningSeverity.Info;
            case BackupWarning.Status.None :
                return WarningSeverity.Good;
            default:
                return WarningSeverity.Info;
        }
    }

    /// <summary>
    /// Returns a report of the problem with a warning, including the file name
    /// </summary>
    private string StatusToStringWithFileName( BackupWarning warning )
    {
        string result = StatusToString( warning );
        // Blank or whitespace names add nothing. For example, FileName "a.bak" mapped to
        // "orig.bak" gives "message [orig.bak]". An unmapped name makes Hashtable return null,
        // which gives "message []".
        if ( warning.FileName != null && warning.FileName.Trim().Length > 0 )
        {
            result = result + " [" + m_OriginalFileNames[warning.FileName] + "]";
        }
        return result;
    }

    /// <summary>
    /// Returns a report of the problem with the warning, without the file name
    /// </summary>
    private static string StatusToString( BackupWarning.Status problem )
    {
        switch ( problem )
        {
            case BackupWarning.Status.NoFullBackup :
                return Messages.GetResourceString("WARN_NOFULLBACKUP");
            case BackupWarning.Status.NonContiguousLog :
                return Messages.GetResourceString("WARN_NONCONTIGUOUS");
            case BackupWarning.Status.RAIDDependentMissing :
                return Messages.GetResourceString("WARN_RAIDDEPENDENTMISSING");
            case BackupWarning.Status.SplatteredLog :
                return Messages.GetResourceString("WARN_SPLATTEREDLOG");
            case BackupWarning.Status.SuitableDiffBackup :
                return Messages.GetResourceString("WARN_SUPERCEDEDBYDIFFBACKUP");
            // A status of None is reported as an ignored backup, not as a problem.
            case BackupWarning.Status.None :
                return Messages.GetResourceString("WARN_IGNOREDBACKUP");
            default:
                // Any status not listed here throws, so a new status value needs a case here.
                throw new ArgumentOutOfRangeException( "problem", problem, "Unsupported value." );
        }
    }
    /// <summary>
    /// Returns a report of the problem with a warning, not including the file name
    /// </summary>
    private static string StatusToString( BackupWarning warning )
    {
        return StatusToString( warning.Problem );
    }
}
