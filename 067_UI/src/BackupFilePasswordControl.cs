/*
 * Shows the backup files in a checkbox grid and applies one typed password to every checked file.
 * The grid's GetCell and GetCellCheck callbacks read by row index from m_Files and from the
 * parallel flag array m_Set, so both must always have the same length, which the Files setter
 * restores. Each change to the checks, the password text or the file list ends in UpdateEnabled,
 * which enables or disables the toolbar buttons and Apply. Apply raises StateChanged so a host can
 * re-read AllPasswordsSet. BackupFileCellRenderer2 turns each file cell into a status icon plus
 * text.
 */
using System;
using ZalriLio.LogRescue.Backup;
using ZalriLio.LogRescue.Grid;
using ZalriLio.LogRescue.UI;

internal partial class BackupFilePasswordControl : System.Windows.Forms.UserControl
{
	#region Members

	private BackupFiles m_Files;
	/// <summary>
	/// One check flag per file, indexed by grid row; it is only rebuilt when the file list changes,
	/// so checks are lost on every new Files value.
	/// </summary>
	private bool[] m_Set;
	#endregion

	public event EventHandler StateChanged;

	public BackupFilePasswordControl()
	{
		// This call is required by the Windows.Forms Designer.
		InitializeComponent();

		m_Grid.NoDataMessage=Messages.GetResourceString("MSG_NOPASSWORDPROTECTEDBACKUPS");
		m_Files=new BackupFiles();
		m_Set=new bool[m_Files.Count];
	}


	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing && components != null )
		{
			components.Dispose();
		}
		base.Dispose( disposing );
	}

	private void SelectAll(bool bSelect)
	{
		for(int i=0, count=m_Set.Length; i<count; ++i)
			m_Set[i]=bSelect;
		RefreshGrid();
		UpdateEnabled();
	}

	private void OnSelectAll(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
	{
		SelectAll(true);
	}

	private void OnClearSelection(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
	{
		SelectAll(false);
	}

	private void OnApply(object sender, EventArgs e)
	{
		// The password is applied exactly as typed; trimming happens only in the Apply enable
		// test.
		string password=m_Password.Text;

		for(int i=0, count=m_Set.Length; i<count; ++i)
		{
			if(m_Set[i])
			{
				BackupFile file=m_Files[i];
				file.Password=password;
				// Clearing LastError makes the file count as fixed for AllPasswordsSet and the
				// renderer until a new error is recorded.
				file.LastError=null;
			}
		}

		OnSetChange();
		m_Grid.Invalidate();
		UpdateEnabled();
	}

	private void m_Grid_GetCell(object sender, GetCellEventArgs e)
	{
		e.Value=m_Files[e.Row];
	}

	private void m_Grid_GetCellCheck(object sender, CellCheckEventArgs e)
	{
		e.Value=m_Set[e.Row];
	}

	private void m_Grid_GetData(object sender, GetDataEventArgs e)
	{
		// Until the grid supplies both group and sort state no regions are set, so no rows are
		// shown.
		if((m_Files == null) || (e.GridState.GroupState == null) || (e.GridState.SortState == null))
			return;

		GridRegions gridRegions=new GridRegions();
		// A single region built from 0 and the file count, so grid rows map straight to the file
		// indexes used by the cell callbacks.
		gridRegions.Add(new GridRegion(0, m_Files.Count));
		e.GridRegions=gridRegions;
	}

	private void m_Grid_RowChange(object sender, RowEventArgs e)
	{
	}

	private void m_Grid_SetCellCheck(object sender, CellCheckEventArgs e)
	{
		m_Set[e.Row]=e.Value;
		UpdateEnabled();
	}

	private void m_Password_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
	{
		UpdateEnabled();
	}

	internal BackupFiles Files
	{
		get { return m_Files; }
		set
		{ 
			m_Files=value;
			// A null list gives an empty flag array, so SetCount and UpdateEnabled still work.
			m_Set=new bool[(m_Files==null)?0:m_Files.Count];
			RefreshGrid();
			UpdateEnabled();
		}
	}

	public bool AllPasswordsSet
	{
		get
		{
			// No files means nothing is pending, so the answer is true; one file without a
			// password or with an error makes it false.
			if(m_Files==null)
				return true;
			foreach(BackupFile file in m_Files)
				if(!file.IsPasswordSet || file.LastError!=null)
					return false;

			return true;
		}
	}

	private void UpdateEnabled()
	{
		bool enabled=Enabled;

		m_Grid.Enabled=enabled;
		// Example: with 3 files and 1 checked, both Select All and Clear Selection are enabled;
		// with all 3 checked, Select All is disabled.
		m_SelectAll.Enabled=enabled && (SetCount() < m_Set.Length);
		m_ClearSelection.Enabled=enabled && (SetCount() > 0);

		m_Password.Enabled=enabled;
		string pass=m_Password.Text;
		// A password of only spaces keeps Apply disabled.
		m_Apply.Enabled=enabled && (SetCount() > 0) && (pass!=null) && (pass.Trim().Length > 0);
	}

	private int SetCount()
	{
		int count=0;

		for(int i=0, n=m_Set.Length; i<n; ++i)
			if(m_Set[i])
				++count;

		return count;
	}

	void OnSetChange()
	{
		if(StateChanged!=null)
			StateChanged(this, EventArgs.Empty);
	}
}

internal class BackupFileCellRenderer2 : AlternatingRowRenderer
{
	#region Members
	private static readonly System.Drawing.Image PasswordSet;
	private static readonly System.Drawing.Image FailureImage;
	private static readonly System.Drawing.Image NoPassword;
	private static readonly System.Drawing.Image NoImage;
	#endregion

	static BackupFileCellRenderer2()
	{
		ZalriLio.Windows.Forms.ImageCache images=ZalriLio.Windows.Forms.ImageCache.GetImageCache(System.Reflection.Assembly.GetAssembly(typeof(BackupFileCellRenderer)));
		PasswordSet=images["ZalriLio.LogRescue.UI.images.prefs_16.png"];
		FailureImage=images["ZalriLio.LogRescue.UI.images.error_16.png"];
		NoPassword=images["ZalriLio.LogRescue.UI.images.lock_16.png"];
		NoImage=new System.Drawing.Bitmap(16, 16, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
	}

	#region CellRenderer Members
	public override void RenderCell(LightweightGrid grid, RowInfo rowInfo, System.Drawing.Graphics g, 
		                            System.Drawing.Rectangle bounds, bool highlightSelection, 
									GetCellEventArgs cellEvent, GetCellInfoEventArgs cellInfoEvent)
	{
		// Relies on GetCell having put a BackupFile in Value.
		BackupFile file=cellEvent.Value as BackupFile;

		if(file.IsPasswordSet)
		{
			// An error is only shown once a password is set; a file without one always shows the
			// lock icon.
			if(file.LastError!=null)
			{
				Image=FailureImage;
				cellEvent.Value=file.LastError.Message;
			}
			else
			{
				Image=PasswordSet;
				cellEvent.Value=Messages.GetResourceString("MSG_PASSWORDSET");
			}
		}
		else
		{
			Image=NoPassword;
			cellEvent.Value=Messages.GetResourceString("MSG_NOPASSWORDSET");
		}

		base.RenderCell (grid, rowInfo, g, bounds, highlightSelection, cellEvent, cellInfoEvent);
	}
	#endregion
}
