/*
 * Read-only, index-ordered list of StorageElement objects, built only through FromStatStgList,
 * which converts raw STATSTG records in input order.
 */
using System.Collections;
using System.Runtime.InteropServices.ComTypes;

namespace App.Core
{
	internal class StorageElementCollection : IEnumerable
	{
		private readonly ArrayList elements = new ArrayList();

		public int Count => elements.Count;

		public StorageElement this[int index] => (StorageElement)elements[index];

		private StorageElementCollection()
		{
		}

		public IEnumerator GetEnumerator()
		{
			return elements.GetEnumerator();
		}

		public static StorageElementCollection FromStatStgList(IList list)
		{
			StorageElementCollection collection = new StorageElementCollection();
			// The foreach casts each item, so a list holding anything but STATSTG throws
			// InvalidCastException.
			foreach (STATSTG item in list)
			{
				StorageElement element = StorageElement.FromStatStg(item);
				if (element != null)
				{
					collection.elements.Add(element);
				}
			}
			return collection;
		}
	}
}
