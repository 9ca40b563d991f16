/*
 * Converts between cursors and iterators and chains cursors together. EnumeratorCursor turns a
 * collection's iterator into a forward-only cursor by caching one pulled item, so Current can be
 * read repeatedly before Advance moves on. CursorEnumerator and ReverseCursorEnumerator go the
 * other way: each Next returns Current and then steps the cursor, with Advance or, after an
 * initial Reset, with Remove2. MergedCursor presents two cursors as one sequence, switching from
 * the first to the second on Advance and back on Remove2.
 */
using GraphLayout;
using Collections;
using GraphAlgorithms;
using ICursor = GraphAlgorithms.ICursor;
using System;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable CS1591

namespace Algorithms {
	sealed class CursorFactory
	{
		private CursorFactory() { } // This class is not instantiable

		// Utility functions for Cursors

		public static System.Object[] CopyTo(ICursor cursor, System.Object[] array)
		{
			// A new array is sized to the cursor's full Size. Items are copied from the cursor's
			// current position, and a supplied array too short for them throws
			// IndexOutOfRangeException. The cursor is left exhausted.
			if (array == null) array = new System.Object[cursor.Size];
			int i = 0;
			while(cursor.IsValid)
			{
				array[i] = cursor.Current;
				++ i;
				cursor.Advance();
			}
			return array;
		}

		public static ICursor FromCollectionSource(IObjectCollection collection)
		{
			return new EnumeratorCursor(CollectionUtils.AsCollection(collection));
		}
		public static ICursor FromCollection<T>(ICollection<T> collection)
		{
			return new EnumeratorCursor(CollectionUtils.AsCollection(collection));
		}

		public static IObjectIterator AsEnumerator(ICursor cursor)
		{
			return new CursorEnumerator(cursor);
		}
		public static IObjectIterator AsReverseEnumerator(ICursor cursor)
		{
			return new ReverseCursorEnumerator(cursor);
		}

		public static ICursor Merge(ICursor first, ICursor second)
		{
			return new MergedCursor(first, second);
		}

		private sealed class EnumeratorCursor : ICursor
		{

			// Iterator-backed implementation

			public EnumeratorCursor(IObjectCollection collection)
			{
				this.collection = collection;
				this.Initialize();
			}

			private IObjectCollection collection; // Underlying store

			private IObjectIterator iterator; // Underlying iterator

			private bool hasCachedHead; // Cached head available?

			private System.Object cachedHead; // Cached head value

			/// <summary>
			/// Pulls from the iterator only when nothing is cached, so repeated reads of Current
			/// return the same item instead of consuming more.
			/// </summary>
			private System.Object GetHead()
			{
				if (!this.hasCachedHead)
				{
					this.hasCachedHead = true;
					return this.cachedHead = this.iterator.Next();
				}
				else
				{
					return this.cachedHead;
				}
			}

			public System.Object Current
			{
				get
				{
					return this.GetHead();
				}
			}

			public void Advance()
			{
				// Fetching the head first makes Advance skip an item even when Current was never
				// read; clearing the flag lets the next read pull the following item.
				this.GetHead();

				this.hasCachedHead = false;
			}

			public bool IsValid
			{
				get
				{
					// After the last item is pulled HasNext is false, but the cached head keeps
					// the cursor valid until Advance drops it.
					return this.hasCachedHead || this.iterator.HasNext;
				}
			}

			public void Reset()
			{
				throw new System.NotSupportedException("Not supported (Iterator-backed)!");
			}

			public int Size
			{
				get
				{
					// Counts the whole collection, not the items left to visit.
					return this.collection.Count;
				}
			}

			public void Initialize()
			{
				this.iterator = this.collection.GetIterator();
				this.hasCachedHead = false;
			}

			public void Remove2()
			{
				throw new System.NotSupportedException("Not supported (Iterator-backed!)");
			}
		}

		private sealed class CursorEnumerator : IObjectIterator
		{
			readonly ICursor cursor;

			public CursorEnumerator(ICursor cursor)
			{
				this.cursor = cursor;
			}

			// from interface

			public bool HasNext
			{
				get
				{
					return this.cursor.IsValid;
				}
			}

			public System.Object Next()
			{
				if (this.cursor.IsValid)
				{
					System.Object current = this.cursor.Current;
					this.cursor.Advance();
					return current;
				}

				throw new System.InvalidOperationException();
			}

			public void Remove()
			{
				throw new System.NotSupportedException("Removal not supported in Cursors!");
			}
		}

		private sealed class ReverseCursorEnumerator : IObjectIterator
		{
			readonly ICursor cursor;

			public ReverseCursorEnumerator(ICursor cursor)
			{
				this.cursor = cursor;
				// The constructor resets the cursor, so wrapping an EnumeratorCursor throws
				// NotSupportedException here.
				this.cursor.Reset();
			}

			// from interface

			public bool HasNext
			{
				get
				{
					return this.cursor.IsValid;
				}
			}

			public System.Object Next()
			{
				if (this.cursor.IsValid)
				{
					System.Object current = this.cursor.Current;
					this.cursor.Remove2();
					return current;
				}

				throw new System.InvalidOperationException();
			}

			public void Remove()
			{
				throw new System.NotSupportedException("Removal not supported in Cursors!");
			}
		}

		private class MergedCursor : ICursor
		{
			readonly ICursor first;
			readonly ICursor second;
			ICursor active;
			public MergedCursor(ICursor first, ICursor second)
			{
				this.first = first;
				this.second = second;

				this.Initialize();
			}

			public virtual void Initialize()
			{
				this.first.Initialize();
				this.second.Initialize();

				// Forward traversal starts on the first cursor unless it is already empty.
				if (this.first.IsValid)
				{
					this.active = this.first;
				}
				else
				{
					this.active = this.second;
				}
			}

			public virtual void Reset()
			{
				this.first.Reset();
				this.second.Reset();

				// Reset starts on the second cursor, the mirror of Initialize, unless the second
				// is invalid.
				if (this.second.IsValid)
				{
					this.active = this.second;
				}
				else
				{
					this.active = this.first;
				}
			}

			public virtual void Advance()
			{
				this.active.Advance();

				// Only a move off the end of the first cursor switches to the second; running off
				// the second leaves the merged cursor invalid.
				if (!this.active.IsValid && this.active == this.first)
					this.active = this.second;
			}

			public virtual void Remove2()
			{
				this.active.Remove2();

				if (!this.active.IsValid && this.active == this.second)
					this.active = this.first;
			}

			public virtual bool IsValid
			{
				get
				{
					return this.active.IsValid;
				}
			}

			public virtual void MoveNextOrReset()
			{
				this.Advance();
				// Wraps around: stepping past the end re-initializes both cursors and starts on
				// the first again.
				if (!this.IsValid) this.Initialize();
			}

			public virtual void MovePreviousOrResetToEnd()
			{
				this.Remove2();
				if (!this.IsValid) this.Reset();
			}

			public virtual System.Object Current
			{
				get
				{
					return this.active.Current;
				}
			}

			public virtual int Size
			{
				get
				{
					return this.first.Size + this.second.Size;
				}
			}
		}
	}
}
