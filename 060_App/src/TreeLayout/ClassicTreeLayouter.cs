using System;
using System.Collections;
using System.Collections.Generic;
using App.Geometry;
using App.Maps;
using GraphAlgorithms;

namespace TreeLayout
{
	/// <summary>
	/// The classic tree layouter TreeLayouter2 runs for its default settings (top to bottom, no
	/// labels, no groups, default alignments). It was in no file: written from its caller.
	/// Each node's children stand side by side one layer below it, in the comparator's order of
	/// their in-edges, their subtrees MinimalNodeDistance apart; the node is centered over them.
	/// Each layer is as high as its highest node, and nodes are centered in it. Layout style 0
	/// draws straight edges, 1 orthogonal ones through a bus at TreeLayouter2.DefaultBusAlignment
	/// of the gap below the parent's layer. Port style 0 joins the nodes' centers, 1 the parent's
	/// bottom center to the child's top center, 2 spreads a parent's ports along its bottom side.
	/// Trees of a forest stand side by side.
	/// </summary>
	internal class ClassicTreeLayouter
	{
		private IComparer comparator;

		private int layoutStyle;

		private int portStyle;

		private double minimalNodeDistance = 20.0;

		private double minimalLayerDistance = 40.0;

		private LayoutGraph graph;

		private readonly Dictionary<Vertex, double> subtreeWidths = new Dictionary<Vertex, double>();

		private readonly List<double> layerHeights = new List<double>();

		private readonly List<double> layerTops = new List<double>();

		public virtual IComparer Comparator
		{
			set { this.comparator = value; }
		}

		public virtual int LayoutStyle
		{
			set { this.layoutStyle = value; }
		}

		public virtual int PortStyle
		{
			set { this.portStyle = value; }
		}

		public virtual double MinimalNodeDistance
		{
			set { this.minimalNodeDistance = value; }
		}

		public virtual double MinimalLayerDistance
		{
			set { this.minimalLayerDistance = value; }
		}

		public virtual void ApplyLayout(LayoutGraph graph)
		{
			this.graph = graph;
			this.subtreeWidths.Clear();
			this.layerHeights.Clear();
			this.layerTops.Clear();
			List<Vertex> roots = new List<Vertex>();
			for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				if (cursor.Node.InDegree == 0)
				{
					roots.Add(cursor.Node);
				}
			}
			foreach (Vertex root in roots)
			{
				this.Measure(root, 0);
			}
			double top = 0.0;
			foreach (double height in this.layerHeights)
			{
				this.layerTops.Add(top);
				top += height + this.minimalLayerDistance;
			}
			double left = 0.0;
			foreach (Vertex root in roots)
			{
				this.Place(root, 0, left);
				left += this.subtreeWidths[root] + this.minimalNodeDistance;
			}
			foreach (Vertex root in roots)
			{
				this.RouteEdges(root, 0);
			}
			this.graph = null;
		}

		private List<Edge> GetChildEdges(Vertex node)
		{
			List<Edge> edges = new List<Edge>();
			for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				edges.Add(edge);
			}
			if (this.comparator != null)
			{
				Edge[] sorted = edges.ToArray();
				Array.Sort(sorted, this.comparator);
				return new List<Edge>(sorted);
			}
			return edges;
		}

		private double Measure(Vertex node, int depth)
		{
			if (this.layerHeights.Count <= depth)
			{
				this.layerHeights.Add(0.0);
			}
			this.layerHeights[depth] = Math.Max(this.layerHeights[depth], this.graph.GetHeight(node));
			double childrenWidth = 0.0;
			foreach (Edge edge in this.GetChildEdges(node))
			{
				if (childrenWidth > 0.0)
				{
					childrenWidth += this.minimalNodeDistance;
				}
				childrenWidth += this.Measure(edge.Target, depth + 1);
			}
			double width = Math.Max(this.graph.GetWidth(node), childrenWidth);
			this.subtreeWidths[node] = width;
			return width;
		}

		private void Place(Vertex node, int depth, double left)
		{
			double width = this.subtreeWidths[node];
			double height = this.graph.GetHeight(node);
			double centerY = this.layerTops[depth] + this.layerHeights[depth] / 2.0;
			this.graph.SetCenter(node, left + width / 2.0, centerY);
			List<Edge> children = this.GetChildEdges(node);
			double childrenWidth = 0.0;
			foreach (Edge edge in children)
			{
				childrenWidth += this.subtreeWidths[edge.Target];
			}
			childrenWidth += Math.Max(0, children.Count - 1) * this.minimalNodeDistance;
			double x = left + (width - childrenWidth) / 2.0;
			foreach (Edge edge in children)
			{
				this.Place(edge.Target, depth + 1, x);
				x += this.subtreeWidths[edge.Target] + this.minimalNodeDistance;
			}
		}

		private void RouteEdges(Vertex node, int depth)
		{
			List<Edge> children = this.GetChildEdges(node);
			double width = this.graph.GetWidth(node);
			double height = this.graph.GetHeight(node);
			double busY = this.layerTops[depth] + this.layerHeights[depth] + this.minimalLayerDistance * TreeLayouter2.DefaultBusAlignment;
			for (int i = 0; i < children.Count; i++)
			{
				Edge edge = children[i];
				Vertex child = edge.Target;
				Point2 source;
				Point2 target;
				switch (this.portStyle)
				{
				case 1:
					source = new Point2(0.0, height / 2.0);
					target = new Point2(0.0, -this.graph.GetHeight(child) / 2.0);
					break;
				case 2:
					source = new Point2(-width / 2.0 + width * (i + 1) / (children.Count + 1), height / 2.0);
					target = new Point2(0.0, -this.graph.GetHeight(child) / 2.0);
					break;
				default:
					source = new Point2(0.0, 0.0);
					target = new Point2(0.0, 0.0);
					break;
				}
				this.graph.SetSourcePointRel(edge, source);
				this.graph.SetTargetPointRel(edge, target);
				IPathLayout path = this.graph.GetEdgeLayout(edge);
				path.ClearPoints();
				if (this.layoutStyle == 1)
				{
					double sourceX = this.graph.GetCenterX(node) + source.XCoord;
					double targetX = this.graph.GetCenterX(child) + target.XCoord;
					if (sourceX != targetX)
					{
						path.AddPoint(sourceX, busY);
						path.AddPoint(targetX, busY);
					}
				}
				this.RouteEdges(child, depth + 1);
			}
		}
	}
}
