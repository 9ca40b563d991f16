/*
 * Stores an integer label (0, 1 or 2) for each edge and, for each node, one remembered incoming
 * and one outgoing edge. InsertAfter, InsertBefore and ReplaceRange update both stores. Whenever
 * they label an edge, they give its twin the opposite label through Opposite, so 1 and 2 swap and
 * 0 stays 0. Node records live in a node map and are created lazily by GetNodeEdges; labels live
 * in an edge map. The update methods, NormalizeEdgesAround and Dump all read planarMap, so the
 * EdgeRecoverer constructor or PlanarMap must come first.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using GraphAlgorithms;
using Algorithms;

namespace GraphLayout
{
  /// <summary>
  /// Keeps the direction label of every edge and the first incoming and outgoing edge of every node,
  /// used to build and check an st-graph from a planar embedding.
  /// </summary>
  internal class EdgeOrientation : IArrayMutator {
		/// <summary>
		/// The three label values an edge can carry. The methods below use the literals 0, 1 and 2
		/// directly, and IsStGraph counts 1 as incoming and 2 as outgoing.
		/// </summary>
		public const int NoSide = 0;

		public const int LeftSide = 1;

		public const int RightSide = 2;
		
		/// <summary>
		/// Node map holding one NodeEdges record per node, filled lazily by GetNodeEdges.
		/// </summary>
		protected IMutableStore nodeEdgesMap;
		
		/// <summary>
		/// Edge map of int labels, used through GetEdgeLabel and SetEdgeLabel and also directly by
		/// the update methods.
		/// </summary>
		protected IMutablePropertyStore edgeLabels;
		
		/// <summary>
		/// Stays null under the Graph2-only constructor until PlanarMap is called.
		/// </summary>
		protected EdgeRecoverer planarMap = null;
		
		protected Graph2 graph = null;

      /// <summary>
      /// Creates the orientation store for the graph.
      /// </summary>
      /// <param name="graph"> The graph to handle.</param>
		public EdgeOrientation( Graph2 graph )
		{
			this.graph = graph;
			nodeEdgesMap = graph.CreateNodeMap();
			edgeLabels = graph.CreateEdgeMap();
		}

		public EdgeOrientation( EdgeRecoverer planarMap ) : this( planarMap.Graph() )
		{
			PlanarMap( planarMap );
		}

		[SpecialName]
		public virtual void PlanarMap( EdgeRecoverer planarMap )
		{
			this.planarMap = planarMap;
			// Registers this object with the map through AddListener as one of its IArrayMutator
			// listeners.
			planarMap.AddListener( this );
		}

		public virtual void Reset()
		{
			// Passes both maps created in the constructor to the graph's Register methods, the
			// same call other code here makes on maps it has finished with.
			graph.RegisterNodeMap( nodeEdgesMap );
			graph.RegisterEdgeMap( edgeLabels );
		}

		public virtual void SetFirstIncoming( Vertex node, Edge edge )
		{
			GetNodeEdges( node ).SetIncoming( edge );
		}

		public virtual void SetFirstOutgoing( Vertex node, Edge edge )
		{
			GetNodeEdges( node ).SetOutgoing( edge );
		}

		public virtual Edge GetFirstIncoming( Vertex node ) =>
      GetNodeEdges( node ).GetIncoming();

		public virtual Edge GetFirstOutgoing( Vertex node ) =>
      GetNodeEdges( node ).GetOutgoing();

		public virtual int GetEdgeLabel( Edge edge ) =>
      edgeLabels.GetIntValue( edge );

		public virtual void SetEdgeLabel( Edge edge, int label )
		{
			edgeLabels.SetInt( edge, label );
		}

		/// <summary>
		/// Gives each edge in newEdges the label of edge and each of their twins the opposite
		/// label. Then it moves the node records: where edge was the first incoming or outgoing
		/// edge of its source, newEdges[0] takes its place. Where edge's twin held that role at the
		/// target, the twin of the last new edge does. newEdges needs at least one element because
		/// newEdges[0] is read.
		/// </summary>
		public virtual void InsertAfter( Edge edge, Edge[] newEdges )
		{
			Vertex source = edge.Source;
			Vertex target = edge.Target;
			int dir = edgeLabels.GetIntValue( edge );
			int dir2 = Opposite( dir );
			int index;
			for (index = 0; index < newEdges.Length; index++) {
				edgeLabels.SetInt( newEdges[index], dir );
				edgeLabels.SetInt( planarMap.GetTwin( newEdges[index] ), dir2 );
			}
			Edge twin = planarMap.GetTwin( edge );
			Edge firstNew = newEdges[0];
			Edge lastNewTwin = planarMap.GetTwin( newEdges[newEdges.Length - 1] );
			if (edge == GetFirstIncoming( source )) {
				SetFirstIncoming( source, firstNew );
			}
			if (edge == GetFirstOutgoing( source )) {
				SetFirstOutgoing( source, firstNew );
			}
			// When edge has no twin, the target's records are left unchanged.
			if (twin != null) {
				if (twin == GetFirstIncoming( target )) {
					SetFirstIncoming( target, lastNewTwin );
				}
				if (twin == GetFirstOutgoing( target )) {
					SetFirstOutgoing( target, lastNewTwin );
				}
			}
		}

		/// <summary>
		/// Mirror of InsertAfter. edge takes over the role of oldEdges[0] at that edge's source,
		/// and edge's twin takes over from the twin of the last old edge at that twin's source.
		/// </summary>
		public virtual void InsertBefore( Edge[] oldEdges, Edge edge )
		{
			Edge twin = planarMap.GetTwin( edge );
			Edge first = oldEdges[0];
			Edge secondTwin = planarMap.GetTwin( oldEdges[oldEdges.Length - 1] );
			if (GetFirstOutgoing( first.Source ) == first) {
				SetFirstOutgoing( first.Source, edge );
			}
			if (GetFirstIncoming( first.Source ) == first) {
				SetFirstIncoming( first.Source, edge );
			}
			if (GetFirstOutgoing( secondTwin.Source ) == secondTwin) {
				SetFirstOutgoing( secondTwin.Source, twin );
			}
			if (GetFirstIncoming( secondTwin.Source ) == secondTwin) {
				SetFirstIncoming( secondTwin.Source, twin );
			}
			// The twin's label is derived from edge's freshly copied label, so if oldEdges[0] has
			// label 1, edge gets 1 and its twin gets 2.
			edgeLabels.SetInt( edge, edgeLabels.GetIntValue( first ) );
			edgeLabels.SetInt( twin, Opposite( edgeLabels.GetIntValue( edge ) ) );
		}

		public virtual void ReplaceRange( Edge edge, Face[] oldFaces, Face[] newFaces )
		{
			// Only re-derives the twin's label from edge; the face arrays are not read.
			int dir = edgeLabels.GetIntValue( edge );
			edgeLabels.SetInt( planarMap.GetTwin( edge ), Opposite( dir ) );
		}

		/// <summary>
		/// Does nothing; labels and node records stay as they are.
		/// </summary>
		public virtual void SwapRange( Edge edge, Face[] oldFaces, Face[] newFaces )
		{
		}

		[SpecialName]
		public virtual ITypedAccessor LabelComparer()
		{
			// The selector calls GetEdgeLabel on every read, so later SetEdgeLabel calls show
			// through it.
			return new EdgeOrientation.LabelKeySelector( this );
		}

		/// <summary>
		/// Counts nodes whose labelled edges are all of one kind. A node with only label 2 edges
		/// adds to sinkCount, and one with only label 1 edges adds to sourceCount. Nodes with both
		/// labels, or with only label 0, count as neither. The result is true only when exactly one
		/// node of each kind exists.
		/// </summary>
		public virtual bool IsStGraph()
		{
			int sinkCount = 0;
			int sourceCount = 0;
			INodeCursor nodes = graph.GetNodeCursor();
			while (nodes.IsValid) {
				int incomingCount = 0;
				int outgoingCount = 0;
				Vertex node = nodes.Node;
				IEdgeCursor edges = node.EnumerateInEdgeList();
				while (edges.IsValid) {
					int label = GetEdgeLabel( edges.Edge );
					if (label == 1) {
						incomingCount++;
					} else if (label == 2) {
						outgoingCount++;
					}
					edges.Advance();
				}
				if (incomingCount == 0 && outgoingCount > 0) {
					sinkCount++;
				} else if (incomingCount > 0 && outgoingCount == 0) {
					sourceCount++;
				}
				nodes.Advance();
			}
			return sinkCount == 1 && sourceCount == 1;
		}

		/// <summary>
		/// For each node except source and sink, walks its in-edge list cyclically. It skips label
		/// 0 edges and notes the first nonzero label, then moves to the first edge with the other
		/// label and stores it. It then moves on to the next edge with the first label and stores
		/// that. A label 2 edge goes to SetFirstIncoming and a label 1 edge to SetFirstOutgoing.
		/// For example, cyclic labels 1,1,2,2 give first incoming = the first 2, and first outgoing
		/// = the first 1 reached after wrapping. Each such node needs both labels among its edges.
		/// </summary>
		public virtual void NormalizeEdgesAround( Vertex source, Vertex sink )
		{
			Graph2 embeddedGraph = planarMap.Graph();
			INodeCursor nodes = embeddedGraph.GetNodeCursor();
			while (nodes.IsValid) {
				if (!source.Equals( nodes.Node ) && !sink.Equals( nodes.Node )) {
					IEdgeCursor edges = nodes.Node.EnumerateInEdgeList();
					while (edges.IsValid && edgeLabels.GetIntValue( edges.Edge ) == 0) {
						edges.MoveForwardWrap();
					}
					int label = edgeLabels.GetIntValue( edges.Edge );
					int otherLabel;
					if (label == 2) {
						otherLabel = 1;
					} else {
						otherLabel = 2;
					}
					while (edges.IsValid && edgeLabels.GetIntValue( edges.Edge ) != otherLabel) {
						edges.MoveForwardWrap();
					}
					if (edgeLabels.GetIntValue( edges.Edge ) == 2) {
						SetFirstIncoming( nodes.Node, edges.Edge );
					} else {
						SetFirstOutgoing( nodes.Node, edges.Edge );
					}
					while (edges.IsValid && edgeLabels.GetIntValue( edges.Edge ) != label) {
						edges.MoveForwardWrap();
					}
					if (edgeLabels.GetIntValue( edges.Edge ) == 2) {
						SetFirstIncoming( nodes.Node, edges.Edge );
					} else {
						SetFirstOutgoing( nodes.Node, edges.Edge );
					}
				}
				nodes.Advance();
			}
		}

		/// <summary>
		/// Debug text with one line per node of planarMap's graph, showing its stored edges.
		/// GetNodeEdges creates empty records for nodes that had none.
		/// </summary>
		public virtual string Dump()
		{
			StringBuilder stringBuilder = new StringBuilder( "\n" );
			INodeCursor nodes = planarMap.Graph().GetNodeCursor();
			while (nodes.IsValid) {
				Vertex node = nodes.Node;
				stringBuilder.Append( string.Concat( new object[]
				{
						"Node: ",
						node,
						" First Incoming: ",
						GetFirstIncoming( node ),
						" First Outgoing: ",
						GetFirstOutgoing( node ),
						"\n"
				} ) );
				nodes.Advance();
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Maps 1 to 2, 2 to 1, 0 to 0 and any other value to -1.
		/// </summary>
		private static int Opposite( int label )
		{
			if (label != 1) {
				if (label == 0) {
					return 0;
				}
				if (label != 2) {
					return -1;
				}
				return 1;
			}
			return 2;
		}

    /// <summary>
    /// Returns the first incoming and outgoing edges stored for a node, creating the record on first use.
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    protected virtual NodeEdges GetNodeEdges( Vertex node ) {
      NodeEdges nodeEdges = (NodeEdges)this.nodeEdgesMap.GetValue((node));
      if (nodeEdges == null) {
        nodeEdges = this.CreateNodeEdges();
        this.nodeEdgesMap.SetObject(node, nodeEdges);
      }
      return nodeEdges;
    }

		/// <summary>
		/// Virtual, so a subclass can return its own NodeEdges type.
		/// </summary>
		protected virtual NodeEdges CreateNodeEdges() =>
													new NodeEdges();

		/// <summary>
		/// Adapter exposing edge labels through DataProviderBase2's GetIntValue; the object passed
		/// in must be an Edge.
		/// </summary>
		private sealed class LabelKeySelector : DataProviderBase2 {
			private readonly EdgeOrientation orientation;
			
			public LabelKeySelector( EdgeOrientation orientation )
			{
				this.orientation = orientation;
			}

			public override int GetIntValue(object edge) =>
																orientation.GetEdgeLabel( (Edge)edge );
		}
		
		/// <summary>
		/// Holds one node's first incoming and first outgoing edge; both start null.
		/// </summary>
		public class NodeEdges {
			private Edge incoming;
			
			private Edge outgoing;

			internal virtual void SetIncoming( Edge edge )
			{
				incoming = edge;
			}

			internal virtual void SetOutgoing( Edge edge )
			{
				outgoing = edge;
			}

			internal virtual Edge GetIncoming() =>
													incoming;

			internal virtual Edge GetOutgoing() =>
													outgoing;
		}
	}
}
