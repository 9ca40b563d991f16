/*
 * Mutable, index-based assembly list with add, insert, remove, membership, index lookup and a
 * settable indexer.
 */
using System.Collections;

namespace Reflector.CodeModel
{
	public interface IAssemblyCollection : ICollection, IEnumerable
	{
		void Clear();

		void Add(IAssembly value);
		void Remove(IAssembly value);
		void Insert(int index, IAssembly value);
		void RemoveAt(int index);

		bool Contains(IAssembly value);
		int IndexOf(IAssembly value);

		IAssembly this[int index] { get; set; }
	}
}
