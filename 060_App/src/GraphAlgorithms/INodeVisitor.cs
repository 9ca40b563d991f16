/*
 * Receives GraphChangeEvent values through a single HandleChange method.
 */
namespace GraphAlgorithms
{
	internal interface INodeVisitor
	{
		void HandleChange
			(GraphChangeEvent change);
	}
}
