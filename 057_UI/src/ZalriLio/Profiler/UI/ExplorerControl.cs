/*
 * Shows the loaded profiler result sets as a tree and keeps it in step with the shared results
 * list. ProfilerState's ResultsChanged event drives OnResultsChanged, which either appends a top
 * node per set, removes a set's node, or clears everything. A performance set with more than one
 * thread also gets an 'All threads' child and one child per thread. Clicks on nodes switch the
 * current results and thread filter through ProfilerState, while mCurrResultSetID and
 * mCurrThreadID hold the node ids painted in bold. A right-click popup routes save, open and close
 * commands to MainController for the set owning the focused node, and ResultsControls separately
 * holds seven view interfaces.
 */
using System;
using System.IO;
using System.ServiceProcess;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Drawing.Design;

using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;

using DevExpress.XtraBars;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;

using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Engine.Performance;

namespace ZalriLio.Profiler.UI {
	/// <summary>
	/// The user control that shows the explorer (result set list).
	/// </summary>
	public sealed class ExplorerControl : System.Windows.Forms.UserControl {

		/// <summary>
		/// Tag on every result-set node; ThreadId returns the owning results' Guid, which the
		/// removal, selection and command code compare against or pass to
		/// ProfilerState.GetInstance().Results.
		/// </summary>
		class ResultsNodeTag {
			Guid mResultsID;
			string mDescription;

			public ResultsNodeTag(IProfilerResults results, string description) {
				mResultsID = results.Guid;
				mDescription = description;
			}

			public Guid ThreadId {
				get { return mResultsID; }
			}

			public string Description {
				get { return mDescription; }
			}
		}

		/// <summary>
		/// Tag on thread child nodes; it keeps the base Guid, so a thread node still resolves to
		/// its owning set wherever the tag is read as a ResultsNodeTag.
		/// </summary>
		class ThreadNodeTag : ResultsNodeTag {

			ulong mThreadID;

			public ThreadNodeTag(IProfilerResults results, ulong threadID, string description) : base (results, description) {
				mThreadID = threadID;
			}

			/// <summary>
			/// Hides rather than overrides the base property, so which ThreadId is read depends on
			/// the static type: through a ResultsNodeTag variable it is the set's Guid, through a
			/// ThreadNodeTag cast it is this ulong thread id.
			/// </summary>
			public new ulong ThreadId {
				get { return mThreadID; }
			}
		}


		private DevExpress.XtraTreeList.TreeList ExplorerTree;
		private bool mPreventCollapse = false;	// Prevent a node being collapsed when it's selected as we want to control it more heavily
		private int mCurrResultSetID;		// The result set that is currently selected, this is the node id in the tree - i.e. each result set has a unique id.
		private int mCurrThreadID;			// The thread within the currently selected result set that is currently selected (-1 = none)
		private BarManager mBarManager;
		private BarButtonItem m_Delete;
		private BarButtonItem m_ClearAll;
		private BarButtonItem m_ClearAllButThis;
		private BarButtonItem m_OpenResults;
		private BarButtonItem m_SaveResults;
		private PopupMenu m_ReportPopUp;
		private System.Windows.Forms.ImageList imageList1;
		private System.ComponentModel.IContainer components;
		private BarDockControl barDockControlTop;
		private BarDockControl barDockControlBottom;
		private BarDockControl barDockControlLeft;
		private BarDockControl barDockControlRight;
		private DevExpress.Utils.ToolTipController toolTipController1;
		/// <summary>
		/// Bold font for the current set and thread nodes in the cell-draw handler; made once and
		/// released in Dispose.
		/// </summary>
		private readonly Font mBoldFont = new Font(AppearanceObject.DefaultFont, FontStyle.Bold);
		
		/// <summary>
		/// Keyed by IProfilerResults.Guid; FileNameChanged finds the node to relabel here and
		/// ClearExplorerTree empties it along with the tree.
		/// </summary>
		private System.Collections.Hashtable mProfilerResults = new System.Collections.Hashtable();	// stores the nodes in the tree keyed against the profiler results

		/// <summary>
		/// Default C'Tor 
		/// </summary>
		public ExplorerControl() {
			// InitializeColumns adds a column to the tree created here, so these two calls must
			// stay in this order.
			InitializeComponent();
			InitializeColumns();
			Dock = DockStyle.Fill;
			// The singleton's event keeps a reference to this control until Dispose removes the
			// handler.
			ProfilerState.GetInstance().Results.ResultsChanged += new EventHandler(OnResultsChanged);
		}

		protected override void Dispose(bool disposing) {
			// A new delegate for the same method and target compares equal, so this removes the
			// handler added in the constructor.
			ProfilerState.GetInstance().Results.ResultsChanged -= new EventHandler(OnResultsChanged);
			if (disposing && components != null) {
				components.Dispose();
			}
			if (disposing)
				mBoldFont.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Note the wiring: DoubleClick goes to OnNodeCollapsed and BeforeExpand to OnShowRoot,
		/// each menu item's Tag string is the key DevTreeList1_ItemClick switches on, and the true
		/// flag on the Save link starts a new group in the popup.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExplorerControl));
			this.ExplorerTree = new DevExpress.XtraTreeList.TreeList();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
			this.mBarManager = new BarManager();
			this.barDockControlTop = new BarDockControl();
			this.barDockControlBottom = new BarDockControl();
			this.barDockControlLeft = new BarDockControl();
			this.barDockControlRight = new BarDockControl();
			this.m_Delete = new BarButtonItem();
			this.m_ClearAll = new BarButtonItem();
			this.m_ClearAllButThis = new BarButtonItem();
			this.m_SaveResults = new BarButtonItem();
			this.m_OpenResults = new BarButtonItem();
			this.m_ReportPopUp = new PopupMenu();
			((System.ComponentModel.ISupportInitialize)(this.ExplorerTree)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.mBarManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_ReportPopUp)).BeginInit();
			this.SuspendLayout();
			// 
			// ExplorerTree
			// 
			AppearanceObject[] treeAppearances = new AppearanceObject[] {
				this.ExplorerTree.Appearance.Empty,
				this.ExplorerTree.Appearance.EvenRow,
				this.ExplorerTree.Appearance.FocusedCell,
				this.ExplorerTree.Appearance.FocusedRow,
				this.ExplorerTree.Appearance.FooterPanel,
				this.ExplorerTree.Appearance.GroupButton,
				this.ExplorerTree.Appearance.GroupFooter,
				this.ExplorerTree.Appearance.HeaderPanel,
				this.ExplorerTree.Appearance.HideSelectionRow,
				this.ExplorerTree.Appearance.HorzLine,
				this.ExplorerTree.Appearance.OddRow,
				this.ExplorerTree.Appearance.Preview,
				this.ExplorerTree.Appearance.Row,
				this.ExplorerTree.Appearance.SelectedRow,
				this.ExplorerTree.Appearance.TreeLine,
				this.ExplorerTree.Appearance.VertLine};
			foreach (AppearanceObject appearance in treeAppearances) {
				appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
				appearance.Options.UseFont = true;
			}
			this.ExplorerTree.Appearance.GroupButton.BackColor = System.Drawing.SystemColors.Window;
			this.ExplorerTree.Appearance.GroupButton.ForeColor = System.Drawing.SystemColors.ControlDark;
			this.ExplorerTree.Appearance.GroupButton.Options.UseBackColor = true;
			this.ExplorerTree.Appearance.GroupButton.Options.UseForeColor = true;
			this.ExplorerTree.Appearance.VertLine.Options.UseTextOptions = true;
			this.ExplorerTree.Appearance.VertLine.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.ExplorerTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ExplorerTree.Location = new System.Drawing.Point(0, 0);
			this.ExplorerTree.Name = "treeList1";
			this.ExplorerTree.OptionsBehavior.Editable = false;
			this.ExplorerTree.OptionsBehavior.ShowToolTips = false;
			this.ExplorerTree.OptionsView.ShowColumns = false;
			this.ExplorerTree.OptionsView.ShowFocusedFrame = false;
			this.ExplorerTree.OptionsView.ShowHorzLines = false;
			this.ExplorerTree.OptionsView.ShowIndicator = false;
			this.ExplorerTree.OptionsView.ShowVertLines = false;
			this.ExplorerTree.SelectImageList = this.imageList1;
			this.ExplorerTree.Size = new System.Drawing.Size(352, 328);
			this.ExplorerTree.TabIndex = 0;
			this.ExplorerTree.ToolTipController = this.toolTipController1;
			this.ExplorerTree.DoubleClick += new System.EventHandler(this.OnNodeCollapsed);
			this.ExplorerTree.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
			this.ExplorerTree.BeforeExpand += new DevExpress.XtraTreeList.BeforeExpandEventHandler(this.OnShowRoot);
			this.ExplorerTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DevTreeList1_MouseDown);
			this.ExplorerTree.Leave += new System.EventHandler(this.DevTreeList1_Leave);
			this.ExplorerTree.BeforeCollapse += new DevExpress.XtraTreeList.BeforeCollapseEventHandler(this.ExplorerTree_BeforeCollapse);
			this.ExplorerTree.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.DevTreeList1_CustomDrawNodeCell);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// toolTipController1
			// 
			this.toolTipController1.ReshowDelay = 500;
			this.toolTipController1.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController1_GetActiveObjectInfo);
			// 
			// mBarManager
			// 
			this.mBarManager.DockControls.Add(this.barDockControlTop);
			this.mBarManager.DockControls.Add(this.barDockControlBottom);
			this.mBarManager.DockControls.Add(this.barDockControlLeft);
			this.mBarManager.DockControls.Add(this.barDockControlRight);
			this.mBarManager.Form = this;
			this.mBarManager.Items.AddRange(new BarItem[] {
				this.m_Delete,
				this.m_ClearAll,
				this.m_ClearAllButThis,
				this.m_SaveResults,
				this.m_OpenResults});
			this.mBarManager.MaxItemId = 4;
			this.mBarManager.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.DevTreeList1_ItemClick);
			// 
			// m_Delete
			// 
			this.m_Delete.Caption = "&Close results";
			this.m_Delete.Id = 0;
			this.m_Delete.Name = "m_CloseResults";
			this.m_Delete.Tag = "Delete";
			// 
			// m_ClearAll
			// 
			this.m_ClearAll.Caption = "Close &all results";
			this.m_ClearAll.Id = 1;
			this.m_ClearAll.Name = "m_CloseAllResults";
			this.m_ClearAll.Tag = "ClearAll";
			// 
			// m_ClearAllButThis
			// 
			this.m_ClearAllButThis.Caption = "Close all results &except this set";
			this.m_ClearAllButThis.Id = 2;
			this.m_ClearAllButThis.Name = "m_CloseAllResultsButThis";
			this.m_ClearAllButThis.Tag = "ClearAllButThis";
			// 
			// m_SaveResults
			// 
			this.m_SaveResults.Caption = "&Save results";
			this.m_SaveResults.Id = 3;
			this.m_SaveResults.Name = "m_SaveResults";
			this.m_SaveResults.Tag = "Save";
			// 
			// m_OpenResults
			// 
			this.m_OpenResults.Caption = "&Open results";
			this.m_OpenResults.Id = 4;
			this.m_OpenResults.Name = "m_OpenResults";
			this.m_OpenResults.Tag = "Load";
			// 
			// m_ReportPopUp
			// 
			this.m_ReportPopUp.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
				new LinkPersistInfo(this.m_Delete),
				new LinkPersistInfo(this.m_ClearAll),
				new LinkPersistInfo(this.m_ClearAllButThis),
				new LinkPersistInfo(this.m_SaveResults, true),
				new LinkPersistInfo(this.m_OpenResults)});
			this.m_ReportPopUp.Manager = this.mBarManager;
			this.m_ReportPopUp.Name = "popupMenu1";
			// 
			// ExplorerControl
			// 
			this.Controls.Add(this.ExplorerTree);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "ExplorerControl";
			this.Size = new System.Drawing.Size(352, 328);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.NavigatorControl_KeyDown);
			this.Leave += new System.EventHandler(this.NavigatorControl_Leave);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnHelpRequested);
			((System.ComponentModel.ISupportInitialize)(this.ExplorerTree)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.mBarManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_ReportPopUp)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Add the single name column to the tree.
		/// </summary>
		void InitializeColumns() {
			// The only column; each node's one-value array and SetValue(0, ...) in FileNameChanged
			// fill it.
			TreeListColumn column = ExplorerTree.Columns.AddField("Name");
			column.VisibleIndex = 0;
		}

		/// <summary>
		/// Called when the file name of some profiler results changes.
		/// </summary>
		void FileNameChanged(object sender, System.EventArgs e) {

			IProfilerResults results = (IProfilerResults) sender;
			TreeListNode node = mProfilerResults[results.Guid] as TreeListNode;
			// Rebuilding the label lets a saved file name replace the '*' that GetDescription
			// gives unsaved results.
			node.SetValue(0, GetDescription(results));

			ExplorerTree.Refresh();
		}

		/// <summary>
		/// Clear out the tree view.
		/// </summary>
		void ClearExplorerTree() {
			// BeginUpdate and EndUpdate batch all the removals into one repaint.
			ExplorerTree.BeginUpdate();
			foreach (object key in mProfilerResults.Keys) {
				TreeListNode node = (TreeListNode) mProfilerResults[key];
				node.Nodes.Clear();
			}

			mProfilerResults.Clear();
			ExplorerTree.Nodes.Clear();
			ExplorerTree.EndUpdate();
		}


		/// <summary>
		/// Register new profiler results.
		/// </summary>
		void RegisterProfilerResults(IProfilerResults results) {
			
			TreeListNode node = WriteResults(results);
			// The newly registered set becomes the current, bold one.
			mCurrResultSetID = node.Id;

			// With more than one thread the current thread is node.Id + 1, the id the code takes
			// for the 'All threads' child that WriteResults appends first; with one thread or
			// non-performance results no thread is current.
			if (results.Type == ProfilerResultsType.Performance) {
				PerformanceResults performanceResults = results as PerformanceResults;
				// threads in the results
				if (performanceResults.Threads.Count > 1)
					mCurrThreadID = node.Id + 1;
				// no threads in the results
				else 
					mCurrThreadID = -1;
			}
			else
				mCurrThreadID = -1;

			// Opens the set so its thread nodes are visible.
			node.Expanded = true;
			mProfilerResults[results.Guid] = node;
	
		}
		/// <summary>
		/// Called when the profiler state's results change: added results are registered, removed
		/// ones leave the tree, and a clear of them all clears it.
		/// </summary>
		void OnResultsChanged(object sender, System.EventArgs e) {
			// Any change kind other than Added or Removed is handled as a full clear.
			ResultsEventArgs args = (ResultsEventArgs) e;
			if (args.ChangeKind == ResultsChangeKind.Added)
				RegisterProfilerResults(args.Results);
			else if (args.ChangeKind == ResultsChangeKind.Removed)
				OnBeforeResultsRemoved(args.Results);
			else
				ClearExplorerTree();
		}
		/// <summary>
		/// Called when results are about to be removed.
		/// </summary>
		void OnBeforeResultsRemoved(IProfilerResults results) {
			// Only top-level nodes are scanned, matching set tags by Guid.
			foreach (TreeListNode node in ExplorerTree.Nodes) {
				ResultsNodeTag resSet = node.Tag as ResultsNodeTag;
				if (resSet.ThreadId != results.Guid)
					continue;
				int removedId = node.Id;
				// The set node plus its direct children: a set with 'All threads' and three thread
				// nodes gives 5, so a current set id of 12 with a removed id of 4 becomes 7.
				int removedCount = 1 + node.Nodes.Count;
				ExplorerTree.Nodes.Remove(node);
				// Ids above a removed node shift down by the number of nodes removed with it; the
				// current ids are adjusted to match.
				if (mCurrResultSetID > removedId) {
					// When the removed id is not below the current one, including removing the
					// current set itself, the ids are left as they were.
					mCurrResultSetID -= removedCount;
					if (mCurrThreadID != -1)
						mCurrThreadID -= removedCount;
				}
				// Stops at the first match, so at most one node is removed per call.
				break;
			}
		}

		TreeListNode WriteResults(IProfilerResults results) {
			// Subscribed at each registration so later file-name changes reach FileNameChanged.
			results.FileNameChanged += new EventHandler(FileNameChanged);
			string description = GetDescription(results);
			// A null parent makes this a top-level node.
			TreeListNode res = ExplorerTree.AppendNode(new object[] {description}, null);

			if (results.Type == ProfilerResultsType.Performance) {
				// Image indexes 0, 1 and 2 pick the performance-set, other-set and thread images
				// from imageList1.
				res.ImageIndex = 0;
				res.Tag = new ResultsNodeTag(results, description);

				ZalriLio.Profiler.Engine.Performance.ThreadInfos tis = (results as PerformanceResults).Threads;

				// Thread nodes are added only when there are at least two threads. A single-thread
				// set gets no children, and RegisterProfilerResults then sets no current thread.
				if (tis.Count > 1) {
					TreeListNode newRes = ExplorerTree.AppendNode(new object[] {"All threads"}, res);
					newRes.ImageIndex = 2;
					newRes.SelectImageIndex = 2;
					// ulong.MaxValue is the thread id tag of this entry; SelectedResultsChanged
					// makes it current when the filter holds that value.
					newRes.Tag = new ThreadNodeTag(results, ulong.MaxValue, "All threads");

					foreach (ZalriLio.Profiler.Engine.Performance.ThreadInfo ti in tis.Values) {
						newRes = ExplorerTree.AppendNode(new object[] {ti.Description}, res);
						newRes.ImageIndex = 2;
						newRes.SelectImageIndex = 2;
						newRes.Tag = new ThreadNodeTag(results, ti.ID, ti.Description);
					}
				}
			}
			else {
				res.ImageIndex = 1;
				res.SelectImageIndex = 1;
				res.Tag = new ResultsNodeTag(results, description);
			}

			return res;
		}

		string GetDescription(IProfilerResults results) {
			// Project description, creation time, then '*' when FileName is empty, or else the
			// file name without folder or extension, e.g. run.dat gives run.
			string res = results.Project.Description + " " + results.CreatedTime.ToString() + " ";
			if (results.FileName.Length == 0)
				res += '*';
			else
				res += Path.GetFileNameWithoutExtension(results.FileName);
			return res;
		}

		private void OnNodeCollapsed(object sender, System.EventArgs e) {

			// Get the point that the mouse is in
			System.Drawing.Point pt = this.PointToClient(Control.MousePosition);
			// If the mouse is over the root then expand/collpase it
			TreeListHitInfo hi = ExplorerTree.CalcHitInfo(pt);
			// Double-clicks that miss a node's cell are ignored.
			if (hi.HitInfoType != HitInfoType.Cell)
				return;
			// Selects through OnNodeExpanded; for a node with children the flag is then cleared so
			// the next expand or collapse request is allowed.
			OnNodeExpanded(hi.Node);
			if (hi.Node.HasChildren)
				mPreventCollapse = false;
		}

		public void ClosePopups() {
			mBarManager.CloseMenus();
		}

		/// <summary>
		/// Brings the bold marks in line with a selection made elsewhere: the set with a matching
		/// Guid becomes current, then the child whose thread tag equals FilteredThreadID, or no
		/// thread if none matches.
		/// </summary>
		public void SelectedResultsChanged(IProfilerResults selected) {
			foreach (TreeListNode node in ExplorerTree.Nodes) {
				ResultsNodeTag resSet = node.Tag as ResultsNodeTag;
				if (resSet.ThreadId != selected.Guid)
					continue;

				mCurrResultSetID = node.Id;

				IProfilerResults results = ProfilerState.GetInstance().Results[resSet.ThreadId];
				if (results.Type == ProfilerResultsType.Performance) {
					IFilterable filterable = results as IFilterable;
					ulong filteredThreadID = filterable.FilteredThreadID;
					bool found = false;
					foreach (TreeListNode childNode in node.Nodes) {
						if ((childNode.Tag as ThreadNodeTag).ThreadId == filteredThreadID) {
							mCurrThreadID = childNode.Id;
							found = true;
							break;
						}
					}
					if (!found)
						mCurrThreadID = -1;
				}
				else
					mCurrThreadID = -1;
			}
			// Repaints so the bold styling moves to the new ids.
			ExplorerTree.Refresh();
		}

		/// <summary>
		/// Called when one of the expand buttons on the explorer tree is clicked.
		/// </summary>
		void OnNodeExpanded(TreeListNode node) {
			// Every node gets a tag in WriteResults and thread tags derive from ResultsNodeTag, so
			// this cast holds; a set node that is not current only triggers SetCurrentId, leaving
			// mCurrResultSetID unchanged here.
			ResultsNodeTag resSet = (ResultsNodeTag) node.Tag;
			// if the user clicked on a thread
			if (resSet is ThreadNodeTag) {
				// if the thread belongs to the currently selected results
				if (mCurrResultSetID == node.ParentNode.Id) {
					// if the thread isn't already selected
					if (mCurrThreadID != node.Id) {
						mCurrThreadID = node.Id;
						// Results.Current is used because this thread's set is already the current
						// one.
						IFilterable filterable = ProfilerState.GetInstance().Results.Current as IFilterable;
						filterable.FilteredThreadID = ((ThreadNodeTag)resSet).ThreadId;
						ExplorerTree.Refresh();
						return;
					}
				}
				else {
					// A thread in another set switches set and thread together: the results are
					// fetched by Guid, made current, then filtered to the clicked thread.
					mCurrResultSetID = node.ParentNode.Id;
					mCurrThreadID = node.Id;
					ExplorerTree.Refresh();
					IFilterable filterable = ProfilerState.GetInstance().Results[resSet.ThreadId] as IFilterable;
					ProfilerState.GetInstance().Results.SetCurrentId(resSet.ThreadId);
					filterable.FilteredThreadID = ((ThreadNodeTag)resSet).ThreadId;
				}
			}
			// else if this results are new
			else if (mCurrResultSetID != node.Id) 
				ProfilerState.GetInstance().Results.SetCurrentId(resSet.ThreadId);
		}
		/// <summary>
		/// Set the flag to control collapsing the nodes.
		/// </summary>
		void ExplorerTree_BeforeCollapse(object sender, DevExpress.XtraTreeList.BeforeCollapseEventArgs e) {
			// One expand or collapse per reset: the flag starts false, requests are refused while
			// it is true, each request sets it, and only OnNodeCollapsed clears it again.
			e.CanCollapse = !mPreventCollapse;
			mPreventCollapse = true;
		}
		/// <summary>
		/// Called before a node is painted, so we can change the colours and styles of nodes depending on whether they're selected.
		/// </summary>
		void DevTreeList1_CustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e) {

			// Focused tree gives the focused node highlight colours, an unfocused tree gives it
			// control colours, and in both the current set or thread node is drawn bold.
			if (ExplorerTree.Focused) {
				if (e.Node.Id == ExplorerTree.FocusedNode.Id) {
					AppearanceObject nodeAppearance = new AppearanceObject();
					nodeAppearance.BackColor = System.Drawing.SystemColors.Highlight;
					nodeAppearance.ForeColor = System.Drawing.SystemColors.Window;
					
					if (e.Node.Id == mCurrThreadID || e.Node.Id == mCurrResultSetID) {
						nodeAppearance.Font = mBoldFont;
						e.Appearance.Assign(nodeAppearance);
					}
					else {
						e.Appearance.Assign(nodeAppearance);
					}
				}
				else if (e.Node.Id == mCurrThreadID || e.Node.Id == mCurrResultSetID)
					e.Appearance.Font = mBoldFont;
			}
			else {
				if (e.Node.Id == ExplorerTree.FocusedNode.Id) {
					if (e.Node.Id == mCurrThreadID || e.Node.Id == mCurrResultSetID) {
						AppearanceObject nodeAppearance = new AppearanceObject();
						nodeAppearance.BackColor = System.Drawing.SystemColors.Control;
						nodeAppearance.ForeColor = System.Drawing.SystemColors.WindowText;
						nodeAppearance.Font = mBoldFont;
						e.Appearance.Assign(nodeAppearance);
					}
					else {
						AppearanceObject nodeAppearance = new AppearanceObject();
						nodeAppearance.BackColor = System.Drawing.SystemColors.Control;
						nodeAppearance.ForeColor = System.Drawing.SystemColors.WindowText;
						e.Appearance.Assign(nodeAppearance);
					}
				}
				else if (e.Node.Id == mCurrThreadID || e.Node.Id == mCurrResultSetID)
					e.Appearance.Font = mBoldFont;
			}
		}
		void OnMouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
			// Popup only for right-clicks inside the tree, placed at the mouse in screen
			// coordinates.
			if (e.Button == MouseButtons.Right & ExplorerTree.ClientRectangle.Contains(e.X, e.Y)) {
				m_ReportPopUp.ShowPopup(Control.MousePosition);
			}
		}

		void DevTreeList1_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {

			// Tags come from InitializeComponent; untagged items and unknown strings do nothing.
			object tag = e.Item.Tag;
			if (tag == null)
				return;

			string result = tag.ToString();
			switch(result) {
				case "Save":
					SaveResults();
					break;
				case "Load":
					// Open and close-all need no node; save, close and close-others act on the
					// focused node's set.
					MainController.Instance.OpenResults();
					break;
				case "Delete":
					CloseResults();
					break;
				case "ClearAll":
					MainController.Instance.CloseAllResults();
					break;

				case "ClearAllButThis":
					CloseAllButThis();
					break;
			}
		}

		void SaveResults() {
			TreeListNode node = ExplorerTree.FocusedNode;
			if (node == null)
				return;
			// A thread node's ThreadNodeTag is also a ResultsNodeTag, so a right-click on a thread
			// saves its whole set, and ThreadId here is the set's Guid.
			ResultsNodeTag resSet = node.Tag as ResultsNodeTag;
			if (resSet == null)
				return;
			MainController.Instance.SaveResults(ProfilerState.GetInstance().Results[resSet.ThreadId]);
		}

		void CloseResults() {
			TreeListNode node = ExplorerTree.FocusedNode;
			if (node == null)
				return;
			// Same focused-node lookup as SaveResults, closing the owning set.
			ResultsNodeTag resSet = node.Tag as ResultsNodeTag;
			if (resSet == null)
				return;
			MainController.Instance.CloseResults(ProfilerState.GetInstance().Results[resSet.ThreadId]);
		}

		void CloseAllButThis() {
			TreeListNode node = ExplorerTree.FocusedNode;
			if (node == null)
				return;
			// Same lookup again; every set but the owning one is closed.
			ResultsNodeTag resSet = node.Tag as ResultsNodeTag;
			if (resSet == null)
				return;
			MainController.Instance.CloseOtherResults(ProfilerState.GetInstance().Results[resSet.ThreadId]);
		}
		void DevTreeList1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {

			// Focusing makes the draw handler use highlight colours, and the node focused below is
			// what the popup commands read after MouseUp.
			this.Focus();
			m_ReportPopUp.HidePopup();
			// Get the point that the mouse is in
			System.Drawing.Point pt = this.PointToClient(Control.MousePosition);
			// If the mouse is over the root then expand/collpase it
			TreeListHitInfo hi = ExplorerTree.CalcHitInfo(pt);

			if (hi.HitInfoType == HitInfoType.Cell) {
				TreeListNode tln = hi.Node;
				ExplorerTree.FocusedNode = tln;
				ExplorerTree.InvalidateNode(hi.Node);
			}
		}
		private void NavigatorControl_Leave(object sender, EventArgs e) {
			m_ReportPopUp.HidePopup();
		}

		private void NavigatorControl_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			if (e.KeyCode == Keys.Return) {
				m_ReportPopUp.HidePopup();
			}
		}

		private void OnShowRoot(object sender, DevExpress.XtraTreeList.BeforeExpandEventArgs e) {
			// Same one-shot rule as ExplorerTree_BeforeCollapse, applied to expanding.
			e.CanExpand = !mPreventCollapse;
			mPreventCollapse = true;
		}

		private void DevTreeList1_Leave(object sender, EventArgs e) {
			m_ReportPopUp.HidePopup();
		}

		void OnHelpRequested(System.Object sender, System.Windows.Forms.HelpEventArgs hlpevent) {
			HelpLauncher.ShowHelp(this, 4110);
			// Marking it handled keeps the request from also reaching parent controls.
			hlpevent.Handled = true;
		}
		void toolTipController1_GetActiveObjectInfo(object sender, DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventArgs e) {
			// Only tooltip requests for the tree are answered.
			if (e.SelectedControl != ExplorerTree) return;

			ToolTipControlInfo info = null;

			TreeListHitInfo hi = ExplorerTree.CalcHitInfo(e.ControlMousePosition);
			TreeListNode node = hi.Node;

			if (node == null)
				return;
			
			ResultsNodeTag resSet = (ResultsNodeTag) node.Tag;
			
			// The node is the tooltip's object, so each node gets its own tip, showing the
			// description stored in its tag.
			info = new ToolTipControlInfo(node, resSet.Description);

			e.Info = info;
		}
	}

	/// <summary>
	/// Holds the seven result views given to the constructor; each getter is named after its
	/// interface type and returns that view as given.
	/// </summary>
	public sealed class ResultsControls {
		private IHierarchyControl m_PerfHierarchyControl;
		private IEditorControl m_editorControl;
		private ICallStackControl m_callStackControl;
		private ISummaryControl m_SummaryControl;
		private IAllMethodsControl m_AllMethodsControl;
		private IAllObjectsControl m_AllObjectsControl;
		private IAllClassesControl m_AllClassesControl;

		public ResultsControls(ISummaryControl summaryControl, IAllMethodsControl allMethodsControl, IAllObjectsControl allObjectsControl, IAllClassesControl allClassesControl, IHierarchyControl PerfHierarchyControl, 
			IEditorControl editorControl, ICallStackControl callStackControl) {

			m_PerfHierarchyControl = PerfHierarchyControl;
			m_editorControl = editorControl;
			m_callStackControl = callStackControl;
			m_SummaryControl = summaryControl;
			m_AllMethodsControl = allMethodsControl;;
			m_AllObjectsControl = allObjectsControl;
			m_AllClassesControl = allClassesControl;
		}

		public IHierarchyControl IHierarchyControl {
			get { return m_PerfHierarchyControl; }
		}

		public IEditorControl IEditorControl {
			get { return m_editorControl; }
		}

		public ICallStackControl ICallStackControl {
			get { return m_callStackControl; }
		}

		public ISummaryControl ISummaryControl {
			get { return m_SummaryControl; }
		}

		public IAllMethodsControl IAllMethodsControl {
			get { return m_AllMethodsControl; }
		}

		public IAllObjectsControl IAllObjectsControl {
			get { return m_AllObjectsControl; }
		}

		public IAllClassesControl IAllClassesControl {
			get { return m_AllClassesControl; }
		}
	}
}
