using System;
using System.Collections;
using System.Collections.Generic;



namespace GraphAlgorithms {

	/// <summary>
	/// <para>A graph node.</para>
	/// </summary>
	internal class Vertex : Link
	{
		#region Instance variables
	
		/// <summary> Graph this node belongs to. </summary>
		internal Graph2 OwnerGraph;


		/// <summary> First in incoming arc list. </summary>
		internal Edge HeadInEdge;


		/// <summary> First in outgoing arc list. </summary>
		internal Edge HeadOutEdge;



		/// <summary> Last in outgoing arc list. </summary>
		internal Edge TailOutEdge;
		internal Edge TailInEdge;


		/// <summary> Number of outgoing arcs. </summary>
		internal int OutCount;
		internal int InCount;
		internal int IndexValue;
		#endregion
		
		
		#region Construction

		/// <summary>
		/// The graph attaches the node itself, so a node built this way is registered with g before
		/// any field is read.
		/// </summary>
		protected internal Vertex(Graph2 g) {
			g.AttachNode(this);			
		}
	
		#endregion

					
		#region General Vertex utilities
	    
		/// <summary>
		/// Creates a new node in the given graph.
		/// </summary>
		/// <param name="graph">Graph in which the node is created.</param>
		/// <returns>The new node.</returns>
		public virtual Vertex CreateVertex(Graph2 graph) 
		{
			return graph.CreateNode();
		}	
		#endregion


		#region Properties

		/// <summary>
		/// Gets the Degree of this node (i.e. number of arcs at it).
		/// </summary>
		public virtual int Degree { get {return OutCount + InCount;} }


		/// <summary> Gets the In-degree of this node (i.e. number of arcs into it). </summary>
		public virtual int InDegree { get {return InCount;} }


		/// <summary> Gets the Out-degree of this node (i.e. number of arcs out of it). </summary>
		public virtual int OutDegree { get {return OutCount;} }


		/// <summary> Gets the index of this node. </summary>
		public virtual int Index 
		{
			get {				
				// Indices are renumbered lazily: the first read after the graph marks its nodes
				// dirty pays for a full renumbering.
				if (OwnerGraph.NodesDirty) OwnerGraph.RenumberNodes();
				return IndexValue;
			}
		}


		/// <summary> Gets the Graph this node belongs to. </summary>
		public virtual Graph2 Graph { get {return OwnerGraph;} }


		/// <summary> Gets the first outgoing (tail at this node) arc. </summary>
		public virtual Edge FirstOutEdge { get {return HeadOutEdge;} }


		/// <summary> Gets the first incoming (head at this node) arc. </summary>
		public virtual Edge FirstInEdge { get {return HeadInEdge;} }


		/// <summary> Gets the last outgoing (tail at this node) arc. </summary>
		public virtual Edge LastOutEdge {get {return TailOutEdge;}}


		/// <summary> Gets the last incoming (head at this node) arc. </summary>
		public virtual Edge LastInEdge {get {return TailInEdge;}}


		#endregion

				
		#region Enumerators

		// AdjacentEdge

		/// <summary>
		/// Gets an enumerator for enumerating adjacent arcs.
		/// </summary>
		/// <returns>An enumerator of adjacent arcs.</returns>
		/// <remarks>Outgoing arcs are enumerated first, then incoming arcs.</remarks>
		public virtual IEdgeCursor EnumerateIncidentEdges()
		{
			return new IncidentEdgeEnumerator(this);
		}
		

		/// <summary>
		/// Gets an enumerator over the incoming arcs.
		/// </summary>
		/// <returns>An enumerator of incoming arcs.</returns>
		/// <remarks>The order in which arcs are enumerated is the order in which they
		/// were added.</remarks>
		public virtual IEdgeCursor EnumerateOutEdgeList()
		{
			return new InEdgeEnumerator(this);
		}


		/// <summary>
		/// Gets an enumerator over the incoming arcs starting at a given arc.
		/// </summary>
		/// <param name="start">Arc at which to start enumerating.</param>
		/// <returns>An enumerator of incoming arcs.</returns>
		public virtual IEdgeCursor EnumerateOutEdgeListFrom(Edge start)
		{
			return new InEdgeEnumerator(this, start);
		}


		/// <summary>
		/// Gets an enumerator over the outgoing arcs.
		/// </summary>
		/// <returns>An enumerator of outgoing arcs.</returns>
		/// <remarks>The order in which arcs are enumerated is the order in which they
		/// were added.</remarks>
		public virtual IEdgeCursor EnumerateInEdgeList()
		{
			return new OutEdgeEnumerator(this);
		}

		/// <summary>
		/// Gets an enumerator over the outgoing
		/// arcs starting at a given arc.
		/// </summary>
		/// <param name="start">Arc at which to start enumerating.</param>
		/// <returns>An enumerator of outgoing arcs.</returns>
		public virtual IEdgeCursor EnumerateInEdgeListFrom(Edge start)
		{
			return new OutEdgeEnumerator(this, start);
		}


		// AdjacentNodeEnumerator

		/// <summary>
		/// Gets an enumerator for adjacent nodes.
		/// </summary>
		/// <returns>An enumerator of adjacent nodes.</returns>
		public virtual INodeCursor EnumerateNeighborNodes()
		{
			return new NeighborNodeEnumerator(this);
		}


		/// <summary>
		/// Gets an enumerator for the source nodes of incoming arcs.
		/// </summary>
		/// <returns>An enumerator of predecessor nodes.</returns>
		public virtual INodeCursor EnumerateInSourceNodes()
		{
			return new InSourceNodeEnumerator(this);
		}

		
		/// <summary>
		/// Gets an enumerator for the target nodes of outgoing arcs.
		/// </summary>
		/// <returns>An enumerator of successor nodes.</returns>
		public virtual INodeCursor EnumerateOutTargetNodes()
		{
			return new OutTargetNodeEnumerator(this);
		}

		#endregion

		#region Edge lookup

		/// <summary>
		/// Gets the arc from this node to the node other, if it exists. 
		/// </summary>
		/// <param name="other">Other end node.</param>
		/// <returns>The arc, or null if not found.</returns>
		/// <remarks>The search runs over the node with fewer arcs.</remarks>
		public virtual Edge FindOutEdgeTo(Vertex other)
		{
			// The list scanned is the shorter one. The strict "<" here and in FindInEdgeFrom
			// prevents ping-pong: with OutCount 5 and other.InCount 2 this delegates, and in the
			// mirror call 5 < 2 fails, so it scans there. With equal counts it scans here.
			if (other.InCount < OutCount) return other.FindInEdgeFrom(this);

			for (Edge arc = HeadOutEdge; arc != null; arc = arc.OutNext)
				if (arc.TargetVertex == other) return arc;
			return null;
		}


		/// <summary>
		/// Gets the arc from node other to this node.
		/// </summary>
		/// <param name="other">Other end node.</param>
		/// <returns>The arc, or null if not found.</returns>
		public virtual Edge FindInEdgeFrom(Vertex other)
		{
			if (other.OutCount < InCount) return other.FindOutEdgeTo(this);

			for (Edge arc = HeadInEdge; arc != null; arc = arc.InNext)
				if (arc.SourceVertex == other) return arc;
			return null;
		}

		
		/// <summary>
		/// Gets the arc connecting both nodes.
		/// </summary>
		/// <param name="other">One end node.</param>
		/// <returns>The arc, or null if not found.</returns>
		public virtual Edge FindEdgeBetween(Vertex other)
		{
			Edge a = FindOutEdgeTo(other);
			// The outgoing direction is tried first, so if arcs run both ways, the one from this
			// node is returned.
			if (a == null) a = FindInEdgeFrom(other);
			return a;
		}

		#endregion


		#region Sorting

		/// <summary>
		/// Sorts the list of incoming arcs into a specific order.
		/// </summary>
		/// <param name="comparer">Comparer for arcs.</param>
		/// <remarks>If the node has 1 or 0 incoming arcs, calling this method has no effect.</remarks>
		public virtual void SortInEdges(IComparer comparer) 
		{
			if (InCount <= 1) return;
			// The in-place two-arc swap needs a comparer, so two arcs with a null comparer take
			// the array path. Every longer list gets a buffer of exactly InCount.
			if (InCount <= 2 && comparer != null) 
				SortInEdgeArray(comparer, null);
			else
				SortInEdgeArray(comparer, new Edge[InCount]);
		}

		/// <summary>
		/// Sorts the list of outgoing arcs into a specific order.
		/// </summary>
		/// <param name="comparer">Comparer for arcs.</param>
		/// <remarks>If the node has 1 or 0 outgoing arcs, calling this method has no effect.</remarks>
		public virtual void SortOutEdges(IComparer comparer) {
			if (OutCount <= 1) return;
			// Same rule as SortInEdges: two arcs with a null comparer take the array path, and
			// longer lists get a buffer of OutCount.
			if (OutCount <= 2 && comparer != null) 
				SortOutEdgeArray(comparer, null);
			else
				SortOutEdgeArray(comparer, new Edge[OutCount]);
		}

		#endregion

		#region To String override

		/// <summary><see cref="Object.ToString"/></summary>
		public override string ToString() {
			if (Graph != null) 
				return "node index:" + Index;
			return "node without a graph";
		}
		#endregion

		#region Implementation
	
		
		/// <summary>
		/// Unlike the protected constructor, this one does not call AttachNode. It only records the
		/// graph and index via Initialize.
		/// </summary>
		internal Vertex(Graph2 graph, int index) {
			Initialize(graph, index);
		}
	
		// Initializes this node with the graph and the index.
		internal virtual void Initialize(Graph2 graph, int index) {
			Allocate(index);
			OwnerGraph = graph;
		}


		// Changes the graph this node belongs to. This does not modify the graphs
		// themselves!
		internal virtual void SetOwnerGraph(Graph2 graph) {OwnerGraph = graph;}

		// Gets source node.
		internal virtual Vertex GetEdgeSource(Edge edge) {return edge.SourceVertex;}

		// Gets destination node.
		internal virtual Vertex GetEdgeTarget(Edge edge) {return edge.TargetVertex;}
		

		// Appends an arc to the end of the outgoing arc list.
		internal virtual void AddOutEdgeLast(Edge edge) {
			// The arc's own links are overwritten here, so it must not still sit in another node's
			// outgoing list.
			edge.OutPrev = TailOutEdge;
			edge.OutNext = null;
			if (TailOutEdge != null) TailOutEdge.OutNext = edge;
			else HeadOutEdge = edge;
			TailOutEdge = edge;
			OutCount++;
		}

		
		// Puts an arc at the front of the outgoing arc list.
		internal virtual void AddOutEdgeFirst(Edge edge) {
			edge.OutNext = HeadOutEdge;
			edge.OutPrev = null;
			if (HeadOutEdge != null) HeadOutEdge.OutPrev = edge;
			else TailOutEdge = edge;
			HeadOutEdge = edge;
			OutCount++;
		}

		// Inserts an arc after (position 0) or before the reference arc in the
		// outgoing arc list.
		internal virtual void InsertOutEdgeAfter(Edge edge, Edge reference, int position) {
			// Position 0 inserts after the reference; any other value inserts before it. A null
			// reference always appends. In the final branch the reference is not the tail, so
			// reference.OutNext is non-null.
			if (position == 0) { 
				if (reference == null) { AddOutEdgeLast(edge); return; }
				else if (reference == TailOutEdge) { AddOutEdgeLast(edge); return; }
				else if (TailOutEdge == null) {
					edge.OutPrev = null;
					edge.OutNext = null;
					HeadOutEdge = TailOutEdge = edge;
				}
				else {
					Edge next = reference.OutNext;
					reference.OutNext = edge;
					edge.OutNext = next;
					next.OutPrev = edge;
					edge.OutPrev = reference;
				}
				OutCount++;
			}
			else {
				// Here the reference is not the head, so reference.OutPrev is non-null.
				if (reference == null) { AddOutEdgeLast(edge); return; }
				else if (reference == HeadOutEdge) { AddOutEdgeFirst(edge); return; }
				else if (TailOutEdge == null) {
					edge.OutPrev = null;
					edge.OutNext = null;
					HeadOutEdge = TailOutEdge = edge;
				}
				else {
					Edge prior = reference.OutPrev;
					reference.OutPrev = edge;
					edge.OutPrev = prior;
					prior.OutNext = edge;
					edge.OutNext = reference;
				}
				OutCount++;
			}
		}

		// Appends an arc to the end of the incoming arc list.
		internal virtual void AddInEdgeLast(Edge edge) {
			edge.InPrev = TailInEdge;
			edge.InNext = null;
			if (TailInEdge != null) TailInEdge.InNext = edge;
			else HeadInEdge = edge;
			TailInEdge = edge;
			InCount++;
		}

		
		// Puts an arc at the front of the incoming arc list.
		internal virtual void AddInEdgeFirst(Edge edge) {
			edge.InNext = HeadInEdge;
			edge.InPrev = null;
			if (HeadInEdge != null) HeadInEdge.InPrev = edge;
			else TailInEdge = edge;
			HeadInEdge = edge;
			InCount++;
		}

		// Inserts an arc after (position 0) or before the reference arc in the
		// incoming arc list.
		internal virtual void InsertInEdgeAfter(Edge edge, Edge reference, int position) {
			// Position 0 inserts after the reference; any other value inserts before it. A null
			// reference always appends.
			if (position == 0) {
				if (reference == null) { AddInEdgeLast(edge); return; }
				else if (reference == TailInEdge) { AddInEdgeLast(edge); return; }
				else if (TailInEdge == null) {
					edge.InPrev = null;
					edge.InNext = null;
					HeadInEdge = TailInEdge = edge;
				}
				else {
					Edge next = reference.InNext;
					reference.InNext = edge;
					edge.InNext = next;
					next.InPrev = edge;
					edge.InPrev = reference;
				}
				InCount++;
			}
			else {
				if (reference == null) { AddInEdgeLast(edge); return; }
				else if (reference == HeadInEdge) { AddInEdgeFirst(edge); return; }
				else if (TailInEdge == null) {
					edge.InPrev = null;
					edge.InNext = null;
					HeadInEdge = TailInEdge = edge;
				}
				else {
					Edge prior = reference.InPrev;
					reference.InPrev = edge;
					edge.InPrev = prior;
					prior.InNext = edge;
					edge.InNext = reference;
				}
				InCount++;
			}
		}

	
		// Removes an arc from list of outgoing arcs and decrements its 
		// Out-degree by 1
		internal virtual void RemoveOutEdge(Edge edge) {
			// The arc must be in this node's outgoing list. Its own OutPrev/OutNext are left as
			// they were, so a cursor standing on it can still step away.
			if (edge != HeadOutEdge) 
				edge.OutPrev.OutNext = edge.OutNext;
			else 
				HeadOutEdge = edge.OutNext;
			if (edge != TailOutEdge) 
				edge.OutNext.OutPrev = edge.OutPrev;
			else 
				TailOutEdge = edge.OutPrev;
			OutCount--;
		}


		// Removes an arc from list of incoming arcs and decrements its 
		// In-degree by 1.
		internal virtual void RemoveInEdge(Edge edge) {
			// The arc must be in this node's incoming list. Its own InPrev/InNext are left as they
			// were.
			if (edge != HeadInEdge) edge.InPrev.InNext = edge.InNext;
			else HeadInEdge = edge.InNext;
			if (edge != TailInEdge) edge.InNext.InPrev = edge.InPrev;
			else TailInEdge = edge.InPrev;
			InCount--;
		}

		/// <summary> Resets arc data structures. </summary>
		internal virtual void ClearEdgeLinks() {
			// Only this node's heads, tails and counts are reset. The arcs and the other end nodes
			// keep their links.
			HeadOutEdge = HeadInEdge = TailInEdge = TailOutEdge = null;
			InCount = OutCount = 0;
		}


		// Sorts the list of outgoing arcs by specified criterion.
		internal virtual void SortOutEdgeArray(IComparer comparer, Edge[] buffer) {
			if (OutCount < 2) return;
			if (OutCount == 2 && comparer != null) {
				// This swaps a two-arc list in place. The old head becomes the tail, the old tail
				// (its OutNext) becomes the head, and both outer links are nulled.
				if (comparer.Compare(HeadOutEdge, TailOutEdge) > 0) {
					TailOutEdge = HeadOutEdge;
					HeadOutEdge = TailOutEdge.OutNext;
					TailOutEdge.OutPrev = HeadOutEdge;
					HeadOutEdge.OutNext = TailOutEdge;
					TailOutEdge.OutNext = HeadOutEdge.OutPrev = null;
				}
				return;
			}
			int d = OutCount;
			int i = 0;
			Edge arc;
			// The buffer must hold at least OutCount arcs. The list is copied, sorted, then
			// relinked from the array.
			for (arc = HeadOutEdge; arc != null; arc = arc.OutNext) {
				buffer[i] = arc;
				i++;
			}
			GraphLayout.ArraySorter.Sort(buffer, 0, d, comparer);
			Edge prev = HeadOutEdge = buffer[0];
			prev.OutPrev = null;
			// This relinks in sorted order. After the loop, arc is the last element and becomes
			// the tail.
			for (i = 1; i < d; i++, prev = arc) {
				arc = buffer[i];
				arc.OutPrev = prev;
				prev.OutNext = arc;
			}
			TailOutEdge = arc;
			arc.OutNext = null;
		}


		// Sorts the list of incoming arcs by specified criterion.
		internal virtual void SortInEdgeArray(IComparer comparer, Edge[] buffer) {
			if (InCount < 2) return;

			// Two arcs are swapped in place.
			if (InCount == 2 && comparer != null) {
				// This is the same two-arc swap as the outgoing case, on the In links.
				if (comparer.Compare(HeadInEdge, TailInEdge) > 0) {
					TailInEdge = HeadInEdge;
					HeadInEdge = TailInEdge.InNext;
					TailInEdge.InPrev = HeadInEdge;
					HeadInEdge.InNext = TailInEdge;
					TailInEdge.InNext = HeadInEdge.InPrev = null;
				}
				return;
			}

			int d = InCount;
			int i = 0;
			Edge arc;
			// The buffer must hold at least InCount arcs.
			for (arc = HeadInEdge; arc != null; arc = arc.InNext) {
				buffer[i] = arc;
				i++;
			}
			GraphLayout.ArraySorter.Sort(buffer, 0, d, comparer);
			Edge prev = HeadInEdge = buffer[0];
			prev.InPrev = null;
			for (i = 1; i < d; i++, prev = arc) {
				arc = buffer[i];
				arc.InPrev = prev;
				prev.InNext = arc;
			}
			TailInEdge = arc;
			arc.InNext = null;
		}

	
	
		#endregion

						
		#region Predefined Enumerable		
		public virtual IEnumerable<Edge> OutEdges {get {return new OutEdgesEnumerable(this);}}
		public virtual IEnumerable<Edge> InEdges {get {return new InEdgesEnumerable(this);}}
		public virtual IEnumerable<Edge> Edges {get {return new EdgesEnumerable(this);}}
		public virtual IEnumerable<Vertex> Successors {get {return new SuccessorsEnumerable(this);}}
		public virtual IEnumerable<Vertex> Predecessors {get {return new PredecessorsEnumerable(this);}}
		public virtual IEnumerable<Vertex> Neighbors {get {return new NeighborsEnumerable(this);}}		
		#endregion


		#region Nested							
		
		// Adjacent outgoing and incoming arcs enumerator.

		internal class IncidentEdgeEnumerator : IEdgeCursor {
			internal bool InSecondPhase;
			internal Edge CurrentEdge;
			private readonly Vertex vertex;

			internal IncidentEdgeEnumerator(Vertex vertex) {
				this.vertex = vertex;
				Initialize();
			}
	
			public virtual void Advance() {
				// Out-arcs come first. When they run out, the cursor jumps to the first in-arc and
				// stays in the in phase.
				if (!InSecondPhase) {
					CurrentEdge = CurrentEdge.OutNext;
					if (CurrentEdge == null) {
						CurrentEdge = vertex.HeadInEdge;
						InSecondPhase = true;
					}
				}
				else CurrentEdge = CurrentEdge.InNext;
			}


			public virtual void Remove2() {
				if (InSecondPhase) {
					// This steps back through in-arcs, and past the first one it falls back to the
					// last out-arc. It mirrors Advance.
					CurrentEdge = CurrentEdge.InPrev;
					if (CurrentEdge == null) {
						CurrentEdge = vertex.TailOutEdge;
						InSecondPhase = false;
					}
				}
				else CurrentEdge = CurrentEdge.OutPrev;
			}


			public virtual void Initialize() {
				CurrentEdge = vertex.HeadOutEdge;
				// A node with no out-arcs starts directly in the in phase. With no arcs at all,
				// CurrentEdge is null and IsValid is false.
				if (CurrentEdge == null) {
					CurrentEdge = vertex.HeadInEdge;
					InSecondPhase = true;
				}
				else InSecondPhase = false;
			}


			public virtual void Reset() {
				// This positions the cursor on the very last arc in enumeration order: the last
				// in-arc, or the last out-arc if there are none.
				CurrentEdge = vertex.TailInEdge;
				if (CurrentEdge == null) {
					CurrentEdge = vertex.TailOutEdge;
					InSecondPhase = false;
				}
				else InSecondPhase = true;
			}


			public virtual bool IsValid { get {return CurrentEdge != null;} }
			/// <summary>
			/// On running off the end, the cursor wraps to the first arc. On a node with no arcs,
			/// it stays invalid.
			/// </summary>
			public virtual void MoveForwardWrap() { 
				Advance();
				if (!IsValid) Initialize();
			}


			public virtual void MoveBackwardWrap() {
				Remove2();
				if (!IsValid) Reset();
			}



			public virtual object Current {get {return CurrentEdge;}}
			public virtual Edge Edge {get {return CurrentEdge;}}
			public virtual int Size {get {return vertex.Degree;}}
		}


		// Outgoing arc enumerator.
		internal class OutEdgeEnumerator : IEdgeCursor {
			internal Edge CurrentEdge;
			private readonly Vertex vertex;

			internal OutEdgeEnumerator(Vertex vertex) {
				this.vertex = vertex;
				CurrentEdge = this.vertex.HeadOutEdge;
			}
	
	
			/// <summary>
			/// The start arc is taken as given and should be in this node's outgoing list, because
			/// Advance follows OutNext.
			/// </summary>
			internal OutEdgeEnumerator(Vertex vertex, Edge start) {
				this.vertex = vertex;
				CurrentEdge = start;
			}


			public virtual bool IsValid {get {return CurrentEdge != null;} }
			public virtual void Advance() {CurrentEdge = CurrentEdge.OutNext;}
			public virtual void Remove2() {CurrentEdge = CurrentEdge.OutPrev;}
			public virtual void MoveForwardWrap() {
				Advance();
				if (CurrentEdge == null) Initialize();
			}


			public virtual void MoveBackwardWrap() {
				Remove2();
				if (CurrentEdge == null) Reset();
			}



			public virtual void Initialize() { CurrentEdge = vertex.HeadOutEdge; }
			public virtual void Reset() { CurrentEdge = vertex.TailOutEdge; }
			public virtual int Size {get {return vertex.OutCount;}}
			public virtual object Current {get {return CurrentEdge;}}
			public virtual Edge Edge {get {return CurrentEdge;}}
		}


		// Incoming arc enumerator.		
		internal class InEdgeEnumerator : IEdgeCursor {
			internal Edge CurrentEdge;
			private readonly Vertex vertex;

			internal InEdgeEnumerator(Vertex vertex) {
				this.vertex = vertex;
				CurrentEdge = this.vertex.HeadInEdge;
			}
	

			/// <summary>
			/// The start arc should be in this node's incoming list, because Advance follows
			/// InNext.
			/// </summary>
			internal InEdgeEnumerator(Vertex vertex, Edge start) {
				this.vertex = vertex;
				CurrentEdge = start;
			}


			public virtual bool IsValid {get {return CurrentEdge != null;} }
			public virtual void Advance() {CurrentEdge = CurrentEdge.InNext;}
			public virtual void Remove2() {CurrentEdge = CurrentEdge.InPrev;}
			public virtual void MoveForwardWrap() {
				Advance();
				if (CurrentEdge == null) Initialize();
			}


			public virtual void MoveBackwardWrap() {
				Remove2();
				if (CurrentEdge == null) Reset();
			}



			public virtual void Initialize() { CurrentEdge = vertex.HeadInEdge; }
			public virtual void Reset() { CurrentEdge = vertex.TailInEdge; }
			public virtual int Size {get {return vertex.InCount;}}
			public virtual object Current {get {return CurrentEdge;}}
			public virtual Edge Edge {get {return CurrentEdge;}}
		}

		// Adjacent node enumerator. General.
		internal class NeighborNodeEnumerator : IncidentEdgeEnumerator, INodeCursor {
			private readonly Vertex center;

			internal NeighborNodeEnumerator(Vertex vertex) : base(vertex) {
				center = vertex;
			}
		
			/// <summary>
			/// This yields the end of the current arc that is not this node, so the same neighbour
			/// repeats once per connecting arc.
			/// </summary>
			public override object Current {get {return CurrentEdge.GetOpposite(center);}}
			public virtual Vertex Node {get {return CurrentEdge.GetOpposite(center);}}	
		}
	

		// Predecessor node enumerator.
		internal class InSourceNodeEnumerator : InEdgeEnumerator, INodeCursor {
			private readonly Vertex center;

			internal InSourceNodeEnumerator(Vertex vertex) : base(vertex) {
				center = vertex;
			}
		
			public override object Current {get {return CurrentEdge.SourceVertex;}}
			public virtual Vertex Node {get {return CurrentEdge.SourceVertex;}}	
		}
	

		// Successor node enumerator.
		internal class OutTargetNodeEnumerator : OutEdgeEnumerator, INodeCursor {
			private readonly Vertex center;

			internal OutTargetNodeEnumerator(Vertex vertex) : base(vertex) {
				center = vertex;
			}
		
			public override object Current {get {return CurrentEdge.TargetVertex;}}
			public virtual Vertex Node {get {return CurrentEdge.TargetVertex;}}	
		}
		


		// Predefined enumerables		
		internal sealed class PredecessorsEnumerable : IEnumerable<Vertex> {
			private readonly Vertex vertex;
			public PredecessorsEnumerable(Vertex vertex) { this.vertex = vertex; }
			public IEnumerator<Vertex> GetEnumerator() {return new PredecessorsEnumerator(new InEdgesEnumerable.InEdgesEnumerator(vertex));}
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {return new PredecessorsEnumerator(new InEdgesEnumerable.InEdgesEnumerator(vertex));}
			internal sealed class PredecessorsEnumerator : IEnumerator<Vertex> {
				private readonly IEnumerator<Edge> inEdges;
				public PredecessorsEnumerator(InEdgesEnumerable.InEdgesEnumerator inEdges) { this.inEdges = inEdges; }
				public void Dispose() { inEdges.Dispose(); }
				bool System.Collections.IEnumerator.MoveNext() {return inEdges.MoveNext();}
				void System.Collections.IEnumerator.Reset() { inEdges.Reset(); }
				Vertex IEnumerator<Vertex>.Current {get {return inEdges.Current.SourceVertex;}}
				object System.Collections.IEnumerator.Current {get {return inEdges.Current.SourceVertex;}}
			}
		}
	

		// Predefined enumerables
		internal sealed class NeighborsEnumerable : IEnumerable<Vertex> {
			private readonly Vertex vertex;
			public NeighborsEnumerable(Vertex vertex) { this.vertex = vertex; }
			public IEnumerator<Vertex> GetEnumerator() {return new NeighborsEnumerator(new EdgesEnumerable.EdgesEnumerator(vertex), vertex);}
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {return new NeighborsEnumerator(new EdgesEnumerable.EdgesEnumerator(vertex), vertex);}
			internal sealed class NeighborsEnumerator : IEnumerator<Vertex> {
				private readonly IEnumerator<Edge> edges;
				private readonly Vertex vertex;

				public NeighborsEnumerator(EdgesEnumerable.EdgesEnumerator edges, Vertex vertex) { this.edges = edges; this.vertex = vertex; }
				public void Dispose() { edges.Dispose(); }
				bool System.Collections.IEnumerator.MoveNext() {return edges.MoveNext();}
				void System.Collections.IEnumerator.Reset() { edges.Reset(); }
				Vertex IEnumerator<Vertex>.Current {get {return edges.Current.GetOpposite(vertex);}}
				object System.Collections.IEnumerator.Current {get {return edges.Current.GetOpposite(vertex);}}
			}
		}
	

		// Predefined enumerables
		internal sealed class SuccessorsEnumerable : IEnumerable<Vertex> {
			private readonly Vertex vertex;
			public SuccessorsEnumerable(Vertex vertex) { this.vertex = vertex; }
			public IEnumerator<Vertex> GetEnumerator() {return new SuccessorsEnumerator(new OutEdgesEnumerable.OutEdgesEnumerator(vertex));}
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {return new SuccessorsEnumerator(new OutEdgesEnumerable.OutEdgesEnumerator(vertex));}
			internal sealed class SuccessorsEnumerator : IEnumerator<Vertex> {
				private readonly IEnumerator<Edge> outEdges;
				public SuccessorsEnumerator(OutEdgesEnumerable.OutEdgesEnumerator outEdges) { this.outEdges = outEdges; }
				public void Dispose() { outEdges.Dispose(); }
				bool System.Collections.IEnumerator.MoveNext() {return outEdges.MoveNext();}
				void System.Collections.IEnumerator.Reset() { outEdges.Reset(); }
				Vertex IEnumerator<Vertex>.Current {get {return outEdges.Current.TargetVertex;}}
				object System.Collections.IEnumerator.Current {get {return outEdges.Current.TargetVertex;}}
			}
		}
	

		// Predefined enumerables
		internal sealed class EdgesEnumerable : IEnumerable<Edge> {
			private readonly Vertex vertex;
			public EdgesEnumerable(Vertex vertex) { this.vertex = vertex; }
			public IEnumerator<Edge> GetEnumerator() {return new EdgesEnumerator(vertex);}
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {return new EdgesEnumerator(vertex);}
			internal sealed class EdgesEnumerator : IEnumerator<Edge> {
				private readonly Vertex vertex;
				private IEnumerator<Edge> inner = null;
				private bool onInEdges = true;
				public EdgesEnumerator(Vertex vertex) { this.vertex = vertex; }
				public void Dispose() { if (inner != null) { inner.Dispose(); inner = null;} }
				/// <summary>
				/// This enumerates in-arcs first, then out-arcs, which is the reverse of
				/// IncidentEdgeEnumerator's order. The inner enumerator is created lazily on the
				/// first MoveNext.
				/// </summary>
				bool System.Collections.IEnumerator.MoveNext() {
					if (inner == null)
						if (onInEdges) inner = new InEdgesEnumerable.InEdgesEnumerator(vertex);						
						else return false;

					if (inner.MoveNext()) return true;
					if (onInEdges) {
						onInEdges = false;
						// After the in-arcs end, the out-arc enumerator is made once. Later calls
						// return false because onInEdges is false.
						inner = new OutEdgesEnumerable.OutEdgesEnumerator(vertex);
						return inner.MoveNext();
					}
					return false;
				}
				void System.Collections.IEnumerator.Reset() {
					// This drops the inner enumerator so that the next MoveNext starts again from
					// the in-arcs.
					if (inner != null) {inner.Dispose(); inner = null;}
					onInEdges = true;
				}
				Edge IEnumerator<Edge>.Current {get {return inner.Current;}}
				object System.Collections.IEnumerator.Current {get {return inner.Current;}}
			}
		}
	

		// Predefined enumerables
		internal sealed class OutEdgesEnumerable : IEnumerable<Edge> {
			private readonly Vertex vertex;
			public OutEdgesEnumerable(Vertex vertex) { this.vertex = vertex; }
			public IEnumerator<Edge> GetEnumerator() {return new OutEdgesEnumerator(vertex);}
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {return GetEnumerator();}

			internal sealed class OutEdgesEnumerator : IEnumerator<Edge> {
				private readonly Vertex vertex;
				private Edge current = null;
				private bool started = false;
				public OutEdgesEnumerator(Vertex vertex) { this.vertex = vertex; }
				public void Dispose() { current = null; }
				bool System.Collections.IEnumerator.MoveNext() {
					// Once past the end, current stays null, and further MoveNext calls keep
					// returning false.
					if (started) current = current != null ? current.NextOutEdge : null;
					else
					{
						started = true;
						current = vertex.HeadOutEdge;
					}
					return current != null;
				}
				void System.Collections.IEnumerator.Reset() { started = false; current = null; }
				Edge IEnumerator<Edge>.Current {get {return current;}}
				object System.Collections.IEnumerator.Current {get {return current;}}
			}
		}
	


		// Predefined enumerables
		internal sealed class InEdgesEnumerable : IEnumerable<Edge> {
			private readonly Vertex vertex;
			public InEdgesEnumerable(Vertex vertex) { this.vertex = vertex; }
			public IEnumerator<Edge> GetEnumerator() {return new InEdgesEnumerator(vertex);}
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {return GetEnumerator();}

			internal sealed class InEdgesEnumerator : IEnumerator<Edge> {
				private readonly Vertex vertex;
				private Edge current = null;
				private bool started = false;
				public InEdgesEnumerator(Vertex vertex) { this.vertex = vertex; }
				public void Dispose() { current = null; }
				bool System.Collections.IEnumerator.MoveNext() {
					// Once past the end, current stays null, and further MoveNext calls keep
					// returning false.
					if (started) current = current != null ? current.NextInEdge : null;
					else
					{
						started = true;
						current = vertex.HeadInEdge;
					}
					return current != null;
				}

				void System.Collections.IEnumerator.Reset() { started = false; current = null; }
				Edge IEnumerator<Edge>.Current {get {return current;}}
				object System.Collections.IEnumerator.Current {get {return current;}}
			}
		}
		#endregion

	}
}
