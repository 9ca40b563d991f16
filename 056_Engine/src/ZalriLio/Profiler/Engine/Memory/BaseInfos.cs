using System;
using System.Collections;

namespace ZalriLio.Profiler.Engine.Memory
{

	/// <summary>
	/// This class represents a collection of <see cref="BaseInfo"/> objects and serves as bases for all collections.
	/// </summary>
	/// <remarks>
	/// This class and its children have members that can not be listed here. Please refer to the "Members of the 
	/// ZalriLio.Profiler.Engine.Memory Namespace" page for more documentation about the available methods and 
	/// properties of this class.
	/// </remarks>
	public abstract class BaseInfos : ICollection
	{
        /// <summary>
        /// Keys are the ids each subclass uses, and callers look them up with the matching unsigned
        /// type (a ushort key never equals a uint key in a Hashtable).
        /// </summary>
        internal Hashtable Items = new Hashtable();

		#region Constructor
		internal BaseInfos()
		{
		}
		#endregion

		#region ICollection Interface and IEnumerable Interface
		/// <summary>
		/// Returns and IEnumerable object that can be used to enumerate this collection.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator()
		{
			// Enumerates the values only, in hash order and not in id order.
			return Items.Values.GetEnumerator();
		}

		/// <summary>
		/// Returns the number of objects present in this collection.
		/// </summary>
		public int Count
		{
			get
			{	
				return Items.Count;
			}
		}

		/// <summary>
		/// Indicates if this collection is synchronized.
		/// </summary>
		public bool IsSynchronized
		{
			get
			{	
				return Items.IsSynchronized;
			}
		}

		/// <summary>
		/// Returns an object that can be used to synchronize this collection.
		/// </summary>
		public object SyncRoot
		{
			get
			{	
				return Items.SyncRoot;
			}
		}		

		/// <summary>
		/// Copies the objects present in this collection into the specified Array object.
		/// </summary>
		/// <param name="array">Array where this collection's objects will be copied.</param>
		/// <param name="index">Offset where this collection's objects will be copied to.</param> 
		public void CopyTo(Array array, int index)
		{
            Items.CopyTo(array, index);
		}		
		#endregion

        internal bool ContainsId(uint uniqueID)
        {
            // A boxed uint only matches uint keys, so this finds nothing in tables keyed by
            // ushort.
            return Items.Contains(uniqueID);
        }

        /// <summary>
        /// Exposes the live table, so changes made through it bypass the subclass's secondary
        /// indexes.
        /// </summary>
        internal Hashtable Table
        {
            get
            {
                return Items;
            }
        }
	}
}
