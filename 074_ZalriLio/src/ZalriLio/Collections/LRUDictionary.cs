/*
 * A Hashtable that also records the order in which keys are set: each indexer set moves the key to
 * the head of a doubly linked list, so the most recently set key is at the head and the least
 * recent at the tail. A second table links each key to its list node and each node back to its
 * key. Remove unlinks the node and drops both links before removing the entry from the base table.
 * The capacity is stored but does not limit the number of entries.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

namespace ZalriLio.Collections
{
	public class LRUDictionary : Hashtable
	{
		private int capacity;
		/// <summary>
		/// Holds two links per tracked key: the key to its LRUEntry, and that LRUEntry back to the
		/// key.
		/// </summary>
		private IDictionary backingDictionary;
		/// <summary>
		/// Head is the most recently set key and tail the least recent; both are null when no key
		/// is tracked.
		/// </summary>
		private LRUEntry lruHead;
		private LRUEntry lruTail;

		public LRUDictionary( int capacity ) : base(capacity)
		{
			Initialize(capacity,null,null);
		}

		public LRUDictionary( int capacity, IDictionary d ) : base(d)
		{
			Initialize(capacity,null,null);
		}

		public LRUDictionary( int capacity, IDictionary d, Single loadFactor) : base(d,loadFactor)
		{
			Initialize(capacity,null,null);
		}

		public LRUDictionary( int capacity, Int32 loadFactor) : base(capacity,loadFactor)
		{
			Initialize(capacity,null,null);
		}

		public LRUDictionary( int capacity, SerializationInfo info, StreamingContext context) : base(info,context)
		{
			Initialize(capacity,null,null);
		}

		public LRUDictionary( int capacity, IDictionary d, IHashCodeProvider hcp, IComparer comparer) : base(d,hcp,comparer)
		{
			Initialize(capacity,hcp,comparer);
		}

		public LRUDictionary( int capacity, IHashCodeProvider hcp, IComparer comparer) : base(capacity,hcp,comparer)
		{
			Initialize(capacity,hcp,comparer);
		}

		public LRUDictionary( int capacity, IDictionary d, Single loadFactor, IHashCodeProvider hcp, IComparer comparer) : base(d,loadFactor,hcp,comparer)
		{
			Initialize(capacity,hcp,comparer);
		}

		public LRUDictionary( int capacity, Single loadFactor, IHashCodeProvider hcp, IComparer comparer) : base(capacity,loadFactor,hcp,comparer)
		{
			Initialize(capacity,hcp,comparer);
		}

		private void Initialize( int capacity, IHashCodeProvider hcp, IComparer comparer )
		{
			this.capacity = capacity;
			// Uses the given hash code provider and comparer, so keys match here the same way they
			// match in the base table.
			backingDictionary = 
				(null == hcp) ? (IDictionary) new Hashtable() : new Hashtable(hcp,comparer);
		}
		
		public override object this[object key] 
		{
			// Reading a value does not move its key in the list; only setting one does.
			get { return base[key]; }
			set 
			{ 
				// A null result means the key was never set through this indexer or has been
				// removed, so a new node is created and linked both ways.
				LRUEntry lruEntry = (LRUEntry) backingDictionary[key];
				if ( null == lruEntry ) 
				{
					lruEntry = new LRUEntry();
					backingDictionary[key] = lruEntry;
					backingDictionary[lruEntry] = key;
				}
				else 
				{
					// remove it from the linked list

					if ( null != lruEntry.Prev )
						lruEntry.Prev.Next = lruEntry.Next;
					else
						lruHead = lruEntry.Next;

					if ( null != lruEntry.Next )
						lruEntry.Next.Prev = lruEntry.Prev;
					else
						lruTail = lruEntry.Prev;

					// Prev is cleared because the node becomes the new head; Next is overwritten
					// below.
					lruEntry.Prev = null;
				}
				
				// 
				// insert this entry into the head of the linked list
				//

				lruEntry.Next = lruHead;
				// Example: setting A and then B gives the list B, A; setting A again unlinks it
				// and puts it back at the head, giving A, B.
				if ( null == lruEntry.Next ) 
				{
					// the list is empty.

					lruHead = lruEntry;
					lruTail = lruEntry;
				} 
				else 
				{
					lruHead.Prev = lruEntry;
					lruHead = lruEntry;
				}

				base[key] = value;
			}
		}

		public override void Remove(object key) {
			LRUEntry lruEntry = (LRUEntry) backingDictionary[key];
			// A key that was never set through the indexer has no node, so only the base entry is
			// removed.
			if ( null == lruEntry ) {
				base.Remove (key);
				return;
			}

			if ( null != lruEntry.Prev ) {
				lruEntry.Prev.Next = lruEntry.Next;
			} else {
				// we are removing the lruHead
				lruHead = lruEntry.Next;
			}

			if ( null != lruEntry.Next ) {
				lruEntry.Next.Prev = lruEntry.Prev;
			} else {
				// we are removing the lruTail
				lruTail = lruEntry.Prev;
			}

			// Both links are dropped so that the unlinked node is no longer held in the table.
			backingDictionary.Remove( key );
			backingDictionary.Remove( lruEntry );

			base.Remove (key);
		}

		/// <summary>
		/// A list node holds only its links; its key is found through the backing dictionary.
		/// </summary>
		private class LRUEntry 
		{
			private LRUEntry prev;
			private LRUEntry next;

			internal LRUEntry Prev 
			{
				get {return prev;}
				set {prev = value;}
			}

			internal LRUEntry Next 
			{
				get {return next;}
				set {next = value;}
			}
		}
	}
}
