/*
 * Lets the user pick a folder on the machine that hosts a SQL Server instance by browsing a tree
 * filled from queries run on that server's connection. On construction the form asks the service
 * for fixed drive letters on a background call. Each folder is then loaded lazily: a "<dummy>"
 * child marks an unloaded node, and expanding it removes the placeholder, fetches subfolders in
 * the background and rebuilds the children on the UI thread. Two ManualResetEvents let SelectPath
 * pump messages until the drive list, and then each expansion, has finished, so it can walk a path
 * one node at a time. The service runs extended procedures under a lock on the shared connection
 * and returns null when the connection isn't open or a SqlException occurs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.Shared.Controls.Spinner;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.SynchronizationWizard
{
	internal sealed class RemoteFolderBrowser : Form
	{
		public RemoteFolderBrowser(IRemoteFolderBrowserService remoteFolderBrowserService)
		{
			m_RemoteFolderBrowserService = remoteFolderBrowserService;
			InitializeComponent();
			// The window handle is needed so the callback can marshal to this thread.
			CreateHandle();

			GetFixedDriveLettersDelegate getFixedDriveLettersDelegate = remoteFolderBrowserService.GetFixedDriveLetters;
			// The delegate is passed as the async state so the callback can retrieve it and call
			// EndInvoke on it.
			getFixedDriveLettersDelegate.BeginInvoke(GetFixedDriveLetters_Callback, getFixedDriveLettersDelegate);
		}

		private delegate IList<string> GetFixedDriveLettersDelegate();

		private delegate IList<string> GetSubfoldersDelegate(string path);

		private const int IMAGE_FOLDER_CLOSED = 0;
		private const int IMAGE_FOLDER_OPEN = 1;
		private const int IMAGE_HARDDISK = 2;
		private const int IMAGE_SERVER = 3;
		/// <summary>
		/// Starts unset and is set only once the drive nodes are in place; SelectPath waits on it
		/// so this callback can't later clear the nodes SelectPath has built.
		/// </summary>
		private readonly ManualResetEvent m_GettingDriveLetters = new ManualResetEvent(false);
		private readonly IRemoteFolderBrowserService m_RemoteFolderBrowserService;
		/// <summary>
		/// Signaled means no subfolder fetch is pending; ExpandNode resets it and
		/// GetSubfolders_Callback sets it again.
		/// </summary>
		private readonly ManualResetEvent m_NodeExpandingEvent = new ManualResetEvent(true);
		/// <summary>
		/// A single slot is enough because the tree is disabled while a fetch is running, so only
		/// one expansion is in flight at a time.
		/// </summary>
		private TreeNode m_NodeBeingUpdated;
		/// <summary>
		/// Holds a path assigned before the form exists; RemoteFolderBrowser_Shown applies it.
		/// </summary>
		private string m_PathToSelect;

		private IContainer components;
		private TreeView m_tvFolders;
		private TextBox m_txtPath;
		private Button m_btnCancel;
		private Button m_btnOK;
		private Label m_lblSelectFolder;
		private Label m_lblPath;
		private ImageList m_tvFoldersImages;
		private ZalriLio.Shared.Controls.Spinner.Spinner m_Spinner;
		private SpinnyWidget m_SpinnyWidget;
		private System.Windows.Forms.Timer m_SpinnyDisplayTimer;

		public string Path
		{
			// Returns whatever the text box holds, which the user may have typed and which need
			// not match any tree node.
			get => m_txtPath.Text;
			set
			{
				if (Created)
				{
					SelectPath(value);
					return;
				}

				m_PathToSelect = value;
			}
		}

		private static string PathToNode(TreeNode node)
		{
			// Joins node texts with the tree's path separator, so a "Data" node under "C:" gives
			// "C:\Data".
			return node.FullPath;
		}

		private void GetFixedDriveLetters_Callback(IAsyncResult result)
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker)(() => GetFixedDriveLetters_Callback(result)));
				return;
			}

			var getFixedDriveLettersDelegate = (GetFixedDriveLettersDelegate)result.AsyncState;
			var fixedDriveLetters = getFixedDriveLettersDelegate.EndInvoke(result);
			// Clearing also removes any server node that SelectPath has added.
			m_tvFolders.Nodes.Clear();

			if (fixedDriveLetters != null)
			{
				foreach (var driveLetter in fixedDriveLetters)
				{
					var drive = m_tvFolders.Nodes.Add(string.Format("{0}:", driveLetter));
					// The placeholder child makes the node show an expand glyph before any real
					// subfolders are known.
					drive.Nodes.Add("<dummy>");
					drive.ImageIndex = IMAGE_HARDDISK;
					drive.SelectedImageIndex = IMAGE_HARDDISK;
					drive.Collapse();
				}
			}

			if (m_SpinnyWidget.InvokeRequired)
			{
				m_SpinnyWidget.Invoke((MethodInvoker)HideSpinny);
			}

			m_GettingDriveLetters.Set();
		}

		private void SelectPath(string value)
		{
			// Wait for the drive letters, so that GetFixedDriveLetters_Callback won't happen after
			// us, causing all our nodes to be removed.
			while (!m_GettingDriveLetters.WaitOne(10, true))
				Application.DoEvents();
			

			TreeNode lastFoundNode = null;
			var parts = value;
			var shareConnection = false;

			// For "\\srv\share\dir", parts becomes "srv\share\dir", and a "\\srv" server node is
			// added with a "share" child that carries a placeholder.
			if (parts.StartsWith(@"\\"))
			{
				parts = parts.Substring(2);
				var splitted = parts.Split('\\');
				if ((splitted.Length > 1) && (splitted[0].Length > 0) && (splitted[1].Length > 0))
				{
					var share = @"\\" + parts.Split('\\')[0];
					var folder = parts.Split('\\')[1];
					shareConnection = true;
					var srv = m_tvFolders.Nodes.Add(share);
					srv.ImageIndex = srv.SelectedImageIndex = IMAGE_SERVER;
					srv.Nodes.Add(folder).Nodes.Add("<dummy>");
				}
			}
			var names = parts.Split('\\');
			// This restores the leading backslashes so the first name matches the server node's
			// text.
			if (shareConnection)
				names[0] = string.Format(@"\\{0}", names[0]);
			
			// Each level searches the children of the last match without regard to case, then
			// expands that match and pumps messages until its subfolders have loaded, so the next
			// level can be found. The walk stops at the first name that has no match, which leaves
			// the deepest match selected.
			for (var i = 0; i < names.Length; i++)
			{
				var follower = (i == 0 ? m_tvFolders.Nodes : lastFoundNode.Nodes);
				TreeNode foundNode = null;
				foreach (TreeNode node in follower)
				{
					if (node.Text.Equals(names[i], StringComparison.InvariantCultureIgnoreCase))
					{
						foundNode = node;
						ExpandNode(node);
						while (!m_NodeExpandingEvent.WaitOne(10, true))
							Application.DoEvents();
						break;
					}
				}

				if (foundNode == null)
					break;
				lastFoundNode = foundNode;
			}

			if (lastFoundNode != null)
			{
				m_tvFolders.SelectedNode = lastFoundNode;
			}
			else
			{
				// If not even the first name matched, the tree selection is cleared and focus goes
				// to the text box.
				HideSpinny();
				m_tvFolders.SelectedNode = null;
				m_txtPath.Focus();
			}

			// The requested text is kept even when only part of the path matched.
			m_txtPath.Text = value;
		}

		private void Folder_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			ExpandNode(e.Node);
		}

		private void ExpandNode(TreeNode node)
		{
			// Only the first expansion queries the server; later expansions just change the icon.
			if (node.FirstNode != null && node.FirstNode.Text == "<dummy>")
			{
				node.FirstNode.Remove();
				m_NodeExpandingEvent.Reset();
				// Disabling the tree stops a second expansion from replacing m_NodeBeingUpdated
				// mid-fetch.
				m_tvFolders.Enabled = false;
				m_NodeBeingUpdated = node;
				GetSubfoldersDelegate getSubfoldersDelegate = m_RemoteFolderBrowserService.GetSubfolders;
				getSubfoldersDelegate.BeginInvoke(PathToNode(node), GetSubfolders_Callback, getSubfoldersDelegate);

				// The spinner appears only if the fetch takes longer than the 300 ms timer
				// interval.
				StartSpinnyDisplayTimer();
			}

			// Nodes at level 0 (drives and servers) keep their own icons.
			if (node.Level > 0)
				node.ImageIndex = node.SelectedImageIndex = IMAGE_FOLDER_OPEN;
		}

		private void GetSubfolders_Callback(IAsyncResult result)
		{
			if (m_tvFolders.InvokeRequired)
			{
				Invoke((MethodInvoker)(() => GetSubfolders_Callback(result)));
				return;
			}

			var getSubfoldersDelegate = (GetSubfoldersDelegate)result.AsyncState;
			var subfolders = getSubfoldersDelegate.EndInvoke(result);
			if (subfolders == null)
				subfolders = new List<string>();
			m_tvFolders.BeginUpdate();
			var parent = m_NodeBeingUpdated;
			parent.Nodes.Clear();
			foreach (var subfolder in subfolders)
			{
				var node = parent.Nodes.Add(subfolder);
				node.Nodes.Add("<dummy>");
				node.ImageIndex = IMAGE_FOLDER_CLOSED;
				node.SelectedImageIndex = IMAGE_FOLDER_CLOSED;
			}

			m_tvFolders.EndUpdate();
			// The handler is detached so this programmatic Expand does not run ExpandNode a second
			// time.
			m_tvFolders.BeforeExpand -= Folder_BeforeExpand;
			m_NodeBeingUpdated.Expand();
			m_tvFolders.BeforeExpand += Folder_BeforeExpand;
			m_tvFolders.Enabled = true;
			HideSpinny();
			m_tvFolders.Focus();
			// Releases SelectPath, which waits on this event.
			m_NodeExpandingEvent.Set();
		}

		private void Folder_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Programmatic selections report Unknown, so SelectPath's selection doesn't overwrite
			// the exact text it sets.
			if (e.Action != TreeViewAction.Unknown)
				m_txtPath.Text = PathToNode(e.Node);
		}

		private void Folder_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
		{
			if (e.Node.Level > 0)
				e.Node.SelectedImageIndex = e.Node.ImageIndex = IMAGE_FOLDER_CLOSED;
		}

		private void RemoteFolderBrowser_Shown(object sender, EventArgs e)
		{
			if (m_PathToSelect != null)
				SelectPath(m_PathToSelect);
		}

		private void RemoteFolderBrowser_KeyDown(object sender, KeyEventArgs e)
		{
			// F1 opens the help topic numbered 500; other keys pass through.
			if ((e.KeyData & Keys.KeyCode) == Keys.F1)
			{
				e.Handled = true;
				HelpSystem.ShowHelp(this, 500L);
			}
			else
				e.Handled = false;
		}

		private void HideSpinny()
		{
			m_SpinnyDisplayTimer.Stop();
			m_SpinnyWidget.Hide();
		}

		private void StartSpinnyDisplayTimer()
		{
			m_SpinnyDisplayTimer.Start();
		}

		private void m_SpinnyDisplayTimer_Tick(object sender, EventArgs e)
		{
			m_SpinnyWidget.Show();
			// Stopping the timer makes the spinner show once per fetch.
			m_SpinnyDisplayTimer.Stop();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				components?.Dispose();

				m_GettingDriveLetters?.Close();

				m_NodeExpandingEvent?.Close();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			var resources = new ComponentResourceManager(typeof(RemoteFolderBrowser));
			m_lblSelectFolder = new Label();
			m_lblPath = new Label();
			m_tvFolders = new TreeView();
			m_tvFoldersImages = new ImageList(components);
			m_txtPath = new TextBox();
			m_btnCancel = new Button();
			m_btnOK = new Button();
			m_Spinner = new ZalriLio.Shared.Controls.Spinner.Spinner(components);
			m_SpinnyWidget = new SpinnyWidget();
			m_SpinnyDisplayTimer = new System.Windows.Forms.Timer(components);
			SuspendLayout();
			// 
			// m_lblSelectFolder
			// 
			m_lblSelectFolder.AutoSize = true;
			m_lblSelectFolder.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
			m_lblSelectFolder.Location = new Point(12, 9);
			m_lblSelectFolder.Name = "m_lblSelectFolder";
			m_lblSelectFolder.Size = new Size(94, 13);
			m_lblSelectFolder.TabIndex = 0;
			m_lblSelectFolder.Text = "&Select the folder:";
			// 
			// m_lblPath
			// 
			m_lblPath.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			m_lblPath.AutoSize = true;
			m_lblPath.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
			m_lblPath.Location = new Point(9, 392);
			m_lblPath.Name = "m_lblPath";
			m_lblPath.Size = new Size(80, 13);
			m_lblPath.TabIndex = 3;
			m_lblPath.Text = "Selected &path:";
			// 
			// m_tvFolders
			// 
			m_tvFolders.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			m_tvFolders.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
			m_tvFolders.ImageIndex = 0;
			m_tvFolders.ImageList = m_tvFoldersImages;
			m_tvFolders.Location = new Point(12, 25);
			m_tvFolders.Name = "m_tvFolders";
			m_tvFolders.SelectedImageIndex = 1;
			m_tvFolders.Size = new Size(320, 358);
			m_tvFolders.TabIndex = 1;
			m_tvFolders.BeforeCollapse += Folder_BeforeCollapse;
			m_tvFolders.BeforeExpand += Folder_BeforeExpand;
			m_tvFolders.AfterSelect += Folder_AfterSelect;
			// 
			// m_tvFoldersImages
			// 
			m_tvFoldersImages.ImageStream = ((ImageListStreamer)(resources.GetObject("m_tvFoldersImages.ImageStream")));
			m_tvFoldersImages.TransparentColor = Color.Transparent;
			m_tvFoldersImages.Images.SetKeyName(0, "folder_closed.png");
			m_tvFoldersImages.Images.SetKeyName(1, "folder.png");
			m_tvFoldersImages.Images.SetKeyName(2, "harddisk.png");
			m_tvFoldersImages.Images.SetKeyName(3, "server.png");
			// 
			// m_txtPath
			// 
			m_txtPath.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			m_txtPath.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
			m_txtPath.Location = new Point(92, 389);
			m_txtPath.Name = "m_txtPath";
			m_txtPath.Size = new Size(240, 22);
			m_txtPath.TabIndex = 4;
			// 
			// m_btnCancel
			// 
			m_btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			m_btnCancel.DialogResult = DialogResult.Cancel;
			m_btnCancel.Location = new Point(257, 416);
			m_btnCancel.Name = "m_btnCancel";
			m_btnCancel.Size = new Size(75, 23);
			m_btnCancel.TabIndex = 6;
			m_btnCancel.Text = "&Cancel";
			m_btnCancel.UseVisualStyleBackColor = true;
			// 
			// m_btnOK
			// 
			m_btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			m_btnOK.DialogResult = DialogResult.OK;
			m_btnOK.Location = new Point(176, 416);
			m_btnOK.Name = "m_btnOK";
			m_btnOK.Size = new Size(75, 23);
			m_btnOK.TabIndex = 5;
			m_btnOK.Text = "&OK";
			m_btnOK.UseVisualStyleBackColor = true;
			// 
			// m_SpinnyWidget
			// 
			m_SpinnyWidget.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			m_SpinnyWidget.BackColor = SystemColors.Window;
			m_SpinnyWidget.Location = new Point(156, 170);
			m_SpinnyWidget.Name = "m_SpinnyWidget";
			m_SpinnyWidget.Size = new Size(32, 32);
			m_SpinnyWidget.SpinnerDrawer = m_Spinner;
			m_SpinnyWidget.TabIndex = 2;
			m_SpinnyWidget.TabStop = false;
			m_SpinnyWidget.Visible = false;
			// 
			// m_SpinnyDisplayTimer
			// 
			m_SpinnyDisplayTimer.Interval = 300;
			m_SpinnyDisplayTimer.Tick += m_SpinnyDisplayTimer_Tick;
			// 
			// RemoteFolderBrowser
			// 
			AcceptButton = m_btnOK;
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = m_btnCancel;
			ClientSize = new Size(344, 450);
			Controls.Add(m_SpinnyWidget);
			Controls.Add(m_btnOK);
			Controls.Add(m_btnCancel);
			Controls.Add(m_lblPath);
			Controls.Add(m_txtPath);
			Controls.Add(m_tvFolders);
			Controls.Add(m_lblSelectFolder);
			ForeColor = SystemColors.WindowText;
			Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			KeyPreview = true;
			MinimumSize = new Size(278, 337);
			Name = "RemoteFolderBrowser";
			SizeGripStyle = SizeGripStyle.Show;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Select destination folder";
			Shown += RemoteFolderBrowser_Shown;
			KeyDown += RemoteFolderBrowser_KeyDown;
			ResumeLayout(false);
			PerformLayout();
		}
	}

	public class RemoteFolderBrowserService : IRemoteFolderBrowserService
	{
		public RemoteFolderBrowserService(DatabaseQueryService databaseQueryService)
		{
			m_DatabaseQueryService = databaseQueryService;
		}

		/// <summary>
		/// Reports whether the database query service says a SQL instance is available.
		/// </summary>
		public bool CanBrowseRemoteFolders => m_DatabaseQueryService.IsSqlInstanceAvailable;

		public IList<string> GetFixedDriveLetters()
		{
			var fixedDriveLetters = new List<string>();
			var connection = m_DatabaseQueryService.SqlConnection;
			// Null, rather than an empty list, signals that the connection cannot be used.
			if (connection == null || connection.State != ConnectionState.Open)
				return null;
			// Locking on the connection serializes these commands with any other code that locks
			// the same object.
			lock (connection)
			{
				try
				{
					// execute to determine fixed drives

					using (var cmd = connection.CreateCommand())
					{
						// xp_fixeddrives returns one row per fixed drive, with the letter in the
						// "drive" column.
						cmd.CommandText = "EXECUTE master.dbo.xp_fixeddrives";

						using (var reader = cmd.ExecuteReader())
						{
							while (reader.Read())
							{
								var ordinal = reader.GetOrdinal("drive");
								if (!reader.IsDBNull(ordinal))
									fixedDriveLetters.Add(reader.GetString(ordinal));
							}
						}
					}
				}
				catch (SqlException)
				{
					return null;
				}
			}

			return fixedDriveLetters;
		}

		public IList<string> GetSubfolders(string path)
		{
			var subFolders = new List<string>();
			var connection = m_DatabaseQueryService.SqlConnection;
			if (connection == null || connection.State != ConnectionState.Open)
				return null;
			lock (connection)
			{
				try
				{
					using (var cmd = connection.CreateCommand())
					{
						// The arguments 1 and 0 ask for depth one with no files, so only immediate
						// subdirectories are returned, named in the "subdirectory" column.
						cmd.CommandText = "EXECUTE master.dbo.xp_dirtree @path, 1, 0";
						cmd.Parameters.AddWithValue("@path", path);
						using (var reader = cmd.ExecuteReader())
						{
							while (reader.Read())
							{
								var ordinal = reader.GetOrdinal("subdirectory");
								if (!reader.IsDBNull(ordinal))
									subFolders.Add(reader.GetString(ordinal));
							}
						}
					}
				}
				catch (SqlException)
				{
					// The form shows null as an empty folder.
					return null;
				}
			}

			return subFolders;
		}

		private readonly DatabaseQueryService m_DatabaseQueryService;
	}
}
