/*
 * Orders edges, or in one mode vertices, for sorting. A position array indexed by Vertex.Index is
 * combined with port keys that place each port by side and, for strong constraints, by offset.
 * Each mode compares a primary key and falls back to further keys only on ties.
 */
using System;

using System.Collections;
using App.Maps;
using GraphAlgorithms;

namespace GraphLayout
{
	/// <summary>
	/// The Comparer class is used for sorting the successor list of the edges at
	/// a node according to their order of dispatching.
	/// </summary>
	internal class SequenceComparer : IComparer
	{

	/// <summary>
	/// The Mode values picked in Compare. Any other value makes Compare throw.
	/// </summary>
	public const sbyte OrderByTarget = 0;
	public const sbyte OrderBySource = (sbyte) 1;
	public const sbyte OrderByIndex = (sbyte) 2;
	public const sbyte OrderBySourcePosition = (sbyte) 3;
	public const sbyte OrderByTargetPosition = (sbyte) 4;
	public const sbyte OrderByTargetBend = (sbyte) 5;
	public const sbyte OrderBySourceBend = (sbyte) 6;

	/// <summary>
	/// Position of each node by Vertex.Index. The array reference is kept, so later changes to the
	/// array change the ordering.
	/// </summary>
	protected int[] Ranks;
	protected sbyte Mode;

	public SequenceComparer(int[] order, sbyte mode)
	{
	  this.Ranks = order;
	  this.Mode = mode;
	}

   int IComparer.Compare(Object x, Object y)
   {
	   switch(Mode) {
	   // Compares by source position, then source port key, then target position, then target port
	   // key. Example: two edges from one source with equal port keys, going to targets at
	   // positions 3 and 5, compare as -2.
	   case OrderBySource:
        {
            Edge e1 = (Edge) x;
            Edge e2 = (Edge) y;
            LayoutGraph graph = (LayoutGraph) e1.Graph;
            Vertex source1 = e1.Source;
            Vertex source2 = e2.Source;

            int xOrder = Ranks[source1.Index] - Ranks[source2.Index];
            if(xOrder == 0) {
                int lso1 = GetNorthwardKey(PortSide.GetSourceConstraint(graph, e1), graph.GetSourcePointRel(e1));
                int lso2 = GetNorthwardKey(PortSide.GetSourceConstraint(graph, e2), graph.GetSourcePointRel(e2));
                int orderOfSourcePort = lso1-lso2;
                if(orderOfSourcePort == 0) {
                    int dorder = Ranks[e1.Target.Index]-Ranks[e2.Target.Index];
                    if(dorder == 0) {
                        int l1h = GetSouthwardKey(PortSide.GetTargetConstraint(graph, e1), graph.GetTargetPointRel(e1));
                        int l2h = GetSouthwardKey(PortSide.GetTargetConstraint(graph, e2), graph.GetTargetPointRel(e2));
                        return l1h-l2h;
                    } else return dorder;
                } else return orderOfSourcePort;
            } else return xOrder;
        }
	   // Mirror of OrderBySource, with target keys first and source keys as tie-breakers.
	   case OrderByTarget:
	   {
            Edge e1 = (Edge) x;
            Edge e2 = (Edge) y;
            LayoutGraph graph = (LayoutGraph) e1.Graph;
            Vertex target1 = e1.Target;
            Vertex target2 = e2.Target;

            int xOrder = Ranks[target1.Index] - Ranks[target2.Index];
            if(xOrder == 0) {
                int lto1 = GetSouthwardKey(PortSide.GetTargetConstraint(graph, e1), graph.GetTargetPointRel(e1));
                int lto2 = GetSouthwardKey(PortSide.GetTargetConstraint(graph, e2), graph.GetTargetPointRel(e2));
                int orderOfTargetPort = lto1-lto2;
                if(orderOfTargetPort == 0) {
                    int sorder = Ranks[e1.Source.Index]-Ranks[e2.Source.Index];
                    if(sorder == 0) {
                        int lso1 = GetNorthwardKey(PortSide.GetSourceConstraint(graph, e1), graph.GetSourcePointRel(e1));
                        int lso2 = GetNorthwardKey(PortSide.GetSourceConstraint(graph, e2), graph.GetSourcePointRel(e2));
                        return lso1-lso2;
                    } else return sorder;
                } else return orderOfTargetPort;
            } else return xOrder;
        }
        case OrderByIndex:
            // Here x and y are vertices rather than edges.
            return Ranks[((Vertex)x).Index] - Ranks[((Vertex) y).Index];
        case OrderBySourcePosition:
        {
            Edge e1 = (Edge) x;
            Edge e2 = (Edge) y;
            LayoutGraph graph = (LayoutGraph) e1.Graph;
            int lho1 = GetNorthwardKey(PortSide.GetSourceConstraint(graph, e1), graph.GetSourcePointRel(e1));
            int lho2 = GetNorthwardKey(PortSide.GetSourceConstraint(graph, e2), graph.GetSourcePointRel(e2));
            return lho1 - lho2;
        }
        case OrderByTargetPosition:
        {
            Edge e1 = (Edge) x;
            Edge e2 = (Edge) y;
            LayoutGraph graph = (LayoutGraph) e1.Graph;
            int lso1 = GetSouthwardKey(PortSide.GetTargetConstraint(graph, e1), graph.GetTargetPointRel(e1));
            int lso2 = GetSouthwardKey(PortSide.GetTargetConstraint(graph, e2), graph.GetTargetPointRel(e2));
            return lso1 - lso2;
        }
        // Within one target position, the edges are ordered by the raw x offset of the target
        // point, and ties fall back to the source point's x.
        case OrderByTargetBend:
        {
	       Edge e1 = (Edge) x;
	       Edge e2 = (Edge) y;
	       LayoutGraph graph = (LayoutGraph) e1.Graph;

	       Vertex d1 = e1.Target;
	       Vertex d2 = e2.Target;

	       int order1 = this.Ranks[d1.Index] - this.Ranks[d2.Index];
	       if (order1 == 0) {
		      double h1 = graph.GetTargetPointRel(e1).XCoord;
		      double h2 = graph.GetTargetPointRel(e2).XCoord;
		      double order2 = h1 - h2;
          if (order2 == 0) order2 = graph.GetSourcePointRel(e1).XCoord - graph.GetSourcePointRel(e2).XCoord;
          // The difference of doubles is reduced to its sign, because casting a small fraction
          // such as 0.4 to int would give 0 and hide the order.
          if (order2 < 0) return -1;
          else if (order2 > 0) return 1;
          else return 0;

        } else {
		      return order1;
		   }
           }
        case OrderBySourceBend:
        {
            Edge e1 = (Edge) x;
            Edge e2 = (Edge) y;
            LayoutGraph graph = (LayoutGraph) e1.Graph;

            Vertex d1 = e1.Source;
            Vertex d2 = e2.Source;

            int order1 = this.Ranks[d1.Index] - this.Ranks[d2.Index];
            if(order1 == 0) {
                    double h1 = graph.GetSourcePointRel(e1).XCoord;
                    double h2 = graph.GetSourcePointRel(e2).XCoord;
                    double order2 = h1-h2;
                    if(order2 == 0)
                        order2 = graph.GetTargetPointRel(e1).XCoord - graph.GetTargetPointRel(e2).XCoord;
                    if(order2 < 0)
                        return -1;
                    else if(order2 > 0)
                        return 1;
                    else return 0;
            } else {
                return order1;
            }
        }
    }
	   // Reached only for a Mode outside the seven constants.
	   throw new System.InvalidOperationException("Unknown mode "+Mode);
	}

	/// <summary>
	/// Builds a sort key for a source port: north lies near -20000, west near -10000, south or
	/// unset around 0, and east near 10000. Offsets count only for strong constraints and are
	/// truncated to int. Example: a strong west port at y 5 gives -9995. East is tested first, so
	/// it wins if several side flags are set.
	/// </summary>
	public static int GetNorthwardKey(PortSide sp, App.Geometry.Point2 p)
	{
	  if(sp == null)
		return 0;
      int ppx = sp.Strong?(int)p.XCoord:0;
      int ppy = sp.Strong?(int)p.YCoord:0;

      if(sp.AtEast)
          return 10000 - ppy;
      if(sp.AtWest)
          return -10000 + ppy;
      if(sp.AtNorth)
          return -20000 - ppx;
      return ppx;
    }

	/// <summary>
	/// Same layout as GetNorthwardKey for target ports, with south taking the lowest band and the
	/// signs of the offsets reversed.
	/// </summary>
	public static int GetSouthwardKey(PortSide tp, App.Geometry.Point2 p)
	{
	  if(tp == null)
		return 0;
      int ppx = tp.Strong?(int)p.XCoord:0;
      int ppy = tp.Strong?(int)p.YCoord:0;

      if(tp.AtEast)
          return 10000 + ppy;
      if(tp.AtWest)
          return -10000 - ppy;
      if(tp.AtSouth)
          return -20000 - ppx;
      return ppx;
	}

	public override bool Equals(object @object)
	{
	  if(!(@object is SequenceComparer))
		return false;

	  // Ranks are compared by reference, so two comparers built over equal but separate arrays are
	  // not equal.
	  if(this != @object) {
		return Ranks == ((SequenceComparer)@object).Ranks && Mode == ((SequenceComparer)@object).Mode;
	  }
	  return true;

	}

	public override int GetHashCode()
	{
	  int result;
	  // The array hash code is reference-based, which matches the reference comparison in Equals.
	  result = (Ranks != null?Ranks.GetHashCode():0);
	  // ReSharper disable once NonReadonlyMemberInGetHashCode
	  result = 31*result + Mode;
	  return result;
	}
   }
}
