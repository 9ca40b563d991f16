/*
 * Object list contract that inherits both IList<object> and the non-generic IList. It redeclares
 * many of their members, several with new, so that a call through an IObjectList binds to a single
 * member. It adds an index-and-item Add, SetAt returning an object, bulk add, insert, retain and
 * remove over an IObjectCollection, iterators, sub-ranges and array copies.
 */
namespace  Collections
{
	using System.Collections.Generic;
	using System.Collections;
	
	internal interface IObjectList : IList<object>, IList, IObjectCollection
	{
		#region IList Member
		
		void Add
			(int index,
			 object item);
		
		/// <summary>
		/// Through an IObjectList reference, Add(object) returns a bool; the IList.Add it hides
		/// returns an int index.
		/// </summary>
		bool Add
			(object item);
		
		bool Empty
		{
			get;
		}
		
		int LastIndexOf
			(object item);
		
		/// <summary>
		/// Remove(int) returns an object, while Remove(object) below returns a bool. An int
		/// argument binds to Remove(int), so removing a boxed int by value needs an argument typed
		/// as object.
		/// </summary>
		new object Remove
			(int index);
		
		object SetAt
			(int index,
			 object item);
		
		bool InsertAllAt
			(int index,
			 IObjectCollection collection);
		
		bool AddAll
			(IObjectCollection collection);
		
		void Clear
			();
		
		bool Contains
			(object @object);
		
		bool ContainsAll
			(IObjectCollection collection);
		
		bool Equals
			(object @object);
		
		new object GetElementAt
			(int index);
		
		new int GetHashCode
			();
		
		int IndexOf
			(object @object);
		
		/// <summary>
		/// With this redeclaration, Count through an IObjectList binds here instead of being
		/// ambiguous between ICollection.Count and ICollection&lt;object&gt;.Count.
		/// </summary>
		int Count
		{
			get;
		}
		
		new IObjectIterator GetIterator
			();
		
		new IListIterator GetListIterator
			();
		
		new IListIterator GetListIteratorAt
			(int index);
		
		new bool Remove
			(object @object);
		
		new bool RetainAll
			(IObjectCollection collection);
		
		bool RemoveAll
			(IObjectCollection collection);
		
		new IObjectList GetRange
			(int fromIndex,
			 int toIndex);
		
		object[] ToArray
			();
		
		new System.Array CopyToTypedArray
			(System.Array array);
		#endregion
	}
}
