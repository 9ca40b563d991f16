/*
 * Removes overlaps between node rectangles after an optional core layout step. Apply turns each
 * node into an integer rectangle padded by half the minimal distance, sorts the nodes with
 * NodeOrderComparer, and runs CompactVertically, a skyline pass that moves each non-fixed node
 * down just far enough to clear the nodes placed before it; SwapAxes turns the same routine into a
 * horizontal pass. Beforehand, ShrinkHorizontalOverlaps and OverlapResolver narrow side-by-side
 * overlaps so the vertical pass leaves them to the horizontal pass, and RestoreWidths undoes the
 * narrowing. In barycenter mode each pass runs both downward and, through MirrorVertically,
 * upward, and the two results are averaged. The fields nodes, bounds and fixedNodeAccessor are set
 * at the start of Apply and cleared at its end, so the helpers work only during Apply.
 */
using System;
using System.Collections;
using App.Geometry;
using App.Maps;
using Geometry;
using GraphAlgorithms;
using GraphLayout;

namespace App.Layout
{
	internal class ShuffleLayouter : ICoreLayouterHolder
	{
		/// <summary>
		/// Orders nodes for compaction by vertical center, top first. A fixed node goes ahead of a
		/// movable node that shares its x-range and reaches down to it.
		/// </summary>
		internal sealed class NodeOrderComparer : IComparer
		{
			private readonly ShuffleLayouter layouter;

			int IComparer.Compare(object x, object y)
			{
				Vertex first = (Vertex)x;
				GraphBounds firstBounds = layouter.bounds[first.Index];
				Vertex second = (Vertex)y;
				GraphBounds secondBounds = layouter.bounds[second.Index];
				bool firstFixed = layouter.IsFixedNode(first);
				bool secondFixed = layouter.IsFixedNode(second);
				// A fixed and a movable node whose closed x-ranges touch or overlap: the fixed one
				// sorts first unless the movable one lies wholly above it.
				if (firstFixed != secondFixed && firstBounds.X <= secondBounds.X + secondBounds.Width && firstBounds.X + firstBounds.Width >= secondBounds.X)
				{
					if (firstFixed)
					{
						if (secondBounds.Y + secondBounds.Height >= firstBounds.Y)
						{
							return -1;
						}
						return 1;
					}
					if (firstBounds.Y + firstBounds.Height >= secondBounds.Y)
					{
						return 1;
					}
					return -1;
				}
				// Compares vertical centers using integer halves. For example, first Y=10,H=20 and
				// second Y=14,H=8 give 10-14+(20-8)/2 = 2, so second (center 18) sorts before
				// first (center 20).
				int difference = firstBounds.Y - secondBounds.Y + (firstBounds.Height - secondBounds.Height) / 2;
				if (difference != 0)
				{
					return difference;
				}
				// On equal centers the larger Index sorts first, which keeps the order
				// deterministic.
				return second.Index - first.Index;
			}

			internal NodeOrderComparer(ShuffleLayouter owner)
			{
				layouter = owner;
			}
		}

		/// <summary>
		/// IntervalSweep visitor for pairs whose rectangles overlap in both directions. When the
		/// criterium picks a sideways fix, it narrows both rectangles so they touch or leave a
		/// one-unit gap.
		/// </summary>
		private sealed class OverlapResolver : IntervalSweep.IIntervalVisitor
		{
			private readonly ShuffleLayouter layouter;

			public OverlapResolver(ShuffleLayouter owner)
			{
				layouter = owner;
			}

			public void Report(object firstItem, object secondItem)
			{
				GraphBounds first = ((NodeBounds)firstItem).Rect;
				GraphBounds second = ((NodeBounds)secondItem).Rect;
				GraphBounds intersection = first.Intersection(second);
				// An intersection with zero width or zero height needs no change.
				if (intersection.Width == 0 || intersection.Height == 0)
				{
					return;
				}
				bool resolveHorizontally;
				// Criterium 0 separates sideways when the overlap is narrower than it is tall.
				if (layouter.horizontalOverlapCriterium == 0)
				{
					resolveHorizontally = intersection.Width < intersection.Height;
				}
				else if (layouter.horizontalOverlapCriterium == 1)
				{
					// Criterium 1 separates sideways when the centers are farther apart
					// horizontally than vertically.
					resolveHorizontally = Math.Abs(first.X - second.X + (first.Width - second.Width) / 2) > Math.Abs(first.Y - second.Y + (first.Height - second.Height) / 2);
				}
				else if (ShuffleLayouter.IsContainedIn(first, second))
				{
					// Default criterium, second inside first: go sideways only if the smallest
					// horizontal shift that frees second is smaller than the smallest vertical
					// one.
					int verticalShift = Math.Min(second.Y + second.Height - first.Y, first.Y + first.Height - second.Y);
					int horizontalShift = Math.Min(second.X + second.Width - first.X, first.X + first.Width - second.X);
					resolveHorizontally = horizontalShift < verticalShift;
				}
				else if (ShuffleLayouter.IsContainedIn(second, first))
				{
					// Same measure, with first lying inside second.
					int verticalShift = Math.Min(first.Y + first.Height - second.Y, second.Y + second.Height - first.Y);
					int horizontalShift = Math.Min(first.X + first.Width - second.X, second.X + second.Width - first.X);
					resolveHorizontally = horizontalShift < verticalShift;
				}
				else
				{
					// Partial overlap without containment falls back to the rule of criterium 0.
					resolveHorizontally = intersection.Width < intersection.Height;
				}
				// Pairs to be separated vertically are left for CompactVertically.
				if (!resolveHorizontally)
				{
					return;
				}
				// Second's left edge lies inside first, so half the overlap, rounded up, is cut
				// from first's right and second's left. Example: first X=0,W=10 and second
				// X=6,W=10 give shrink (1+4)/2=2, leaving 0..8 and 8..16.
				if (second.X >= first.X && second.X < first.X + first.Width)
				{
					int shrink = (1 + first.X + first.Width - second.X) / 2;
					// If the cut would use up a whole rectangle, the pair is skipped and keeps its
					// overlap.
					if (shrink >= first.Width || shrink >= second.Width)
					{
						return;
					}
					first.Width -= shrink;
					second.X += shrink;
					second.Width -= shrink;
				}
				else if (first.X >= second.X && first.X < second.X + second.Width)
				{
					// Mirror case: first's left edge lies inside second.
					int shrink = (1 + second.X + second.Width - first.X) / 2;
					if (shrink < first.Width && shrink < second.Width)
					{
						second.Width -= shrink;
						first.X += shrink;
						first.Width -= shrink;
					}
				}
			}
		}

		/// <summary>
		/// One piece of the skyline in CompactVertically, holding an x-range Start..End and the
		/// occupied height Level below it. Segments abut one another and are kept in x order.
		/// </summary>
		internal class Segment
		{
			internal int Level;

			internal int Start;

			internal int End;

			public override string ToString()
			{
				return "y=" + Level + " x1=" + Start + " x2=" + End;
			}

			internal Segment(int level, int start, int end)
			{
				Level = level;
				Start = start;
				End = end;
			}
		}

		/// <summary>
		/// Wraps a node's GraphBounds for IntervalSweep. BoundingBox is copied once at
		/// construction, so the sweep sees the extents from before any shrink while OverlapResolver
		/// edits Rect.
		/// </summary>
		internal class NodeBounds : IBoundingBoxHolder
		{
			public GraphBounds Rect;

			private Rectangle2 boundingBox;

			public virtual Rectangle2 BoundingBox
			{
				get
				{
					return boundingBox;
				}
			}

			internal NodeBounds(GraphBounds rect)
			{
				Rect = rect;
				boundingBox = new Rectangle2(rect.X, rect.Y, rect.Width, rect.Height);
			}
		}

		/// <summary>
		/// Key for a per-node distance; non-positive values fall back to MinimalNodeDistance.
		/// </summary>
		public static readonly object MinimalDistanceKey;

		/// <summary>
		/// Key for a per-node bool. Nodes that read true are never moved by CompactVertically and
		/// get precedence in NodeOrderComparer.
		/// </summary>
		public static readonly object FixedNodeKey;

		private ILayoutStep coreLayouter;

		private double minimalNodeDistance;

		private bool simpleModeActive;

		/// <summary>
		/// OverlapResolver treats 0 and 1 as the simple rules and any other value as the
		/// containment-aware rule; the default is 2.
		/// </summary>
		private sbyte horizontalOverlapCriterium;

		/// <summary>
		/// Padded rectangles indexed by Vertex.Index. Every pass works on these, and only Apply
		/// writes results back to the graph.
		/// </summary>
		private GraphBounds[] bounds;

		/// <summary>
		/// X and width from before ShrinkHorizontalOverlaps, indexed like bounds.
		/// </summary>
		private int[] originalWidths;

		private int[] originalXs;

		/// <summary>
		/// Current placement order. It is re-sorted or reversed before each compaction, because
		/// CompactVertically places nodes in array order.
		/// </summary>
		private Vertex[] nodes;

		private IComparer nodeComparer;

		private bool barycenterModeActive;

		private ITypedAccessor fixedNodeAccessor;

		/// <summary>
		/// Enables the extra mirrored passes in default mode; they run only when a fixed-node
		/// provider exists.
		/// </summary>
		private bool fixedNodePasses;

		public virtual bool BarycenterModeActive
		{
			get
			{
				return barycenterModeActive;
			}
			set
			{
				barycenterModeActive = value;
			}
		}

		public ShuffleLayouter()
		{
			fixedNodePasses = true;
			minimalNodeDistance = 5.0;
			simpleModeActive = false;
			horizontalOverlapCriterium = 2;
		}

		public virtual void Apply(LayoutGraph graph)
		{
			if (coreLayouter != null)
			{
				coreLayouter.Apply(graph);
			}
			// An empty graph keeps whatever the core layouter produced.
			if (graph.NodeCount <= 0)
			{
				return;
			}
			nodes = graph.GetNodeArray();
			bounds = new GraphBounds[graph.NodeCount];
			// Original width and height at 2*Index and 2*Index+1. They are written back at the
			// end, so padding and rounding never change node sizes.
			double[] sizes = new double[graph.NodeCount * 2];
			fixedNodeAccessor = (ITypedAccessor)graph.GetDataProvider(FixedNodeKey);
			ITypedAccessor distanceAccessor = (ITypedAccessor)graph.GetDataProvider(MinimalDistanceKey);
			double minimalDistance = MinimalNodeDistance;
			if (minimalDistance == 0.0 && distanceAccessor == null)
			{
				for (int nodeIndex = nodes.Length - 1; nodeIndex >= 0; nodeIndex--)
				{
					IRectangle layout = graph.GetNodeLayout(nodes[nodeIndex]);
					sizes[nodeIndex * 2] = (double)layout.Width;
					sizes[nodeIndex * 2 + 1] = (double)layout.Height;
					// Flooring left/top and ceiling right/bottom makes the integer rectangle
					// always cover the node.
					int left = (int)Math.Floor(layout.X);
					int top = (int)Math.Floor(layout.Y);
					int right = (int)Math.Ceiling(layout.X + layout.Width);
					int bottom = (int)Math.Ceiling(layout.Y + layout.Height);
					// Filled by array position, which the rest of the class treats as the node's
					// Index.
					bounds[nodeIndex] = new GraphBounds(left, top, right - left, bottom - top);
				}
			}
			else
			{
				// Each side grows by half the distance, so padded boxes that just touch keep their
				// nodes the full distance apart. Example: X=10.4,W=20 with distance 5 gives left
				// floor(7.9)=7, right ceil(32.9)=33, width 26.
				double halfDistance = minimalDistance * 0.5;
				for (int nodeIndex = nodes.Length - 1; nodeIndex >= 0; nodeIndex--)
				{
					if (distanceAccessor != null)
					{
						double nodeDistance = distanceAccessor.GetDoubleValue(nodes[nodeIndex]);
						// A positive per-node value overrides the global one. Otherwise
						// halfDistance is reset, because it carries over from the previous node.
						if (nodeDistance > 0.0)
						{
							halfDistance = nodeDistance * 0.5;
						}
						else
						{
							halfDistance = minimalDistance * 0.5;
						}
					}
					IRectangle layout = graph.GetNodeLayout(nodes[nodeIndex]);
					sizes[nodeIndex * 2] = (double)layout.Width;
					sizes[nodeIndex * 2 + 1] = (double)layout.Height;
					int left = (int)Math.Floor(layout.X - halfDistance);
					int top = (int)Math.Floor(layout.Y - halfDistance);
					int right = (int)Math.Ceiling(layout.X + (double)layout.Width + halfDistance);
					int bottom = (int)Math.Ceiling(layout.Y + (double)layout.Height + halfDistance);
					bounds[nodeIndex] = new GraphBounds(left, top, right - left, bottom - top);
				}
			}
			nodeComparer = new NodeOrderComparer(this);
			// Simple mode compacts only vertically, with no shrinking and no horizontal pass.
			if (SimpleModeActive)
			{
				if (barycenterModeActive)
				{
					// Compacts downward and keeps the result, restores the start positions, then
					// compacts upward (mirror, reverse the order, compact, mirror back). Each node
					// ends at the midpoint of the two results.
					int[] savedX = new int[bounds.Length];
					int[] savedY = new int[bounds.Length];
					int[] sortedX = new int[bounds.Length];
					int[] sortedY = new int[bounds.Length];
					SavePositions(bounds, savedX, savedY);
					ArraySorter.Sort(nodes, nodeComparer);
					CompactVertically();
					SavePositions(bounds, sortedX, sortedY);
					RestorePositions(savedX, savedY, bounds);
					MirrorVertically();
					// After mirroring, the reversed sorted order puts the originally lowest nodes
					// first.
					ReverseArray(nodes);
					CompactVertically();
					MirrorVertically();
					AverageWithPositions(sortedX, sortedY, bounds);
				}
				else
				{
					ArraySorter.Sort(nodes, nodeComparer);
					CompactVertically();
				}
			}
			else if (barycenterModeActive)
			{
				int[] savedX = new int[bounds.Length];
				int[] savedY = new int[bounds.Length];
				int[] sortedX = new int[bounds.Length];
				int[] sortedY = new int[bounds.Length];
				// Coordinates are doubled here and again before the horizontal pass, then halved
				// twice at the end. The extra resolution keeps the half units that
				// AverageWithPositions would otherwise truncate.
				DoubleBounds(bounds);
				// Shrinking at doubled scale makes the saved X and width values doubled too,
				// matching the scale at RestoreWidths.
				ShrinkHorizontalOverlaps();
				SavePositions(bounds, savedX, savedY);
				ArraySorter.Sort(nodes, nodeComparer);
				CompactVertically();
				SavePositions(bounds, sortedX, sortedY);
				RestorePositions(savedX, savedY, bounds);
				MirrorVertically();
				ReverseArray(nodes);
				CompactVertically();
				MirrorVertically();
				AverageWithPositions(sortedX, sortedY, bounds);
				// The vertical pass leaves X unchanged, so this restores full widths while keeping
				// the averaged Y.
				RestoreWidths();
				DoubleBounds(bounds);
				// With the axes swapped, the vertical routines compact horizontally.
				SwapAxes();
				SavePositions(bounds, savedX, savedY);
				ArraySorter.Sort(nodes, nodeComparer);
				CompactVertically();
				SavePositions(bounds, sortedX, sortedY);
				RestorePositions(savedX, savedY, bounds);
				MirrorVertically();
				ReverseArray(nodes);
				CompactVertically();
				MirrorVertically();
				AverageWithPositions(sortedX, sortedY, bounds);
				SwapAxes();
				HalveBounds(bounds);
				HalveBounds(bounds);
			}
			else
			{
				// Default mode: a vertical pass on narrowed widths, then a horizontal pass on
				// restored widths.
				ShrinkHorizontalOverlaps();
				ArraySorter.Sort(nodes, nodeComparer);
				CompactVertically();
				// Fixed nodes are not moved, so a movable node placed before one may still overlap
				// it. The mirrored pass re-sorts and pushes nodes the other way.
				bool extraPasses = fixedNodePasses && fixedNodeAccessor != null;
				if (extraPasses)
				{
					MirrorVertically();
					ArraySorter.Sort(nodes, nodeComparer);
					CompactVertically();
					MirrorVertically();
				}
				RestoreWidths();
				SwapAxes();
				ArraySorter.Sort(nodes, nodeComparer);
				CompactVertically();
				if (extraPasses)
				{
					MirrorVertically();
					ArraySorter.Sort(nodes, nodeComparer);
					CompactVertically();
					MirrorVertically();
				}
				SwapAxes();
				if (extraPasses)
				{
					ArraySorter.Sort(nodes, nodeComparer);
					CompactVertically();
					MirrorVertically();
					ArraySorter.Sort(nodes, nodeComparer);
					CompactVertically();
					MirrorVertically();
				}
			}
			// Centers come from the padded rectangles, which grew equally on both sides; sizes
			// come from the unrounded originals.
			int i = nodes.Length - 1;
			while (i >= 0)
			{
				Vertex node = nodes[i];
				int index = node.Index;
				graph.SetSize(node, sizes[index * 2], sizes[index * 2 + 1]);
				graph.SetCenter(node, (double)bounds[index].X + (double)bounds[index].Width * 0.5, (double)bounds[index].Y + (double)bounds[index].Height * 0.5);
				i--;
			}
			// Clears the per-run state.
			nodes = null;
			bounds = null;
			fixedNodeAccessor = null;
		}

		/// <summary>
		/// Swaps each index with its mirror, from the middle down. With an odd length the middle
		/// element swaps with itself.
		/// </summary>
		private void ReverseArray(object[] items)
		{
			for (int index = (items.Length - 1) / 2; index >= 0; index--)
			{
				object item = items[index];
				items[index] = items[items.Length - 1 - index];
				items[items.Length - 1 - index] = item;
			}
		}

		/// <summary>
		/// Must follow ShrinkHorizontalOverlaps, since it reads and then discards the arrays that
		/// method fills.
		/// </summary>
		private void RestoreWidths()
		{
			for (int index = nodes.Length - 1; index >= 0; index--)
			{
				bounds[index].Width = originalWidths[index];
				bounds[index].X = originalXs[index];
			}
			originalWidths = null;
			originalXs = null;
		}

		/// <summary>
		/// HalveBounds reverses this doubling.
		/// </summary>
		private void DoubleBounds(GraphBounds[] rects)
		{
			for (int index = rects.Length - 1; index >= 0; index--)
			{
				rects[index].X <<= 1;
				rects[index].Y <<= 1;
				rects[index].Width <<= 1;
				rects[index].Height <<= 1;
			}
		}

		/// <summary>
		/// The right shift floors toward negative infinity, so -3 becomes -2.
		/// </summary>
		private void HalveBounds(GraphBounds[] rects)
		{
			for (int index = rects.Length - 1; index >= 0; index--)
			{
				rects[index].X >>= 1;
				rects[index].Y >>= 1;
				rects[index].Width >>= 1;
				rects[index].Height >>= 1;
			}
		}

		/// <summary>
		/// Records each rectangle's X and width by bounds position for RestoreWidths. IntervalSweep
		/// then reports the intersecting pairs to OverlapResolver.
		/// </summary>
		private void ShrinkHorizontalOverlaps()
		{
			originalWidths = new int[bounds.Length];
			originalXs = new int[bounds.Length];
			ArraySorter.Sort(nodes, nodeComparer);
			ObjectLinkedList items = new ObjectLinkedList();
			for (int index = nodes.Length - 1; index >= 0; index--)
			{
				originalWidths[index] = bounds[index].Width;
				originalXs[index] = bounds[index].X;
				items.Add(new NodeBounds(bounds[index]));
			}
			IntervalSweep.SweepIntersections(items, new OverlapResolver(this));
		}

		/// <summary>
		/// Exchanges X with Y and width with height; calling it twice restores the axes.
		/// </summary>
		private void SwapAxes()
		{
			for (int index = bounds.Length - 1; index >= 0; index--)
			{
				GraphBounds rect = bounds[index];
				int x = rect.X;
				int y = rect.Y;
				int width = rect.Width;
				int height = rect.Height;
				rect.X = y;
				rect.Y = x;
				rect.Width = height;
				rect.Height = width;
			}
		}

		/// <summary>
		/// Floored midpoint: + binds tighter than &gt;&gt;, so this is (X + xs) &gt;&gt; 1. For
		/// example, 7 and 10 give 8.
		/// </summary>
		private void AverageWithPositions(int[] xs, int[] ys, GraphBounds[] rects)
		{
			for (int index = rects.Length - 1; index >= 0; index--)
			{
				rects[index].X = rects[index].X + xs[index] >> 1;
				rects[index].Y = rects[index].Y + ys[index] >> 1;
			}
		}

		private void SavePositions(GraphBounds[] rects, int[] xs, int[] ys)
		{
			for (int index = rects.Length - 1; index >= 0; index--)
			{
				xs[index] = rects[index].X;
				ys[index] = rects[index].Y;
			}
		}

		private void RestorePositions(int[] xs, int[] ys, GraphBounds[] rects)
		{
			for (int index = rects.Length - 1; index >= 0; index--)
			{
				rects[index].X = xs[index];
				rects[index].Y = ys[index];
			}
		}

		/// <summary>
		/// Maps Y to -(Y+Height), so a downward compaction acts upward. Applying it twice restores
		/// Y: Y=5,H=3 becomes -8, then 5.
		/// </summary>
		private void MirrorVertically()
		{
			for (int index = bounds.Length - 1; index >= 0; index--)
			{
				GraphBounds rect = bounds[index];
				rect.Y = -(rect.Y + rect.Height);
			}
		}

		/// <summary>
		/// Places nodes in array order against a skyline of the lowest free level for each x. A
		/// non-fixed node moves down onto the skyline if needed, then raises the skyline to its
		/// bottom. A fixed node stays put and raises only the parts lower than its bottom.
		/// </summary>
		private void CompactVertically()
		{
			int initialMin = int.MaxValue;
			int minX;
			int minY = minX = initialMin;
			int initialMax = int.MinValue;
			int maxX;
			int maxY = maxX = initialMax;
			for (int index = bounds.Length - 1; index >= 0; index--)
			{
				GraphBounds rect = bounds[index];
				if (rect.X < minX)
				{
					minX = rect.X;
				}
				if (rect.Y < minY)
				{
					minY = rect.Y;
				}
				if (rect.X + rect.Width > maxX)
				{
					maxX = rect.X + rect.Width;
				}
				if (rect.Y + rect.Height > maxY)
				{
					maxY = rect.Y + rect.Height;
				}
			}
			GraphBounds area = new GraphBounds(minX, minY, maxX - minX, maxY - minY);
			ObjectLinkedList skyline = new ObjectLinkedList();
			// Starts at the top of all rectangles and extends 10 units past each side, so every
			// node's x-range finds a start and an end segment.
			Segment segment = new Segment(area.Y, area.X - 10, area.X + area.Width + 10);
			skyline.Add(segment);
			for (int i = 0; i < nodes.Length; i++)
			{
				GraphBounds rect = bounds[nodes[i].Index];
				int top = rect.Y;
				int left = rect.X;
				int right = rect.X + rect.Width;
				ChainLink startCell = null;
				ChainLink endCell = null;
				int maxLevel = area.Y;
				// Walks from FirstCell via GetPrevious, in x order, to the first segment that ends
				// right of the node's left edge.
				ChainLink cell = skyline.FirstCell;
				while (cell != null)
				{
					segment = (Segment)cell.Info;
					if (left < segment.End)
					{
						startCell = cell;
						maxLevel = Math.Max(maxLevel, segment.Level);
						break;
					}
					cell = cell.GetPrevious();
				}
				// Continues to the segment that holds the right edge, keeping the highest Level
				// seen.
				while (cell != null)
				{
					segment = (Segment)cell.Info;
					maxLevel = Math.Max(maxLevel, segment.Level);
					if (right <= segment.End)
					{
						endCell = cell;
						break;
					}
					cell = cell.GetPrevious();
					if (cell == null)
					{
						break;
					}
				}
				// Only a fixed node that reaches into the skyline takes this branch. A fixed node
				// already clear of it goes to the else branch, where newTop equals top.
				if (IsFixedNode(nodes[i]) && maxLevel > top)
				{
					int newLevel = top + rect.Height;
					Segment newSegment = new Segment(newLevel, left, right);
					Segment startSegment = (Segment)startCell.Info;
					Segment endSegment = (Segment)endCell.Info;
					// The node lies within one segment. If that segment is lower than the node's
					// bottom, it is split into left part, node and right part, and empty parts are
					// dropped.
					if (startCell == endCell)
					{
						if (startSegment.Level < newSegment.Level)
						{
							if (startSegment.Start == left && startSegment.End == right)
							{
								startCell.Info = newSegment;
							}
							else
							{
								Segment splitSegment = new Segment(startSegment.Level, right, startSegment.End);
								startSegment.End = left;
								endCell = skyline.InsertBefore(splitSegment, startCell);
								skyline.InsertBefore(newSegment, startCell);
								if (startSegment.End == startSegment.Start)
								{
									skyline.RemoveCell(startCell);
								}
								if (splitSegment.End == splitSegment.Start)
								{
									skyline.RemoveCell(endCell);
								}
							}
						}
					}
					else
					{
						Segment previous = startSegment;
						ChainLink nextCell = startCell.GetPrevious();
						// The node spans several segments. End segments are cut at the node's
						// edges only if lower than its bottom. Lower middle segments are raised to
						// that bottom and merged into a same-level predecessor, and higher ones
						// stay.
						if (startSegment.Level < newSegment.Level)
						{
							previous = new Segment(newLevel, left, startSegment.End);
							skyline.InsertBefore(previous, startCell);
							startSegment.End = left;
						}
						if (endSegment.Level < newSegment.Level)
						{
							skyline.InsertAfter(new Segment(newLevel, endSegment.Start, right), endCell);
							endSegment.Start = right;
						}
						ChainLink current = nextCell;
						while (current != endCell)
						{
							Segment currentSegment = (Segment)current.Info;
							if (currentSegment.Level > newLevel)
							{
								previous = currentSegment;
							}
							else
							{
								currentSegment.Level = newLevel;
								if (previous.Level == newLevel)
								{
									skyline.RemoveCell(current);
									previous.End = currentSegment.End;
								}
								else
								{
									previous = currentSegment;
								}
							}
							current = current.GetPrevious();
						}
						if (startSegment.End == startSegment.Start)
						{
							skyline.RemoveCell(startCell);
						}
						if (endSegment.End == endSegment.Start)
						{
							skyline.RemoveCell(endCell);
						}
					}
				}
				else
				{
					// Non-fixed nodes never move up; a node that already clears the skyline keeps
					// its Y.
					int newTop = Math.Max(top, maxLevel);
					int newLevel = newTop + rect.Height;
					rect.Y = newTop;
					Segment newSegment = new Segment(newLevel, left, right);
					Segment startSegment = (Segment)startCell.Info;
					Segment endSegment = (Segment)endCell.Info;
					// Replaces the segment outright when its range equals the node's; otherwise
					// splits it around the node.
					if (startCell == endCell)
					{
						if (startSegment.Start == left && startSegment.End == right)
						{
							startCell.Info = newSegment;
						}
						else
						{
							Segment splitSegment = new Segment(startSegment.Level, right, startSegment.End);
							startSegment.End = left;
							endCell = skyline.InsertBefore(splitSegment, startCell);
							skyline.InsertBefore(newSegment, startCell);
							if (startSegment.End == startSegment.Start)
							{
								skyline.RemoveCell(startCell);
							}
							if (splitSegment.End == splitSegment.Start)
							{
								skyline.RemoveCell(endCell);
							}
						}
					}
					else
					{
						// Trims the outer segments to the node's edges, removes all segments
						// between them, and inserts one segment at the node's bottom.
						startSegment.End = left;
						endSegment.Start = right;
						ChainLink current = startCell.GetPrevious();
						while (current != endCell)
						{
							skyline.RemoveCell(current);
							current = current.GetPrevious();
						}
						skyline.InsertBefore(newSegment, startCell);
						if (startSegment.End == startSegment.Start)
						{
							skyline.RemoveCell(startCell);
						}
						if (endSegment.End == endSegment.Start)
						{
							skyline.RemoveCell(endCell);
						}
					}
				}
			}
		}

		public virtual ILayoutStep CoreLayouter
		{
			get
			{
				return coreLayouter;
			}
			set
			{
				coreLayouter = value;
			}
		}

		public virtual Wrapping HorizontalOverlapCriterium
		{
			get
			{
				return (Wrapping)horizontalOverlapCriterium;
			}
			set
			{
				horizontalOverlapCriterium = (sbyte)value;
			}
		}

		public virtual double MinimalNodeDistance
		{
			get
			{
				return minimalNodeDistance;
			}
			set
			{
				// Zero is allowed; with no per-node provider, it disables padding.
				if (value < 0.0)
				{
					throw new ArgumentException("Minimal distance must be non-negative");
				}
				minimalNodeDistance = value;
			}
		}

		public virtual bool TryApply(LayoutGraph graph)
		{
			if (coreLayouter != null)
			{
				return coreLayouter.TryApply(graph);
			}
			// Without a core layouter, any non-null graph is accepted.
			return graph != null;
		}

		public virtual bool SimpleModeActive
		{
			get
			{
				return simpleModeActive;
			}
			set
			{
				simpleModeActive = value;
			}
		}

		/// <summary>
		/// True when inner lies within outer, edges included, and both have positive width and
		/// height.
		/// </summary>
		internal static bool IsContainedIn(GraphBounds outer, GraphBounds inner)
		{
			if (outer.Width > 0 && outer.Height > 0 && inner.Width > 0 && inner.Height > 0 && inner.X >= outer.X && inner.X + inner.Width <= outer.X + outer.Width && inner.Y >= outer.Y)
			{
				return inner.Y + inner.Height <= outer.Y + outer.Height;
			}
			return false;
		}

		static ShuffleLayouter()
		{
			MinimalDistanceKey = "y.layout.organic.ShuffleLayouter.MINIMAL_DISTANCE_DPKEY";
			FixedNodeKey = "y.layout.organic.ShuffleLayouter.FIXED_NODE_DPKEY";
		}

		/// <summary>
		/// Without a fixed-node provider, no node is fixed.
		/// </summary>
		internal bool IsFixedNode(Vertex node)
		{
			if (fixedNodeAccessor != null)
			{
				return fixedNodeAccessor.GetBoolValue(node);
			}
			return false;
		}
	}
}
