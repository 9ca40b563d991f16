/*
 * An ICursor that also exposes an Edge and moves forward or backward with wrap-around.
 */
namespace GraphAlgorithms
{
	internal interface IEdgeCursor : ICursor
	{
		Edge Edge
		{
			get;
		}
		
		void MoveForwardWrap
			();
		
		void MoveBackwardWrap
			();
	}
}
