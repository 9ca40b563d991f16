using System;
using System.Collections;
using System.Reflection;

namespace ZalriLio.Profiler.Engine.Memory
{
	/// <summary>
	/// This class represents a collection of <see cref="ObjectInfo"/> objects.
	/// </summary>
	/// <remarks>
	/// This class and its children have members that can not be listed here. Please refer to the "Members of the 
	/// ZalriLio.Profiler.Engine.Memory Namespace" page for more documentation about the available methods and 
	/// properties of this class.
	/// </remarks>
	[DefaultMember("Item")]
	public sealed class ObjectInfos : ICollection
	{
		#region Fields
		/// <summary>
		/// uniqueIds must be in ascending order for FindIndex; objectInfos runs parallel to it.
		/// </summary>
		private UInt64[] uniqueIds;
		private ObjectInfo[] objectInfos;
		/// <summary>
		/// objectIds is sorted and searched by FindIndexRef; referenceIds holds, at the same index,
		/// the key to search for in uniqueIds.
		/// </summary>
		private UInt64[] objectIds;
		private UInt64[] referenceIds;
		#endregion

		#region Constructor
		internal ObjectInfos()
		{
			InitializeCapacity(0);
		}
		#endregion

		internal void InitializeCapacity(int size)
		{
			this.uniqueIds = new UInt64[size];
			this.objectInfos = new ObjectInfo[size];
			this.objectIds = new UInt64[size];
			this.referenceIds = new UInt64[size];
		}

		#region Internal properties/methods
		internal UInt64[] UniqueIds
		{
			get
			{	
				return this.uniqueIds;
			}
		}

		internal ObjectInfo[] GetObjects()
		{
			return this.objectInfos;
		}

		internal UInt64[] GetSortedUniqueIds()
		{
			return this.objectIds;
		}

		internal UInt64[] GetAddressesByUniqueId()
		{
			return this.referenceIds;
		}

		/// <summary>
		/// Binary search that narrows to two neighbouring slots and then tests both. Example: with
		/// ids {2,5,9} and a search for 9, min=1 and max=2, and max matches.
		/// </summary>
		private bool FindIndex(UInt64 uniqueId, ref int index)
		{
			uint min = 0;
			uint max = (uint)(this.uniqueIds.Length-1);

			if (this.uniqueIds.Length == 0)
				return false;

			// Stops once min and max are adjacent, so a single-element array never enters the
			// loop.
			while (max > min + 1)
			{
				uint med = ((uint)(max + min)/2);
				if (this.uniqueIds[med] > uniqueId)
					max = med;
				else
					min = med;
			}
			if (uniqueId == this.uniqueIds[min])
			{	
				index = (int)min;
				return true;
			}
			else if (uniqueId == this.uniqueIds[max])
			{	
				index = (int)max;
				return true;
			}
			else
			{
				// Not Found !
				return false;
			}
		}

		private bool FindIndexRef(UInt64 referenceId, ref int index)
		{
			UInt64 min = 0;
			UInt64 max = (UInt64)(this.objectIds.Length-1);

			if (this.objectIds.Length == 0)
				return false;

			while (max > min + 1)
			{
				UInt64 med = ((UInt64)(max + min)/2);
				if (this.objectIds[med] > referenceId)
					max = med;
				else
					min = med;
			}
			if (referenceId == this.objectIds[min])
			{	
				index = (int)min;
				return true;
			}
			else if (referenceId == this.objectIds[max])
			{	
				index = (int)max;
				return true;
			}
			else
			{
				// Not Found !
				return false;
			}
		}

		internal ObjectInfo GetObjectAt(UInt64 uniqueId)
		{
			int index = 0;
			if (this.FindIndex(uniqueId, ref index))
			{
				return this.objectInfos[index];
			}
			else
			{
				return ObjectInfo.GetEmptyObjectInfo(uniqueId);
			}
		}
		#endregion

		#region Public properties/methods
		/// <summary>
		/// Return an ObjectInfo from its UniqueID or null if not found.
		/// </summary>
		/// <param name="uniqueID">The unique ID of the ObjectInfo to return.</param>
		/// <returns>An ObjectInfo having the specified unique ID or null if not found.</returns>
        public ObjectInfo GetFromUniqueID(UInt64 uniqueId)
		{
		    // Two steps: the id is found in objectIds, then its paired referenceIds value is found
		    // in uniqueIds. A miss at either step gives null.
		    ObjectInfo objectInfo = null; 
		    int index = 0;

			if (this.FindIndexRef(uniqueId, ref index))
			{		
			    // index is reused, so after this call it points into uniqueIds and not into
			    // objectIds.
			    if (this.FindIndex(referenceIds[index], ref index))
			    {
				    objectInfo = this.objectInfos[index];
			    }
            }
			return objectInfo;
		}

		/// Lookup by a name that ends with the unique ID after the first dot
		internal ObjectInfo GetObjectByName(string name)
		{
			int idx = name.IndexOf('.');
			if (idx == -1)
				throw (new ArgumentException("Invalid object name: " + name));
			UInt64 uniqueId = Convert.ToUInt64(name.Substring(idx+1));
			return this.GetFromUniqueID(uniqueId);
		}

		internal void ResolveAllReferences()
		{
			foreach (ObjectInfo objInfo in this.objectInfos)
			{
				ResolveReferences(objInfo);
			}
		}

		/// <summary>
		/// Replaces the UInt64 id arrays with ObjectInfo arrays; running it twice fails the cast,
		/// so resolve each object only once.
		/// </summary>
		internal void ResolveReferences(ObjectInfo objInfo)
		{
			UInt64[] referenceIds = (UInt64[])objInfo.objReferences;
			ObjectInfo[] objReferences = new ObjectInfo[referenceIds.Length];
			for (int i = 0; i < referenceIds.Length; i++)
			{
				// Ids that are not found become empty placeholder objects and never null.
				objReferences[i] = this.GetObjectAt(referenceIds[i]);
			}
			objInfo.objReferences = objReferences;

			referenceIds = (UInt64[])objInfo.objReferencedBy;
			objReferences = new ObjectInfo[referenceIds.Length];
			for (int i = 0; i < referenceIds.Length; i++)
			{
				objReferences[i] = this.GetObjectAt(referenceIds[i]);
			}
			objInfo.objReferencedBy = objReferences;
		}
		#endregion

		#region ICollection Interface and IEnumerable Interface
		/// <summary>
		/// Returns and IEnumerable object that can be used to enumerate this collection.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator()
		{
			return objectInfos.GetEnumerator();
		}

		/// <summary>
		/// Returns the number of objects present in this collection.
		/// </summary>
		public int Count
		{
			get
			{	
				return objectInfos.Length;
			}
		}

		/// <summary>
		/// Indicates if this collection is synchronized.
		/// </summary>
		public bool IsSynchronized
		{
			get
			{	
				return objectInfos.IsSynchronized;
			}
		}

		/// <summary>
		/// Returns an object that can be used to synchronize this collection.
		/// </summary>
		public object SyncRoot
		{
			get
			{	
				return objectInfos.SyncRoot;
			}
		}		

		/// <summary>
		/// Copies the objects present in this collection into the specified Array object.
		/// </summary>
		/// <param name="array">Array where this collection's objects will be copied.</param>
		/// <param name="index">Offset where this collection's objects will be copied to.</param> 
		public void CopyTo(Array array, int index)
		{
			this.objectInfos.CopyTo(array, index);
		}		
		#endregion
	}
}
