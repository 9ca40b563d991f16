/*
 * Routes self-loops orthogonally around their node. The constructor collects every self-loop edge,
 * and RemoveSelfLoops and RestoreSelfLoops pass them to vmethod_13 and vmethod_14; restoring also
 * clears their points. DistributeSelfLoops files each loop in its source node's NodeSides, held
 * lazily in nodeData and sorted by SideComparer. RouteNodeLoops and ComputeLoopPaths read those
 * lists, so they must run after it. Every method classifies a loop by the turn between its source
 * and target side indices, (4 + target - source) & 3, and picks middle, left or right port
 * segments from that turn.
 */
using System;
using System.Collections;
using Array = System.Array;

using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using zaldaNia.yFiles.Util;

namespace GraphLayout
{
	internal class OrthogonalRouter2
	{
		private LayoutGraph graph;

		private EdgeList2 selfLoops;

		// Maps nodes to their side data.
		private IMap nodeData;

		private OrthogonalRouter router;

		private System.Collections.IComparer sideComparer;

		private double loopOffset = 20.0;

		private double spacing;

		/// <summary>
		/// Unit steps per side index: 0 is (0, -1), 1 is (1, 0), 2 is (0, 1) and 3 is (-1, 0). Odd
		/// indices move along x and even ones along y, which the (index &amp; 1) tests below rely
		/// on.
		/// </summary>
		private static readonly double[] directionX = new double[4] { 0.0, 1.0, 0.0, -1.0 };

		private static readonly double[] directionY = new double[4] { -1.0, 0.0, 1.0, 0.0 };


		public OrthogonalRouter2(LayoutGraph layoutGraph, OrthogonalRouter orthogonalRouter)
		{
			sideComparer = new SideComparer(this);
			router = orthogonalRouter;
			graph = layoutGraph;
			selfLoops = new EdgeList2();
			nodeData = new HashMap();
			
			// Keeps only edges whose SelfLoop flag is set.
			for (IEdgeCursor cursor = layoutGraph.vmethod_25(); cursor.IsValid; cursor.Advance())
			{
				if (cursor.Edge.SelfLoop)
				{
					selfLoops.PushFirst(cursor.Edge);
				}
			}
		}

		public virtual double LoopOffset
		{
			set
			{
				loopOffset = value;
			}
		}

		// Gets whether there are self-loops or not.
		public virtual bool HasSelfLoops
		{
			get
			{
				return selfLoops.Count > 0;
			}
		}

		public virtual double Spacing
		{
			set
			{
				spacing = value;
			}
		}

		public virtual void RemoveSelfLoops()
		{
			// Walks from FirstCell through GetPrevious links, the same walk every list loop in
			// this class uses.
			for (ChainLink link = selfLoops.FirstCell; link != null; link = link.GetPrevious())
			{
				graph.vmethod_13((Edge)link.Info);
			}
		}

		public virtual void RestoreSelfLoops()
		{
			for (ChainLink link = selfLoops.FirstCell; link != null; link = link.GetPrevious())
			{
				graph.vmethod_14((Edge)link.Info);
				// Clearing the path from imethod_6 means a later ComputeLoopPaths appends its
				// bends to an empty path.
				graph.imethod_6(link.Info).ClearPoints();
			}
		}

		/// <summary>
		/// After this, any method that touches graph, selfLoops, nodeData or router fails with a
		/// null reference. sideComparer is kept.
		/// </summary>
		public virtual void Release()
		{
			graph = null;
			selfLoops = null;
			nodeData = null;
			router = null;
		}

		/// <summary>
		/// Creates the node's NodeSides from imethod_5(node) on first request and caches it, so
		/// HasNodeData returns true from then on.
		/// </summary>
		public virtual OrthogonalRouter.NodeSides GetNodeData(Vertex node)
		{
			OrthogonalRouter.NodeSides sides = (OrthogonalRouter.NodeSides)nodeData.Get(node);
			if (sides == null)
			{
				sides = new OrthogonalRouter.NodeSides(graph.imethod_5(node));
				nodeData.Put(node, sides);
			}

			return sides;
		}

		public virtual bool HasNodeData(Vertex node)
		{
			return nodeData.ContainsKey(node);
		}

		public virtual void DistributeSelfLoops()
		{
			// Every self-loop joins its source node's SideEdges. Only sides that are not Strong
			// are registered with a segment, which matches ComputeLoopPaths: it draws offsets for
			// those sides from that segment and keeps the existing port for strong ones.
			ChainLink link = selfLoops.FirstCell;

			while (link != null)
			{
				Edge edge = (Edge)link.Info;
				OrthogonalRouter.NodeSides sides = GetNodeData(edge.Source);
				sides.SideEdges.Add(edge);
				PortSide sourceSide = GetSourceSide(edge);
				PortSide targetSide = GetTargetSide(edge);
				bool sourceWeak = !sourceSide.Strong;
				bool targetWeak = !targetSide.Strong;
				int source = OrthogonalRouter.ToSideIndex((sbyte)sourceSide.Side, 2);
				int target = OrthogonalRouter.ToSideIndex((sbyte)targetSide.Side, 0);
				// For example, source index 1 and target index 3 give (4 + 3 - 1) & 3 = 2, and
				// equal indices give 0.
				int turn = 4 + target - source & 3;
				if (sourceWeak || targetWeak)
				{
					if (sourceWeak)
					{
						// The source side uses the middle segment for turn 0, the right for turns
						// 1 and 2, and the left for turn 3. The target side below swaps left and
						// right for turns 1, 2 and 3.
						switch (turn)
						{
							case 0:
								sides.GetMiddleSegment(source).Edges.Add(edge);
								break;
							case 1:
							case 2:
								sides.GetRightSegment(source).Edges.Add(edge);
								break;
							case 3:
								sides.GetLeftSegment(source).Edges.Add(edge);
								break;
						}
					}

					if (targetWeak)
					{
						switch (turn)
						{
							case 0:
								sides.GetMiddleSegment(target).Edges.Add(edge);
								break;
							case 1:
							case 2:
								sides.GetLeftSegment(target).Edges.Add(edge);
								break;
							case 3:
								sides.GetRightSegment(target).Edges.Add(edge);
								break;
						}
					}
				}

				// Sorted again after each addition, so SideEdges is in SideComparer order once the
				// walk ends.
				sides.SideEdges.SortWith(sideComparer);
				link = link.GetPrevious();
			}
		}

		/// <summary>
		/// Calls ComputeExtent on the segments ComputeLoopPaths later uses for each of the node's
		/// loops, in SideEdges order. For turn 2 it also balances the side in between, index
		/// (source + 1) &amp; 3.
		/// </summary>
		public virtual void RouteNodeLoops(Vertex node)
		{
			OrthogonalRouter.NodeSides sides = GetNodeData(node);
			for (ChainLink link = sides.SideEdges.FirstCell; link != null; link = link.GetPrevious())
			{
				Edge edge = (Edge)link.Info;
				PortSide sourceSide = GetSourceSide(edge);
				PortSide targetSide = GetTargetSide(edge);
				int source = OrthogonalRouter.ToSideIndex((sbyte)sourceSide.Side, 2);
				int target = OrthogonalRouter.ToSideIndex((sbyte)targetSide.Side, 0);
				int turn = 4 + target - source & 3;
				switch (turn)
				{
					case 0:
						sides.GetMiddleSegment(source).ComputeExtent();
						break;
					case 1:
						sides.GetRightSegment(source).ComputeExtent();
						sides.GetLeftSegment(target).ComputeExtent();
						break;
					case 2:
						sides.GetRightSegment(source).ComputeExtent();
						sides.BalanceSide(source + 1 & 3);
						sides.GetLeftSegment(target).ComputeExtent();
						break;
					case 3:
						sides.GetLeftSegment(source).ComputeExtent();
						sides.GetRightSegment(target).ComputeExtent();
						break;
				}
			}
		}

		// Computes the ports and bends of every self-loop and writes them to the edge paths.
		public virtual void ComputeLoopPaths()
		{
			// Processes only nodes that already have NodeSides, which are those reached by
			// DistributeSelfLoops or an earlier GetNodeData.
			INodeCursor nodeCursor = graph.vmethod_24();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				if (HasNodeData(node))
				{
					OrthogonalRouter.NodeSides sides = GetNodeData(node);
					// The bounds are refreshed from imethod_5 and the segments are reset before
					// any AdvanceOffset call, so offsets restart for this pass.
					sides.SetBounds(graph.imethod_5(node));
					sides.ResetSegments();
					ObjectLinkedList bends = new ObjectLinkedList();
					for (ChainLink link = sides.SideEdges.FirstCell; link != null; link = link.GetPrevious())
					{
						Edge edge = (Edge)link.Info;
						bends.Clear();
						PortSide sourceSide = GetSourceSide(edge);
						PortSide targetSide = GetTargetSide(edge);
						int source = OrthogonalRouter.ToSideIndex((sbyte)sourceSide.Side, 2);
						int target = OrthogonalRouter.ToSideIndex((sbyte)targetSide.Side, 0);
						Point2 sourcePort = null;
						Point2 targetPort = null;
						Point2 sourceBend = null;
						Point2 targetBend = null;
						int turn = 4 + target - source & 3;
						// For a weak source, the port is the next offset on the segment chosen by
						// the turn and is written back through vmethod_87.
						if (!sourceSide.Strong)
						{
							switch (turn)
							{
								case 0:
									{
										OrthogonalRouter.PortSegment segment = sides.GetMiddleSegment(source);
										sourcePort = segment.GetPointForSide(segment.AdvanceOffset(), 0.0);
										break;
									}
								case 1:
								case 2:
									{
										OrthogonalRouter.PortSegment segment = sides.GetRightSegment(source);
										sourcePort = segment.GetPointForSide(segment.AdvanceOffset(), 0.0);
										break;
									}
								case 3:
									{
										OrthogonalRouter.PortSegment segment = sides.GetLeftSegment(source);
										sourcePort = segment.GetPointForSide(segment.AdvanceOffset(), 0.0);
										break;
									}
							}

							graph.vmethod_87(edge, sourcePort);
						}
						else
						{
							// For a strong source, the current port from vmethod_85 is kept but
							// moved onto the middle segment's line. An odd side, which points
							// along x, gets its X replaced; an even side gets its Y replaced.
							sourcePort = graph.vmethod_85(edge);
							if ((source & 1) == 1)
							{
								sourcePort = new Point2(sides.GetMiddleSegment(source).X, sourcePort.YCoord);
							}
							else
							{
								sourcePort = new Point2(sourcePort.XCoord, sides.GetMiddleSegment(source).Y);
							}
						}

						// The target mirrors the source logic, using vmethod_88 and vmethod_86
						// with left and right swapped.
						if (!targetSide.Strong)
						{
							switch (turn)
							{
								case 0:
									{
										OrthogonalRouter.PortSegment segment = sides.GetMiddleSegment(target);
										targetPort = segment.GetPointForSide(segment.AdvanceOffset(), 0.0);
										break;
									}
								case 1:
								case 2:
									{
										OrthogonalRouter.PortSegment segment = sides.GetLeftSegment(target);
										targetPort = segment.GetPointForSide(segment.AdvanceOffset(), 0.0);
										break;
									}
								case 3:
									{
										OrthogonalRouter.PortSegment segment = sides.GetRightSegment(target);
										targetPort = segment.GetPointForSide(segment.AdvanceOffset(), 0.0);
										break;
									}
							}

							graph.vmethod_88(edge, targetPort);
						}
						else
						{
							targetPort = graph.vmethod_86(edge);
							if ((target & 1) == 1)
							{
								targetPort = new Point2(sides.GetMiddleSegment(target).X, targetPort.YCoord);
							}
							else
							{
								targetPort = new Point2(targetPort.XCoord, sides.GetMiddleSegment(target).Y);
							}
						}

						// Each port gets a bend pushed outward by its segment's extent along that
						// side's unit step. For example, a port at (50, 0) on side 0 with extent
						// 20 bends at (50, -20).
						switch (turn)
						{
							case 0:
								{
									OrthogonalRouter.PortSegment segment = sides.GetMiddleSegment(source);
									double extent = segment.ComputeExtent();
									// Only the turn-0 case stores the extent back on the segment.
									segment.SetExtent(extent);
									sourceBend = new Point2(sourcePort.XCoord + directionX[source] * extent, sourcePort.YCoord
										+ directionY[source] * extent);
									targetBend = new Point2(targetPort.XCoord + directionX[target] * extent, targetPort.YCoord
										+ directionY[target] * extent);
									break;
								}
							case 1:
								{
									OrthogonalRouter.PortSegment segment = sides.GetRightSegment(source);
									double extent = segment.ComputeExtent();
									sourceBend = new Point2(sourcePort.XCoord + directionX[source] * extent, sourcePort.YCoord
										+ directionY[source] * extent);
									segment = sides.GetLeftSegment(target);
									extent = segment.ComputeExtent();
									targetBend = new Point2(targetPort.XCoord + directionX[target] * extent, targetPort.YCoord
										+ directionY[target] * extent);
									// One corner joins the two bends. For an even source side it
									// takes the target bend's X and the source bend's Y, otherwise
									// the reverse, which keeps both legs axis-parallel.
									if ((source & 1) == 0)
									{
										bends.Add(new Point2(targetBend.XCoord, sourceBend.YCoord));
									}
									else
									{
										bends.Add(new Point2(sourceBend.XCoord, targetBend.YCoord));
									}

									break;
								}
							case 2:
								{
									// Turn 2 goes around the side after the source; for example,
									// source 0 gives side 1.
									int side = source + 1 & 3;
									OrthogonalRouter.PortSegment segment = sides.GetRightSegment(source);
									double extent = segment.ComputeExtent();
									sourceBend = new Point2(sourcePort.XCoord + directionX[source] * extent, sourcePort.YCoord
										+ directionY[source] * extent);
									segment = sides.GetLeftSegment(target);
									extent = segment.ComputeExtent();
									targetBend = new Point2(targetPort.XCoord + directionX[target] * extent, targetPort.YCoord
										+ directionY[target] * extent);
									segment = sides.GetLeftSegment(side);
									double position = sides.BalanceSide(side);
									// The two extra bends share one coordinate, taken from that
									// side's left segment at the balanced position. An even side
									// gives a shared Y and an odd side a shared X.
									if ((side & 1) == 0)
									{
										double y = segment.GetLateralPosition(0.0, position);
										bends.Add(new Point2(sourceBend.XCoord, y));
										bends.Add(new Point2(targetBend.XCoord, y));
									}
									else
									{
										double x = segment.GetPointOnSide(0.0, position);
										bends.Add(new Point2(x, sourceBend.YCoord));
										bends.Add(new Point2(x, targetBend.YCoord));
									}

									break;
								}
							case 3:
								{
									OrthogonalRouter.PortSegment segment = sides.GetLeftSegment(source);
									double extent = segment.ComputeExtent();
									sourceBend = new Point2(sourcePort.XCoord + directionX[source] * extent, sourcePort.YCoord
										+ directionY[source] * extent);
									segment = sides.GetRightSegment(target);
									extent = segment.ComputeExtent();
									targetBend = new Point2(targetPort.XCoord + directionX[target] * extent, targetPort.YCoord
										+ directionY[target] * extent);
									if ((source & 1) == 0)
									{
										bends.Add(new Point2(targetBend.XCoord, sourceBend.YCoord));
									}
									else
									{
										bends.Add(new Point2(sourceBend.XCoord, targetBend.YCoord));
									}

									break;
								}
						}

						// The final order is source bend, any corners, then target bend, and each
						// is appended as a point to the path from imethod_6.
						bends.AddFirst(sourceBend);
						bends.AddLast(targetBend);
						IPathLayout path = graph.imethod_6(edge);
						for (ChainLink bendLink = bends.FirstCell; bendLink != null; bendLink = bendLink.GetPrevious())
						{
							Point2 bend = (Point2)bendLink.Info;
							path.AddPoint(bend.XCoord, bend.YCoord);
						}
					}
				}

				nodeCursor.Advance();
			}
		}

		// Returns the source port side of the edge, derived from the target side if none is set.
		internal virtual PortSide GetSourceSide(Edge edge)
		{
			// An unset or any-side source constraint is derived from the target constraint: North
			// gives West, West gives North, South gives East and East gives South. With no usable
			// target constraint, the result is North. For example, a target fixed at South yields
			// an East source.
			ITypedAccessor accessor = graph.imethod_4(PortConstraintKeys.SourcePortConstraintKey);
			PortSide side = null;
			if (accessor != null)
			{
				side = (PortSide)accessor.GetValue(edge);
			}

			if (side == null || side.AtAnySide)
			{
				ITypedAccessor oppositeAccessor = graph.imethod_4(PortConstraintKeys.TargetPortConstraintKey);
				if (oppositeAccessor == null)
				{
					return PortSide.ForSide(SideKind.North);
				}

				PortSide opposite = (PortSide)oppositeAccessor.GetValue(edge);
				if (opposite == null || opposite.AtAnySide)
				{
					return PortSide.ForSide(SideKind.North);
				}

				if (opposite.AtNorth)
				{
					return PortSide.ForSide(SideKind.West);
				}

				if (opposite.AtWest)
				{
					return PortSide.ForSide(SideKind.North);
				}

				if (opposite.AtSouth)
				{
					return PortSide.ForSide(SideKind.East);
				}

				if (opposite.AtEast)
				{
					return PortSide.ForSide(SideKind.South);
				}
			}

			return side;
		}

		// Returns the target port side of the edge, derived from the source side if none is set.
		internal virtual PortSide GetTargetSide(Edge edge)
		{
			// Uses the same mapping from the source constraint as GetSourceSide, but the fallback
			// is West, so a loop with no constraints runs from North to West.
			ITypedAccessor accessor = graph.imethod_4(PortConstraintKeys.TargetPortConstraintKey);
			PortSide side = null;
			if (accessor != null)
			{
				side = (PortSide)accessor.GetValue(edge);
			}

			if (side == null || side.AtAnySide)
			{
				ITypedAccessor oppositeAccessor = graph.imethod_4(PortConstraintKeys.SourcePortConstraintKey);
				if (oppositeAccessor == null)
				{
					return PortSide.ForSide(SideKind.West);
				}

				PortSide opposite = (PortSide)oppositeAccessor.GetValue(edge);
				if (opposite == null || opposite.AtAnySide)
				{
					return PortSide.ForSide(SideKind.West);
				}

				if (opposite.AtNorth)
				{
					return PortSide.ForSide(SideKind.West);
				}

				if (opposite.AtWest)
				{
					return PortSide.ForSide(SideKind.North);
				}

				if (opposite.AtSouth)
				{
					return PortSide.ForSide(SideKind.East);
				}

				if (opposite.AtEast)
				{
					return PortSide.ForSide(SideKind.South);
				}
			}

			return side;
		}


		// Orders self-loops by the sides they start and end at.
		internal sealed class SideComparer : System.Collections.IComparer
		{
			/// <summary>
			/// Ranks loops by turn: turns 0, 1 and 3 rank 0 and turn 2 ranks 1, so turn-2 loops
			/// sort after the rest.
			/// </summary>
			internal int[] sideOrder = new int[4] { 0, 0, 1, 0 };

			private readonly OrthogonalRouter2 owner;

			public SideComparer(OrthogonalRouter2 router)
			{
				owner = router;
			}

			int System.Collections.IComparer.Compare(object x, object y)
			{
				PortSide sourceX = owner.GetSourceSide((Edge)x);
				PortSide sourceY = owner.GetSourceSide((Edge)y);
				PortSide targetX = owner.GetTargetSide((Edge)x);
				PortSide targetY = owner.GetTargetSide((Edge)y);
				int sourceIndexX = OrthogonalRouter.ToSideIndex((sbyte)sourceX.Side, 2);
				int sourceIndexY = OrthogonalRouter.ToSideIndex((sbyte)sourceY.Side, 2);
				int targetIndexX = OrthogonalRouter.ToSideIndex((sbyte)targetX.Side, 0);
				int targetIndexY = OrthogonalRouter.ToSideIndex((sbyte)targetY.Side, 0);
				int turnX = 4 + targetIndexX - sourceIndexX & 3;
				int turnY = 4 + targetIndexY - sourceIndexY & 3;
				// Between two turn-2 loops, the one whose smaller side index is larger comes
				// first. With minimums 1 and 0, the loop with minimum 1 goes ahead.
				if (turnX == 2 && turnY == 2)
				{
					return Math.Min(sourceIndexY, targetIndexY) - Math.Min(sourceIndexX, targetIndexX);
				}

				turnX = sideOrder[turnX];
				turnY = sideOrder[turnY];
				// Equal rank falls back to ascending source side index.
				if (turnX == turnY)
				{
					return sourceIndexX - sourceIndexY;
				}

				return turnX - turnY;
			}
		}
	}
}
