using System;

namespace App.Graph
{
	using System.Collections;
	using System.ComponentModel;
	
	/// <summary>
	/// A list that holds each item at most once. A hashtable alongside the list makes Contains and
	/// the duplicate check fast, and every member takes the shared lock.
	/// </summary>
	internal abstract class UniqueObservableList : IList, ICollection, IEnumerable, IObservableCollection
	{
		protected readonly object LockObject = new object();
		
		/// <summary>
		/// Keyed by the item itself, so uniqueness follows the items' Equals and GetHashCode. A
		/// null item makes Hashtable throw.
		/// </summary>
		protected IDictionary ItemLookup;
		
		protected ArrayList Items;
		
		private CollectionChangeEventHandler collectionChanged;

		public object SyncRoot
		{
			get
			{
				return this.LockObject;
			}
		}

		public bool IsSynchronized
		{
			get
			{
				return true;
			}
		}

		public event CollectionChangeEventHandler CollectionChanged
		{
			add
			{
				CollectionChangeEventHandler current = this.collectionChanged;
				CollectionChangeEventHandler previous;
				do
				{
					previous = current;
					CollectionChangeEventHandler combined = (CollectionChangeEventHandler)System.Delegate.Combine(previous, value);
					current = System.Threading.Interlocked.CompareExchange<CollectionChangeEventHandler>(ref this.collectionChanged, combined, previous);
				}
				while (current != previous);
			}
			remove
			{
				CollectionChangeEventHandler current = this.collectionChanged;
				CollectionChangeEventHandler previous;
				do
				{
					previous = current;
					CollectionChangeEventHandler combined = (CollectionChangeEventHandler)System.Delegate.Remove(previous, value);
					current = System.Threading.Interlocked.CompareExchange<CollectionChangeEventHandler>(ref this.collectionChanged, combined, previous);
				}
				while (current != previous);
			}
		}

		/// <summary>
		/// Protected constructor to prevent direct instantiation.
		/// </summary>
		protected UniqueObservableList()
		{
			this.Items = new ArrayList();
			this.ItemLookup = new Hashtable();
		}

		/// <summary>
		/// Copies through Add, so duplicates in the source collapse and no change event is raised.
		/// </summary>
		protected UniqueObservableList(UniqueObservableList source) : this()
		{
			this.Items.Clear();
			this.ItemLookup.Clear();
			IEnumerator enumerator = source.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					object current = enumerator.Current;
					this.Add(current);
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}

		/// <summary>
		/// Adds an object to the end of the collection if not already present,
		/// in which case it fails silently.
		/// </summary>
		/// <param name="value">The object to be added to the end of the collection.</param>
		/// <returns>The position into which the new element was inserted, or -1 to indicate that the item was not inserted into the collection.</returns>
		public int Add(object value)
		{
			int result;
			// The lookup and the list are changed together under the lock, so they never disagree.
			lock (this.LockObject)
			{
				if (!this.ItemLookup.Contains(value))
				{
					this.ItemLookup.Add(value, value);
					result = this.Items.Add(value);
				}
				else
				{
					result = -1;
				}
			}
			return result;
		}

		/// <summary>
		/// Determines whether the collection contains a certain value
		/// </summary>
		/// <param name="value">The value we're interested in</param>
		/// <returns>TRUE if collection contains this object; FALSE otherwise</returns>
		public bool Contains(object value)
		{
			bool result;
			lock (this.LockObject)
			{
				result = this.ItemLookup.Contains(value);
			}
			return result;
		}

		/// <summary>
		/// Clears the collection.
		/// </summary>
		public virtual void Clear()
		{
			lock (this.LockObject)
			{
				this.Items.Clear();
				this.ItemLookup.Clear();
			}
			// The reset is raised outside the lock, so handlers may call back into the list
			// without blocking on it.
			this.NotifyReset();
		}

		/// <summary>
		/// Returns the index of a specific object within the collection.
		/// </summary>
		/// <param name="value">The object we're interested in.</param>
		/// <returns>Where it is in the list, or -1 if it isn't.</returns>
		public int IndexOf(object value)
		{
			int result;
			lock (this.LockObject)
			{
				result = this.Items.IndexOf(value);
			}
			return result;
		}
		
		/// <summary>
		/// Inserts an object into the collection at a certain position
		/// </summary>
		/// <param name="index">Where you want it to go</param>
		/// <param name="value">The object to insert</param>
		public void Insert(int index, object value)
		{
			lock (this.LockObject)
			{
				if (!this.ItemLookup.Contains(value))
				{
					// Inserting first means an index out of range throws before the lookup is
					// touched, and both stay in step.
					this.Items.Insert(index, value);
					this.ItemLookup.Add(value, value);
				}
			}
		}

		/// <summary>
		/// Removes a specific item from the collection.
		/// </summary>
		/// <param name="value">The item to remove.</param>
		public void Remove(object value)
		{
			lock (this.LockObject)
			{
				if (this.ItemLookup.Contains(value))
				{
					this.Items.Remove(value);
					this.ItemLookup.Remove(value);
				}
			}
		}

		/// <summary>
		/// Removes an element at a specific index.
		/// </summary>
		/// <param name="index">The index of the unfortunate element to remove.</param>
		public void RemoveAt(int index)
		{
			lock (this.LockObject)
			{
				// The value at the index is read before the removal, so the lookup key matches the
				// item actually removed.
				this.ItemLookup.Remove(this.Items[index]);
				this.Items.RemoveAt(index);
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return this.Items.IsReadOnly;
			}
		}

		public bool IsFixedSize
		{
			get
			{
				return this.Items.IsFixedSize;
			}
		}

		object IList.this[int index]
		{
			get
			{
				object result;
				lock (this.LockObject)
				{
					result = this.Items[index];
				}
				return result;
			}
			// Assigning through the indexer keeps the lookup in step and fails silently on a duplicate.
			set
			{
				lock (this.LockObject)
				{
					object replaced = this.Items[index];
					if (!this.ItemLookup.Contains(value))
					{
						this.ItemLookup.Remove(replaced);
						this.Items[index] = value;
						this.ItemLookup.Add(value, value);
					}
				}
			}
		}

		public void CopyTo(Array array, int index)
		{
			lock (this.LockObject)
			{
				this.Items.CopyTo(array, index);
			}
		}

		public int Count
		{
			get
			{
				int count;
				lock (this.LockObject)
				{
					count = this.Items.Count;
				}
				return count;
			}
		}

		/// <summary>
		/// Only taking the enumerator is locked. Walking it while another thread changes the list
		/// throws, so use GetItems for a snapshot.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			IEnumerator enumerator;
			lock (this.LockObject)
			{
				enumerator = this.Items.GetEnumerator();
			}
			return enumerator;
		}

		public IList GetItems()
		{
			IList result;
			lock (this.LockObject)
			{
				result = new ArrayList(this.Items);
			}
			return result;
		}

		/// <summary>
		/// Adds only items not yet present and raises no change event; the caller must notify if
		/// needed.
		/// </summary>
		protected void AddRange(ICollection collection)
		{
			lock (this.LockObject)
			{
				IEnumerator enumerator = collection.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						object current = enumerator.Current;
						if (!this.ItemLookup.Contains(current))
						{
							this.ItemLookup.Add(current, current);
							this.Items.Add(current);
						}
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
		}

		protected void NotifyReset()
		{
			this.OnCollectionChanged(System.ComponentModel.CollectionChangeAction.Refresh, this);
		}

		protected void OnCollectionChanged(System.ComponentModel.CollectionChangeAction action, object element)
		{
			// Only a Refresh on reset is raised here; Add, Insert and the removals raise no change
			// events.
			CollectionChangeEventHandler handler = this.collectionChanged;
			if (handler != null)
			{
				handler(this, new System.ComponentModel.CollectionChangeEventArgs(action, element));
			}
		}
	}
}
