/*
 * Fills the copy factory with plain behaviour: each node and edge is made fresh in the target
 * graph, and nothing is taken from the original.
 */
namespace GraphAlgorithms
{
	using Algorithms;
	
	internal class DefaultGraphCopier:GraphCopier.ICopyFactory
	{
        #region ICopyFactory Members

		public virtual void BeginCopy(Graph2 sourceGraph, Graph2 targetGraph)
		{
		}
		
		/// <summary>
		/// Empty, so the given node and edge maps are ignored and no attribute data follows the
		/// copy.
		/// </summary>
		public virtual void CopyMappings(Graph2 sourceGraph, Graph2 targetGraph, zaldaNia.yFiles.Util.IMap nodeMap, zaldaNia.yFiles.Util.IMap edgeMap)
		{
		}
		
		public virtual Vertex CreateNode(Graph2 targetGraph, Vertex original)
		{
			return targetGraph.CreateNode();
		}
		
		public virtual Edge CreateEdge(Graph2 targetGraph, Vertex source, Vertex target, Edge original)
		{
			return targetGraph.CreateEdge(source, target);
		}
		
		public virtual Graph2 CreateGraph()
		{
			return new Graph2();
		}

        #endregion
    }
}
