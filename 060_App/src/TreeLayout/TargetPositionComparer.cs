using System.Collections;
using GraphAlgorithms;
using App.Maps;

namespace TreeLayout
{
	/// <summary>
	/// Orders edges by the position of their targets returned by GetCenterX.
	/// </summary>
	internal class TargetPositionComparer : IComparer
	{
		int IComparer.Compare(object x, object y)
		{
			Edge first = (Edge)x;
			Edge second = (Edge)y;
			Vertex firstTarget = first.Target;
			Vertex secondTarget = second.Target;
			LayoutGraph graph = (LayoutGraph)firstTarget.Graph;
			// The difference is scaled by 100 before truncation, so targets less than 0.01 apart
			// compare as equal.
			return (int)(100.0 * (graph.GetCenterX(firstTarget) - graph.GetCenterX(secondTarget)));
		}
	}
}
