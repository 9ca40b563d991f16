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
			// Always reports that this stage applies, whatever the graph.
			return true;
		}

		public override void Apply(LayoutGraph graph)
		{
			var sourceSides = graph.imethod_4(PortConstraintKeys.SourcePortConstraintKey);
			var targetSides = graph.imethod_4(PortConstraintKeys.TargetPortConstraintKey);
			var sourcePoints = MapFactory.CreateDefaultWritableNodeMap();
			var targetPoints = MapFactory.CreateDefaultWritableNodeMap();
			var cursor = graph.vmethod_25();
			while (cursor.Ok)
			{
				var edge = cursor.Edge;
				if (sourceSides != null)
				{
					var sourceSide = (PortSide) sourceSides.GetValue(edge);
					if (sourceSide != null && sourceSide.Strong)
					{
						// The end point is captured before the core layout runs, so later changes
						// by that layout are undone.
						sourcePoints.SetObject(edge, graph.vmethod_81(edge));
					}
				}
				if (targetSides != null)
				{
					var targetSide = (PortSide) targetSides.GetValue(edge);
					if (targetSide != null && targetSide.Strong)
					{
						targetPoints.SetObject(edge, graph.vmethod_82(edge));
					}
				}
				cursor.imethod_0();
			}
			// Restoring happens after the core layout, so the saved points overwrite whatever the
			// layout produced.
			LayoutCore(graph);
			var restoreCursor = graph.vmethod_25();
			while (restoreCursor.Ok)
			{
				var edge = restoreCursor.Edge;
				Point2 point;
				if ((point = (Point2) sourcePoints.GetValue(edge)) != null)
				{
					graph.vmethod_83(edge, point);
				}
				if ((point = (Point2) targetPoints.GetValue(edge)) != null)
				{
					graph.vmethod_84(edge, point);
				}
				restoreCursor.imethod_0();
			}
		}
	}
}
