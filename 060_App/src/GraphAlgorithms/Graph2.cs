using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Reflection;
using GraphLayout;
using Collections;
using Algorithms;
using Licensing2;
using zaldaNia.yFiles.Util;

namespace GraphAlgorithms
{
	/// <summary>
	/// Graph2 is the directed graph that owns the node list and the edge list, the per-element data
	/// slots and the listeners that are told about every change.
	/// </summary>
	[LicenseProvider(typeof(SavedKeyLicenseProvider))]
	[Obfuscation(
		Exclude = true, 
		ApplyToMembers = false, 
		StripAfterObfuscation = false
	)]
	internal class Graph2 : IDataProvider
	{
		#region "Common fields"

		private const bool isLicensed = true;

		internal GraphLayout.LinkList NodeList;
		internal GraphLayout.LinkList EdgeList;

		internal bool NodesDirty = false;
		internal bool EdgesDirty = false;

		private NodeIndexPool nodeMaps;
		private NodeIndexPool edgeMaps;

		private HashMap dataProviders;

		#endregion

		#region "Graph Copy Factory"

		private GraphCopier.ICopyFactory graphCopyFactory;

		public virtual GraphCopier.ICopyFactory GraphCopyFactory
		{
			get
			{
				if (graphCopyFactory == null) 
				{
					graphCopyFactory = CreateDefaultCopyFactory();
				}
				return graphCopyFactory;
			}
			set { graphCopyFactory = value; }
		}

		protected virtual GraphCopier.ICopyFactory CreateDefaultCopyFactory() 
		{
			return GRAPH_COPY_FACTORY;
		}

		#endregion
		#region "Graph Listeners"

		private ObjectList graphListeners;

		protected bool HasListeners()
		{
		    return graphListeners != null
		        && !graphListeners.Empty;
		}

		#endregion

		#region "Constants and static fields"

		/// <summary>
		/// Default graph copy factory.
		/// </summary>
		private static readonly GraphCopier.ICopyFactory GRAPH_COPY_FACTORY = new DefaultCopyFactory();

		#endregion

		#region "Construction"

		public virtual void DumpSlotSizes() 
		{
			System.Console.Out.WriteLine("Nodes slot size: " + nodeMaps.NextIndex);
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public Graph2()
		{
			// Licence check. LicenseManager is asked only while LicenseValidator holds no result;
			// after that, Validate(null) is called.
			LicenseValidator.ValidationResult result;
			License lic;
			if (LicenseValidator.HasNoResult())
			{
				lic = LicenseManager.Validate(typeof(Graph2), this);
				if(lic != null) {
					// The licence text is taken before the licence object is disposed, so the
					// order of these two lines matters.
					result = LicenseValidator.Validate(lic.ToString());
					lic.Dispose();
				} else
					result = LicenseValidator.Validate(null);
			}
			else
				result = LicenseValidator.Validate(null);
			bool isInvalid = result.GetKind() == LicenseValidator.LicenseKind.Invalid;

			NodeList = new GraphLayout.LinkList();
			EdgeList = new GraphLayout.LinkList();

			// Each pool hands out the data slot indices that node and edge maps use. Elements keep
			// a Data array that must be at least NextIndex long.
			nodeMaps = new NodeIndexPool( 3, 5 );
			edgeMaps = new NodeIndexPool( 3, 5 );

			NodesDirty = false;
			EdgesDirty = false;

			dataProviders = new HashMap( 11 );

			// This flag is static, so the result of the last constructed graph applies to every
			// LinkList, not just to this graph's lists.
			GraphLayout.LinkList.SkipAppend = isInvalid;
		}

		/// <summary>
		/// Default copy constructor.
		/// </summary>
		public Graph2(Graph2 argGraph)
			: this(argGraph, (ICursor) argGraph.GetNodeCursor())
		{
		}

		/// <summary>
		/// Backend copy constructor.
		/// </summary>
		public Graph2(Graph2 graph, ICursor subNodes) : this()
		{
			// mappings between objects of the original and the copied graph
			nodeMaps = graph.nodeMaps.CreateCopy();
			edgeMaps = graph.edgeMaps.CreateCopy();

			// The old-to-new node map is allocated in the source graph and is handed back to it at
			// the end through RegisterNodeMap.
			IMutableStore nodeMap = graph.CreateNodeMap();
			while(subNodes.IsValid) 
			{
				Vertex oldNode = (Vertex) subNodes.Current;
				Vertex newNode = oldNode.CreateVertex(this);
				nodeMap.SetObject(oldNode, newNode);
				nodeMaps.CopyNodeData(oldNode, newNode);
				subNodes.Advance();
			}

			IEdgeCursor edges = graph.GetEdgeCursor();
			while(edges.IsValid) 
			{
				Edge oldEdge = edges.Edge;
				Vertex newSrc = (Vertex) nodeMap.GetValue(oldEdge.Source);
				Vertex newTgt = (Vertex) nodeMap.GetValue(oldEdge.Target);
				// An edge is copied only when both of its ends were among subNodes. Edges that
				// leave the subset are dropped.
				if(newSrc != null && newTgt != null) {
					Edge newEdge = oldEdge.CreateEdge(this, newSrc, newTgt);
					edgeMaps.CopyEdgeData(oldEdge, newEdge);
				}
				edges.Advance();
			}
 
			// link the CommonData map 
			if(graph.graphListeners != null)
				graphListeners = (ObjectList) graph.graphListeners.Clone();
			dataProviders = (HashMap) graph.dataProviders.Clone();
			graph.RegisterNodeMap(nodeMap);
		}

		public virtual Graph2 CreateCopy() 
		{
			return new Graph2(this);
		}

		#endregion

		#region "Node and edge creation and deletion"

		/// <summary>
		/// Creates a new isolated node and inserts it into this graph. 
		/// This method will fire the appropriate node creation events.
		/// </summary>
		/// <returns>the new node instance</returns>
		public virtual Vertex CreateNode()
		{
			Vertex newNode = new Vertex( this );
			if ( HasListeners() )
				FireEvent( GraphChangeEvent.CreateNodeCreation( this, newNode ) );

			return newNode;
		}

		/// <summary>
		/// Creates and adds a new undirected edge to this graph.
		/// </summary>
		public virtual Edge CreateEdge( Vertex srcNode, Vertex tgtNode )
		{
			return CreateEdge( srcNode, null, tgtNode, null, Toggle.After, Toggle.After );
		}

		/// <summary>
		/// Creates and adds a new edge to this graph.
		/// </summary>
		/// <param name="srcNode">The source node.</param>
		/// <param name="prevSrcEdge">The predecessor of the new edge in te list of in-edges for <paramref name="srcNode"/>. Will be appended as last edge in list of in-edges if <see langword="null"/>.</param>
		/// <param name="tgtNode">The target node.</param>
		/// <param name="prevTgtEdge">The predecessor of the new edge in te list of in-edges for <paramref name="tgtNode"/>. Will be appended as last edge in list of in-edges if <see langword="null"/>.</param>
		/// <param name="srcEndType">The edges connecting state at the source node.</param>
		/// <param name="tgtEndType">The edges connecting state at the target node.</param>
		/// <returns>The new edge</returns>
		public virtual Edge CreateEdge( Vertex srcNode, Edge prevSrcEdge, Vertex tgtNode, Edge prevTgtEdge, Toggle srcEndType, Toggle tgtEndType )
		{
			Edge newEdge = new Edge( this, srcNode, prevSrcEdge, tgtNode, prevTgtEdge, srcEndType, tgtEndType );
			if ( HasListeners() )
				FireEvent( GraphChangeEvent.CreateEdgeCreation( this, newEdge ) );

			return newEdge;
		}

		/// <summary>
		/// Deletes a node from this graph. All adjacent edges will be deleted too. 
		/// </summary>
		public virtual void RemoveNode(Vertex node)
		{
			RemoveNodeInternal(node);
		}

		/// <summary>
		/// The order is: pre-removal event, remove all edges, unlink the node, post-removal event.
		/// Listeners therefore see the edge removals between the two node events.
		/// </summary>
		private void RemoveNodeInternal(Vertex node)
		{
			if( node.Graph != this ) 
				throw new System.ArgumentException( "Node not in this graph." );

			if(graphListeners != null) 
			{
				// execute a BEGIN_UNDOABLE_CHANGE delayed event. This delayed event is fired after the 
				// node has been really removed, which means that all pending delayed events which reference the 
				// node to be removed are fired first.
				BeginUpdate();

				// fire a deletion event. All events until BEGIN_.._CHANGE are delayed and fired after the node is
				// removed, all following events are fired in this method
				FireEvent( GraphChangeEvent.CreatePreNodeRemoval( this, node ) );
			}

			Edge edge;

			// The head is read again on every pass because RemoveEdge unlinks it. The loop ends
			// when the node has no out-edges left.
			while((edge = node.HeadOutEdge) != null) 
			{
				RemoveEdge(edge);
			}
			while((edge = node.HeadInEdge) != null) 
			{
				RemoveEdge(edge);
			}

			NodeList.Remove( node );
			// The node stays a valid object after removal; it just has no owner graph, so AddNode
			// can insert it again.
			node.OwnerGraph = null;
			// needed if a graph listener queries graph stuff later on...
			NodesDirty = true;

			if(graphListeners != null) 
			{
				// fire that the node has been removed
				FireEvent( GraphChangeEvent.CreatePostNodeRemoval( this, node ) );

				// execute a delayed event to stop undoable change
				EndUpdate();
			}
		}

		/// <summary>
		/// Deletes an edge from this graph. 
		/// </summary>
		public virtual void RemoveEdge(Edge edge)
		{
			RemoveEdgeInternal(edge);
		}

		private void RemoveEdgeInternal(Edge edge)
		{
			if ( edge.Graph != this ) 
				throw new System.ArgumentException("edge is not in graph");
    
			// The pre-removal event is fired while the edge is still connected, so listeners can
			// still read its endpoints.
			if(graphListeners != null) 
			{
				// fire edge deletion event before modification
				FireEvent( GraphChangeEvent.CreatePreEdgeRemoval( this, edge ) );
			}

			Vertex srcNode = edge.Source;
			Vertex tgtNode = edge.Target;       

			// disconnect edge from adjacent nodes
			DisconnectEdge(edge, srcNode, tgtNode);

			// remove edge from graph
			this.EdgeList.Remove( edge );
			edge.SetGraph(null);

			// needed if a graph listener queries graph stuff later on...
			EdgesDirty = true;

			if(graphListeners != null) 
			{
				// fire edge deletion event after modification
				FireEvent( GraphChangeEvent.CreatePostEdgeRemoval( this, edge ) );
			}
		}

		/// <summary>
		/// Adds a node to this graph. Fires a NodeAdded() event.
		/// </summary>
		public virtual void AddNode(Vertex node)
		{
			// A node can belong to only one graph. Remove it from its old graph before adding it
			// here.
			if ( node.Graph != null )
				throw new System.ArgumentException("Node " + node + " already in a graph!!!");
			// The new index equals the count before the append. For example, with 4 nodes already
			// present the node gets index 3+1-1 = 4.
			node.IndexValue = NodeList.GetCount();
			// prepare node to be placed in this graph
			node.SetOwnerGraph( this );
			node.ClearEdgeLinks();
			// The node's Data array is grown to the current slot count, so maps created while the
			// node was outside the graph have a slot for it.
			if ( node.Data.Length < nodeMaps.NextIndex )
				nodeMaps.ResizeDataArray( node, node.Data.Length, nodeMaps.NextIndex );

			// insert node
			this.NodeList.Append( node );
			// needed if a graph listener queries graph stuff later on...
			NodesDirty = true;

			if(graphListeners != null) 
			{
				// fire a node added event
				FireEvent( GraphChangeEvent.CreateNodeReinsertion( this, node ) );
			}
		}

		/// <summary>
		/// Adds an edge to this graph. Fires an EdgeAdded() event.
		/// </summary>
		public virtual void AddEdge(Edge edge)
		{
			if ( edge.Graph != null )
				throw new System.ArgumentException("Edge " + edge + " already in a graph!!!");
			// Both endpoints must already be in this graph. Add the nodes before their edges.
			if ( edge.Source.Graph != this )
				throw new System.ArgumentException("Source of edge " + edge + " not in graph");
			if ( edge.Target.Graph != this )
				throw new System.ArgumentException("Target of edge " + edge + " not in graph");

			if ( edge.Data.Length < edgeMaps.NextIndex )
				edgeMaps.ResizeDataArray( edge, edge.Data.Length, edgeMaps.NextIndex );

			// The edge goes back after its old list predecessor only when that predecessor is
			// still in this graph. Otherwise it is appended at the end.
			if ( edge.GetPrevious() != null && ((Edge) edge.GetPrevious()).Graph == this )
			{      
				this.EdgeList.InsertRelative(edge, edge.GetPrevious(), 1); 
			}
			else
			{       
				// insert at end of list
				this.EdgeList.Append( edge );
			}

			// prepare edge to be placed in this graph
			edge.SetGraph( this ); 
			// The adjacency links are cleared before connecting. ConnectEdge with null
			// predecessors and type 0 reattaches the edge at the default position in each
			// adjacency list.
			edge.ClearLinks();

			// register edge with adjacent nodes
			ConnectEdge( edge, edge.Source, null, edge.Target, null, 0, 0 );
			// needed if a graph listener queries graph stuff later on...
			EdgesDirty = true;
      
			if(graphListeners != null) 
			{
				// fire an edge added event
				FireEvent( GraphChangeEvent.CreateEdgeReinsertion( this, edge ) );
			}	
		}


		/// <summary>
		/// Re-attaches a given edge to the given nodes in position fully specified.
		/// Attention: This method does not check whether the new configuration would result in any crossing edges!!!
		/// </summary>
		public virtual void ReassignEdge(Edge edge, Edge prevSrcEdge, Edge prevTgtEdge, Toggle srcEndType, Toggle tgtEndType)
		{
			ReassignEdgeEnds(edge, edge.Source, prevSrcEdge, srcEndType, edge.Target, prevTgtEdge, tgtEndType);
		}

		/// <summary>
		/// Re-attaches a given edge to the given nodes in position fully specified. As the predecessors in the adjacency lists
		/// may change when the source or target node changes but the prev pointers into these lists need to be recomputed in
		/// that case, the user provides new preds.
		/// Attention: This method does not check whether the new configuration would result in any crossing edges!!!
		/// </summary>
		public virtual void ReassignEdgeEnds(Edge edge, Vertex newSrc, Edge prevSrcEdge, Toggle srcEndType, Vertex newTgt, Edge prevTgtEdge, Toggle tgtEndType)
		{		
			// The Before/After reconnect events frame the whole change, so a listener sees the old
			// endpoints first and the new endpoints last.
			if ( HasListeners() ) 
				FireEvent( new GraphChangeEvent( this, Phase.BeforeEdgeReconnected, edge) );
      
			Vertex oldSrc = edge.Source; 
			Vertex oldTgt = edge.Target;
      
			// adjust preds in case where prevSrcEdge/prevTgtEdge is the to-be-reconnected edge itself
			if(edge == prevSrcEdge) 
				prevSrcEdge = srcEndType == Toggle.Before ? prevSrcEdge.PrevOutEdge : prevSrcEdge.NextOutEdge;

			if(edge == prevTgtEdge)
				prevTgtEdge = tgtEndType == Toggle.Before ? prevTgtEdge.PrevInEdge : prevTgtEdge.NextInEdge;

			// disconnect from source and target
			DisconnectEdge(edge, oldSrc, oldTgt);

			// connect to new source and target
			if(prevSrcEdge == null)
				edge.SourceVertex = newSrc;
			else
				edge.SourceVertex = prevSrcEdge.Source;
      
			if(prevTgtEdge == null)
				edge.TargetVertex = newTgt;
			else
				edge.TargetVertex = prevTgtEdge.Target;

			// adjust adjacency lists in all four involved nodes
			ConnectEdge(edge, edge.SourceVertex, prevSrcEdge, edge.TargetVertex, prevTgtEdge, (int) srcEndType, (int) tgtEndType);

			if ( HasListeners() ) 
				FireEvent( new GraphChangeEvent( this, Phase.AfterEdgeReconnected, edge) );
		}

		/// <summary>
		/// Re-attaches a given edge to the given nodes. 
		/// The position in the adjacency structures is not changed,
		/// see <see cref="ReassignEdge"/>.
		/// </summary>
		public virtual void SetEdgeEnds(Edge edge, Vertex newSrc, Vertex newTgt)
		{
			if(HasListeners()) 
				FireEvent(new GraphChangeEvent(this, Phase.BeforeEdgeReconnected, edge));

			Vertex oldSrc = edge.Source; 
			Vertex oldTgt = edge.Target;
			// An edge outside any graph only has its fields set. It appears in no adjacency lists
			// yet.
			if(edge.Graph == null) 
			{
				edge.SourceVertex = newSrc;
				edge.TargetVertex = newTgt;
			} 
			else 
			{
				// An endpoint that changes moves the edge to the end of the new node's list. An
				// unchanged endpoint keeps its current position.
				if(oldSrc != newSrc) 
				{
					oldSrc.RemoveOutEdge(edge);
					edge.SourceVertex = newSrc;
					newSrc.AddOutEdgeLast(edge);
				}
				if(oldTgt != newTgt) 
				{
					oldTgt.RemoveInEdge(edge);
					edge.TargetVertex = newTgt;
					newTgt.AddInEdgeLast(edge);
				}
			}
			if(HasListeners()) 
				FireEvent(new GraphChangeEvent(this, Phase.AfterEdgeReconnected, edge));
		}

		/// <summary>
		/// Transposes the given undirected edge.
		/// </summary>
		public virtual void ReverseEdge(Edge ue)
		{
			// This swaps the ends through SetEdgeEnds, so both endpoints change and the edge ends
			// up last in the new adjacency lists.
			SetEdgeEnds(ue, ue.Target, ue.Source);
		}

		/// <summary>
		/// Deletes an edge from this graph without firing a remove edge event and
		/// without updating the representation of the default edge map.
		/// </summary>
		public virtual void RemoveEdgeSilently(Edge edge)
		{
      
			// Setting graphListeners to null mutes every event path, because each one checks this
			// field. The list is then put back.
			ObjectList cda1 = graphListeners;
			graphListeners = null;
			this.RemoveEdgeInternal( edge );
			graphListeners = cda1;
		}


		/// <summary>
		/// Adds an edge to this graph without firing an event and
		/// without updating the representation of the default edge map.
		/// </summary>
		public virtual void AddEdgeSilently(Edge edge)
		{
			ObjectList cda1 =  graphListeners;
			graphListeners = null;
			AddEdge(edge);
			graphListeners =  cda1;

		}

		/// <summary>
		/// Removes a node from this graph without firing an event and
		/// without updating the representation of the default node map.
		/// </summary>
		public virtual void RemoveNodeSilently(Vertex node)
		{
      
			// With listeners muted, RemoveNode also skips its BeginUpdate and EndUpdate, not only
			// the node events.
			ObjectList cda1 =  graphListeners;
			graphListeners = null;
			this.RemoveNode( node );
			graphListeners =  cda1;
		}


		/// <summary>
		/// Adds a node to this graph without firing an event and
		/// without updating the representation of the default node map.
		/// </summary>
		public virtual void AddNodeSilently(Vertex node)
		{
      
			ObjectList cda1 =  graphListeners;
			graphListeners = null;
			AddNode(node);
			graphListeners =  cda1;
		}

		#endregion

		#region "Restoring node and edge from stack"

		/// <summary>
		/// Reinserts a node into this graph at its last internal position.
		/// The functiuonality of this implementation is questionable, it was
		/// added to ease the implementation of undoable remove node messages...
		/// </summary>
		public virtual void MoveNodeToBack(Vertex node)
		{
			if ( node.Graph != this ) 
				throw new System.ArgumentException("Node not in this graph.");

			// Only the list position changes. Index values are left as they are and NodesDirty
			// marks them stale.
			this.NodeList.Remove( node );

			// append the node at the end of the node list
			this.NodeList.Append( node );
			// needed if a graph listener queries graph stuff later on...
			NodesDirty = true;
		}

		/// <summary>
		/// Puts a node back into this graph at its first internal position.
		/// The functiuonality of this implementation is questionable, it was
		/// added to ease the implementation of undoable remove node messages...
		/// </summary>
		public virtual void MoveNodeToFront(Vertex node)
		{

			if ( node.Graph != this ) 
				throw new System.ArgumentException("Node not in this graph.");


			this.NodeList.Remove( node );

			// add node at the head of the node list
			this.NodeList.InsertRelative( node, this.NodeList.GetFirst(), 1 );
			// needed if a graph listener queries graph stuff later on...
			NodesDirty = true;
		}


		/// <summary>
		/// Puts an edge back into this graph to its last internal position.
		/// The functiuonality of this implementation is questionable, it was
		/// added to ease the implementation of undoable remove edge messages...
		/// </summary>
		public virtual void MoveEdgeToBack(Edge edge)
		{
			if ( edge.Graph != this ) 
				throw new System.ArgumentException("Edge not in this graph.");

			this.EdgeList.Remove( edge );

			// append the edge at the end of the edge list
			this.EdgeList.Append( edge );
			// needed if a graph listener queries graph stuff later on...
			EdgesDirty = true;
		}

		/// <summary>
		/// Puts an edge back into this graph at its first internal position.
		/// The functiuonality of this implementation is questionable, it was
		/// added to ease the implementation of undoable remove edge messages...
		/// </summary>
		public virtual void MoveEdgeToFront(Edge edge)
		{
			if ( edge.Graph != this ) 
				throw new System.ArgumentException("Edge not in this graph.");

			this.EdgeList.Remove( edge );

			// add edge at the head of the edge list
			this.EdgeList.InsertRelative(edge, this.EdgeList.GetFirst(), 1);
			// needed if a graph listener queries graph stuff later on...
			EdgesDirty = true;
		}

		#endregion

		#region "Node and edge counts"

		public virtual int NodeTally
		{
			get
			{ 
				return NodeList.GetCount();
			}
		}

		public virtual int NodeCount
		{
			get
			{ 
				return NodeList.GetCount();
			}
		}

		public virtual int EdgeTally
		{
			get
			{ 
				return EdgeList.GetCount();
			}
		}

		public virtual int EdgeCount
		{
			get
			{ 
				return EdgeList.GetCount();
			}
		}

		public virtual bool Empty
		{
			get
			{
				return NodeList.IsEmpty();
			}
		}

		#endregion

		#region "misc methods"

		public virtual void Clear()
		{
			// The whole removal is wrapped in one update bracket. The head node is always taken
			// because each removal shifts the list.
			BeginUpdate();
			while(!this.NodeList.IsEmpty())
				this.RemoveNode((Vertex) this.NodeList.GetHead() );
			EndUpdate();
		}

		public virtual bool Contains(Vertex node)
		{
			return node.Graph == this;
		}

		public virtual bool Contains(Edge edge)
		{
			return edge.Graph == this;
		}

		public virtual bool HasEdge(Vertex source, Vertex target)
		{
			if ( source.Graph != this )
				throw new System.ArgumentException("source not in this graph.");
			// Only the source has to be in this graph. The lookup walks the source's out-edges.
			return source.FindOutEdgeTo(target) != null;
		}

		public virtual Vertex FirstNode
		{
			get
			{ 
				return (Vertex) this.NodeList.GetHead();
			}
		}

		public virtual Edge FirstEdge
		{
			get
			{ 
				return (Edge) this.EdgeList.GetHead();
			}
		}

		public virtual Vertex LastNode
		{
			get
			{ 
				return (Vertex) this.NodeList.GetTail();
			}
		}

		public virtual Edge LastEdge
		{
			get
			{ 
				return (Edge) this.EdgeList.GetTail();
			}
		}

		/// <summary>
		/// Each element is placed by its Index, so indices must be exactly 0..NodeCount-1. After a
		/// removal (NodesDirty), call RenumberNodes first.
		/// </summary>
		public virtual Vertex[] GetNodeArray()
		{
			Vertex[] a = new Vertex[NodeCount];
			// The list is walked from the head by following Previous.
			for( Vertex node = (Vertex) this.NodeList.GetHead(); node != null; node = (Vertex) node.Previous ) 
				a[node.Index] = node;
			return a;
		}

		public virtual Edge[] GetEdgeArray()
		{
			Edge[] a = new Edge[EdgeCount];
			for( Edge node = (Edge) this.EdgeList.GetHead(); node != null; node = (Edge) node.Previous ) 
				a[node.Index] = node;
			return a;
		}

		public virtual INodeCursor GetNodeCursor()
		{
			return this.NodeList.GetEnumerator();
		}

		public virtual IEdgeCursor GetEdgeCursor()
		{
			return this.EdgeList.GetEnumerator();
		}

		/// <summary>
		/// This moves the nodes in segment, with the edges among them, into subGraph. Edges that
		/// link a segment node to a node outside the segment are removed from this graph and
		/// returned.
		/// </summary>
		public virtual EdgeList2 TransferTo(NodeList segment, Graph2 subGraph)
		{
			INodeCursor nit = segment.GetNodeCursor();
			EdgeList2 spe = new EdgeList2();
			// The marker array is indexed by node Index, so every index must be below NodeTally.
			sbyte[] nodeVisited = new sbyte[NodeTally];
			
			Vertex node;
			for( ; nit.IsValid; nit.Advance() ) 
			{ node = nit.Node; nodeVisited[node.Index] = (sbyte)1; }
			nit.Initialize();
			while(nit.IsValid) 
			{
				node = nit.Node;
				IEdgeCursor eit = node.EnumerateIncidentEdges();
				while( eit.IsValid ) 
				{
					// The opposite end is not in the segment, so the edge would cross graphs. It
					// is collected and removed, which also fires the normal removal events.
					if( nodeVisited[eit.Edge.GetOpposite(node).Index] == 0 ) 
					{
						spe.AddLast(eit.Edge);
						RemoveEdge(eit.Edge);
					}
					eit.Advance();
				}
				nit.Advance();
			}
			nodeVisited = null;

			// Only in-edges are walked here. After the crossing edges are gone, every remaining
			// edge of a segment node has its target in the segment, so each one is moved exactly
			// once.
			nit.Initialize();
			while(nit.IsValid) 
			{
				node = nit.Node;
				IEdgeCursor eit = node.EnumerateInEdgeList();
				while( eit.IsValid ) 
				{
					Edge edge = eit.Edge;
					EdgeList.Remove( edge );
					edge.SetGraph( subGraph );
					// Data arrays are grown to the target graph's slot count, as AddNode and
					// AddEdge do.
					if( edge.Data.Length < subGraph.edgeMaps.NextIndex )
						subGraph.edgeMaps.ResizeDataArray( edge, edge.Data.Length, subGraph.edgeMaps.NextIndex );
					subGraph.EdgeList.Append( eit.Edge );
					eit.Advance();
				}
				NodeList.Remove( node );
				node.SetOwnerGraph( subGraph );
				if( node.Data.Length < subGraph.nodeMaps.NextIndex )
					subGraph.nodeMaps.ResizeDataArray( node, node.Data.Length, subGraph.nodeMaps.NextIndex );
				subGraph.NodeList.Append( node);
				nit.Advance();
			}
			
			if( HasListeners() )
				FireEvent( new GraphChangeEvent( this, Phase.SubgraphMovedOut, segment ) );
			if( subGraph.HasListeners() ) 
				subGraph.FireEvent( new GraphChangeEvent( subGraph, Phase.SubgraphMovedIn, segment ) );
			// Moved elements keep their old indices, so both graphs are marked dirty instead of
			// being renumbered.
			EdgesDirty = true;
			NodesDirty = true;
			subGraph.EdgesDirty = true;
			subGraph.NodesDirty = true;

			return spe;
		}

		public virtual Graph2 CreateEmptyGraph()
		{
			return new Graph2();
		}

		public virtual void SortEdges(IComparer comparer)
		{
			if( comparer != null && !EdgeList.IsEmpty() ) 
			{
				// The edge array depends on valid indices. Rebuilding the list and assigning
				// 0..n-1 makes the indices valid again, so the dirty flag is cleared.
				Edge[] ea = GetEdgeArray();
				ArraySorter.Sort( ea, comparer );
				EdgeList.Clear();
				for( int i = 0; i < ea.Length; i++ ) 
				{
					Edge edge = ea[i];
					EdgeList.Append( edge );
					edge.IndexValue = i;
				} 
				EdgesDirty = false;
			}
		}

		public virtual void SortNodes(IComparer comparer)
		{
			if( comparer != null && !NodeList.IsEmpty() ) 
			{
				Vertex[] na = GetNodeArray();
				ArraySorter.Sort( na, comparer );
				NodeList.Clear();
				for( int i = 0; i < na.Length; i++ ) 
				{
					Vertex node = na[i];
					NodeList.Append( node );
					node.IndexValue = i;
				} 
				NodesDirty = false;
			}
		}

		public virtual void SortNodesAndEdges(IComparer inComparer, IComparer outComparer)
		{
			if( inComparer == null && outComparer == null )
				return;
			// One scratch array, sized for all edges, is shared by every node's sort so no array
			// is allocated per node. If both comparers are null, nothing happens.
			Edge[] ea = new Edge[EdgeTally];
			if( inComparer != null && outComparer != null ) 
			{
				// The out-edge sort sits in the increment clause, so it runs for each node right
				// after its in-edge sort.
				for( Vertex node = (Vertex) this.NodeList.GetHead(); 
					node != null; 
					node.SortOutEdgeArray( outComparer, ea ), node = (Vertex) node.Previous)
					node.SortInEdgeArray( inComparer, ea );
			} 
			else if( outComparer == null && inComparer != null ) 
			{
				for( Vertex node = (Vertex) this.NodeList.GetHead(); 
					node != null; 
					node = (Vertex) node.Previous)
					node.SortInEdgeArray( inComparer, ea );
			}
			else if( outComparer != null && inComparer == null ) 
			{
				for( Vertex node = (Vertex) this.NodeList.GetHead(); 
					node != null; 
					node.SortOutEdgeArray( outComparer, ea ), node = (Vertex) node.Previous);
			}
		}

		/// <summary>
		/// Adds a GraphListener.
		/// </summary>
		public virtual void AddListener(INodeVisitor listener)
		{
			lock (this)
			{
				// The list is created on the first listener. RemoveListener sets it back to null
				// when it empties, so every null check also means "no listeners".
				if(graphListeners == null)
				{
					graphListeners = new ObjectList();
				}
				graphListeners.Add(listener);
			}
		}

		/// <summary>
		/// Removes a GraphListener.
		/// </summary>
		public virtual void RemoveListener(INodeVisitor listener)
		{
			lock (this)
			{
			if(graphListeners != null)
			{
				graphListeners.Remove(listener);
				if(graphListeners.Count == 0)
				{
					graphListeners = null;
				}
			}
			}
		}

		/// <summary>
		/// Returns an iterator over all graph listeners registered on this graph.
		/// </summary>
		public virtual IObjectIterator GraphListeners
		{
			get
			{
				// A copy is returned, so callers can add or remove listeners while iterating
				// without changing this iterator.
				if(graphListeners == null)
					return new ObjectList(1).GetIterator();
				else
					return new ObjectList((IObjectCollection) graphListeners).GetIterator();
			}
		}

		public virtual void BeginUpdate()
		{
			if(graphListeners != null)
				FireEvent( GraphChangeEvent.CreatePreEvent( this ) );
		}

		public virtual void BeginCustomEvent(object userData)
		{
			if(graphListeners != null)
				FireEvent( GraphChangeEvent.CreatePreEvent( this, userData ) );
		}

		public virtual void EndUpdate()
		{
			if(graphListeners != null)
				FireEvent( GraphChangeEvent.CreatePostEvent( this ) );
		}

		public virtual void EndCustomEvent(object userData)
		{
			if(graphListeners != null)
				FireEvent( GraphChangeEvent.CreatePostEvent( this, userData ) );
		}

		/// <summary>
		/// Fires the specified <paramref name="graphEvent"/> to all registered <see cref="INodeVisitor"/>s.
		/// Ignored if no listeners are registered.
		/// </summary>
		protected virtual void FireEvent(GraphChangeEvent graphEvent)
		{
			if(graphListeners != null)
			{
				// Count is read again on each pass, so a listener added during dispatch also gets
				// the current event.
				for(int i = 0; i < graphListeners.Count; i++) 
				{
					((INodeVisitor) graphListeners.GetAt(i)).HandleChange(graphEvent);
				}
			}
		}

		#endregion

		#region "Node and edge maps"

		public virtual IMutableStore CreateNodeMap()
		{
			// Maps take a slot from the pool. Give them back through RegisterNodeMap or
			// RegisterEdgeMap so the slot can be reused.
			return nodeMaps.CreateNodeMap(NodeList, "ANONYMOUS");
		}

		public virtual IMutablePropertyStore CreateEdgeMap()
		{
			return edgeMaps.CreateEdgeMap(EdgeList, "ANONYMOUS");
		}

		public virtual void RegisterNodeMap(IMutableStore nodeMap)
		{
			nodeMaps.ReleaseNodeMap(nodeMap, NodeList);
		}

		public virtual void RegisterEdgeMap(IMutablePropertyStore edgeMap)
		{
			edgeMaps.ReleaseEdgeMap(edgeMap, EdgeList);
		}

		public virtual IMutableStore[] RegisteredNodeMaps
		{
			get { return nodeMaps.GetNodeMaps(); }
		}

		public virtual IMutablePropertyStore[] RegisteredEdgeMaps
		{
			get { return edgeMaps.GetEdgeMaps(); }
		}

		#endregion

		#region "Node and edge information"

		/// <summary>
		/// Returns the source end of the edge by default.
		/// </summary>
		public virtual Object GetSource(object anObject)
		{
			return ((Edge) anObject).Source;
		}

		/// <summary>
		/// Returns the target end of the edge by default.
		/// </summary>
		public virtual Object GetTarget(object anObject)
		{
			return ((Edge) anObject).Target;
		}

		public virtual IObjectIterator GetNodes() 
		{
			return CursorFactory.AsEnumerator(GetNodeCursor());
		}

		public virtual IObjectIterator GetEdges() 
		{
			return CursorFactory.AsEnumerator(GetEdgeCursor());
		}
		#endregion

		/// <summary>
		/// Enumerates all nodes in the graph.
		/// </summary>
		public IEnumerable<Vertex> Nodes
		{
			get { return new ElementEnumerable<Vertex>(NodeList); }
		}

		/// <summary>
		/// Enumerates all edges in the graph.
		/// </summary>
		public IEnumerable<Edge> Edges
		{
			get { return new ElementEnumerable<Edge>(EdgeList); }
		}


		#region "Common data providers"

		public virtual ITypedAccessor GetDataProvider(object commonDataKey)
		{
			return (ITypedAccessor) dataProviders.Get(commonDataKey);
		}

		public virtual void SetDataProvider(object commonDataKey, ITypedAccessor commonData)
		{
			// Null is rejected, so GetDataProvider returning null always means that no provider is
			// registered for the key.
			if (commonData == null) throw new System.ArgumentException("DataProvider must be non-null!");
			dataProviders.Put(commonDataKey, commonData);
		}

		public virtual void RemoveDataProvider(object commonDataKey)
		{
			dataProviders.Remove(commonDataKey);
		}

		public virtual Object[] DataProviderKeys
		{
			get
			{
				return dataProviders.GetValues().ToArray();
			}
		}

		#endregion
		#region "Misc"

		protected static Edge GetFirstOutEdge( Vertex node )
		{
			return node.HeadOutEdge;
		}

		private void ConnectEdge( Edge edge, Vertex source, Edge prevSrcEdge, Vertex target, Edge prevTgtEdge, int srcEndType, int tgtEndType )
		{
			source.InsertOutEdgeAfter( edge, prevSrcEdge, srcEndType );  
			target.InsertInEdgeAfter( edge, prevTgtEdge, tgtEndType );   
		}

		private void DisconnectEdge( Edge edge, Vertex source, Vertex target )
		{
			source.RemoveOutEdge( edge );  
			target.RemoveInEdge( edge );   
		}

		internal virtual void RenumberNodes()
		{
			int i = 0;
			for( Vertex node = (Vertex) this.NodeList.GetHead(); 
				node != null; 
				node = (Vertex) node.Previous ) 
				node.IndexValue = i++;
			NodesDirty = false;
		}

		internal virtual void RenumberEdges()
		{
			int i = 0;
			for( Edge node = (Edge) this.EdgeList.GetHead();
				node != null; 
				node = (Edge) node.Previous ) 
				node.IndexValue = i++;
			EdgesDirty = false;
		}

		internal virtual void AttachNode(Vertex node)
		{
			// Unlike AddNode, this fires no event and gives the node Data sized to the current
			// slot count from the start.
			node.Initialize( this, this.nodeMaps.NextIndex );
			node.IndexValue = this.NodeList.GetCount();
			this.NodeList.Append( node );
		}

		internal virtual void AttachEdge(Edge edge, Vertex source, Edge prevSrcEdge, Vertex target, Edge prevTgtEdge, int srcEndType, int tgtEndType)
		{
			// Predecessor edges must already touch the same endpoint. Otherwise the insertion
			// would link into another node's adjacency list.
			if (source.Graph != this || target.Graph != this) 
				throw new System.ArgumentException("Both endpoints must reside in this graph.");

			if(prevSrcEdge != null && prevSrcEdge.Source != source) 
				throw new System.ArgumentException("v must be source of e1.");

			if(prevTgtEdge != null && prevTgtEdge.Target != target) 
				throw new System.ArgumentException("w must be target of e2.");

			edge.Initialize(this, source, target, edgeMaps.NextIndex);
			edge.IndexValue = this.EdgeList.GetCount();
			this.EdgeList.Append( edge );
			ConnectEdge( edge, edge.Source, prevSrcEdge, edge.Target, prevTgtEdge, srcEndType, tgtEndType );
		}

		/// <summary>
		/// Returns a string representation of this graph.
		/// </summary>
		/// <returns>This graph formatted as a <code>String</code>.</returns>
		public override string ToString()
		{
			// The initial capacity assumes about 4 characters per element. For example, 10 nodes
			// and 20 edges give 128+40+80 = 248.
			StringBuilder buf = new StringBuilder(128 + 4 * NodeTally + 4 * EdgeTally); 
			buf.Append("nodes #").Append(NodeCount).Append(" [");
			INodeCursor nodeCursor = GetNodeCursor();
			while(nodeCursor.IsValid) 
			{
				buf.Append(nodeCursor.Node.ToString());
				nodeCursor.Advance();
				if(nodeCursor.IsValid) 
				{
					buf.Append(',');
					buf.Append(' ');
				}
			}
			buf.Append( "]\nedges #" ).Append( EdgeCount ).Append( " [" );
			IEdgeCursor edgeCursor = GetEdgeCursor();
			while(edgeCursor.IsValid) 
			{
				buf.Append(edgeCursor.Edge.ToString());
				edgeCursor.Advance();
				if(edgeCursor.IsValid) 
				{
					buf.Append(',');
					buf.Append(' ');
				}
			}
			buf.Append(']');
			return buf.ToString();
		}

		#endregion

		/// <summary>
		/// This default factory creates plain nodes and edges through the target graph's own
		/// methods, so creation events fire. The begin and mapping hooks do nothing.
		/// </summary>
		private sealed class DefaultCopyFactory : GraphCopier.ICopyFactory
		{
			public DefaultCopyFactory()
			{
			}

			public Vertex CreateNode(Graph2 targetGraph, Vertex original)
			{
				return targetGraph.CreateNode();
			}

			public Edge CreateEdge(Graph2 targetGraph, Vertex source, Vertex target, Edge original)
			{
				return targetGraph.CreateEdge(source, target);
			}

			public Graph2 CreateGraph()
			{
				return new Graph2();
			}

			public void BeginCopy(Graph2 sourceGraph, Graph2 targetGraph)
			{
			}

			public void CopyMappings(Graph2 sourceGraph, Graph2 targetGraph, IMap nodeMap, IMap edgeMap)
			{
			}
		}

		/// <summary>
		/// This exposes a NodeList as an IEnumerable over the same Previous-chain order that the
		/// rest of this graph uses.
		/// </summary>
		internal sealed class ElementEnumerable<T> : IEnumerable<T> where T : Link
		{
			private readonly GraphLayout.LinkList list;

			public ElementEnumerable(GraphLayout.LinkList list)
			{
				this.list = list;
			}

			public IEnumerator<T> GetEnumerator()
			{
				return new ElementEnumerator(list);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			internal sealed class ElementEnumerator : IEnumerator<T>
			{
				private readonly GraphLayout.LinkList list;
				private bool started;
				private T current;

				public ElementEnumerator(GraphLayout.LinkList list)
				{
					this.list = list;
				}

				public void Dispose()
				{
					current = default(T);
				}

				bool IEnumerator.MoveNext()
				{
					// The first MoveNext starts at the list's first element. After the end is
					// reached, current stays null and MoveNext keeps returning false.
					if (!started)
					{
						current = (T) (object) list.GetFirst();
						started = true;
					}
					else
					{
						current = current == null ? default(T) : (T) (object) current.Previous;
					}
					return current != null;
				}

				void IEnumerator.Reset()
				{
					started = false;
					current = default(T);
				}

				T IEnumerator<T>.Current
				{
					get { return current; }
				}

				object IEnumerator.Current
				{
					get { return current; }
				}
			}
		}
	}
}
