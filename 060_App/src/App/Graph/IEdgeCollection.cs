/*
 * Observable, non-generic list of edges with an IEdge indexer and a Contains that takes an IEdge.
 */
namespace App.Graph
{
	using System.Collections;
	
	public interface IEdgeCollection : IEnumerable, IList, ICollection, IObservableCollection
	{
		IEdge this[int index]
		{
			get;
		}
		
bool Contains(IEdge edge);
	}
}
