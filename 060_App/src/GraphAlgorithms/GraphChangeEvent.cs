/*
 * Carries one notification about a change to a graph: the graph it happened in, a phase code and
 * an optional payload. The factory methods fill the payload with the affected node or edge, or
 * with caller data for pre and post events. The phase is stored narrowed to sbyte and widened back
 * on read, and ToString maps it to a fixed uppercase label.
 */
namespace GraphAlgorithms
{
	using System;
	
	internal class GraphChangeEvent
	{
		virtual public Phase Type
		{
			get
			{
				// Casts the stored sbyte back to Phase, so it matches what the constructor got
				// only while that value fits sbyte's -128 to 127 range.
				return (Phase) type;
			}
			
		}
		/// <summary>
		/// As built by the factory methods below, this is the Vertex for node phases, the Edge for
		/// edge phases, and null or caller data for PreEvent and PostEvent; callers cast it based
		/// on Type.
		/// </summary>
		virtual public System.Object Data
		{
			get
			{
				return data;
			}
			
		}
		virtual public Graph2 Graph
		{
			get
			{
				return graph;
			}
			
		}
		private System.Object data;
		private sbyte type;
		private readonly Graph2 graph;
		
		///<param name="source">the graph in that the event happened.
		///</param>
		///<param name="type">the type of the event
		///</param>
		///<param name="data">additional information of the graph event
		///</param>
		public GraphChangeEvent(Graph2 source, Phase type, System.Object data)
		{
			graph = source;
			this.type = (sbyte) type;
			this.data = data;
		}
		
		public override System.String ToString()
		{
			return GetTypeName((sbyte) Type);
		}
		
		private System.String GetTypeName(sbyte typeCode)
		{
			switch (typeCode)
			{
				
				case (sbyte) (Phase.NodeCreation): 
					return "NODE_CREATION";
				
				case (sbyte) (Phase.EdgeCreation): 
					return "EDGE_CREATION";
				
				case (sbyte) (Phase.PreNodeRemoval): 
					return "PRE_NODE_REMOVAL";
				
				case (sbyte) (Phase.PostNodeRemoval): 
					return "POST_NODE_REMOVAL";
				
				case (sbyte) (Phase.PreEdgeRemoval): 
					return "PRE_EDGE_REMOVAL";
				
				case (sbyte) (Phase.PostEdgeRemoval): 
					return "POST_EDGE_REMOVAL";
				
				case (sbyte) (Phase.NodeReinsertion): 
					return "NODE_REINSERTION";
				
				case (sbyte) (Phase.EdgeReinsertion): 
					return "EDGE_REINSERTION";
				
				// Labels for the reconnection phases differ from the enum names:
				// BeforeEdgeReconnected prints PRE_EDGE_CHANGE and AfterEdgeReconnected prints
				// POST_EDGE_CHANGE.
				case (sbyte) (Phase.BeforeEdgeReconnected): 
					return "PRE_EDGE_CHANGE";
				
				case (sbyte) (Phase.AfterEdgeReconnected): 
					return "POST_EDGE_CHANGE";
				
				case (sbyte) (Phase.SubgraphMovedIn): 
					return "SUBGRAPH_INSERTION";
				
				case (sbyte) (Phase.SubgraphMovedOut): 
					return "SUBGRAPH_REMOVAL";
				
				case (sbyte) (Phase.PreEvent): 
					return "PRE_EVENT";
				
				case (sbyte) (Phase.PostEvent): 
					return "POST_EVENT";
				
				// Codes with no label print their number, so a code of 99 gives UNKNOWN TYPE (99).
				default: 
					return "UNKNOWN TYPE (" + typeCode + ")";
				
			}
		}
		
		/// <summary>
		/// The node and edge factories store the affected element itself as Data, for creation,
		/// removal and reinsertion alike.
		/// </summary>
		internal static GraphChangeEvent CreateNodeCreation(Graph2 graph, Vertex node)
		{
			return new GraphChangeEvent(graph, Phase.NodeCreation, node);
		}
		
		internal static GraphChangeEvent CreateEdgeCreation(Graph2 graph, Edge edge)
		{
			return new GraphChangeEvent(graph, Phase.EdgeCreation, edge);
		}
		
		internal static GraphChangeEvent CreatePreNodeRemoval(Graph2 graph, Vertex node)
		{
			return new GraphChangeEvent(graph, Phase.PreNodeRemoval, node);
		}
		
		internal static GraphChangeEvent CreatePostNodeRemoval(Graph2 graph, Vertex node)
		{
			return new GraphChangeEvent(graph, Phase.PostNodeRemoval, node);
		}
		
		internal static GraphChangeEvent CreatePreEdgeRemoval(Graph2 graph, Edge edge)
		{
			return new GraphChangeEvent(graph, Phase.PreEdgeRemoval, edge);
		}
		
		internal static GraphChangeEvent CreatePostEdgeRemoval(Graph2 graph, Edge edge)
		{
			return new GraphChangeEvent(graph, Phase.PostEdgeRemoval, edge);
		}
		
		internal static GraphChangeEvent CreateNodeReinsertion(Graph2 graph, Vertex node)
		{
			return new GraphChangeEvent(graph, Phase.NodeReinsertion, node);
		}
		
		internal static GraphChangeEvent CreateEdgeReinsertion(Graph2 graph, Edge edge)
		{
			return new GraphChangeEvent(graph, Phase.EdgeReinsertion, edge);
		}
		
		internal static GraphChangeEvent CreatePreEdgeChange(Graph2 graph, Edge edge)
		{
			return new GraphChangeEvent(graph, Phase.BeforeEdgeReconnected, edge);
		}
		
		internal static GraphChangeEvent CreatePostEdgeChange(Graph2 graph, Edge edge)
		{
			return new GraphChangeEvent(graph, Phase.AfterEdgeReconnected, edge);
		}
		
		/// <summary>
		/// Overloads without data leave Data null; the overloads that take eventData pass it
		/// through unchanged as the payload.
		/// </summary>
		internal static GraphChangeEvent CreatePreEvent(Graph2 graph)
		{
			return new GraphChangeEvent(graph, Phase.PreEvent, null);
		}
		
		internal static GraphChangeEvent CreatePostEvent(Graph2 graph)
		{
			return new GraphChangeEvent(graph, Phase.PostEvent, null);
		}
		
		internal static GraphChangeEvent CreatePreEvent(Graph2 graph, System.Object eventData)
		{
			return new GraphChangeEvent(graph, Phase.PreEvent, eventData);
		}
		
		internal static GraphChangeEvent CreatePostEvent(Graph2 graph, System.Object eventData)
		{
			return new GraphChangeEvent(graph, Phase.PostEvent, eventData);
		}
	}
}
