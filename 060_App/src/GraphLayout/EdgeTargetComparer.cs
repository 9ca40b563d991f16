/*
 * Orders edges by the center x of their targets, descending, truncating 100 times the difference,
 * so targets closer than 0.01 compare equal.
 */
using GraphAlgorithms;
using App.Maps;
using System.Collections;

namespace GraphLayout;
#nullable disable
internal class EdgeTargetComparer : IComparer
{
  int IComparer.Compare(object x, object y)
  {
    Vertex target1 = ((Edge) x).Target;
    Vertex target2 = ((Edge) y).Target;
    LayoutGraph graph = (LayoutGraph) (object) target1.Graph;
    return (int) (100.0 * (graph.GetCenterX(target2) - graph.GetCenterX(target1)));
  }
}
