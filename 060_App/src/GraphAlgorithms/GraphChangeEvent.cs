namespace GraphAlgorithms
{
	using System;
	
	/// <summary>
	/// Immutable event record: the type is stored as an sbyte and cast back to Phase on read.
	/// </summary>
	internal class GraphChangeEvent
	{
		virtual public Phase Type
		{
			get
			{
				return (Phase) type;
			}
			
		}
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
		
		/// <summary>
		/// Maps each Phase constant to its name; codes with no case come out as "UNKNOWN TYPE (n)".
		/// </summary>
		private System.String GetTypeName(sbyte typeCode)
		{
			switch (typeCode)
			{
				
				case (sbyte) (Phase.const_0): 
					return "NODE_CREATION";
				
				case (sbyte) (Phase.const_1): 
					return "EDGE_CREATION";
				
				case (sbyte) (Phase.const_2): 
					return "PRE_NODE_REMOVAL";
				
				case (sbyte) (Phase.const_3): 
					return "POST_NODE_REMOVAL";
				
				case (sbyte) (Phase.const_4): 
					return "PRE_EDGE_REMOVAL";
				
				case (sbyte) (Phase.const_5): 
					return "POST_EDGE_REMOVAL";
				
				case (sbyte) (Phase.const_6): 
					return "NODE_REINSERTION";
				
				case (sbyte) (Phase.const_7): 
					return "EDGE_REINSERTION";
				
				case (sbyte) (Phase.const_8): 
					return "PRE_EDGE_CHANGE";
				
				case (sbyte) (Phase.const_9): 
					return "POST_EDGE_CHANGE";
				
				case (sbyte) (Phase.const_10): 
					return "SUBGRAPH_INSERTION";
				
				case (sbyte) (Phase.const_11): 
					return "SUBGRAPH_REMOVAL";
				
				case (sbyte) (Phase.const_12): 
					return "PRE_EVENT";
				
				case (sbyte) (Phase.const_13): 
					return "POST_EVENT";
				
				default: 
					return "UNKNOWN TYPE (" + typeCode + ")";
				
			}
		}
		
		internal static GraphChangeEvent CreateNodeCreation(Graph2 graph, Vertex node)
		{
			return new GraphChangeEvent(graph, Phase.const_0, node);
		}
		
		internal static GraphChangeEvent CreateEdgeCreation(Graph2 graph, Edge edge)
		{
			return new GraphChangeEvent(graph, Phase.const_1, edge);
		}
		
		internal static GraphChangeEvent CreatePreNodeRemoval(Graph2 graph, Vertex node)
		{
			return new GraphChangeEvent(graph, Phase.const_2, node);
		}
		
		internal static GraphChangeEvent CreatePostNodeRemoval(Graph2 graph, Vertex node)
		{
			return new GraphChangeEvent(graph, Phase.const_3, node);
		}
		
		internal static GraphChangeEvent CreatePreEdgeRemoval(Graph2 graph, Edge edge)
		{
			return new GraphChangeEvent(graph, Phase.const_4, edge);
		}
		
		internal static GraphChangeEvent CreatePostEdgeRemoval(Graph2 graph, Edge edge)
		{
			return new GraphChangeEvent(graph, Phase.const_5, edge);
		}
		
		internal static GraphChangeEvent CreateNodeReinsertion(Graph2 graph, Vertex node)
		{
			return new GraphChangeEvent(graph, Phase.const_6, node);
		}
		
		internal static GraphChangeEvent CreateEdgeReinsertion(Graph2 graph, Edge edge)
		{
			return new GraphChangeEvent(graph, Phase.const_7, edge);
		}
		
		internal static GraphChangeEvent CreatePreEdgeChange(Graph2 graph, Edge edge)
		{
			return new GraphChangeEvent(graph, Phase.const_8, edge);
		}
		
		internal static GraphChangeEvent CreatePostEdgeChange(Graph2 graph, Edge edge)
		{
			return new GraphChangeEvent(graph, Phase.const_9, edge);
		}
		
		/// <summary>
		/// Pre and post events enclose a batch of changes; these overloads carry no data.
		/// </summary>
		internal static GraphChangeEvent CreatePreEvent(Graph2 graph)
		{
			return new GraphChangeEvent(graph, Phase.const_12, null);
		}
		
		internal static GraphChangeEvent CreatePostEvent(Graph2 graph)
		{
			return new GraphChangeEvent(graph, Phase.const_13, null);
		}
		
		internal static GraphChangeEvent CreatePreEvent(Graph2 graph, System.Object eventData)
		{
			return new GraphChangeEvent(graph, Phase.const_12, eventData);
		}
		
		internal static GraphChangeEvent CreatePostEvent(Graph2 graph, System.Object eventData)
		{
			return new GraphChangeEvent(graph, Phase.const_13, eventData);
		}
	}
}
