/*
 * Lays out a tree so that each subtree shows its children either side by side in a row or stacked
 * in a column; the choice is made per node from the data provider under SubtreeOrientationKey.
 * ApplyLayout rejects graphs that are not trees and finds a root. It then runs two recursive
 * passes, and they must run in this order. The Place methods work bottom-up and store each
 * subtree's bounding size in a node map of SubtreeInfo. The Arrange methods then work top-down,
 * positioning children relative to their already placed parent and using those stored sizes to
 * space siblings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GraphLayout;
using Collections;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;

namespace TreeLayout
{
	internal class HVTreeLayouter : CanonicalMultiStageLayouter
	{
		/// <summary>
		/// Bounding size of a node plus all of its placed descendants, computed by a Place method
		/// and read by the parent's Arrange method to advance past the child.
		/// </summary>
		internal class SubtreeInfo
		{
			internal double width;

			internal double height;

			internal double offsetX;

			internal double offsetY;
		}

		/// <summary>
		/// Key of an optional node data provider; a node counts as vertical only when this provider
		/// returns VerticalSubtreeKey for it.
		/// </summary>
		public static readonly object SubtreeOrientationKey = "y.layout.tree.HVTreeLayouter.SUBTREE_ORIENTATION";

		public static readonly object HorizontalSubtreeKey = "y.layout.tree.HVTreeLayouter.HORIZONTAL_SUBTREE";

		public static readonly object VerticalSubtreeKey = "y.layout.tree.HVTreeLayouter.VERTICAL_SUBTREE";

		/// <summary>
		/// Used both when sizes are computed and when positions are set, so a value changed between
		/// the two passes would make stored sizes disagree with actual spacing.
		/// </summary>
		private double horizontalSpace = 10.0;

		private double verticalSpace = 10.0;

		/// <summary>
		/// Created fresh in every ApplyLayout call and holds one SubtreeInfo per node that a Place
		/// method handled.
		/// </summary>
		private IMutableStore subtreeInfoMap;

		private TreeRootFinder rootFinder;

		protected LayoutGraph graph;

		private IComparer comparator;

		public virtual double HorizontalSpace
		{
			get
			{
				return this.horizontalSpace;
			}
			set
			{
				this.horizontalSpace = value;
			}
		}

		public virtual double VerticalSpace
		{
			get
			{
				return this.verticalSpace;
			}
			set
			{
				this.verticalSpace = value;
			}
		}

		public override void ApplyLayout(LayoutGraph layoutGraph)
		{
			if (!TreeAlgorithms.IsTreeByTraversal(layoutGraph))
			{
				throw new zaldaNia.yFiles.Algorithms.InvalidGraphStructureException("Graph is not a tree");
			}
			LayoutUtilities.ResetAllEdgeRoutes(layoutGraph);
			// Stored in a field because the orientation checks and the Place and Arrange methods
			// read the graph without taking it as a parameter.
			this.graph = layoutGraph;
			EdgeList2 treeEdges = TreeAlgorithms.GetTreeEdges(layoutGraph);
			this.rootFinder = new TreeRootFinder(layoutGraph);
			Vertex rootNode = this.rootFinder.GetRoot();
			this.subtreeInfoMap = layoutGraph.CreateNodeMap();
			// Every size must exist before any positioning starts, because Arrange reads the
			// children's SubtreeInfo to space them; the root keeps its current location and
			// everything else is placed relative to it.
			this.PlaceSubtrees(rootNode);
			this.ArrangeSubtree(rootNode);
			layoutGraph.RegisterNodeMap(this.subtreeInfoMap);
			// Drains the list taken before layout, so every tree edge turned toward the leaves gets
			// its path, then itself, reversed back exactly once.
			while (!treeEdges.Empty)
			{
				Edge edge = (Edge)treeEdges.PopFirst();
				LayoutUtilities.ReverseEdgePath(layoutGraph.GetEdgeLayout(edge));
				layoutGraph.ReverseEdge(edge);
			}
		}

		public override bool CanApplyLayout(LayoutGraph layoutGraph)
		{
			return TreeAlgorithms.IsTreeByTraversal(layoutGraph);
		}

		protected virtual bool IsVerticalSubtree(Vertex node)
		{
			// The == here compares object references, so the provider must return the exact key
			// objects exposed by this class, not merely equal values.
			ITypedAccessor orientations = this.graph.GetDataProvider(HVTreeLayouter.SubtreeOrientationKey);
			return orientations != null && orientations.GetValue(node) == HVTreeLayouter.VerticalSubtreeKey;
		}

		protected virtual bool IsHorizontalSubtree(Vertex node)
		{
			ITypedAccessor orientations = this.graph.GetDataProvider(HVTreeLayouter.SubtreeOrientationKey);
			// Without a provider every node counts as horizontal; with one, a node whose value
			// matches neither key is neither, and the dispatchers below then do nothing for it.
			return orientations == null || orientations.GetValue(node) == HVTreeLayouter.HorizontalSubtreeKey;
		}

		internal virtual void ArrangeSubtree(Vertex node)
		{
			// A vertical node gets ArrangeHorizontalChildren, which stacks its children one below
			// another; a horizontal node gets ArrangeVerticalChildren, which lines them up in a
			// row.
			if (this.IsVerticalSubtree(node))
			{
				this.ArrangeHorizontalChildren(node);
			}
			else if (this.IsHorizontalSubtree(node))
			{
				this.ArrangeVerticalChildren(node);
			}
		}

		internal virtual void PlaceSubtrees(Vertex node)
		{
			// Uses the same pairing as ArrangeSubtree, so the size computed for a node matches how
			// its children are later positioned.
			if (this.IsVerticalSubtree(node))
			{
				this.PlaceHorizontalSubtree(node);
			}
			else if (this.IsHorizontalSubtree(node))
			{
				this.PlaceVerticalSubtree(node);
			}
		}

		/// <summary>
		/// Sizes a node whose children sit in a row below and to the right of it. Example: a 30x20
		/// node with children of widths 40 and 50, heights 20 and 60, and both spacings 10 gets
		/// width 30+(40+10)+(50+10)=140 and height 20+10+60=90.
		/// </summary>
		internal virtual void PlaceVerticalSubtree(Vertex node)
		{
			SubtreeInfo info = new SubtreeInfo();
			info.width = this.graph.GetWidth(node);
			info.height = this.graph.GetHeight(node);
			this.subtreeInfoMap.SetObject(node, info);
			if (!this.rootFinder.IsLeaf(node))
			{
				double maxHeight = 0.0;
				double totalWidth = 0.0;
				INodeCursor cursor = this.GetChildren(node);
				while (cursor.IsValid)
				{
					Vertex child = cursor.Node;
					// The recursive call must store the child's SubtreeInfo before it is read on
					// the next line.
					this.PlaceSubtrees(child);
					SubtreeInfo childInfo = (SubtreeInfo)this.subtreeInfoMap.GetValue(child);
					maxHeight = Math.Max(maxHeight, childInfo.height);
					// Each child adds its own gap, matching Arrange, which starts the first child
					// one gap right of the parent.
					totalWidth += childInfo.width + this.horizontalSpace;
					cursor.Advance();
				}
				info.height = info.height + this.verticalSpace + maxHeight;
				info.width += totalWidth;
			}
		}

		/// <summary>
		/// Sizes a node whose children form a column to its right. Width is the node width plus one
		/// gap plus the widest child; height is the node height plus, per child, its height and one
		/// gap, since Arrange starts the first child one gap below the parent.
		/// </summary>
		internal virtual void PlaceHorizontalSubtree(Vertex node)
		{
			SubtreeInfo info = new SubtreeInfo();
			info.width = this.graph.GetWidth(node);
			info.height = this.graph.GetHeight(node);
			this.subtreeInfoMap.SetObject(node, info);
			if (!this.rootFinder.IsLeaf(node))
			{
				double maxWidth = 0.0;
				double totalHeight = 0.0;
				INodeCursor cursor = this.GetChildren(node);
				while (cursor.IsValid)
				{
					Vertex child = cursor.Node;
					this.PlaceSubtrees(child);
					SubtreeInfo childInfo = (SubtreeInfo)this.subtreeInfoMap.GetValue(child);
					maxWidth = Math.Max(maxWidth, childInfo.width);
					totalHeight += childInfo.height + this.verticalSpace;
					cursor.Advance();
				}
				info.width = info.width + this.horizontalSpace + maxWidth;
				info.height += totalHeight;
			}
		}

		/// <summary>
		/// When a Comparator is set, the node's outgoing edges are sorted with it before their
		/// targets are enumerated, so Place visits children in comparator order; without one the
		/// current edge order is used.
		/// </summary>
		protected virtual INodeCursor GetChildren(Vertex node)
		{
			if (this.comparator != null)
			{
				node.SortOutEdges(this.comparator);
			}
			return node.EnumerateOutTargetNodes();
		}

		public virtual IComparer Comparator
		{
			get
			{
				return this.comparator;
			}
			set
			{
				this.comparator = value;
			}
		}

		/// <summary>
		/// Stacks the children downward, starting one gap right of and below the parent. Example:
		/// parent at (0,0) sized 30x20 with spacing 10 puts the first child at (40,30); a 20-high
		/// first child puts the next at y 60.
		/// </summary>
		internal virtual void ArrangeHorizontalChildren(Vertex node)
		{
			SubtreeInfo info = (SubtreeInfo)this.subtreeInfoMap.GetValue(node);
			double y = this.graph.GetY(node) + this.graph.GetHeight(node) + this.verticalSpace;
			double x = this.graph.GetX(node) + this.graph.GetWidth(node) + this.horizontalSpace;
			IEdgeCursor cursor = node.EnumerateInEdgeList();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				Vertex target = edge.Target;
				SubtreeInfo childInfo = (SubtreeInfo)this.subtreeInfoMap.GetValue(target);
				// The child is moved before recursing, because the recursive call positions
				// grandchildren from the child's new coordinates.
				this.graph.SetLocation(target, x, y);
				y += childInfo.height + this.verticalSpace;
				this.ArrangeSubtree(target);
				IPathLayout path = this.graph.GetEdgeLayout(edge);
				path.ClearPoints();
				// The single bend gives an L-shaped route: down from the parent's center, then
				// across to the child's center height.
				path.AddPoint(this.graph.GetCenterX(node), this.graph.GetCenterY(target));
				cursor.Advance();
			}
		}

		/// <summary>
		/// Lines the children up in a row, starting one gap right of and below the parent, and
		/// advances x by each child's stored subtree width plus a gap.
		/// </summary>
		internal virtual void ArrangeVerticalChildren(Vertex node)
		{
			SubtreeInfo info = (SubtreeInfo)this.subtreeInfoMap.GetValue(node);
			double y = this.graph.GetY(node) + this.graph.GetHeight(node) + this.verticalSpace;
			double x = this.graph.GetX(node) + this.graph.GetWidth(node) + this.horizontalSpace;
			IEdgeCursor cursor = node.EnumerateInEdgeList();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				Vertex target = edge.Target;
				SubtreeInfo childInfo = (SubtreeInfo)this.subtreeInfoMap.GetValue(target);
				this.graph.SetLocation(target, x, y);
				x += childInfo.width + this.horizontalSpace;
				this.ArrangeSubtree(target);
				IPathLayout path = this.graph.GetEdgeLayout(edge);
				path.ClearPoints();
				// The bend at the child's center X and the parent's center Y gives an L-shaped
				// route: across from the parent, then down into the child.
				path.AddPoint(this.graph.GetCenterX(target), this.graph.GetCenterY(node));
				cursor.Advance();
			}
		}
	}
}
