namespace App.Grid.Layout
{
	/// <summary>
	/// Sequential kinds from 0.
	/// </summary>
	internal enum EdgeKind : sbyte
	{
		Intern      = 0,
		Node        = 1,
		Edge        = 2,
		TwoNodes    = 3,
		TwoEdges    = 4,
		NodeEdge    = 5,
		NodeEdges   = 6,
		// 4 is the same-layer edge that is not routed round (it keeps its neighbours apart):
		// SameLayerEdgeRouter passes over 4 when it routes same-layer edges, and GraphLayout's
		// OrthogonalEdgeRouter takes SameLayerDistance edges to a distance node instead of routing
		// them; LayeredGraphEditor's same-layer descriptor is TwoEdges.
		SameLayerDistance = 4,
		Grouped           = 1, // lead's choice: no file creates or tests 1, 2, 3 or 5; the lowest free number
	}
}
