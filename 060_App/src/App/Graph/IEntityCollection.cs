/*
 * Observable list of graph items indexed as IGraphItem, the common base of INode and IEdge.
 */
namespace App.Graph
{
	using System.Collections;
	
	public interface IEntityCollection : IEnumerable, IList, ICollection, IObservableCollection
	{
		IGraphItem this[int index]
		{
			get;
		}
	}
}
