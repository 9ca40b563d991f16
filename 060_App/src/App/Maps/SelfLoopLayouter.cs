/*
 * Routes edges whose source and target are the same node around a corner of that node, optionally
 * after running a wrapped core layout step. Apply records node centers when loop layouts may be
 * kept, removes all self-loops so the core step never sees them, runs the core step, reinserts the
 * loops and then builds their paths. LayoutSelfLoops first shifts kept loops by how far their node
 * moved, then, per node, picks the quadrant with the fewest other edge ends and stacks one
 * orthogonal or rounded path per loop there. The hidden-loop list and the recorded centers are
 * instance state carried between these steps within one call.
 */
using System;
using Geometry;
using zaldaNia.yFiles.Util;
using GraphLayout;
using App.Geometry;
using GraphAlgorithms;

namespace App.Maps
{
	internal class SelfLoopLayouter : LayoutStageBase
	{
		/// <summary>
		/// Holds loops removed by HideSelfLoops until UnhideSelfLoops puts them back; each unhide
		/// drains it, so it is empty between calls.
		/// </summary>
		private EdgeList2 hiddenSelfLoops;

		/// <summary>
		/// Key of a graph data provider giving a boolean per edge; in keep mode a loop it marks
		/// true keeps its current path instead of being rerouted.
		/// </summary>
		public static readonly object KeepSelfLoopLayoutKey = "y.layout.SelfLoopLayouter.KEEP_SELF_LOOP_LAYOUT_DPKEY";

		private bool smartSelfloopPlacement = true;

		/// <summary>
		/// Stored as sbyte behind LayoutStyle; the value 1 selects rounded loops, any other value
		/// the five-point orthogonal loops.
		/// </summary>
		private sbyte layoutStyle = 0;

		/// <summary>
		/// Node-to-center map filled at the start of Apply when loop layouts may be kept and reset
		/// to null at its end; while it is set, ShouldLayout consults the data provider.
		/// </summary>
		private IMap originalCenters;

		private const double DefaultLineDistance = 5.0;

		private const double MinimumLoopDistance = 15.0;

		/// <summary>
		/// Caps the spacing between stacked loops and is the step by which each further rounded
		/// loop reaches farther out.
		/// </summary>
		private double lineDistance = 5.0;

		/// <summary>
		/// Points per rounded bend handed to CreateCorner; below 2 a bend stays a single sharp
		/// point, and 2 yields only the two ends of the quarter arc.
		/// </summary>
		private int cornerApproximationPointsCount = 2;

		/// <summary>
		/// Corner codes double as indices into the four-slot count array in DetermineFreeCorner, so
		/// they must stay distinct and within 0 to 3.
		/// </summary>
		private int upperRight = 0;

		private int upperLeft = 1;

		/// <summary>
		/// When true, ShouldLayout rejects every loop, so loops are never rerouted and only follow
		/// their node's movement.
		/// </summary>
		private bool keepAllSelfloopLayouts = false;

		private int lowerLeft = 2;

		private int lowerRight = 3;

		public virtual int CornerApproximationPointsCount
		{
			get
			{
				return this.cornerApproximationPointsCount;
			}
			set
			{
				this.cornerApproximationPointsCount = value;
			}
		}

		public virtual double LineDistance
		{
			get
			{
				return this.lineDistance;
			}
			set
			{
				this.lineDistance = value;
			}
		}

		public virtual bool SmartSelfloopPlacement
		{
			get
			{
				return this.smartSelfloopPlacement;
			}
			set
			{
				this.smartSelfloopPlacement = value;
			}
		}

		public virtual Visibility LayoutStyle
		{
			get
			{
				return (Visibility)this.layoutStyle;
			}
			set
			{
				this.layoutStyle = (sbyte)value;
			}
		}

		public SelfLoopLayouter()
		{
			this.hiddenSelfLoops = new EdgeList2();
		}

		/// <summary>
		/// Wraps a core step that Apply runs while loops are hidden.
		/// </summary>
		public SelfLoopLayouter(ILayoutStep coreLayouter) : this()
		{
			this.CoreLayouter = coreLayouter;
		}

		public override void Apply(LayoutGraph graph)
		{
			// Centers are captured before any layout runs so LayoutSelfLoops can later measure how
			// far each node moved and drag its kept loops along.
			ITypedAccessor accessor = graph.GetDataProvider(SelfLoopLayouter.KeepSelfLoopLayoutKey);
			if (accessor != null || this.keepAllSelfloopLayouts)
			{
				this.originalCenters = new HashMap();
				for (INodeCursor current = graph.GetNodeCursor(); current.IsValid; current.Advance())
				{
					this.originalCenters.Put(current.Node, graph.GetCenter(current.Node));
				}
			}
			bool hasCoreLayouter = this.CoreLayouter != null;
			if (hasCoreLayouter)
			{
				// Loops are hidden only around the core step; they must be back before
				// LayoutSelfLoops, which finds them through the nodes' edge lists.
				this.HideSelfLoops(graph);
				this.LayoutCore(graph);
				this.UnhideSelfLoops(graph);
				this.LayoutSelfLoops(graph);
			}
			else
			{
				this.LayoutSelfLoops(graph);
			}
			// Clearing the map ends keep mode, so a later direct call to LayoutSelfLoops reroutes
			// every loop unless keepAllSelfloopLayouts is set.
			this.originalCenters = null;
		}

		/// <summary>
		/// Axis-aligned box around a point list, found in one min/max pass seeded by the first
		/// point; points (1,4) and (3,2) give x 1, y 2, width 2, height 2.
		/// </summary>
		private Rectangle2 GetBounds(ObjectLinkedList points)
		{
			Point2 first = (Point2)points.First;
			double minX = first.X;
			double maxX = first.X;
			double minY = first.Y;
			double maxY = first.Y;
			GraphAlgorithms.ICursor cursor = points.GetCursor();
			while (cursor.IsValid)
			{
				Point2 point = (Point2)cursor.Current;
				minX = Math.Min(minX, point.X);
				maxX = Math.Max(maxX, point.X);
				minY = Math.Min(minY, point.Y);
				maxY = Math.Max(maxY, point.Y);
				cursor.Advance();
			}
			return new Rectangle2(minX, minY, maxX - minX, maxY - minY);
		}

		/// <summary>
		/// Without a core step there is nothing to check; otherwise the core is asked with loops
		/// removed, as Apply would run it, and the loops are restored before returning.
		/// </summary>
		public override bool TryApply(LayoutGraph graph)
		{
			bool result;
			if (this.CoreLayouter == null)
			{
				result = true;
			}
			else
			{
				this.HideSelfLoops(graph);
				bool canLayout = this.CanLayoutCore(graph);
				this.UnhideSelfLoops(graph);
				result = canLayout;
			}
			return result;
		}

		/// <summary>
		/// Samples pointCount points of a quarter circle around center, spaced pi/(2(pointCount-1))
		/// apart, each corner choosing a start index that selects its quarter. With pointCount 3
		/// the step is 45 degrees and upper right starts at index 6, giving 270, 315 and 360
		/// degrees, which with y growing downward runs from the top of the circle to its right.
		/// Lower right covers 0 to 90, lower left 90 to 180 and upper left 180 to 270. ascending
		/// walks the angles upward, otherwise downward; pointCount must be at least 2 or the step
		/// divides by zero.
		/// </summary>
		private ObjectLinkedList CreateArc(int corner, Point2 center, double radius, bool ascending, int pointCount)
		{
			ObjectLinkedList arc = new ObjectLinkedList();
			int start;
			if (corner == this.upperRight)
			{
				start = 3 * (pointCount - 1);
			}
			else
			{
				if (corner == this.upperLeft)
				{
					start = 2 * (pointCount - 1);
				}
				else
				{
					if (corner == this.lowerLeft)
					{
						start = pointCount - 1;
					}
					else
					{
						start = 0;
					}
				}
			}
			double step = 3.1415926535897931 / (double)(2 * (pointCount - 1));
			if (ascending)
			{
				for (int i = start; i < start + pointCount; i++)
				{
					double x = Math.Cos((double)i * step) * radius + center.X;
					double y = Math.Sin((double)i * step) * radius + center.Y;
					arc.Add(new Point2(x, y));
				}
			}
			else
			{
				for (int j = start + pointCount - 1; j >= start; j--)
				{
					double x2 = Math.Cos((double)j * step) * radius + center.X;
					double y2 = Math.Sin((double)j * step) * radius + center.Y;
					arc.Add(new Point2(x2, y2));
				}
			}
			return arc;
		}

		private ObjectLinkedList CreateCornerArc(int corner, Point2 center, double radius, bool ascending)
		{
			// Roughly one point per 5 units of quarter-arc length, at least 3: radius 20 gives
			// ceil(pi*20/2/5) = 7 points.
			int pointCount = Math.Max(3, (int)Math.Ceiling(3.1415926535897931 * radius * 0.5 / 5.0));
			return this.CreateArc(corner, center, radius, ascending, pointCount);
		}

		/// <summary>
		/// Joins the arcs of the listed corners in array order, each centered radius inside the box
		/// so it touches both sides meeting at that corner; unknown corner codes add nothing.
		/// </summary>
		private ObjectLinkedList CreateRoundedCorners(int[] corners, Rectangle2 bounds, double radius, bool ascending)
		{
			ObjectLinkedList points = new ObjectLinkedList();
			for (int i = 0; i < corners.Length; i++)
			{
				bool isUpperRight = corners[i] == this.upperRight;
				if (isUpperRight)
				{
					Point2 center = new Point2(bounds.X + bounds.Width - radius, bounds.Y + radius);
					ObjectLinkedList collection = this.CreateCornerArc(this.upperRight, center, radius, ascending);
					points.AppendList(collection);
				}
				else
				{
					bool isUpperLeft = corners[i] == this.upperLeft;
					if (isUpperLeft)
					{
						Point2 center2 = new Point2(bounds.X + radius, bounds.Y + radius);
						ObjectLinkedList collection2 = this.CreateCornerArc(this.upperLeft, center2, radius, ascending);
						points.AppendList(collection2);
					}
					else
					{
						bool isLowerLeft = corners[i] == this.lowerLeft;
						if (isLowerLeft)
						{
							Point2 center3 = new Point2(bounds.X + radius, bounds.Y + bounds.Height - radius);
							ObjectLinkedList collection3 = this.CreateCornerArc(this.lowerLeft, center3, radius, ascending);
							points.AppendList(collection3);
						}
						else
						{
							bool isLowerRight = corners[i] == this.lowerRight;
							if (isLowerRight)
							{
								Point2 center4 = new Point2(bounds.X + bounds.Width - radius, bounds.Y + bounds.Height - radius);
								ObjectLinkedList collection4 = this.CreateCornerArc(this.lowerRight, center4, radius, ascending);
								points.AppendList(collection4);
							}
						}
					}
				}
			}
			return points;
		}

		protected virtual void LayoutSelfLoops(LayoutGraph graph)
		{
			// Keep mode: loops that ShouldLayout leaves alone are moved by their node's
			// displacement instead of being rerouted.
			bool keepLayouts = this.originalCenters != null || this.keepAllSelfloopLayouts;
			if (keepLayouts)
			{
				INodeCursor nodeCursor = graph.GetNodeCursor();
				while (nodeCursor.IsValid)
				{
					Vertex node = nodeCursor.Node;
					Point2 center = graph.GetCenter(node);
					Point2 oldCenter = (Point2)this.originalCenters.Get(node);
					// A node missing from the recorded map yields null and is treated as unmoved.
					bool moved = !center.Equals(oldCenter) && oldCenter != null;
					if (moved)
					{
						double dx = center.XCoord - oldCenter.XCoord;
						double dy = center.YCoord - oldCenter.YCoord;
						IEdgeCursor outEdges = node.EnumerateOutEdgeList();
						while (outEdges.IsValid)
						{
							// Walking only outgoing edges still reaches every self-loop of the
							// node, since its source is this node.
							bool keepLoop = outEdges.Edge.SelfLoop && !this.ShouldLayout(graph, outEdges.Edge);
							if (keepLoop)
							{
								ObjectLinkedList points = graph.GetPointList(outEdges.Edge);
								bool hasPoints = points.Count > 0;
								if (hasPoints)
								{
									ChainLink cell = points.FirstCell;
									while (cell != null)
									{
										Point2 point = (Point2)cell.Info;
										// Bends are offset by the node's displacement: a node
										// moved from (10,10) to (30,15) shifts a bend at (0,0) to
										// (20,5).
										point = new Point2(point.XCoord + dx, point.YCoord + dy);
										cell.Info = point;
										cell = cell.GetPrevious();
									}
									graph.SetPoints(outEdges.Edge, points);
								}
							}
							outEdges.Advance();
						}
					}
					nodeCursor.Advance();
				}
			}
			// Rerouting pass; incoming edges of a node include each of its loops once, and only
			// loops that ShouldLayout accepts are collected.
			INodeCursor allNodes = graph.GetNodeCursor();
			while (allNodes.IsValid)
			{
				Vertex node2 = allNodes.Node;
				EdgeList2 selfLoops = new EdgeList2();
				IEdgeCursor inEdges = node2.EnumerateInEdgeList();
				while (inEdges.IsValid)
				{
					Edge edge = inEdges.Edge;
					bool isSelfLoop = edge.SelfLoop && this.ShouldLayout(graph, edge);
					if (isSelfLoop)
					{
						selfLoops.Add(edge);
					}
					inEdges.Advance();
				}
				bool empty = selfLoops.Empty;
				if (!empty)
				{
					int count = selfLoops.Count;
					Edge[] loopEdges = selfLoops.EdgesToArray();
					IRectangle nodeLayout = graph.GetNodeLayout(node2);
					double left = nodeLayout.X;
					double top = nodeLayout.Y;
					double right = nodeLayout.X + nodeLayout.Width;
					double bottom = nodeLayout.Y + nodeLayout.Height;
					double halfWidth = nodeLayout.Width * 0.5;
					double halfHeight = nodeLayout.Height * 0.5;
					// Spacing is capped by lineDistance and by a share of half the node side so
					// that count loops fit: width 40, height 30, two loops and lineDistance 5 give
					// min(20/3, 5) = 5 horizontally, min(15/3, 5) = 5 vertically, and 5 combined.
					double horizontalSpacing = Math.Min(halfWidth / (double)(count + 1), this.lineDistance);
					double verticalSpacing;
					double spacing = Math.Min(verticalSpacing = Math.Min(halfHeight / (double)(count + 1), this.lineDistance), horizontalSpacing);
					// Offsets center the bundle of loop ends within half a side: (20 - 1*5)/2 =
					// 7.5 horizontally and (15 - 5)/2 = 5 vertically for the example above.
					double horizontalOffset = (halfWidth - (double)(count - 1) * spacing) / 2.0;
					double verticalOffset = (halfHeight - (double)(count - 1) * spacing) / 2.0;
					bool rounded = this.layoutStyle == 1;
					if (rounded)
					{
						// Rounded loops use each axis's own spacing instead of the shared smaller
						// one.
						horizontalOffset = (halfWidth - (double)(count - 1) * horizontalSpacing) / 2.0;
						verticalOffset = (halfHeight - (double)(count - 1) * verticalSpacing) / 2.0;
					}
					double cornerRadius = 6.0;
					// Distance rounded loops reach beyond the node: radius 6 plus at least 15,
					// more only when the offset is below 3; the example gives 6 + max(15, 13) =
					// 21.
					double verticalDistance = cornerRadius + Math.Max(15.0, 18.0 - verticalOffset);
					double horizontalDistance = cornerRadius + Math.Max(15.0, 18.0 - horizontalOffset);
					// Upper left is the fallback used when smart placement is off or when that
					// corner has the fewest edge ends.
					int freeCorner = this.DetermineFreeCorner(graph, node2);
					bool smartPlacement = this.smartSelfloopPlacement && freeCorner != this.upperLeft;
					if (smartPlacement)
					{
						bool atLowerLeft = freeCorner == this.lowerLeft;
						if (atLowerLeft)
						{
							for (int i = 0; i < loopEdges.Length; i++)
							{
								Edge loopEdge = loopEdges[i];
								bool roundedLoop = this.layoutStyle == 1;
								if (roundedLoop)
								{
									Point2[] corners = new Point2[5];
									// Lower-left rounded loop: leaves the bottom side, goes down,
									// runs left past the left side, climbs and enters the left
									// side. Bends 1 to 3 are rounded, and each further loop
									// reaches lineDistance farther out with a growing radius, e.g.
									// 6 + 0.25*1*(5+5) = 8.5 for the second loop. Arc direction is
									// chosen so its points follow the travel order along the path.
									corners[0] = new Point2(left + horizontalOffset + (double)i * horizontalSpacing, bottom);
									corners[1] = new Point2(corners[0].X, bottom + verticalDistance + (double)i * this.lineDistance);
									corners[4] = new Point2(left, bottom - verticalOffset - (double)i * verticalSpacing);
									corners[3] = new Point2(left - horizontalDistance - (double)i * this.lineDistance, corners[4].Y);
									corners[2] = new Point2(corners[3].X, corners[1].Y);
									double radius = cornerRadius + 0.25 * (double)i * (horizontalSpacing + verticalSpacing);
									ObjectLinkedList path = new ObjectLinkedList();
									path.Add(corners[0]);
									path.AppendList(this.CreateCorner(corners[1], radius, this.lowerRight, true, this.cornerApproximationPointsCount));
									path.AppendList(this.CreateCorner(corners[2], radius, this.lowerLeft, true, this.cornerApproximationPointsCount));
									path.AppendList(this.CreateCorner(corners[3], radius, this.upperLeft, true, this.cornerApproximationPointsCount));
									path.Add(corners[4]);
									graph.SetPath(loopEdge, path);
								}
								else
								{
									double offset = (double)i * spacing;
									ObjectLinkedList path = new ObjectLinkedList();
									// Orthogonal variant: five points whose outer bends lie 15
									// units from the node plus the loop's offset, so each later
									// loop starts and ends farther from the corner and encloses
									// the earlier ones.
									path.Add(new Point2(left + horizontalOffset + offset, bottom));
									path.Add(new Point2(left + horizontalOffset + offset, bottom + MinimumLoopDistance + offset));
									path.Add(new Point2(left - MinimumLoopDistance - offset, bottom + MinimumLoopDistance + offset));
									path.Add(new Point2(left - MinimumLoopDistance - offset, bottom - verticalOffset - offset));
									path.Add(new Point2(left, bottom - verticalOffset - offset));
									graph.SetPath(loopEdge, path);
								}
							}
						}
						else
						{
							bool atUpperRight = freeCorner == this.upperRight;
							if (atUpperRight)
							{
								for (int j = 0; j < loopEdges.Length; j++)
								{
									Edge loopEdge = loopEdges[j];
									bool roundedLoop = this.layoutStyle == 1;
									if (roundedLoop)
									{
										Point2[] corners = new Point2[5];
										// Mirror of the lower-left case: leaves the top side, goes
										// up, runs right past the right side and re-enters through
										// it.
										corners[0] = new Point2(right - horizontalOffset - (double)j * horizontalSpacing, top);
										corners[1] = new Point2(corners[0].X, top - verticalDistance - (double)j * this.lineDistance);
										corners[4] = new Point2(right, top + verticalOffset + (double)j * verticalSpacing);
										corners[3] = new Point2(right + horizontalDistance + (double)j * this.lineDistance, corners[4].Y);
										corners[2] = new Point2(corners[3].X, corners[1].Y);
										double radius = cornerRadius + 0.25 * (double)j * (horizontalSpacing + verticalSpacing);
										ObjectLinkedList path = new ObjectLinkedList();
										path.Add(corners[0]);
										path.AppendList(this.CreateCorner(corners[1], radius, this.upperLeft, true, this.cornerApproximationPointsCount));
										path.AppendList(this.CreateCorner(corners[2], radius, this.upperRight, true, this.cornerApproximationPointsCount));
										path.AppendList(this.CreateCorner(corners[3], radius, this.lowerRight, true, this.cornerApproximationPointsCount));
										path.Add(corners[4]);
										graph.SetPath(loopEdge, path);
									}
									else
									{
										double offset = (double)j * spacing;
										ObjectLinkedList path = new ObjectLinkedList();
										path.Add(new Point2(right - horizontalOffset - offset, top));
										path.Add(new Point2(right - horizontalOffset - offset, top - MinimumLoopDistance - offset));
										path.Add(new Point2(right + MinimumLoopDistance + offset, top - MinimumLoopDistance - offset));
										path.Add(new Point2(right + MinimumLoopDistance + offset, top + verticalOffset + offset));
										path.Add(new Point2(right, top + verticalOffset + offset));
										graph.SetPath(loopEdge, path);
									}
								}
							}
							else
							{
								bool atLowerRight = freeCorner == this.lowerRight;
								if (atLowerRight)
								{
									for (int k = 0; k < loopEdges.Length; k++)
									{
										Edge loopEdge = loopEdges[k];
										bool roundedLoop = this.layoutStyle == 1;
										if (roundedLoop)
										{
											Point2[] corners = new Point2[5];
											corners[0] = new Point2(right - horizontalOffset - (double)k * horizontalSpacing, bottom);
											corners[1] = new Point2(corners[0].X, bottom + verticalDistance + (double)k * this.lineDistance);
											corners[4] = new Point2(right, bottom - verticalOffset - (double)k * verticalSpacing);
											corners[3] = new Point2(right + horizontalDistance + (double)k * this.lineDistance, corners[4].Y);
											corners[2] = new Point2(corners[3].X, corners[1].Y);
											double radius = cornerRadius + 0.25 * (double)k * (horizontalSpacing + verticalSpacing);
											ObjectLinkedList path = new ObjectLinkedList();
											path.Add(corners[0]);
											// These bends run their arcs descending, matching the
											// travel direction down and then right, so the sampled
											// points stay in path order.
											path.AppendList(this.CreateCorner(corners[1], radius, this.lowerLeft, false, this.cornerApproximationPointsCount));
											path.AppendList(this.CreateCorner(corners[2], radius, this.lowerRight, false, this.cornerApproximationPointsCount));
											path.AppendList(this.CreateCorner(corners[3], radius, this.upperRight, false, this.cornerApproximationPointsCount));
											path.Add(corners[4]);
											graph.SetPath(loopEdge, path);
										}
										else
										{
											double offset = (double)k * spacing;
											ObjectLinkedList path = new ObjectLinkedList();
											path.Add(new Point2(right - horizontalOffset - offset, bottom));
											path.Add(new Point2(right - horizontalOffset - offset, bottom + MinimumLoopDistance + offset));
											path.Add(new Point2(right + MinimumLoopDistance + offset, bottom + MinimumLoopDistance + offset));
											path.Add(new Point2(right + MinimumLoopDistance + offset, bottom - verticalOffset - offset));
											path.Add(new Point2(right, bottom - verticalOffset - offset));
											graph.SetPath(loopEdge, path);
										}
									}
								}
							}
						}
					}
					else
					{
						// Default upper-left placement. With the example numbers the first
						// orthogonal loop runs (left+7.5, top), (left+7.5, top-15), (left-15,
						// top-15), (left-15, top+5), (left, top+5).
						for (int l = 0; l < loopEdges.Length; l++)
						{
							Edge loopEdge = loopEdges[l];
							bool roundedLoop = this.layoutStyle == 1;
							if (roundedLoop)
							{
								Point2[] corners = new Point2[5];
								corners[0] = new Point2(left + horizontalOffset + (double)l * horizontalSpacing, top);
								corners[1] = new Point2(corners[0].X, top - verticalDistance - (double)l * this.lineDistance);
								corners[4] = new Point2(left, top + verticalOffset + (double)l * verticalSpacing);
								corners[3] = new Point2(left - horizontalDistance - (double)l * this.lineDistance, corners[4].Y);
								corners[2] = new Point2(corners[3].X, corners[1].Y);
								double radius = cornerRadius + 0.25 * (double)l * (horizontalSpacing + verticalSpacing);
								ObjectLinkedList path = new ObjectLinkedList();
								path.Add(corners[0]);
								path.AppendList(this.CreateCorner(corners[1], radius, this.upperRight, false, this.cornerApproximationPointsCount));
								path.AppendList(this.CreateCorner(corners[2], radius, this.upperLeft, false, this.cornerApproximationPointsCount));
								path.AppendList(this.CreateCorner(corners[3], radius, this.lowerLeft, false, this.cornerApproximationPointsCount));
								path.Add(corners[4]);
								graph.SetPath(loopEdge, path);
							}
							else
							{
								double offset = (double)l * spacing;
								ObjectLinkedList path = new ObjectLinkedList();
								path.Add(new Point2(left + horizontalOffset + offset, top));
								path.Add(new Point2(left + horizontalOffset + offset, top - MinimumLoopDistance - offset));
								path.Add(new Point2(left - MinimumLoopDistance - offset, top - MinimumLoopDistance - offset));
								path.Add(new Point2(left - MinimumLoopDistance - offset, top + verticalOffset + offset));
								path.Add(new Point2(left, top + verticalOffset + offset));
								graph.SetPath(loopEdge, path);
							}
						}
					}
				}
				allNodes.Advance();
			}
		}

		/// <summary>
		/// Turns one bend point into a rounded corner: with fewer than 2 points the bend stays
		/// sharp, otherwise the quarter arc of the given corner is sampled around a center offset
		/// by radius from the point on both axes. ascending has to match the direction the path
		/// travels through the bend.
		/// </summary>
		private ObjectLinkedList CreateCorner(Point2 point, double radius, int corner, bool ascending, int pointCount)
		{
			ObjectLinkedList points = new ObjectLinkedList();
			bool tooFewPoints = pointCount < 2;
			ObjectLinkedList result;
			if (tooFewPoints)
			{
				points.Add(point);
				result = points;
			}
			else
			{
				bool isUpperRight = corner == this.upperRight;
				if (isUpperRight)
				{
					result = this.CreateArc(this.upperRight, point.Translate(-radius, radius), radius, ascending, pointCount);
				}
				else
				{
					bool isUpperLeft = corner == this.upperLeft;
					if (isUpperLeft)
					{
						result = this.CreateArc(this.upperLeft, point.Translate(radius, radius), radius, ascending, pointCount);
					}
					else
					{
						bool isLowerLeft = corner == this.lowerLeft;
						if (isLowerLeft)
						{
							result = this.CreateArc(this.lowerLeft, point.Translate(radius, -radius), radius, ascending, pointCount);
						}
						else
						{
							bool isLowerRight = corner == this.lowerRight;
							if (isLowerRight)
							{
								result = this.CreateArc(this.lowerRight, point.Translate(-radius, -radius), radius, ascending, pointCount);
							}
							else
							{
								if (ascending)
								{
									points.Reverse();
								}
								result = points;
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Counts, per quadrant around the node center, where the node's other edges meet its
		/// border (loops about to be rerouted are skipped) and returns the quadrant with the
		/// fewest. Each port is where the end segment crosses the node box, or the path end when
		/// there is no crossing. Ports with dx or dy zero count as lower left. Ties keep the
		/// earlier candidate in the order upper right, upper left, lower left, lower right: counts
		/// 1, 0, 0, 2 in that order give upper left.
		/// </summary>
		private int DetermineFreeCorner(LayoutGraph graph, Vertex node)
		{
			Point2 center = graph.GetCenter(node);
			Rectangle2 bounds = graph.GetRectangle(node);
			int[] counts = new int[4];
			IEdgeCursor cursor = node.EnumerateIncidentEdges();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				bool counts_edge = !edge.SelfLoop || !this.ShouldLayout(graph, edge);
				if (counts_edge)
				{
					ObjectLinkedList path = graph.GetPathList(edge);
					Point2 end = (Point2)((edge.Source == node) ? path.First : path.Last);
					Point2 next = (Point2)((edge.Source == node) ? path.GetElementAt(1) : path.GetElementAt(path.Count - 2));
					Point2 intersection = SelfLoopLayouter.ClipToBorder(bounds, end, next);
					Point2 port = (intersection != null) ? intersection : end;
					double dx = port.X - center.X;
					double dy = port.Y - center.Y;
					bool isLowerRight = dx > 0.0 && dy > 0.0;
					if (isLowerRight)
					{
						counts[this.lowerRight]++;
					}
					else
					{
						bool isUpperRight = dx > 0.0 && dy < 0.0;
						if (isUpperRight)
						{
							counts[this.upperRight]++;
						}
						else
						{
							bool isUpperLeft = dx < 0.0 && dy < 0.0;
							if (isUpperLeft)
							{
								counts[this.upperLeft]++;
							}
							else
							{
								counts[this.lowerLeft]++;
							}
						}
					}
				}
				cursor.Advance();
			}
			int freeCorner = this.upperRight;
			bool fewerUpperLeft = counts[this.upperLeft] < counts[freeCorner];
			if (fewerUpperLeft)
			{
				freeCorner = this.upperLeft;
			}
			bool fewerLowerLeft = counts[this.lowerLeft] < counts[freeCorner];
			if (fewerLowerLeft)
			{
				freeCorner = this.lowerLeft;
			}
			bool fewerLowerRight = counts[this.lowerRight] < counts[freeCorner];
			if (fewerLowerRight)
			{
				freeCorner = this.lowerRight;
			}
			return freeCorner;
		}

		/// <summary>
		/// Returns where the segment from inside to outside leaves bounds, or null unless the first
		/// point lies in the box and the second does not; the caller then falls back to the end
		/// point.
		/// </summary>
		private static Point2 ClipToBorder(Rectangle2 bounds, Point2 inside, Point2 outside)
		{
			bool crossesBorder = bounds.Contains(inside) && !bounds.Contains(outside);
			Point2 result;
			if (crossesBorder)
			{
				PointBase.MutablePoint point = SelfLoopLayouter.IntersectBorder(bounds.Left, bounds.Top, bounds.Width, bounds.Height, inside.XCoord, inside.YCoord, outside.XCoord, outside.YCoord, null);
				result = new Point2(point.pointX, point.pointY);
			}
			else
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Finds where the ray from (x1,y1) toward (x2,y2) leaves the box at (x,y) of the given
		/// size, writing into point or a new one; a start outside the box comes back unchanged.
		/// Axis-parallel directions hit the matching side directly; otherwise the line is evaluated
		/// at the right or left side and, if that y falls above or below the box, the top or bottom
		/// crossing is used. Example: box 0,0,10,10 from (5,5) toward (15,10) has slope 0.5 and
		/// meets the right side at y 7.5.
		/// </summary>
		private static PointBase.MutablePoint IntersectBorder(double x, double y, double width, double height, double x1, double y1, double x2, double y2, PointBase.MutablePoint point)
		{
			bool noPoint = point == null;
			if (noPoint)
			{
				point = new PointBase.MutablePoint();
			}
			bool outside = !(x1 >= x && y1 >= y && x1 <= x + width && y1 <= y + height);
			PointBase.MutablePoint result;
			if (outside)
			{
				point.pointX = x1;
				point.pointY = y1;
				result = point;
			}
			else
			{
				double dx = x2 - x1;
				double dy = y2 - y1;
				bool vertical = dx == 0.0;
				if (vertical)
				{
					bool upwards = dy < 0.0;
					if (upwards)
					{
						point.pointX = x1;
						point.pointY = y;
						result = point;
					}
					else
					{
						point.pointX = x1;
						point.pointY = y + height;
						result = point;
					}
				}
				else
				{
					bool horizontal = dy == 0.0;
					if (horizontal)
					{
						bool leftwards = dx < 0.0;
						if (leftwards)
						{
							point.pointX = x;
							point.pointY = y1;
							result = point;
						}
						else
						{
							point.pointX = x + width;
							point.pointY = y1;
							result = point;
						}
					}
					else
					{
						double slope = dy / dx;
						bool rightwards = dx > 0.0;
						if (rightwards)
						{
							double rightY = y1 + slope * (x + width - x1);
							bool aboveTop = rightY < y;
							if (aboveTop)
							{
								point.pointX = x1 + (y - y1) / slope;
								point.pointY = y;
								result = point;
							}
							else
							{
								bool onRightSide = rightY <= y + height;
								if (onRightSide)
								{
									point.pointX = x + width;
									point.pointY = rightY;
									result = point;
								}
								else
								{
									point.pointX = x1 + (y + height - y1) / slope;
									point.pointY = y + height;
									result = point;
								}
							}
						}
						else
						{
							double leftY = y1 + slope * (x - x1);
							bool aboveTop2 = leftY < y;
							if (aboveTop2)
							{
								point.pointX = x1 + (y - y1) / slope;
								point.pointY = y;
								result = point;
							}
							else
							{
								bool onLeftSide = leftY <= y + height;
								if (onLeftSide)
								{
									point.pointX = x;
									point.pointY = leftY;
									result = point;
								}
								else
								{
									point.pointX = x1 + (y + height - y1) / slope;
									point.pointY = y + height;
									result = point;
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Decides per loop whether it gets a new path: never under keepAllSelfloopLayouts, always
		/// outside keep mode, and in keep mode unless the data provider reports true for the edge.
		/// </summary>
		private bool ShouldLayout(LayoutGraph graph, Edge edge)
		{
			bool result;
			if (this.keepAllSelfloopLayouts)
			{
				result = false;
			}
			else
			{
				if (this.originalCenters != null)
				{
					ITypedAccessor accessor = graph.GetDataProvider(SelfLoopLayouter.KeepSelfLoopLayoutKey);
					result = ((accessor == null) || !accessor.GetBoolValue(edge));
				}
				else
				{
					result = true;
				}
			}
			return result;
		}

		private void HideSelfLoops(LayoutGraph graph)
		{
			for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
			{
				bool selfLoop = cursor.Edge.SelfLoop;
				if (selfLoop)
				{
					// Pushing to the front while UnhideSelfLoops pops from the front reinserts
					// loops in reverse order of removal.
					this.hiddenSelfLoops.PushFirst(cursor.Edge);
					graph.RemoveEdgeSilently(cursor.Edge);
				}
			}
		}

		private void UnhideSelfLoops(LayoutGraph graph)
		{
			while (!this.hiddenSelfLoops.Empty)
			{
				graph.AddEdgeSilently((Edge)this.hiddenSelfLoops.PopFirst());
			}
		}

		public virtual bool KeepAllSelfloopLayouts
		{
			get
			{
				return this.keepAllSelfloopLayouts;
			}
			set
			{
				this.keepAllSelfloopLayouts = value;
			}
		}
	}
}
