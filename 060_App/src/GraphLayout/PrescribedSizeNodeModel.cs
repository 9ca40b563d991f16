/*
 * Gives each flat node of an orthogonal representation a size and an offset on a grid finer than
 * the given spacing. Add makes two passes over the nodes. The first finds one common scale small
 * enough that the edges on each node side fit within the node's usable half-extent, then turns it
 * into an integer gridFactor. The second stores each node's size in spacing units and its offset
 * in grid units. The query methods read these maps, and Clear hands them back to the graph.
 */
using System;
using App.Geometry;
using System.Runtime.CompilerServices;
using GraphAlgorithms;
using App.Maps;
using Algorithms;

namespace GraphLayout
{
	internal class PrescribedSizeNodeModel : IItemCollection
	{
		private OrthogonalRepresentation representation;

		private IMutableStore flatNodes;

		private IMutableStore sizes;

		private IMutableStore offsets;

		/// <summary>
		/// Number of grid steps per spacing unit, computed in Add and returned by GetLoad.
		/// </summary>
		private int gridFactor;

		private int spacing;

		public PrescribedSizeNodeModel(int gridSpacing)
		{
			spacing = gridSpacing;
		}

		[SpecialName]
		public virtual void Add(OrthogonalRepresentation orthogonalRepresentation)
		{
			Logger.TraceLine(this, "Prescribed size model !");
			representation = orthogonalRepresentation;
			LayoutGraph graph = (LayoutGraph)orthogonalRepresentation.Graph();
			flatNodes = graph.CreateNodeMap();
			sizes = graph.CreateNodeMap();
			offsets = graph.CreateNodeMap();
			// The scale starts at the spacing and only shrinks, so with no flat nodes it stays at
			// the spacing.
			double scale = (double)spacing;
			ITypedAccessor borders = graph.GetDataProvider(CompactionPhase.BorderDpKey);
			ITypedAccessor margins = graph.GetDataProvider(SpacingRouter.MinDistKey);
			INodeCursor nodes = graph.GetNodeCursor();
			while (nodes.IsValid)
			{
				Vertex node = nodes.Node;
				if (orthogonalRepresentation.IsFlat(node))
				{
					flatNodes.SetBool(node, true);
					int[][] edgeKinds = orthogonalRepresentation.CountEdgeKinds(node);
					int[] sideCounts = new int[4];
					// For each side the three counts from CountEdgeKinds are combined. Equal first
					// and third counts give that count; otherwise the larger one minus (1 - middle
					// count) is used, never below 0. For example, counts 3, 0, 1 give 3 - 1 = 2.
					for (int i = 0; i < 4; i++)
					{
						int first = edgeKinds[i][0];
						int last = edgeKinds[i][2];
						if (first != last)
						{
							int larger = ((first >= last) ? first : last);
							sideCounts[i] = Math.Max(0, larger - (1 - edgeKinds[i][1]));
						}
						else
						{
							sideCounts[i] = first;
						}
					}
					int border = 0;
					if (borders != null)
					{
						border = borders.GetIntValue(node);
					}
					int top = 0;
					int bottom = 0;
					int right = 0;
					int left = 0;
					if (margins != null)
					{
						SpacingRouter.NodeMargins nodeMargins = (SpacingRouter.NodeMargins)margins.GetValue(node);
						if (nodeMargins != null)
						{
							top = nodeMargins.TopMargin();
							bottom = nodeMargins.BottomMargin();
							right = nodeMargins.RightMargin();
							left = nodeMargins.LeftMargin();
						}
					}
					int verticalCount = ((sideCounts[1] > sideCounts[3]) ? sideCounts[1] : sideCounts[3]);
					int horizontalCount = ((sideCounts[0] > sideCounts[2]) ? sideCounts[0] : sideCounts[2]);
					double halfWidth = ((double)graph.GetWidth(node) - (double)right - (double)left) / 2.0;
					double halfHeight = ((double)graph.GetHeight(node) - (double)top - (double)bottom) / 2.0;
					// The border is clamped to the smaller margin-reduced half-extent, so
					// subtracting it below never makes either half-extent negative.
					if ((double)border > Math.Min(halfWidth, halfHeight))
					{
						border = (int)Math.Floor(Math.Min(halfWidth, halfHeight));
					}
					halfWidth -= (double)border;
					halfHeight -= (double)border;
					// int.MaxValue as a double, so a direction with no edges never lowers the
					// scale.
					double horizontalScale = 2147483647.0;
					double verticalScale = 2147483647.0;
					// The scale is the room per edge. For example, a usable half-height of 30 with
					// 4 edges on the busier vertical side allows 7.5.
					if (verticalCount > 0)
					{
						verticalScale = halfHeight / (double)verticalCount;
					}
					if (verticalScale < scale)
					{
						scale = verticalScale;
					}
					if (horizontalCount > 0)
					{
						horizontalScale = halfWidth / (double)horizontalCount;
					}
					if (horizontalScale < scale)
					{
						scale = horizontalScale;
					}
				}
				else
				{
					flatNodes.SetBool(node, false);
				}
				nodes.Advance();
			}
			// A zero scale is replaced by 1 before it is normalized.
			if (scale == 0.0)
			{
				scale = 1.0;
			}
			// Scales above 1 round down to an integer and smaller ones to a unit fraction 1/n. For
			// example, 7.5 becomes 7 and 0.4 becomes 1/3.
			if (scale > 1.0)
			{
				scale = Math.Floor(scale);
			}
			else
			{
				scale = 1.0 / Math.Ceiling(1.0 / scale);
			}
			// gridFactor is the number of grid steps covering one spacing, and the scale is
			// recomputed from it. With spacing 20 and scale 7, gridFactor is 3 and the scale
			// becomes 20/3.
			gridFactor = (int)Math.Ceiling((double)spacing / scale);
			scale = (double)spacing / (double)gridFactor;
			INodeCursor sizedNodes = graph.GetNodeCursor();
			while (sizedNodes.IsValid)
			{
				Vertex node = sizedNodes.Node;
				if (orthogonalRepresentation.IsFlat(node))
				{
					int border = 0;
					if (borders != null)
					{
						border = borders.GetIntValue(node);
					}
					int top = 0;
					int bottom = 0;
					int right = 0;
					int left = 0;
					if (margins != null)
					{
						SpacingRouter.NodeMargins nodeMargins = (SpacingRouter.NodeMargins)margins.GetValue(node);
						if (nodeMargins != null)
						{
							top = nodeMargins.TopMargin();
							bottom = nodeMargins.BottomMargin();
							right = nodeMargins.RightMargin();
							left = nodeMargins.LeftMargin();
						}
					}
					// This pass starts from the full half-extents. Each half is rounded up to
					// whole spacing units and doubled, so columns and rows are always even and the
					// division by 2 below is exact.
					double halfWidth = graph.GetWidth(node) / 2.0;
					double halfHeight = graph.GetHeight(node) / 2.0;
					int columns = (int)Math.Ceiling(halfWidth / (double)spacing) * 2;
					int rows = (int)Math.Ceiling(halfHeight / (double)spacing) * 2;
					if ((double)border > Math.Min((2.0 * halfWidth - (double)right - (double)left) / 2.0, (2.0 * halfHeight - (double)top - (double)bottom) / 2.0))
					{
						border = (int)Math.Floor(Math.Min((2.0 * halfWidth - (double)right - (double)left) / 2.0, (2.0 * halfHeight - (double)top - (double)bottom) / 2.0));
					}
					// Offset in grid units from the rounded-up box's edge to the border inset.
					// With width 50, spacing 20, gridFactor 2 (scale 10) and border 5: columns is
					// 4, half the box is 4 grid units, (25 - 5) / 10 floors to 2, so offsetX is 2.
					int offsetX = (int)((double)(columns * gridFactor / 2) - Math.Floor((halfWidth - (double)border) / scale));
					int offsetY = (int)((double)(rows * gridFactor / 2) - Math.Floor((halfHeight - (double)border) / scale));
					offsets.SetObject(node, new Extent(offsetX, offsetY));
					sizes.SetObject(node, new Extent(columns, rows));
				}
				sizedNodes.Advance();
			}
		}

		[SpecialName]
		public virtual bool IsEmpty()
		{
			return false;
		}

		public virtual int Degree(Vertex node)
		{
			// Degree and Rank return the stored x and y offsets, and IndexOf and CountOf return
			// the column and row counts. Only flat nodes have entries in these maps.
			return (int)((Extent)offsets.GetValue(node)).Width;
		}

		public virtual int Rank(Vertex node)
		{
			return (int)((Extent)offsets.GetValue(node)).Height;
		}

		public virtual bool Contains(Vertex node)
		{
			return flatNodes.GetBoolValue(node);
		}

		public virtual int IndexOf(Vertex node)
		{
			return (int)((Extent)sizes.GetValue(node)).Width;
		}

		public virtual int CountOf(Vertex node)
		{
			return (int)((Extent)sizes.GetValue(node)).Height;
		}

		public virtual bool ContainsAny(Vertex node)
		{
			return Contains(node);
		}

		[SpecialName]
		public virtual double GetLoad()
		{
			return (double)gridFactor;
		}

		[SpecialName]
		public virtual int GetSize()
		{
			return 1;
		}

		public virtual bool IsFull()
		{
			return true;
		}

		/// <summary>
		/// Hands the three maps created in Add back to the graph, so Add must have run first.
		/// </summary>
		public virtual void Clear()
		{
			representation.Graph().RegisterNodeMap(flatNodes);
			representation.Graph().RegisterNodeMap(sizes);
			representation.Graph().RegisterNodeMap(offsets);
		}
	}
}
