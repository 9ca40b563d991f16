using System;

namespace GraphLayout {
	/// <summary>
	/// Keys of the data providers used for sequence constraints.
	/// </summary>
	internal class SequenceConstraintKeys
	{
		/// <summary>
		/// Key of the provider that maps constrained objects to their nodes.
		/// </summary>
		internal readonly static object IdToNodeKey = "y.layout.hierarchic.incremental.GraphBasedSequenceConstraintKeys.ID_2_NODE_DPKEY";

		/// <summary>
		/// Key of the node map that marks nodes to be placed at the start or
		/// end of the sequence.
		/// </summary>
		internal readonly static object HeadTailKey = "y.layout.hierarchic.incremental.GraphBasedSequenceConstraintKeys.HEAD_TAIL_DPKEY";

		internal SequenceConstraintKeys() {
		}
	}
		
	/// <summary>
	/// Collects sequencing constraints for nodes in a helper graph, in which an
	/// edge from one node to another means that the first node comes before the
	/// second.
	/// </summary>
    internal class SequenceConstraints : SequenceConstraintKeys, App.Grid.Layout.IRouteMemento
    {

		private GraphAlgorithms.Graph2 graph;

		/// <summary>
		/// Helper graph that holds the constraints.
		/// </summary>
		private readonly GraphAlgorithms.Graph2 sequenceGraph = new GraphAlgorithms.Graph2();

		/// <summary>
		/// Object to helper node mapping.
		/// </summary>
		private readonly HashMap nodeMap = new HashMap();

		/// <summary>
		/// Marks the helper nodes that go first or last.
		/// </summary>
		private readonly GraphAlgorithms.IMutableStore headTailMap;

		/// <summary>
		/// Creates a new constraint collection for the given graph.
		/// </summary>
		/// <param name="graph">the graph to provide sequencing constraints for
		/// </param>
		internal SequenceConstraints(GraphAlgorithms.Graph2 graph) {
			this.graph = graph;
			this.headTailMap = sequenceGraph.CreateNodeMap();
			// The provider returns the whole object-to-node map for every key.
			sequenceGraph.SetDataProvider(SequenceConstraintKeys.IdToNodeKey, Algorithms.ProviderFactory.Constant(nodeMap));
			sequenceGraph.SetDataProvider(SequenceConstraintKeys.HeadTailKey, this.headTailMap);

			if (graph != null) {
				// Publishes the constraint graph on the layout graph. Dispose removes it again.
				graph.SetDataProvider(MementoKeys.MementoKey, Algorithms.ProviderFactory.Constant(sequenceGraph));
			}
		}

		/// <summary>
		/// Returns the helper graph which is manipulated by this object.
		/// </summary>
        public virtual Object Memento
        {
            get
            {
				return sequenceGraph;
            }
        }

        /// <summary>
		/// Unregisters the helper graph and clears it.
        /// </summary>
		public virtual void Dispose() {
			if (this.graph != null) {
				this.graph.RemoveDataProvider(MementoKeys.MementoKey);
				this.graph = null;
			}
			// The provider is removed before Clear, and the map is disposed by the constraint
			// graph afterwards.
			this.sequenceGraph.RemoveDataProvider(SequenceConstraintKeys.HeadTailKey);

			this.sequenceGraph.Clear();
			this.sequenceGraph.RegisterNodeMap(this.headTailMap);
			this.nodeMap.Clear();
		}

		/// <summary>
		/// Adds a constraint that the reference object should be placed before
		/// the given object.
		/// </summary>
		/// <param name="reference">the constrained object</param>
		/// <param name="before">the object that follows the reference</param>
        public virtual void Before(Object reference, Object before) {
			if (reference == null) {
				throw new System.ArgumentException("reference == null");
			}
			if (before == null) {
				throw new System.ArgumentException("before == null");
			}
			// Adds an edge from the node of the second argument to the node of the reference.
			sequenceGraph.CreateEdge(this.GetNode(before), this.GetNode(reference));
		}

		/// <summary>
		/// Adds a constraint that the reference object should be placed after
		/// the given object.
		/// </summary>
		/// <param name="reference">the constrained object</param>
		/// <param name="after">the object that precedes the reference</param>
		public virtual void After(Object reference, Object after) {
			if (reference == null) {
				throw new System.ArgumentException("reference == null");
			}
			if (after == null) {
				throw new System.ArgumentException("after == null");
			}
			// Adds an edge from the node of the reference to the node of the second argument.
			sequenceGraph.CreateEdge(this.GetNode(reference), this.GetNode(after));
		}

		/// <summary>
		/// Adds a constraint that the reference object should be inserted at the
		/// beginning of the sequence.
		/// </summary>
		/// <param name="reference">
		/// the object to insert at the beginning of the sequence
		/// </param>
        public virtual void MoveFirst(Object reference) {
			if (reference == null) {
				throw new System.ArgumentException("null");
			}
			this.MarkPosition(this.GetNode(reference), true);
		}

		/// <summary>
		/// Adds a constraint that the reference object should be inserted at the
		/// end of the sequence.
		/// </summary>
		/// <param name="reference">
		/// the object to insert at the end of the sequence
		/// </param>
		public virtual void MoveLast(Object reference) {
			if (reference == null) {
				throw new System.ArgumentException("null");
			}
			this.MarkPosition(this.GetNode(reference), false);
		}

		/// <summary>
		/// Returns the helper node of the given object, creating it if needed.
		/// </summary>
		/// <param name="o">the constrained object</param>
		/// <returns>a node for this object</returns>
		private GraphAlgorithms.Vertex GetNode(Object o) {
			// Each object maps to exactly one node, so repeated constraints on the same object
			// share that node.
			GraphAlgorithms.Vertex result = (GraphAlgorithms.Vertex)nodeMap.Get(o);
			if (result == null) {
				result = sequenceGraph.CreateNode();
				nodeMap.Put(o, result);
			}
			return result;
		}

		/// <summary>
		/// Marks the given helper node as first or last.
		/// </summary>
		private void MarkPosition(GraphAlgorithms.Vertex node, Boolean first) {
			// true means first and false means last. A later call for the same node overrides an
			// earlier one.
			this.headTailMap.SetBool(node, first);
		}
    }
}
