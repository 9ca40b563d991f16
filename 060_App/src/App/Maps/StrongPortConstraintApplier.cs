/*
 * Keeps the end points of edges with strong port sides unchanged across the core layout. Before
 * LayoutCore it records the relative source and target points of each edge whose stored side is
 * strong. Afterwards it writes those points back. Edges without a strong side keep what the core
 * layout produced, as do graphs without the matching data provider.
 */
using Algorithms;
using App.Geometry;
using GraphAlgorithms;

namespace App.Maps
{
	/// <summary>
	/// Remembers the end points of edges whose source or target side is strong,
	/// runs the core layout and then restores those end points.
	/// </summary>
	internal class StrongPortConstraintApplier : LayoutStageBase
	{
		public override bool TryApply(LayoutGraph graph)
		{
			return true;
		}

		public override void Apply(LayoutGraph graph)
		{
			var sourceSides = graph.GetDataProvider(PortConstraintKeys.SourcePortConstraintKey);
			var targetSides = graph.GetDataProvider(PortConstraintKeys.TargetPortConstraintKey);
			var sourcePoints = MapFactory.CreateDefaultWritableNodeMap();
			var targetPoints = MapFactory.CreateDefaultWritableNodeMap();
			var cursor = graph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				var edge = cursor.Edge;
				if (sourceSides != null)
				{
					var sourceSide = (PortSide) sourceSides.GetValue(edge);
					if (sourceSide != null && sourceSide.Strong)
					{
						// The point is read as relative and later set as relative, so these two
						// calls must stay paired.
						sourcePoints.SetObject(edge, graph.GetSourcePointRel(edge));
					}
				}
				if (targetSides != null)
				{
					var targetSide = (PortSide) targetSides.GetValue(edge);
					if (targetSide != null && targetSide.Strong)
					{
						targetPoints.SetObject(edge, graph.GetTargetPointRel(edge));
					}
				}
				cursor.Advance();
			}
			LayoutCore(graph);
			var restoreCursor = graph.GetEdgeCursor();
			while (restoreCursor.IsValid)
			{
				var edge = restoreCursor.Edge;
				Point2 point;
				// A non-null entry exists only for edges recorded in the first pass.
				if ((point = (Point2) sourcePoints.GetValue(edge)) != null)
				{
					graph.SetSourcePointRel(edge, point);
				}
				if ((point = (Point2) targetPoints.GetValue(edge)) != null)
				{
					graph.SetTargetPointRel(edge, point);
				}
				restoreCursor.Advance();
			}
		}
	}
}
