/*
 * Looks up nodes and edges of the layouter's current mapped graph by key and turns them into
 * energy states or layout wrappers. Graph is read again from the layouter's Energy on every call.
 * It is null when there is no Energy, and then the lookups return null.
 */
namespace GraphLayout {
	using System;
	using App.Maps;
	using GraphAlgorithms;
	internal class GraphAdapter : AnimationBase {
		public GraphAdapter(IterativeLayouter layouter) {
			this.graph = layouter;
		}

		public virtual MappedLayoutGraph Graph {
			get {
				IDiagram layout;
				layout = this.graph.Energy;
				if ((layout == null)) {
					return null;
				}

				return (MappedLayoutGraph)layout.GetBox();
			}
		}

		/// <summary>
		/// A null key throws, while a missing graph gives null rather than an exception.
		/// </summary>
		public virtual Vertex FindNode(object key) {
			if ((key == null)) {
				throw new ArgumentNullException("Node must not be null");
			}

			MappedLayoutGraph graph;
			graph = this.Graph;
			if ((graph == null)) {
				return null;
			}

			return graph.GetNodeByKey(key);
		}

		public virtual Edge FindEdge(object key) {
			if ((key == null)) {
				throw new ArgumentNullException("Edge must not be null");
			}

			MappedLayoutGraph graph;
			graph = this.Graph;
			if ((graph == null)) {
				return null;
			}

			return graph.GetEdgeByKey(key);
		}

		public virtual IVertex ToNodeWrapper(Vertex vertex) {
			Vertex testNode;
			// The vertex itself is the lookup key. An ArgumentNullException from FindNode
			// propagates, because it is raised before the try block; only the one from GetVertex
			// is caught.
			testNode = this.FindNode(vertex);
			if ((testNode != null) && (testNode.Graph != null)) {
				IDiagram layout;
				layout = this.graph.Energy;
				IVertex position;
				try {
					position = layout.GetVertex(testNode);
				} catch (ArgumentNullException) {
					position = null;
				}

				return position;
			}

			return null;
		}

		public virtual IEdgeEnd ToEdgeWrapper(Edge edge) {
			Edge testEdge;
			testEdge = this.FindEdge(edge);
			if ((testEdge != null) && (testEdge.Graph != null)) {
				IDiagram layout;
				layout = this.graph.Energy;
				IEdgeEnd bends;
				try {
					bends = layout.GetPoint(testEdge);
				} catch (ArgumentNullException) {
					bends = null;
				}

				return bends;
			}

			return null;
		}

		public override EnergyModel.EdgeEnergy GetStartHandle(EnergyModel model, object item) {
			Edge edge;
			// An edge that already belongs to the current graph is used as it is; anything else,
			// including an edge of another graph, is treated as a key.
			if ((item is Edge) && (object)((Edge)item).Graph == (object)this.Graph) {
				edge = (Edge)item;
			} else {
				edge = this.FindEdge(item);
			}

			return model.GetEdgeState(edge);
		}

		public override EnergyModel.NodeEnergy GetEndHandle(EnergyModel model, object item) {
			Vertex node;
			if ((item is Vertex) && (object)((Vertex)item).Graph == (object)this.Graph) {
				node = (Vertex)item;
			} else {
				node = this.FindNode(item);
			}

			// A key with no matching node gives null.
			if ((node == null)) {
				return null;
			}

			return model.GetNodeState(node);
		}
	}
}
