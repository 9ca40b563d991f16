/*
 * Walks every face of an orthogonal representation and turns each edge whose angle value is not 2
 * into bend descriptors. Each descriptor pairs a node-side route chain with an edge-side route
 * chain. The descriptors are then repeatedly merged in runs. Each merge replaces four descriptors
 * with two and adds a separation of 1 between two route chains in the vertical or horizontal
 * constraint graph. Visit stores the representation and both graphs in fields that DecomposeAll
 * reads, so Visit must come first.
 */
using System;
using GraphAlgorithms;
using Algorithms;

namespace GraphLayout
{
	internal class RectangleDecomposer : ISegmentVisitor
	{
		private OrthogonalRepresentation representation;

		private ConstraintGraph verticalConstraints;

		private ConstraintGraph horizontalConstraints;

		public virtual void Visit(OrthogonalRepresentation representation, ConstraintGraph verticalConstraints, ConstraintGraph horizontalConstraints)
		{
			this.representation = representation;
			this.verticalConstraints = verticalConstraints;
			this.horizontalConstraints = horizontalConstraints;
			this.DecomposeAll();
		}

		public virtual void DecomposeAll()
		{
			IDescriptor faces = this.representation.Faces();
			while (faces.IsValid)
			{
				Face face = faces.GetEntry();
				ObjectLinkedList bends = this.CollectBends(face);
				this.ReduceBends(bends);
				faces.Advance();
			}
		}

		/// <summary>
		/// Rotates the list cyclically: a failed merge moves the first entry to the end, and after
		/// count failures in a row (a full turn with no merge) the loop stops. A merge resets the
		/// counter to the new, smaller count, and since each merge removes two entries, the loop
		/// ends.
		/// </summary>
		private void ReduceBends(ObjectLinkedList bends)
		{
			int count = bends.Count;
			int attempts = 0;
			while (attempts < count)
			{
				if (this.TryMerge(bends))
				{
					attempts = 0;
					count = bends.Count;
				}
				else
				{
					bends.Add(bends.PopFirst());
					attempts++;
				}
			}
		}

		private ObjectLinkedList CollectBends(Face face)
		{
			ObjectLinkedList bends = new ObjectLinkedList();
			IEdgeCursor edgeCursor = face.GetCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				if (this.representation.GetAngle(edge) != 2)
				{
					ConstraintGraph nodeGraph;
					ConstraintGraph edgeGraph;
					// Edges pointing Up or Down take their node chain from the horizontal
					// constraints and their edge chain from the vertical ones; all other edges use
					// the reverse.
					if (this.representation.GetDirectionOf(edge) != Direction.Up && this.representation.GetDirectionOf(edge) != Direction.Down)
					{
						nodeGraph = this.verticalConstraints;
						edgeGraph = this.horizontalConstraints;
					}
					else
					{
						nodeGraph = this.horizontalConstraints;
						edgeGraph = this.verticalConstraints;
					}
					Segment edgeSegment = edgeGraph.GetSourceSegment(edge);
					Vertex source = edge.Source;
					RouteChain edgeChain = new RouteChain(edgeSegment);
					Segment nodeSegment = nodeGraph.GetSegment(source);
					RouteChain nodeChain = new RouteChain(nodeSegment);
					int angle = this.representation.GetAngle(edge);
					// Angle 1 gives one descriptor of kind 0 and angle 3 one of kind 1. Angle 4
					// gives two of kind 1: the first from edge chain to node chain with the edge's
					// direction turned counterclockwise, the second the other way with the edge's
					// own direction. Any other value is only reported on the error stream.
					if (angle != 1)
					{
						if (angle != 3)
						{
							if (angle == 4)
							{
								Direction turned = this.representation.GetDirectionOf(edge).CounterClockwise();
								BendDescriptor turnedBend = new BendDescriptor(edgeChain, nodeChain, 1, turned, 2);
								bends.Add(turnedBend);
								BendDescriptor straightBend = new BendDescriptor(nodeChain, edgeChain, 1, this.representation.GetDirectionOf(edge), 2);
								bends.Add(straightBend);
							}
							else
							{
								Console.Error.WriteLine("Impossible Angle !");
							}
						}
						else
						{
							BendDescriptor bend = new BendDescriptor(nodeChain, edgeChain, 1, this.representation.GetDirectionOf(edge), 2);
							bends.Add(bend);
						}
					}
					else
					{
						BendDescriptor bend = new BendDescriptor(nodeChain, edgeChain, 0, this.representation.GetDirectionOf(edge), 2);
						bends.Add(bend);
					}
				}
				edgeCursor.Advance();
			}
			return bends;
		}

		public virtual bool TryMerge(ObjectLinkedList bends)
		{
			// Fewer than four descriptors never form a merge, which also lets ReduceBends finish
			// on short lists.
			if (bends.Count < 4)
			{
				return false;
			}
			// Four cells are read by stepping with GetNext from the last cell, and are named last,
			// third, second and first in that order.
			ChainLink cell = bends.LastCell;
			BendDescriptor lastBend = (BendDescriptor)cell.Info;
			cell = cell.GetNext();
			BendDescriptor thirdBend = (BendDescriptor)cell.Info;
			cell = cell.GetNext();
			BendDescriptor secondBend = (BendDescriptor)cell.Info;
			cell = cell.GetNext();
			BendDescriptor firstBend = (BendDescriptor)cell.Info;
			// When first, second and third have kinds 1, 0, 0, four entries are popped from the
			// end. They are replaced by one kind-0 descriptor from first's source to third's
			// target with third's orientation, followed by last again.
			if (firstBend.GetKind() == 1 && secondBend.GetKind() == 0 && thirdBend.GetKind() == 0)
			{
				bends.PopLast();
				bends.PopLast();
				bends.PopLast();
				bends.PopLast();
				BendDescriptor mergedBend = new BendDescriptor(firstBend.GetSource(), thirdBend.GetTarget(), 0, thirdBend.GetOrientation(), 2);
				bends.Add(mergedBend);
				bends.Add(lastBend);
				RouteChain startChain = firstBend.GetSource();
				RouteChain endChain = lastBend.GetTarget();
				// First's orientation picks the graph and the argument order: Left and Up pass
				// start then end to the vertical and horizontal graphs, while Right and Down pass
				// end then start.
				if (firstBend.GetOrientation().IsSameAs(Direction.Left))
				{
					RouteChain.ConnectChains(this.verticalConstraints, startChain, endChain, 1);
				}
				else
				{
					if (firstBend.GetOrientation().IsSameAs(Direction.Right))
					{
						RouteChain.ConnectChains(this.verticalConstraints, endChain, startChain, 1);
					}
					else
					{
						if (firstBend.GetOrientation().IsSameAs(Direction.Down))
						{
							RouteChain.ConnectChains(this.horizontalConstraints, endChain, startChain, 1);
						}
						else
						{
							if (firstBend.GetOrientation().IsSameAs(Direction.Up))
							{
								RouteChain.ConnectChains(this.horizontalConstraints, startChain, endChain, 1);
							}
							else
							{
								// For None or any other orientation this only logs; the list has
								// already been changed and true is still returned.
								Logger.ErrorLine("Consistency Error in rect decomp.");
							}
						}
					}
				}
				return true;
			}
			return false;
		}
	}
}
