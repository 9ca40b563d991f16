/*
 * Orders edges, or plain keys in one mode, for sorting through IComparer, using a per-node number
 * and the side and position of each edge's ports. The mode chosen at construction selects the key
 * chain. It is either a target-first or source-first order over node value and port offset, the
 * node value alone, or one end's port offset alone. ComputePortOffset and ComputePortOffsetReverse
 * reduce a port side and relative point to one number, so ports sort by side first and by
 * coordinate second. Two comparers are equal when they share the same value store and mode.
 */
using System;
using System.Collections;
namespace GraphLayout
{
	internal class EdgeComparer : IComparer
	{
		/// <summary>
		/// Values matched by the switch in Compare; any other mode makes Compare throw
		/// InvalidOperationException.
		/// </summary>
		public const sbyte ModeTargetLayer = 0;
		public const sbyte ModeSourceLayer = 1;
		public const sbyte ModeLayerOnly = 2;
		public const sbyte ModeSourceSide = 3;
		public const sbyte ModeTargetSide = 4;
		/// <summary>
		/// Per-node doubles read through GetDoubleValue; in mode 2 the compared objects themselves
		/// are the keys.
		/// </summary>
		protected GraphAlgorithms.IMutableStore nodeValues;
		protected sbyte Mode;
		public EdgeComparer(GraphAlgorithms.IMutableStore values, sbyte mode)
		{
			this.nodeValues = values;
			this.Mode = mode;
		}
		/// <summary>
		/// Each result is -1, 0 or 1 from the sign of a difference. A NaN difference passes none of
		/// the tests and yields 0 at once, skipping any later keys.
		/// </summary>
		int IComparer.Compare(object x, object y)
		{
			int result;
			switch (this.Mode)
			{
			default:
				throw new InvalidOperationException("Unknown mode " + this.Mode);
			// Target-first chain: target value, then target port offset, then source value, then
			// source port offset; the result is 0 only when all four tie. Both edges' ports are
			// read through the first edge's graph, so both must belong to it.
			case 0:
			{
				GraphAlgorithms.Edge first = (GraphAlgorithms.Edge)x;
				GraphAlgorithms.Edge second = (GraphAlgorithms.Edge)y;
				App.Maps.LayoutGraph graph = (App.Maps.LayoutGraph)first.Graph;
				GraphAlgorithms.Vertex target = first.Target;
				GraphAlgorithms.Vertex target2 = second.Target;
				double targetDiff = this.nodeValues.GetDoubleValue(target) - this.nodeValues.GetDoubleValue(target2);
				if (targetDiff == 0.0)
				{
					double firstTargetOffset = EdgeComparer.ComputePortOffsetReverse(App.Maps.PortSide.GetTargetConstraint(graph, first), graph.GetTargetPointRel(first));
					double secondTargetOffset = EdgeComparer.ComputePortOffsetReverse(App.Maps.PortSide.GetTargetConstraint(graph, second), graph.GetTargetPointRel(second));
					double targetOffsetDiff = firstTargetOffset - secondTargetOffset;
					if (targetOffsetDiff == 0.0)
					{
						double sourceDiff = this.nodeValues.GetDoubleValue(first.Source) - this.nodeValues.GetDoubleValue(second.Source);
						if (sourceDiff == 0.0)
						{
							double firstSourceOffset = EdgeComparer.ComputePortOffset(App.Maps.PortSide.GetSourceConstraint(graph, first), graph.GetSourcePointRel(first));
							double secondSourceOffset = EdgeComparer.ComputePortOffset(App.Maps.PortSide.GetSourceConstraint(graph, second), graph.GetSourcePointRel(second));
							double sourceOffsetDiff = firstSourceOffset - secondSourceOffset;
							if (sourceOffsetDiff > 0.0)
							{
								result = 1;
							}
							else
							{
								if (sourceOffsetDiff < 0.0)
								{
									result = -1;
								}
								else
								{
									result = 0;
								}
							}
						}
						else
						{
							if (sourceDiff > 0.0)
							{
								result = 1;
							}
							else
							{
								if (sourceDiff < 0.0)
								{
									result = -1;
								}
								else
								{
									result = 0;
								}
							}
						}
					}
					else
					{
						if (targetOffsetDiff > 0.0)
						{
							result = 1;
						}
						else
						{
							if (targetOffsetDiff < 0.0)
							{
								result = -1;
							}
							else
							{
								result = 0;
							}
						}
					}
				}
				else
				{
					if (targetDiff > 0.0)
					{
						result = 1;
					}
					else
					{
						if (targetDiff < 0.0)
						{
							result = -1;
						}
						else
						{
							result = 0;
						}
					}
				}
				break;
			}
			// Source-first mirror of mode 0: source value, source port offset, target value, then
			// target port offset.
			case 1:
			{
				GraphAlgorithms.Edge first = (GraphAlgorithms.Edge)x;
				GraphAlgorithms.Edge second = (GraphAlgorithms.Edge)y;
				App.Maps.LayoutGraph graph = (App.Maps.LayoutGraph)first.Graph;
				GraphAlgorithms.Vertex source = first.Source;
				GraphAlgorithms.Vertex source2 = second.Source;
				double sourceDiff = this.nodeValues.GetDoubleValue(source) - this.nodeValues.GetDoubleValue(source2);
				if (sourceDiff == 0.0)
				{
					double firstSourceOffset = EdgeComparer.ComputePortOffset(App.Maps.PortSide.GetSourceConstraint(graph, first), graph.GetSourcePointRel(first));
					double secondSourceOffset = EdgeComparer.ComputePortOffset(App.Maps.PortSide.GetSourceConstraint(graph, second), graph.GetSourcePointRel(second));
					double sourceOffsetDiff = firstSourceOffset - secondSourceOffset;
					if (sourceOffsetDiff == 0.0)
					{
						double targetDiff = this.nodeValues.GetDoubleValue(first.Target) - this.nodeValues.GetDoubleValue(second.Target);
						if (targetDiff == 0.0)
						{
							double firstTargetOffset = EdgeComparer.ComputePortOffsetReverse(App.Maps.PortSide.GetTargetConstraint(graph, first), graph.GetTargetPointRel(first));
							double secondTargetOffset = EdgeComparer.ComputePortOffsetReverse(App.Maps.PortSide.GetTargetConstraint(graph, second), graph.GetTargetPointRel(second));
							double targetOffsetDiff = firstTargetOffset - secondTargetOffset;
							if (targetOffsetDiff > 0.0)
							{
								result = 1;
							}
							else
							{
								if (targetOffsetDiff < 0.0)
								{
									result = -1;
								}
								else
								{
									result = 0;
								}
							}
						}
						else
						{
							if (targetDiff > 0.0)
							{
								result = 1;
							}
							else
							{
								if (targetDiff < 0.0)
								{
									result = -1;
								}
								else
								{
									result = 0;
								}
							}
						}
					}
					else
					{
						if (sourceOffsetDiff > 0.0)
						{
							result = 1;
						}
						else
						{
							if (sourceOffsetDiff < 0.0)
							{
								result = -1;
							}
							else
							{
								result = 0;
							}
						}
					}
				}
				else
				{
					if (sourceDiff > 0.0)
					{
						result = 1;
					}
					else
					{
						if (sourceDiff < 0.0)
						{
							result = -1;
						}
						else
						{
							result = 0;
						}
					}
				}
				break;
			}
			// Compares x and y directly as keys of the value store, without casting them to edges.
			case 2:
			{
				double valueDiff = this.nodeValues.GetDoubleValue(x) - this.nodeValues.GetDoubleValue(y);
				if (valueDiff > 0.0)
				{
					result = 1;
				}
				else
				{
					if (valueDiff < 0.0)
					{
						result = -1;
					}
					else
					{
						result = 0;
					}
				}
				break;
			}
			// Source port offset only, so node values play no part.
			case 3:
			{
				GraphAlgorithms.Edge first = (GraphAlgorithms.Edge)x;
				GraphAlgorithms.Edge second = (GraphAlgorithms.Edge)y;
				App.Maps.LayoutGraph graph = (App.Maps.LayoutGraph)first.Graph;
				double firstOffset = EdgeComparer.ComputePortOffset(App.Maps.PortSide.GetSourceConstraint(graph, first), graph.GetSourcePointRel(first));
				double secondOffset = EdgeComparer.ComputePortOffset(App.Maps.PortSide.GetSourceConstraint(graph, second), graph.GetSourcePointRel(second));
				double offsetDiff = firstOffset - secondOffset;
				if (offsetDiff > 0.0)
				{
					result = 1;
				}
				else
				{
					if (offsetDiff < 0.0)
					{
						result = -1;
					}
					else
					{
						result = 0;
					}
				}
				break;
			}
			// Target port offset only, on the reversed scale.
			case 4:
			{
				GraphAlgorithms.Edge first = (GraphAlgorithms.Edge)x;
				GraphAlgorithms.Edge second = (GraphAlgorithms.Edge)y;
				App.Maps.LayoutGraph graph = (App.Maps.LayoutGraph)first.Graph;
				double firstOffset = EdgeComparer.ComputePortOffsetReverse(App.Maps.PortSide.GetTargetConstraint(graph, first), graph.GetTargetPointRel(first));
				double secondOffset = EdgeComparer.ComputePortOffsetReverse(App.Maps.PortSide.GetTargetConstraint(graph, second), graph.GetTargetPointRel(second));
				double offsetDiff = firstOffset - secondOffset;
				if (offsetDiff > 0.0)
				{
					result = 1;
				}
				else
				{
					if (offsetDiff < 0.0)
					{
						result = -1;
					}
					else
					{
						result = 0;
					}
				}
				break;
			}
			}
			return result;
		}
		/// <summary>
		/// Source-end key: north ports fall near -0.3, west near -0.1, east near 0.1, and any other
		/// side near 0, each shifted by a coordinate divided by 10000. An east port at y 50 gives
		/// 0.1 - 0.005 = 0.095, and a null side gives 0. The bands cannot overlap while coordinates
		/// stay under 500 in magnitude.
		/// </summary>
		public static double ComputePortOffset(App.Maps.PortSide side, App.Geometry.Point2 offset)
		{
			if (side == null)
			{
				return 0.0;
			}
			double x = offset.XCoord;
			double y = offset.YCoord;
			if (side.AtEast)
			{
				return 0.1 - y / 10000.0;
			}
			if (side.AtWest)
			{
				return -0.1 + y / 10000.0;
			}
			if (side.AtNorth)
			{
				return -0.3 - x / 10000.0;
			}
			return x / 10000.0;
		}
		/// <summary>
		/// Target-end key: south takes the lowest band, and the sign of the coordinate term flips
		/// on east and west, so an east port at y 50 gives 0.105 here.
		/// </summary>
		public static double ComputePortOffsetReverse(App.Maps.PortSide side, App.Geometry.Point2 offset)
		{
			if (side == null)
			{
				return 0.0;
			}
			double x = offset.XCoord;
			double y = offset.YCoord;
			if (side.AtEast)
			{
				return 0.1 + y / 10000.0;
			}
			if (side.AtWest)
			{
				return -0.1 - y / 10000.0;
			}
			if (side.AtSouth)
			{
				return -0.3 - x / 10000.0;
			}
			return x / 10000.0;
		}
		/// <summary>
		/// The same instance is equal; otherwise equality needs the very same store reference and
		/// the same mode.
		/// </summary>
		public override bool Equals(object other)
		{
			if (!(other is GraphLayout.EdgeComparer))
			{
				return false;
			}
			if (this != other)
			{
				return this.nodeValues == ((GraphLayout.EdgeComparer)other).nodeValues && this.Mode == ((GraphLayout.EdgeComparer)other).Mode;
			}
			return true;
		}
		/// <summary>
		/// Combines the store's hash (0 for a null store) with the mode, so comparers that are
		/// equal under Equals hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			int hash = (this.nodeValues != null) ? this.nodeValues.GetHashCode() : 0;
			return 31 * hash + (int)this.Mode;
		}
	}
}
