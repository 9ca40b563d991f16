/*
 * Re-inserts the edges of flagged dummy nodes into an orthogonal representation after the main
 * routing, and can reserve bend room around them. CollectSelectedNodes must run first, while the
 * graph still holds those nodes: it records one edge for each node whose DummyNodeKey value is
 * true and registers that node with a GraphMutator. After SetRepresentation, AdjustEdgeBends walks
 * the recorded edges. It splices each one beside the first incoming edge of its source that has a
 * positive angle, and gives it a shape and angles that follow that edge's direction.
 */
namespace GraphLayout {
	using App.Maps;
	using GraphAlgorithms;
	using TreeLayout;
	using Algorithms;
	using System;

	internal class BendSpacingAdjuster {

		#region Fields
		private OrthogonalRepresentation representation;

		/// <summary>
		/// Stays null until CollectSelectedNodes creates it, so AdjustEdgeBends depends on that
		/// call having run.
		/// </summary>
		private EdgeList2 selectedEdges;

		private GraphMutator mutator;
		/// <summary>
		/// Any value of zero or less, including this default of -1, skips the rank step at the end
		/// of AdjustEdgeBends.
		/// </summary>
		private double bendSpacing = -1;
		#endregion

		public BendSpacingAdjuster() : base()
		{
		}

		#region Methods
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetBendSpacing(double value)
		{
			bendSpacing = value;
			return;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetRepresentation(OrthogonalRepresentation value)
		{
			representation = value;
			return;
		}


		public virtual void CollectSelectedNodes(Graph2 graph)
		{
			ITypedAccessor accessor;
			INodeCursor nodeCursor;
			Vertex node;
			accessor = graph.GetDataProvider(TreeComponentLayouter.DummyNodeKey);
			selectedEdges = new EdgeList2();
			mutator = new GraphMutator(graph);
			nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				node = nodeCursor.Node;
				// A missing data provider leaves the selection empty.
				if (accessor != null && accessor.GetBoolValue(node))
				{
					// The first incoming edge wins, and only a node with no incoming edges
					// contributes its first outgoing edge.
					if (node.InDegree > 0)
						selectedEdges.Add(node.FirstInEdge);
					else
						selectedEdges.Add(node.FirstOutEdge);
					mutator.AddVertex(node);
				}
				nodeCursor.Advance();
			}
			return;
		}

		public virtual void AdjustEdgeBends()
		{
			LayoutGraph layoutGraph;
			EdgeRecoverer network;
			double halfSize;
			IEdgeCursor cursor;
			Edge edge;
			Vertex target;
			Vertex source;
			IEdgeCursor inEdges;
			Edge inEdge;
			Direction direction;
			int angle;
			Edge predecessor;
			Edge twin;
			Edge pathEdge;
			int bends;
			layoutGraph = (LayoutGraph)representation.Graph();
			network = (EdgeRecoverer)representation.BaseGraph();
			halfSize = 0;
			cursor = selectedEdges.GetCursor2();
			while (cursor.IsValid)
			{
				edge = cursor.Edge;
				halfSize = 0;
				target = edge.Target;
				source = edge.Source;
				layoutGraph.AddNodeSilently(target);
				inEdges = source.EnumerateInEdgeList();
				// Only the first incoming edge of the source with a positive angle is used; if no
				// edge has one, the edge is not spliced and halfSize stays 0.
				while (inEdges.IsValid)
				{
					inEdge = inEdges.Edge;
					direction = representation.GetDirectionOf(inEdge);
					angle = representation.GetAngle(inEdge);
					if (angle > 0)
					{
						predecessor = network.GetTwin(network.PrevInCircularOrder(inEdge));
						layoutGraph.AddEdgeSilently(edge);
						network.CreateBridgeFace(edge, predecessor, null);
						layoutGraph.ReassignEdge(edge, inEdge, null, Toggle.After, Toggle.After);
						twin = network.GetTwin(edge);
						network.MarkOriginalEdge(edge);
						network.MarkEdge(twin);
						if (direction.IsSameAs(Direction.Up))
						{
							representation.SetShape(edge, "<^");
							// The incoming edge keeps one unit of its angle and the spliced edge
							// takes the rest, so an angle of 3 splits into 1 and 2; the twin gets
							// 4.
							representation.SetAngle(inEdge, 1);
							representation.SetAngle(edge, angle - 1);
							representation.SetAngle(twin, 4);
							// Up and down read the target's width, while right and left read its
							// height.
							halfSize = layoutGraph.GetWidth(target) * 0.5;
						}
						else if (direction.IsSameAs(Direction.Down))
						{
							representation.SetShape(edge, ">_");
							representation.SetAngle(inEdge, 1);
							representation.SetAngle(edge, angle - 1);
							representation.SetAngle(twin, 4);
							halfSize = layoutGraph.GetWidth(target) * 0.5;
						}
						else if (direction.IsSameAs(Direction.Right))
						{
							representation.SetShape(edge, "^>");
							representation.SetAngle(inEdge, 1);
							representation.SetAngle(edge, angle - 1);
							representation.SetAngle(twin, 4);
							halfSize = layoutGraph.GetHeight(target) * 0.5;
						}
						else
						{
							if (!direction.IsSameAs(Direction.Left))
							{
								throw new InvalidOperationException("Unknown direction!");
							}
							representation.SetShape(edge, "_<");
							representation.SetAngle(inEdge, 1);
							representation.SetAngle(edge, angle - 1);
							representation.SetAngle(twin, 4);
							halfSize = layoutGraph.GetHeight(target) * 0.5;
						}
						representation.MirrorShapeToOpposite(edge);
						break;
					}
					inEdges.Advance();
				}
				if (bendSpacing > 0)
				{
					representation.SplitShape(edge);
					// After SplitShape, pathEdge is the edge from source into the node that the
					// target's first outgoing edge leads to.
					pathEdge = target.FirstOutEdge.Target.FindInEdgeFrom(source);
					// Example: a target 30 wide gives halfSize 15, and with bendSpacing 10,
					// Ceiling(1.5) sets rank 2 on the path edge and its twin.
					bends = (int)System.Math.Ceiling(halfSize / bendSpacing);
					representation.SetRank(pathEdge, bends);
					representation.SetRank(network.GetTwin(pathEdge), bends);
				}
				cursor.Advance();
			}
			return;
		}
		#endregion
}
}
