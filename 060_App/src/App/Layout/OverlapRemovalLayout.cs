/*
 * Spreads a graph's nodes apart and enlarges the drawing until a shuffle pass barely moves them.
 * Apply runs the optional core layouter first, then loads node centers and padded sizes into
 * parallel arrays indexed like the node array. It then alternates ShuffleLayouter passes with
 * uniform enlargements. The nested OverlapRelaxation reads those same arrays through its outer
 * instance and, through an interval sweep over IndexedBox cells, records for each overlapping pair
 * the factor by which their center distance must grow for the boxes to stop overlapping.
 */
using System;
using Algorithms;
using App.Geometry;
using App.Maps;
using GraphAlgorithms;

namespace App.Layout
{

	/// <summary>
	/// Layout stage that spreads the nodes apart until the minimal node distance holds,
	/// enlarging the drawing step by step.
	/// </summary>
	internal class OverlapRemovalLayout : ICoreLayouterHolder
	{

		/// <summary>
		/// Optional first stage; when null, Apply and TryApply work on the graph as given.
		/// </summary>
		private ILayoutStep m_coreLayouter = null;
		protected LayoutGraph graph;
		protected RandomSampler random;
		protected double[] xCenters;
		protected double[] yCenters;
		protected double[] widths;
		protected double[] heights;
		protected Vertex[] nodes;
		private double minDist;

		/// <summary>
		/// Creates an <c>OverlapRemovalLayout</c>
		/// with the given <paramref name="minDist"/>.
		/// </summary>
		public OverlapRemovalLayout(double minDist) : this(new RandomSampler(42L), minDist)
		{
		}

		/// <summary>
		/// Creates an <c>OverlapRemovalLayout</c>
		/// with the given <paramref name="random"/> and <paramref name="minDist"/>.
		/// </summary>
		public OverlapRemovalLayout(RandomSampler random, double minDist)
		{
			// A null sampler is replaced, so the field is never null.
			if (random == null) random = new RandomSampler();
			this.random = random;
			this.minDist = minDist;
		}

		/// <summary>
		/// Only the core layouter is asked; with none set, this always returns true.
		/// </summary>
		public virtual bool TryApply(LayoutGraph graph)
		{
			if (m_coreLayouter != null)
				return m_coreLayouter.TryApply(graph);
			return true;
		}

		public virtual void Apply(LayoutGraph graph)
		{
			//start core layouter
			if (m_coreLayouter != null) m_coreLayouter.Apply(graph);

			// An empty graph would make the averages below divide by zero, so it ends here.
			if (graph.NodeTally < 1)
			{
				return;
			}
			this.graph = graph;
			nodes = graph.GetNodeArray();

			this.xCenters = new double[nodes.Length];
			yCenters = new double[nodes.Length];
			widths = new double[nodes.Length];
			heights = new double[nodes.Length];
			double centerx = 0, centery = 0, minx = double.MaxValue, maxx = double.MinValue, miny = double.MaxValue, maxy = double.MinValue;
			for (int i = nodes.Length - 1; i >= 0; i--)
			{
				IRectangle layout = graph.GetNodeLayout(nodes[i]);
				// incorporate minimal node distance into node sizes
				if (minDist > 0)
				{
					// Adding minDist to each size turns the required gap into plain box overlap
					// for the sweep in OverlapRelaxation.
					widths[i] = layout.Width + minDist;
					heights[i] = layout.Height + minDist;
				}
				else
				{
					widths[i] = layout.Width;
					heights[i] = layout.Height;
				}
				double cx = layout.X + layout.Width / 2.0;
				double cy = layout.Y + layout.Height / 2.0;
				// xCenters and yCenters keep the positions from before the shuffle; the loop
				// measures displacement against them, and centerx/centery sum them for the mean.
				centerx += xCenters[i] = cx;
				centery += yCenters[i] = cy;
				double w = 0.5 * layout.Width;
				double h = 0.5 * layout.Height;
				// The bounding box uses the unpadded sizes.
				if (cx + w > maxx) maxx = cx + w;
				if (cy + h > maxy) maxy = cy + h;
				if (cx - w < minx) minx = cx - w;
				if (cy - h < miny) miny = cy - h;
			}

			// Clamped to at least 1 so a single node or zero-size nodes still give a positive
			// scale in distEval.
			double area = Math.Max((maxx - minx)*(maxy-miny),1);
			ShuffleLayouter edgeDependent = new ShuffleLayouter();
			edgeDependent.MinimalNodeDistance = minDist;
			edgeDependent.SimpleModeActive = false;
			edgeDependent.BarycenterModeActive = true;
			edgeDependent.HorizontalOverlapCriterium = Wrapping.UnfixedNodeLayout;
			// run at most 10 more times to produce an acceptable layout
			int count = 10;
			bool changedToSmall;
			do
			{
				edgeDependent.Apply(graph);

				// measure how far the nodes were moved
				double distSum = 0.0;
				double distMax = 0.0;
				for (int i = nodes.Length - 1; i >= 0; i--)
				{
					double dx = xCenters[i] - graph.GetCenterX(nodes[i]);
					double dy = yCenters[i] - graph.GetCenterY(nodes[i]);
					distSum += (dx * dx + dy * dy);
					distMax = Math.Max(distMax, (dx * dx + dy * dy));
				}
				distSum /= nodes.Length;
				// Root-mean-square displacement measured in units of 2.5% of the bounding box side
				// length; for area 10000 the unit is 2.5, so an RMS move of 5 gives distEval 2.
				double distEval = Math.Sqrt(distSum) / (Math.Sqrt(area)*0.025);
				// Repeats only while the shuffle moved nodes noticeably, the largest move is at
				// least minDist, and the budget lasts; count is decremented only when distEval
				// exceeds 1.01, giving at most ten enlargements.
				changedToSmall = distEval > 1.01 && count-- > 0 && Math.Sqrt(distMax) >= minDist;
				if (changedToSmall)
				{
					double cx = centerx / nodes.Length;
					double cy = centery / nodes.Length;
					centerx = 0.0;
					centery = 0.0;
					// Example: distEval 4 gives 1.05 + 2 * 0.05 = 1.15; distEval 400 would give
					// 2.05, capped at 2.
					double enlargeFactor = Math.Min(2,1.05+Math.Sqrt(distEval)*.05);
					area*= enlargeFactor*enlargeFactor;
					for (int index = nodes.Length - 1; index >= 0; index--)
					{
						// Scales the pre-shuffle centers about their mean and writes them back, so
						// the next shuffle starts from an enlarged copy of the previous input
						// instead of the shuffled result; the mean stays unchanged.
						centerx += xCenters[index] = cx + (xCenters[index] - cx) * enlargeFactor;
						centery += yCenters[index] = cy + (yCenters[index] - cy) * enlargeFactor;
						graph.SetCenter(nodes[index], xCenters[index], yCenters[index]);
					}
				}
			} while (changedToSmall);
		}

		/// <summary>
		/// Overwrites the stored centers with the graph's current centers, in node array order.
		/// </summary>
		protected virtual void CaptureCoordinates()
		{
			for (int i = this.nodes.Length - 1; i >= 0; i--)
			{
				this.xCenters[i] = this.graph.GetCenterX(nodes[i]);
				this.yCenters[i] = this.graph.GetCenterY(nodes[i]);
			}
		}

		/// <summary>
		/// Sets the core layouter that will calculate a first layout, which will be
		/// used by this layouter. </summary>
		/// <returns> The layouter that will calculate the first layout. </returns>
		virtual public ILayoutStep CoreLayouter
		{
			set
			{
				m_coreLayouter = value;
			}
			get
			{
				return m_coreLayouter;
			}
		}

		/// <summary>
		/// Sweep visitor over boxes built from the outer instance's arrays; Initialize clears the
		/// edge graph, resets all node scales to 1 and reports every overlapping box pair to
		/// Report.
		/// </summary>
		internal class OverlapRelaxation : IntervalSweep.IIntervalVisitor
		{

			internal Graph2 edges;
			internal Vertex[] nodes;
			internal ObjectLinkedList cellGrid;
			internal IMutableStore nodeScales;
			internal IMutablePropertyStore edgeScales;
			internal double maxScale;
			private readonly OverlapRemovalLayout outerInstance;

			internal OverlapRelaxation(OverlapRemovalLayout outerInstance, Graph2 edges, Vertex[] nodes, IMutableStore nodeScales, IMutablePropertyStore edgeScales)
			{
				this.outerInstance = outerInstance;
				cellGrid = new ObjectLinkedList();
				this.edgeScales = edgeScales;
				for (int i = outerInstance.xCenters.Length - 1; i >= 0; i--)
				{
					Rectangle2 box = new Rectangle2(outerInstance.xCenters[i] - outerInstance.widths[i] / 2, outerInstance.yCenters[i] - outerInstance.heights[i] / 2, outerInstance.widths[i], outerInstance.heights[i]);
					// Inserting at the front from the highest index down leaves index 0 in the
					// first cell.
					cellGrid.AddFirst(new IndexedBox(i, box));
				}
				this.nodes = nodes;
				this.nodeScales = nodeScales;
				this.edges = edges;
			}

			public virtual void UpdateCells()
			{
				int index = 0;
				// Gives the k-th visited cell the box of node k, so visiting order must match
				// index order.
				for (ChainLink cell = cellGrid.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					Rectangle2 box = new Rectangle2(outerInstance.xCenters[index] - outerInstance.widths[index] / 2, outerInstance.yCenters[index] - outerInstance.heights[index] / 2, outerInstance.widths[index], outerInstance.heights[index]);
					((IndexedBox)cell.Info).box = box;
					index++;
				}
			}

			public virtual void Initialize()
			{
				maxScale = 1.0;
				if (edges.EdgeTally > 0)
				{
					for (IEdgeCursor ec = edges.GetEdgeCursor(); ec.IsValid; ec.Advance())
					{
						edges.RemoveEdge(ec.Edge);
					}
				}
				for (int i = nodes.Length - 1; i >= 0; i--)
				{
					nodeScales.SetDouble(nodes[i], 1.0);
				}
				IntervalSweep.SweepIntersections(cellGrid, this);
			}

			public virtual double MaxScale
			{
				get
				{
					return maxScale;
				}
			}

			public virtual void Report(object first, object second)
			{
				IndexedBox box1 = (IndexedBox)first;
				IndexedBox box2 = (IndexedBox)second;
				// The edge is created before the zero-distance check, so coincident centers leave
				// an edge without a stored scale.
				Edge edge = edges.CreateEdge(nodes[box1.index], nodes[box2.index]);
				int i = box1.index;
				int j = box2.index;
				double dx = outerInstance.xCenters[j] - outerInstance.xCenters[i];
				double dy = outerInstance.yCenters[j] - outerInstance.yCenters[i];
				double w1 = outerInstance.widths[i];
				double h1 = outerInstance.heights[i];
				double w2 = outerInstance.widths[j];
				double h2 = outerInstance.heights[j];
				double distance = Math.Sqrt(dx * dx + dy * dy);
				if (distance == 0)
				{
					return;
				}
				double scale;
				if (dx == 0)
				{
					// Vertically aligned centers: e.g. heights 10 and 10 at distance 5 give scale
					// 2, doubling the gap to 10 so the boxes just touch.
					scale = (h1 + h2) / (2 * distance);
				}
				else if (dy == 0)
				{
					scale = (w1 + w2) / (2 * distance);
				}
				else
				{
					double slope = dy / dx;
					// Where the line between the centers leaves the summed half-size box: e.g.
					// widths and heights 10, dx 2, dy 1 give slope 0.5, reach min(20, 10) = 10,
					// length sqrt(125), distance sqrt(5), scale 5, moving the offset to (10, 5).
					double reach = Math.Min(Math.Abs((h1 + h2) / (slope * 2)), (w1 + w2) * 0.5);
					scale = Math.Sqrt(reach * reach + reach * reach * slope * slope) / distance;
				}
				// Each node keeps the largest factor over all its overlaps, and maxScale the
				// largest overall.
				if (nodeScales.GetDoubleValue(nodes[i]) < scale) nodeScales.SetDouble(nodes[i], scale);
				if (nodeScales.GetDoubleValue(nodes[j]) < scale) nodeScales.SetDouble(nodes[j], scale);
				if (scale > maxScale) maxScale = scale;
				edgeScales.SetDouble(edge, scale);
			}
		}

		/// <summary>
		/// Ties a node's array index to its padded box so sweep reports map back to nodes.
		/// </summary>
		internal class IndexedBox : IBoundingBoxHolder
		{
			internal int index;
			internal Rectangle2 box;

			internal IndexedBox(int index, Rectangle2 box)
			{
				this.index = index;
				this.box = box;
			}

			public virtual Rectangle2 BoundingBox
			{
				get
				{
					return box;
				}
			}
		}
	}


}
