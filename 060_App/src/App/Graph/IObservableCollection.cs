/*
 * Non-generic list with a CollectionChanged event and a GetItems method that returns the items as
 * an IList.
 */
namespace App.Graph
{
	using System.Collections;
	using System.ComponentModel;
	
	public interface IObservableCollection : IEnumerable, IList, ICollection
	{
		event CollectionChangeEventHandler CollectionChanged;
		IList GetItems();
	}
}
