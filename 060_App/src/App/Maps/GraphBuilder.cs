/*
 * A layout graph that keeps, for each node, a rectangle and an array of label holders, and for
 * each edge, a path layout and an array of label holders, all in node and edge maps it creates
 * itself. Layout getters create a default value on first read and store it, so later reads return
 * that same instance. The label setters also keep two hash maps from each label holder back to its
 * owner, so the lookups from a label to its node or edge match the stored arrays.
 */
namespace App.Maps {
	using GraphLayout;
	using GraphAlgorithms;
	using Algorithms;

	using zaldaNia.yFiles.Util;

	internal class GraphBuilder : LayoutGraph {
		private IMutableStore nodeDataStore;
		private IMutablePropertyStore edgeDataStore;
		protected IMutableStore nodePortStore;
		protected IMutablePropertyStore edgeBendStore;
		/// <summary>
		/// Maps each node label holder to the node whose array holds it; only SetNodePorts writes
		/// to it.
		/// </summary>
		protected IMap PortNodes;
		/// <summary>
		/// Maps each edge label holder to its edge; only SetEdgeBends writes to it.
		/// </summary>
		protected IMap BendEdges;

		public GraphBuilder() {
			PortNodes = new HashMap();
			BendEdges = new HashMap();
			nodeDataStore = CreateNodeMap();
			nodePortStore = CreateNodeMap();
			edgeDataStore = CreateEdgeMap();
			edgeBendStore = CreateEdgeMap();
		}

		public GraphBuilder(LayoutGraph argGraph)
			: this(argGraph, (GraphAlgorithms.ICursor)argGraph.GetNodes()) { }

		public GraphBuilder(LayoutGraph graph, GraphAlgorithms.ICursor nodeSubset)
			: base(graph, nodeSubset) {

			PortNodes = new HashMap();
			BendEdges = new HashMap();
			nodeDataStore = CreateNodeMap();
			edgeDataStore = CreateEdgeMap();
			nodePortStore = CreateNodeMap();
			edgeBendStore = CreateEdgeMap();
		}

		protected override GraphCopier.ICopyFactory CreateDefaultCopyFactory() => new LabelAwareGraphFactory.LabelAwareGraphBuilder();

		public GraphBuilder(GraphBuilder graph, GraphAlgorithms.ICursor nodeSubset)
			: this((LayoutGraph)graph, nodeSubset) { }

		/// <summary>
		/// On a first read, CreateNodeData makes a new rectangle and stores it, so callers can
		/// change the returned object in place.
		/// </summary>
		public override IRectangle GetNodeLayout(Vertex node) {
			IRectangle data = (IRectangle)nodeDataStore.GetValue(node);
			if (data == null) {
				data = CreateNodeData();
				nodeDataStore.SetObject(node, data);
			}
			return data;
		}

		public virtual void SetNodeData(Vertex node, IRectangle data) => nodeDataStore.SetObject(node, data);

		public virtual void SetEdgeData(Edge edge, IPathLayout data) => edgeDataStore.SetObject(edge, data);

		public override IPathLayout GetEdgeLayout(Edge edge) {
			IPathLayout data = (IPathLayout)edgeDataStore.GetValue(edge);
			if (data == null) {
				data = CreateEdgeData();
				edgeDataStore.SetObject(edge, data);
			}
			return data;
		}

		/// <summary>
		/// The empty array is stored, so later calls return the same instance.
		/// </summary>
		public override ILabelHolder[] GetNodeLabels(Vertex node) {
			ILabelHolder[] ports = (ILabelHolder[])nodePortStore.GetValue(node);
			if (ports == null) {
				ports = new ILabelHolder[0];
				nodePortStore.SetObject(node, ports);
			}
			return ports;
		}

		/// <summary>
		/// Replaces any earlier ports with this single one rather than adding to them.
		/// </summary>
		public virtual void SetNodePort(Vertex node, ILabelHolder port) {
			ILabelHolder[] array = new ILabelHolder[1];
			array[0] = port;
			SetNodePorts(node, array);
		}

		public virtual void SetNodePorts(Vertex node, ILabelHolder[] ports) {
			// Old holders are removed from PortNodes first; otherwise a port taken off this node
			// would still report it as its owner.
			object obj = nodePortStore.GetValue(node);
			if (obj is ILabelHolder[]) {
				ILabelHolder[] oldPorts = (ILabelHolder[])obj;
				foreach (ILabelHolder oldPort in oldPorts)
					PortNodes.Remove(oldPort);
			}
			nodePortStore.SetObject(node, ports);
			for (int i = 0; i < ports.Length; i++) {
				ILabelHolder port = ports[i];
				PortNodes.Put(port, node);
			}
		}

		/// <summary>
		/// Works like SetNodePorts, keeping BendEdges in step with the stored array.
		/// </summary>
		public virtual void SetEdgeBends(Edge edge, IEdgeLabelHolder[] bends) {
			object obj = edgeBendStore.GetValue(edge);
			if (obj is IEdgeLabelHolder[]) {
				IEdgeLabelHolder[] oldBends = (IEdgeLabelHolder[])obj;
				foreach (IEdgeLabelHolder oldBend in oldBends)
					BendEdges.Remove(oldBend);
			}
			edgeBendStore.SetObject(edge, bends);
			for (int i = 0; i < bends.Length; i++)
				BendEdges.Put(bends[i], edge);
		}

		public override IEdgeLabelHolder[] GetEdgeLabels(Edge edge) {
			IEdgeLabelHolder[] array = (IEdgeLabelHolder[])edgeBendStore.GetValue(edge);
			if (array == null) {
				array = new IEdgeLabelHolder[0];
				edgeBendStore.SetObject(edge, array);
			}
			return array;
		}

		public override Vertex GetNodeOfLabel(ILabelHolder port) => (Vertex)PortNodes.Get(port);

		public override Edge GetEdgeOfLabel(IEdgeLabelHolder bend) => (Edge)BendEdges.Get(bend);

		/// <summary>
		/// Subclasses can override this and CreateNodeData to change the default layout objects
		/// that the getters create.
		/// </summary>
		protected virtual IPathLayout CreateEdgeData() => new EdgePathLayout();

		protected virtual IRectangle CreateNodeData() => new NodeRectangle();
	}
}
