/*
 * Extends the radial tree layout with preferred angles. Once edge angles are supplied through
 * Initialize, a node's children are packed inside its wedge so that each lands close to its edge's
 * preferred angle. If the largest miss exceeds the angle tolerance, the children's radii grow and
 * the packing is retried. Child order is either kept as given in sketch mode or sorted by edge
 * weights when FromSketchMode is set.
 */
using System;
using System.Collections;
using GraphAlgorithms;
using TreeLayout;
namespace GraphLayout {
	internal class RadialNodePlacer : RadialTreeLayouter {
		internal IMutableStore nodeWeights;

		/// <summary>
		/// Preferred angle per edge, in degrees like the wedge values; a node whose first out-edge
		/// has no value is laid out by the base class.
		/// </summary>
		internal IMutablePropertyStore edgeAngles;

		/// <summary>
		/// Sort key for children when FromSketchMode is set.
		/// </summary>
		internal IMutablePropertyStore edgeWeights;

		/// <summary>
		/// Largest allowed gap, in degrees, between a child's placed angle and its preferred angle;
		/// AdjustChildWedges works on a local copy that can grow.
		/// </summary>
		internal double angleTolerance = 90d;

		internal bool isWeighted;

		private bool sketchMode;

		public RadialNodePlacer() {
		}

		public virtual IMutablePropertyStore GetEdgeWeights() {
			return this.edgeWeights;
		}

		public virtual void SetEdgeWeights(IMutablePropertyStore weights) {
			this.edgeWeights = weights;
		}

		public virtual bool GetSketchMode() {
			return this.sketchMode;
		}

		public virtual void SetSketchMode(bool value) {
			this.sketchMode = value;
		}

		/// <summary>
		/// Sketch mode keeps the current edge order. Otherwise FromSketchMode sorts out-edges by
		/// edgeWeights in ascending order, and only in the remaining case does the base ordering
		/// apply.
		/// </summary>
		protected override void OrderChildren(Vertex node) {
			if (this.sketchMode) {
				return;
			}
			if (this.FromSketchMode) {
				IComparer comparer = new RadialNodePlacer.AngleComparer(this);
				node.SortOutEdges(comparer);
				return;
			}
			base.OrderChildren(node);
		}

		internal virtual void SetAngleTolerance(double tolerance) {
			this.angleTolerance = tolerance;
		}

		internal virtual double GetAngleTolerance() {
			return this.angleTolerance;
		}

		/// <summary>
		/// Turns on weighted handling; until this runs, IsWeightedNode is always false.
		/// </summary>
		internal virtual void Initialize(IMutablePropertyStore angles, IMutableStore weights) {
			this.nodeWeights = weights;
			this.edgeAngles = angles;
			this.isWeighted = true;
		}

		/// <summary>
		/// Packs children into the interval from (360 − wedge) / 2 up to limit = (360 + wedge) / 2,
		/// e.g. 90 to 270 for a 180 wedge. A child's spanAngle is the gap before it. A positive
		/// shift, meaning the preferred centre lies ahead of the packed one, becomes that gap. A
		/// negative shift moves the child back by half the overlap, or by half its width if that is
		/// smaller, taking the room from earlier gaps.
		/// </summary>
		protected override void AdjustChildWedges(Vertex node) {
			if (!this.IsWeightedNode(node)) {
				base.AdjustChildWedges(node);
				return;
			}
			double compactnessFactor = this.CompactnessFactor;
			double wedge = this.GetChildWedge(node);
			EdgeList2 edges = new EdgeList2(node.EnumerateInEdgeList());
			double tolerance = this.angleTolerance;
			while (true) {
				double limit = (360.0 - wedge) / 2.0 + wedge;
				double angle = this.ComputeTotalAngle(node);
				angle = (360.0 - wedge) / 2.0;
				ChainLink lastCell = null;
				RadialTreeLayouter.RadialNodeInfo lastInfo = null;
				ChainLink cell = edges.FirstCell;
				while (cell != null) {
					Edge edge = (Edge)cell.Info;
					Vertex child = edge.Target;
					RadialTreeLayouter.RadialNodeInfo info = this.GetNodeInfo(child);
					double preferred = this.edgeAngles.GetDoubleValue(edge);
					// Example: angle 90, rightAngle 10 and preferred 130 give shift 30, a
					// 30-degree gap before the child. Preferred 80 gives -20, and with leftAngle +
					// rightAngle equal to 20 the child moves back 10.
					double shift = preferred - (angle + info.rightAngle);
					if (shift >= 0.0 && preferred + info.leftAngle >= limit) {
						if (angle + info.AngleSum <= limit) {
							shift = limit - angle - info.AngleSum;
						} else {
							shift = 2.0 * (limit - (preferred + info.leftAngle));
						}
					}
					info.spanAngle = 0.0;
					if (shift >= 0.0) {
						info.spanAngle = shift;
						lastCell = cell;
						lastInfo = info;
					} else {
						if (-shift > info.leftAngle + info.rightAngle) {
							shift = (info.leftAngle + info.rightAngle) / 2.0;
						} else {
							shift /= -2.0;
						}
						angle -= shift;
						// A child pulled back so that it straddles limit is set to end exactly at
						// limit instead.
						if (angle <= limit && angle + info.AngleSum > limit) {
							angle += shift;
							shift = angle + info.AngleSum - limit;
							angle -= shift;
						}
						while (lastInfo != null && shift > lastInfo.spanAngle) {
							shift -= lastInfo.spanAngle;
							lastInfo.spanAngle = 0.0;
							lastCell = lastCell.GetNext();
							if (lastCell != null) {
								lastInfo = this.GetNodeInfo(((Edge)lastCell.Info).Target);
							} else {
								lastInfo = null;
							}
						}
						// Room not covered by earlier gaps is given back, so the child is not
						// moved past them.
						if (lastCell != null) {
							lastInfo.spanAngle -= shift;
						} else {
							angle += shift;
						}
					}
					angle += info.AngleSum;
					cell = cell.GetPrevious();
				}
				if (angle <= limit) {
					double maxDeviation = 0.0;
					angle = (360.0 - wedge) / 2.0;
					IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
					while (edgeCursor.IsValid) {
						Edge edge = edgeCursor.Edge;
						Vertex child = edge.Target;
						double preferred = this.edgeAngles.GetDoubleValue(edge);
						RadialTreeLayouter.RadialNodeInfo info = this.GetNodeInfo(child);
						double actual = angle + info.spanAngle + info.rightAngle;
						if (maxDeviation < Math.Abs(actual - preferred)) {
							maxDeviation = Math.Abs(actual - preferred);
						}
						angle += info.AngleSum;
						edgeCursor.Advance();
					}
					// Done when every child is within tolerance of its preferred angle; a NaN
					// deviation also ends the loop, since the comparison is then false.
					if (!(maxDeviation > tolerance)) {
						return;
					}
				}
				// Otherwise each child's radius grows by the factor 1 + CompactnessFactor and the
				// packing repeats; e.g. a factor of 0.5 takes a radius of 100 to 150, then 225.
				bool clamped = false;
				INodeCursor childCursor = node.EnumerateOutTargetNodes();
				while (childCursor.IsValid) {
					Vertex child = childCursor.Node;
					double radius = this.GetNodeInfo(child).radius;
					radius *= 1.0 + compactnessFactor;
					// An infinite radius is reset to MinimalEdgeLength, and the tolerance is
					// loosened by 10 degrees for each round where that happens.
					if (double.IsInfinity(radius)) {
						radius = this.MinimalEdgeLength;
						clamped = true;
					}
					this.GetNodeInfo(child).radius = radius;
					childCursor.Advance();
				}
				if (clamped) {
					tolerance += 10.0;
				}
			}
		}

		/// <summary>
		/// Weighted nodes take a preferred wedge: the root wedge when the node has no in-edges, the
		/// child wedge otherwise.
		/// </summary>
		protected override double GetChildWedge(Vertex node) {
			if (!this.IsWeightedNode(node)) {
				return base.GetChildWedge(node);
			}
			if (node.InDegree == 0) {
				return this.PreferredRootWedge;
			}
			return this.PreferredChildWedge;
		}

		/// <summary>
		/// Only the first out-edge is checked for an angle value.
		/// </summary>
		internal virtual bool IsWeightedNode(Vertex node) {
			return this.isWeighted && node.OutDegree != 0 && this.edgeAngles.GetValue(node.FirstOutEdge) != null;
		}

		/// <summary>
		/// Sorts edges by edgeWeights, not by angle, smaller first.
		/// </summary>
		private sealed class AngleComparer : IComparer {
			private readonly RadialNodePlacer placer;

			public AngleComparer(RadialNodePlacer placer) {
				this.placer = placer;
			}

			int IComparer.Compare(object x, object y) {
				double firstWeight = this.placer.edgeWeights.GetDoubleValue(x);
				double secondWeight = this.placer.edgeWeights.GetDoubleValue(y);
				if (firstWeight > secondWeight) {
					return 1;
				}
				if (firstWeight < secondWeight) {
					return -1;
				}
				return 0;
			}
		}
	}
}
