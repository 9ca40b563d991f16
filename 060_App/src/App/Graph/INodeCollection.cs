/*
 * Observable, non-generic list of nodes with an INode indexer and a Contains that takes an INode.
 */
namespace App.Graph
{
	using System.Collections;
	
	public interface INodeCollection : IEnumerable, IList, ICollection, IObservableCollection
	{
		INode this[int index]
		{
			get;
		}

bool Contains(INode node);
	}
}
