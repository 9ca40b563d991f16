/*
 * Keeps layouts and labels for arbitrary node and edge objects in three hash maps and derives
 * integer bounds covering them. Node and edge labels share one map, so a node and an edge that are
 * the same object would overwrite each other's label array. Each getter casts whatever its map
 * returns for the key.
 */
namespace App.Maps
{
	using GraphLayout;
	using Collections;
	using App.Geometry;
	using global::Geometry;
	using System;
	using zaldaNia.yFiles.Util;

	internal class LayoutDataStore : ILabelLayoutHost
	{
		internal IMap nodeLayouts;
		internal IMap edgeLayouts;
		internal IMap labelLayouts;

		public LayoutDataStore()
		{
			nodeLayouts = new HashMap();
			edgeLayouts = new HashMap();
			labelLayouts = new HashMap();
		}

		public virtual void SetNodeLayout(object node, IRectangle layout)
		{
			nodeLayouts.Put(node, layout);
		}

		public virtual void SetEdgeLayout(object edge, IPathLayout layout)
		{
			edgeLayouts.Put(edge, layout);
		}

		public virtual IPathLayout GetEdgeLayout(object edge)
		{
			return (IPathLayout) edgeLayouts.Get(edge);
		}

		public virtual IRectangle GetNodeLayout(object node)
		{
			return (IRectangle) nodeLayouts.Get(node);
		}

		public virtual void SetNodeLabels(object node, ILabelHolder[] labels)
		{
			labelLayouts.Put(node, labels);
		}

		public virtual ILabelHolder[] GetNodeLabels(object node)
		{
			return (ILabelHolder[]) labelLayouts.Get(node);
		}

		public virtual void SetEdgeLabels(object edge, IEdgeLabelHolder[] labels)
		{
			labelLayouts.Put(edge, labels);
		}

		public virtual IEdgeLabelHolder[] GetEdgeLabels(object edge)
		{
			return (IEdgeLabelHolder[]) labelLayouts.Get(edge);
		}

		/// <summary>
		/// The bounds cover every stored node rectangle and every edge bend point; the source and
		/// target points of edges are not read. Example: one node at (1.5, 2.2) sized 3 by 4 gives
		/// min (1.5, 2.2) and max (4.5, 6.2), rounded outwards to (1, 2) and (5, 7), so the result
		/// is (1, 2, 4, 5).
		/// </summary>
		public virtual GraphBounds GetBounds()
		{
			double minX = double.MaxValue;
			double minY = double.MaxValue;
			double maxX = double.MinValue;
			double maxY = double.MinValue;
			IObjectIterator nodeIterator = nodeLayouts.GetEntries().GetIterator();
			while (nodeIterator.HasNext)
			{
				// A node reaches the maximum through its far corner, while each edge point below
				// only extends the box to the point itself.
				IRectangle current = (IRectangle) nodeIterator.Next();
				double x = current.X;
				double y = current.Y;
				double width = current.Width;
				double height = current.Height;
				minX = Math.Min(x, minX);
				minY = Math.Min(y, minY);
				maxX = Math.Max(x + width, maxX);
				maxY = Math.Max(y + height, maxY);
			}
			IObjectIterator edgeIterator = edgeLayouts.GetEntries().GetIterator();
			while (edgeIterator.HasNext)
			{
				IPathLayout current2 = (IPathLayout) edgeIterator.Next();
				for (int i = 0; i < current2.GetPointCount(); i++)
				{
					Point2 point = current2.GetPoint(i);
					minX = Math.Min(point.X, minX);
					minY = Math.Min(point.Y, minY);
					maxX = Math.Max(point.X, maxX);
					maxY = Math.Max(point.Y, maxY);
				}
			}
			// The literal equals double.MaxValue, so minX and minY still holding it means no node
			// and no bend point was seen; width and height are then reported as -1.
			if (minX == 1.7976931348623157E+308 && minY == 1.7976931348623157E+308)
			{
				return new GraphBounds(0, 0, -1, -1);
			}
			// Flooring the minimum and taking the ceiling of the maximum before the integer casts
			// keeps every fractional coordinate inside the returned box.
			minX = Math.Floor(minX);
			minY = Math.Floor(minY);
			maxX = Math.Ceiling(maxX);
			maxY = Math.Ceiling(maxY);
			return new GraphBounds((int) minX, (int) minY, (int) (maxX - minX), (int) (maxY - minY));
		}
	}
}
