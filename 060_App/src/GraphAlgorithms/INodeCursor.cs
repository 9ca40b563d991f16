/*
 * An ICursor that exposes a Vertex and moves forward or backward with wrap-around, as IEdgeCursor
 * does for edges.
 */
namespace GraphAlgorithms
{
	internal interface INodeCursor : ICursor
	{
		Vertex Node
		{
			get;
		}
		
		void MoveForwardWrap
			();
		
		void MoveBackwardWrap
			();
	}
}
