/*
 * Splits a node's children into two halves so that each half can be placed by its own placer, and
 * aligns children against the parent's bounds. Splitter2.Apply adds two new nodes that copy the
 * root's size and position. It moves the first half of the root's out-edges onto one new node and
 * the rest onto the other, records one of the two stored placers for each in the given map, and
 * links the root to both. Reset moves the edges back and removes the new nodes. Compute lines up
 * each child of a node against the node's own bounds: leading children on the minimum side,
 * trailing children on the maximum side, centered on the other axis.
 */
using System;
using GraphLayout;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
namespace TreeLayout {
	internal class DualPlacer : TreeLayoutBase {
		/// <summary>
		/// 0 is also the value orientation starts with. In Compute, 0 aligns children along x and
		/// centers them in y; any other value swaps the two axes.
		/// </summary>
		public const sbyte DefaultOrientation = 0;
		/// <summary>
		/// These two placers are handed to the new nodes through placerMap by Splitter2.Apply.
		/// </summary>
		private readonly ILayoutStage upperLeftPlacer;
		private readonly ILayoutStage lowerRightPlacer;
		private sbyte orientation;
		public DualPlacer(TreeLayoutBase.OrientationMatrix modificationMatrix, ILayoutStage placerUpperLeft, ILayoutStage placerLowerRight)
			: base(modificationMatrix) {
			upperLeftPlacer = placerUpperLeft;
			lowerRightPlacer = placerLowerRight;
		}
		/// <summary>
		/// Each call gets a fresh Splitter2 bound to this placer, the graph and the root; it keeps
		/// the nodes it creates so that Reset can undo them.
		/// </summary>
		public override ILayoutContext CreateContext(GenericTreeLayouter layouter, LayoutGraph layoutGraph, Vertex node) {
			return new Splitter2(this, layoutGraph, node);
		}
		public override void Prepare(Vertex node, IBackingMap map) {
		}
		public override GenericTreeLayouter.SubtreeShape Compute(ITypedAccessor primaryAccessor, ITypedAccessor secondaryAccessor, LayoutGraph layoutGraph, Vertex node, LayerPlacement placement) {
			// A node without children needs no placement, so its shape from primaryAccessor is
			// returned as is.
			if (node.OutDegree == 0) {
				return (GenericTreeLayouter.SubtreeShape)primaryAccessor.GetValue(node);
			}
			// The base-class fields are set on every call, and nodeLayouts starts empty for each
			// node.
			nodeShapeMap = primaryAccessor;
			shapeMap = secondaryAccessor;
			graph = layoutGraph;
			nodeLayouts = new ObjectList();
			LayoutNodeWrapper nodeLayout = CreateNodeLayout(node);
			// The root's extents are read once, before any child is absorbed, so every child is
			// aligned to the root's own bounds whatever AbsorbShape does to nodeLayout.
			double minX = nodeLayout.GetMinX();
			double minY = nodeLayout.GetMinY();
			double maxX = nodeLayout.GetMaxX();
			double maxY = nodeLayout.GetMaxY();
			double centerX = nodeLayout.GetCenterX();
			double centerY = nodeLayout.GetCenterY();
			// Together the two lists cover every out-edge exactly once. With 5 children, leading
			// holds the first 2 and trailing holds the last 3, in reverse edge order.
			NodeList leading = GetLeadingChildren(node);
			NodeList trailing = GetTrailingChildren(node);
			for (int i = 0; i < leading.Count; i++) {
				Vertex child = (Vertex)leading.GetElementAt(i);
				LayoutNodeWrapper registered = CreateAndRegisterNodeLayout(child);
				LayoutNodeWrapper measured = CreateNodeLayout(child);
				if (orientation == 0) {
					// The offset is measured on a separate wrapper of the child and applied to the
					// registered one. Example: root minX 10 and child minX -5 give a shift of 15,
					// so the child's minimum edge lands on the root's.
					registered.ShiftX(0.0 - measured.GetMinX() + minX);
					registered.ShiftY(0.0 - measured.GetCenterY() + centerY);
				}
				else {
					registered.ShiftX(0.0 - measured.GetCenterX() + centerX);
					registered.ShiftY(0.0 - measured.GetMinY() + minY);
				}
				nodeLayout.AbsorbShape(registered);
			}
			for (int i = 0; i < trailing.Count; i++) {
				Vertex child = (Vertex)trailing.GetElementAt(i);
				LayoutNodeWrapper registered = CreateAndRegisterNodeLayout(child);
				LayoutNodeWrapper measured = CreateNodeLayout(child);
				if (orientation == 0) {
					// Trailing children line up their maximum edge with the root's: root maxX 80
					// and child maxX 30 give a shift of 50.
					registered.ShiftX(0.0 - measured.GetMaxX() + maxX);
					registered.ShiftY(0.0 - measured.GetCenterY() + centerY);
				}
				else {
					registered.ShiftX(0.0 - measured.GetCenterX() + centerX);
					registered.ShiftY(0.0 - measured.GetMaxY() + maxY);
				}
				nodeLayout.AbsorbShape(registered);
			}
			nodeLayout.Apply();
			return nodeLayout.GetOriginalShape();
		}
		protected virtual NodeList GetTrailingChildren(Vertex node) {
			NodeList children = new NodeList();
			// The trailing side takes the larger half when the count is odd: 5 children give 2
			// leading and 3 trailing.
			int leadingCount = node.OutDegree / 2;
			int trailingCount = node.OutDegree - leadingCount;
			int count = 0;
			// Walks backwards from the last out-edge, so trailing children come out last-first.
			for (Edge edge = node.LastOutEdge; edge != null; edge = edge.PrevOutEdge) {
				if (count >= trailingCount) {
					break;
				}
				children.Add(edge.Target);
				count++;
			}
			return children;
		}
		protected virtual NodeList GetLeadingChildren(Vertex node) {
			NodeList children = new NodeList();
			int leadingCount = node.OutDegree / 2;
			int count = 0;
			for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
				if (count >= leadingCount) {
					break;
				}
				children.Add(edge.Target);
				count++;
			}
			return children;
		}
		/// <summary>
		/// Both overrides throw ArgumentException whenever they are called; Compute above does not
		/// call them.
		/// </summary>
		protected override sbyte ComputeDirection(Vertex node) {
			throw new ArgumentException("Should not reach");
		}
		protected override LayoutNodeWrapper LayoutSubtree(Vertex node, sbyte side) {
			throw new ArgumentException("Should not reach");
		}
		/// <summary>
		/// Stored as sbyte; Compute only tests it against 0.
		/// </summary>
		public virtual LayoutOrientation Orientation {
			get {
				return (LayoutOrientation)orientation;
			}
			set {
				orientation = (sbyte)value;
			}
		}
		public virtual ILayoutStage PlacerLowerRight {
			get {
				return lowerRightPlacer;
			}
		}
		public virtual ILayoutStage PlacerUpperLeft {
			get {
				return upperLeftPlacer;
			}
		}
		private class Splitter2 : ILayoutContext {
			private LayoutGraph layoutGraph;
			private Vertex root;
			private Vertex upperLeftNode;
			private Vertex lowerRightNode;
			private readonly DualPlacer owner;
			internal Splitter2(DualPlacer owner, LayoutGraph layoutGraph, Vertex root) {
				this.owner = owner;
				this.layoutGraph = layoutGraph;
				this.root = root;
			}
			/// <summary>
			/// Reset reads the nodes stored here, so it needs Apply to have run first on the same
			/// instance.
			/// </summary>
			public virtual void Apply(IBackingMap placerMap, IBackingMap secondMap, IBackingMap thirdMap) {
				IRectangle rootBounds = layoutGraph.GetNodeLayout(root);
				upperLeftNode = layoutGraph.CreateNode();
				IRectangle upperLeftBounds = layoutGraph.GetNodeLayout(upperLeftNode);
				upperLeftBounds.SetSize(rootBounds.Width, rootBounds.Height);
				upperLeftBounds.SetLocation(rootBounds.X, rootBounds.Y);
				placerMap.SetObject(upperLeftNode, owner.upperLeftPlacer);
				lowerRightNode = layoutGraph.CreateNode();
				IRectangle lowerRightBounds = layoutGraph.GetNodeLayout(lowerRightNode);
				lowerRightBounds.SetSize(rootBounds.Width, rootBounds.Height);
				lowerRightBounds.SetLocation(rootBounds.X, rootBounds.Y);
				placerMap.SetObject(lowerRightNode, owner.lowerRightPlacer);
				// This is the same split as GetLeadingChildren: the first OutDegree / 2 edges go
				// to upperLeftNode and the rest to lowerRightNode. With 3 edges, edge 0 goes to
				// upperLeftNode and edges 1 and 2 go to lowerRightNode.
				int leadingCount = root.OutDegree / 2;
				int index = 0;
				Edge next;
				for (Edge edge = root.FirstOutEdge; edge != null; edge = next) {
					// next is read before SetEdgeEnds because changing the edge's source takes it
					// off the root's out-edge list.
					next = edge.NextOutEdge;
					layoutGraph.SetEdgeEnds(edge, (index >= leadingCount) ? lowerRightNode : upperLeftNode, edge.Target);
					index++;
				}
				// These edges are created after the loop, so they are not moved by it; the root is
				// left with the two new nodes as its only children.
				layoutGraph.CreateEdge(root, upperLeftNode);
				layoutGraph.CreateEdge(root, lowerRightNode);
			}
			public virtual void Reset() {
				Edge next;
				// Each edge of the new node goes back to root with its target kept, before the
				// node itself is removed.
				for (Edge edge = upperLeftNode.FirstOutEdge; edge != null; edge = next) {
					next = edge.NextOutEdge;
					layoutGraph.SetEdgeEnds(edge, root, edge.Target);
				}
				layoutGraph.RemoveNode(upperLeftNode);
				for (Edge edge = lowerRightNode.FirstOutEdge; edge != null; edge = next) {
					next = edge.NextOutEdge;
					layoutGraph.SetEdgeEnds(edge, root, edge.Target);
				}
				layoutGraph.RemoveNode(lowerRightNode);
			}
		}
	}
}
