/*
 * Turns per-edge insets and group-node extents into spacing limits for the compaction Context,
 * then hands over to the base phase. Insets of non-inserted edges become minimum and maximum
 * levels, measured in units of MaximumGap, on both the edge and its opposite. Non-inserted edges
 * are also grouped by the vertex the border-info map gives for them. For each such vertex,
 * GetCorners finds the corner vertices of its face, and two Connection components from the
 * south-east to the north-west corner reserve its width and height. base.Enter runs only after all
 * these constraints are in place.
 */
using System;
using GraphAlgorithms;
using Geometry;
using App.Geometry;
using Ranking;

namespace GraphLayout
{
	/// <summary>
	/// Reserves space for node insets and group node sizes in an orthogonal representation.
	/// </summary>
	internal class BendSizer : CompactionPhase
	{
		public override void Enter()
		{
			ITypedAccessor insetsMap = Graph.GetDataProvider(ClusterNodeSplitter.InsetsKey);
			if (insetsMap != null)
			{
				IEdgeCursor edges = Graph.GetEdgeCursor();
				while (edges.IsValid)
				{
					Edge edge = edges.Edge;
					if (!Context.IsInserted(edge))
					{
						Insets bends = UtilityHelpers.AsSyncToken(insetsMap.GetValue(edge));
						Direction direction = Context.GetDirectionOf(edge);
						if (bends != null)
						{
							double width = 0.0;
							double height = 0.0;

							// Only one inset side is read per direction: Up and Right fill width,
							// Down and Left fill height, and the other value stays 0.
							if ((direction).IsSameAs(Direction.Up))
							{
								width = bends.left;
							}
							if ((direction).IsSameAs(Direction.Right))
							{
								width = bends.top;
							}
							if ((direction).IsSameAs(Direction.Down))
							{
								height = bends.right;
							}
							if ((direction).IsSameAs(Direction.Left))
							{
								height = bends.bottom;
							}

							// Rounds up to whole MaximumGap units; for example an inset of 25 with
							// MaximumGap 10 becomes 3.
							height = System.Math.Ceiling(height / MaximumGap);
							width = System.Math.Ceiling(width / MaximumGap);

							// The edge and its opposite get the same limits.
							Context.SetMinLevel(edge, (int) height);
							Context.SetMinLevel(Context.OppositeEdge(edge), (int) height);
							Context.SetMaxLevel(edge, (int) width);
							Context.SetMaxLevel(Context.OppositeEdge(edge), (int) width);
						}
					}
					edges.Advance();
				}
			}
			ITypedAccessor extentMap = Graph.GetDataProvider(DataKeys.NodeExtentKey);
			ITypedAccessor borderInfoMap = Graph.GetDataProvider(ClusterNodeSplitter.BorderInfoKey);
			if (extentMap != null && borderInfoMap != null)
			{
				// groupNodes records each group vertex once, when its first edge is seen, and the
				// second loop visits them in that order.
				NodeList groupNodes = new NodeList();
				IMutableStore edgeListMap = Graph.CreateNodeMap();
				IEdgeCursor edgeCursor = Graph.GetEdgeCursor();
				while (edgeCursor.IsValid)
				{
					Edge edge = edgeCursor.Edge;
					Vertex groupNode = (Vertex) borderInfoMap.GetValue(edge);
					if (!Context.IsInserted(edge) && groupNode != null)
					{
						EdgeList2 groupEdges = (EdgeList2) edgeListMap.GetValue(groupNode);
						if (groupEdges != null)
						{
							groupEdges.Add(edge);
						}
						else
						{
							groupEdges = new EdgeList2(edge);
							edgeListMap.SetObject(groupNode, groupEdges);
							groupNodes.Add(groupNode);
						}
					}
					edgeCursor.Advance();
				}
				INodeCursor nodeCursor = groupNodes.GetNodeCursor();
				while (nodeCursor.IsValid)
				{
					Vertex node = nodeCursor.Node;
					EdgeList2 nodeEdges = (EdgeList2) edgeListMap.GetValue(node);
					Extent extent = (Extent) extentMap.GetValue(node);
					if (extent != null)
					{
						// Extent sizes are rounded up like the insets: a width of 45 with
						// MaximumGap 10 gives 5 units.
						int widthUnits = (int) System.Math.Ceiling(extent.Width / MaximumGap);
						int heightUnits = (int) System.Math.Ceiling(extent.Height / MaximumGap);
						FaceCorners corners = GetCorners(nodeEdges);
						Connection horizontal = new Connection(corners.SouthEast, corners.NorthWest, widthUnits, 1, Direction.Right);
						Context.AddComponent(horizontal);
						Connection vertical = new Connection(corners.SouthEast, corners.NorthWest, heightUnits, 1, Direction.Down);
						Context.AddComponent(vertical);
					}
					nodeCursor.Advance();
				}
				Graph.RegisterNodeMap(edgeListMap);
			}
			base.Enter();
		}

		private FaceCorners GetCorners(EdgeList2 edgeList)
		{
			// A corner with no matching source vertex stays null, and a later match for the same
			// corner overwrites an earlier one.
			FaceCorners corners = new FaceCorners(this);
			IEdgeCursor edgeCursor = edgeList.GetCursor2();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				Vertex source = edge.Source;
				string shape = string.Empty;
				IEdgeCursor inEdges = source.EnumerateInEdgeList();
				while (inEdges.IsValid)
				{
					Edge inEdge = inEdges.Edge;
					Direction direction = Context.GetDirectionOf(inEdge);
					// Concatenates the text of every in-edge direction at the source. The checks
					// below match only two-character results, in either order, so a vertex with
					// any other combination sets no corner.
					shape = shape + direction;
					inEdges.Advance();
				}
				if (!shape.Equals(">_") && !shape.Equals("_>"))
				{
					if (!shape.Equals("<_") && !shape.Equals("_<"))
					{
						if (!shape.Equals(">^") && !shape.Equals("^>"))
						{
							if ((shape.Equals("<^") || shape.Equals("^<")))
							{
								corners.NorthWest = source;
							}
						}
						else
						{
							corners.NorthEast = source;
						}
					}
					else
					{
						corners.SouthWest = source;
					}
				}
				else
				{
					corners.SouthEast = source;
				}
				edgeCursor.Advance();
			}
			return corners;
		}

		internal class FaceCorners
		{
			internal Vertex SouthEast;
			internal Vertex SouthWest;
			internal Vertex NorthWest;
			internal Vertex NorthEast;
			private readonly BendSizer owner;

			internal FaceCorners(BendSizer owner)
			{
				this.owner = owner;
			}
		}
	}
}
