/*
 * Shows SQL Server instances and their databases in a tree so the user can choose databases and
 * give each row Windows or SQL Server login details. LoadInstances fills the top level from
 * discovered instances and from the project's saved credentials, and adds a final "new instance"
 * row. Expanding a server row connects it and adds its database rows. Clicking a database row
 * connects it and marks it selected through hasLoginPrompt. CopyDatabasesTo,
 * BuildDatabaseSelection and Databases turn the tree back into login collections. Each tree row
 * holds one ServerNode or DatabaseNode in value slot 0, and every handler reads its state from
 * that object.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using App.Connections;
using App.Core;
using App.Dependencies;
using App.ProjectDialogs;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.Util;

namespace App.Controls
{
	internal class DatabaseSelectControl : UserControl
	{
		/// <summary>
		/// Most event handlers are wired in InitializeComponent. The expand, collapse, size, key
		/// and focus handlers and the login popup menu are set up only outside design mode. The
		/// spinner picture box starts hidden and is passed to every Connect call.
		/// </summary>
		public DatabaseSelectControl()
		{
			this.InitializeComponent();
			this.Init();
			if (!this.DesignMode)
			{
				this.treeList.BeforeExpand += this.treeList_BeforeExpand;
				this.treeList.AfterExpand += this.treeList_AfterExpand;
				this.treeList.SizeChanged += this.treeList_SizeChanged;
				this.treeList.KeyDown += this.treeList_KeyDown;
				this.treeList.MouseMove += this.treeList_MouseMove;
				this.treeList.AfterCollapse += this.treeList_AfterCollapse;
				this.spinnyThing.Visible = false;
				base.GotFocus += this.DatabaseSelectControl_GotFocus;
				this.InitPopupMenu();
			}
		}

		/// <summary>
		/// Must be set before LoadInstances, AppendInstanceNode or BeforeExpand run, because they
		/// read Project.LoginCredentials.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Project2 Project
		{
			get
			{
				return this.project;
			}
			set
			{
				this.project = value;
			}
		}

		/// <summary>
		/// Returns 1 as soon as any database row under any server row has hasLoginPrompt set, and 0
		/// otherwise, so the result is never above 1.
		/// </summary>
		public int SelectedDatabaseCount
		{
			get
			{
				foreach (object serverRow in this.treeList.Nodes)
				{
					foreach (object databaseRow in ((TreeListNode)serverRow).Nodes)
					{
						DatabaseNode databaseNode = ((TreeListNode)databaseRow).GetValue(0) as DatabaseNode;
						if (databaseNode != null && databaseNode.hasLoginPrompt)
						{
							return 1;
						}
					}
				}
				return 0;
			}
		}

		/// <summary>
		/// Hides Control.Enabled and applies only to the tree list, so the control itself stays
		/// enabled.
		/// </summary>
		public new bool Enabled
		{
			get
			{
				return this.treeList.Enabled;
			}
			set
			{
				this.treeList.Enabled = value;
			}
		}

		public event EventHandler SelectionChanged;

		public event EventHandler BeginBusy;

		public event EventHandler EndBusy;

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		[DoNotCaptureVariables]
		private void Init()
		{
			// The caption resource is a format string; the application name fills its first
			// placeholder.
			this.Text = string.Format(DatabaseSelectControl.resourceStrings["Caption"], AppHost.ApplicationName);
			this.colName.Caption = DatabaseSelectControl.resourceStrings["colName"];
			this.colUserName.Caption = DatabaseSelectControl.resourceStrings["colUserName"];
			this.colPassword.Caption = DatabaseSelectControl.resourceStrings["colPassword"];
		}

		/// <summary>
		/// Builds a two-item popup menu for the login column. ProcessMouse ticks the item that
		/// matches the row before showing the menu.
		/// </summary>
		private void InitPopupMenu()
		{
			this.loginPopupMenu = new HoverPopupMenu(this.barManager);
			this.windowsAuthItem = new BarCheckItem(this.barManager);
			this.windowsAuthItem.Caption = DatabaseSelectControl.resourceStrings["WindowsAuthentication"];
			this.windowsAuthItem.Glyph = AppHost.Images.ImageList["User_Small"];
			this.windowsAuthItem.ItemClick += this.windowsAuthItem_ItemClick;
			this.sqlServerAuthItem = new BarCheckItem(this.barManager);
			this.sqlServerAuthItem.Caption = DatabaseSelectControl.resourceStrings["SQLServerAuthentication"];
			this.sqlServerAuthItem.Glyph = AppHost.Images.ImageList["Server_Small"];
			this.sqlServerAuthItem.ItemClick += this.sqlServerAuthItem_ItemClick;
			this.loginPopupMenu.AddItem(this.windowsAuthItem);
			this.loginPopupMenu.AddItem(this.sqlServerAuthItem);
		}

		[DoNotCaptureVariables]
		private void treeList_GetNodeDisplayValue(object sender, GetNodeDisplayValueEventArgs e)
		{
			// Cells have no bound data; every column's text comes from the ConnectableNode in
			// value slot 0. The login column yields 0 for Windows and 1 for SQL Server
			// authentication, matching the values of the image combo items.
			ConnectableNode credentialsNode = e.Node.GetValue(0) as ConnectableNode;
			e.Value = string.Empty;
			if (credentialsNode != null)
			{
				if (e.Column == this.colName)
				{
					e.Value = credentialsNode.name;
					return;
				}
				if (e.Column == this.colUserName)
				{
					e.Value = credentialsNode.userName;
					return;
				}
				if (e.Column == this.colPassword)
				{
					e.Value = credentialsNode.password;
					return;
				}
				if (e.Column == this.colLogin)
				{
					e.Value = (credentialsNode.useWindowsAuth ? 0 : 1);
				}
			}
		}

		private void treeList_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			this.AssigncolUserNameOrcolPassword(e.Node, e.Column, (e.Value != null) ? e.Value.ToString() : null);
		}

		/// <summary>
		/// Writes an edited cell back into the row's node and then reconnects where needed. A null
		/// value becomes an empty string. For the login column the text "0" means Windows
		/// authentication and any other number means SQL Server. Editing the user name, or
		/// switching to SQL Server authentication, stops after the refresh and waits for the
		/// password.
		/// </summary>
		[DoNotCaptureVariables]
		private void AssigncolUserNameOrcolPassword(TreeListNode node, TreeListColumn column, string newValue)
		{
			ConnectableNode credentialsNode = node.GetValue(0) as ConnectableNode;
			if (credentialsNode != null)
			{
				if (column == this.colUserName)
				{
					credentialsNode.userName = ((newValue != null) ? newValue : string.Empty);
				}
				else if (column == this.colPassword)
				{
					credentialsNode.password = ((newValue != null) ? newValue : string.Empty);
				}
				else if (column == this.colLogin)
				{
					credentialsNode.useWindowsAuth = (Convert.ToInt32(newValue) == 0);
					this.treeList.EndCurrentEdit();
				}
			}
			this.treeList.Refresh();
			if (column == this.colUserName || (column == this.colLogin && !credentialsNode.useWindowsAuth))
			{
				return;
			}
			// Collapsing, clearing the children, flagging HasChildren and resetting the
			// connection, then expanding again, makes treeList_BeforeExpand reconnect with the new
			// credentials and rebuild the database rows.
			ServerNode instanceNode = credentialsNode as ServerNode;
			if (instanceNode != null)
			{
				node.Expanded = false;
				node.Nodes.Clear();
				node.HasChildren = true;
				instanceNode.ResetConnection();
				node.Expanded = true;
				return;
			}
			DatabaseNode databaseNode = credentialsNode as DatabaseNode;
			if (databaseNode == null)
			{
				return;
			}
			try
			{
				// If the database can no longer connect with the new credentials and was selected,
				// it is deselected and listeners are told.
				if (!databaseNode.Connect(this.spinnyThing) && databaseNode.hasLoginPrompt)
				{
					databaseNode.hasLoginPrompt = false;
					this.OnSelectionChanged();
				}
			}
			catch (ConcurrentConnectException)
			{
			}
		}

		/// <summary>
		/// The edit button resets the row to Windows authentication, clears both credentials, and
		/// drops the pending edit so the old text is not written back.
		/// </summary>
		[DoNotCaptureVariables]
		private void riUserNameButtonEdit_ButtonClick(object sender, ButtonPressedEventArgs e)
		{
			ConnectableNode credentialsNode = this.treeList.FocusedNode.GetValue(0) as ConnectableNode;
			if (credentialsNode != null)
			{
				credentialsNode.useWindowsAuth = true;
				credentialsNode.userName = string.Empty;
				credentialsNode.password = string.Empty;
			}
			this.treeList.CancelCurrentEdit();
			this.treeList.HideEditor();
			this.treeList.FocusedColumn = this.colName;
			this.treeList.Refresh();
		}

		/// <summary>
		/// Paints every cell itself and sets Handled. Failed rows get a pink background. Selected
		/// databases get yellow and bold. A server is bold when at least one child database is
		/// selected. Each column then draws its own content on top of that background.
		/// </summary>
		private void treeList_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
		{
			e.Appearance.BackColor = SystemColors.Window;
			e.Appearance.ForeColor = SystemColors.WindowText;
			e.Appearance.Font = AppHost.Fonts.Dialog;
			bool markFailures = true;
			ConnectableNode credentialsNode = e.Node.GetValue(0) as ConnectableNode;
			if (credentialsNode != null)
			{
				if (credentialsNode.status == ConnectableNode.ConnectStatus.Failed)
				{
					e.Appearance.BackColor = Color.FromArgb(255, 230, 230);
				}
				else if (credentialsNode is DatabaseNode)
				{
					if (((DatabaseNode)credentialsNode).hasLoginPrompt)
					{
						e.Appearance.BackColor = Color.FromArgb(255, 255, 200);
						e.Appearance.Font = AppHost.Fonts.DialogBold;
					}
				}
				else if (credentialsNode is ServerNode)
				{
					// Counts selected child databases only to decide on bold; any count above zero
					// gives the same result.
					int selectedCount = 0;
					foreach (object row in e.Node.Nodes)
					{
						DatabaseNode databaseNode = ((TreeListNode)row).GetValue(0) as DatabaseNode;
						if (databaseNode.hasLoginPrompt)
						{
							selectedCount++;
						}
					}
					if (selectedCount > 0)
					{
						e.Appearance.Font = AppHost.Fonts.DialogBold;
					}
				}
			}
			using (Brush brush = new SolidBrush(e.Appearance.BackColor))
			{
				e.Graphics.FillRectangle(brush, e.Bounds);
			}
			if (e.Column == this.colName)
			{
				Font font = AppHost.Fonts.Dialog;
				string text = e.CellText;
				Color color = e.Appearance.ForeColor;
				// The new-instance row is drawn as a blue underlined link using the resource text
				// instead of its sentinel name.
				if (credentialsNode.name == NewInstanceNodeName)
				{
					text = DatabaseSelectControl.resourceStrings["NewInstance"];
					font = AppHost.Fonts.DialogUnderline;
					color = Color.Blue;
				}
				using (Brush brush2 = new SolidBrush(color))
				{
					e.Graphics.DrawString(text, font, brush2, RectangleF.FromLTRB((float)e.Bounds.Left, (float)e.Bounds.Top, (float)e.Bounds.Right, (float)e.Bounds.Bottom), AppHost.StringFormats.List);
				}
				// The warning icon sits at the right end of the name cell, which is the square
				// that treeList_MouseHover tests for the tooltip. An UnsupportedVersionException
				// shows a scaled stop icon instead.
				if (credentialsNode.status == ConnectableNode.ConnectStatus.Failed && markFailures)
				{
					Image image = AppHost.Images.Controls["Warning_Small"];
					if (credentialsNode.LastConnectException != null && credentialsNode.LastConnectException is UnsupportedVersionException)
					{
						image = GraphicsHelper.GetScaledImage("Error16x16", AppHost.Images.Controls["Stop"], 16, 16);
					}
					e.Graphics.DrawImage(image, e.Bounds.Right - image.Width, e.Bounds.Top + e.Bounds.Height / 2 - image.Height / 2, image.Width, image.Height);
				}
			}
			else if (e.Column == this.colLogin && credentialsNode.name != NewInstanceNodeName)
			{
				// The wedge icon switches to its "Hot" image while the mouse cursor is over this
				// row's login cell; treeList_MouseMove repaints the tree so this follows the
				// cursor.
				TreeListHitInfo treeListHitInfo = this.treeList.CalcHitInfo(this.treeList.PointToClient(Cursor.Position));
				Image image2;
				if (credentialsNode.useWindowsAuth)
				{
					if (treeListHitInfo.Column == this.colLogin && treeListHitInfo.Node == e.Node)
					{
						image2 = AppHost.Images.ImageList["UserWedgeHot_Small"];
					}
					else
					{
						image2 = AppHost.Images.ImageList["UserWedge_Small"];
					}
				}
				else if (treeListHitInfo.Column == this.colLogin && treeListHitInfo.Node == e.Node)
				{
					image2 = AppHost.Images.ImageList["ServerWedgeHot_Small"];
				}
				else
				{
					image2 = AppHost.Images.ImageList["ServerWedge_Small"];
				}
				e.Graphics.DrawImage(image2, e.Bounds.Left + e.Bounds.Width / 2 - image2.Width / 2, e.Bounds.Top + e.Bounds.Height / 2 - image2.Height / 2, image2.Width, image2.Height);
			}
			else if (e.Column == this.colUserName)
			{
				using (Brush brush3 = new SolidBrush(e.Appearance.ForeColor))
				{
					// User name and password are drawn only for SQL Server authentication; Windows
					// rows leave these cells blank.
					if (!credentialsNode.useWindowsAuth)
					{
						if (credentialsNode.status == ConnectableNode.ConnectStatus.Failed && markFailures && (this.treeList.FocusedNode != e.Node || this.treeList.FocusedColumn != e.Column))
						{
							if (credentialsNode.userName.Length > 0)
							{
								e.Graphics.DrawString(credentialsNode.userName, AppHost.Fonts.Dialog, brush3, e.Bounds, AppHost.StringFormats.List);
							}
						}
						else
						{
							e.Graphics.DrawString(credentialsNode.userName, AppHost.Fonts.Dialog, brush3, e.Bounds, AppHost.StringFormats.List);
						}
					}
				}
			}
			else if (e.Column == this.colPassword)
			{
				Color color2 = e.Appearance.ForeColor;
				// Draws one asterisk per password character, so "abc" shows as "***".
				string maskedPassword = string.Empty.PadRight(credentialsNode.password.Length, '*');
				Font dialog = AppHost.Fonts.Dialog;
				if (!credentialsNode.useWindowsAuth)
				{
					using (Brush brush4 = new SolidBrush(color2))
					{
						e.Graphics.DrawString(maskedPassword, dialog, brush4, e.Bounds, AppHost.StringFormats.List);
					}
				}
			}
			if (e.Focused)
			{
				ControlPaint.DrawFocusRectangle(e.Graphics, e.Bounds);
			}
			e.Handled = true;
		}

		/// <summary>
		/// Enter or Tab commits the typed password through AssigncolUserNameOrcolPassword, which
		/// reconnects the row, and then moves focus back to the name column.
		/// </summary>
		private void riPasswordButtonEdit_KeyDown(object sender, KeyEventArgs e)
		{
			ButtonEdit buttonEdit = (ButtonEdit)sender;
			if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab)
			{
				this.treeList.EndCurrentEdit();
				this.AssigncolUserNameOrcolPassword(this.treeList.FocusedNode, this.colPassword, buttonEdit.Text);
				this.treeList.FocusedColumn = this.colName;
				e.Handled = true;
			}
		}

		private void riUserNameButtonEdit_Enter(object sender, EventArgs e)
		{
			((ButtonEdit)sender).EnterMoveNextControl = true;
		}

		/// <summary>
		/// Returns "Connecting..." or the formatted login-failure text, and an empty string for
		/// other states. Trailing CR, LF, space and tab characters are removed one at a time, so a
		/// message ending in "\r\n" loses both.
		/// </summary>
		private string FormatToolTip(ConnectableNode node)
		{
			string text = string.Empty;
			if (node.status == ConnectableNode.ConnectStatus.Connecting)
			{
				text = "Connecting...";
			}
			else if (node.status == ConnectableNode.ConnectStatus.Failed)
			{
				text = string.Format(DatabaseSelectControl.resourceStrings["toolTipCantLogin"], node.name, node.lastError);
			}
			if (text != string.Empty)
			{
				while (text.EndsWith("\r", StringComparison.Ordinal) || text.EndsWith("\n", StringComparison.Ordinal) || text.EndsWith(" ", StringComparison.Ordinal) || text.EndsWith("\t", StringComparison.Ordinal))
				{
					text = text.Substring(0, text.Length - 1);
				}
			}
			return text;
		}

		/// <summary>
		/// The tooltip is reset only when the node or text changes, so repeated mouse moves over
		/// the same icon do not restart it.
		/// </summary>
		private void ShowToolTip(string toolTipText, TreeListNode node)
		{
			if (node != this.toolTipNode || this.toolTipText != toolTipText)
			{
				this.toolTipText = toolTipText;
				this.toolTip.InitialDelay = 0;
				this.toolTip.ReshowDelay = 0;
				this.toolTip.ShowAlways = true;
				this.toolTip.Active = true;
				this.toolTip.SetToolTip(this.treeList, toolTipText);
			}
			this.toolTipNode = node;
		}

		private void HideToolTip()
		{
			this.toolTip.Active = false;
			this.toolTip.RemoveAll();
			this.toolTipNode = null;
		}

		/// <summary>
		/// Shows a tooltip only over a square at the right end of the name column, whose side is
		/// the row height. With a row height of 18 and a name column of 349, that is x from 331 to
		/// 349 relative to the row's left edge. Everywhere else the tooltip is hidden.
		/// </summary>
		private void treeList_MouseHover(object sender, EventArgs e)
		{
			Point point = this.treeList.PointToClient(Cursor.Position);
			TreeListHitInfo treeListHitInfo = this.treeList.CalcHitInfo(point);
			string text = string.Empty;
			if (treeListHitInfo.Node != null)
			{
				this.treeList.Invalidate();
				Rectangle bounds = this.treeList.ViewInfo.RowsInfo[treeListHitInfo.Node].Bounds;
				bounds.X = bounds.Left + this.colName.Width - bounds.Height;
				bounds.Width = bounds.Height;
				if (bounds.Contains(point))
				{
					ConnectableNode credentialsNode = treeListHitInfo.Node.GetValue(0) as ConnectableNode;
					if (credentialsNode != null)
					{
						text = this.FormatToolTip(credentialsNode);
					}
					if (text != string.Empty)
					{
						this.ShowToolTip(text, treeListHitInfo.Node);
						return;
					}
				}
			}
			this.HideToolTip();
		}

		/// <summary>
		/// Shows a hand cursor over the new-instance link and an arrow everywhere else, then runs
		/// the hover logic on every move.
		/// </summary>
		private void treeList_MouseMove(object sender, MouseEventArgs e)
		{
			TreeListHitInfo treeListHitInfo = this.treeList.CalcHitInfo(this.treeList.PointToClient(Cursor.Position));
			if (treeListHitInfo.HitInfoType == HitInfoType.Cell && treeListHitInfo.Node != null && treeListHitInfo.Column == this.colName)
			{
				if ((treeListHitInfo.Node.GetValue(0) as ConnectableNode).name == NewInstanceNodeName)
				{
					this.Cursor = Cursors.Hand;
				}
				else
				{
					this.Cursor = Cursors.Arrow;
				}
			}
			else
			{
				this.Cursor = Cursors.Arrow;
			}
			this.treeList_MouseHover(sender, e);
		}

		/// <summary>
		/// Gives user name and password 20% each of the width left after the scroll bar and 2
		/// pixels, and gives the name column the rest after the fixed login column. With width 648
		/// and a 17-pixel scroll bar: available is 629, each credential column is 125, and the name
		/// column is 629 - (30 + 125 + 125) = 349.
		/// </summary>
		private void treeList_SizeChanged(object sender, EventArgs e)
		{
			int availableWidth = this.Width - (SystemInformation.VerticalScrollBarWidth + 2);
			this.colUserName.Width = availableWidth * 20 / 100;
			this.colPassword.Width = availableWidth * 20 / 100;
			this.colName.Width = availableWidth - (this.colLogin.Width + this.colUserName.Width + this.colPassword.Width);
		}

		private void treeList_DoubleClick(object sender, EventArgs e)
		{
			this.treeList_Click(sender, e);
		}

		/// <summary>
		/// Clicks are ignored while suppressClickUntil, set half a second ahead by
		/// treeList_BeforeExpand, is still ahead of now. A double click arrives here as a second
		/// click.
		/// </summary>
		private void treeList_Click(object sender, EventArgs e)
		{
			if (DateTime.Now.Subtract(this.suppressClickUntil).Milliseconds < 0)
			{
				return;
			}
			this.suppressClickUntil = DateTime.MinValue;
			TreeListHitInfo treeListHitInfo = this.treeList.CalcHitInfo(this.treeList.PointToClient(Cursor.Position));
			if (treeListHitInfo.HitInfoType != HitInfoType.Cell)
			{
				return;
			}
			this.ProcessMouse(treeListHitInfo.Node, treeListHitInfo.Column);
		}

		/// <summary>
		/// Handles a click or key on a cell. The login column opens the authentication popup. The
		/// new-instance row opens the add dialog. A server row toggles its expansion. A database
		/// row is selected after a successful connect, or deselected if it was already selected.
		/// </summary>
		private void ProcessMouse(TreeListNode node, TreeListColumn col)
		{
			if (node == null || col == null)
			{
				return;
			}
			ConnectableNode credentialsNode = node.GetValue(0) as ConnectableNode;
			if (col == this.colLogin && credentialsNode.name != NewInstanceNodeName)
			{
				this.windowsAuthItem.Checked = credentialsNode.useWindowsAuth;
				this.sqlServerAuthItem.Checked = !credentialsNode.useWindowsAuth;
				this.loginPopupMenu.ShowPopup(this.barManager, Cursor.Position);
				return;
			}
			if (credentialsNode.name == NewInstanceNodeName)
			{
				this.AddInstanceNode();
				return;
			}
			if (node.GetValue(0) is ServerNode)
			{
				node.Expanded = !node.Expanded;
				return;
			}
			if (node.GetValue(0) is DatabaseNode)
			{
				DatabaseNode databaseNode = node.GetValue(0) as DatabaseNode;
				if (databaseNode != null)
				{
					if (!databaseNode.hasLoginPrompt)
					{
						try
						{
							if (databaseNode.Connect(this.spinnyThing))
							{
								// Without Shift or Ctrl the new selection replaces all others;
								// with either key held, databases are added to the selection.
								if ((ModifierKeys & (Keys.Shift | Keys.Control)) == Keys.None)
								{
									this.UnCheckAllDatabaseNodes();
								}
								databaseNode.hasLoginPrompt = true;
								this.OnSelectionChanged();
							}
							else
							{
								// On a failed connect the row switches to SQL Server
								// authentication and opens an editor. It opens the password editor
								// when a user name exists but the password is empty, and the user
								// name editor otherwise.
								if (credentialsNode.useWindowsAuth)
								{
									credentialsNode.useWindowsAuth = false;
								}
								this.treeList.FocusedNode = node;
								if (credentialsNode.userName.Length > 0 && credentialsNode.password.Length == 0)
								{
									this.treeList.FocusedColumn = this.colPassword;
								}
								else
								{
									this.treeList.FocusedColumn = this.colUserName;
								}
								this.treeList.ShowEditor();
							}
						}
						catch (ConcurrentConnectException)
						{
						}
					}
					else if (databaseNode.hasLoginPrompt)
					{
						databaseNode.hasLoginPrompt = false;
						this.OnSelectionChanged();
					}
					// The parent row is repainted too because its bold state depends on its
					// children's selection.
					this.treeList.InvalidateNode(node);
					this.treeList.InvalidateNode(node.ParentNode);
					return;
				}
			}
		}

		/// <summary>
		/// Removes the new-instance row, appends the entered instance, and appends a fresh
		/// new-instance row so that row stays last. A cancelled dialog changes nothing.
		/// </summary>
		private void AddInstanceNode()
		{
			ZalriLio.DependencyViewer.UI.Forms.AddInstanceForm addInstanceForm = new ZalriLio.DependencyViewer.UI.Forms.AddInstanceForm();
			if (addInstanceForm.ShowDialog() == DialogResult.OK)
			{
				if (this.addInstanceNode != null)
				{
					this.treeList.Nodes.Remove(this.addInstanceNode);
				}
				TreeListNode treeListNode;
				this.AppendInstanceNode(addInstanceForm.InstanceName, null, out treeListNode);
				treeListNode.HasChildren = true;
				this.AppendAddInstanceNode();
				this.treeList.MakeNodeVisible(treeListNode);
				this.treeList.FocusedNode = treeListNode;
				this.treeList.FocusedColumn = this.colName;
			}
			addInstanceForm.Dispose();
		}

		/// <summary>
		/// Clears hasLoginPrompt on every database row of every server.
		/// </summary>
		private void UnCheckAllDatabaseNodes()
		{
			foreach (object serverRow in this.treeList.Nodes)
			{
				foreach (object databaseRow in ((TreeListNode)serverRow).Nodes)
				{
					(((TreeListNode)databaseRow).GetValue(0) as DatabaseNode).hasLoginPrompt = false;
				}
			}
			this.treeList.InvalidateNodes();
		}

		private void OnSelectionChanged()
		{
			if (this.SelectionChanged != null)
			{
				this.SelectionChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Cancels editing of the user name and password cells on rows that use Windows
		/// authentication.
		/// </summary>
		private void treeList_ShowingEditor(object sender, CancelEventArgs e)
		{
			if (this.treeList.FocusedColumn == this.colUserName || this.treeList.FocusedColumn == this.colPassword)
			{
				ConnectableNode credentialsNode = this.treeList.FocusedNode.GetValue(0) as ConnectableNode;
				if (credentialsNode.useWindowsAuth)
				{
					e.Cancel = true;
				}
			}
		}

		private void treeList_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
		{
		}

		/// <summary>
		/// Repaints both rows because focus changes both the focus rectangle and whether failed
		/// user names are drawn.
		/// </summary>
		private void treeList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
		{
			this.treeList.InvalidateNode(e.OldNode);
			this.treeList.InvalidateNode(e.Node);
		}

		private void windowsAuthItem_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (this.treeList.FocusedNode == null)
			{
				return;
			}
			// "0" selects Windows authentication, which reconnects at once. The refresh that
			// follows then collapses a server row and reopens the editor.
			this.AssigncolUserNameOrcolPassword(this.treeList.FocusedNode, this.colLogin, 0.ToString());
			this.RefreshDatabasesAfterLoginChange(this.treeList.FocusedNode);
		}

		private void sqlServerAuthItem_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (this.treeList.FocusedNode == null)
			{
				return;
			}
			// "1" selects SQL Server authentication. The assignment returns before reconnecting,
			// and the queued refresh opens the credential editor.
			this.AssigncolUserNameOrcolPassword(this.treeList.FocusedNode, this.colLogin, 1.ToString());
			this.RefreshDatabasesAfterLoginChange(this.treeList.FocusedNode);
		}

		/// <summary>
		/// Creates the tree with columns in the order name, login, user name and password. The name
		/// and login columns are read-only, and the login column is fixed at 30 pixels. The user
		/// name and password columns use button editors, and the password editor masks with '*'. If
		/// creating the BarManager throws ArithmeticException, the floating-point precision is
		/// reset and creation is tried once more.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new global::System.ComponentModel.Container();
			global::System.Resources.ResourceManager resources = new global::System.Resources.ResourceManager(typeof(DatabaseSelectControl));
			this.treeList = new SafeTreeList();
			this.colName = new global::DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.colLogin = new global::DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.colUserName = new global::DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.riUserNameButtonEdit = new global::DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
			this.colPassword = new global::DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.riPasswordButtonEdit = new global::DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
			this.riLoginImageComboEdit = new global::DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
			this.loginImageList = new global::System.Windows.Forms.ImageList(this.components);
			this.treeImageList = new global::System.Windows.Forms.ImageList(this.components);
			this.stateImageList = new global::System.Windows.Forms.ImageList(this.components);
			this.toolTip = new global::System.Windows.Forms.ToolTip(this.components);
			try
			{
				this.barManager = new global::DevExpress.XtraBars.BarManager();
			}
			catch (ArithmeticException)
			{
				NativeMethods.ResetFloatingPointPrecision(DatabaseSelectControl.resourceStrings["ResetFPUFailed"]);
				this.barManager = new global::DevExpress.XtraBars.BarManager();
			}
			this.barDockControlTop = new global::DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new global::DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new global::DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new global::DevExpress.XtraBars.BarDockControl();
			this.spinnyThing = new global::System.Windows.Forms.PictureBox();
			((global::System.ComponentModel.ISupportInitialize)this.treeList).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)this.riUserNameButtonEdit).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)this.riPasswordButtonEdit).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)this.riLoginImageComboEdit).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)this.barManager).BeginInit();
			base.SuspendLayout();
			this.treeList.Columns.AddRange(new global::DevExpress.XtraTreeList.Columns.TreeListColumn[]
			{
				this.colName,
				this.colLogin,
				this.colUserName,
				this.colPassword
			});
			this.treeList.Cursor = global::System.Windows.Forms.Cursors.Arrow;
			this.treeList.Dock = global::System.Windows.Forms.DockStyle.Fill;
			this.treeList.Location = new global::System.Drawing.Point(0, 0);
			this.treeList.Name = "treeList";
			this.treeList.OptionsNavigation.EnterMovesNextColumn = true;
			this.treeList.OptionsBehavior.ResizeNodes = false;
			this.treeList.OptionsBehavior.ShowToolTips = false;
			this.treeList.OptionsNavigation.UseTabKey = true;
			this.treeList.OptionsMenu.EnableColumnMenu = false;
			this.treeList.OptionsMenu.EnableFooterMenu = false;
			this.treeList.OptionsView.AutoWidth = false;
			this.treeList.OptionsView.ShowIndicator = false;
			this.treeList.OptionsView.ShowVertLines = false;
			this.treeList.RepositoryItems.AddRange(new global::DevExpress.XtraEditors.Repository.RepositoryItem[]
			{
				this.riUserNameButtonEdit,
				this.riPasswordButtonEdit,
				this.riLoginImageComboEdit
			});
			this.treeList.SelectImageList = this.treeImageList;
			this.treeList.ShowButtonMode = global::DevExpress.XtraTreeList.ShowButtonModeEnum.ShowForFocusedCell;
			this.treeList.Size = new global::System.Drawing.Size(648, 422);
			this.treeList.TabIndex = 3;
			this.treeList.GetNodeDisplayValue += this.treeList_GetNodeDisplayValue;
			this.treeList.CustomNodeCellEdit += this.treeList_CustomNodeCellEdit;
			this.treeList.DoubleClick += this.treeList_DoubleClick;
			this.treeList.MouseHover += this.treeList_MouseHover;
			this.treeList.CellValueChanged += this.treeList_CellValueChanged;
			this.treeList.FocusedNodeChanged += this.treeList_FocusedNodeChanged;
			this.treeList.MouseMove += this.treeList_MouseMove;
			this.treeList.MouseEnter += this.treeList_MouseEnter;
			this.treeList.ShowingEditor += this.treeList_ShowingEditor;
			this.treeList.CustomDrawNodeCell += this.treeList_CustomDrawNodeCell;
			this.treeList.Click += this.treeList_Click;
			this.colName.Caption = "colName";
			this.colName.FieldName = "colName";
			this.colName.Name = "colName";
			this.colName.OptionsColumn.AllowEdit = false;
			this.colName.OptionsColumn.AllowMove = false;
			this.colName.OptionsColumn.AllowMoveToCustomizationForm = false;
			this.colName.OptionsColumn.AllowSort = false;
			this.colName.OptionsColumn.ReadOnly = true;
			this.colName.OptionsColumn.ShowInCustomizationForm = false;
			this.colName.VisibleIndex = 0;
			this.colLogin.Name = "colLogin";
			this.colLogin.OptionsColumn.AllowEdit = false;
			this.colLogin.OptionsColumn.AllowMove = false;
			this.colLogin.OptionsColumn.AllowMoveToCustomizationForm = false;
			this.colLogin.OptionsColumn.AllowSize = false;
			this.colLogin.OptionsColumn.AllowSort = false;
			this.colLogin.OptionsColumn.FixedWidth = true;
			this.colLogin.OptionsColumn.ReadOnly = true;
			this.colLogin.OptionsColumn.ShowInCustomizationForm = false;
			this.colLogin.VisibleIndex = 1;
			this.colLogin.Width = 30;
			this.colUserName.Caption = "colUserName";
			this.colUserName.ColumnEdit = this.riUserNameButtonEdit;
			this.colUserName.FieldName = "colUserName";
			this.colUserName.Name = "colUserName";
			this.colUserName.OptionsColumn.AllowMove = false;
			this.colUserName.OptionsColumn.AllowMoveToCustomizationForm = false;
			this.colUserName.OptionsColumn.AllowSort = false;
			this.colUserName.OptionsColumn.ShowInCustomizationForm = false;
			this.colUserName.VisibleIndex = 2;
			this.riUserNameButtonEdit.AutoHeight = false;
			this.riUserNameButtonEdit.BorderStyle = global::DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
			this.riUserNameButtonEdit.Name = "riUserNameButtonEdit";
			this.riUserNameButtonEdit.Enter += this.riUserNameButtonEdit_Enter;
			this.riUserNameButtonEdit.ButtonClick += this.riUserNameButtonEdit_ButtonClick;
			this.riUserNameButtonEdit.MouseWheel += this.riUserNameButtonEdit_MouseWheel;
			this.colPassword.Caption = "colPassword";
			this.colPassword.ColumnEdit = this.riPasswordButtonEdit;
			this.colPassword.FieldName = "colPassword";
			this.colPassword.Name = "colPassword";
			this.colPassword.OptionsColumn.AllowMove = false;
			this.colPassword.OptionsColumn.AllowMoveToCustomizationForm = false;
			this.colPassword.OptionsColumn.AllowSort = false;
			this.colPassword.OptionsColumn.ShowInCustomizationForm = false;
			this.colPassword.VisibleIndex = 3;
			this.riPasswordButtonEdit.AutoHeight = false;
			this.riPasswordButtonEdit.BorderStyle = global::DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
			this.riPasswordButtonEdit.Name = "riPasswordButtonEdit";
			this.riPasswordButtonEdit.PasswordChar = '*';
			this.riPasswordButtonEdit.KeyDown += this.riPasswordButtonEdit_KeyDown;
			this.riPasswordButtonEdit.MouseWheel += this.riPasswordButtonEdit_MouseWheel;
			this.riLoginImageComboEdit.AutoHeight = false;
			this.riLoginImageComboEdit.GlyphAlignment = global::DevExpress.Utils.HorzAlignment.Center;
			this.riLoginImageComboEdit.ImmediatePopup = true;
			this.riLoginImageComboEdit.Items.AddRange(new object[]
			{
				new global::DevExpress.XtraEditors.Controls.ImageComboBoxItem("loginWindowsAuthentication", 0, 0),
				new global::DevExpress.XtraEditors.Controls.ImageComboBoxItem("loginSQLServerAuthentication", 1, 1)
			});
			this.riLoginImageComboEdit.Name = "riLoginImageComboEdit";
			this.riLoginImageComboEdit.SmallImages = this.loginImageList;
			this.loginImageList.ImageSize = new global::System.Drawing.Size(16, 16);
			this.loginImageList.ImageStream = (global::System.Windows.Forms.ImageListStreamer)resources.GetObject("loginImageList.ImageStream");
			this.loginImageList.TransparentColor = global::System.Drawing.Color.Transparent;
			this.treeImageList.ImageSize = new global::System.Drawing.Size(16, 16);
			this.treeImageList.ImageStream = (global::System.Windows.Forms.ImageListStreamer)resources.GetObject("treeImageList.ImageStream");
			this.treeImageList.TransparentColor = global::System.Drawing.Color.Red;
			this.stateImageList.ImageSize = new global::System.Drawing.Size(16, 16);
			this.stateImageList.ImageStream = (global::System.Windows.Forms.ImageListStreamer)resources.GetObject("stateImageList.ImageStream");
			this.stateImageList.TransparentColor = global::System.Drawing.Color.Red;
			this.barManager.DockControls.Add(this.barDockControlTop);
			this.barManager.DockControls.Add(this.barDockControlBottom);
			this.barManager.DockControls.Add(this.barDockControlLeft);
			this.barManager.DockControls.Add(this.barDockControlRight);
			this.barManager.Form = this;
			this.barManager.MaxItemId = 0;
			this.spinnyThing.BackColor = global::System.Drawing.SystemColors.Window;
			this.spinnyThing.Image = (global::System.Drawing.Image)resources.GetObject("spinnyThing.Image");
			this.spinnyThing.Location = new global::System.Drawing.Point(24, 32);
			this.spinnyThing.Name = "spinnyThing";
			this.spinnyThing.Size = new global::System.Drawing.Size(24, 24);
			this.spinnyThing.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.spinnyThing.TabIndex = 4;
			this.spinnyThing.TabStop = false;
			base.Controls.Add(this.spinnyThing);
			base.Controls.Add(this.treeList);
			base.Controls.Add(this.barDockControlLeft);
			base.Controls.Add(this.barDockControlRight);
			base.Controls.Add(this.barDockControlBottom);
			base.Controls.Add(this.barDockControlTop);
			base.Name = "DatabaseSelectControl";
			base.Size = new global::System.Drawing.Size(648, 422);
			((global::System.ComponentModel.ISupportInitialize)this.treeList).EndInit();
			((global::System.ComponentModel.ISupportInitialize)this.riUserNameButtonEdit).EndInit();
			((global::System.ComponentModel.ISupportInitialize)this.riPasswordButtonEdit).EndInit();
			((global::System.ComponentModel.ISupportInitialize)this.riLoginImageComboEdit).EndInit();
			((global::System.ComponentModel.ISupportInitialize)this.barManager).EndInit();
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Cancels the edit and scrolls by three rows instead of letting the editor take the wheel.
		/// A negative Delta, such as -120, moves the top row down by three, up to
		/// VisibleNodesCount; a positive Delta moves it up by three, down to 0.
		/// </summary>
		private void riUserNameButtonEdit_MouseWheel(object sender, MouseEventArgs e)
		{
			this.treeList.CancelCurrentEdit();
			int scrollDown = 0 - e.Delta;
			if (scrollDown > 0)
			{
				this.treeList.TopVisibleNodeIndex = Math.Min(this.treeList.VisibleNodesCount, this.treeList.TopVisibleNodeIndex + 3);
				return;
			}
			if (scrollDown < 0)
			{
				this.treeList.TopVisibleNodeIndex = Math.Max(0, this.treeList.TopVisibleNodeIndex - 3);
			}
		}

		private void riPasswordButtonEdit_MouseWheel(object sender, MouseEventArgs e)
		{
			this.treeList.CancelCurrentEdit();
			int scrollDown = 0 - e.Delta;
			if (scrollDown > 0)
			{
				this.treeList.TopVisibleNodeIndex = Math.Min(this.treeList.VisibleNodesCount, this.treeList.TopVisibleNodeIndex + 3);
				return;
			}
			if (scrollDown < 0)
			{
				this.treeList.TopVisibleNodeIndex = Math.Max(0, this.treeList.TopVisibleNodeIndex - 3);
			}
		}

		/// <summary>
		/// Relays a node's busy notification as this control's BeginBusy event, with the control as
		/// sender.
		/// </summary>
		private void SetInstanceNodeBeginBusy(object sender, EventArgs e)
		{
			if (this.BeginBusy != null)
			{
				this.BeginBusy(this, e);
			}
		}

		private void SetInstanceEndBusy(object sender, EventArgs e)
		{
			if (this.EndBusy != null)
			{
				this.EndBusy(this, e);
			}
		}

		private void treeList_MouseEnter(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Scrolls to the last child first and then to the parent, so the expanded row stays on
		/// screen while showing as many children as fit.
		/// </summary>
		private void treeList_AfterExpand(object sender, NodeEventArgs e)
		{
			if (e.Node.Nodes.Count > 0)
			{
				this.treeList.MakeNodeVisible(e.Node.Nodes.LastNode);
			}
			this.treeList.MakeNodeVisible(e.Node);
		}

		/// <summary>
		/// Space and Enter act like a click on the focused cell. Tab leaves the control for the
		/// next control, or the previous one with Shift held, instead of moving between cells.
		/// </summary>
		private void treeList_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Space || e.KeyCode == Keys.Return || e.KeyCode == Keys.Return)
			{
				this.ProcessMouse(this.treeList.FocusedNode, this.treeList.FocusedColumn);
			}
			if (e.KeyCode == Keys.Tab)
			{
				if (!e.Shift)
				{
					this.TopLevelControl.SelectNextControl(this, true, true, true, true);
					return;
				}
				this.TopLevelControl.SelectNextControl(this, false, true, true, true);
			}
		}

		private void DatabaseSelectControl_GotFocus(object sender, EventArgs e)
		{
		}

		private void treeList_AfterCollapse(object sender, NodeEventArgs e)
		{
			if (e.Node != null)
			{
				this.treeList.FocusedNode = e.Node;
				this.treeList.MakeNodeVisible(e.Node);
			}
		}

		/// <summary>
		/// Throws if Project is unset. SQLServerInstances.Init runs once per process, because the
		/// flag is static and shared by every instance of this control. Saved credential instances
		/// that were not discovered are added once each, in their saved order, after the discovered
		/// ones.
		/// </summary>
		public void LoadInstances(bool forceRefresh)
		{
			if (this.Project == null)
			{
				throw new InvalidOperationException("DatabaseSelectControl.Project:NullReference");
			}
			this.treeList.BeginUnboundLoad();
			this.treeList.ClearNodes();
			if (!DatabaseSelectControl.instancesInitialised)
			{
				DatabaseSelectControl.instancesInitialised = true;
				SQLServerInstances.Init();
			}
			string[] available = SQLServerInstances.GetAvailable(forceRefresh);
			foreach (string text in available)
			{
				TreeListNode treeListNode;
				this.AppendInstanceNode(text, null, out treeListNode);
				treeListNode.HasChildren = true;
			}
			ArrayList appendedInstances = new ArrayList();
			foreach (ILoginCredentials credentials in this.Project.LoginCredentials)
			{
				bool discovered = false;
				foreach (string instance in available)
				{
					if (instance == credentials.Instance)
					{
						discovered = true;
						break;
					}
				}
				if (!discovered && !appendedInstances.Contains(credentials.Instance))
				{
					appendedInstances.Add(credentials.Instance);
					TreeListNode treeListNode2;
					this.AppendInstanceNode(credentials.Instance, null, out treeListNode2);
					treeListNode2.HasChildren = true;
				}
			}
			this.AppendAddInstanceNode();
			this.treeList.EndUnboundLoad();
		}

		/// <summary>
		/// Creates a top-level server row. The parentNode argument is not read. Credentials with an
		/// empty Database for this instance set the server's authentication and login; if several
		/// match, the last one wins.
		/// </summary>
		[DoNotCaptureVariables]
		private ServerNode AppendInstanceNode(string instanceName, TreeListNode parentNode, out TreeListNode node)
		{
			ServerNode instanceNode = new ServerNode(instanceName);
			node = this.treeList.AppendNode(new object[]
			{
				instanceNode
			}, null);
			instanceNode.treeNode = node;
			node.ImageIndex = 0;
			node.SelectImageIndex = node.ImageIndex;
			instanceNode.BeginBusy += this.SetInstanceNodeBeginBusy;
			instanceNode.EndBusy += this.SetInstanceEndBusy;
			foreach (ILoginCredentials credentials in this.Project.LoginCredentials)
			{
				if (credentials.Instance == instanceNode.name && credentials.Database == string.Empty)
				{
					instanceNode.useWindowsAuth = credentials.UseIntegratedSecurity;
					instanceNode.userName = credentials.UserName;
					instanceNode.password = credentials.Password;
				}
			}
			return instanceNode;
		}

		private void AppendAddInstanceNode()
		{
			// Keeps the row in addInstanceNode so AddInstanceNode can remove it later and
			// re-append it after a new instance.
			this.AppendInstanceNode(NewInstanceNodeName, null, out this.addInstanceNode);
			this.addInstanceNode.ImageIndex = 2;
			this.addInstanceNode.SelectImageIndex = this.addInstanceNode.ImageIndex;
		}

		/// <summary>
		/// A server that is already connected expands with its existing children. Otherwise the
		/// server connects first and gets one database row per database name, each taking matching
		/// saved credentials. A server with no databases cannot expand.
		/// </summary>
		private void treeList_BeforeExpand(object sender, BeforeExpandEventArgs e)
		{
			ServerNode instanceNode = e.Node.GetValue(0) as ServerNode;
			if (instanceNode == null)
			{
				return;
			}
			if (instanceNode.status == ConnectableNode.ConnectStatus.Connected)
			{
				return;
			}
			e.Node.HasChildren = true;
			this.Cursor = Cursors.WaitCursor;
			try
			{
				e.CanExpand = true;
				instanceNode.Connect(this.spinnyThing);
				if (instanceNode.status == ConnectableNode.ConnectStatus.Connected)
				{
					if (instanceNode.databaseNames.Length == 0)
					{
						e.CanExpand = false;
						e.Node.HasChildren = false;
					}
					foreach (string databaseName in instanceNode.databaseNames)
					{
						DatabaseNode databaseNode = new DatabaseNode(databaseName);
						TreeListNode treeListNode = this.treeList.AppendNode(new object[]
						{
							databaseNode
						}, e.Node);
						databaseNode.treeNode = treeListNode;
						treeListNode.ImageIndex = 1;
						treeListNode.SelectImageIndex = treeListNode.ImageIndex;
						databaseNode.BeginBusy += this.SetInstanceNodeBeginBusy;
						databaseNode.EndBusy += this.SetInstanceEndBusy;
						foreach (ILoginCredentials credentials in this.Project.LoginCredentials)
						{
							if (credentials.Instance == instanceNode.name && credentials.Database == databaseName)
							{
								databaseNode.useWindowsAuth = credentials.UseIntegratedSecurity;
								databaseNode.userName = credentials.UserName;
								databaseNode.password = credentials.Password;
							}
						}
					}
				}
				else if (instanceNode.status == ConnectableNode.ConnectStatus.Failed && (instanceNode.LastConnectException == null || !(instanceNode.LastConnectException is UnsupportedVersionException)))
				{
					if (instanceNode.useWindowsAuth)
					{
						instanceNode.useWindowsAuth = false;
					}
					this.treeList.FocusedNode = e.Node;
					this.treeList.FocusedColumn = this.colUserName;
					this.treeList.InvalidateNode(e.Node);
					this.RefreshDatabasesAfterLoginChange(e.Node);
				}
			}
			catch (ConcurrentConnectException)
			{
			}
			finally
			{
				this.Cursor = Cursors.Arrow;
			}
			// Set after every expand attempt so that clicks within the next half second, such as
			// the rest of a double click, do not toggle the row again.
			this.suppressClickUntil = DateTime.Now.AddSeconds(0.5);
		}

		/// <summary>
		/// BeginInvoke queues the work on the tree list's UI thread to run after the current event
		/// has finished, so the collapse does not happen inside an expand or a menu click.
		/// </summary>
		private void RefreshDatabasesAfterLoginChange(TreeListNode nodeInstance)
		{
			this.treeList.BeginInvoke(new WaitCallback(this.RefreshDatabasesAfterLoginChangeThreadEntryPoint), nodeInstance);
		}

		private void RefreshDatabasesAfterLoginChangeThreadEntryPoint(object state)
		{
			TreeListNode treeListNode = state as TreeListNode;
			if (treeListNode.GetValue(0) is ServerNode)
			{
				treeListNode.HasChildren = true;
				treeListNode.Expanded = false;
			}
			this.treeList.ShowEditor();
		}

		/// <summary>
		/// Rebuilds the collection in place. Each server using SQL Server authentication gets an
		/// entry with an empty database. Servers never expanded, which have no child rows, keep
		/// their previously saved database entries. Expanded servers contribute only their selected
		/// databases.
		/// </summary>
		[DoNotCaptureVariables]
		public void CopyDatabasesTo(ILoginCollection logins)
		{
			ArrayList selectedDatabases = new ArrayList();
			foreach (object entry in logins)
			{
				ILoginCredentials item = (ILoginCredentials)entry;
				selectedDatabases.Add(item);
			}
			logins.Clear();
			foreach (object serverRow in this.treeList.Nodes)
			{
				TreeListNode treeListNode = (TreeListNode)serverRow;
				ServerNode instanceNode = treeListNode.GetValue(0) as ServerNode;
				if (instanceNode != null)
				{
					if (!instanceNode.useWindowsAuth)
					{
						logins.Add(instanceNode.name, string.Empty, instanceNode.useWindowsAuth, instanceNode.userName, instanceNode.password, instanceNode.isExpanded);
					}
					if (treeListNode.Nodes.Count == 0)
					{
						foreach (object saved in selectedDatabases)
						{
							ILoginCredentials credentials = (ILoginCredentials)saved;
							if (credentials.Instance == instanceNode.name && credentials.Database != string.Empty)
							{
								logins.Add(credentials);
							}
						}
					}
					else
					{
						foreach (object databaseRow in treeListNode.Nodes)
						{
							DatabaseNode databaseNode = ((TreeListNode)databaseRow).GetValue(0) as DatabaseNode;
							if (databaseNode != null && databaseNode.hasLoginPrompt)
							{
								logins.Add(instanceNode.name, databaseNode.name, databaseNode.useWindowsAuth, databaseNode.userName, databaseNode.password, databaseNode.hasLoginPrompt);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds a new list from the tree alone. It includes databases that are selected or that
		/// use SQL Server authentication. Unlike CopyDatabasesTo, it keeps no saved entries for
		/// unexpanded servers.
		/// </summary>
		public ILoginCollection BuildDatabaseSelection()
		{
			LoginList loginList = new LoginList();
			foreach (object serverRow in this.treeList.Nodes)
			{
				TreeListNode treeListNode = (TreeListNode)serverRow;
				ServerNode instanceNode = treeListNode.GetValue(0) as ServerNode;
				if (instanceNode != null)
				{
					if (!instanceNode.useWindowsAuth)
					{
						loginList.Add(instanceNode.name, string.Empty, instanceNode.useWindowsAuth, instanceNode.userName, instanceNode.password, instanceNode.isExpanded);
					}
					if (treeListNode.Nodes.Count != 0)
					{
						foreach (object databaseRow in treeListNode.Nodes)
						{
							DatabaseNode databaseNode = ((TreeListNode)databaseRow).GetValue(0) as DatabaseNode;
							if (databaseNode != null && (databaseNode.hasLoginPrompt || !databaseNode.useWindowsAuth))
							{
								loginList.Add(instanceNode.name, databaseNode.name, databaseNode.useWindowsAuth, databaseNode.userName, databaseNode.password, databaseNode.hasLoginPrompt);
							}
						}
					}
				}
			}
			return loginList;
		}

		public void ReloadFromProject()
		{
			// Writes the tree's current state into the project's own credentials collection.
			this.CopyDatabasesTo(this.Project.LoginCredentials);
		}

		/// <summary>
		/// The collection starts empty, so unexpanded servers contribute no databases to it.
		/// </summary>
		public ILoginCollection Databases
		{
			get
			{
				ProjectLogins projectLogins = new ProjectLogins();
				this.CopyDatabasesTo(projectLogins);
				return projectLogins;
			}
		}

		/// <summary>
		/// Sentinel name marking the "add instance" pseudo-row; drawing, clicks and the login
		/// column all test against it.
		/// </summary>
		private const string NewInstanceNodeName = "{{{!NewInstance!}}}";

		private static readonly ResourceStrings resourceStrings = AppHost.CreateResourceStrings("Controls.DatabaseSelectControl");

		private static bool instancesInitialised;

		private string toolTipText = string.Empty;

		/// <summary>
		/// Clicks before this time are ignored; DateTime.MinValue means no suppression.
		/// </summary>
		public DateTime suppressClickUntil = DateTime.MinValue;

		private BarDockControl barDockControlBottom;

		private BarDockControl barDockControlLeft;

		private BarDockControl barDockControlRight;

		private BarDockControl barDockControlTop;

		private BarManager barManager;

		private TreeListColumn colLogin;

		private TreeListColumn colName;

		private TreeListColumn colPassword;

		private TreeListColumn colUserName;

		private IContainer components;

		private ImageList loginImageList;

		private PopupMenu loginPopupMenu;

		private BarCheckItem sqlServerAuthItem;

		private BarCheckItem windowsAuthItem;

		private TreeListNode toolTipNode;

		/// <summary>
		/// The current new-instance row, kept so it can be moved to the end when instances are
		/// added.
		/// </summary>
		private TreeListNode addInstanceNode;

		private RepositoryItemImageComboBox riLoginImageComboEdit;

		private RepositoryItemButtonEdit riPasswordButtonEdit;

		private RepositoryItemButtonEdit riUserNameButtonEdit;

		private PictureBox spinnyThing;

		private ImageList stateImageList;

		private ToolTip toolTip;

		private ImageList treeImageList;

		private SafeTreeList treeList;

		private Project2 project;
	}
}
