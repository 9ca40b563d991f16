/*
 * Composite values: SwimLaneLayouter (18) is SubLayoutUsePrimaryDirection plus AutoOptimizeLayers,
 * All (63) covers the six flags from 1 to 32, and ScalableSubLayouter (448) is 64 plus 128 plus
 * 256. DragTreeViewLayers shares the value 128 with OptimizedLayerSpacing, so a bit test matches
 * both.
 */
namespace App.Maps
{
	using System;
	
	[Flags]
	internal enum NodeFlags : int
	{
		SubLayoutOrientation          = 1,
		SubLayoutUsePrimaryDirection  = 2,
		SubLayoutSortEdges            = 4,
		AutoOrientNodes               = 8,
		AutoOptimizeLayers            = 16,
		OptimizeLayersSubLayoutOnly   = 32,
		OptimizeLayerSize             = 64,
		OptimizedLayerSpacing         = 128,
		ScalingSubLayoutOnly          = 256,
		SwimLaneLayouter              = 18,
		DragTreeViewLayers            = 128,
		All                           = 63,
		ScalableSubLayouter           = 448,
	}
}
