/*
 * Records two compared objects with the kind of difference between them, and gathers such records
 * in an insertion-ordered collection. DifferenceCollection keeps a private ArrayList and forwards
 * counting, copying, enumeration and synchronization to it. Add is its only way to insert, so
 * every stored item is a Difference2 or null.
 */
#region Using Directives (1)

using System.Collections;
using ZalriLio.Shared.ComparisonInterfaces;

#endregion Using Directives 

namespace Dependencies
{
	internal class Difference2
	{
		#region Fields (3)

		private readonly object _objectIn1;
		private readonly object _objectIn2;
		private readonly DifferenceType _type;

		#endregion Fields 

		#region Constructors (1)

		/// <summary>
		/// No argument is checked, so either object may be null, and the values never change after
		/// construction.
		/// </summary>
		internal Difference2(object objectIn1, object objectIn2, DifferenceType type)
		{
			_objectIn1 = objectIn1;
			_objectIn2 = objectIn2;
			_type = type;
		}

		#endregion Constructors 

		#region Properties (3)

		internal object ObjectIn1
		{
			get { return _objectIn1; }
		}

		internal object ObjectIn2
		{
			get { return _objectIn2; }
		}

		internal DifferenceType DifferenceType
		{
			get { return _type; }
		}

		#endregion Properties 
	}

	internal class DifferenceCollection : IEnumerable, ICollection
	{
		#region Fields (1)

		private readonly IList _mList;

		#endregion Fields 

		#region Constructors (1)

		internal DifferenceCollection()
		{
			_mList = new ArrayList();
		}

		#endregion Constructors 

		#region Properties (5)

		public Difference2 this[int index]
		{
			// Because Add only accepts Difference2, the as cast returns the stored item unchanged;
			// an out-of-range index throws from the ArrayList.
			get { return _mList[index] as Difference2; }
		}

		public void CopyTo(System.Array array, int index)
		{
			_mList.CopyTo(array, index);
		}

		public int Count
		{
			get { return _mList.Count; }
		}

		public object SyncRoot
		{
			get { return _mList.SyncRoot; }
		}

		public bool IsSynchronized
		{
			get { return _mList.IsSynchronized; }
		}

		#endregion Properties 

		#region Methods (2)

		public IEnumerator GetEnumerator()
		{
			return _mList.GetEnumerator();
		}

		public void Add(Difference2 difference)
		{
			_mList.Add(difference);
		}

		#endregion Methods 
	}
}
