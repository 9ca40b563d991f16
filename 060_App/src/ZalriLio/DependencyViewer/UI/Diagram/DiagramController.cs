/*
 * Holds one graph data model for the dependency diagram, binds it to a GraphPanel, and keeps side
 * tables in step with it as nodes and edges are added, removed, shown, hidden and selected. The
 * side tables are the id-to-view map and the object-type map. Most changes mark the diagram dirty
 * and repaint the main form through Invoke. Panel and collection events are not passed on one at a
 * time: they trigger BatchTimer instances, whose ProdBack handlers raise the batched events, and
 * edge changes collect their end nodes in AffectedNodes under lock(this) until the aggregate timer
 * announces them. ApplyLayout and RefreshLayoutStatus read the panel's LayoutManager, so a panel
 * must be set before either is called. Save and Load persist only the database colour map as XML.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using App.Core;
using App.Dependencies;
using App.Diagram;
using App.Graph;
using Animation;
using DependencyTracker.Core;
using Dependencies;
using ZalriLio.DependencyViewer.Graph;
using ZalriLio.DependencyViewer.Engine;

namespace ZalriLio.DependencyViewer.UI.Diagram
{
	internal class DiagramController
	{
		/// <summary>
		/// Records which object types occur among the nodes; removals rebuild it from the nodes
		/// that remain rather than subtracting.
		/// </summary>
		private readonly ObjectTypeSelection _typeExistenceMap = new ObjectTypeSelection();

		/// <summary>
		/// Keys are nodes touched by edge changes; the value is ignored. Accessed under lock(this)
		/// because the aggregate timer may read it on another thread. Entries are cleared on each
		/// aggregate tick once they have been copied for announcing.
		/// </summary>
		public Hashtable AffectedNodes = new Hashtable();

		private readonly RendererFactory _nodeEdgeRendererFactory = new RendererFactory();

		private GraphPanel _graphPanel;

		private readonly GraphDataModel _activeDataModel;

		/// <summary>
		/// Links database object ids to their graph views (nodes and edges); views are looked up by
		/// id and dropped when a node or edge is removed.
		/// </summary>
		private readonly BidirectionalLinkMap _dependencyMap;

		/// <summary>
		/// Batches state changes of unselected nodes; fires the same handler as the selection
		/// timer.
		/// </summary>
		private readonly BatchTimer _nodeStateChangedUpdateTimer = new BatchTimer();

		/// <summary>
		/// Batches changes to the AllNodes collection into one NodesCollectionChangedBatch refresh.
		/// </summary>
		private readonly BatchTimer _nodesCollectionChangedUpdateTimer = new BatchTimer();

		/// <summary>
		/// Batches edge additions, removals and visibility changes into one NodeEdgesChanged call
		/// per affected node.
		/// </summary>
		private readonly BatchTimer _aggregateDependencyUpdateTimer = new BatchTimer();

		private readonly BatchTimer _nodeSelectionChangedUpdateTimer = new BatchTimer();

		private readonly DatabaseColorMap _colorMap;

	    /// <summary>
	    /// Set by most structural, visibility and layout changes; nothing in this class clears it,
	    /// so callers reset it through IsDirty.
	    /// </summary>
	    private bool _dirty;

		private readonly ResourceStrings _resources = AppHost.CreateResourceStrings("Diagram.DiagramController");

		public DiagramController()
		{
            this._graphPanel = null;
            this._dependencyMap = new BidirectionalLinkMap();
            this._colorMap = new DatabaseColorMap();
            // Any colour change repaints the main form so nodes pick up the new database colour.
            ColorMap.ColorChanged += ColorMap_ColorChanged;
            // Handlers are stored in readonly fields once, so each later -= removes the same
            // delegate instance that += added.
            _nodesCollectionChangedHandler = AllNodes_CollectionChanged;
            _nodeVisibilityChangedHandler = GraphPanel_NodeVisibilityChanged;
            _panelNodeStateChangedHandler = GraphPanel_NodeStateChanged;
            _nodeEdgesCountChangedHandler = entity_EdgesCountChanged;
            // Both state timers call one handler, so a selection change and any other node state
            // change are each announced through NodeStatesChangedBatch.
            _nodeSelectionChangedUpdateTimer.ProdBack += nodeStateChangedBatchProd_ProdBack;
            _nodeStateChangedUpdateTimer.ProdBack += nodeStateChangedBatchProd_ProdBack;
            _nodeSelectionChangedUpdateTimer.Interval = 100;
            _nodeStateChangedUpdateTimer.Interval = 100;
            _nodesCollectionChangedUpdateTimer.ProdBack += nodesCollectionChangedBatchProd_ProdBack;
            _nodesCollectionChangedUpdateTimer.Name = "NodesCollectionChangedBatchProd";
            _aggregateDependencyUpdateTimer.ProdBack += aggregateDependencyBatchProd_ProdBack;
            _activeDataModel = new GraphDataModel();
            // Removing before adding keeps the handler subscribed once, even if this code runs
            // again on the same collection.
            _activeDataModel.AllNodes.CollectionChanged -= _nodesCollectionChangedHandler;
            _activeDataModel.AllNodes.CollectionChanged += _nodesCollectionChangedHandler;
		}

		public DiagramController(GraphPanel graphPanel) : this()
		{
			GraphPanel = graphPanel;
		}

		public GraphPanel GraphPanel
		{
			get
			{
				return _graphPanel;
			}
            set
            {
                // Each block below checks for null separately, so assigning null only stores it
                // and leaves everything else untouched.
                _graphPanel = value;
                if (_graphPanel != null)
                {
                    // Removing first keeps the handler from being attached twice when the same
                    // panel is assigned again.
                    _graphPanel.NodeVisibilityChanged -= _nodeVisibilityChangedHandler;
                    _graphPanel.NodeVisibilityChanged += _nodeVisibilityChangedHandler;
                }
                if (_graphPanel != null)
                {
                    // The panel draws this controller's model, and one factory serves as both node
                    // and edge renderer factory.
                    _graphPanel.DataModel = _activeDataModel;
                    if (_graphPanel.SelectionModel != null)
                        _graphPanel.SelectionModel.Clear();
                    _graphPanel.NodeRendererFactory = _nodeEdgeRendererFactory;
                    _graphPanel.EdgeRendererFactory = _nodeEdgeRendererFactory;
                }
                if (_graphPanel != null)
                {
                    _graphPanel.NodeStateChanged -= _panelNodeStateChangedHandler;
                    _graphPanel.NodeStateChanged += _panelNodeStateChangedHandler;
                }
            }
		}

		public ObjectTypeSelection TypeExistenceMap
		{
			get
			{
				return _typeExistenceMap;
			}
		}

		public INodeCollection AllNodes
		{
			get
			{
				return _activeDataModel.AllNodes;
			}
		}

		public IEdgeCollection AllEdges
		{
			get
			{
				return _activeDataModel.AllEdges;
			}
		}

		public INodeCollection SelectedNodes
		{
			get
			{
                // Without a selection model a fresh empty collection is returned, so callers can
                // enumerate without a null check.
                if (_activeDataModel.SelectionModel != null)
                    return _activeDataModel.SelectionModel.SelectedNodes;
                return new NodeCollection();
			}
		}

		public bool AnyExternalNodesSelected
		{
			get
			{
				bool isExternal = false;
				// Stops at the first external node; an empty selection gives false.
				foreach (ObjectNode node in SelectedNodes)
				{
					if (node.IsExternal)
					{
						isExternal = true;
						break;
					}
				}
				return isExternal;
			}
		}

		public bool AnyExternalNodes
		{
			get
			{
				foreach (ObjectNode node in AllNodes)
				{
					if (node.IsExternal)
					{
						return true;
					}
				}

				return false;
			}
		}

		public BidirectionalLinkMap EntityMap
		{
			get
			{
				return _dependencyMap;
			}
		}

		public DatabaseColorMap ColorMap
		{
			get
			{
				return _colorMap;
			}
		}

		public int NodeCount 
		{
			get
			{
				return _activeDataModel.AllNodes.Count; 
			}
		}

		public int SelectedCount 
		{ 
			get
			{
                if (_activeDataModel.SelectionModel != null)
                    return _activeDataModel.SelectionModel.Selection.Count;
                return 0;
			}
		}

		public int HiddenNodeCount 
		{
			get
			{
				int hiddenNodeCount = 0;
				// Counts nodes whose IsVisible is false; for example 10 nodes with 3 hidden give
				// 3.
				foreach (INode node in _activeDataModel.AllNodes)
				{
					if (!node.IsVisible)
					{
						hiddenNodeCount++;
					}
				}
				return hiddenNodeCount;
			}
		}

		public bool IsDirty
		{
			get
			{
				return _dirty;
			}
			set
			{
				_dirty = value;
			}
		}

        private StateChangedHandler _nodeStateChangedHandler;
		/// <summary>
		/// The add accessor reads the field, builds the combined delegate and swaps it in only if
		/// the field still holds the value read; if another thread changed it first, the loop
		/// retries with the newer value, so no subscription is lost.
		/// </summary>
		public event StateChangedHandler NodeStateChanged
		{
			add
			{
            	StateChangedHandler nodeStateChangedWrapper2;
            	StateChangedHandler nodeStateChangedWrapper = _nodeStateChangedHandler;
            	do
            	{
            		nodeStateChangedWrapper2 = nodeStateChangedWrapper;
            		StateChangedHandler combined = (StateChangedHandler)Delegate.Combine(nodeStateChangedWrapper2, value);
            		nodeStateChangedWrapper = System.Threading.Interlocked.CompareExchange(ref _nodeStateChangedHandler, combined, nodeStateChangedWrapper2);
            	} while (nodeStateChangedWrapper != nodeStateChangedWrapper2);
            }
            // Same compare-and-swap loop as add, using Delegate.Remove; removing a handler that is
            // not subscribed leaves the list unchanged.
            remove
            {
            	StateChangedHandler eventHandler2;
            	StateChangedHandler eventHandler = _nodeStateChangedHandler;
            	do
            	{
            		eventHandler2 = eventHandler;
            		StateChangedHandler eventHandler3 = (StateChangedHandler)Delegate.Remove(eventHandler2, value);
            		eventHandler = System.Threading.Interlocked.CompareExchange(ref _nodeStateChangedHandler, eventHandler3, eventHandler2);
            	} while (eventHandler != eventHandler2);
            }
		}

		public event EventHandler NodeStatesChangedBatch;

		public event CollectionChangeEventHandler NodesCollectionChangedBatch;

        private NodeEventHandler _nodeEdgesChangedHandler;
		/// <summary>
		/// Raised once per affected node after the aggregate timer fires, not once per edge change.
		/// </summary>
		public event NodeEventHandler NodeEdgesChanged
		{
			// Lock-free subscribe, retried until the exchange sees the value it started from.
			add
			{
				NodeEventHandler handler2;
				NodeEventHandler handler = _nodeEdgesChangedHandler;
				do
				{
					handler2 = handler;
					NodeEventHandler wrapper = (NodeEventHandler)Delegate.Combine(handler2, value);
					handler = System.Threading.Interlocked.CompareExchange(ref _nodeEdgesChangedHandler, wrapper, handler2);
				} while (handler != handler2);
			}
			remove
			{
				NodeEventHandler handler2;
				NodeEventHandler handler = _nodeEdgesChangedHandler;
				do
				{
					handler2 = handler;
					NodeEventHandler wrapper = (NodeEventHandler)Delegate.Remove(handler2, value);
					handler = System.Threading.Interlocked.CompareExchange(ref _nodeEdgesChangedHandler, wrapper, handler2);
				} while (handler != handler2);
			}
		}

		/// <summary>
		/// Adds each node's incoming count into nodesToView and its outgoing count into
		/// edgesToView, and returns their sum; for example incoming 3 and 1 with outgoing 2 and 0
		/// give nodesToView 4, edgesToView 2 and a result of 6.
		/// </summary>
		public int SumNodeMetrics(INodeCollection nodes, DependencyFilter filter, bool primaryOnly, out int nodesToView, out int edgesToView, IList selectedEntities)
		{
			nodesToView = 0;
			edgesToView = 0;
			foreach (ObjectNode node in nodes)
			{
				nodesToView += node.CollectIncomingDependencies(filter, primaryOnly, selectedEntities);
                edgesToView += node.CollectOutgoingDependencies(filter, primaryOnly, selectedEntities);
			}
            return nodesToView + edgesToView;
        }

		/// <summary>
		/// The status message is reported even when no panel is set; the layout itself is then
		/// skipped.
		/// </summary>
		public void RefreshLayoutStatus(IProgressReporter task)
		{
			if (task != null)
            {
                task.ReportStatus(_resources["ApplyingLayout"]);
            }
            if (_graphPanel == null) return;
            // The layout must run on the panel's UI thread, so calls from other threads are
            // marshalled with Invoke, which waits until it finishes.
            if (_graphPanel.InvokeRequired)
            {
                _graphPanel.Invoke(new MethodInvoker(LayoutManager_PerformUpdateFinished));
            }
            else
            {
                LayoutManager_PerformUpdateFinished();
            }
		}
		
		/// <summary>
		/// Only applies when the node count of the project's diagram controller is above the
		/// configured limit; then the five listed layout types are refused and all others are
		/// allowed. Matching is on the exact runtime type, so subclasses of these layouts pass.
		/// </summary>
		public bool IsLayoutAllowed(IAlgorithmInfo algorithm)
		{
			if (AppHost.Project != null && 
				algorithm != null && 
				AppHost.Project.Diagram.Controller.NodeCount > AppHost.Settings.OrthogonalLayoutDeniedAfterXObjects)
			{
				if (algorithm.GetType() == typeof(CircularLayout) ||
					algorithm.GetType() == typeof(OrthogonalLayout) ||
					algorithm.GetType() == typeof(TreeLayout2) ||
					algorithm.GetType() == typeof(SpringLayout) ||
					algorithm.GetType() == typeof(HierarchicalLayout))
				{
					return false;
				}
			}
			return true;
		}

		public void ApplyLayout(IAlgorithmInfo algorithm)
		{
			AppHost.MainForm.CloseWarning();
			// A missing or refused algorithm falls back to the layout manager's default instead of
			// failing.
			if (algorithm == null || !IsLayoutAllowed(algorithm))
			{
				algorithm = _graphPanel.LayoutManager.DefaultAlgorithm;
			}
			// Dirty only when the algorithm differs from the current one; re-applying the same
			// layout leaves the flag alone.
			if (algorithm != _graphPanel.LayoutManager.CurrentAlgorithm)
				IsDirty = true;
			_graphPanel.SetLayout(algorithm);
		}

		public bool ContainsEntity(IDependencyObject entity)
		{
			// Lookup is by the object's database id, so any instance describing the same object
			// matches.
			return EntityMap.ContainsKey(DatabaseObjectId.FromDatabaseObject(entity));
		}

		/// <summary>
		/// Whether the object shows on the diagram: one of its nodes is visible (AppHost's XML
		/// export leaves out the others). Written for this build from that caller, which hands the
		/// engine's object while the nodes hold its proxy: the nodes are found by the object's id.
		/// </summary>
		public bool ShowObject(IDependencyObject entity)
		{
			foreach (IGraphItem item in EntityMap.GetViewsForKey(DatabaseObjectId.FromDatabaseObject(entity)))
				if (item is INode && ((INode)item).IsVisible)
					return true;
			return false;
		}

		public void AddNode(INode node)
		{
			// The node also goes into the object-type map so type-based views reflect it at once.
			_activeDataModel.AddNode(node);
			RegisterNodeExistence(node);
			IsDirty = true;
		}

		public void RegisterNodeExistence(INode node)
		{
			TypeExistenceMap.AddNode(node);
		}

		public void AddEdge(IEdge edge)
		{
			// Detaching first keeps the handler from stacking when the same edge is added again;
			// visibility changes on the edge later schedule its end nodes like an add does.
			edge.VisibilityChanged -= _nodeEdgesCountChangedHandler;
			edge.VisibilityChanged += _nodeEdgesCountChangedHandler;
			_activeDataModel.AddEdge(edge);
			// Schedules both end nodes for the batched NodeEdgesChanged announcement.
			UpdateScheduledNodeEdgesRaw(edge);
			IsDirty = true;
		}

		public void RemoveNode(INode node)
		{
			RemoveNodes(new object[] { node });
		}

		public void RemoveEntity(IDependencyObject entity)
		{
			// Every node view of the object is removed; its edges go with the nodes through
			// RemoveNodes.
			foreach (IGraphItem item in EntityMap.GetViewsForItem(entity))
				if (item is INode)
					RemoveNode((INode)item);
		}

		public void RemoveNodes(IEnumerable entities)
		{
			if (_activeDataModel == null) return;

			// Edges are gathered before any node leaves the model, while each node still lists its
			// connecting edges; they are removed in one pass afterwards.
			ArrayList edges = new ArrayList();
			foreach (INode entity in entities)
			{
				edges.AddRange(entity.ConnectingEdges);
				_dependencyMap.RemoveView(entity);
				_activeDataModel.RemoveNode(entity);
				// A removed node is also dropped from the selection so it is not left selected
				// while no longer in the model.
				_activeDataModel.SelectionModel.DeselectNode(entity);
			}
			RemoveEdges(edges);
			// The type map is rebuilt from the remaining nodes, so a type disappears once its last
			// node is gone.
			_typeExistenceMap.Reset();
			_typeExistenceMap.AddNodes(_activeDataModel.AllNodes);
			IsDirty = true;
			InvalidateMainForm();
		}

		public void RemoveEdges(IEnumerable edges)
		{
			if (_activeDataModel == null) return;

			foreach (IEdge edge in edges)
			{
				// End nodes are scheduled before the edge is disconnected, while SourceNode and
				// TargetNode are still known.
				UpdateScheduledNodeEdgesRaw(edge);
				edge.Disconnect();
				_dependencyMap.RemoveView(edge);
				_activeDataModel.RemoveEdge(edge);
			}
			_typeExistenceMap.Reset();
			_typeExistenceMap.AddNodes(_activeDataModel.AllNodes);
			IsDirty = true;
			InvalidateMainForm();
		}

		public void RemoveAllEdges()
		{
			// Works on a copy because RemoveEdges takes each edge out of AllEdges while iterating.
			IEdge[] edgesCopy = new IEdge[_activeDataModel.AllEdgesCount];
			_activeDataModel.AllEdges.CopyTo(edgesCopy, 0);
			RemoveEdges(edgesCopy);
		}

		public void RemoveSelectedNodes()
		{
			RemoveNodes(_activeDataModel.SelectionModel.SelectedNodes);
            // Undo history is cleared after removal; an exception from that is ignored, so the
            // removal stands.
            try
            {
                if (AppHost.MainForm != null)
                    AppHost.MainForm.ClearUndoHistory();
            }
            catch (Exception)
            {
            }
		}

		public void ClearSelection()
		{
			_activeDataModel.SelectionModel.Clear();
		}

		/// <summary>
		/// Extended selects every given node, Default only the visible ones, Alternate only the
		/// hidden ones; any other value selects none. Nodes are added to the existing selection,
		/// which is not cleared here.
		/// </summary>
		public void SelectNodesByFilter(ICollection nodes, SortColumn nodesToSelect)
		{
			if (nodesToSelect == SortColumn.Extended)
			{
				_activeDataModel.SelectionModel.SelectNodes(nodes);
			}
			else
			{
				ArrayList selectNodes = new ArrayList();
				foreach (INode node in nodes)
				{
					if (((node.IsVisible == true) && (nodesToSelect == SortColumn.Default)) || ((node.IsVisible == false) && (nodesToSelect == SortColumn.Alternate)))
					{
						selectNodes.Add(node);
					}
				}
				_activeDataModel.SelectionModel.SelectNodes(selectNodes);
			}
		}

		/// <summary>
		/// Takes the given nodes out of the selection (the object list's rows toggled off).
		/// </summary>
		public void DeselectNodes(ICollection nodes)
		{
			_activeDataModel.SelectionModel.DeselectNodes(nodes);
		}

		public void SetSelection(ICollection nodes)
		{
			// Clearing first makes the given nodes the whole selection.
			_activeDataModel.SelectionModel.Clear();
			_activeDataModel.SelectionModel.SelectNodes(nodes);
 		}

		public void SelectAllNodes(SortColumn nodesToSelect)
		{
			SelectNodesByFilter(_activeDataModel.AllNodes, nodesToSelect);
		}

		public void InvertSelection()
		{
			// Collects unselected nodes, clears, then selects only the visible ones among them, so
			// hidden unselected nodes stay unselected.
			ArrayList allNodes = new ArrayList();
			foreach (INode node in _activeDataModel.AllNodes)
			{
				if (!node.IsSelected)
				{
					allNodes.Add(node);
				}
			}
			ClearSelection();
			SelectNodesByFilter(allNodes, SortColumn.Default);
		}

		public void SelectConnectedNodes(bool replaceSelection)
		{
			ArrayList successors = new ArrayList();
			// The hashtable keeps each neighbour once; temp is only a non-null marker. For
			// example, with A and B selected and both connected to C, C is added once.
			Hashtable hashtable = new Hashtable();
			object temp = new object();
			foreach (INode node in _activeDataModel.SelectionModel.SelectedNodes)
			{
				foreach (INode target in node.ConnectingNodes)
				{
					// Neighbours already selected are skipped; when the selection is kept they
					// stay selected, and when it is replaced they are cleared with the rest.
					if (!target.IsSelected && hashtable[target] == null)
					{
						hashtable[target] = temp;
					    successors.Add(target);
					}
				}
			}
			if (replaceSelection)
				ClearSelection();
			SelectNodesByFilter(successors, SortColumn.Default);
		}

		public void SelectNodesOfSameObjectType(SortColumn nodesToSelect)
		{
			ArrayList selectNodes = new ArrayList();

			// Each node is compared with every selected node, so the cost grows with all nodes
			// times selected nodes; selected nodes match their own type and stay in the result.
			foreach (ObjectNode node in _activeDataModel.AllNodes)
			{
				bool already=false;
				foreach (ObjectNode selected in _activeDataModel.SelectionModel.SelectedNodes)
				{
					if (node.ObjectType==selected.ObjectType)
					{
						already = true;
					}
				}
				if (already)
					selectNodes.Add(node);
			}
			SelectNodesByFilter(selectNodes, nodesToSelect);
		}

		public void SelectNodesOfSameDatabase(SortColumn nodesToSelect)
		{
			ArrayList selectNodes = new ArrayList();
			
			foreach (ObjectNode node in _activeDataModel.AllNodes)
			{
				bool already=false;
				foreach (ObjectNode selected in _activeDataModel.SelectionModel.SelectedNodes)
				{
					// Same database means both database name and server name match.
					if (node.DatabaseName==selected.DatabaseName && node.ServerName==selected.ServerName)
					{
						already = true;
					}
				}
				if (already)
					selectNodes.Add(node);
			}
			SelectNodesByFilter(selectNodes, nodesToSelect);
		}

		public void SelectNodesOfSameOwner(SortColumn nodesToSelect)
		{
			ArrayList selectNodes = new ArrayList();
			
			foreach (ObjectNode node in _activeDataModel.AllNodes)
			{
				bool already=false;
				foreach (ObjectNode selected in _activeDataModel.SelectionModel.SelectedNodes)
				{
					// Compares owner names only, whatever the server or database.
					if (node.OwnerName==selected.OwnerName)
					{
						already = true;
					}
				}
				if (already)
					selectNodes.Add(node);
			}
			SelectNodesByFilter(selectNodes, nodesToSelect);
		}

		public void SelectIsolatedNodes(SortColumn nodesToSelect)
		{
			// The selection is always cleared, even when no isolated node is found.
			ClearSelection();
			ArrayList selectNodes = new ArrayList();
			foreach (ObjectNode node in _activeDataModel.AllNodes)
			{
				if (node.IncomingEdgeCount == 0 && node.OutgoingEdgeCount == 0)
				{
					selectNodes.Add(node);
				}
				else
				{
					// A node with edges still counts as isolated if every connecting edge loops
					// from the node to itself; for example a single self-loop gives selfCount 1,
					// equal to a count of 1.
					int selfCount = 0;
					foreach (IEdge test in node.ConnectingEdges)
						if (test.SourceNode == test.TargetNode)
						{
							if (test.SourceNode == node)
							{
								selfCount++;
							}
						}
					if (selfCount==node.ConnectingEdges.Count)
					{
						selectNodes.Add(node);
					}
				}
			}
			if (selectNodes.Count > 0)
			{
				SelectNodesByFilter(selectNodes, nodesToSelect);
			}
		}

		public void ShowSelectedNodes()
		{
			foreach (INode node in _activeDataModel.SelectionModel.SelectedNodes)
				node.IsVisible = true;
			InvalidateMainForm();
		}

		public void HideSelectedNodes()
		{
			foreach (INode node in _activeDataModel.SelectionModel.SelectedNodes)
				node.IsVisible = false;
			// Hidden nodes are deselected so later actions on the selection do not touch nodes the
			// user cannot see.
			ClearSelection();
			IsDirty = true;
			InvalidateMainForm();
		}

		public void HideSelectedNodesWithoutClearing()
		{
			foreach (INode node in _activeDataModel.SelectionModel.SelectedNodes)
				node.IsVisible = false;
			// Dirty only when something was selected; the selection itself is kept.
			if (_activeDataModel.SelectionModel.SelectedNodes.Count>0)
				IsDirty = true;
			InvalidateMainForm();
		}

		public void ShowAllNodes()
		{
			// Afterwards the selection holds exactly the nodes that were hidden before this call.
			ClearSelection();
			ArrayList nodesToSelect = new ArrayList();
			foreach (INode node in _activeDataModel.AllNodes)
			{
				if (!node.IsVisible)
				{
					node.IsVisible = true;
					nodesToSelect.Add(node);
				}
			}
			if (nodesToSelect.Count > 0)
				IsDirty = true;
			SelectNodesByFilter(nodesToSelect, SortColumn.Default);
			InvalidateMainForm();
		}

		public void InvalidateMainForm()
		{
			// Invoke runs on the main form's UI thread and waits for it; Invalidate(true) repaints
			// child controls as well.
			AppHost.MainForm.Invoke(new MethodInvoker(delegate()
                                                       {
                                                           AppHost.MainForm.Invalidate(true);
                                                           AppHost.MainForm.UpdateConnectColumnNames();
                                                       }));
		}

		public void UpdateMainForm()
		{
			AppHost.MainForm.Invoke(new MethodInvoker(delegate()
            {
            	AppHost.MainForm.Update();
            }));

		}

		public void Save(Stream stream)
		{
			try
			{
				// The writer wraps the diagramController element in a document root; Close flushes
				// and closes the stream.
				XmlTextWriter xmlTextWriter = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
				xmlTextWriter.WriteStartElement("document");
                WriteXml(xmlTextWriter);
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.Close();
			}
			catch (Exception e)
			{
				// Any failure is rethrown as DiagramException naming this method, with the
				// original as inner exception.
				throw new DiagramException("DiagramController.Save", e);
			}
		}

		public void WriteXml(XmlTextWriter xmlTextWriter)
		{
			xmlTextWriter.WriteStartElement("diagramController");
			xmlTextWriter.WriteAttributeString("name", "primary");
			_colorMap.WriteXml(xmlTextWriter);
			xmlTextWriter.WriteEndElement();
		}

		public void Load(Stream stream)
		{
			try
			{
				XmlDocument xml = new XmlDocument();
				// A null resolver stops XmlDocument from fetching external DTDs or entities while
				// loading.
				xml.XmlResolver = null;
				xml.Load(stream);
				ReadXml(xml.DocumentElement);
			}
			catch (Exception e)
			{
				throw new DiagramException("DiagramController.Load", e);
			}
		}

		public void ReadXml(XmlElement xmlElement)
		{
			// Reads the colour map from the diagramController child of the root, the element
			// WriteXml writes.
			XmlElementReader xml = new XmlElementReader(xmlElement).GetOrAddChild("diagramController");
			_colorMap.ReadXml(xml.Inner);
		}

		public void ComputeImportance(DependencyViewerEngine engine)
		{
			// Two passes: the first computes each importance and the maximum, the second hands
			// that maximum to every node. For example importances 3, 7 and 5 give each node a
			// maximum of 7; the maximum starts at 0, so it never falls below 0.
			int maxImportance = 0;
			foreach (ObjectNode node in _activeDataModel.AllNodes)
			{
				node.CalculateImportance(engine);
				maxImportance = Math.Max(maxImportance, node.Importance);
			}
			foreach (ObjectNode node in _activeDataModel.AllNodes)
				node.SetMaxImportance(maxImportance);
		}

		#region private members

		private void LayoutManager_PerformUpdateFinished()
		{
			// Re-applies the current algorithm, which still passes through the size check and
			// fallback in ApplyLayout.
			ApplyLayout(_graphPanel.LayoutManager.CurrentAlgorithm);
		}

		private void UpdateScheduledNodeEdgesRaw(IEdge edge)
		{
		    // Hashtable keys collapse duplicates, so a node touched by many edges is announced
		    // once per tick.
		    lock (this)
		    {
                if (edge.SourceNode != null) AffectedNodes[edge.SourceNode] = true;
                if (edge.TargetNode != null) AffectedNodes[edge.TargetNode] = true;
            }
			// Triggered outside the lock, so the timer never waits on it here.
			_aggregateDependencyUpdateTimer.Trigger();
		}

		void ColorMap_ColorChanged(object sender, DatabaseColorChangedEventArgs e)
		{
			InvalidateMainForm();
		}

		private readonly VisibilityChangedHandler _nodeVisibilityChangedHandler;
		void GraphPanel_NodeVisibilityChanged(object sender, EntityEventArgs eventArgs)
		{
			INode visibilityChangedNode = eventArgs.Entity as INode;
			foreach (IEdge inwardEdge in visibilityChangedNode.IncomingEdges)
			{
				// An edge is visible only when both end nodes are; for example hiding a target
				// hides its incoming edge, and showing it again restores the edge only if the
				// source is visible too.
				inwardEdge.IsVisible = inwardEdge.SourceNode.IsVisible && inwardEdge.TargetNode.IsVisible;
			}
			foreach (IEdge outwardEdge in visibilityChangedNode.OutgoingEdges)
			{
				outwardEdge.IsVisible = outwardEdge.SourceNode.IsVisible && outwardEdge.TargetNode.IsVisible;
			}
		}

		private readonly CollectionChangeEventHandler _nodesCollectionChangedHandler;
		void AllNodes_CollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			_nodesCollectionChangedUpdateTimer.Trigger();
		}

		private readonly StateChangedHandler _panelNodeStateChangedHandler;
		void GraphPanel_NodeStateChanged(object sender, NodeStateEventArgs e)
		{
			// Subscribers get each state change at once, and the batched event follows when the
			// timer fires.
			if(_nodeStateChangedHandler != null)
				_nodeStateChangedHandler(this, e);
			if (e.Entity.IsSelected)
			{
				_nodeSelectionChangedUpdateTimer.Trigger();
				return;
			}
            _nodeStateChangedUpdateTimer.Trigger();
        }

		private void nodeStateChangedBatchProd_ProdBack(object sender, EventArgs e)
		{
            if (NodeStatesChangedBatch != null)
            {
				// The batch event carries no particular node; handlers re-read the state they
				// need.
				NodeStatesChangedBatch(this, new NodeStateEventArgs(null));
			}
		}

		private void nodesCollectionChangedBatchProd_ProdBack(object sender, EventArgs e)
		{
			// Any open warning is closed first, then one Refresh event stands for all collected
			// changes.
			AppHost.MainForm.CloseWarning();
			if (NodesCollectionChangedBatch != null)
			{
				NodesCollectionChangedBatch(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
			}
		}

		private readonly VisibilityChangedHandler _nodeEdgesCountChangedHandler;
		void entity_EdgesCountChanged(object sender, EntityEventArgs e)
		{
			UpdateScheduledNodeEdgesRaw((IEdge)e.Entity);
		}

		private void aggregateDependencyBatchProd_ProdBack(object sender, EventArgs e)
		{
			INode[] nodes;
			lock (this)
			{
				// Nodes are copied and the table cleared under the lock, so nodes added while
				// handlers run wait for the next tick; handlers are called outside the lock.
				nodes = new INode[AffectedNodes.Count];
				AffectedNodes.Keys.CopyTo(nodes, 0);
				AffectedNodes.Clear();
			}

			foreach (INode node in nodes)
				if (node != null)
					AggregateDependencyCountChanged(node);
		}

		private void AggregateDependencyCountChanged(INode node)
		{
			if (node != null && _nodeEdgesChangedHandler != null)
			{
				_nodeEdgesChangedHandler(this, new NodeEdgesEventArgs(node));
			}
		}

		#endregion
	}
}
