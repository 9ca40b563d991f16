/*
 * Seventeen single bits from 1 to 65536, plus five composites. AssignLayers (33) is Tree and
 * NodeCriteriaRootNodeDepthFirstNumber, and TreeLayouter (57) adds NodeCriteria and
 * NodeCriteriaTreeDepthOnly to these. HierarchicLayouter (198) is RootNodes, Edges,
 * SwimLaneDescriptors and EdgeCriteriaTreeEdge. SwimLaneLayouter (255) is every bit from 1 to 128,
 * and BasicRouter (130816) is every bit from 256 to 65536.
 */
namespace App.Maps
{
	using System;
	
	[Flags]
	internal enum ViewFlags : int
	{
		Tree                                      = 1,
		RootNodes                                 = 2,
		Edges                                     = 4,
		NodeCriteria                              = 8,
		NodeCriteriaTreeDepthOnly                 = 16,
		NodeCriteriaRootNodeDepthFirstNumber      = 32,
		SwimLaneDescriptors                       = 64,
		EdgeCriteriaTreeEdge                      = 128,
		EdgeCriteriaSwimLaneEdgeDirection         = 256,
		EdgeCriteriaSelfLoop                      = 512,
		EdgeCriteriaReversed                      = 1024,
		LayerCriteria                             = 2048,
		Port                                      = 4096,
		Orientation                               = 8192,
		NodeSize                                  = 16384,
		SwimLaneCaption                           = 32768,
		IsSameLayerEdge                           = 65536,
		AssignLayers                              = 33,
		BasicRouter                               = 130816,
		TreeLayouter                              = 57,
		HierarchicLayouter                        = 198,
		SwimLaneLayouter                          = 255,
	}
}
