/*
 * Sets the end points of a tree node's edges relative to the node's center. Route gives the node's
 * first incoming edge a target point and each outgoing edge, together with its position among the
 * out-edges, a source point. In mode 1 a port side constraint moves the point to the middle of
 * that side of the node, a strong constraint leaves the point as it is, and no constraint or an
 * any-side one gives the center. Every other mode puts each end at the center.
 */
using GraphLayout;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Geometry;
namespace TreeLayout {
	internal class EdgeAnchorer : IEdgeRouter {
		/// <summary>
		/// Holds the FlowDirection as sbyte; only the value 1 turns on constraint handling.
		/// </summary>
		private sbyte anchorMode;
		public EdgeAnchorer()
			: this(FlowDirection.Forward) {
		}
		public EdgeAnchorer(FlowDirection mode) {
			anchorMode = (sbyte)mode;
		}
		public virtual void Route(LayoutGraph layoutGraph, Vertex node) {
			// Only the first incoming edge is given a target point.
			if (node.FirstInEdge != null) {
				AssignTargetPoint(layoutGraph, node, node.FirstInEdge);
			}
			int index = 0;
			Edge edge = node.FirstOutEdge;
			while (edge != null) {
				AssignSourcePoint(layoutGraph, node, edge, index);
				edge = edge.NextOutEdge;
				index++;
			}
		}
		protected virtual void AssignTargetPoint(LayoutGraph layoutGraph, Vertex node, Edge edge) {
			IPathLayout path = layoutGraph.GetEdgeLayout(edge);
			switch (anchorMode) {
			case 1: {
				App.Maps.PortSide constraint = GetTargetSide(layoutGraph, edge);
				// A strong constraint keeps whatever target point the edge already has.
				if (constraint != null && constraint.Strong) {
					break;
				}
				if (constraint != null && !constraint.AtAnySide) {
					// Offsets are from the node center. A 60 by 40 node gives north (0, -20), east
					// (30, 0), south (0, 20), and west, the fallback branch, (-30, 0).
					IRectangle bounds = layoutGraph.GetNodeLayout(node);
					if (constraint.AtNorth) {
						path.TargetPoint = new Point2(0.0, (0.0 - bounds.Height) * 0.5);
					} else if (constraint.AtEast) {
						path.TargetPoint = new Point2(bounds.Width * 0.5, 0.0);
					} else if (constraint.AtSouth) {
						path.TargetPoint = new Point2(0.0, bounds.Height * 0.5);
					} else {
						path.TargetPoint = new Point2((0.0 - bounds.Width) * 0.5, 0.0);
					}
				} else {
					path.TargetPoint = Point2.Origin;
				}
				break;
			}
			default:
				path.TargetPoint = Point2.Origin;
				break;
			}
		}
		protected virtual void AssignSourcePoint(LayoutGraph layoutGraph, Vertex node, Edge edge, int index) {
			IPathLayout path = layoutGraph.GetEdgeLayout(edge);
			switch (anchorMode) {
			case 1: {
				// index is passed so that an override can choose a side per child; GetSourceSide
				// here ignores it.
				App.Maps.PortSide constraint = GetSourceSide(layoutGraph, edge, index);
				if (constraint != null && constraint.Strong) {
					break;
				}
				if (constraint != null && !constraint.AtAnySide) {
					IRectangle bounds = layoutGraph.GetNodeLayout(node);
					if (constraint.AtNorth) {
						path.SourcePoint = new Point2(0.0, (0.0 - bounds.Height) * 0.5);
					} else if (constraint.AtEast) {
						path.SourcePoint = new Point2(bounds.Width * 0.5, 0.0);
					} else if (constraint.AtSouth) {
						path.SourcePoint = new Point2(0.0, bounds.Height * 0.5);
					} else {
						path.SourcePoint = new Point2((0.0 - bounds.Width) * 0.5, 0.0);
					}
				} else {
					path.SourcePoint = Point2.Origin;
				}
				break;
			}
			default:
				path.SourcePoint = Point2.Origin;
				break;
			}
		}
		protected virtual App.Maps.PortSide GetSourceSide(LayoutGraph layoutGraph, Edge edge, int index) {
			return App.Maps.PortSide.GetSourceConstraint(layoutGraph, edge);
		}
		protected virtual App.Maps.PortSide GetTargetSide(LayoutGraph layoutGraph, Edge edge) {
			return App.Maps.PortSide.GetTargetConstraint(layoutGraph, edge);
		}
		public virtual FlowDirection Mode {
			get {
				return (FlowDirection)anchorMode;
			}
			set {
				anchorMode = (sbyte)value;
			}
		}
	}
}
