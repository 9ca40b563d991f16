/*
 * A dialog for choosing which SQL Server instances and databases a project stores login
 * credentials for, shown in a two-level tree of servers and their databases. On load, each
 * available instance becomes a root node and takes any server-level credentials saved in the
 * project. Expanding a server connects to it and adds one child node per database, ticking those
 * the project already lists. Edits and state-image clicks change the node items, and
 * SyncNodeToItem recomputes each node's state image, which also drives cell colours and tooltips.
 * Save or Compare Now rebuilds the project's credential list from the tree, and ShowEditDialog
 * then saves the project.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.Util;
using App.Core;
using App.Dependencies;
using DatabaseConnection;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace App.ProjectDialogs
{
	internal class EditProjectForm : System.Windows.Forms.Form 
	{
		/// <summary>
		/// Values are indices into the state image list imageList2, read back from StateImageIndex
		/// to choose cell colours and tooltip text.
		/// </summary>
		private const int LoginCredentialValid = -1;
		private const int LoginCredentialNone = 0;
		private const int LoginCredentialAll = 1;
		private const int LoginCredentialPartial = 2;
		private const int LoginCredentialFailure = 3;
		private const int LoginCredentialLoginFailure = 3;

		// tree images
		//
		private const int IMAGE_INDEX_SQLSERVER = 0;
		/// <summary>
		/// Indices into imageList1, the tree's select image list, for server and database node
		/// icons.
		/// </summary>
		private const int IMAGE_INDEX_DATABASE = 1;
		
		private String m_sLastToolTipText = String.Empty;
		private Hashtable m_hashTooltipStrings = new Hashtable();

		/// <summary>
		/// Static, so every instance of the form reads the same resource strings.
		/// </summary>
		private static readonly ResourceStrings msgBoxStrings = AppHost.CreateResourceStrings("Projects.EditProjectForm");
		/// <summary>
		/// Static, so SQLServerInstances.Init runs once per process and not once per dialog opened.
		/// </summary>
		private static bool m_sbAvailableInitialised = false;

		/// <summary>
		/// The BeforeExpand handler is attached here because the designer code does not register
		/// it; without it, expanding a server would never load its databases.
		/// </summary>
		public EditProjectForm()
		{
            InitializeComponent();

			this.SetUpResources();
			
            this.treeList.BeforeExpand += new DevExpress.XtraTreeList.BeforeExpandEventHandler(this.treeList_BeforeExpand);

			// With no open project there is nothing to edit, so the dialog ends as cancelled.
			if (AppHost.Project == null)
			{
				this.DialogResult = DialogResult.Cancel;
				this.Close();
			}
		}

        private Project2 m_Project;

        public Project2 Project
		{
			get => this.m_Project;
            set => this.m_Project = value;
        }

        /// <summary>
        /// Retry is the Compare Now result, so both it and OK persist the project; the dialog has
        /// already written its changes into the project object, which is why saving works after the
        /// form is disposed.
        /// </summary>
        public static DialogResult ShowEditDialog(Form parent, Project2 project)
		{
			EditProjectForm dlg = new EditProjectForm();
			dlg.Icon	= parent.Icon;
			dlg.Project = project;
			DialogResult dlgResult = dlg.ShowDialog(parent);
			dlg.Dispose();

			if ((dlgResult == DialogResult.OK) || (dlgResult == DialogResult.Retry))
			{
				project.Save();
				project.SaveToDisk();
			}

			return dlgResult;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) components.Dispose();
			base.Dispose(disposing);
		}

		private void SetUpResources()
		{
			// The caption resource holds a format placeholder that takes the application name.
			Text = string.Format(msgBoxStrings["Caption"], AppHost.ApplicationName);
			colName.Caption = msgBoxStrings["colName"];
			colUserName.Caption = msgBoxStrings["colUserName"];
			colPassword.Caption = msgBoxStrings["colPassword"];
			btnOptions.Text = msgBoxStrings["btnOptions"];
			btnRefresh.Text = msgBoxStrings["btnRefresh"];
			btnSave.Text = msgBoxStrings["btnSave"];
			btnCompareNow.Text = msgBoxStrings["btnCompareNow"];
			btnCancel.Text = msgBoxStrings["btnCancel"];
		}

		[DoNotCaptureVariables]
		private void UpdateSettingsMatching()
		{
			// The project's credentials are copied before Clear, because servers that were never
			// expanded have no database nodes and their saved entries must be taken from this
			// copy.
			ArrayList aWasInTreeButNowJustInLogins = new ArrayList();
			foreach (ILoginCredentials oIntegratedLogin in Project.LoginCredentials)
			{
				aWasInTreeButNowJustInLogins.Add(oIntegratedLogin);
			}
			Project.LoginCredentials.Clear();

			foreach (TreeListNode instanceNode in this.treeList.Nodes)
			{
				ServerConnector instanceTreeItem = instanceNode.GetValue(0) as ServerConnector;
				if (instanceTreeItem != null)
				{
					// A server-level entry, with an empty database name, is stored only when the
					// server uses explicit credentials.
					if (!instanceTreeItem.UseIntegratedSecurity) 
						Project.LoginCredentials.Add(instanceTreeItem.Name, string.Empty, instanceTreeItem.UseIntegratedSecurity, instanceTreeItem.Password, instanceTreeItem.UserName, instanceTreeItem.LoadSystemDatabases);

					// An unexpanded server carries over every saved credential for its name
					// unchanged, since the tree holds nothing newer for it.
					if (instanceNode.Nodes.Count == 0)
					{
						foreach (ILoginCredentials oIntegratedLogin in aWasInTreeButNowJustInLogins)
						{
							if (oIntegratedLogin.Instance == instanceTreeItem.Name)
								Project.LoginCredentials.Add(oIntegratedLogin);
						}
						continue;
					}

					foreach (TreeListNode dbNode in instanceNode.Nodes)
					{
						ConnectionNode dbTreeItem = dbNode.GetValue(0) as ConnectionNode;
						// Only ticked databases are kept, so unticking a database drops its entry
						// from the project.
						if ((dbTreeItem != null) && dbTreeItem.Connected)
							Project.LoginCredentials.Add(instanceTreeItem.Name, dbTreeItem.Name, dbTreeItem.UseIntegratedSecurity, dbTreeItem.Password, dbTreeItem.UserName, dbTreeItem.Connected);
					}
				}
			}
		}

		private void btnCompareNow_Click(object sender, System.EventArgs e)
		{
            this.UpdateSettingsMatching();
            this.DialogResult = DialogResult.Retry;
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
            this.UpdateSettingsMatching();
            this.DialogResult = DialogResult.OK;
		}

		private void btnRefresh_Click(object sender, System.EventArgs e)
		{
            this.LoadSQLServerInstances(true);
		}

		[DoNotCaptureVariables]
		private void treeList_GetNodeDisplayValue(object sender, GetNodeDisplayValueEventArgs e)
		{
			ConnectionSettings item = e.Node.GetValue(0) as ConnectionSettings;

			// Cleared first so nodes without a ConnectionSettings item show blank cells; the
			// column-to-field mapping matches UpdateItemWithColValue.
			e.Value = string.Empty;
			if (item != null)
			{
				if (e.Column == colName)
				{
					e.Value = item.Name;
				}
				else if (e.Column == colUserName)
				{
					e.Value = item.Password;
				}
				else if (e.Column == colPassword)
				{
					e.Value = item.UserName;
				}
			}
		}

		private void treeList_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			this.UpdateItemWithColValue(e.Node, e.Column, e.Value as string);
		}

		[DoNotCaptureVariables]
		private void UpdateItemWithColValue(TreeListNode node, TreeListColumn column, string value)
		{
			ConnectionSettings item = node.GetValue(0) as ConnectionSettings;
			if (item != null)
			{
				if (column == colUserName)
				{
					// Each credential cell writes the same field that GetNodeDisplayValue reads
					// for that column, so an edit shows back in the cell it was typed into.
					item.Password = (value != null) ? value : string.Empty;
				}
				else if (column == colPassword)
				{
					item.UserName = (value != null) ? value : string.Empty;
				}

				// Integrated security is derived, not chosen: both fields empty means Windows
				// login. Typing "sa" into the user-name column sets lengths 2 and 0, which turns
				// integrated security off.
				item.UseIntegratedSecurity = ((item.Password.Length == 0) && (item.UserName.Length == 0));
			}

			treeList.Refresh();
			if (item is ServerConnector)
			{
                // A server whose credentials changed is collapsed with its databases discarded,
                // then reset and re-expanded, so BeforeExpand can reload the database list with
                // the new login when Reset returns the server to the disconnected state.
                node.ExpandAll();
                node.Nodes.Clear();
                node.HasChildren = true;
                node.Expanded = false;

				((ServerConnector) item).Reset();
				this.SyncNodeToItem(node);
                node.Expanded = true;
			}
			else if (item is ConnectionNode)
			{
				ConnectionNode db = (ConnectionNode) item;

                // A database that fails a test with its new credentials is unticked, then the
                // parent is synced so the server's all, partial or none image follows.
                if (!db.TestConnection())
                    db.Connected = false;
                this.SyncNodeToItem(node.ParentNode);
			}
		}

		[DoNotCaptureVariables]
		private void riUserNameButtonEdit_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			// set the focus to the name column and clear out the name and password fields
			ConnectionSettings item = treeList.FocusedNode.GetValue(0) as ConnectionSettings;
            if (item != null)
			{
                item.UseIntegratedSecurity = true;
                item.Password = string.Empty;
                item.UserName = string.Empty;
			}

            // Cancelling the edit discards the editor's text so the cleared fields are not written
            // back through CellValueChanged.
            this.treeList.CancelCurrentEdit();
			this.treeList.HideEditor();
            treeList.FocusedColumn = this.colName;
			treeList.Refresh();
		}

		private void treeList_StateImageClick(object sender, NodeClickEventArgs e)
		{
			ServerConnector instance = e.Node.GetValue(0) as ServerConnector;
			ConnectionNode database = e.Node.GetValue(0) as ConnectionNode;
			if (instance != null) // instance node
			{
				// Expanding first raises BeforeExpand, which loads the databases; if expansion is
				// refused, no children are toggled.
				if (!e.Node.Expanded)
				{
					e.Node.ExpandAll();
				}

				if (e.Node.Expanded)
				{
					foreach (TreeListNode item in e.Node.Nodes)
					{
						ConnectionNode dbItem = item.GetValue(0) as ConnectionNode;

						// Acts as a toggle for the whole server: a fully ticked server unticks all
						// databases, any other state ticks all of them without testing each
						// connection.
						if (e.Node.StateImageIndex == LoginCredentialAll)
						{
							dbItem.Connected = false;
						}
						else
						{
							dbItem.Connected = true;
						}
					}
				}
			}
			else if (database != null) // database node
			{
				// Ticking one database requires a successful test connection; unticking always
				// succeeds.
				if (!database.Connected)
				{
					if (database.TestConnection())
					{
						database.Connected = true;
					}
				}
				else
				{
					database.Connected = false;
				}

				instance = e.Node.ParentNode.GetValue(0) as ServerConnector;
			}

			// Syncing from the server's root node refreshes both the server image and every
			// database image beneath it.
			this.SyncNodeToItem(instance.RootNode);
		}

		#region Designer Code
		/// <summary>
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.IContainer components;
        private SimpleButton btnSave;
        private SimpleButton btnCancel;
        private SimpleButton btnCompareNow;
        private TreeList treeList;
        private TreeListColumn colName;
        private TreeListColumn colUserName;
        private RepositoryItemButtonEdit riUserNameButtonEdit;
        private TreeListColumn colPassword;
        private RepositoryItemButtonEdit riPasswordButtonEdit;
        private ImageList imageList1;
        private ImageList imageList2;
        private SimpleButton btnRefresh;
        private SimpleButton btnOptions;
        private ToolTip toolTip1;
        private TreeListNode lastHoverNode = null;

		/// <summary>
		/// Builds the controls: the name column is read-only, the password editor masks input with
		/// '*', the user-name editor has one glyph button that clears the login, and both image
		/// lists treat red as transparent.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EditProjectForm));
            this.btnSave = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnCompareNow = new DevExpress.XtraEditors.SimpleButton();
            this.treeList = new DevExpress.XtraTreeList.TreeList();
            this.colName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colUserName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.riUserNameButtonEdit = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.colPassword = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.riPasswordButtonEdit = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.btnRefresh = new DevExpress.XtraEditors.SimpleButton();
            this.btnOptions = new DevExpress.XtraEditors.SimpleButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riUserNameButtonEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riPasswordButtonEdit)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Location = new System.Drawing.Point(304, 376);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(104, 32);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "btnSave.Caption";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(528, 376);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(104, 32);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "btnCancel.Caption";
            // 
            // btnCompareNow
            // 
            this.btnCompareNow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCompareNow.Location = new System.Drawing.Point(416, 376);
            this.btnCompareNow.Name = "btnCompareNow";
            this.btnCompareNow.Size = new System.Drawing.Size(104, 32);
            this.btnCompareNow.TabIndex = 2;
            this.btnCompareNow.Text = "btnCompareNow.Caption";
            this.btnCompareNow.Click += new System.EventHandler(this.btnCompareNow_Click);
            // 
            // treeList
            // 
            this.treeList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.colName,
            this.colUserName,
            this.colPassword});
            this.treeList.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.treeList.Location = new System.Drawing.Point(16, 16);
            this.treeList.Name = "treeList";
            this.treeList.OptionsNavigation.EnterMovesNextColumn = true;
            this.treeList.OptionsBehavior.ShowToolTips = false;
            this.treeList.OptionsNavigation.UseTabKey = true;
            this.treeList.OptionsMenu.EnableColumnMenu = false;
            this.treeList.OptionsMenu.EnableFooterMenu = false;
            this.treeList.OptionsView.ShowIndicator = false;
            this.treeList.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riUserNameButtonEdit,
            this.riPasswordButtonEdit});
            this.treeList.SelectImageList = this.imageList1;
            this.treeList.Size = new System.Drawing.Size(616, 352);
            this.treeList.StateImageList = this.imageList2;
            this.treeList.TabIndex = 3;
            this.treeList.GetNodeDisplayValue += new DevExpress.XtraTreeList.GetNodeDisplayValueEventHandler(this.treeList_GetNodeDisplayValue);
            this.treeList.MouseHover += new System.EventHandler(this.treeList_MouseHover);
            this.treeList.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.treeList_CellValueChanged);
            this.treeList.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeList_MouseMove);
            this.treeList.StateImageClick += new DevExpress.XtraTreeList.NodeClickEventHandler(this.treeList_StateImageClick);
            this.treeList.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.treeList_CustomDrawNodeCell);
            // 
            // colName
            // 
            this.colName.Caption = "colName";
            this.colName.FieldName = "colName";
            this.colName.MinWidth = 43;
            this.colName.Name = "colName";
            this.colName.OptionsColumn.AllowEdit = false;
            this.colName.OptionsColumn.AllowMove = false;
            this.colName.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.colName.OptionsColumn.ReadOnly = true;
            this.colName.OptionsColumn.ShowInCustomizationForm = false;
            this.colName.VisibleIndex = 0;
            // 
            // colUserName
            // 
            this.colUserName.Caption = "colUserName";
            this.colUserName.ColumnEdit = this.riUserNameButtonEdit;
            this.colUserName.FieldName = "colUserName";
            this.colUserName.Name = "colUserName";
            this.colUserName.OptionsColumn.AllowMove = false;
            this.colUserName.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.colUserName.OptionsColumn.ShowInCustomizationForm = false;
            this.colUserName.VisibleIndex = 1;
            // 
            // riUserNameButtonEdit
            // 
            this.riUserNameButtonEdit.AutoHeight = false;
            this.riUserNameButtonEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, DevExpress.Utils.HorzAlignment.Center, ((System.Drawing.Image)(resources.GetObject("resource"))))});
            this.riUserNameButtonEdit.Name = "riUserNameButtonEdit";
            this.riUserNameButtonEdit.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.riUserNameButtonEdit_ButtonClick);
            this.riUserNameButtonEdit.Enter += new System.EventHandler(this.riUserNameButtonEdit_Enter);
            // 
            // colPassword
            // 
            this.colPassword.Caption = "colPassword";
            this.colPassword.ColumnEdit = this.riPasswordButtonEdit;
            this.colPassword.FieldName = "colPassword";
            this.colPassword.Name = "colPassword";
            this.colPassword.OptionsColumn.AllowMove = false;
            this.colPassword.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.colPassword.OptionsColumn.ShowInCustomizationForm = false;
            this.colPassword.VisibleIndex = 2;
            // 
            // riPasswordButtonEdit
            // 
            this.riPasswordButtonEdit.AutoHeight = false;
            this.riPasswordButtonEdit.Name = "riPasswordButtonEdit";
            this.riPasswordButtonEdit.PasswordChar = '*';
            this.riPasswordButtonEdit.KeyDown += new System.Windows.Forms.KeyEventHandler(this.riPasswordButtonEdit_KeyDown);
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeImageList.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Red;
            // 
            // imageList2
            // 
            this.imageList2.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("stateImageList.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Red;
            // 
            // btnRefresh
            // 
            this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRefresh.Location = new System.Drawing.Point(136, 376);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(104, 32);
            this.btnRefresh.TabIndex = 4;
            this.btnRefresh.Text = "btnRefresh.Caption";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnOptions
            // 
            this.btnOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnOptions.Image")));
            this.btnOptions.Location = new System.Drawing.Point(16, 376);
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Size = new System.Drawing.Size(112, 32);
            this.btnOptions.TabIndex = 5;
            this.btnOptions.Text = "btnOptions.Caption";
            this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
            // 
            // EditProjectForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(648, 422);
            this.Controls.Add(this.btnOptions);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.treeList);
            this.Controls.Add(this.btnCompareNow);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Name = "EditProjectForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EditProjectForm.Caption";
            this.Load += new System.EventHandler(this.EditProjectForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riUserNameButtonEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riPasswordButtonEdit)).EndInit();
            this.ResumeLayout(false);
        }
		#endregion

		private void treeList_CustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e)
		{
			ConnectionSettings item = e.Node.GetValue(0) as ConnectionSettings;
			if (item != null)
			{
                // Credential cells are greyed for Windows login, showing that their contents are
                // not used.
                if ((e.Column == this.colUserName) || (e.Column == this.colPassword))
				{
					if (item.UseIntegratedSecurity) 
						e.Appearance.BackColor = SystemColors.Control;
				}
				else if (e.Column == this.colName)
				{
					// Partially and fully ticked nodes share the same green, so colour marks "has
					// selection" while the state image tells the two apart.
					if (e.Node.StateImageIndex == LoginCredentialPartial) 
						e.Appearance.BackColor = Color.FromArgb(200, 255, 200);
					else if (e.Node.StateImageIndex == LoginCredentialAll) 
						e.Appearance.BackColor = Color.FromArgb(200, 255, 200);
					else if (e.Node.StateImageIndex == LoginCredentialFailure || e.Node.StateImageIndex == LoginCredentialLoginFailure) 
						e.Appearance.BackColor = Color.FromArgb(255, 200, 200);
				}
			}
		}

		private void riPasswordButtonEdit_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			DevExpress.XtraEditors.ButtonEdit oSender = (DevExpress.XtraEditors.ButtonEdit)sender;

			if (e.KeyCode == Keys.Tab || e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)
			{
                // The value is committed explicitly before EndCurrentEdit, so the item and its
                // connection test update at once; focus then moves to the next sibling's user-name
                // cell.
                this.UpdateItemWithColValue(this.treeList.FocusedNode, this.colPassword, oSender.Text);

                this.treeList.EndCurrentEdit();
                this.treeList.FocusedNode = this.treeList.FocusedNode.NextNode;
                this.treeList.FocusedColumn = this.colUserName;

                // Marking the key handled stops the tree's own Tab and Enter navigation from
                // moving focus a second time.
                e.Handled = true;
			}
		}

		private void riUserNameButtonEdit_Enter(object sender, System.EventArgs e)
		{
			DevExpress.XtraEditors.ButtonEdit oSender = (DevExpress.XtraEditors.ButtonEdit)sender;

			// Lets Enter move on from the user-name cell to the password cell.
			oSender.EnterMoveNextControl = true;
		}

		private void treeList_MouseHover(object sender, EventArgs e)
		{
			TreeListHitInfo hitInfo = this.treeList.CalcHitInfo(this.treeList.PointToClient(Cursor.Position));

			if (hitInfo.Node != null)
			{
				ConnectionSettings item = hitInfo.Node.GetValue(0) as ConnectionSettings;
				if (item != null)
				{
					string str;
					// The tooltip follows the state image: ticked nodes show their login type,
					// failed servers show the last error, and others show a not-selected message.
					if (hitInfo.Node.StateImageIndex == LoginCredentialAll || hitInfo.Node.StateImageIndex == LoginCredentialPartial)
					{
						if (item.UseIntegratedSecurity)
							str = string.Format(msgBoxStrings["toolTipWindowsAuth"], item.Name);
						else
							str = string.Format(msgBoxStrings["toolTipServerAuth"], item.Name, item.Password, string.Empty.PadLeft(item.UserName.Length, '*'));
					}
					else if (hitInfo.Node.StateImageIndex == LoginCredentialFailure ||
							hitInfo.Node.StateImageIndex == LoginCredentialLoginFailure) 
						str = string.Format(msgBoxStrings["toolTipCantLogin"], item.Name, item.LastError);
					else
						str = string.Format(msgBoxStrings["toolTipNotSelected"], item.Name);

					// The tooltip is reset only when the node or text changes; RemoveAll runs only
					// on a new node, so the same node's tip is not restarted on every mouse move.
					if ((hitInfo.Node != this.lastHoverNode) || (this.m_sLastToolTipText != str))
					{
						this.m_sLastToolTipText = str;

						if (hitInfo.Node != this.lastHoverNode) 
							this.toolTip1.RemoveAll();

						this.toolTip1.InitialDelay = 500;
						this.toolTip1.ReshowDelay = 0;
						this.toolTip1.ShowAlways = true;
						this.toolTip1.Active = true;
						this.toolTip1.SetToolTip(this.treeList, str);
					}
				}

				this.lastHoverNode = hitInfo.Node;
			}
			else
			{
				this.toolTip1.Active = false;
				this.toolTip1.RemoveAll();
				this.lastHoverNode = null;
			}
		}

		private void treeList_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Routing moves through the hover logic keeps the tooltip in step with the node under
			// the pointer.
			this.treeList_MouseHover(sender, e);
		}

		private void btnOptions_Click(object sender, System.EventArgs e)
		{
			SsmsIntegration.OpenOptions(this.Project, this);
		}

		private void EditProjectForm_Load(object sender, System.EventArgs e)
		{
			this.LoadSQLServerInstances(false);
		}

        [DoNotCaptureVariables]
        private void LoadSQLServerInstances(bool refreshSharedMemory)
        {
            // Nodes are appended inside an unbound load so the tree redraws once at the end;
            // ClearNodes lets Refresh rebuild the list from scratch.
            this.treeList.BeginUnboundLoad();
            this.treeList.ClearNodes();

            // initialise the list of running instances the first time
            if (!EditProjectForm.m_sbAvailableInitialised)
            {
                EditProjectForm.m_sbAvailableInitialised = true;
                SQLServerInstances.Init();
            }
            
            // Refresh passes true and the initial load false; each name returned becomes one root
            // server node.
            foreach (string availableInstance in SQLServerInstances.GetAvailable(refreshSharedMemory))
            {
                ServerConnector instance = new ServerConnector(availableInstance);

                TreeListNode nodeInstance = this.treeList.AppendNode(new object[] { instance }, null);
                // The item keeps its node so StateImageClick can sync the server from a database
                // child.
                instance.RootNode = nodeInstance;

                nodeInstance.ImageIndex = IMAGE_INDEX_SQLSERVER;
                nodeInstance.SelectImageIndex = nodeInstance.ImageIndex;

                // copy the info from the project
                foreach (ILoginCredentials oIntegratedLogin in this.Project.LoginCredentials)
                {
                    // Only server-level entries, whose database name is empty, set the server's
                    // login here; database entries are applied when the server is expanded.
                    if ((oIntegratedLogin.Instance == instance.Name) && (oIntegratedLogin.Database == string.Empty))
                    {
                        instance.UseIntegratedSecurity = oIntegratedLogin.UseIntegratedSecurity;
                        instance.Password = oIntegratedLogin.UserName;
                        instance.UserName = oIntegratedLogin.Password;
                    }
                }

                // Set before any databases load so the expand button appears and BeforeExpand can
                // fill the children on demand.
                nodeInstance.HasChildren = true;
                this.SyncNodeToItem(nodeInstance);
            }

            this.treeList.EndUnboundLoad();
        }

		/// <summary>
		/// Update when we expand the tree node with the names of the databases
		/// </summary>
		[DoNotCaptureVariables]
		private void treeList_BeforeExpand(object sender, DevExpress.XtraTreeList.BeforeExpandEventArgs e)
		{
			ServerConnector instance = e.Node.GetValue(0) as ServerConnector;
			// Only a server not yet connected (Disconnected) connects. A node that is already
			// connected or failed expands with whatever children it has.
			if (instance.State != ServerConnector.ConnectionState.Disconnected) 
				return;

			this.Cursor = Cursors.WaitCursor;
			try
			{
				// Allowed by default, so a failed connect still expands the node, with no
				// children.
				e.CanExpand = true;

				instance.Connect();
                
				if (instance.State == ServerConnector.ConnectionState.Connected)
				{
					// A connected server with no databases cannot expand, since there is nothing
					// to show.
					if (instance.DatabaseNames.Length == 0) e.CanExpand = false;

					foreach (string availableDatabase in instance.DatabaseNames)
					{
						ConnectionNode db = new ConnectionNode(availableDatabase);

						TreeListNode nodeDatabase = treeList.AppendNode(new object[] { db }, e.Node);
						// The database item keeps its tree node for later lookups from the item.
						db.treeNode = nodeDatabase;

						nodeDatabase.ImageIndex = IMAGE_INDEX_DATABASE;
						nodeDatabase.SelectImageIndex = nodeDatabase.ImageIndex;

						// copy the info from the project
						foreach (ILoginCredentials oIntegratedLogin in this.Project.LoginCredentials)
						{
							if ((oIntegratedLogin.Instance == instance.Name) && (oIntegratedLogin.Database == availableDatabase))
							{
								db.Connected = true;
								db.UseIntegratedSecurity = oIntegratedLogin.UseIntegratedSecurity;
								// The form keeps the user name in Password and the password in UserName
								// (the columns' cells), as the server node's load above does.
								db.Password = oIntegratedLogin.UserName;
								db.UserName = oIntegratedLogin.Password;
							}
						}
					}
				}
			}
			finally
			{
				// Restored in finally so a throwing Connect does not leave the wait cursor
				// showing.
				this.Cursor = Cursors.Arrow;
			}

			this.SyncNodeToItem(e.Node);
		}

		// sets the state image on the node to reflect the node configuration
		//
		private void SyncNodeToItem(TreeListNode nodeInstance)
		{
			// Accepts null so callers can pass a parent node without checking it first.
			if (nodeInstance == null) 
				return;

			ServerConnector instance = nodeInstance.GetValue(0) as ServerConnector;

			// is this an instance node?
			//
			if ((instance != null) && (instance.State != ServerConnector.ConnectionState.Disconnected))
			{
				// an instance node
				//
				if (instance.State == ServerConnector.ConnectionState.Connected)
				{
					// branch node as we have expanded the branch
					//
					int iSelected = 0;
					foreach (TreeListNode node in nodeInstance.Nodes)
					{
						ConnectionNode db = node.GetValue(0) as ConnectionNode;

						if (db.Connected)
						{
							node.StateImageIndex = LoginCredentialAll;
							iSelected++;
						}
						else
							node.StateImageIndex = LoginCredentialNone;
					}

					// Counts ticked databases to choose the server image: 3 ticked of 5 gives
					// Partial, 0 of 5 gives None, and a connected server with no databases has 0
					// equal to 0 and so shows All.
					if (iSelected == nodeInstance.Nodes.Count)
						nodeInstance.StateImageIndex = LoginCredentialAll;
					else if (iSelected == 0)
						nodeInstance.StateImageIndex = LoginCredentialNone;
					else
						nodeInstance.StateImageIndex = LoginCredentialPartial;
				}
				else if (instance.State == ServerConnector.ConnectionState.Failed) 
					nodeInstance.StateImageIndex = LoginCredentialFailure;
				else if (instance.State == ServerConnector.ConnectionState.LoadFailed) 
					nodeInstance.StateImageIndex = LoginCredentialLoginFailure;
			}
			else
			{
				// A server not yet connected has no children to count, so the project list
				// decides: any saved database entry for it shows Partial, otherwise None.
				nodeInstance.StateImageIndex = LoginCredentialNone;
				foreach (ILoginCredentials oIntegratedLogin in this.Project.LoginCredentials)
				{
					if ((oIntegratedLogin.Instance == instance.Name) && (oIntegratedLogin.Database != string.Empty))
					{
						nodeInstance.StateImageIndex = LoginCredentialPartial;
						break;
					}
				}
			}
		}
	}
}
