/*
 * Places the nodes of a layered drawing with a tree layout when the layers form a tree, and
 * otherwise hands the whole job to a fallback ILayoutSettings, which is a CoordinateAssigner
 * unless replaced. The spacing setters forward each value to both this placer and the fallback, so
 * either path uses the same distances. For a tree, layer coordinates are computed first.
 * GenericTreeLayouter then runs with TreeNodePlacer, which centers each parent over its middle
 * child or children, and with a port assignment that does nothing.
 */
using System;
using Algorithms;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Geometry;
using TreeLayout;

namespace Hierarchic.Layering
{
	internal class TreeLayouter : LayerPlacerBase
	{
		/// <summary>
		/// The fallback for graphs that are not trees; ApplySettings is called on it there, so it
		/// must not be null.
		/// </summary>
		private ILayoutSettings alternativeDrawer;

		public TreeLayouter()
		{
			this.alternativeDrawer = new CoordinateAssigner();
		}

		public override double MinimalEdgeDistance
		{
			set
			{
				base.MinimalEdgeDistance = value;
				this.alternativeDrawer.MinimalEdgeDistance = value;
			}
		}

		public override double MinimalMultiEdgeDistance
		{
			set
			{
				base.MinimalMultiEdgeDistance = value;
				this.alternativeDrawer.MinimalMultiEdgeDistance = value;
			}
		}

		public override double MinimalNodeDistance
		{
			set
			{
				// Writes NodeSpacingValue directly instead of going through the base setter.
				this.NodeSpacingValue = value;
				this.alternativeDrawer.MinimalNodeDistance = value;
			}
		}

		public override double MinimalLayerDistance
		{
			set
			{
				this.LayerSpacingValue = value;
				this.alternativeDrawer.MinimalLayerDistance = value;
			}
		}

		public virtual ILayoutSettings AlternativeDrawer
		{
			set
			{
				this.alternativeDrawer = value;
			}
		}

		protected override void ArrangeLayers(NodeList[] layers, ITypedAccessor portConstraints)
		{
			LayoutGraph graph = this.CurrentGraph;
			// The dummy map is copied only when both the fallback and the map exist.
			if (this.alternativeDrawer != null && this.dummyMap != null)
			{
				this.alternativeDrawer.DummyMap = this.dummyMap;
			}
			// A tree needs exactly one node in the first layer; any other count goes to the
			// fallback.
			if (layers[0].Count != 1)
			{
				Logger.TraceLine(this, "Treedrawer: Not a tree !");
				this.alternativeDrawer.ApplySettings(graph, layers, portConstraints);
				return;
			}
			INodeCursor cursor = graph.GetNodeCursor();
			while (cursor.IsValid)
			{
				// Any node with more than one in-edge also sends the job to the fallback.
				if (cursor.Node.InDegree > 1)
				{
					Logger.TraceLine(this, "Treedrawer: Not a tree !");
					this.alternativeDrawer.ApplySettings(graph, layers, portConstraints);
					return;
				}
				cursor.Advance();
			}
			Logger.TraceLine(this, "Treedrawer: It's a tree !");
			INodeCursor[] layerCursors = new INodeCursor[layers.Length];
			for (int i = 0; i < layers.Length; i++)
			{
				layerCursors[i] = layers[i].GetNodeCursor();
			}
			// Layer coordinates are set from one cursor per layer before the tree layout runs.
			base.ComputeLayerCoordinates(graph, layerCursors);
			GenericTreeLayouter treeLayouter = new GenericTreeLayouter();
			treeLayouter.DefaultNodePlacer = new TreeLayouter.TreeNodePlacer(this.MinimalNodeDistance);
			IEdgeRouter portAssignment = new TreeLayouter.NullPortAssignment();
			treeLayouter.DefaultPortAssignment = portAssignment;
			treeLayouter.DisableAllStages();
			treeLayouter.Apply(graph);
		}

		private sealed class NullPortAssignment : IEdgeRouter
		{
			public NullPortAssignment()
			{
			}

			/// <summary>
			/// Leaves every port as it is.
			/// </summary>
			public void Route(LayoutGraph graph, Vertex node)
			{
			}
		}

		public class TreeNodePlacer : NodePlacerBase
		{
			private readonly double minimalNodeDistance;

			public TreeNodePlacer(double minimalNodeDistance)
			{
				this.minimalNodeDistance = minimalNodeDistance;
			}

			protected override sbyte GetPlacementSide(Vertex node)
			{
				// Every child gets the same side value.
				return -2;
			}

			protected override GenericTreeLayouter.SubtreeShape PlaceSubtree(Vertex node, LayerPlacement placement)
			{
				GenericTreeLayouter.SubtreeShape shape;
				// A leaf returns its own secondary shape unchanged.
				if (node.OutDegree == 0)
				{
					shape = this.GetSecondaryResult(node);
				}
				else
				{
					GenericTreeLayouter.SubtreeShape merged = null;
					shape = this.GetSecondaryResult(node);
					RectangleBase bounds = shape.Bounds;
					double minX = double.MaxValue;
					double maxX = double.MinValue;
					PiecewiseFunction border = null;
					double center = 0.0;
					int childIndex = 0;
					Edge edge = node.FirstOutEdge;
					while (edge != null)
					{
						GenericTreeLayouter.SubtreeShape child = this.GetPrimaryResult(edge.Target);
						// Adds a vertical segment from the child's connector down to y 0.
						child.AddSegmentBorders(child.ConnectorX, child.ConnectorY, child.ConnectorX, 0.0);
						if (border == null)
						{
							border = child.GetBorderLine(1);
						}
						else
						{
							child.Translate(-border.MinimumDifference(child.GetBorderLine(3)) + this.minimalNodeDistance, 0.0);
							border.ApplyMax(child.GetBorderLine(1));
						}
						minX = Math.Min(minX, child.ConnectorX);
						maxX = Math.Max(maxX, child.ConnectorX);
						if (merged == null)
						{
							merged = child;
						}
						else
						{
							merged.CopyBordersFrom(child);
						}
						bool evenCount = node.OutDegree % 2 == 0;
						// For an odd count, middle is the center child; for an even count, it is
						// the left of the two center children. Three children and four children
						// both give 1, and in the even case the center is the average of the
						// connector x of children 1 and 2.
						int middle = node.OutDegree % 2 == 1 ? (node.OutDegree - 1) / 2 : node.OutDegree / 2 - 1;
						if (evenCount)
						{
							if (childIndex == middle)
							{
								center = child.ConnectorX;
							}
							else if (childIndex == middle + 1)
							{
								center += child.ConnectorX;
								center *= 0.5;
							}
						}
						else if (childIndex == middle)
						{
							center = child.ConnectorX;
						}
						edge = edge.NextOutEdge;
						childIndex++;
					}
					// Shifts the node's shape so its original bounds center sits on that center,
					// then merges in the children's borders.
					shape.Translate(center - bounds.CenterX, 0.0);
					shape.CopyBordersFrom(merged);
				}
				return shape;
			}
		}
	}
}
