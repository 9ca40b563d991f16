/*
 * Lets the user pick SQL Server backup files (.bak or .sqb), scans them on a worker thread for the
 * backup sets they hold, and lists those sets in a DevExpress grid where one complete set can be
 * ticked as the comparison source. OnAdd checks each chosen file for a backup marker; rejected
 * files become UnsupportedBackupSet rows, and any PasswordProtectedBackupSet rows open a password
 * prompt when clicked or when Return is pressed. StartScanFilesThread covers the grid with a
 * spinner and runs ScanForBackupSetInfo, which refills m_BackupSets and posts
 * CompleteScanFilesThread back to the UI thread to choose the selected set and set the validity
 * flag. Unbound columns supply the status image, type text and compare tick, and custom sort, draw
 * and editor handlers order, paint and guard them. Last-write times of the files are cached so
 * Populate rescans only when the file list or a file on disk has changed.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BackupDatabaseSource = ZalriLio.DalbeBex.Engine.BackupDatabaseSource;
using BackupSetDatabase = ZalriLio.DalbeBex.Engine.BackupSetDatabase;
using ZalriLio.DalbeBex.Engine.ReadFromBackup;
using System.Windows.Forms.VisualStyles;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Drawing.Drawing2D;
using ZalriLio.BackupReader.SqbReader;
using ZalriLio.Shared.SQL;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Legacy.Serialization;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.Shared.Controls.Spinner;
using System.Windows.Forms.Layout;
using ZalriLio.Shared.Controls;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Scrolling;


namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
	public partial class DataSourceBackup : DataSourceBase
	{
		// Used in GetActiveObjectInfo to simulate tooltips on hidden cell contents
		private static void DataSourceBackup_GetActiveObjectInfo( object sender, DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventArgs e )
		{
			// Gives tooltips only over a grid control; it finds the view and the cell under the
			// mouse and builds the text for that cell.
			if ( !( e.SelectedControl is GridControl ) )
			{
				return;
			}

			GridControl grid = ( GridControl ) e.SelectedControl;
			// The view under the mouse may be absent, which the null check below handles.
			GridView view = ( GridView ) grid.GetViewAt( e.ControlMousePosition );

			if ( view != null )
			{
				GridHitInfo hitinfo = view.CalcHitInfo( e.ControlMousePosition );
				// Headers, empty space and other areas give no tooltip, only data cells.
				if ( hitinfo.HitTest != GridHitTest.RowCell )
				{
					return;
				}

				string tooltip;
				string col = hitinfo.Column.FieldName;
				// The status column's tooltip explains the status image: unsupported placeholder,
				// then password placeholder, then file-group or log type, then incomplete,
				// otherwise valid.
				if ( col == "gridColOK" )
				{
					// GetRow returns the IBackupSet itself because the grid is bound directly to
					// m_BackupSets.
					IBackupSet backupSet = ( IBackupSet ) view.GetRow( hitinfo.RowHandle );
					if ( backupSet is UnsupportedBackupSet )
					{
						tooltip = ProjectStrings.BackupDatasourceInvalidBackupSetToolTip;
					}
					else if ( backupSet is PasswordProtectedBackupSet )
					{
						tooltip = ProjectStrings.BackupDatasourcePasswordNeededBackupSetToolTip;
					}
					else if ( backupSet.BackupType == BackupType.FileOrFileGroup || backupSet.BackupType == BackupType.Log )
					{
						tooltip = ProjectStrings.BackupDatasourceInvalidBackupSetType;
					}
					else
					{
						// An incomplete differential set gets its own text, any other incomplete
						// set gets the general incomplete text, and a complete set gets the valid
						// text.
						tooltip = ( backupSet.IsIncomplete ) ? ( backupSet.BackupType == BackupType.DifferentialDatabase ) ? ProjectStrings.BackupDatasourceIncompleteBackupSetDifferential : ProjectStrings.BackupDatasourceIncompleteBackupSet : ProjectStrings.BackupDatasourceValidBackupSet;
					}
				}
				else if ( col == "gridColCompare" )
				{
					// The compare check box column has no tooltip.
					return;
				}
				else
				{
					// For the other columns the tooltip is the cell's underlying value as text.
					object value = view.GetRowCellValue( hitinfo.RowHandle, col );
					if ( col == "StartDate" && ( value is DateTime ) )
					{
						// This uses the same format string as the Date column's DisplayFormat, so
						// the comparison with the display text below compares like with like.
						tooltip = ( ( DateTime ) value ).ToString( "dd MMM yyyy HH:mm:ss" );
					}
					else
					{
						tooltip = value.ToString();
					}

					string displayText = view.GetRowCellDisplayText( hitinfo.RowHandle, col );
					if ( tooltip.Equals( displayText ) )
					{
						// suppress tooltip if entire text can be displayed anyway
						tooltip = null;
					}
				}

				if ( !String.IsNullOrEmpty( tooltip ) )
				{
					// The key joins the hit type and the row handle, such as RowCell followed by
					// 3, so each row gets its own tooltip identity.
					e.Info = new DevExpress.Utils.ToolTipControlInfo( hitinfo.HitTest.ToString() + hitinfo.RowHandle.ToString(), tooltip );
				}
			}
		}

		/// <summary>
		/// Stands in the grid for a file that yields no readable backup set. It reports itself as
		/// encrypted, incomplete and not handleable, so the status image, compare box, editor guard
		/// and automatic selection all treat it as unusable. Equality and hashing use the file
		/// path, which lets OnAdd's Contains check spot a file that is already listed.
		/// </summary>
		internal abstract class PlaceholderBackupSet : IBackupSet, IZalriLioSerializable
		{
	 		private readonly string filename;
			private readonly string name;
			protected PlaceholderBackupSet( string filename )
			{
				this.filename = filename;
				// The Database column shows the file name without its folder, so a path ending in
				// x.bak shows as x.bak; a null or empty path shows as empty.
				this.name = string.IsNullOrEmpty( filename ) ? "" : System.IO.Path.GetFileName( filename );
			}
			#region IZalriLioSerializable Members

			/// <summary>
			/// Placeholders carry no persisted state: reading reports failure and writing emits
			/// nothing.
			/// </summary>
			public bool Deserialize( int versionId, ISerializeFormatter formatter )
			{
				return false;
			}

			public void Serialize( ISerializeFormatter formatter )
			{
			}

			#endregion
			#region IBackupSet Members

			public bool Encrypted
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// Being incomplete and not handleable keeps the compare box blank and uneditable and
			/// keeps the row out of CompleteScanFilesThread's automatic pick.
			/// </summary>
			public bool IsIncomplete
			{
				get
				{
					return true;
				}
			}

			public bool CanHandle
			{
				get
				{
					return false;
				}
			}

			public string DatabaseName
			{
				get
				{
					return this.name;
				}
			}

			public string ServerName
			{
				get
				{
					return "";
				}
			}

			/// <summary>
			/// A DateTime.MinValue start date is painted as an empty cell by OnCustomDrawCell.
			/// </summary>
			public DateTime StartDate
			{
				get
				{
					return DateTime.MinValue;
				}
			}

			public DateTime EndDate
			{
				get
				{
					return DateTime.MinValue;
				}
			}

			/// <summary>
			/// Unknown ranks 1 in TypeValue, below every named backup type.
			/// </summary>
			public BackupType BackupType
			{
				get
				{
					return BackupType.Unknown;
				}
			}

			public int Version
			{
				get
				{
					return 1;
				}
			}

			public string FirstLsn
			{
				get
				{
					return "";
				}
			}

			public string LastLsn
			{
				get
				{
					return "";
				}
			}

			public string GetDisplayText()
			{
				return "";
			}

			public string GetSourceDescription()
			{
				return "";
			}

			public ulong Size
			{
				get
				{
					return ulong.MaxValue;
				}
			}

			#endregion

			/// <summary>
			/// Name returns the full path, whereas DatabaseName returns only the file name.
			/// </summary>
			public string Name
			{
				get
				{
					return this.filename;
				}
			}

			internal string GetFilePath()
			{
				return this.filename;
			}

			/// <summary>
			/// Orders placeholders by full path using string.CompareTo, which is culture-sensitive.
			/// </summary>
			public int CompareByFilePath( PlaceholderBackupSet other )
			{
				return this.filename.CompareTo( other.filename );
			}

			/// <summary>
			/// Any two placeholders with the same path are equal, so an UnsupportedBackupSet and a
			/// PasswordProtectedBackupSet for one file compare equal.
			/// </summary>
			public override bool Equals( object obj )
			{
				if ( !( obj is PlaceholderBackupSet ) )
				{
					return false;
				}
				return ( ( PlaceholderBackupSet ) obj ).filename == this.filename;
			}

			public override int GetHashCode()
			{
				return this.filename.GetHashCode();
			}
		}

		/// <summary>
		/// The two placeholder kinds differ only by type; the tooltip, status image, click,
		/// Return-key and prompt logic all tell them apart with type tests.
		/// </summary>
		internal class PasswordProtectedBackupSet : PlaceholderBackupSet
		{
			internal PasswordProtectedBackupSet( string filename ) : base ( filename ) {}
		}

		internal class UnsupportedBackupSet : PlaceholderBackupSet
		{
			internal UnsupportedBackupSet( string filename ) : base ( filename ) {}
		}

		/// <summary>
		/// Holds the last-write time recorded by CacheFileDetails, which HaveFilesChanged later
		/// compares with the file on disk.
		/// </summary>
		internal struct FileWriteStamp
		{
			public DateTime LastWriteTime;
		}

		/// <summary>
		/// Matches FillPasswords so GetUpdatedPasswords can run it on the UI thread through Invoke.
		/// </summary>
		private delegate void FillPasswordsDelegate( IList<string> files, IList<string> passwords );

		/// <summary>
		/// A GridView that reports each layout pass together with whether the vertical scroll bar
		/// is showing, so the owner can split the remaining width among the text columns.
		/// </summary>
		internal class BackupSetGridView : GridView
		{
			private EventHandler<VerticalScrollEventArgs> scrollChanged;

			internal void AddScrollChangedHandler( EventHandler<VerticalScrollEventArgs> handler )
			{
				scrollChanged += handler;
			}

			internal void RemoveScrollChangedHandler( EventHandler<VerticalScrollEventArgs> handler )
			{
				scrollChanged -= handler;
			}

			protected override ScrollInfo CreateScrollInfo()
			{
				// Swaps in a scroll-info object that raises an event after each layout pass; the
				// view relays that event to its own subscribers through OnScrollInfoChanged.
				NotifyingScrollInfo scrollInfo = new NotifyingScrollInfo( this );
				scrollInfo.AddScrollChangedHandler( new EventHandler<VerticalScrollEventArgs>( OnScrollInfoChanged ) );
				return scrollInfo;
			}

			private void OnScrollInfoChanged( object sender, VerticalScrollEventArgs e )
			{
				if ( scrollChanged != null )
				{
					scrollChanged( this, e );
				}
			}

			public BackupSetGridView()
			{
			}

			/// <summary>
			/// Carries whether the vertical scroll bar is visible after a layout pass.
			/// </summary>
			internal class VerticalScrollEventArgs : EventArgs
			{
				private bool isVerticalScrolling;

				internal VerticalScrollEventArgs( bool isVerticalScrolling )
				{
					this.isVerticalScrolling = isVerticalScrolling;
				}

				internal bool GetVerticalScrolling()
				{
					return isVerticalScrolling;
				}

				internal void SetVerticalScrolling( bool value )
				{
					isVerticalScrolling = value;
				}
			}

			internal class NotifyingScrollInfo : ScrollInfo
			{
				private EventHandler<VerticalScrollEventArgs> scrollChanged;

				internal void AddScrollChangedHandler( EventHandler<VerticalScrollEventArgs> handler )
				{
					scrollChanged += handler;
				}

				internal void RemoveScrollChangedHandler( EventHandler<VerticalScrollEventArgs> handler )
				{
					scrollChanged -= handler;
				}

				internal NotifyingScrollInfo( BaseView view ) : base( view )
				{
				}

				public override void LayoutChanged()
				{
					// The base pass settles the scroll bars first, so VScrollVisible holds the new
					// state; the event fires on every layout change, not only when visibility
					// flips.
					base.LayoutChanged();
					if ( scrollChanged != null )
					{
						scrollChanged( this, new VerticalScrollEventArgs( VScrollVisible ) );
					}
				}
			}
		}

		/// <summary>
		/// A GridControl that moves Tab focus out of the grid and sends Return presses and clicks
		/// on password rows to its owner. The owner must be set through SetOwner, which the
		/// DataSourceBackup constructor does, before these handlers can reach it.
		/// </summary>
		internal class BackupSetGrid : GridControl
		{
			private DataSourceBackup owner;

			internal DataSourceBackup GetOwner()
			{
				return owner;
			}

			internal void SetOwner( DataSourceBackup value )
			{
				owner = value;
			}

			private void PromptIfPasswordNeeded()
			{
				// With no rows yet there is nothing to prompt for.
				if ( GetOwner().m_BackupSets == null )
				{
					return;
				}

				bool passwordNeeded = false;
				foreach ( IBackupSet backupSet in GetOwner().m_BackupSets )
				{
					// The flag is overwritten for each row, but the loop stops at the first match,
					// so it ends true exactly when some row is a password placeholder.
					passwordNeeded = backupSet is PasswordProtectedBackupSet;
					if ( passwordNeeded )
					{
						break;
					}
				}
				if ( passwordNeeded )
				{
					RequestPasswords();
				}
			}

			protected override bool ProcessCmdKey( ref Message msg, Keys keyData )
			{
				// Only the Tab key code counts; arrows and letters share bits with Tab.
				bool isTab = ( keyData & Keys.KeyCode ) == Keys.Tab;
				// Tab without Shift moves forward, and Shift+Tab moves back.
				bool forward = isTab && ( keyData & Keys.Shift ) == 0;
				if ( isTab && owner != null )
				{
					DataSourceBackup parentControl = owner;
					// The first Tab only makes the grid the owner's active control; the next Tab
					// moves on in the owner's tab order, so Tab never navigates between cells,
					// matching UseTabKey being off in the constructor.
					if ( parentControl.ActiveControl != this )
					{
						parentControl.ActiveControl = this;
						return true;
					}
					return parentControl.SelectNextControl( this, forward, false, true, false );
				}
				// Return is always consumed here, whether or not a prompt is shown, so the grid
				// never handles Return itself.
				if ( ( keyData & Keys.KeyCode ) == Keys.Return )
				{
					PromptIfPasswordNeeded();
					return true;
				}
				return base.ProcessCmdKey( ref msg, keyData );
			}

			protected override void OnMouseClick( MouseEventArgs e )
			{
				GridView view = ( GridView ) DefaultView;
				GridHitInfo hitInfo = view.CalcHitInfo( new Point( e.X, e.Y ) );
				bool handled = false;
				// GetRow gives null for positions that are not data rows, so those clicks fall
				// through to the base handler.
				if ( hitInfo.InRow && view.GetRow( hitInfo.RowHandle ) != null )
				{
					IBackupSet backupSet = ( IBackupSet ) view.GetRow( hitInfo.RowHandle );
					if ( backupSet is PasswordProtectedBackupSet && owner != null )
					{
						// Clicking a password row opens the prompt and skips the base click
						// handling entirely.
						RequestPasswords();
						handled = true;
					}
				}
				if ( !handled )
				{
					base.OnMouseClick( e );
				}
			}

			private void RequestPasswords()
			{
				// The owner gathers every password row and prompts for all of them at once, not
				// just the clicked one.
				owner.PromptForPasswords();
			}

			public BackupSetGrid()
			{
			}
		}

		// Layout bits
		protected System.Windows.Forms.Label m_lblHeader;
		private System.Windows.Forms.Button m_selectBackupSet;
		private System.ComponentModel.IContainer components;
		private BackupSetGrid m_BackupSetGrid;
		private BackupSetGridView m_BackupSetView;
		private DevExpress.XtraGrid.Columns.GridColumn gridColOK;
		private DevExpress.XtraGrid.Columns.GridColumn gridColDate;
		private DevExpress.XtraGrid.Columns.GridColumn gridColType;
		private DevExpress.XtraGrid.Columns.GridColumn gridColCompare;
		private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryCompareCheck;
		private System.Windows.Forms.ToolTip fileToolTip;
		private System.Windows.Forms.Form parentForm;
		private DevExpress.XtraGrid.Columns.GridColumn gridColDatabase;
		private DevExpress.XtraGrid.Columns.GridColumn gridColServer;
		private ZalriLio.Shared.Controls.UI.RequiresProfessionalControl m_RequiresProfessional;
		private System.Windows.Forms.TableLayoutPanel m_BackupLayoutPanel;
		private System.Windows.Forms.FlowLayoutPanel m_BackupControlButtonsPanel;
		private System.Windows.Forms.Button m_ClearListButton;
		private System.Windows.Forms.FlowLayoutPanel m_PanelBackupSets;
		private System.Windows.Forms.Label m_BackupSetsLabel;
		private ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor m_BackupHelpAnchor;
		private System.Windows.Forms.Panel m_RosettePanel;
		private System.Windows.Forms.Panel m_BackupGridPanel;
		private System.Windows.Forms.Panel m_ShowSpinnyPanel;
		private System.Windows.Forms.Label m_LabelSpinnyMessage;
		private ZalriLio.Shared.Controls.Spinner.Spinner m_BackupSpinnyDrawer = null;
		private ZalriLio.Shared.Controls.Spinner.SpinnyWidget m_BackupSpinny;

		// Data items
		private readonly Dictionary<string, FileWriteStamp> m_CachedFileDetails;

		// Other state
		private bool m_StartedSql;

		/// <summary>
		/// ImageValue ranks these by reference, so sorting works only while cells hold these exact
		/// image instances.
		/// </summary>
		private readonly Image m_lockImage;
		private readonly Image m_warnImage;
		private readonly Image m_okImage;
		private readonly Image m_errorImage;

		/// <summary>
		/// The working list of files, parallel passwords and selected set; Populate replaces it
		/// with a clone and the scan thread reads it.
		/// </summary>
		private BackupDatabaseSource dataSource;
		/// <summary>
		/// The value reported by IsValid; it is set by population, scan completion and the compare
		/// column.
		/// </summary>
		private bool valid;
		/// <summary>
		/// The current scan thread; when StartScanFilesThread(false) runs before Load, it is
		/// created here but started later by OnStartSql.
		/// </summary>
		private Thread m_ScanFilesThread;
		/// <summary>
		/// The list bound to the grid; the scan thread rewrites its real backup-set rows while
		/// placeholder rows stay at its end.
		/// </summary>
		private IList<IBackupSet> m_BackupSets;
		/// <summary>
		/// Set by the scan thread to the last scan's failure, or to null on success, and read by
		/// CompleteScanFilesThread.
		/// </summary>
		private Exception m_Exception;
		private BackupSetDatabase m_BackupSetDatabase;
		/// <summary>
		/// The set ticked for comparison, which GetNewDataSource hands on.
		/// </summary>
		private IBackupSet m_RegularBackup;
		/// <summary>
		/// The first usable complete set found by the last scan completion.
		/// </summary>
		private IBackupSet m_LastBackupSet;
		/// <summary>
		/// Holds the last reported vertical scroll bar visibility, so a size change can redo the
		/// column split.
		/// </summary>
		private bool m_canHandleUnsavedFile;
		private bool m_CanHandleLastSelection;
		/// <summary>
		/// Set at the start of Dispose so the scan thread stops marshalling calls onto this
		/// control.
		/// </summary>
		private bool m_isDisposed;

		/// <summary>
		/// Clears everything for the Clear List button: stops any scan, drops files, passwords,
		/// rows, selection and cache, and returns to the waiting state.
		/// </summary>
		private void ResetBackupSource()
		{
			try
			{
				if ( m_ScanFilesThread != null )
				{
					// Exceptions from aborting are swallowed, and the finally block joins the
					// thread so no scan writes to m_BackupSets after it is cleared below.
					m_ScanFilesThread.Abort();
				}
			}
			catch
			{
			}
			finally
			{
				if ( m_ScanFilesThread != null )
				{
					m_ScanFilesThread.Join();
				}
				m_ScanFilesThread = null;
			}

			// A fresh source drops the file list, the passwords and the chosen set together.
			dataSource = new BackupDatabaseSource();

			if ( m_BackupSets != null )
			{
				m_BackupSets.Clear();
			}
			valid = false;
			// Unbinding empties the grid and makes OnDataSourceChanged take the grid out of the
			// tab order.
			m_BackupSetGrid.DataSource = null;
			m_RegularBackup = null;
			m_CachedFileDetails.Clear();
			m_State = BackupDetailState.WaitingForFiles;
			m_LastBackupSet = m_RegularBackup = null;
			m_Exception = null;

			// The next scan gets a new reader, since the previous one may still hold state from an
			// aborted scan.
			m_BackupSetDatabase = new BackupSetDatabase();

			Refresh();
			m_BackupSpinny.Visible = false;
			m_ShowSpinnyPanel.Visible = false;
			m_BackupSpinny.Spin = false;

			// Reports the cleared selection as a change.
			OnConfigurationChanged( true );
			m_ClearListButton.Enabled = false;
			m_selectBackupSet.Enabled = true;
			// Focus goes back to the Add button, the only useful action left.
			m_selectBackupSet.Focus();
		}

		/// <summary>
		/// Builds the designer layout, then applies licence, edition, DPI, sorting and tooltip
		/// settings on top of it, so any designer values for these are overridden.
		/// </summary>
		public DataSourceBackup() : base()
		{
			dataSource = new BackupDatabaseSource();
			m_State = BackupDetailState.WaitingForFiles;

			InitializeComponent();
			m_lblHeader.ForeColor = ApplicationConfiguration.Colors.LightGrayTextColor;
			m_BackupHelpAnchor.HelpText = ApplicationConfiguration.Help.HelpText_BackupDataSource;
			parentForm = ApplicationConfiguration.MainForm;

			// Tab is handled by BackupSetGrid.ProcessCmdKey instead of moving between cells.
			m_BackupSetView.OptionsNavigation.UseTabKey = false;
			m_ClearListButton.Enabled = false;
			// Without the comparison licence, both the Add button and the grid are disabled.
			if ( !ApplicationConfiguration.Licensing.CanCompareToBackup )
			{
				m_selectBackupSet.Enabled = false;
				m_BackupSetGrid.Enabled = false;
			}
			// A control has one parent, so this moves the spinner panel from this control, where
			// InitializeComponent put it, into the grid, where it covers the rows during a scan.
			m_BackupSetGrid.Controls.Add(m_ShowSpinnyPanel);
			m_RequiresProfessional.Text = string.Format(ProjectStrings.RequiresProfessionalText, ApplicationConfiguration.ProductName);
			m_RequiresProfessional.TabStop = false;

			m_lockImage = ApplicationConfiguration.ImageRepository.LockImage;
			m_warnImage = ApplicationConfiguration.ImageRepository.SmallWarning;
			m_okImage = ApplicationConfiguration.ImageRepository.OKImage;
			m_errorImage = ApplicationConfiguration.ImageRepository.SmallError;

			// The professional-edition banner is shown only in other editions.
			if ( ApplicationConfiguration.Licensing.Edition == Edition.Professional )
			{
				m_RequiresProfessional.Visible = false;
			}

			this.m_LabelSpinnyMessage.Text = ProjectStrings.BackupDatasourceRetrievingSets;
			// InitializeComponent turned sorting off for the whole view; this turns it back on for
			// every column except the compare column, with OnCustomColumnSort doing the ordering.
			gridColCompare.OptionsColumn.AllowSort = DefaultBoolean.False;
			gridColDatabase.OptionsColumn.AllowSort = DefaultBoolean.True;
			gridColDate.OptionsColumn.AllowSort = DefaultBoolean.True;
			gridColOK.OptionsColumn.AllowSort = DefaultBoolean.True;
			gridColServer.OptionsColumn.AllowSort = DefaultBoolean.True;
			gridColType.OptionsColumn.AllowSort = DefaultBoolean.True;
			m_BackupSetView.OptionsCustomization.AllowSort = true;
			m_BackupSetView.CustomColumnSort += new CustomColumnSortEventHandler(OnCustomColumnSort);

			// Keyed by file path; filled by CacheFileDetails and read by HaveFilesChanged.
			m_CachedFileDetails = new Dictionary<string, FileWriteStamp>( 10 );
			m_BackupSetGrid.SetOwner( this );
			m_BackupSetGrid.ToolTipController = new DevExpress.Utils.ToolTipController();
			// The handler is static and takes everything it needs from the event arguments.
			m_BackupSetGrid.ToolTipController.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(DataSourceBackup_GetActiveObjectInfo);

			// Above 96 DPI the buttons stop auto-sizing and keep their scaled designer sizes.
			if(NativeUtils.LogicalDpiX > 96.0f)
			{
				m_selectBackupSet.AutoSize = false;
				m_ClearListButton.AutoSize = false;
			}

			// Each change in scroll bar visibility redoes the column widths through resizeGrid.
			m_BackupSetView.AddScrollChangedHandler( new EventHandler<BackupSetGridView.VerticalScrollEventArgs>( HandleVerticalScrollVisibilityChanged ) );
		}

		/// <summary>
		/// Ranks status images for sorting: none 0, lock 1, error 2, warning 3, OK 4. Sorting
		/// ascending therefore lists locked rows before errors and OK rows last.
		/// </summary>
		private int ImageValue( Image image )
		{
			if ( image == m_lockImage )
			{
				return 1;
			}
			if ( image == m_errorImage )
			{
				return 2;
			}
			if ( image == m_warnImage )
			{
				return 3;
			}
			if ( image == m_okImage )
			{
				return 4;
			}
			return 0;
		}

		/// <summary>
		/// Ranks backup types for sorting: Unknown 1, file group 2, log 3, partial 4, full 5,
		/// differential 6, anything else 0.
		/// </summary>
		private static int TypeValue( BackupType t )
		{
			switch ( t )
			{
				case BackupType.DifferentialDatabase:
					return 6;
				case BackupType.FileOrFileGroup:
					return 2;
				case BackupType.Database:
					return 5;
				case BackupType.Log:
					return 3;
				case BackupType.Partial:
					return 4;
				case BackupType.Unknown:
					return 1;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Orders grid rows by comparing the two row values for the column being sorted, using
		/// ranks for images and types and ordinary comparisons for text and dates.
		/// </summary>
		private void OnCustomColumnSort( object sender, CustomColumnSortEventArgs e )
		{

			// This switches on the column's Name, not its FieldName; for Database, Server and Date
			// these differ.
			switch ( e.Column.Name )
			{
				case "gridColOK":
					// For example, a lock (1) against an OK image (4) gives -3, so the locked row
					// sorts first when ascending.
					e.Result = ImageValue( ( Image ) e.Value1 ) - ImageValue( ( Image ) e.Value2 );
					break;
				case "gridColDatabase":
				case "gridColServer":
					e.Result = string.Compare( ( string ) e.Value1, ( string ) e.Value2 );
					break;
				case "gridColDate":
					e.Result = DateTime.Compare( ( DateTime ) e.Value1, ( DateTime ) e.Value2 );
					break;
				case "gridColType":
					e.Result = TypeValue( ( BackupType ) e.Value1 ) - TypeValue( ( BackupType ) e.Value2 );
					break;
				default:
					// Other columns return without setting Handled, leaving the grid's own
					// comparison in force.
					return;
			}

			e.Handled = true;
		}

		public override Form SetParent
		{
			set
			{
				// A null parent falls back to the main form, which then owns the file dialog.
				parentForm = value ?? ApplicationConfiguration.MainForm;
			}
		}

    	public override IDataSource GetNewDataSource()
		{
			// The new source pairs the current files and passwords with the ticked set, which is
			// null when nothing has been chosen.
			return new BackupDatabaseSource(dataSource.Files, dataSource.Passwords, m_RegularBackup);
		}

		public override bool DataSource1
		{
			set
			{
				// True aligns the header to the top left, and false aligns it to the top right.
				m_lblHeader.TextAlign = value ? System.Drawing.ContentAlignment.TopLeft : System.Drawing.ContentAlignment.TopRight;
				Refresh();
			}
		}

		public override void PopulateFrom(ZalriLio.Shared.SQL.IDataSource source, bool dataSource1)
		{
			// A source of any other kind disables this control and leaves its contents untouched.
			BackupDatabaseSource newSource = source as BackupDatabaseSource;
			if (newSource == null)
			{
				Enabled = false;
				return;
			}
			if (!Enabled)
			{
				Enabled = true;
			}
			Populate(newSource);
			DataSource1 = dataSource1;
		}

		private static Rectangle CentreOn( Rectangle a, Size b )
		{
			// Returns a rectangle of size b centred in a, such as a at (0,0) sized 100 by 50 with
			// b sized 20 by 10, which gives (40,20) sized 20 by 10.
			return new Rectangle( a.X + ( a.Width - b.Width ) / 2, a.Y + ( a.Height - b.Height ) / 2, b.Width, b.Height );
		}

		internal BackupDatabaseSource GetBackupDatabaseSource()
		{
			return dataSource;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool IsValid
		{
			get
			{
				return valid;
			}
		}

		/// <summary>
		/// Compares the first four bytes, then all eight, as ASCII against the two markers; any
		/// failure to open or read the file counts as not a backup.
		/// </summary>
		private static bool IsBackupData( string filename )
		{
			try
			{
				// FileShare.Read means the open fails if another process holds the file open for
				// writing, and the catch then rejects the file.
				using ( FileStream sourceFile = new FileStream( filename, FileMode.Open, FileAccess.Read, FileShare.Read ) )
				{
					byte[] mssqlMarker = new byte[ 8 ];
					sourceFile.Seek( 0, SeekOrigin.Begin );
					sourceFile.Read( mssqlMarker, 0, 8 );

					// TAPE is the SQL server tape marker, MSSQLBAK is the SQL server backup  marker.
					return ( Encoding.ASCII.GetString( mssqlMarker, 0, 4 ) == "TAPE" ) || ( Encoding.ASCII.GetString( mssqlMarker ) == "MSSQLBAK" );
				}
 			}
			catch
			{
				// If file is open, whatever, knock it out
				return false;
			}
		}

		// Checks the file exists, is >1K big, and has a valid SQB/backup marker in it.
		private static bool IsBackupFile( string filename )
		{
			// The backup should at least be 1k long
			try
			{
				// Exists is checked before Length, which throws for a missing file.
				System.IO.FileInfo fi = new System.IO.FileInfo( filename );
				if ( ( fi.Exists ) && ( fi.Length >= 1024 ) )
				{
					// The SQB check runs first, then the native backup marker check.
					return SqbFile.IsSqbFile( filename ) || IsBackupData( filename );
				}

				return false;
			}
			catch
			{
				// If file is open, whatever, knock it out
				return false;
			}
		}

		private static bool IsProtectedSQB( string filename )
		{
			// An SQB file counts as protected when the empty password fails its check.
			return ( SqbFile.IsSqbFile( filename ) && ( !SqbFile.CheckPassword( filename, "" ) ) );
		}

		/// <summary>
		/// Lets the user add files: trailing rejected rows are cleared first, then each chosen file
		/// is either added to the source with an empty password or listed as an
		/// UnsupportedBackupSet row. New valid files start a full rescan; only rejected files just
		/// refresh the grid.
		/// </summary>
		private void OnAdd( object sender, System.EventArgs e )
		{
			// Remove Backup set items
			if ( m_BackupSets != null )
			{
				// This removes only the run of UnsupportedBackupSet rows at the end of the list:
				// [A, B, U1, U2] becomes [A, B], and [U1, A, U2] becomes [U1, A].
				for ( int counter = m_BackupSets.Count - 1; counter >= 0; counter-- )
				{
					if ( !( m_BackupSets[ counter ] is UnsupportedBackupSet ) )
					{
						break;
					}
					m_BackupSets.RemoveAt( counter );
				}
			}

			using ( OpenFileDialog of = new OpenFileDialog() )
			{
				of.Filter = "Backup file (*.bak;*.sqb)|*.bak;*.sqb|All files (*.*)|*.*";
				of.FilterIndex = 1;
				of.InitialDirectory = ApplicationConfiguration.SavedApplicationOptions.BackupFilesDirectory;
				of.Multiselect = true;
				of.Title = ProjectStrings.BackupDatasource_AddBackupFilesCaption;
				of.ReadOnlyChecked = true;
				of.CheckFileExists = true;
				of.CheckPathExists = true;

				if ( of.ShowDialog( parentForm ) == DialogResult.OK )
				{
					// The two lists are created together so that a file and its password always
					// share an index.
					if ( GetBackupDatabaseSource().Files == null )
					{
						GetBackupDatabaseSource().Files = new List<string>();
						GetBackupDatabaseSource().Passwords = new List<string>();
					}
					bool changed = false;
					bool sqlItemAdded = false;
					bool bScanFirst = false;

					foreach ( string file in of.FileNames )
					{
						if ( IsBackupFile( file ) )
						{
							// A path already in the list is skipped, so adding the same file twice
							// adds nothing.
							if ( !GetBackupDatabaseSource().Files.Contains( file ) )
							{
								GetBackupDatabaseSource().Files.Add( file );
								if ( !bScanFirst )
								{
									// Once any new file is a password-protected SQB, the flag
									// stays true for the rest of the loop.
									bScanFirst = IsProtectedSQB( file );
								}
								// An empty password keeps Passwords parallel to Files until a
								// prompt fills it.
								GetBackupDatabaseSource().Passwords.Add( string.Empty );
								changed = true;
							}
						}
						else
						{
							if (m_BackupSets == null)
							{
								m_BackupSets = new List<IBackupSet>();
							}
							UnsupportedBackupSet backupSet = new UnsupportedBackupSet( file );
							// Contains uses path equality, so a rejected file chosen again adds no
							// second row.
							if ( !m_BackupSets.Contains( backupSet ) )
							{
								m_BackupSets.Add( backupSet );
								sqlItemAdded = true;
							}
						}
					}
					// When only rejected files were chosen, no scan is needed; the list is bound
					// if it is not already, and then redrawn.
					if ( sqlItemAdded && !changed )
					{
						if ( m_BackupSetGrid.DataSource == null )
						{
							m_BackupSetGrid.DataSource = m_BackupSets;
						}
						m_BackupSetView.RefreshData();
						m_ClearListButton.Enabled = dataSource.Files.Count > 0 || m_BackupSets.Count > 0;
						m_BackupSetGrid.Focus();
					}
					else if ( changed )
					{
						// New files clear the chosen set, and the scan's completion picks a set
						// afresh.
						GetBackupDatabaseSource().BackupSet = null;
						m_CanHandleLastSelection = bScanFirst;
						StartScanFilesThread(true);
						m_BackupSetGrid.Focus();
					}

					if ( of.FileNames.Length > 0 )
					{
						// The folder of the last chosen file becomes the dialog's starting folder
						// next time.
						ApplicationConfiguration.SavedApplicationOptions.BackupFilesDirectory = Path.GetDirectoryName( of.FileNames[ of.FileNames.Length - 1 ] );
					}

				}
			}
		}

		/// <summary>
		/// Decides whether a rescan is needed by comparing the list with the cache of last-write
		/// times.
		/// </summary>
		private bool HaveFilesChanged( ICollection<string> backupFiles )
		{
			// A size mismatch means files were added or removed; for example, 3 files against 2
			// cached entries returns true at once.
			if ( backupFiles.Count != this.m_CachedFileDetails.Count )
			{
				return true;
			}

			FileWriteStamp details;
			FileInfo fi;
			foreach (string file in backupFiles)
			{
				// A path missing from the cache, such as one renamed in the list, counts as a
				// change.
				if ( !this.m_CachedFileDetails.TryGetValue( file, out details ) )
				{
					return true;
				}
				try
				{
					fi = new FileInfo( file );
					// A file edited since caching has a new write time; any of the listed FileInfo
					// errors also counts as a change.
					if ( fi.LastWriteTime != details.LastWriteTime )
					{
						return true;
					}
				}
				catch (ArgumentNullException)
				{
					return true;
				}
				catch (System.Security.SecurityException)
				{
					return true;
				}
				catch (ArgumentException)
				{
					return true;
				}
				catch (UnauthorizedAccessException)
				{
					return true;
				}
				catch (PathTooLongException)
				{
					return true;
				}
				catch (NotSupportedException)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Rebuilds the cache from a copy of the list taken under a lock on the list object itself.
		/// </summary>
		private void CacheFileDetails(IEnumerable<string> backupFiles)
		{
			List<string> files = new List<string>();
			lock (backupFiles)
			{
				files.AddRange(backupFiles);
			}

			this.m_CachedFileDetails.Clear();
			FileWriteStamp freshDetails;
			FileInfo fi;
			foreach (string file in files)
			{
				try
				{
					freshDetails = new FileWriteStamp();
					fi = new FileInfo( file );
					freshDetails.LastWriteTime = fi.LastWriteTime;
					// A duplicate path makes Add throw ArgumentException, which is caught, so the
					// first stamp is kept; a path FileInfo rejects gets no entry, so the next
					// HaveFilesChanged sees a count mismatch and returns true.
					this.m_CachedFileDetails.Add( file, freshDetails );
				}
				catch (ArgumentNullException)
				{
				}
				catch (System.Security.SecurityException)
				{
				}
				catch (ArgumentException)
				{
				}
				catch (UnauthorizedAccessException)
				{
				}
				catch (PathTooLongException)
				{
				}
				catch (NotSupportedException)
				{
				}
				catch (System.IO.IOException)
				{
				}
			}
		}

		public void Populate(BackupDatabaseSource dataSource)
		{
			// The control works on a clone, so edits here do not reach the caller's source until
			// GetNewDataSource is called.
			this.dataSource = (BackupDatabaseSource) dataSource.Clone();
			// Without the licence, or with no files, nothing is rescanned or restored.
			if ( ApplicationConfiguration.Licensing.CanCompareToBackup && this.dataSource.Files.Count > 0)
			{
				if (HaveFilesChanged(this.dataSource.Files))
				{
					if (m_BackupSets != null)
					{
						m_BackupSets.Clear();
					}

					// The false argument means the thread starts now only if Load has already run;
					// otherwise OnStartSql starts it.
					StartScanFilesThread(false);
				}

				// The stored selection is restored at once, before any scan finishes.
				m_RegularBackup = m_LastBackupSet = this.dataSource.BackupSet;
				IList<string> badPasswords = CurrentPasswordsBad(this.dataSource);
				// Valid needs a chosen set and every SQB password to check out;
				// CurrentPasswordsBad also drops missing files from this.dataSource.
				valid = m_RegularBackup != null && (badPasswords == null || badPasswords.Count == 0);
				// As a fallback, a listed row matching the chosen set on database, server, both
				// LSNs and type also makes the control valid; if the list was just cleared above,
				// no row matches.
				if ( !valid && m_RegularBackup != null && m_BackupSets != null )
				{
					foreach ( IBackupSet bs in m_BackupSets )
					{
						if ( bs.DatabaseName == m_RegularBackup.DatabaseName && bs.ServerName == m_RegularBackup.ServerName && bs.FirstLsn == m_RegularBackup.FirstLsn && bs.BackupType == m_RegularBackup.BackupType && bs.LastLsn == m_RegularBackup.LastLsn )
						{
							valid = true;
							break;
						}
					}
				}
				m_BackupSetView.RefreshData();
			}
		}

		/// <summary>
		/// Covers the grid with the spinner, disables both buttons and starts a scan. With
		/// deleteOldDump true the scan is user-driven: validity is dropped, any running scan is
		/// cancelled and the new thread waits for it; with false the scan starts only after Load.
		/// </summary>
		private void StartScanFilesThread(bool deleteOldDump)
		{
			m_BackupSetGrid.DataSource = null;
			m_State = BackupDetailState.ScanningFiles;
			m_BackupSpinny.Visible = true;
			m_ShowSpinnyPanel.Visible = true;
			m_BackupSpinny.Spin = true;
			if ( deleteOldDump )
			{
				valid = false;
			}
			m_selectBackupSet.Enabled = false;
			m_ClearListButton.Enabled = false;

			if ( deleteOldDump )
			{
				OnConfigurationChanged( true );

				if ( m_ScanFilesThread != null )
				{
					if ( m_BackupSetDatabase != null )
					{
						m_BackupSetDatabase.CancelOperation();
					}
					// This waits only 100 ms; the new thread's own Join waits for whatever remains
					// of the previous scan.
					m_ScanFilesThread.Join( 100 );
				}

				Thread previousThread = m_ScanFilesThread;
				m_ScanFilesThread = new Thread( () =>
				{
					// The new scan waits for any earlier one so only one thread updates the list
					// at a time.
					if ( previousThread != null )
					{
						previousThread.Join();
					}
					ScanForBackupSetInfo();
				} );
				m_ScanFilesThread.Start();
			}
			else
			{
				m_ScanFilesThread = new Thread( ScanForBackupSetInfo );
				if ( m_StartedSql )
				{
					m_ScanFilesThread.Start();
				}
			}

			// Stamps are taken now, so later Populate calls compare against the files as they were
			// when this scan began.
			CacheFileDetails( dataSource.Files );

			// Clear List is enabled again during the scan when there is anything to clear.
			m_ClearListButton.Enabled = dataSource.Files.Count > 0 || m_BackupSets.Count > 0;
		}

		/// <summary>
		/// Runs on the UI thread after a scan. It hides the spinner, re-enables the buttons, and
		/// chooses the selected set from the rows or handles the empty and failed cases.
		/// </summary>
		private void CompleteScanFilesThread(bool success)
		{
			m_BackupSpinny.Spin = false;
			m_BackupSpinny.Visible = false;
			m_ShowSpinnyPanel.Visible = false;
			bool changed = false;
			m_selectBackupSet.Enabled = true;
			m_ClearListButton.Enabled = true;

			if (m_BackupSets != null && m_BackupSets.Count > 0)
			{
				bool selectionIsOk = false;
				int i;

				m_LastBackupSet = null;
				// Walks from the end so the placeholder rows, which never qualify, come first; the
				// first complete, handleable row met becomes m_LastBackupSet.
				for (i = m_BackupSets.Count - 1; i >= 0; i--)
				{
					if ( m_BackupSets[ i ].CanHandle && !m_BackupSets[ i ].IsIncomplete )
					{
						if (m_LastBackupSet == null)
						{
							m_LastBackupSet = m_BackupSets[i];
							// With no stored selection, the first usable set is all that is
							// needed.
							if ( dataSource.BackupSet == null )
							{
								break;
							}
						}
						// Otherwise the walk goes on until the stored selection is found among the
						// usable rows.
						if ( m_BackupSets[ i ].Equals( dataSource.BackupSet ) )
						{
							selectionIsOk = true;
							if ( m_LastBackupSet != null )
							{
								break;
							}
						}
					}
				}

				// With no stored selection, the first usable set is chosen automatically and its
				// database and server names are recorded.
				if ( dataSource.BackupSet == null )
				{
					m_RegularBackup = m_LastBackupSet;
					valid = ( m_RegularBackup != null );
					if ( valid )
					{
						dataSource.LastDatabaseName = m_RegularBackup.DatabaseName;
						dataSource.LastServerName = m_RegularBackup.ServerName;
					}
				}
				else
				{
					// A stored selection is kept, but it is valid only if a usable row equals it.
					m_RegularBackup = dataSource.BackupSet;
					valid = selectionIsOk;
				}

				// If there is no valid backup set, kill and restart
				if ( m_BackupSets == null || m_BackupSets.Count <= 0 )
				{
					valid = false;
					this.ResetBackupSource();
				}
				else
				{
					m_BackupSetGrid.DataSource = m_BackupSets;
				}
			}
			else if ( m_Exception != null )
			{
				// No rows and a scan error: the grid stays unbound in the error state, and changed
				// skips the rebinding below.
				valid = false;
				m_BackupSetGrid.DataSource = null;
				m_State = BackupDetailState.BadScanFiles;
				m_BackupSetView.Invalidate();
				changed = true;
			}
			else
			{
				// No rows and no error means there is nothing to show, so the whole control is
				// reset.
				valid = false;
				this.ResetBackupSource();
			}

			if (!changed)
			{
				if (m_BackupSetGrid.DataSource == null)
				{
					m_BackupSetGrid.DataSource = m_BackupSets;
				}
				m_BackupSetView.RefreshData();
			}

			OnConfigurationChanged( true );
		}

		/// <summary>
		/// Returns the SQB files whose stored password fails the check, or null when none fail. It
		/// can change the source: it fills an empty password list and drops missing or unreadable
		/// files.
		/// </summary>
		private static IList<string> CurrentPasswordsBad(BackupDatabaseSource source)
		{
			IList<string> res = null;
			// An empty password list gets one empty string per file, so the indexing below stays
			// in range.
			if ( source.Passwords.Count == 0 )
			{
				source.Passwords = new List<string>();
				foreach ( string file in source.Files )
				{
					source.Passwords.Add( string.Empty );
				}
			}

			for ( int counter = 0; counter < source.Files.Count; counter++ )
			{
				try
				{
					if ( SqbFile.IsSqbFile( source.Files[ counter ] ) && !SqbFile.CheckPassword( source.Files[ counter ], source.Passwords[ counter ] ) )
					{
						if ( res == null )
						{
							res = new List<string>();
						}
						res.Add( source.Files[ counter ] );
					}
				}
				catch ( System.IO.FileNotFoundException )
				{
					source.Files.RemoveAt( counter );
					source.Passwords.RemoveAt( counter );
					// Stepping back rechecks the same index; with files [a, b, c] and b missing,
					// the list becomes [a, c] and c is checked next.
					counter--;
				}
				catch ( System.InvalidOperationException )
				{
					source.Files.RemoveAt( counter );
					source.Passwords.RemoveAt( counter );
					counter--;
				}
			}
			return res;
		}

		/// <summary>
		/// Prompts for every password-protected row in one go. Each non-empty answer is stored
		/// against its file, and the file is added if it is not listed; any answer triggers a
		/// rescan.
		/// </summary>
		internal void PromptForPasswords()
		{
			if ( m_BackupSets == null )
			{
				return;
			}

			List<string> badFiles = new List<string>();
			List<string> badPasswords = new List<string>();

			foreach (IBackupSet backupSet in m_BackupSets)
			{
				PasswordProtectedBackupSet bs = backupSet as PasswordProtectedBackupSet;
				if ( bs != null )
				{
					badFiles.Add( bs.GetFilePath() );
					// A null entry is the unanswered state that FillPasswords works from.
					badPasswords.Add( null );
				}
			}

			m_CanHandleLastSelection = true;

			FillPasswords( badFiles, badPasswords );

			// Find those still to deal with
			bool changed = false;
			for ( int counter = 0; counter < badFiles.Count; counter++ )
			{
				if ( !string.IsNullOrEmpty( badPasswords[ counter ] ) )
				{
					if ( GetBackupDatabaseSource().Files.IndexOf( badFiles[ counter ] ) >= 0 )
					{
						// The password goes in at the file's own index, keeping the two lists
						// parallel.
						GetBackupDatabaseSource().Passwords[ GetBackupDatabaseSource().Files.IndexOf( badFiles[ counter ] ) ] = badPasswords[ counter ];
					}
					else
					{
						GetBackupDatabaseSource().Files.Add( badFiles[ counter ] );
						GetBackupDatabaseSource().Passwords.Add( badPasswords[ counter ] );
					}
					changed = true;
				}
			}

			// Update our view to show them
			if ( changed )
			{
				// Any new password means a full rescan; otherwise the grid is only redrawn.
				StartScanFilesThread(true);
			}
			else
			{
				m_BackupSetView.RefreshData();
			}
		}

		/// <summary>
		/// Called from the scan thread. Empty strings are filled in first, so if the prompt is
		/// skipped each file reads as given up.
		/// </summary>
		private void GetUpdatedPasswords(IList<string> files, IList<string> passwords)
		{
			passwords.Clear();
			for ( int counter = 0; counter < files.Count; counter++ )
			{
				passwords.Add( string.Empty );
			}
			if ( !m_isDisposed && IsHandleCreated )
			{
				// Invoke blocks the scan thread until FillPasswords returns on the UI thread.
				Invoke( new FillPasswordsDelegate( FillPasswords ), files, passwords );
			}
		}

		/// <summary>
		/// Worker-thread scan: checks that the files exist, gets passwords for failing SQB files,
		/// reads the backup sets, and posts the result to CompleteScanFilesThread.
		/// </summary>
		private void ScanForBackupSetInfo()
		{
			// Passed on to CompleteScanFilesThread; a failed read also clears it.
			bool filesAllExist = true;
			foreach ( string file in this.dataSource.Files )
			{
				if ( !File.Exists( file ) )
				{
					filesAllExist = false;
					break;
				}
			}

			Exception bsdException = null;
			// This can drop missing files from this.dataSource, so the copies below are taken
			// after it.
			IList<string> docs = CurrentPasswordsBad(this.dataSource);
			// The copies let given-up files be left out of this scan while they stay in
			// this.dataSource.
			List<string> files = new List<string>();
			files.AddRange(this.dataSource.Files);
			List<string> passwords = new List<string>();
			passwords.AddRange(this.dataSource.Passwords);

			if ( docs != null && docs.Count > 0 )
			{
				IList<string> newPasswords = new List<string>();
				GetUpdatedPasswords( docs, newPasswords );
				for ( int counter = 0; counter < docs.Count; counter++ )
				{
					if ( string.IsNullOrEmpty( newPasswords[ counter ] ) )	// User has given up on this one
					{
						int index = files.IndexOf( docs[ counter ] );
						if ( index >= 0 )
						{
							files.RemoveAt( index );
							passwords.RemoveAt( index );
						}
					}
					else
					{
						// A new password goes into both the scan copy and this.dataSource, so
						// later scans reuse it.
						int index = files.IndexOf( docs[ counter ] );
						if ( index >= 0 )
						{
							passwords[ index ] = newPasswords[ counter ];
						}
						index = this.dataSource.Files.IndexOf( docs[ counter ] );
						if ( index >= 0 )
						{
							this.dataSource.Passwords[ index ] = newPasswords[ counter ];
						}
					}
				}
			}

			// Fetch info
			if ( files.Count > 0 )
			{
				try
				{
					if ( m_BackupSetDatabase != null )
					{
						// Each scan uses a new reader; the field is also what StartScanFilesThread
						// and Dispose cancel.
						m_BackupSetDatabase.Dispose();
					}
					m_BackupSetDatabase = new BackupSetDatabase();

					if ( m_BackupSets == null )
					{
						m_BackupSets = new List<IBackupSet>();
					}
					IList<IBackupSet> items = m_BackupSetDatabase.GetBackupSets( files, passwords );

					// Real sets from earlier scans go and placeholders stay, then new sets are
					// inserted at the front: [S1, U1] with new [T1, T2] gives [U1], then [T1, U1],
					// then [T2, T1, U1].
					for ( int counter = m_BackupSets.Count - 1; counter >= 0; counter-- )
					{
						if ( !( m_BackupSets[ counter ] is PasswordProtectedBackupSet ) && !( m_BackupSets[ counter ] is UnsupportedBackupSet ) )
						{
							m_BackupSets.RemoveAt( counter );
						}
					}

					// Add any retrieved new databases
					foreach ( IBackupSet backupSet in items )
					{
						m_BackupSets.Insert( 0, backupSet );
					}

				}
				catch ( System.Exception e )
				{
					// Only the message of the failure is kept.
					bsdException = new System.Exception ( e.Message );
					filesAllExist = false;
				}
			}
			// A successful scan writes null here, clearing any earlier error.
			m_Exception = bsdException;
			if ( !m_isDisposed && IsHandleCreated )
			{
				// BeginInvoke returns at once, so the worker finishes without waiting for the UI
				// update.
				BeginInvoke(new Action<bool>(this.CompleteScanFilesThread), filesAllExist);
			}
		}

		private void OnStartSql( object sender, System.EventArgs e )
		{
			// Later StartScanFilesThread(false) calls start their thread at once.
			m_StartedSql = true;

			if ( m_ScanFilesThread != null )
			{
				// Starts a scan that was created before the control loaded.
				m_ScanFilesThread.Start();
			}
		}

		/// <summary>
		/// Supplies the values of the three unbound columns, and handles a tick in the compare
		/// column by making that row the chosen set.
		/// </summary>
		private void OnCustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
		{
			if (m_BackupSets == null)
			{
				return;
			}

			if ( e.Column.FieldName.Equals( "gridColOK" ) )
			{
				IBackupSet bs = (IBackupSet)( m_BackupSetView.GetRow( e.RowHandle ) );
				if ( e.IsGetData )
				{
					// Log and file-group sets show the error image. An incomplete set shows the
					// lock for a password placeholder, the error image for an unsupported one, and
					// a warning otherwise; a complete set shows OK.
					if ( bs.BackupType == BackupType.Log || bs.BackupType == BackupType.FileOrFileGroup )
					{
						e.Value = m_errorImage;
						return;
					}
					if ( bs.IsIncomplete )
					{
						if ( bs is PasswordProtectedBackupSet )
						{
							e.Value = m_lockImage;
							return;
						}
						if ( bs is UnsupportedBackupSet || bs.BackupType == BackupType.Log || bs.BackupType == BackupType.FileOrFileGroup )
						{
							e.Value = m_errorImage;
							return;
						}
						e.Value = m_warnImage;
						return;
					}
					e.Value = m_okImage;
					return;
				}
			}

			if ( e.Column.FieldName.Equals( "gridColType" ) )
			{
				IBackupSet bs = (IBackupSet)( m_BackupSetView.GetRow( e.RowHandle ) );
				if ( e.IsGetData )
				{
					// Unknown shows as empty text, and any other value leaves the cell value
					// unset.
					switch ( bs.BackupType )
					{
						case BackupType.DifferentialDatabase:
							e.Value = "Diff";
							break;
						case BackupType.FileOrFileGroup:
							e.Value = "File Group";
							break;
						case BackupType.Database:
							e.Value = "Full";
							break;
						case BackupType.Log:
							e.Value = "Log";
							break;
						case BackupType.Partial:
							e.Value = "Partial";
							break;
						case BackupType.Unknown:
							e.Value = "";
							break;
						default:
							break;
					}
				}
			}

			if ( e.Column.FieldName.Equals( "gridColCompare" ) )
			{
				IBackupSet bs = (IBackupSet)( m_BackupSetView.GetRow( e.RowHandle ) );
				if ( e.IsGetData )
				{
					// Unusable rows read as unticked; the ticked row is the one equal to
					// m_RegularBackup, and displaying it also sets valid.
					if ( !bs.CanHandle || bs.IsIncomplete )
					{
						e.Value = false;
					}
					else
					{
						e.Value = bs.Equals( m_RegularBackup );
						if ( (bool)e.Value )
						{
							valid = true;
						}
					}
				}
				else if ( e.IsSetData )
				{
					// A tick on an unusable row is refused. Otherwise that row becomes the chosen
					// set in both m_RegularBackup and the source, and changed is false only when
					// it was already chosen.
					bool changed = true;
					if ( !bs.CanHandle || bs.IsIncomplete )
					{
						e.Value = false;
					}
					else
					{
						valid = true;
						changed = m_RegularBackup != bs;
						m_RegularBackup = bs;
						dataSource.BackupSet = bs;
					}
					OnConfigurationChanged(changed);
				}
			}
		}

		private void OnCustomDrawCell( object sender, RowCellCustomDrawEventArgs e )
		{
			try
			{
				// Row handles outside the list are left to default drawing.
				if ( m_BackupSets == null || e.RowHandle >= m_BackupSets.Count )
				{
					return;
				}

				if ( e.Column.FieldName.Equals( "gridColCompare" ) )
				{
					if ( !((IBackupSet)( m_BackupSetView.GetRow( e.RowHandle ) ) ).CanHandle || ((IBackupSet)( m_BackupSetView.GetRow( e.RowHandle ) ) ).IsIncomplete  )
					{
						// Unusable rows paint only the background, hiding the check box.
						e.Appearance.FillRectangle( e.Cache, e.Bounds );

						e.Handled = true;
						return;
					}
				}

				if ( e.Column.FieldName.Equals( "gridColOK" ) )
				{
					Image im = (Image)e.CellValue;
					if (im != null)
					{
						int width = im.Width;
						int height = im.Height;
						// The image is centred, so a 16-pixel image in a 25-pixel cell at X 100 is
						// drawn at X 104.
						e.Graphics.DrawImage( ( Image )e.CellValue, ( e.Bounds.Width - width ) / 2 + e.Bounds.X, ( e.Bounds.Height - height ) / 2 + e.Bounds.Y, width, height );
					}
					else
					{
						e.Appearance.FillRectangle( e.Cache, e.Bounds );
					}
					e.Handled = true;
				}
				else if ( e.Column.Name.Equals( "gridColDate" ) )
				{
					if ( e.CellValue is DateTime )
					{
						if ( ( ( DateTime )e.CellValue ).Equals( DateTime.MinValue ) )
						{
							// The MinValue dates of placeholders are painted as empty.
							e.CellValue = "";
							e.Handled = true;
						}
					}
				}
				else if ( e.Column.Name.Equals( "gridColType" ) )
				{
					if ( e.CellValue is BackupType && ((BackupType)e.CellValue ) == BackupType.Unknown )
					{
						e.CellValue = "";
						e.Handled = true;
					}
				}
			}
			catch ( NullReferenceException )
			{
			}
		}

		private void OnShowingEditor( object sender, System.ComponentModel.CancelEventArgs e )
		{
			// The editor is refused in the compare column when there are no rows or the row cannot
			// be handled, and in any column when the row is incomplete.
			GridView view = sender as GridView;
			if ( view != null )
			{
				if ( ( view.FocusedColumn.FieldName.Equals( "gridColCompare" ) && ( ( m_BackupSets == null ) || !(((IBackupSet)( m_BackupSetView.GetRow( view.FocusedRowHandle ) ) ).CanHandle ) ) ) || ( ( ( IBackupSet )( m_BackupSetView.GetRow( view.FocusedRowHandle ) ) ).IsIncomplete ) )
				{
					e.Cancel = true;
				}
			}
		}

		private void OnCheckEditCheckedChanged( object sender, EventArgs e )
		{
			// PostEditor pushes the check value into the view, which runs the setter in
			// OnCustomUnboundColumnData.
			m_BackupSetView.PostEditor();
			if ( m_BackupSetView.FocusedRowHandle < m_BackupSets.Count - 1 )
			{
				m_RegularBackup = (IBackupSet)( m_BackupSetView.GetRow( m_BackupSetView.FocusedRowHandle ) );
			}
			// Every row is redrawn so the other ticks are recomputed against the new choice, which
			// leaves one tick at a time.
			for ( int counter = 0; counter < m_BackupSets.Count; counter++ )
			{
				m_BackupSetView.RefreshRow( counter );
			}
		}

		private void OnDataSourceChanged(object sender, EventArgs e)
		{
			// The grid takes part in tabbing only while it has rows; a null source counts as
			// empty.
			IList<IBackupSet> data = (IList<IBackupSet>)m_BackupSetGrid.DataSource;
			m_BackupSetGrid.TabStop = data != null && data.Count > 0;
		}

		private void HandleVerticalScrollVisibilityChanged( object sender, BackupSetGridView.VerticalScrollEventArgs e )
		{
			// Stored so OnSizeChanged can redo the split without a new layout event.
			m_canHandleUnsavedFile = e.GetVerticalScrolling();
			resizeGrid( e.GetVerticalScrolling() );
		}

		/// <summary>
		/// Splits what the fixed columns leave equally among Database, Server and Date. For
		/// example, width 349 with columns 25, 25 and 45 and no scroll bar gives 349 - 96 = 253,
		/// divided by 3 is 84, so each gets 83.
		/// </summary>
		private void resizeGrid( bool isVerticalScrollVisible )
		{
			int width = m_BackupSetGrid.Width - ( gridColCompare.Width + gridColOK.Width + gridColType.Width + ( isVerticalScrollVisible ? SystemInformation.VerticalScrollBarWidth : 1 ) );
			width /= 3;
			// 1px bigger to cope with borders on bottom and right
			gridColServer.Width = gridColDatabase.Width = gridColDate.Width = width - 1;
		}

		void OnSizeChanged( object sender, EventArgs e )
		{
			// Reuses the scroll bar visibility from the last layout event.
			this.resizeGrid( this.m_canHandleUnsavedFile );
		}

		private void OnDeleteSourceItem( object sender, EventArgs e )
		{
			ResetBackupSource();
		}

		/// <summary>
		/// Marks the control disposed first so the scan thread stops posting to it, cancels any
		/// read, waits up to 100 ms for the thread, then releases the reader.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			m_isDisposed = true;
			if ( disposing && m_BackupSetDatabase != null )
			{
				m_BackupSetDatabase.CancelOperation();
				if ( m_ScanFilesThread != null )
				{
					m_ScanFilesThread.Join( 100 );
				}

				m_BackupSetDatabase.Dispose();
				m_BackupSetDatabase = null;
			}
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary>
		/// Designer layout and event wiring, including Load going to OnStartSql. The constructor
		/// runs afterwards and overrides the sort settings, moves the spinner panel into the grid,
		/// and applies the licence and DPI settings.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.m_RequiresProfessional = new ZalriLio.Shared.Controls.UI.RequiresProfessionalControl();
			this.m_BackupSetGrid = new BackupSetGrid();
			this.m_BackupSetView = new BackupSetGridView();
			this.gridColCompare = new DevExpress.XtraGrid.Columns.GridColumn();
			this.repositoryCompareCheck = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
			this.gridColOK = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColDatabase = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColServer = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColDate = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColType = new DevExpress.XtraGrid.Columns.GridColumn();
			this.m_BackupHelpAnchor = new ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor();
			this.fileToolTip = new System.Windows.Forms.ToolTip( this.components );
			this.m_selectBackupSet = new System.Windows.Forms.Button();
			this.m_lblHeader = new System.Windows.Forms.Label();
			this.m_BackupLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.m_BackupControlButtonsPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.m_ClearListButton = new System.Windows.Forms.Button();
			this.m_PanelBackupSets = new System.Windows.Forms.FlowLayoutPanel();
			this.m_BackupSetsLabel = new System.Windows.Forms.Label();
			this.m_RosettePanel = new System.Windows.Forms.Panel();
			this.m_BackupGridPanel = new System.Windows.Forms.Panel();
			this.m_ShowSpinnyPanel = new System.Windows.Forms.Panel();
			this.m_LabelSpinnyMessage = new System.Windows.Forms.Label();
			this.m_BackupSpinny = new ZalriLio.Shared.Controls.Spinner.SpinnyWidget();
			this.m_BackupSpinnyDrawer = new ZalriLio.Shared.Controls.Spinner.Spinner(this.components);
			( ( System.ComponentModel.ISupportInitialize ) ( this.m_BackupSetGrid ) ).BeginInit();
			( ( System.ComponentModel.ISupportInitialize ) ( this.m_BackupSetView ) ).BeginInit();
			( ( System.ComponentModel.ISupportInitialize ) ( this.repositoryCompareCheck ) ).BeginInit();
			this.m_BackupLayoutPanel.SuspendLayout();
			this.m_BackupControlButtonsPanel.SuspendLayout();
			this.m_PanelBackupSets.SuspendLayout();
			this.m_RosettePanel.SuspendLayout();
			this.m_BackupGridPanel.SuspendLayout();
			this.m_ShowSpinnyPanel.SuspendLayout();
			this.SuspendLayout();
			//
			// m_RequiresProfessional
			//
			this.m_RequiresProfessional.AutoSize = true;
			this.m_RequiresProfessional.BackColor = System.Drawing.SystemColors.Window;
			this.m_RequiresProfessional.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_RequiresProfessional.Font = new System.Drawing.Font( "Tahoma", 8.25F );
			this.m_RequiresProfessional.ForeColor = System.Drawing.SystemColors.WindowText;
			this.m_RequiresProfessional.Label = "";
			this.m_RequiresProfessional.Location = new System.Drawing.Point( 0, 0 );
			this.m_RequiresProfessional.Name = "m_RequiresProfessional";
			this.m_RequiresProfessional.Size = new System.Drawing.Size( 355, 38 );
			this.m_RequiresProfessional.TabIndex = 6;
			this.m_RequiresProfessional.Padding = new System.Windows.Forms.Padding(5, 3, 0, 14);
			//
			// m_BackupSetGrid
			//
			this.m_BackupSetGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_BackupSetGrid.EmbeddedNavigator.Name = "";
			this.m_BackupSetGrid.Location = new System.Drawing.Point( 3, 5 );
			this.m_BackupSetGrid.MainView = this.m_BackupSetView;
			this.m_BackupSetGrid.Name = "m_BackupSetGrid";
			this.m_BackupSetGrid.RepositoryItems.AddRange( new DevExpress.XtraEditors.Repository.RepositoryItem[] {
			this.repositoryCompareCheck} );
			this.m_BackupSetGrid.Size = new System.Drawing.Size( 349, 220 );
			this.m_BackupSetGrid.TabIndex = 5;
			this.m_BackupSetGrid.TabStop = false;
			this.m_BackupSetGrid.ViewCollection.AddRange( new DevExpress.XtraGrid.Views.Base.BaseView[] {
			this.m_BackupSetView} );
			this.m_BackupSetGrid.DataSourceChanged += new System.EventHandler( this.OnDataSourceChanged );
			this.m_BackupSetGrid.SizeChanged += new System.EventHandler( this.OnSizeChanged );
			//
			// m_BackupSetView
			//
			this.m_BackupSetView.ActiveFilterEnabled = false;
			this.m_BackupSetView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.m_BackupSetView.Columns.AddRange( new DevExpress.XtraGrid.Columns.GridColumn[] {
			this.gridColCompare,
			this.gridColOK,
			this.gridColDatabase,
			this.gridColServer,
			this.gridColDate,
			this.gridColType} );
			this.m_BackupSetView.GridControl = this.m_BackupSetGrid;
			this.m_BackupSetView.Name = "m_BackupSetView";
			this.m_BackupSetView.OptionsCustomization.AllowColumnMoving = false;
			this.m_BackupSetView.OptionsCustomization.AllowColumnResizing = false;
			this.m_BackupSetView.OptionsCustomization.AllowFilter = false;
			this.m_BackupSetView.OptionsCustomization.AllowGroup = false;
			this.m_BackupSetView.OptionsCustomization.AllowSort = false;
			this.m_BackupSetView.OptionsMenu.EnableColumnMenu = false;
			this.m_BackupSetView.OptionsMenu.EnableFooterMenu = false;
			this.m_BackupSetView.OptionsMenu.EnableGroupPanelMenu = false;
			this.m_BackupSetView.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.m_BackupSetView.OptionsSelection.UseIndicatorForSelection = false;
			this.m_BackupSetView.OptionsView.ColumnAutoWidth = false;
			this.m_BackupSetView.OptionsView.ShowGroupPanel = false;
			this.m_BackupSetView.OptionsView.ShowIndicator = false;
			this.m_BackupSetView.CustomUnboundColumnData += new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler( this.OnCustomUnboundColumnData );
			this.m_BackupSetView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler( this.OnCustomDrawCell );
			this.m_BackupSetView.ShowingEditor += new System.ComponentModel.CancelEventHandler( this.OnShowingEditor );
			this.m_BackupSetView.CustomDrawEmptyForeground += new DevExpress.XtraGrid.Views.Base.CustomDrawEventHandler(this.OnCustomDrawEmptyForeground);
			//
			// gridColCompare
			//
			this.gridColCompare.Caption = " ";
			this.gridColCompare.ColumnEdit = this.repositoryCompareCheck;
			this.gridColCompare.FieldName = "gridColCompare";
			this.gridColCompare.Name = "gridColCompare";
			this.gridColCompare.OptionsColumn.FixedWidth = true;
			this.gridColCompare.UnboundType = DevExpress.Data.UnboundColumnType.Boolean;
			this.gridColCompare.Visible = true;
			this.gridColCompare.VisibleIndex = 0;
			this.gridColCompare.Width = 25;
			//
			// repositoryCompareCheck
			//
			this.repositoryCompareCheck.AutoHeight = false;
			this.repositoryCompareCheck.Name = "repositoryCompareCheck";
			this.repositoryCompareCheck.EditValueChanged += new System.EventHandler( this.OnCheckEditCheckedChanged );
			//
			// gridColOK
			//
			this.gridColOK.FieldName = "gridColOK";
			this.gridColOK.Name = "gridColOK";
			this.gridColOK.OptionsColumn.AllowFocus = false;
			this.gridColOK.OptionsColumn.FixedWidth = true;
			this.gridColOK.OptionsColumn.ReadOnly = true;
			this.gridColOK.ToolTip = null;
			this.gridColOK.UnboundType = DevExpress.Data.UnboundColumnType.Object;
			this.gridColOK.Visible = true;
			this.gridColOK.VisibleIndex = 1;
			this.gridColOK.Width = 25;
			//
			// gridColDatabase
			//
			this.gridColDatabase.Caption = "Database";
			this.gridColDatabase.FieldName = "DatabaseName";
			this.gridColDatabase.Name = "gridColDatabase";
			this.gridColDatabase.OptionsColumn.AllowFocus = false;
			this.gridColDatabase.OptionsColumn.FixedWidth = true;
			this.gridColDatabase.OptionsColumn.ReadOnly = true;
			this.gridColDatabase.Visible = true;
			this.gridColDatabase.VisibleIndex = 2;
			//
			// gridColServer
			//
			this.gridColServer.Caption = "Server";
			this.gridColServer.FieldName = "ServerName";
			this.gridColServer.Name = "gridColServer";
			this.gridColServer.OptionsColumn.AllowFocus = false;
			this.gridColServer.OptionsColumn.FixedWidth = true;
			this.gridColServer.OptionsColumn.ReadOnly = true;
			this.gridColServer.Visible = true;
			this.gridColServer.VisibleIndex = 3;
			//
			// gridColDate
			//
			this.gridColDate.Caption = "Date";
			this.gridColDate.DisplayFormat.FormatString = "dd MMM yyyy HH:mm:ss";
			this.gridColDate.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
			this.gridColDate.FieldName = "StartDate";
			this.gridColDate.Name = "gridColDate";
			this.gridColDate.OptionsColumn.AllowFocus = false;
			this.gridColDate.OptionsColumn.FixedWidth = true;
			this.gridColDate.OptionsColumn.ReadOnly = true;
			this.gridColDate.Visible = true;
			this.gridColDate.VisibleIndex = 4;
			//
			// gridColType
			//
			this.gridColType.Caption = "Type";
			this.gridColType.FieldName = "gridColType";
			this.gridColType.Name = "gridColType";
			this.gridColType.OptionsColumn.AllowFocus = false;
			this.gridColType.OptionsColumn.FixedWidth = true;
			this.gridColType.OptionsColumn.ReadOnly = true;
			this.gridColType.UnboundType = DevExpress.Data.UnboundColumnType.String;
			this.gridColType.Visible = true;
			this.gridColType.VisibleIndex = 5;
			this.gridColType.Width = 45;
			//
			// m_BackupHelpAnchor
			//
			this.m_BackupHelpAnchor.Cursor = System.Windows.Forms.Cursors.Hand;
			this.m_BackupHelpAnchor.Location = new System.Drawing.Point( 5, 27 );
			this.m_BackupHelpAnchor.Margin = new System.Windows.Forms.Padding( 5, 7, 8, 0 );
			this.m_BackupHelpAnchor.MaximumSize = new System.Drawing.Size( 16, 16 );
			this.m_BackupHelpAnchor.MinimumSize = new System.Drawing.Size( 16, 16 );
			this.m_BackupHelpAnchor.Name = "m_BackupHelpAnchor";
			this.m_BackupHelpAnchor.Size = new System.Drawing.Size( 16, 16 );
			this.m_BackupHelpAnchor.TabIndex = 3;
			//
			// fileToolTip
			//
			this.fileToolTip.AutoPopDelay = 20000;
			this.fileToolTip.InitialDelay = 500;
			this.fileToolTip.ReshowDelay = 100;
			//
			// m_selectBackupSet
			//
			this.m_selectBackupSet.AutoSize = true;
			this.m_selectBackupSet.BackColor = System.Drawing.SystemColors.Control;
			this.m_selectBackupSet.Location = new System.Drawing.Point( 20, 3 );
			this.m_selectBackupSet.Name = "m_AddBackupSetFiles";
			this.m_selectBackupSet.Size = new System.Drawing.Size( 164, 24 );
			this.m_selectBackupSet.TabIndex = 4;
			this.m_selectBackupSet.Text = ( "Add Backup Set &Files..." );
			this.fileToolTip.SetToolTip( this.m_selectBackupSet, "Select the files making up the backup set you want to compare" );
			this.m_selectBackupSet.UseVisualStyleBackColor = true;
			this.m_selectBackupSet.Click += new System.EventHandler( this.OnAdd );
			//
			// m_lblHeader
			//
			this.m_lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_lblHeader.Font = new System.Drawing.Font( "Tahoma", 21.75F, ( ( System.Drawing.FontStyle ) ( System.Drawing.FontStyle.Bold ) ), System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 0 ) ) );
			this.m_lblHeader.Location = new System.Drawing.Point( 0, 0 );
			this.m_lblHeader.Name = "m_lblHeader";
			this.m_lblHeader.Size = new System.Drawing.Size( 355, 46 );
			this.m_lblHeader.TabIndex = 0;
			this.m_lblHeader.Text = "Backup";
			//
			// m_BackupLayoutPanel
			//
			this.m_BackupLayoutPanel.ColumnCount = 2;
			this.m_BackupLayoutPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
			this.m_BackupLayoutPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 270F ) );
			this.m_BackupLayoutPanel.Controls.Add( this.m_BackupControlButtonsPanel, 1, 0 );
			this.m_BackupLayoutPanel.Controls.Add( this.m_PanelBackupSets, 0, 0 );
			this.m_BackupLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_BackupLayoutPanel.Font = new System.Drawing.Font( "Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 0 ) ) );
			this.m_BackupLayoutPanel.Location = new System.Drawing.Point( 0, 46 );
			this.m_BackupLayoutPanel.Name = "m_BackupLayoutPanel";
			this.m_BackupLayoutPanel.Padding = new System.Windows.Forms.Padding( 0, 0, 2, 0 );
			this.m_BackupLayoutPanel.RowCount = 1;
			this.m_BackupLayoutPanel.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 46F ) );
			this.m_BackupLayoutPanel.Size = new System.Drawing.Size( 355, 28 );
			this.m_BackupLayoutPanel.TabIndex = 0;
			//
			// m_BackupControlButtonsPanel
			//
			this.m_BackupControlButtonsPanel.Controls.Add( this.m_ClearListButton );
			this.m_BackupControlButtonsPanel.Controls.Add( this.m_selectBackupSet );
			this.m_BackupControlButtonsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_BackupControlButtonsPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.m_BackupControlButtonsPanel.Location = new System.Drawing.Point( 83, 0 );
			this.m_BackupControlButtonsPanel.Margin = new System.Windows.Forms.Padding( 0 );
			this.m_BackupControlButtonsPanel.Name = "m_BackupControlButtonsPanel";
			this.m_BackupControlButtonsPanel.Size = new System.Drawing.Size( 270, 46 );
			this.m_BackupControlButtonsPanel.TabIndex = 1;
			//
			// m_ClearListButton
			//
			this.m_ClearListButton.AutoSize = true;
			this.m_ClearListButton.BackColor = System.Drawing.SystemColors.Control;
			this.m_ClearListButton.Location = new System.Drawing.Point( 190, 3 );
			this.m_ClearListButton.Name = "m_ClearListButton";
			this.m_ClearListButton.Size = new System.Drawing.Size( 77, 24 );
			this.m_ClearListButton.TabIndex = 5;
			this.m_ClearListButton.Text = "Clear &List";
			this.m_ClearListButton.UseVisualStyleBackColor = true;
			this.m_ClearListButton.Click += new System.EventHandler( this.OnDeleteSourceItem );
			//
			// m_PanelBackupSets
			//
			this.m_PanelBackupSets.Controls.Add( this.m_BackupSetsLabel );
			this.m_PanelBackupSets.Controls.Add( this.m_BackupHelpAnchor );
			this.m_PanelBackupSets.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_PanelBackupSets.Location = new System.Drawing.Point( 0, 0 );
			this.m_PanelBackupSets.Margin = new System.Windows.Forms.Padding( 0 );
			this.m_PanelBackupSets.Name = "m_PanelBackupSets";
			this.m_PanelBackupSets.Size = new System.Drawing.Size( 83, 46 );
			this.m_PanelBackupSets.TabIndex = 0;
			//
			// m_BackupSetsLabel
			//
			this.m_BackupSetsLabel.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.m_BackupSetsLabel.AutoSize = true;
			this.m_BackupSetsLabel.Location = new System.Drawing.Point( 3, 0 );
			this.m_BackupSetsLabel.Name = "m_BackupSetsLabel";
			this.m_BackupSetsLabel.Padding = new System.Windows.Forms.Padding( 0, 7, 3, 0 );
			this.m_BackupSetsLabel.Size = new System.Drawing.Size( 71, 20 );
			this.m_BackupSetsLabel.TabIndex = 1;
			this.m_BackupSetsLabel.Text = ( "Backup sets:" );
			this.m_BackupSetsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// m_RosettePanel
			//
			this.m_RosettePanel.BackColor = System.Drawing.SystemColors.Window;
			this.m_RosettePanel.Controls.Add( this.m_RequiresProfessional );
			this.m_RosettePanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_RosettePanel.Location = new System.Drawing.Point( 0, 302 );
			this.m_RosettePanel.Name = "m_RosettePanel";
			this.m_RosettePanel.Size = new System.Drawing.Size( 355, 38 );
			this.m_RosettePanel.TabIndex = 7;
			//
			// m_BackupGridPanel
			//
			this.m_BackupGridPanel.Controls.Add( this.m_BackupSetGrid );
			this.m_BackupGridPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_BackupGridPanel.Location = new System.Drawing.Point( 0, 74 );
			this.m_BackupGridPanel.Name = "m_BackupGridPanel";
			this.m_BackupGridPanel.Padding = new System.Windows.Forms.Padding( 3, 5, 3, 3 );
			this.m_BackupGridPanel.Size = new System.Drawing.Size( 355, 228 );
			this.m_BackupGridPanel.TabIndex = 8;
			//
			// m_ShowSpinnyPanel
			//
			this.m_ShowSpinnyPanel.BackColor = System.Drawing.SystemColors.Window;
			this.m_ShowSpinnyPanel.Controls.Add( this.m_LabelSpinnyMessage );
			this.m_ShowSpinnyPanel.Controls.Add( this.m_BackupSpinny );
			this.m_ShowSpinnyPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_ShowSpinnyPanel.Font = new System.Drawing.Font( "Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 0 ) ) );
			this.m_ShowSpinnyPanel.Location = new System.Drawing.Point( 0, 74 );
			this.m_ShowSpinnyPanel.Name = "m_ShowSpinnyPanel";
			this.m_ShowSpinnyPanel.Padding = new System.Windows.Forms.Padding( 2 );
			this.m_ShowSpinnyPanel.Size = new System.Drawing.Size( 355, 228 );
			this.m_ShowSpinnyPanel.TabIndex = 9;
			this.m_ShowSpinnyPanel.Visible = false;
			//
			// m_LabelSpinnyMessage
			//
			this.m_LabelSpinnyMessage.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.m_LabelSpinnyMessage.Location = new System.Drawing.Point( 3, 138 );
			this.m_LabelSpinnyMessage.Name = "m_LabelSpinnyMessage";
			this.m_LabelSpinnyMessage.Padding = new System.Windows.Forms.Padding( 3 );
			this.m_LabelSpinnyMessage.Size = new System.Drawing.Size( 347, 27 );
			this.m_LabelSpinnyMessage.TabIndex = 1;
			this.m_LabelSpinnyMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			// m_BackupSpinny
			//
			this.m_BackupSpinny.BackColor = System.Drawing.SystemColors.Window;
			this.m_BackupSpinny.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_BackupSpinny.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_BackupSpinny.Font = new System.Drawing.Font( "Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 0 ) ) );
			this.m_BackupSpinny.ForeColor = System.Drawing.SystemColors.ActiveBorder;
			this.m_BackupSpinny.Location = new System.Drawing.Point( 2, 2 );
			this.m_BackupSpinny.Margin = new System.Windows.Forms.Padding( 4 );
			this.m_BackupSpinny.Name = "m_BackupSpinny";
			this.m_BackupSpinny.Padding = new System.Windows.Forms.Padding( 2 );
			this.m_BackupSpinny.Size = new System.Drawing.Size( 351, 224 );
			this.m_BackupSpinny.SpinnerDrawer = this.m_BackupSpinnyDrawer;
			this.m_BackupSpinny.TabIndex = 0;
			this.m_BackupSpinny.TabStop = false;
			//
			// DataSourceBackup
			//
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
			this.Controls.Add( this.m_ShowSpinnyPanel );
			this.Controls.Add( this.m_BackupGridPanel );
			this.Controls.Add( this.m_BackupLayoutPanel );
			this.Controls.Add( this.m_lblHeader );
			this.Controls.Add( this.m_RosettePanel );
			this.Name = "DataSourceBackup";
			this.Size = new System.Drawing.Size( 355, 340 );
			this.Load += new System.EventHandler( this.OnStartSql );
			( ( System.ComponentModel.ISupportInitialize ) ( this.m_BackupSetGrid ) ).EndInit();
			( ( System.ComponentModel.ISupportInitialize ) ( this.m_BackupSetView ) ).EndInit();
			( ( System.ComponentModel.ISupportInitialize ) ( this.repositoryCompareCheck ) ).EndInit();
			this.m_BackupLayoutPanel.ResumeLayout( false );
			this.m_BackupControlButtonsPanel.ResumeLayout( false );
			this.m_BackupControlButtonsPanel.PerformLayout();
			this.m_PanelBackupSets.ResumeLayout( false );
			this.m_PanelBackupSets.PerformLayout();
			this.m_RosettePanel.ResumeLayout( false );
			this.m_RosettePanel.PerformLayout();
			this.m_BackupGridPanel.ResumeLayout( false );
			this.m_ShowSpinnyPanel.ResumeLayout( false );
			this.ResumeLayout( false );
		}

		#endregion
	}
}
