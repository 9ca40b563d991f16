/*
 * Keeps a diagram of database objects and their dependencies in step with a dependency engine and
 * the project's options. Proxies become nodes, and dependencies become edges, through the
 * controller's EntityMap. Mapping runs in two passes: nodes first (optionally with chains of
 * neighbours up to the project's chain lengths), then MapAllEdges adds an edge for every allowed
 * dependency whose source and target are both already on the graph. Long updates, such as a schema
 * refresh or adding external databases, run inside a progress dialog and listen to engine add,
 * modify and remove events while they run. They also raise m_BatchOperationCount, so per-node edge
 * handling waits for one final RefreshNodeStates. When the engine needs a login, Visit tries
 * stored credentials, then integrated security, then a prompt, and remembers which sources already
 * succeeded in the current run.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraBars;
using ZalriLio.DependencyViewer.Engine;
using ZalriLio.DependencyViewer.Graph;
using ZalriLio.DependencyViewer.UI.Diagram;
using ZalriLio.DependencyViewer.UsageReporting;
using ZalriLio.DalbeBex.Engine;
using App.Core;
using App.Controls;
using App.Dependencies;
using App.Diagram;
using App.Graph;
using App.ProjectDialogs;
using Dependencies;
using Settings;
using ZalriLio.DependencyViewer.UI.Forms;
using IProgressDialog = Dependencies.Progress.IProgressReporter;
using ProgressDialogReporter = Dependencies.Progress.ProgressDialogReporter;
using ProgressHandler = Dependencies.Progress.ProgressHandler;

namespace ZalriLio.DependencyViewer.UI.Projects
{
	#region ProjectDiagram

	/// <summary>
	/// Besides drawing, the class serves persistence: CreateNode and CreateEdge rebuild graph items
	/// from the IDs that GetNodeId and GetEdgeId write out. As a database visitor, it also supplies
	/// login details to live sources.
	/// </summary>
	internal class ProjectDiagram : ServerGroup, IDisposable, IGraphFactory, IGraphNamer, IDatabaseVisitor
	{
		/// <summary>
		/// Resource strings for status text, menu captions and error formats; the Select submenu
		/// and a few other menu items use literal captions instead.
		/// </summary>
		private static readonly ResourceStrings s_strings = AppHost.CreateResourceStrings("Projects.ProjectDiagram");

		private BarManager m_BarManager;

		/// <summary>
		/// Non-null only while UpdateFromSchema or MapSelectionExternalDatabases runs its worker;
		/// GetLoginCredentials prompts for a password only when this is set, and shows the prompt
		/// modally on it.
		/// </summary>
		private IProgressDialog m_ProgressDlg;
		/// <summary>
		/// The three engine handlers are created once in Construct, so that the same delegate
		/// instances can be added before, and removed after, each batch operation.
		/// </summary>
		private CollectionChangedHandler m_OnObjectsAdded;
		private CollectionChangedHandler m_OnObjectsModified;
		private CollectionChangedHandler m_OnObjectsRemoved;
		/// <summary>
		/// Greater than zero while a worker is rebuilding the graph; m_Controller_NodeEdgesChanged
		/// ignores edge changes then, and each worker clamps its decrement at zero.
		/// </summary>
		private int m_BatchOperationCount = 0;

		private BarButtonItem barButtonItemAddDatabase;
		private BarButtonItem barButtonItemAddIncoming;
		private BarSubItem barSubItemAdd;
		private BarButtonItem barButtonItemAddOutgoing;
		/// <summary>
		/// Built once in createContextMenu; item visibility is recomputed on every ShowContextMenu.
		/// </summary>
		private PopupMenu m_PopupMenu = null;
		/// <summary>
		/// At most one properties form exists; the field is cleared by its Closed handler.
		/// </summary>
		private NodePropertiesForm m_PropertiesForm = null;

		private BarButtonItem barMenuItemPropertiesDEBUG;
		private BarButtonItem barButtonItem7;

		/// <summary>
		/// Carries the node collection from MapSelectionExternalDatabases to its worker, because
		/// the ProgressHandler delegate receives only the dialog.
		/// </summary>
		private INodeCollection m_ExternalSelection;
		/// <summary>
		/// Kept so that Dispose can unsubscribe the same handler that Construct added.
		/// </summary>
		private ConnectionEventHandler onOptionsChangedDelegate;
		private Project2 m_Project;
		/// <summary>
		/// Reset to None at the start of each batch. Each Visit removes the sources that already
		/// produced a login from the allowed set; for example, after stored credentials succeeded
		/// once, later sources in the same run start at integrated security.
		/// </summary>
		private UpdateSourceFlags m_UsedCredentialFlags;

		private DiagramController m_Controller;
		/// <summary>
		/// Both flags are recomputed by DetermineSelections whenever the controller raises
		/// NodeStatesChangedBatch.
		/// </summary>
		private bool m_HaveNonGraphIncomingDependenciesToSelection = false;
		private bool m_HaveNonGraphOutgoingDependenciesToSelection = false;

		public DiagramController Controller
		{
			get { return m_Controller; }
			private set { m_Controller = value; }
		}

		public bool HaveNonGraphIncomingDependenciesToSelection
		{
			get { return m_HaveNonGraphIncomingDependenciesToSelection; }
			private set { m_HaveNonGraphIncomingDependenciesToSelection = value; }
		}

		public bool HaveNonGraphOutgoingDependenciesToSelection
		{
			get { return m_HaveNonGraphOutgoingDependenciesToSelection; }
			private set { m_HaveNonGraphOutgoingDependenciesToSelection = value; }
		}

		#region Construct

		/// <summary>
		/// Construct runs before SetupView, so Controller is still null while the options handler
		/// and the menu are wired; Construct does not use it.
		/// </summary>
		public ProjectDiagram(Project2 project, GraphPanel panel)
		{
			Construct(project);
			SetupView(panel);
		}

		/// <summary>
		/// The base ServerGroup is initialised from the stream first, then the same wiring as the
		/// other constructor follows.
		/// </summary>
		public ProjectDiagram(Project2 project, GraphPanel panel, Stream stream)
			: base(stream)
		{
			Construct(project);
			SetupView(panel);
		}

		#endregion Construct

		#region Login Credential Handling

		/// <summary>
		/// Fills in user name, password and authentication type for a live source the engine is
		/// about to open. The allowed sources are all three minus those already used, with
		/// prompting always allowed again. For example, with m_UsedCredentialFlags =
		/// StoredCredentials (1), flags = 2 | 4 = 6. If no source yields a login, including when
		/// there is no progress dialog to prompt on, this throws
		/// AuthenticationTokensUnavailableException.
		/// </summary>
		[ZalriLio.Util.DoNotCaptureVariables]
		public void Visit(LiveDatabaseSource liveDatabaseSource)
		{
			UpdateSourceFlags flags = UpdateSourceFlags.AllSources;
			flags &= ~m_UsedCredentialFlags;
			flags |= UpdateSourceFlags.PromptCredentials;

			UpdateSourceFlags usedFlag;
			ILoginCredentials loginCredential = GetLoginCredentials(liveDatabaseSource.ServerName, liveDatabaseSource.DatabaseName, flags, out usedFlag);
			// usedFlag is None when nothing was found, so a failed attempt removes no source from
			// later calls.
			m_UsedCredentialFlags |= usedFlag;

			if (loginCredential == null)
				throw new AuthenticationTokensUnavailableException(s_strings["Error.NoCredentialsSupplied"], liveDatabaseSource.ServerName, liveDatabaseSource.DatabaseName);

			liveDatabaseSource.UserName = loginCredential.UserName;
			liveDatabaseSource.Password = loginCredential.Password;
			// Integrated security maps to Windows authentication; otherwise the supplied name and
			// password are used as a SQL login.
			liveDatabaseSource.AuthenticationType = loginCredential.UseIntegratedSecurity ? AuthenticationType.Windows : AuthenticationType.Sql;
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Closing the properties form fires its Closed handler, which disposes it and clears the
		/// field. Unsubscribing from the options stops option changes from reaching a disposed
		/// diagram.
		/// </summary>
		public void Dispose()
		{
			// Close any children windows before exiting
			if (m_PropertiesForm != null)
				m_PropertiesForm.Close();

			m_Project.Options.OptionsChanged -= onOptionsChangedDelegate;
			base.Dispose();
		}

		#endregion Dispose

		#region Database Item Lookup

		/// <summary>
		/// The ID is the decimal DependencyViewerID written by GetNodeId; a non-numeric ID makes
		/// long.Parse throw. The node is registered with the controller but not added through
		/// Controller.AddNode, unlike in MapNode.
		/// </summary>
		public INode CreateNode(string persistedEntityID)
		{
			long nativeDependencyViewerID = long.Parse(persistedEntityID);
			IDependencyObject persistedObject = AllDatabaseObjectProxies.GetProxyById(nativeDependencyViewerID);
			return MapNodeFromProxy(persistedObject);
		}

		/// <summary>
		/// Persisted edge IDs have the form "dependency:source:target", for example "42:7:9". Split
		/// stops at three parts, so any further colons stay in the third part and make its parse
		/// fail.
		/// </summary>
		public IEdge CreateEdge(string persistedEdgeID, INode sourceNode, INode targetNode)
		{
			// Crack the persistedObjectID into parts.
			string[] parts = persistedEdgeID.Split(new char[] { ':' }, 3);
			bool isValidFormat = true;
			// With fewer than three parts, the indexing below throws as well, and the catch turns
			// that into the same invalid-format error.
			if (parts == null || parts.Length != 3)
				isValidFormat = false;

			long dependencyId = 0;
			long sourceId = 0;
			long targetId = 0;
			try
			{
				dependencyId = long.Parse(parts[0]);
				sourceId = long.Parse(parts[1]);
				targetId = long.Parse(parts[2]);
			}
			catch (Exception)
			{
				isValidFormat = false;
			}

			if (!isValidFormat)
				throw new InvalidOperationException(string.Format(s_strings["Error.InvalidPersistedEdgeIDX"], persistedEdgeID));

			// Each missing ID wraps the previous error, which builds a chain of causes. The chain
			// is attached only if FindDependency then fails. The first ID may name either a
			// dependency or an object.
			Exception inner = null;
			if (Engine.GetDependencyById(dependencyId) == null &&
				Engine.GetById(dependencyId) == null)
				inner = new InvalidOperationException(string.Format(s_strings["Error.ObjectOrDependencyWithPersistedIDNotFound"], dependencyId));
			if (Engine.GetById(sourceId) == null)
				inner = new InvalidOperationException(string.Format(s_strings["Error.SourceObjectWithPersistedIDNotFound"], sourceId), inner);
			if (Engine.GetById(targetId) == null)
				inner = new InvalidOperationException(string.Format(s_strings["Error.TargetObjectWithPersistedIDNotFound"], targetId), inner);

			IDependency dependency = AllDatabaseObjectProxies.FindDependency(dependencyId, sourceId, targetId);
			if (dependency == null)
				throw new InvalidOperationException(string.Format(s_strings["Error.DependencyNotFoundForPersistedEdgeIDX"], persistedEdgeID), inner);

			// MapEdge makes one edge per pair of source and target nodes. Zero edges (an end is
			// not on the graph) gives null, and more than one is rejected.
			EdgeBase[] edges = CreateAndAddEdgesForDependency(dependency);
			if (edges.Length == 0)
				return null;
			else if (edges.Length == 1)
				return edges[0];
			else
				throw new InvalidOperationException(string.Format(s_strings["Error.CreatedMultipleDependencyEdgesExpectedOne"], persistedEdgeID));
		}

		/// <summary>
		/// This is the inverse of CreateNode. node.Tag must be an IDependencyObject; otherwise the
		/// as-cast yields null and the member access throws.
		/// </summary>
		public string GetNodeId(INode node)
		{
			return (node.Tag as IDependencyObject).DependencyViewerID.ToString();
		}

		public string GetEdgeId(IEdge edge)
		{
			IDependency dependency = (IDependency)edge.Tag;
			long dependencyId = dependency.DependencyViewerID;

			// A missing end is written as 0, for example "42:0:9"; reading it back, CreateEdge
			// then reports that the source object was not found.
			long sourceId = dependency.Source != null ? dependency.Source.DependencyViewerID : 0;
			long targetId = dependency.Target != null ? dependency.Target.DependencyViewerID : 0;

			return string.Format("{0}:{1}:{2}", dependencyId, sourceId, targetId);
		}
		#endregion Database Item Lookup

		#region Events

		/// <summary>
		/// Static, so every diagram construction raises it with the new engine as sender.
		/// </summary>
		public static event EventHandler EngineCreated;

		public static void RaiseEngineCreated(DependencyViewerEngine dependencyViewerEngine)
		{
			if (EngineCreated != null)
				EngineCreated(dependencyViewerEngine, EventArgs.Empty);
		}

		#endregion Events

		#region Engine Handling

		/// <summary>
		/// The order matters. Servers from the session are merged into the engine network, the base
		/// state is reloaded, and the old edges are dropped because dependencies are about to be
		/// re-resolved. After resolving, proxies the engine no longer knows are discarded together
		/// with their nodes, and only then are nodes and edges mapped. Both mapped modes map with
		/// chains and keep only expectedObjects, while Default maps every proxy allowed by the
		/// logins.
		/// </summary>
		public void TakeOverEngine(IDependencySession session, ILoginCollection logins, DatabaseObjectIdList expectedObjects, MapMode mode, IProgressReporter progress)
		{
			// Captured before anything is merged, because later steps add nodes. On a first load
			// the new nodes are therefore left unselected.
			bool diagramIsEmpty = Controller.AllNodes.Count == 0;

			ServerGroup.MergeServers(session, Engine.Network);

			Load(m_Project.Options.ShowConstraintsAsDependencies, progress);

			Controller.RemoveAllEdges();

			SetupEngineForUI(progress);

			AllDatabaseObjectProxies.RemoveUnrecognisedObjects(Engine);

			RemoveOldDatabases();

			ICollection addedNodes = null;

			if (mode == MapMode.Default)
			{
				addedNodes = MapDatabaseObjectsWithChains(logins, null, progress);
				MapAllEdges(progress);
			}
			else if (mode == MapMode.MappedNodes || mode == MapMode.MappedNodesWithChains)
			{
				addedNodes = MapDatabaseObjectsWithChains(logins, expectedObjects, progress);
				MapAllEdges(progress);
			}
			RefreshDatabaseObjectProxies();

			if (!diagramIsEmpty)
			{
				// When loading into a diagram that already had content, only the newly added nodes
				// end up selected, so the user can see what arrived.
				Controller.ClearSelection();

				if (addedNodes != null)
					Controller.SelectNodesByFilter(addedNodes, SortColumn.Extended);
			}

			RefreshNodeStates();

			RecomputeImportance(Engine);

			Controller.RefreshLayoutStatus(progress);
		}

		/// <summary>
		/// Same steps as SetupEngineForUI, but resolves with LoadBehaviour.Full instead of
		/// Incremental. Standard dependencies are resolved before parsed ones, then constraints are
		/// collected, and finally the proxy dependencies are rebuilt from the engine.
		/// </summary>
		public void SetupEngineForMerge(IProgressReporter progress)
		{
			ReportStatus(progress, s_strings["ResolvingStandardDependencies"]);
			Engine.ResolveStandard(LoadBehaviour.Full);

			ReportStatus(progress, s_strings["ResolvingParsedDependencies"]);
			Engine.ResolveParsed(LoadBehaviour.Full);

			ResolveConstraintDependencies();

			AllDatabaseObjectProxies.RebuildDependencies(m_Project.Options.ShowConstraintsAsDependencies, Engine);
		}

		public void SetupEngineForUI(IProgressReporter progress)
		{
			ReportStatus(progress, s_strings["ResolvingStandardDependencies"]);
			Engine.ResolveStandard(LoadBehaviour.Incremental);

			ReportStatus(progress, s_strings["ResolvingParsedDependencies"]);
			Engine.ResolveParsed(LoadBehaviour.Incremental);

			ResolveConstraintDependencies();

			AllDatabaseObjectProxies.RebuildDependencies(m_Project.Options.ShowConstraintsAsDependencies, Engine);
		}

		/// <summary>
		/// A rendering switch for images made from the diagram: while it is not being printed,
		/// nodes keep their on-screen colours (NodeRenderer.UseNodeColorsWhenPrinting).
		/// </summary>
		public void SetPrinting(bool printing)
		{
			NodeRenderer.UseNodeColorsWhenPrinting = !printing;
		}

		/// <summary>
		/// Rebuilds only the proxy dependency links from the engine's current state; it does not
		/// resolve anything in the engine itself.
		/// </summary>
		public void ReRunResolveDependencies()
		{
			AllDatabaseObjectProxies.RebuildDependencies(m_Project.Options.ShowConstraintsAsDependencies, Engine);
		}

		/// <summary>
		/// Importance can change node sizes, so every node is then resized on the panel's thread.
		/// </summary>
		public void RecomputeImportance(DependencyViewerEngine engine)
		{
			Controller.ComputeImportance(engine);
			InvokeRedraw();
		}

		/// <summary>
		/// Control.Invoke runs ResizeAllNodes on the thread that owns the panel and waits for it to
		/// finish, so workers may call this from any thread.
		/// </summary>
		public void InvokeRedraw()
		{
			Controller.GraphPanel.Invoke(new MethodInvoker(ResizeAllNodes));
		}

		/// <summary>
		/// Unlike InvokeRedraw, this measures node layouts instead of setting node sizes.
		/// updateStates only controls whether the main form is invalidated afterwards.
		/// </summary>
		public void RedrawNodes(bool updateStates)
		{
			Controller.GraphPanel.Invoke(new MethodInvoker(delegate()
			{
				using (Graphics graphics = Graphics.FromHwnd(Controller.GraphPanel.Handle))
				{
					foreach (INode node in Controller.AllNodes)
					{
						((NodeRenderer)Controller.GraphPanel.NodeRendererFactory.GetNodeRenderer(node)).MeasureLayout(Controller.GraphPanel, graphics, node);
					}
					if (updateStates)
						Controller.InvalidateMainForm();
				}
			}
			));
		}

		/// <summary>
		/// The counts use shouldMapDependency as the filter, so dependencies hidden by the file
		/// group option are excluded; the remaining arguments are passed straight to the
		/// controller.
		/// </summary>
		public int CountSelectedDependencies(INodeCollection nodes, bool visible, out int incoming, out int outgoing, IList alreadyLoaded)
		{
			return Controller.SumNodeMetrics(nodes, new DependencyFilter(shouldMapDependency), visible, out incoming, out outgoing, alreadyLoaded);
		}

		#endregion

		#region ContextMenu
		public void ShowContextMenu()
		{
			// Visibility depends on the current selection, so it is refreshed just before the menu
			// appears at the mouse position.
			UpdateSelectionMenu();
			m_PopupMenu.ShowPopup(Cursor.Position);
		}

		public void ShowProperties()
		{
			showProperties(false);
		}

		public void CloseProperties()
		{
			if (m_PropertiesForm != null)
				m_PropertiesForm.Close();
		}

		public void ShowSqlScriptProperties()
		{
			showProperties(true);
		}
		#endregion ContextMenu

		#region Node Cropping and size

		/// <summary>
		/// Each selected node gains only one level of incoming neighbours (MapRetinue with depth
		/// limit 1). Then node states, importance and the main form are refreshed once for the
		/// whole selection.
		/// </summary>
		public void AddIncomingForSelection()
		{
			foreach (ObjectNode selected in Controller.SelectedNodes)
				ExpandIncoming(selected);

			RefreshNodeStates();
			RecomputeImportance(Engine);
			Controller.InvalidateMainForm();
		}

		public void AddOutgoingForSelection()
		{
			foreach (ObjectNode selected in Controller.SelectedNodes)
				ExpandOutgoing(selected);

			RefreshNodeStates();
			RecomputeImportance(Engine);
			Controller.InvalidateMainForm();
		}

		/// <summary>
		/// Runs inside a progress dialog, because resolving external references can open
		/// connections and prompt for logins.
		/// </summary>
		public void AddDatabasesForSelection()
		{
			MapSelectionExternalDatabases(Controller.SelectedNodes);
		}

		/// <summary>
		/// Same as AddDatabasesForSelection, but considers every node on the diagram rather than
		/// only the selected ones.
		/// </summary>
		public void AddAllDatabases()
		{
			MapSelectionExternalDatabases(Controller.AllNodes);
		}

		#endregion

		#region SyncObjects Handling

		public void UpdateFromSchema()
		{
			// The properties form is closed before the engine changes the objects it may be
			// showing.
			CloseProperties();

			IProgressDialog progress = ProgressDialogReporter.Create();

			progress.Icon = ((Form)AppHost.MainForm).Icon;

			progress.SetStatus(s_strings["UpdateFromSchema.Title"],
				s_strings["UpdateFromSchema.Success"]
			);

			progress.SetHeading(s_strings["UpdateFromSchema.UpdatingDiagram"]);

			// Setting the dialog enables password prompts in GetLoginCredentials, and clearing the
			// used flags lets every credential source be tried again. m_ProgressDlg is cleared
			// once RunWithProgress returns.
			m_ProgressDlg = progress;
			m_UsedCredentialFlags = UpdateSourceFlags.None;

			progress.RunWithProgress(AppHost.MainForm, new ProgressHandler(UpdateFromSchemaWorker));

			m_ProgressDlg = null;
		}

		/// <summary>
		/// The engine events are handled only for the duration of the update, so objects the engine
		/// adds or removes are reflected in the proxies and nodes as they happen.
		/// </summary>
		public void UpdateFromSchemaWorker(IProgressDialog progressDialog)
		{
			// Subscribe to engine events
			Engine.ObjectsAdded += m_OnObjectsAdded;
			Engine.ObjectsModified += m_OnObjectsModified;
			Engine.ObjectsRemoved += m_OnObjectsRemoved;

			try
			{
				m_BatchOperationCount++;
				// disable idle processing in the main form while the engine is being updated
				AppHost.MainForm.DisableIdleProcessing = true;

				// Passing this diagram as the visitor lets the engine call Visit for each live
				// source that needs credentials.
				Engine.UpdateDatabases(this);

				// All edges are dropped and then rebuilt from freshly resolved dependencies, which
				// keeps stale edges from surviving the update.
				Controller.RemoveAllEdges();

				ReRunResolveDependencies();

				MapAllEdges(null);

				RefreshDatabaseObjectProxies();
			}
			catch (Exception e)
			{
				// Only one level of inner exception is unwrapped for the dialog title; the
				// clean-up steps below still run after a failure.
				Exception inner = (e.InnerException ?? e);
				progressDialog.SetTitle(inner.Message);
			}
			finally
			{
				// Unsubscribe from engine events
				Engine.ObjectsAdded -= m_OnObjectsAdded;
				Engine.ObjectsModified -= m_OnObjectsModified;
				Engine.ObjectsRemoved -= m_OnObjectsRemoved;
			}

			// Runs after unsubscribing and before the batch count drops, so the hidden-dependency
			// state of every node is updated in one pass instead of once per edge change.
			RefreshNodeStates();

			AllDatabaseObjectProxies.RemoveUnrecognisedObjects(Engine);

			RemoveOldDatabases();

			RecomputeImportance(Engine);

			m_BatchOperationCount = System.Math.Max(0, m_BatchOperationCount - 1);
			// reenable the main form idle processing now we have finished
			AppHost.MainForm.DisableIdleProcessing = false;

			// The usage event reports how many servers the network now holds.
			AppHost.ApplicationUsageHelper.ReportFeatureUsage(FeatureUsageEvent.UpdateObjectsEvent(Network.Servers.Count));
			progressDialog.Close();
		}
		#endregion SyncObjects Handling

		#region Rendering

		/// <summary>
		/// Every node on the diagram must be an ObjectNode, or the cast throws.
		/// </summary>
		public void RefreshNodeStates()
		{
			foreach (object node in Controller.AllNodes)
				((ObjectNode)node).UpdateHiddenDependencies(new DependencyFilter(shouldMapDependency));

			Controller.InvalidateMainForm();
			Controller.UpdateMainForm();
		}

		/// <summary>
		/// Collects database objects using the current constraint option, with no progress
		/// reporter.
		/// </summary>
		public void ResolveConstraintDependencies()
		{
			CollectDatabaseObjects(m_Project.Options.ShowConstraintsAsDependencies, null);
		}

		public void RefreshDatabaseObjectProxies()
		{
			AllDatabaseObjectProxies.RemoveUnrecognisedObjects(Engine);
		}

		public void RefreshSelectedNodeStates()
		{
			// Same as RefreshNodeStates, but limited to the selected nodes.
			foreach (object selected in Controller.SelectedNodes)
			{
				((ObjectNode)selected).UpdateHiddenDependencies(new DependencyFilter(shouldMapDependency));
			}

			Controller.InvalidateMainForm();
			Controller.UpdateMainForm();
		}
		#endregion Rendering

		#region Initialisation and Setup

		private void Construct(Project2 project)
		{
			m_Project = project;
			onOptionsChangedDelegate = new ConnectionEventHandler(onOptionsChanged);

			// Removing before adding leaves at most one subscription for this handler, because
			// delegates with the same target and method compare equal.
			project.Options.OptionsChanged -= onOptionsChangedDelegate;
			project.Options.OptionsChanged += onOptionsChangedDelegate;

			RaiseEngineCreated(Engine);
			createContextMenu();

			// The handlers are created here but attached to the engine only inside the two
			// workers.
			m_OnObjectsAdded = new CollectionChangedHandler(EngineManager_ObjectsAdded);
			m_OnObjectsModified = new CollectionChangedHandler(EngineManager_ObjectsModified);
			m_OnObjectsRemoved = new CollectionChangedHandler(EngineManager_ObjectsRemoved);
		}

		/// <summary>
		/// Creates the context menu of the diagram.
		/// </summary>
		private void createContextMenu()
		{
			m_BarManager = AppHost.MainForm.BarManager;

			barButtonItem7 = new BarButtonItem(m_BarManager, s_strings["Menu.SqlScript"]);
			barButtonItem7.ItemClick += new ItemClickEventHandler(barButton7_ItemClick);

			barMenuItemPropertiesDEBUG = new BarButtonItem(m_BarManager, s_strings["Menu.Properties"]);
			barMenuItemPropertiesDEBUG.ItemClick += new ItemClickEventHandler(barMenuItemPropertiesDEBUG_ItemClick);

			barSubItemAdd = new BarSubItem(m_BarManager, s_strings["Menu.Add"]);

			barButtonItemAddIncoming = new BarButtonItem(m_BarManager, s_strings["Menu.Add.Incoming"]);
			barButtonItemAddIncoming.ItemClick += new ItemClickEventHandler(barButtonItemAddIncoming_ItemClick);

			barButtonItemAddOutgoing = new BarButtonItem(m_BarManager, s_strings["Menu.Add.Outgoing"]);
			barButtonItemAddOutgoing.ItemClick += new ItemClickEventHandler(barButtonItemAddOutgoing_ItemClick);

			barButtonItemAddDatabase = new BarButtonItem(m_BarManager, s_strings["Menu.Add.Database"]);
			barButtonItemAddDatabase.ItemClick += new ItemClickEventHandler(barButtonItemAddDatabase_ItemClick);

			barSubItemAdd.AddItem(barButtonItemAddIncoming);
			barSubItemAdd.AddItem(barButtonItemAddOutgoing);
			// BeginGroup draws a separator above the Database item, apart from the two direction
			// items.
			barSubItemAdd.AddItem(barButtonItemAddDatabase).BeginGroup = true;

			m_PopupMenu = new HoverPopupMenu(m_BarManager);
			m_PopupMenu.AddItem(barSubItemAdd);

			// Each Select item forwards a named command to the main form instead of acting on the
			// controller directly.
			BarSubItem isi = new BarSubItem(m_BarManager, "&Select");
			{
				BarButtonItem selectAll = new BarButtonItem(m_BarManager, "&All");
				selectAll.ItemClick += delegate { AppHost.MainForm.ExecuteCommand("SELECTALL"); };
				BarButtonItem selectNone = new BarButtonItem(m_BarManager, "&None");
				selectNone.ItemClick += delegate { AppHost.MainForm.ExecuteCommand("SELECTNONE"); };
				BarButtonItem selectConnected = new BarButtonItem(m_BarManager, "&Connected objects");
				selectConnected.ItemClick += delegate { AppHost.MainForm.ExecuteCommand("SELECTCONNECTED"); };
				BarButtonItem invertSelection = new BarButtonItem(m_BarManager, "&Invert");
				invertSelection.ItemClick += delegate { AppHost.MainForm.ExecuteCommand("INVERTSELECT"); };
				BarButtonItem selectSameType = new BarButtonItem(m_BarManager, "Same &type");
				selectSameType.ItemClick += delegate { AppHost.MainForm.ExecuteCommand("SELECTSAMETYPE"); };
				BarButtonItem selectSameOwner = new BarButtonItem(m_BarManager, "Same &owner");
				selectSameOwner.ItemClick += delegate { AppHost.MainForm.ExecuteCommand("SELECTSAMEOWNER"); };
				BarButtonItem selectSameDatabase = new BarButtonItem(m_BarManager, "Same &database");
				selectSameDatabase.ItemClick += delegate { AppHost.MainForm.ExecuteCommand("SELECTSAMEDATABASE"); };
				BarButtonItem selectIndependent = new BarButtonItem(m_BarManager, "I&ndependent objects");
				selectIndependent.ItemClick += delegate { AppHost.MainForm.ExecuteCommand("SELECTINDEPENDENT"); };

				isi.AddItem(selectAll);
				isi.AddItem(selectNone);
				isi.AddItem(selectConnected);
				isi.AddItem(invertSelection).BeginGroup = true;
				isi.AddItem(selectSameType);
				isi.AddItem(selectSameOwner);
				isi.AddItem(selectSameDatabase);
				isi.AddItem(selectIndependent).BeginGroup = true;
			}

			m_PopupMenu.AddItem(isi).BeginGroup = true;

			BarButtonItem hide = new BarButtonItem(m_BarManager, "&Hide");
			hide.ItemClick += delegate { AppHost.MainForm.ExecuteCommand("HIDE"); };
			m_PopupMenu.AddItem(hide).BeginGroup = true;
			BarButtonItem showHidden = new BarButtonItem(m_BarManager, "Sho&w hidden");
			showHidden.ItemClick += delegate { AppHost.MainForm.ExecuteCommand("SHOWHIDDEN"); };
			m_PopupMenu.AddItem(showHidden);

			BarButtonItem remove = new BarButtonItem(m_BarManager, "&Remove from project");
			remove.ItemClick += delegate { AppHost.MainForm.ExecuteCommand("REMOVEFROMPROJECT"); };
			m_PopupMenu.AddItem(remove).BeginGroup = true;

			// The SQL script and Properties items go last; UpdateSelectionMenu sets their
			// visibility each time the menu opens.
			m_PopupMenu.AddItem(barButtonItem7).BeginGroup = true;
			m_PopupMenu.AddItem(barMenuItemPropertiesDEBUG);
		}
		#endregion Initialisation and Setup

		#region Context menu handling

		/// <summary>
		/// Outside batches, NodeEdgesChanged updates a node's hidden-dependency state.
		/// NodeStatesChangedBatch recomputes the flags that say whether unmapped dependencies
		/// exist.
		/// </summary>
		private void SetupView(GraphPanel graphPanel)
		{
			Controller = new DiagramController(graphPanel);
			Controller.NodeEdgesChanged += new NodeEventHandler(m_Controller_NodeEdgesChanged);
			Controller.NodeStatesChangedBatch += new EventHandler(m_Controller_NodeStatesChangedBatch);
		}

		#endregion

		#region Dialog opening

		/// <summary>
		/// Callers may pass null; status is then simply not reported, as MapAllEdges(null) relies
		/// on.
		/// </summary>
		private void ReportStatus(IProgressReporter progress, string status)
		{
			if (progress != null)
				progress.ReportStatus(status);
		}

		#region Options changes

		/// <summary>
		/// Handles two option changes. For file group visibility, it removes or adds edges node by
		/// node. For constraint visibility, it rebuilds the proxies, removes the nodes and edges
		/// that vanished, checks that none remain, maps the added objects next to existing nodes,
		/// and remaps edges. Every change then ends with a redraw and a refresh of the main form.
		/// </summary>
		private void onOptionsChanged(object sender, OptionsChangedEventArgs e)
		{
			if (e.Type == ConnectionStage.FileGroupVisibility)
			{
				foreach (INode node in Controller.AllNodes)
				{
					IDependencyObject obj = (IDependencyObject)node.Tag;
					if (m_Project.Options.HideFileGroupDependencies)
						UnmapDependencies(obj);
					else
						MapSelectedDependencies(obj);
				}
				Controller.InvalidateMainForm();
			}
			else if (e.Type == ConnectionStage.ConstraintVisibility)
			{
				ArrayList removedObjects = new ArrayList();
				ArrayList removedDependencies = new ArrayList();
				ArrayList addedObjects = new ArrayList();
				// RefreshProxies fills the three lists; the removed lists are compared against
				// node objects and edge tags below.
				RefreshProxies(m_Project.Options.ShowConstraintsAsDependencies, removedObjects, removedDependencies, addedObjects, Engine);

				ArrayList nodesToRemove = new ArrayList();
				foreach (ObjectNode node in Controller.AllNodes)
				{
					if (removedObjects.Contains(node.Object))
						nodesToRemove.Add(node);
				}

				ArrayList edgesToRemove = new ArrayList();
				foreach (IEdge edge in Controller.AllEdges)
				{
					if (removedDependencies.Contains(edge.Tag))
						edgesToRemove.Add(edge);
				}

				// Every edge touching a removed node must be in edgesToRemove before RemoveNodes
				// runs, or it will be left dangling.
				Controller.RemoveNodes(nodesToRemove);
				Controller.RemoveEdges(edgesToRemove);

				// Consistency check: when constraints are shown as dependencies, no node may still
				// be a constraint; otherwise, no edge may. Any leftover item aborts with a trace
				// of its ID.
				if (m_Project.Options.ShowConstraintsAsDependencies)
				{
					foreach (ObjectNode node in Controller.AllNodes)
					{
						if ((node.Object as IDatabaseConstraint).IsaConstraint)
							throw new InvalidOperationException(string.Format(s_strings["Error.ConstraintObjectsRemovedFromGraphButStillFoundX"], traceFromDatabaseObject(node.Object)));
					}
				}
				else
				{
					foreach (IEdge edge in Controller.AllEdges)
					{
						if ((edge.Tag as IDatabaseConstraint).IsaConstraint)
							throw new InvalidOperationException(string.Format(s_strings["Error.ConstraintDependenciesRemovedFromGraphButStillFoundX"], traceFromDatabaseObject(edge.Tag as IDependencyObject)));
					}
				}

				// An added object is mapped only if one of its incoming sources or outgoing
				// targets is already on the graph; the first match is enough.
				foreach (IDependencyObject obj in addedObjects)
				{
					bool mapped = false;
					foreach (IDependency incoming in obj.IncomingDependencies)
					{
						if (Controller.EntityMap.ContainsItem(incoming.Source))
						{
							MapDatabaseObject(obj);
							mapped = true;
							break;
						}
					}

					if (!mapped)
					{
						foreach (IDependency outgoing in obj.OutgoingDependencies)
						{
							if (Controller.EntityMap.ContainsItem(outgoing.Target))
							{
								MapDatabaseObject(obj);
								mapped = true;
								break;
							}
						}
					}
				}

				// Edges for the newly mapped objects, and for any newly created dependencies, are
				// added here for every node.
				foreach (ObjectNode node in Controller.AllNodes)
					MapSelectedDependencies(node.Object);

				RecomputeImportance(Engine);
			}

			InvokeRedraw();

			// Failures while refreshing the main form are swallowed, so the option change itself
			// still counts as done.
			try
			{
				if (AppHost.MainForm != null)
				{
					AppHost.MainForm.UpdateCommandStates();
					AppHost.MainForm.RefreshViews();
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion

		#region MapNodes

		/// <summary>
		/// Maps every proxy with no login filter, no expected list and no chains.
		/// </summary>
		public void MapDatabaseObjectsOnly(IProgressReporter progress)
		{
			MapDatabaseObjectsNoChainsOverload(null, null, progress);
		}

		public ICollection MapDatabaseObjectsNoChainsOverload(ILoginCollection logins, DatabaseObjectIdList expectedObjects, IProgressReporter progress)
		{
			return MapAllDatabaseObjectProxies(logins, expectedObjects, progress, false);
		}

		public ICollection MapDatabaseObjectsWithChains(ILoginCollection logins, DatabaseObjectIdList expectedObjects, IProgressReporter progress)
		{
			return MapAllDatabaseObjectProxies(logins, expectedObjects, progress, true);
		}

		/// <summary>
		/// A proxy is skipped when logins are given and none of them is enabled for its server and
		/// database, when its ID is invalid, or when it is not in expectedObjects. Proxies already
		/// on the graph are not mapped again but still count as found.
		/// </summary>
		private ICollection MapAllDatabaseObjectProxies(ILoginCollection logins, DatabaseObjectIdList expectedObjects, IProgressReporter progress, bool withChains)
		{
			ArrayList addedNodes = new ArrayList();

			ReportStatus(progress, s_strings["MappingNodes"]);

			foreach (IDependencyObject dependencyViewerObj in AllDatabaseObjectProxies)
			{
				if (logins != null && !logins.ContainsEnabledLogin(dependencyViewerObj.ServerName, dependencyViewerObj.DatabaseName))
					continue;

				DatabaseObjectId existingEntity = DatabaseObjectId.FromDatabaseObject(dependencyViewerObj);
				if (!existingEntity.IsValid)
					continue;

				if (expectedObjects != null)
				{
					if (!expectedObjects.Contains(existingEntity))
						continue;
				}

				if (!Controller.EntityMap.ContainsItem(dependencyViewerObj))
				{
					GraphNodeBase node;
					if (withChains)
						node = MapDatabaseObjectWithChains(dependencyViewerObj);
					else
						node = MapDatabaseObject(dependencyViewerObj);
					if (node != null)
						addedNodes.Add(node);
				}

				// This changes the caller's list: whatever remains after the loop was expected but
				// not found.
				if (expectedObjects != null)
					expectedObjects.Remove(existingEntity);
			}

			if (expectedObjects != null)
			{
				if (expectedObjects.Count > 0)
				{
					// Missing IDs are listed one per line after a blank line. For example, three
					// expected and two found produces one error whose count is 1.
					string objects = string.Empty;
					foreach (DatabaseObjectId matchedDatabaseObject in expectedObjects)
					{
						objects += matchedDatabaseObject.ID + "\r\n";
					}
					if (objects != string.Empty)
						objects = "\r\n\r\n" + objects;

					AppHost.AddErrorMessage(string.Format(s_strings["ErrorMappingNodesXLeft"], expectedObjects.Count), objects, null);
				}
			}

			return addedNodes;
		}

		public GraphNodeBase MapDatabaseObject(IDependencyObject entity)
		{
			return MapNode(entity, false);
		}

		public GraphNodeBase MapDatabaseObjectWithChains(IDependencyObject entity)
		{
			return MapNode(entity, true);
		}

		/// <summary>
		/// Fails if the object already has a view. A node is external when the object is an
		/// unresolved reference whose server and database are not among the group's databases. The
		/// EntityMap link is made before registration, so lookups from either side work at once.
		/// </summary>
		private GraphNodeBase MapNodeFromProxy(IDependencyObject entity)
		{
			if (Controller.EntityMap.ContainsItem(entity))
				throw new InvalidOperationException(string.Format(s_strings["Error.AlreadyCreatedNodeForX"], traceFromDatabaseObject(entity)));

			ObjectNode node = new ObjectNode();
			node.Tag = entity;
			node.IsUnresolved = entity.IsUnresolvedReference;
			node.IsExternal = entity.IsUnresolvedReference && !ContainsDatabase(entity.ServerName, entity.DatabaseName);

			Controller.EntityMap.AddLink(entity, node);

			Controller.RegisterNodeExistence(node);

			return node;
		}

		/// <summary>
		/// For an object already mapped, this returns its single existing node; several views, or a
		/// view that is an edge, throw. With mapDependencies, chains are followed from depth 1:
		/// incoming up to UsedByChainLength and outgoing up to UsesChainLength.
		/// </summary>
		private GraphNodeBase MapNode(IDependencyObject entity, bool mapDependencies)
		{
			// shouldMapObject accepts every object, so this return is not reached with the current
			// filter.
			if (!shouldMapObject(entity))
				return null;

			if (Controller.EntityMap.ContainsItem(entity))
			{
				IGraphItem[] entities = Controller.EntityMap.GetViewsForItem(entity);
				if (entities.Length != 1)
					throw new InvalidOperationException(string.Format(s_strings["Error.ExpectedOneNodeOnGraphAlready"], entity.DependencyViewerID, entities.Length));

				if (entities[0] is IEdge)
					throw new InvalidOperationException(string.Format(s_strings["Error.CannotMapNodeAlreadyMappedAsEdge"], traceFromDatabaseObject(entity)));

				return (GraphNodeBase)entities[0];
			}

			GraphNodeBase node = MapNodeFromProxy(entity);

			if (node != null)
			{
				Controller.AddNode(node);
			}

			if (mapDependencies)
			{
				// For example, with UsesChainLength 2, targets are added at depth 1 and their
				// targets at depth 2; the call at depth 3 returns at once.
				MapRetinue(entity, RetinueDirection.Incoming, 1, m_Project.Options.UsedByChainLength);
				MapRetinue(entity, RetinueDirection.Outgoing, 1, m_Project.Options.UsesChainLength);
			}
			return node;
		}

		private void mapSelectedObject(ObjectNode proxyNode, RetinueDirection retinue)
		{
			MapRetinue(proxyNode.Object, retinue, 1, 1);
		}

		public void ExpandIncoming(ObjectNode proxyNode)
		{
			mapSelectedObject(proxyNode, RetinueDirection.Incoming);
		}

		public void ExpandOutgoing(ObjectNode proxyNode)
		{
			mapSelectedObject(proxyNode, RetinueDirection.Outgoing);
		}

		/// <summary>
		/// Depth-first walk in one direction. Each neighbour not yet on the graph gets a node, its
		/// edges, and a recursive call at depth + 1. Neighbours already present are not followed,
		/// which also stops cycles. The object and every dependency must implement
		/// IDatabaseConstraint.
		/// </summary>
		private void MapRetinue(IDependencyObject entity, RetinueDirection retinueType, int currentDepth, int depthLimit)
		{
			// With a limit of 1, neighbours are processed at depth 1 and the recursive calls at
			// depth 2 return immediately.
			if (currentDepth > depthLimit)
				return;

			if (!(entity is IDatabaseConstraint))
				throw new InvalidOperationException(s_strings["Error.NotProxyEntity"]);

			DependencyCollection retinue;
			if (retinueType == RetinueDirection.Incoming)
				retinue = entity.IncomingDependencies;
			else if (retinueType == RetinueDirection.Outgoing)
				retinue = entity.OutgoingDependencies;
			else
				throw new ArgumentException("ProjectDiagram.MapRetinue", "RetinueType");

			foreach (IDependency dependency in retinue)
			{
				if (!(dependency is IDatabaseConstraint))
					throw new InvalidOperationException(s_strings["Error.NotProxyEntity"]);

				IDependencyObject retinueObject;
				if (retinueType == RetinueDirection.Incoming)
					retinueObject = dependency.Source;
				else if (retinueType == RetinueDirection.Outgoing)
					retinueObject = dependency.Target;
				else
					throw new ArgumentException("ProjectDiagram.MapRetinue", "RetinueType");

				if (dependency.Source != null && dependency.Target != null)
				{
					if (!Controller.ContainsEntity(retinueObject))
					{
						MapDatabaseObject(retinueObject);
						MapSelectedDependencies(retinueObject);
						MapRetinue(retinueObject, retinueType, currentDepth + 1, depthLimit);
					}
				}
				else
				{
					// Dependencies with a missing end are logged as non-critical errors and not
					// followed.
					reportDependencyWithoutSourceOrTarget(dependency);
				}
			}
		}
		#endregion

		#region MapEdges

		/// <summary>
		/// Creates one edge for each pair of source and target views that are nodes; views that are
		/// edges are skipped. For example, one source node and two target nodes give two edges.
		/// Each edge is linked in the EntityMap under the tag and hidden if either end is hidden.
		/// The edges are returned without being added to the controller.
		/// </summary>
		private EdgeBase[] MapEdge(IDependencyObject source, IDependencyObject target, IHasDependencyId edgeTrackability)
		{
			IGraphItem[] sourceNodes = Controller.EntityMap.GetViewsForItem(source);
			IGraphItem[] targetNodes = Controller.EntityMap.GetViewsForItem(target);

			ArrayList edgesToCreate = new ArrayList();

			foreach (IGraphItem sourceNode in sourceNodes)
			{
				GraphNodeBase sourceNode2 = sourceNode as GraphNodeBase;
				foreach (IGraphItem targetNode in targetNodes)
				{
					GraphNodeBase targetNode2 = targetNode as GraphNodeBase;
					if (sourceNode2 != null && targetNode2 != null)
					{
						GraphEdge edge = new GraphEdge(sourceNode2, targetNode2);
						edge.Tag = edgeTrackability;
						Controller.EntityMap.AddLink(edgeTrackability, edge);
						if (!sourceNode2.IsVisible || !targetNode2.IsVisible)
							edge.IsVisible = false;

						edgesToCreate.Add(edge);
					}
				}
			}

			return (EdgeBase[])edgesToCreate.ToArray(typeof(EdgeBase));
		}

		public EdgeBase[] CreateEdgesForDependency(IDependency dependency)
		{
			return MapEdge(dependency.Source, dependency.Target, dependency);
		}

		public EdgeBase[] CreateEdgesBetweenObjects(IDependencyObject source, IDependencyObject target, IDependencyObject forwardMapping)
		{
			return MapEdge(source, target, forwardMapping);
		}

		/// <summary>
		/// Adds each created edge to the controller and returns the same array.
		/// </summary>
		public EdgeBase[] CreateAndAddEdgesBetween(IDependencyObject source, IDependencyObject target, IDependencyObject forwardMapping)
		{
			EdgeBase[] copies = CreateEdgesBetweenObjects(source, target, forwardMapping);
			foreach (EdgeBase edge in copies)
				Controller.AddEdge(edge);

			return copies;
		}

		public EdgeBase[] CreateAndAddEdgesForDependency(IDependency dependency)
		{
			EdgeBase[] copies = CreateEdgesForDependency(dependency);
			foreach (EdgeBase edge in copies)
				Controller.AddEdge(edge);

			return copies;
		}

		#endregion

		#region Edge Cropping

		/// <summary>
		/// Iterates over every proxy; those without a node are skipped inside the include methods,
		/// so only dependencies between mapped objects get edges.
		/// </summary>
		public void MapAllEdges(IProgressReporter progress)
		{
			ReportStatus(progress, s_strings["MappingEdges"]);

			foreach (IDependencyObject obj in AllDatabaseObjectProxies)
				MapSelectedDependencies(obj);
		}

		private void MapSelectedDependencies(IDependencyObject entity)
		{
			IncludeRelevantIncomingDependencies(entity);
			IncludeRelevantOutgoingDependencies(entity);
		}

		/// <summary>
		/// Only runs for an object on the graph, and skips dependencies that already have an edge.
		/// If the add-external option is set, unresolved ends may be added as nodes first. When an
		/// end is present but simply not mapped, no edge is made and nothing is logged, because the
		/// report only covers null ends.
		/// </summary>
		private void IncludeRelevantIncomingDependencies(IDependencyObject obj)
		{
			BidirectionalLinkMap entityMap = Controller.EntityMap;

			if (!entityMap.ContainsItem(obj))
				return;

			foreach (IDependency edgeTrackability in obj.IncomingDependencies)
			{
				if (entityMap.ContainsItem(edgeTrackability))
					continue;

				if (shouldMapDependency(edgeTrackability))
				{
					MapAnyUnderlyingReferences(edgeTrackability);

					if (entityMap.ContainsItem(edgeTrackability.Source) && entityMap.ContainsItem(edgeTrackability.Target))
						CreateAndAddEdgesForDependency(edgeTrackability);
					else
						reportDependencyWithoutSourceOrTarget(edgeTrackability);
				}
			}
		}

		/// <summary>
		/// Mirror of the incoming case, walking the object's outgoing dependencies.
		/// </summary>
		private void IncludeRelevantOutgoingDependencies(IDependencyObject obj)
		{
			BidirectionalLinkMap entityMap = Controller.EntityMap;

			if (!entityMap.ContainsItem(obj))
				return;

			foreach (IDependency edgeTrackability in obj.OutgoingDependencies)
			{
				if (entityMap.ContainsItem(edgeTrackability))
					continue;

				if (shouldMapDependency(edgeTrackability))
				{
					MapAnyUnderlyingReferences(edgeTrackability);

					if (entityMap.ContainsItem(edgeTrackability.Source) && entityMap.ContainsItem(edgeTrackability.Target))
						CreateAndAddEdgesForDependency(edgeTrackability);
					else
						reportDependencyWithoutSourceOrTarget(edgeTrackability);
				}
			}
		}

		/// <summary>
		/// Unresolved ends are mapped without chains. This lets the edge check that follows find
		/// both ends on the graph.
		/// </summary>
		private void MapAnyUnderlyingReferences(IDependency dependency)
		{
			if (m_Project.Options.AddExternalAndUnresolvedReferences)
			{
				if (dependency.Source != null && dependency.Source.IsUnresolvedReference)
					MapDatabaseObject(dependency.Source);

				if (dependency.Target != null && dependency.Target.IsUnresolvedReference)
					MapDatabaseObject(dependency.Target);
			}
		}

		/// <summary>
		/// An item implementing both interfaces is traced as an object, because that test comes
		/// first.
		/// </summary>
		private string traceFromDatabaseObject(IHasDependencyId entity)
		{
			if (entity is IDependencyObject)
			{
				IDependencyObject obj = entity as IDependencyObject;
				return string.Format(s_strings["Trace.Object"], obj.DependencyViewerID, obj.ShortName);
			}
			else if (entity is IDependency)
			{
				IDependency dependency = entity as IDependency;
				return string.Format(s_strings["Trace.Dependency"], dependency.DependencyViewerID, dependency.SourceName, dependency.TargetName);
			}
			else
			{
				return string.Format(s_strings["Trace.Unknown"]);
			}
		}

		/// <summary>
		/// Removes every edge on the object's nodes that shouldMapDependency now rejects, judged by
		/// the objects at the edge's two ends.
		/// </summary>
		private void UnmapDependencies(IDependencyObject selected)
		{
			ArrayList retinueEdges = new ArrayList();

			foreach (IGraphItem item in Controller.EntityMap.GetViewsForItem(selected))
			{
				INode visibleNode = item as INode;
				if (visibleNode != null)
				{
					foreach (IEdge edge in visibleNode.ConnectingEdges)
					{
						IDependencyObject sourceNode = (IDependencyObject)edge.SourceNode.Tag;
						IDependencyObject targetNode = (IDependencyObject)edge.TargetNode.Tag;

						if (!shouldMapDependency(sourceNode, targetNode))
							retinueEdges.Add(edge);
					}
				}
			}
			Controller.RemoveEdges(retinueEdges);
		}
		#endregion

		#region DetermineSelections

		/// <summary>
		/// Counts the dependencies not on the graph for the selection of AppHost.Project's diagram.
		/// Without a project, the two flags keep their previous values.
		/// </summary>
		private void DetermineSelections()
		{
			int incoming;
			int outgoing;

			if (AppHost.Project != null)
			{
				CountSelectedDependencies(AppHost.Project.Diagram.Controller.SelectedNodes, false, out incoming, out outgoing, null);

				HaveNonGraphIncomingDependenciesToSelection = incoming > 0;
				HaveNonGraphOutgoingDependenciesToSelection = outgoing > 0;
			}
		}
		#endregion

		#region Selection Menu

		/// <summary>
		/// Worked case: one selected node with 2 unmapped incoming dependencies and 0 outgoing,
		/// with actions allowed, shows Add Incoming, hides Add Outgoing, and keeps the Add submenu.
		/// Add Database also needs an external node among the selection.
		/// </summary>
		private void UpdateSelectionMenu()
		{
			// Load visibility constants
			BarItemVisibility indicateVisible = BarItemVisibility.Always;
			BarItemVisibility indicateHidden = BarItemVisibility.Never;

			bool haveSelection = Controller.NodeCount > 0 && Controller.SelectedCount > 0;

			int incoming;
			int outgoing;
			CountSelectedDependencies(Controller.SelectedNodes, false, out incoming, out outgoing, null);

			bool actionAllowed = AppHost.MainForm.IsActionAllowedMaster;

			barButtonItemAddDatabase.Visibility = (haveSelection && Controller.AnyExternalNodesSelected && actionAllowed) ? indicateVisible : indicateHidden;
			barButtonItemAddIncoming.Visibility = (haveSelection && incoming > 0 && actionAllowed) ? indicateVisible : indicateHidden;
			barButtonItemAddOutgoing.Visibility = (haveSelection && outgoing > 0 && actionAllowed) ? indicateVisible : indicateHidden;

			// Hide the entire menu if all options are hidden
			barSubItemAdd.Visibility = (barButtonItemAddDatabase.Visibility == indicateHidden && barButtonItemAddIncoming.Visibility == indicateHidden && barButtonItemAddOutgoing.Visibility == indicateHidden) ? indicateHidden : indicateVisible;

			barButtonItem7.Visibility = indicateHidden;
			// The SQL script item appears only for exactly one selected node whose script status
			// is not GroupMode.Alternate.
			if (haveSelection && Controller.SelectedNodes.Count == 1 && actionAllowed && ((ObjectNode)Controller.SelectedNodes[0]).SqlScriptStatus != GroupMode.Alternate)
				barButtonItem7.Visibility = indicateVisible;

			barMenuItemPropertiesDEBUG.Visibility = indicateVisible;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Does nothing without a selection. A single form is created on first use, owned by the
		/// main form, and reused afterwards; each call picks the page and brings the form to the
		/// front.
		/// </summary>
		private void showProperties(bool gotoSqlScript)
		{
			if (Controller.SelectedCount == 0)
				return;

			if (m_PropertiesForm == null)
			{
				m_PropertiesForm = new NodePropertiesForm();
				m_PropertiesForm.Closed += new EventHandler(frmSqlScriptProperties_Closed);
				m_PropertiesForm.Owner = (Form)AppHost.MainForm;

				m_PropertiesForm.Show();
			}

			if (gotoSqlScript == true)
				m_PropertiesForm.ActivePage = NodePropertiesForm.ActivePageKind.Script;
			else
				m_PropertiesForm.ActivePage = NodePropertiesForm.ActivePageKind.General;

			m_PropertiesForm.Activate();
		}

		private void barMenuItemPropertiesDEBUG_ItemClick(object sender, ItemClickEventArgs e)
		{
			ShowProperties();
		}
		#endregion Properties

		// Reset the form field to null when we close it

		private void frmSqlScriptProperties_Closed(object sender, System.EventArgs e)
		{
			if (m_PropertiesForm != null)
			{
				// Disposing it here means the next showProperties creates a fresh form.
				m_PropertiesForm.Dispose();

				m_PropertiesForm = null;
			}
		}
		#endregion

		#region MapDependencies

		private void barButtonItemAddIncoming_ItemClick(object sender, ItemClickEventArgs e)
		{
			AddIncomingForSelection();
		}

		private void barButtonItemAddOutgoing_ItemClick(object sender, ItemClickEventArgs e)
		{
			AddOutgoingForSelection();
		}

		private void barButtonItemAddDatabase_ItemClick(object sender, ItemClickEventArgs e)
		{
			AddDatabasesForSelection();
		}

		/// <summary>
		/// Follows the same pattern as UpdateFromSchema; the selection reaches the worker through
		/// m_ExternalSelection.
		/// </summary>
		private void MapSelectionExternalDatabases(INodeCollection selection)
		{
			IProgressDialog progress = ProgressDialogReporter.Create();

			progress.Icon = ((Form)AppHost.MainForm).Icon;

			progress.SetStatus(s_strings["MapSelectionExternalDBs.Title"],
				s_strings["MapSelectionExternalDBs.Success"]
			);

			progress.SetHeading(s_strings["MapSelectionExternalDBs.AugmentingDiagram"]);

			m_ProgressDlg = progress;
			m_UsedCredentialFlags = UpdateSourceFlags.None;
			m_ExternalSelection = selection;

			progress.RunWithProgress(AppHost.MainForm, new ProgressHandler(MapExternalDatabasesWorker));

			m_ProgressDlg = null;
		}

		/// <summary>
		/// Collects the engine objects behind the selected external nodes, plus a server, database
		/// and short-name key for each. After remapping, those keys are used to find and select the
		/// resulting nodes.
		/// </summary>
		private void MapExternalDatabasesWorker(IProgressDialog progress)
		{
			ArrayList externalNodes = new ArrayList();
			ArrayList serversAndDBs = new ArrayList();

			foreach (ObjectNode proxy in m_ExternalSelection)
			{
				// Cancelling returns before any engine change, before the batch count is raised
				// and before idle processing is turned off.
				if (progress.Cancel)
				{
					progress.Pulse();
					return;
				}

				if (!proxy.IsExternal)
					continue;

				DatabaseObjectProxy databaseObject = proxy.Object as DatabaseObjectProxy;

				if (databaseObject == null)
					continue;
				// Proxies with no Real object are skipped, because the engine resolves the Real
				// objects rather than the proxies.
				if (databaseObject.Real == null)
					continue;

				externalNodes.Add(databaseObject.Real);

				ExternalDatabaseKey source = new ExternalDatabaseKey();
				source.ServerName = databaseObject.ServerName;
				source.DatabaseName = databaseObject.DatabaseName;
				source.ShortName = databaseObject.ShortName;
				serversAndDBs.Add(source);
			}

			// Subscribe to engine events
			Engine.ObjectsAdded += m_OnObjectsAdded;
			Engine.ObjectsModified += m_OnObjectsModified;
			Engine.ObjectsRemoved += m_OnObjectsRemoved;

			try
			{
				// Stop the main form processing, so we can update our engine, without it re-updating the screen on every update
				AppHost.MainForm.DisableIdleProcessing = true;
				m_BatchOperationCount++;
				// Add databases and remap all objects
				Engine.ResolveExternalReferences(this, externalNodes);

				Controller.RemoveAllEdges();

				ReRunResolveDependencies();

				MapAllEdges(null);

				RefreshDatabaseObjectProxies();
			}
			catch (Exception e)
			{
				// Unlike UpdateFromSchemaWorker, the title shows the outer exception's message.
				progress.SetTitle(e.Message);
			}
			finally
			{
				Engine.ObjectsAdded -= m_OnObjectsAdded;
				Engine.ObjectsModified -= m_OnObjectsModified;
				Engine.ObjectsRemoved -= m_OnObjectsRemoved;
			}

			AllDatabaseObjectProxies.RemoveUnrecognisedObjects(Engine);

			RemoveOldDatabases();

			RefreshNodeStates();

			// Get nodes for external database
			Controller.ClearSelection();
			ArrayList externalArrayList = new ArrayList();
			foreach (ObjectNode node in Controller.AllNodes)
			{
				foreach (ExternalDatabaseKey entryToAdd in serversAndDBs)
				{
					if (node.Object.DatabaseName == entryToAdd.DatabaseName &&
					node.Object.ServerName == entryToAdd.ServerName &&
					node.Object.ShortName == entryToAdd.ShortName)
					{
						externalArrayList.Add(node);
						break;
					}
				}
			}

			// Select the nodes for the external database
			Controller.SelectNodesByFilter(externalArrayList, SortColumn.Default);

			RecomputeImportance(Engine);

			m_BatchOperationCount = System.Math.Max(0, m_BatchOperationCount - 1);

			// Re-enable the idle processing in the main form
			AppHost.MainForm.DisableIdleProcessing = false;

			progress.Close();
		}

		/// <summary>
		/// Removes every node whose proxy is no longer in AllDatabaseObjectProxies, along with all
		/// of its edges. An edge joining two such nodes is collected only once, and edges are
		/// removed before nodes. Each node's object must be a DatabaseObjectProxy.
		/// </summary>
		private void RemoveOldDatabases()
		{
			ArrayList nodesToUnmap = new ArrayList();
			ArrayList edgesToUnmap = new ArrayList();

			foreach (ObjectNode node in Controller.AllNodes)
			{
				DatabaseObjectProxy entity = (DatabaseObjectProxy)node.Object;

				if (AllDatabaseObjectProxies.ContainsObject(entity))
					continue;

				nodesToUnmap.Add(node);

				foreach (IEdge edge in node.ConnectingEdges)
				{
					DependencyProxy dependency = (DependencyProxy)edge.Tag;
					if (!edgesToUnmap.Contains(edge))
						edgesToUnmap.Add(edge);
				}
			}

			// Unmap the old edges and nodes
			Controller.RemoveEdges(edgesToUnmap);
			Controller.RemoveNodes(nodesToUnmap);
		}
		#endregion

		#region Handling external services and databases
		/// <summary>
		/// Tries sources in a fixed order: stored logins (integrated then SQL, for the exact
		/// database and then the server-wide entry), then a test connection with integrated
		/// security, then a prompt. usedFlag names the source that produced the result, or None.
		/// </summary>
		[ZalriLio.Util.DoNotCaptureVariables]
		private ILoginCredentials GetLoginCredentials(string serviceName, string databaseName, UpdateSourceFlags flags, out UpdateSourceFlags usedFlag)
		{
			ILoginCredentials LC = null;
			usedFlag = UpdateSourceFlags.None;
			// Try stored login credentials
			if ((flags & UpdateSourceFlags.StoredCredentials) == UpdateSourceFlags.StoredCredentials)
			{
				// try integrated with the exact database
				LC = m_Project.LoginCredentials.FindLogin(serviceName, databaseName, true);
				// if fails, try SQL with the exact database
				if (LC == null) LC = m_Project.LoginCredentials.FindLogin(serviceName, databaseName, false);
				// if fails, try integrated with any database
				if (LC == null) LC = m_Project.LoginCredentials.FindLogin(serviceName, string.Empty, true);
				// if fails, try SQL with any database
				if (LC == null) LC = m_Project.LoginCredentials.FindLogin(serviceName, string.Empty, false);

				// if we got credentials from storage, mark them as such
				if (LC != null)
					usedFlag = UpdateSourceFlags.StoredCredentials;
			}

			// ok, we've exhausted all stored possibilities
			if (LC == null && (flags & UpdateSourceFlags.IntegratedSecurity) == UpdateSourceFlags.IntegratedSecurity)
			{
				string message;
				// Integrated security is accepted only if a test connection opens; the failure
				// message is not used.
				if (ServerConnectionTester.TryOpenConnection(serviceName, databaseName, true, null, null, out message))
					LC = new Login(serviceName, databaseName, true);

				if (LC != null)
					usedFlag = UpdateSourceFlags.IntegratedSecurity;
			}

			// we haven't got credentials, let's see if we're allowed to prompt
			if (LC == null && m_ProgressDlg != null && (flags & UpdateSourceFlags.PromptCredentials) == UpdateSourceFlags.PromptCredentials)
			{
				// Prompting needs both the PromptCredentials flag and an active progress dialog.
				// If the user cancels, the result is null.
				SinglePasswordForm sp = new SinglePasswordForm();
				sp.InstanceName = serviceName;
				sp.DatabaseName = databaseName;
				if (m_ProgressDlg.ShowModal(sp) == DialogResult.OK)
					LC = new Login(serviceName, databaseName, sp.UseIntegratedSecurity, sp.UserName, sp.Password, true);

				if (LC != null)
					usedFlag = UpdateSourceFlags.PromptCredentials;
			}

			// return what we got
			return LC;
		}
		#endregion

		#region Diagram updating

		/// <summary>
		/// Adds proxies for the engine's new objects and relinks dependencies. Only the new objects
		/// that are neighbours of nodes already on the graph are mapped, and then edges are
		/// remapped. Errors are shown and then rethrown, so the engine operation sees the failure.
		/// </summary>
		private void EngineManager_ObjectsAdded(object sender, DatabaseObjectsEventArgs e)
		{
			try
			{
				ArrayList objectsToMap = new ArrayList();

				AllDatabaseObjectProxies.AddObjects(e.DatabaseObjects, m_Project.Options.ShowConstraintsAsDependencies, objectsToMap);

				AllDatabaseObjectProxies.LinkDependencies(m_Project.Options.ShowConstraintsAsDependencies, Engine);

				ArrayList newNodes = new ArrayList();
				foreach (IDependencyObject obj in objectsToMap)
					if (AllowedToMap(obj))
						newNodes.Add(obj);

				foreach (IDependencyObject obj in newNodes)
				{
					MapDatabaseObject(obj);
				}

				MapAllEdges(null);
			}
			catch (Exception exception)
			{
				AppHost.ShowUnhandledError(exception, null);
				throw;
			}
		}

		/// <summary>
		/// Scans every node's incoming and outgoing dependencies and compares their ends to obj by
		/// reference. Each call costs roughly nodes times dependencies.
		/// </summary>
		private bool AllowedToMap(IDependencyObject obj)
		{
			foreach (ObjectNode node in Controller.AllNodes)
			{
				foreach (IDependency incoming in node.Object.IncomingDependencies)
				{
					if (incoming.Source == obj)
						return true;
				}

				foreach (IDependency outgoing in node.Object.OutgoingDependencies)
				{
					if (outgoing.Target == obj)
						return true;
				}
			}
			return false;
		}

		private void EngineManager_ObjectsModified(object sender, DatabaseObjectsEventArgs e)
		{
		}

		/// <summary>
		/// Dependencies involving the removed objects are dropped before the objects themselves.
		/// RemoveOldDatabases then deletes the nodes whose proxies are gone.
		/// </summary>
		private void EngineManager_ObjectsRemoved(object sender, DatabaseObjectsEventArgs e)
		{
			AllDatabaseObjectProxies.RemoveDependenciesInvolving(e.DatabaseObjects);
			AllDatabaseObjectProxies.RemoveObjects(e.DatabaseObjects);

			RemoveOldDatabases();
		}

		/// <summary>
		/// Skipped during batches; the worker's RefreshNodeStates covers every node once the batch
		/// ends.
		/// </summary>
		private void m_Controller_NodeEdgesChanged(object sender, NodeEdgesEventArgs e)
		{
			if (m_BatchOperationCount > 0)
				return;

			((ObjectNode)e.Node).UpdateHiddenDependencies(new DependencyFilter(shouldMapDependency));
		}

		private void barButton7_ItemClick(object sender, ItemClickEventArgs e)
		{
			ShowSqlScriptProperties();
		}
		#endregion Diagram updating

		#region Node State Batching

		private void m_Controller_NodeStatesChangedBatch(object sender, EventArgs e)
		{
			DetermineSelections();
		}
		#endregion

		#region Auxillary-Specific Stuff

		/// <summary>
		/// Accepts every object.
		/// </summary>
		private bool shouldMapObject(IDependencyObject obj)
		{
			return true;
		}

		private bool shouldMapDependency(IDependency dependency)
		{
			IDependencyObject source = dependency.Source;
			IDependencyObject target = dependency.Target;

			return shouldMapDependency(source, target);
		}

		/// <summary>
		/// With HideFileGroupDependencies on, rejects a dependency whose source is a file group or
		/// system object, or whose target is a file group, partition scheme or system object. A
		/// table-to-file-group dependency is rejected, for example. With the option off, or for
		/// null ends, dependencies pass.
		/// </summary>
		private bool shouldMapDependency(IDependencyObject source, IDependencyObject target)
		{
			if (source != null && (source.ObjectType == DependencyViewerObjectType.FileGroup || source.IsSystemObject))
				if (m_Project.Options.HideFileGroupDependencies)
					return false;

			if (target != null && (target.ObjectType == DependencyViewerObjectType.FileGroup || target.ObjectType == DependencyViewerObjectType.PartitionScheme || target.IsSystemObject))
				if (m_Project.Options.HideFileGroupDependencies)
					return false;

			return true;
		}

		/// <summary>
		/// Returns an empty string when both ends exist; otherwise it picks the message for a
		/// missing source, a missing target or both.
		/// </summary>
		public static string GetDependencyErrorMessage(IDependency dependency)
		{
			if (dependency.Source != null && dependency.Target != null)
				return string.Empty;

			if (dependency.Source == null && dependency.Target == null)
				return string.Format(s_strings["ErrorDependencyNoSourceOrTarget"], dependency.DependencyViewerID);

			if (dependency.Source == null)
				return string.Format(s_strings["ErrorDependencyNoSource"], dependency.DependencyViewerID);

			return string.Format(s_strings["ErrorDependencyNoTarget"], dependency.DependencyViewerID);
		}

		/// <summary>
		/// Logs only when an end is null, as a non-critical error in the engine's messages.
		/// </summary>
		private void reportDependencyWithoutSourceOrTarget(IDependency dependency)
		{
			if (dependency.Source == null || dependency.Target == null)
			{
				string message = GetDependencyErrorMessage(dependency);
				Engine.Messages.LogDetailed(MessageCategory.Custom1, MessageSeverity.NonCriticalError, message, string.Empty);
			}
		}

		/// <summary>
		/// Reached through InvokeRedraw, so it runs on the panel's thread; the Graphics object from
		/// the panel handle is disposed by the using block.
		/// </summary>
		private void ResizeAllNodes()
		{
			using (Graphics graphics = Graphics.FromHwnd(Controller.GraphPanel.Handle))
			{
				foreach (INode node in Controller.AllNodes)
					((NodeRenderer)Controller.GraphPanel.NodeRendererFactory.GetNodeRenderer(node)).SetNodeSize(Controller.GraphPanel, graphics, node);

				Controller.InvalidateMainForm();
			}
		}

		#endregion

		#region Nested types

		/// <summary>
		/// Identifies an external object by server, database and short name, so its node can be
		/// found again after remapping.
		/// </summary>
		private class ExternalDatabaseKey
		{
			public string DatabaseName;
			public string ServerName;
			public string ShortName;
		}

		/// <summary>
		/// Selects how TakeOverEngine maps nodes.
		/// </summary>
		public enum MapMode
		{
			Default = 0,
			MappedNodes = 1,
			MappedNodesWithChains = 2
		}

		/// <summary>
		/// The values are distinct bits, so they combine: AllSources is 7, and removing
		/// StoredCredentials leaves 6.
		/// </summary>
		[Flags]
		private enum UpdateSourceFlags
		{
			None = 0,
			StoredCredentials = 1,
			IntegratedSecurity = 2,
			PromptCredentials = 4,
			AllSources = StoredCredentials | IntegratedSecurity | PromptCredentials
		}

		/// <summary>
		/// Direction of the walk in MapRetinue: Incoming follows dependency sources and Outgoing
		/// follows targets.
		/// </summary>
		private enum RetinueDirection
		{
			Incoming = 0,
			Outgoing = 1
		}

		#endregion
	}

	#endregion
}
