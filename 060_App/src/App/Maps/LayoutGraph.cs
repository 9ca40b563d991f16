namespace App.Maps
{
	using GraphLayout;
	using GraphAlgorithms;
	using System;
	using global::Geometry;
	using App.Geometry;
	using Algorithms;
	using Collections;
	using zaldaNia.yFiles.Util;

	/// <summary>
	/// Graph2 whose nodes and edges carry a layout: node rectangles, edge paths and labels.
	/// </summary>
	internal abstract class LayoutGraph : Graph2, ILabelLayoutHost
	{
		protected LayoutGraph()
		{
		}

		protected LayoutGraph(LayoutGraph graph, GraphAlgorithms.ICursor nodeSubset)
			: base(graph, nodeSubset)
		{
		}

		public abstract IRectangle GetNodeLayout(Vertex node);

		public abstract IPathLayout GetEdgeLayout(Edge edge);

		public abstract ILabelHolder[] GetNodeLabels(Vertex node);

		public abstract IEdgeLabelHolder[] GetEdgeLabels(Edge edge);

		public abstract Vertex GetNodeOfLabel(ILabelHolder label);

		public abstract Edge GetEdgeOfLabel(IEdgeLabelHolder label);

		/// <summary>
		/// The box around every node and every edge point, rounded outward to whole units; an
		/// empty graph gives width and height -1.
		/// </summary>
		public virtual GraphBounds GetBounds()
		{
			double minX = double.MaxValue;
			double minY = double.MaxValue;
			double maxX = double.MinValue;
			double maxY = double.MinValue;
			foreach (Vertex node in Nodes)
			{
				IRectangle layout = GetNodeLayout(node);
				minX = Math.Min(layout.X, minX);
				minY = Math.Min(layout.Y, minY);
				maxX = Math.Max(layout.X + layout.Width, maxX);
				maxY = Math.Max(layout.Y + layout.Height, maxY);
			}
			foreach (Edge edge in Edges)
			{
				IPathLayout path = GetEdgeLayout(edge);
				for (int i = 0; i < path.GetPointCount(); i++)
				{
					Point2 point = path.GetPoint(i);
					minX = Math.Min(point.X, minX);
					minY = Math.Min(point.Y, minY);
					maxX = Math.Max(point.X, maxX);
					maxY = Math.Max(point.Y, maxY);
				}
			}
			if (minX == double.MaxValue && minY == double.MaxValue)
			{
				return new GraphBounds(0, 0, -1, -1);
			}
			minX = Math.Floor(minX);
			minY = Math.Floor(minY);
			return new GraphBounds((int)minX, (int)minY, (int)(Math.Ceiling(maxX) - minX), (int)(Math.Ceiling(maxY) - minY));
		}

		public virtual double GetCenterX(Vertex node)
		{
			IRectangle layout = GetNodeLayout(node);
			return layout.X + layout.Width / 2.0;
		}

		public virtual double GetCenterY(Vertex node)
		{
			IRectangle layout = GetNodeLayout(node);
			return layout.Y + layout.Height / 2.0;
		}

		public virtual Point2 GetCenter(Vertex node)
		{
			return new Point2(GetCenterX(node), GetCenterY(node));
		}

		public virtual double GetX(Vertex node)
		{
			return GetNodeLayout(node).X;
		}

		public virtual double GetY(Vertex node)
		{
			return GetNodeLayout(node).Y;
		}

		public virtual Point2 GetLocation(Vertex node)
		{
			IRectangle layout = GetNodeLayout(node);
			return new Point2(layout.X, layout.Y);
		}

		public virtual double GetWidth(Vertex node)
		{
			return GetNodeLayout(node).Width;
		}

		public virtual double GetHeight(Vertex node)
		{
			return GetNodeLayout(node).Height;
		}

		public virtual Extent GetSize(Vertex node)
		{
			IRectangle layout = GetNodeLayout(node);
			return new Extent(layout.Width, layout.Height);
		}

		public virtual Rectangle2 GetRectangle(Vertex node)
		{
			IRectangle layout = GetNodeLayout(node);
			return new Rectangle2(layout.X, layout.Y, layout.Width, layout.Height);
		}

		public virtual void SetCenter(Vertex node, Point2 center)
		{
			SetCenter(node, center.XCoord, center.YCoord);
		}

		public virtual void SetCenter(Vertex node, double x, double y)
		{
			IRectangle layout = GetNodeLayout(node);
			layout.SetLocation(x - layout.Width / 2.0, y - layout.Height / 2.0);
		}

		/// <summary>
		/// The upper left corner stays where it is.
		/// </summary>
		public virtual void SetSize(Vertex node, double width, double height)
		{
			GetNodeLayout(node).SetSize(width, height);
		}

		public virtual void SetSize(Vertex node, Extent size)
		{
			SetSize(node, size.Width, size.Height);
		}

		public virtual void SetLocation(Vertex node, double x, double y)
		{
			GetNodeLayout(node).SetLocation(x, y);
		}

		public virtual void SetLocation(Vertex node, Point2 location)
		{
			SetLocation(node, location.XCoord, location.YCoord);
		}

		/// <summary>
		/// The bends of the edge, without its end points.
		/// </summary>
		public virtual PointPath GetPoints(Edge edge)
		{
			return new PointPath(GetPointList(edge));
		}

		public virtual ObjectLinkedList GetPointList(Edge edge)
		{
			IPathLayout path = GetEdgeLayout(edge);
			ObjectLinkedList points = new ObjectLinkedList();
			for (int i = 0; i < path.GetPointCount(); i++)
			{
				points.Add(path.GetPoint(i));
			}
			return points;
		}

		/// <summary>
		/// The whole route of the edge: its absolute source point, the bends and its absolute
		/// target point.
		/// </summary>
		public virtual PointPath GetPath(Edge edge)
		{
			return new PointPath(GetPathList(edge));
		}

		public virtual ObjectLinkedList GetPathList(Edge edge)
		{
			ObjectLinkedList points = GetPointList(edge);
			points.AddFirst(GetSourcePointAbs(edge));
			points.Add(GetTargetPointAbs(edge));
			return points;
		}

		/// <summary>
		/// Takes a whole route: the first and last points become the absolute end points, the
		/// others the bends.
		/// </summary>
		public virtual void SetPath(Edge edge, ObjectLinkedList points)
		{
			ObjectLinkedList bends = new ObjectLinkedList(points.GetIterator());
			if (bends.Count < 2)
			{
				return;
			}
			SetSourcePointAbs(edge, (Point2)bends.First);
			SetTargetPointAbs(edge, (Point2)bends.Last);
			bends.PopFirst();
			bends.PopLast();
			SetPoints(edge, bends);
		}

		public virtual void SetPoints(Edge edge, PointPath bends)
		{
			SetPoints(edge, bends.Points);
		}

		public virtual void SetPoints(Edge edge, ObjectLinkedList bends)
		{
			IPathLayout path = GetEdgeLayout(edge);
			path.ClearPoints();
			IObjectIterator iterator = bends.GetIterator();
			while (iterator.HasNext)
			{
				Point2 point = (Point2)iterator.Next();
				path.AddPoint(point.XCoord, point.YCoord);
			}
		}

		/// <summary>
		/// The source point relative to the center of the source node.
		/// </summary>
		public virtual Point2 GetSourcePointRel(Edge edge)
		{
			return GetEdgeLayout(edge).SourcePoint;
		}

		public virtual Point2 GetTargetPointRel(Edge edge)
		{
			return GetEdgeLayout(edge).TargetPoint;
		}

		public virtual void SetSourcePointRel(Edge edge, Point2 point)
		{
			GetEdgeLayout(edge).SourcePoint = point;
		}

		public virtual void SetTargetPointRel(Edge edge, Point2 point)
		{
			GetEdgeLayout(edge).TargetPoint = point;
		}

		public virtual Point2 GetSourcePointAbs(Edge edge)
		{
			Point2 point = GetSourcePointRel(edge);
			return new Point2(point.XCoord + GetCenterX(edge.Source), point.YCoord + GetCenterY(edge.Source));
		}

		public virtual Point2 GetTargetPointAbs(Edge edge)
		{
			Point2 point = GetTargetPointRel(edge);
			return new Point2(point.XCoord + GetCenterX(edge.Target), point.YCoord + GetCenterY(edge.Target));
		}

		public virtual void SetSourcePointAbs(Edge edge, Point2 point)
		{
			SetSourcePointRel(edge, new Point2(point.XCoord - GetCenterX(edge.Source), point.YCoord - GetCenterY(edge.Source)));
		}

		public virtual void SetTargetPointAbs(Edge edge, Point2 point)
		{
			SetTargetPointRel(edge, new Point2(point.XCoord - GetCenterX(edge.Target), point.YCoord - GetCenterY(edge.Target)));
		}

		public virtual void SetPath(Edge edge, PointPath points)
		{
			SetPath(edge, points.Points);
		}

		public virtual void MoveBy(Vertex node, double dx, double dy)
		{
			IRectangle layout = GetNodeLayout(node);
			layout.SetLocation(layout.X + dx, layout.Y + dy);
		}

		IRectangle ILabelLayoutHost.GetNodeLayout(object node) => GetNodeLayout((Vertex)node);

		IPathLayout ILabelLayoutHost.GetEdgeLayout(object edge) => GetEdgeLayout((Edge)edge);

		ILabelHolder[] ILabelLayoutHost.GetNodeLabels(object node) => GetNodeLabels((Vertex)node);

		IEdgeLabelHolder[] ILabelLayoutHost.GetEdgeLabels(object edge) => GetEdgeLabels((Edge)edge);
	}
}
