/*
 * Orders edges at one vertex by the port constraints at their two ends, so edges with strong or
 * side-weighted constraints sort first. Compare reads the constraint at the end touching the
 * stored vertex (near) and at the other end (far) from PortSide, scores both, and weighs the near
 * end three times as heavily. SetNode lets one instance be reused for another vertex.
 */
using System.Collections;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;

namespace GraphLayout
{
	internal class EdgeOrderComparer2 : IComparer
	{
		private const int StrongWeight = -8;
		private const int SideWeight = -4;
		private const int NoWeight = 0;
		private LayoutGraph graph;
		private Vertex node;
		public EdgeOrderComparer2(LayoutGraph graph, Vertex node)
		{
			this.graph = graph;
			this.node = node;
		}

		int IComparer.Compare(object x, object y)
		{
			PortSide nearX;
			PortSide farX;
			// An edge whose source is not the stored vertex is read from its target end.
			if (node == ((Edge)x).Source)
			{
				nearX = PortSide.GetSourceConstraint(graph, (Edge)x);
				farX = PortSide.GetTargetConstraint(graph, (Edge)x);
			}
			else
			{
				nearX = PortSide.GetTargetConstraint(graph, (Edge)x);
				farX = PortSide.GetSourceConstraint(graph, (Edge)x);
			}
			PortSide nearY;
			PortSide farY;
			if (node == ((Edge)y).Source)
			{
				nearY = PortSide.GetSourceConstraint(graph, (Edge)y);
				farY = PortSide.GetTargetConstraint(graph, (Edge)y);
			}
			else
			{
				nearY = PortSide.GetTargetConstraint(graph, (Edge)y);
				farY = PortSide.GetSourceConstraint(graph, (Edge)y);
			}
			int scoreX = 0;
			if (nearX?.Strong ?? false)
			{
				scoreX = -8;
			}
			scoreX += GetSideWeight(nearX);
			// The near end counts three times the far end. A strong near constraint on side 1
			// gives (-8 + -4) * 3 = -36, while the same constraint on the far end gives only -12.
			// Lower scores sort earlier.
			scoreX *= 3;
			if (farX?.Strong ?? false)
			{
				scoreX += -8;
			}
			scoreX += GetSideWeight(farX);
			int scoreY = 0;
			if (nearY?.Strong ?? false)
			{
				scoreY = -8;
			}
			scoreY += GetSideWeight(nearY);
			scoreY *= 3;
			if (farY?.Strong ?? false)
			{
				scoreY += -8;
			}
			scoreY += GetSideWeight(farY);
			if (scoreX >= scoreY)
			{
				if (scoreX <= scoreY)
				{
					return 0;
				}
				return 1;
			}
			return -1;
		}

		private int GetSideWeight(PortSide constraint)
		{
			if (constraint != null)
			{
				switch ((sbyte)constraint.Side)
				{
				case 0:
				case 3:
				case 5:
				case 6:
				case 7:
					break;
				case 1:
				case 2:
				case 4:
				case 8:
					return -4;
				default:
					return 0;
				}
			}
			return 0;
		}

		public virtual void SetNode(Vertex value)
		{
			node = value;
		}
	}
}
