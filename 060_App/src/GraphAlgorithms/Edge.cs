/*
 * Holds one directed edge: its endpoints, its owning graph, a cached index and four link fields
 * that point to neighbouring edges in the out-edge and in-edge chains, read through NextOutEdge,
 * PrevInEdge and the like. Creating an edge hands it to the graph's AttachEdge for linking, while
 * Initialize fills in the owner, the endpoints and the Link data slots.
 */
using System;

namespace GraphAlgorithms
{
	internal class Edge : Link
	{
		internal Edge OutNext;
		internal Edge InNext;
		internal Edge OutPrev;
		internal Edge InPrev;
		internal Vertex SourceVertex;
		internal Vertex TargetVertex;
		internal int IndexValue;
		internal Graph2 OwnerGraph;
		/// <summary>
		/// All linking is left to the graph's AttachEdge, which gets the two reference edges and
		/// the two Toggle values cast to int.
		/// </summary>
		protected internal Edge(Graph2 g, Vertex v, Edge e1, Vertex w, Edge e2, Toggle d1, Toggle d2)
		{
			g.AttachEdge(this, v, e1, w, e2, (int)d1, (int)d2);
		}
		/// <summary>
		/// The receiving instance's own state is not used, so this works as an overridable factory
		/// for a new edge with no reference edges and both toggles set to After.
		/// </summary>
		public virtual Edge CreateEdge(Graph2 graph, Vertex source, Vertex target)
		{
			return new Edge(graph, source, null, target, null, Toggle.After, Toggle.After);
		}
		public virtual Graph2 Graph
		{
			get
			{
				return this.OwnerGraph;
			}
		}
		/// <summary>
		/// Indices are renumbered lazily: when the graph reports its edges dirty, the whole graph
		/// is renumbered before the stored value is read, so reading IndexValue directly can give a
		/// stale number.
		/// </summary>
		public virtual int Index
		{
			get
			{
				if (this.OwnerGraph.EdgesDirty)
				{
					this.OwnerGraph.RenumberEdges();
				}
				return this.IndexValue;
			}
		}
		public virtual Vertex Source
		{
			get
			{
				return this.SourceVertex;
			}
		}
		public virtual Vertex Target
		{
			get
			{
				return this.TargetVertex;
			}
		}
		/// <summary>
		/// Any vertex other than the source yields the source, so a vertex that is not an endpoint
		/// also gets the source back; for a self-loop both branches return the same vertex.
		/// </summary>
		public virtual Vertex GetOpposite(Vertex vertex)
		{
			if (this.SourceVertex != vertex)
			{
				return this.SourceVertex;
			}
			return this.TargetVertex;
		}
		public virtual bool SelfLoop
		{
			get
			{
				return this.TargetVertex == this.SourceVertex;
			}
		}
		public override string ToString()
		{
			return this.Source + " -> " + this.Target;
		}
		protected internal virtual void ClearLinks()
		{
			this.OutNext = (this.InNext = (this.OutPrev = (this.InPrev = null)));
		}
		public virtual Edge NextOutEdge
		{
			get
			{
				return this.OutNext;
			}
		}
		public virtual Edge NextInEdge
		{
			get
			{
				return this.InNext;
			}
		}
		public virtual Edge PrevOutEdge
		{
			get
			{
				return this.OutPrev;
			}
		}
		public virtual Edge PrevInEdge
		{
			get
			{
				return this.InPrev;
			}
		}
		/// <summary>
		/// The data slot array is sized here through Link.Allocate, which replaces any earlier
		/// array.
		/// </summary>
		internal virtual void Initialize(Graph2 graph, Vertex source, Vertex target, int dataSize)
		{
			this.Allocate(dataSize);
			this.OwnerGraph = graph;
			this.SourceVertex = source;
			this.TargetVertex = target;
		}
		internal virtual void SetGraph(Graph2 graph)
		{
			this.OwnerGraph = graph;
		}
		internal virtual bool IsFromVertex(Vertex vertex)
		{
			return this.SourceVertex == vertex;
		}
		internal virtual bool IsToVertex(Vertex vertex)
		{
			return this.TargetVertex == vertex;
		}
	}
}
