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
	}
}
