using System.Collections;
using System.Collections.Specialized;
using ZalriLio.SQL.Shared;

namespace ZalriLio.DalbeBex.Engine
{
	/// <summary>
	/// Base class representing a collection of Mapping obejcts.
	/// </summary>
	public abstract class Mappings : IList, ICancellable
	{
		#region Protected properties
		// Context passed to the key function to allow context
		// sensitive join hueristic
		protected object m_Context = null;
		// Function that builds the matching key for a database object.
		// It is used by CreateMappings when pairing objects from both collections.
		protected PrepareStringDelegate m_PrepareString;
		#endregion

		#region Private properties
		/// <summary>
		/// nList holds every mapping in display order, while nMapping1 and nMapping2 index the same
		/// mappings by the fully qualified name of the object in slot one or slot two. A mapping
		/// whose slot is null has no entry in the matching table. RealAdd and RealRemove keep all
		/// three in step.
		/// </summary>
		private ArrayList nList;
		private HybridDictionary nMapping1;
		private HybridDictionary nMapping2;

		private StatusEventHandler onStatus;
		/// <summary>
		/// Set by CancelOperation and checked once per object inside CreateMappings; it is reset at
		/// the start of each CreateMappings call.
		/// </summary>
		private bool fCancel; // Cancel operation flag
		#endregion

		#region Constructors
		/// <summary>
		/// Create an empty mappings collection.
		/// </summary>
		protected Mappings()
		{
			nList = new ArrayList();
			nMapping1 = new HybridDictionary();
			nMapping2 = new HybridDictionary();
		}

		/// <summary>
		/// Create an empty mappings collection with a custom PrepareStringDelegate.
		/// </summary>
		protected Mappings(PrepareStringDelegate prepareStringDelegate)
			: this()
		{
			if (prepareStringDelegate == null)
			{
				// With no key function given, objects pair only when their fully qualified names
				// are identical.
				m_PrepareString = UseFullyQualifiedName;
			}
			else
			{
				m_PrepareString = prepareStringDelegate;
			}
		}

		/// <summary>
		/// Create a copy of the mappings collection
		/// </summary>
		protected Mappings(Mappings mappings) : this()
		{
			m_Context = mappings.m_Context;
			m_PrepareString = mappings.m_PrepareString;
			onStatus = mappings.onStatus;
			foreach (Mapping map in mappings)
			{
				// Each mapping is cloned before it is added, so splitting or rejoining mappings in
				// the copy leaves the source collection's Mapping objects untouched.
				Add(((System.ICloneable)map).Clone());
			}
		}
		#endregion

		#region Abstract members
		/// <summary>
		/// Join two database objects into a new mapping.
		/// </summary>
		/// <param name="obj1">Database Object #1, may be null</param>
		/// <param name="obj2">Database Object #2, may be null</param>
		/// <returns>The mapping created</returns>
		public abstract Mapping Join(IDatabaseObject obj1, IDatabaseObject obj2);
		#endregion

		#region support functions
		/// <summary>
		/// Default key function used when no PrepareStringDelegate is supplied.
		/// </summary>
		/// <param name="obj">A database object to create a unique identifier from</param>
		/// <param name="fullname">Not used.</param>
		/// <param name="extra">Not used.</param>
		/// <returns>The fully qualified name of the database object.</returns>
		internal static string UseFullyQualifiedName(IDatabaseObject obj, bool fullname, object extra)
		{
			return obj.FullyQualifiedName;
		}

		/// <summary>
		/// Determine if a pair should be included in creating the
		/// mapping collection. Override this function and then call the base class 
		/// to determine whether to include in mapping to assist generating
		/// what you want.
		/// </summary>
		/// <param name="obj1">Database Object #1</param>
		/// <param name="obj2">Database Object #2</param>
		/// <param name="extra">Any extra context under which to enabling 
		/// or disabling the creation of Mappings</param>
		/// <returns>True to create a mapping, false to skip</returns>
		protected virtual bool ShouldInclude(IDatabaseObject obj1, IDatabaseObject obj2, object extra)
		{
			return true;
		}

		/// <summary>
		/// Split an existing mapping in two
		/// </summary>
		/// <param name="old1">The mapping to split</param>
		public virtual void Split(Mapping old1)
		{
			if (old1 == null)
			{
				//Needed to unit test the ArgumentException.
				throw (new System.ArgumentException("Argument must not be null", "old1"));
			}
			// A mapping with an empty side has nothing to split, so it is left as it is.
			if ((old1.m_obj1 != null) && (old1.m_obj2 != null))
			{
				// remove old map
				nList.Remove(old1);
				// join object one with nothing
				Join(old1.m_obj1, null);
				// join the object two with nothing
				Join(null, old1.m_obj2);
			}
		}

		/// <summary>
		/// Return a Mapping object from a database object
		/// </summary>
		/// <param name="in1">The database object to find in collection one</param>
		/// <returns>A mapping object containing the database object in the first slot</returns>
		protected Mapping FromOne(IDatabaseObject in1)
		{
			if (in1 == null)
			{
				//Needed to unit test the ArgumentException.
				throw (new System.ArgumentException("Argument must not be null", "in1"));
			}
			// The lookup always uses the fully qualified name, whatever key function
			// m_PrepareString holds.
			return nMapping1[in1.FullyQualifiedName] as Mapping;
		}

		/// <summary>
		/// Return a Mapping object from a fully qualified name
		/// </summary>
		/// <param name="in1">The fully qualified name of the database object to find in collection one</param>
		/// <returns>A mapping object containing the database object in the first slot</returns>
		public Mapping FromOne(string in1)
		{
			return nMapping1[in1] as Mapping;
		}

		/// <summary>
		/// Return a Mapping object from a database object
		/// </summary>
		/// <param name="in2">The database object to find in collection two</param>
		/// <returns>A mapping object containing the database object in the second slot</returns>
		protected Mapping FromTwo(IDatabaseObject in2)
		{
			if (in2 == null)
			{
				//Needed to unit test the ArgumentException.
				throw (new System.ArgumentException("Argument must not be null", "in2"));
			}
			return nMapping2[in2.FullyQualifiedName] as Mapping;
		}

		/// <summary>
		/// Return a Mapping object from a fully qualified name
		/// </summary>
		/// <param name="in2">The fully qualified name of the database object to find in collection two</param>
		/// <returns>A mapping object containing the database object in the second slot</returns>
		public Mapping FromTwo(string in2)
		{
			return nMapping2[in2] as Mapping;
		}
		/// <summary>
		/// Sort the Mappings by the string displayed
		/// </summary>
		public void Sort()
		{
			nList.Sort();
		}
		#endregion

		/// <summary>
		/// Pairs in1 against the current slot-two mappings, then in2 against the current slot-one
		/// mappings, using the key from m_PrepareString. When two objects on one side produce the
		/// same key, that key is set to null so that neither object pairs through it. Throws
		/// OperationCancelledException when cancelled, and leaves any mappings already changed in
		/// place.
		/// </summary>
		protected void CreateMappings(SerializableCollection in1, SerializableCollection in2, object extra, bool useFullName)
		{
			fCancel = false;
			int total = (in1 == null ? 0 : in1.Count) + (in2 == null ? 0 : in2.Count);
			if (total == 0)
			{
				// Nothing to pair, so no progress range is set up.
				this.Sort();
				return;
			}
			ProgressPercentageTracker prog = new ProgressPercentageTracker(this);
			prog.LowerLimit = 0;
			// The range is the total number of input objects, so each object visited, skipped or
			// not, counts once. Empty or null inputs return above, so the two limits always
			// differ here.
			prog.UpperLimit = total;
			// maintain some state information while adding mappings
			HybridDictionary addedList1Map = new HybridDictionary();
			// Maps a join key to its mapping, or to null when the key is ambiguous.
			HybridDictionary m_tMapping;

			// left join from the in1 collection to the in2 collection
			if (in1 != null)
			{
				m_tMapping = new HybridDictionary();
				foreach (DictionaryEntry de in nMapping2)
				{
					Mapping map = de.Value as Mapping;
					try
					{
						if (ShouldInclude(null, map.m_obj2, extra))
						{
							// Add throws ArgumentException on a duplicate key, and the handler
							// below then marks that key as ambiguous.
							m_tMapping.Add(m_PrepareString(map.m_obj2, useFullName, m_Context), map);
						}
					}
					catch (System.ArgumentException)
					{
						// The indexer overwrites the entry without throwing. Storing null means
						// later objects with this key are left unpaired.
						m_tMapping[m_PrepareString(map.m_obj2, useFullName, m_Context)] = null;
					}
				}

				foreach (IDatabaseObject obj in in1)
				{
					// if we should not test this, continue.
					if (!ShouldInclude(obj, null, extra))
					{
						prog.Increment();
						continue;
					}

					// support cancelling the operation
					if (this.fCancel == true)
					{
						throw new OperationCancelledException();
					}

					string key = m_PrepareString(obj, useFullName, m_Context);
					Mapping map = m_tMapping[key] as Mapping;
					if (map == null)
					{
						Join(obj, null);
					}
					else if (map.m_obj1 == null)
					{
						Remove(map);
						// The new pair is stored under the key so that a second in1 object with
						// the same key reaches the branch that splits it.
						m_tMapping[key] = Join(obj, map.m_obj2);
						// Records objects that were paired during this pass, so the in2 pass does
						// not split them again.
						addedList1Map.Add(obj.FullyQualifiedName, 1);
					}
					else if (map.m_obj1 != obj)
					{
						// A second, different in1 object has the same key, so the earlier pairing
						// is undone and the key is marked ambiguous.
						Split(map);
						Join(obj, null);
						m_tMapping[key] = null;
					}
					prog.Increment();
				}
			}

			// left join from the in2 collection to the in1 collection
			if (in2 != null)
			{
				m_tMapping = new HybridDictionary();
				foreach (DictionaryEntry de in nMapping1)
				{
					Mapping map = de.Value as Mapping;
					try
					{
						if (ShouldInclude(map.m_obj1, null, extra))
						{
							m_tMapping.Add(m_PrepareString(map.m_obj1, useFullName, m_Context), map);
						}
					}
					catch (System.ArgumentException)
					{
						m_tMapping[m_PrepareString(map.m_obj1, useFullName, m_Context)] = null;
					}
				}

				foreach (IDatabaseObject obj in in2)
				{
					// if we should not test this, continue.
					if (!ShouldInclude(null, obj, extra))
					{
						prog.Increment();
						continue;
					}

					// support cancelling the operation
					if (this.fCancel == true)
					{
						throw new OperationCancelledException();
					}

					string key = m_PrepareString(obj, useFullName, m_Context);
					Mapping map = m_tMapping[key] as Mapping;
					if (map == null)
					{
						Join(null, obj);
					}
					else if (map.m_obj2 == null)
					{
						Remove(map);
						m_tMapping[key] = Join(map.m_obj1, obj);
					}
					else if (!addedList1Map.Contains(map.m_obj1.FullyQualifiedName) && map.m_obj2 != obj)
					{
						Split(map);
						Join(null, obj);
						m_tMapping[key] = null;
					}
					prog.Increment();
				}
			}

			// sort the mappings in place, there's alot of them now!
			this.Sort();
		}

		/// <summary>
		/// Context in which mappings to occur within
		/// </summary>
		protected object Context
		{
			get
			{
				return m_Context;
			}
			set
			{
				m_Context = value;
			}
		}

		/// <summary>
		/// Clears the collection of mappings. 
		/// </summary>
		public void Clear()
		{
			nList.Clear();
			nMapping1.Clear();
			nMapping2.Clear();
		}

		/// <summary>
		/// Removes the element at the specified index of the
		/// Mappings
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove</param>
		public void RemoveAt(int index)
		{
			Mapping map = nList[index] as Mapping;
			if (map == null)
			{
				throw new System.ArgumentOutOfRangeException("index");
			}

			RealRemove(map);
		}

		/// <summary>
		/// Method to remove the mapping in-place, used internally.
		/// </summary>
		/// <param name="mapping">Mapping to remove</param>
		protected internal void RealRemove(Mapping mapping)
		{
			OnValidate(mapping);
			if (mapping.m_obj1 != null)
			{
				nMapping1.Remove(mapping.m_obj1.FullyQualifiedName);
			}
			if (mapping.m_obj2 != null)
			{
				nMapping2.Remove(mapping.m_obj2.FullyQualifiedName);
			}
			nList.Remove(mapping);
		}

		/// <summary>
		/// Method to add a mapping in-place with internally.
		/// </summary>
		/// <param name="mapping">Mapping to add</param>
		protected internal int RealAdd(Mapping mapping)
		{
			OnValidate(mapping);
			Mapping map1 = null, map2 = null;
			if (mapping.m_obj1 != null)
			{
				map1 = nMapping1[mapping.m_obj1.FullyQualifiedName] as Mapping;
				// An object can sit in only one mapping per side, so any older mapping that holds
				// it is removed first. The partner it had is rejoined below as a one-sided
				// mapping.
				if (map1 != null) Remove(map1);
				nMapping1[mapping.m_obj1.FullyQualifiedName] = mapping;
			}
			if (mapping.m_obj2 != null)
			{
				map2 = nMapping2[mapping.m_obj2.FullyQualifiedName] as Mapping;
				if (map2 != null) Remove(map2);
				nMapping2[mapping.m_obj2.FullyQualifiedName] = mapping;
			}
			if (map1 != null && map1.m_obj2 != null)
			{
				if (map1.m_obj2 != mapping.m_obj2)
					Join(null, map1.m_obj2);
			}
			if (map2 != null && map2.m_obj1 != null)
			{
				if (map2.m_obj1 != mapping.m_obj1)
					Join(map2.m_obj1, null);
			}
			return nList.Add(mapping);
		}

		#region IList Members

		/// <summary>
		/// Gets a value indicating whether the IList has a fixed size.
		/// </summary>
		public virtual bool IsFixedSize
		{
			get
			{
				return nList.IsFixedSize;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the IList is read-only.
		/// </summary>
		public virtual bool IsReadOnly
		{
			get
			{
				return nList.IsReadOnly;
			}
		}

		/// <summary>
		/// Gets or sets the element at the specified index.
		/// </summary>
		public virtual object this[int index]
		{
			get
			{
				return nList[index];
			}
			set
			{
				// Mappings are changed only through Add, Remove, Split and Join, so that the name
				// tables stay consistent.
				throw new System.NotImplementedException("Unable to set Mappings");
			}
		}

		/// <summary>
		/// Gets the mapping holding the object with the given fully qualified name,
		/// looking in mapping table 1 first and then in mapping table 2.
		/// </summary>
		public Mapping this[string fullyQualifiedName]
		{
			get
			{
				// When a name appears on both sides, the slot-one mapping is returned.
				if (nMapping1.Contains(fullyQualifiedName))
					return nMapping1[fullyQualifiedName] as Mapping;
				else if (nMapping2.Contains(fullyQualifiedName))
					return nMapping2[fullyQualifiedName] as Mapping;
				else
					return null;
			}
		}

		/// <summary>
		/// Adds an item to the IList.
		/// </summary>
		public int Add(object value)
		{
			OnValidate(value);
			return RealAdd((Mapping)value);
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the IList.
		/// </summary>
		public void Remove(object value)
		{
			OnValidate(value);

			RealRemove((Mapping)value);
		}

		/// <summary>
		/// Determines whether the IList contains a specific value.
		/// </summary>
		public bool Contains(object value)
		{
			OnValidate(value);

			return nList.Contains(value);
		}

		/// <summary>
		/// Determines the index of a specific item in the IList.
		/// </summary>
		public int IndexOf(object value)
		{
			OnValidate(value);

			return nList.IndexOf(value);
		}

		/// <summary>
		/// Validate the value before attempting to manipulate it, allowing
		/// the collection to conduct a short circuit operation.
		/// </summary>
		/// <param name="value">value or object to validate</param>
		protected virtual void OnValidate(object value)
		{
			if (!(value is Mapping))
				throw new System.ArgumentException("Mappings only supports mapping objects.", "value");
		}

		#endregion

		#region ICollection Members

		/// <summary>
		/// Gets a value indicating whether access to the collection is synchronized.
		/// </summary>
		public virtual bool IsSynchronized
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// syncRoot
		/// </summary>
		public object SyncRoot { get { return this; } }

		/// <summary>
		/// Copies the Mappings collection to a one-dimensional System.Array instance
		/// beginning at the specified index.
		/// </summary>
		public void CopyTo(System.Array array, int index)
		{
			nList.CopyTo(array, index);
		}

		#endregion

		#region ICollection Members

		/// <summary>
		/// Inserts an item to the IList at the specified index.
		/// </summary>
		public void Insert(int index, object value)
		{
			OnValidate(value);

			throw new System.NotImplementedException("Mappings.Insert not implemented");
		}

		#endregion

		#region IEnumerable Members

		/// <summary>
		/// Returns an iterator
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return nList.GetEnumerator();
		}

		#endregion

		public int Count { get { return nList.Count; } } // IList property

		public void CancelOperation() { this.fCancel = true; }

		/// <summary>
		/// Status event
		/// </summary>
		public StatusEventHandler Status { get { return this.onStatus; } set { this.onStatus = value; } }
	}
}
