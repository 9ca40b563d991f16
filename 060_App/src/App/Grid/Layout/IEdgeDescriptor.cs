/*
 * Read-only view of an edge in the layered layout: its EdgeKind, its associated node and edge, and
 * the port constraint and candidate collection at each end. It also gives the source, target and
 * own group objects, the reversal and same-layer flags, and its OrthogonalRoutingSettings.
 */
namespace App.Grid.Layout
{
	using Collections;
	using GraphAlgorithms;
	using App.Maps;
	
	internal interface IEdgeDescriptor
	{
		EdgeKind Type
		{
			get;
		}
		
		Vertex AssociatedNode
		{
			get;
		}
		
		Edge AssociatedEdge
		{
			get;
		}
		
		PortSide SourcePortConstraint
		{
			get;
		}
		
		IObjectCollection SourceCandidates
		{
			get;
		}
		
		PortSide TargetPortConstraint
		{
			get;
		}
		
		IObjectCollection TargetCandidates
		{
			get;
		}
		
		object SourceGroup
		{
			get;
		}
		
		object TargetGroup
		{
			get;
		}
		
		object Group
		{
			get;
		}
		
		bool Reversed
		{
			get;
		}
		
		bool UpperSameLayerEdge
		{
			get;
		}
		
		OrthogonalRoutingSettings EdgeLayoutDescriptor
		{
			get;
		}
		
		/// <summary>
		/// The only member of this interface with a setter.
		/// </summary>
		bool FallbackUpperSameLayerEdge
		{
			get; set;
		}
	}
}
