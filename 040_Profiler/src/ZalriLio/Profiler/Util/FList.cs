using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace ZalriLio.Profiler.Util
{
	/// <summary>
	/// Functional list, immutable
	/// </summary>
	/// <typeparam name="A">Type of list element</typeparam>
	[SuppressMessage("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix",
		MessageId = "T", Justification="Haskell")]
	public abstract class FList<A> : IEnumerable<A>, IEnumerable
	{
		/// <summary>
		/// An empty list of A, Haskell []
		/// </summary>
		private static readonly FList<A> Nil = new _Empty();

		/// <summary>
		/// Is empty list?
		/// </summary>
		public abstract bool IsEmpty { get; }

		/// <summary>
		/// Get the head of the list. And empty list has no head.
		/// </summary>
		public abstract A Head { get; }

		/// <summary>
		/// Get the tail of the list. Given the list xs, we have (x : xs).Head == x
		/// and (x : xs).Tail == xs.  An empty list has no tail.
		/// </summary>
		public abstract FList<A> Tail { get; }

		/// <summary>
		/// Get the element i of the list xs as in Haskell: xs !! i
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public abstract A this[int index] { get; }

		/// <summary>
		/// Create a new list with an element added at the beginning in constant
		/// time.
		/// </summary>
		/// <param name="h">The new head</param>
		/// <param name="t">The tail</param>
		/// <returns>A node linking the head and tail</returns>
		public static FList<A> Cons(A h, FList<A> t)
		{
			return new _Cons(h, t);
		}

		/// <summary>
		/// Create a new list with an element added at the beginning in constant
		/// time.
		/// </summary>
		/// <param name="h">The new head</param>
		/// <returns>A node linking the head and tail</returns>
		public FList<A> Cons(A h)
		{
			return new _Cons(h, this);
		}

		/// <summary>
		/// Get an empty list. Note that all empty lists are Equal and share
		/// the same reference.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public static FList<A> Empty
		{
			get { return Nil; }
		}

		/// <summary>
		/// Get the length of the list. A linear time operation.
		/// </summary>
		public int Length
		{
			get
			{
				int i = 0;
				foreach (A element in this) i++;
				return i;
			}
		}

		/// <summary>
		/// Check if this list contains a particular element
		/// </summary>
		/// <param name="element">Element to check for</param>
		/// <returns>Does element occur in the list?</returns>
		public bool Contains(A element)
		{
			foreach (A elem in this)
				if (EqualityComparer<A>.Default.Equals(element, elem)) return true;
			return false;
		}

		/// <summary>
		/// Convert an enumerable to a functional list
		/// </summary>
		/// <param name="enumerable">An enumerable list</param>
		/// <returns>A functional list</returns>
		public static FList<A> FromEnumerable(IEnumerable<A> enumerable)
		{
			FList<A> theList = Empty;
			foreach (A item in enumerable) theList = theList.Cons(item);
			return theList.Rev();
		}

		/// <summary>
		/// Reverse the list. Since the list is immutable reversing it yields
		/// a new list.
		/// </summary>
		/// <returns>The reversed list</returns>
		public FList<A> Rev()
		{
			FList<A> reversed = Empty;
			foreach (A element in this)
				reversed = reversed.Cons(element);
			return reversed;
		}

		#region IEnumerable<A> Members


		/// <summary>
		/// Get a enumerator for the list
		/// </summary>
		/// <returns>An enumerator</returns>
		public IEnumerator<A> GetEnumerator()
		{
			for(FList<A> list = this; !list.IsEmpty; list= list.Tail)
				yield return list.Head;
		}

		#endregion

		#region IEnumerable Members


		/// <summary>
		/// Get a enumerator for the list
		/// </summary>
		/// <returns>An enumerator</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Writes a textual representation of this list
		/// </summary>
		/// <returns>A string containing all the elements of the list</returns>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append("[");
			if (!IsEmpty)
			{
				foreach (A element in this)
				{
					builder.Append(element);
					builder.Append(";");
				}
				builder.Length -= ";".Length;
			}
			builder.Append("]");
			return builder.ToString();
		}

		#region Implementations

		/// <summary>
		/// An empty list
		/// </summary>
		public sealed class _Empty : FList<A>
		{
			#region IFList<A> Members

			/// <summary>
			/// Is the list empty? This should obviously always return true
			/// </summary>
			public override bool IsEmpty
			{
				get { return true; }
			}

			/// <summary>
			/// Get the head of the list. Since the list is empty this throws InvalidOperationException.
			/// </summary>
			public override A Head
			{
				get { throw new InvalidOperationException("Operation not valid on empty list"); }
			}

			/// <summary>
			/// Get the tail of the list. Since the list is empty this throws InvalidOperationException.
			/// </summary>
			public override FList<A> Tail
			{
				get { throw new InvalidOperationException("Operation not valid on empty list"); }
			}

			/// <summary>
			/// Get the element i of the empty list xs as in Haskell: xs !! i. This throws IndexOutOfRange.
			/// </summary>
			/// <param name="index"></param>
			/// <returns>It throws for all indices</returns>
			public override A this[int index]
			{
				get { throw new IndexOutOfRangeException(); }
			}

			#endregion
		}

		/// <summary>
		/// A node in the list: constant time prepending element: cons h t = h : t. Like
		/// cons h t = h : t in Haskell.
		/// </summary>
		public sealed class _Cons : FList<A>
		{
			/// <summary>
			/// The head of the list
			/// </summary>
			public readonly A m_Head;

			/// <summary>
			/// The tail of the list
			/// </summary>
			public readonly FList<A> m_Tail;

			/// <summary>
			/// Create a new node in the list. Like: x : xs in Haskell where h is
			/// head and t is tail
			/// </summary>
			/// <param name="head">head of the new list</param>
			/// <param name="tail">tail of the new list</param>
			public _Cons(A head, FList<A> tail)
			{
				if (tail == null)
					throw new ArgumentNullException("tail");
				m_Head = head;
				m_Tail = tail;
			}

			/// <summary>
			/// Is the list empty? This should obviously always false
			/// </summary>
			public override bool IsEmpty
			{
				get { return false; }
			}

			/// <summary>
			/// Get the head of the list. This can never be empty.
			/// </summary>
			public override A Head
			{
				get { return m_Head; }
			}

			/// <summary>
			/// Get the tail of the list.
			/// </summary>
			public override FList<A> Tail
			{
				get { return m_Tail; }
			}

			/// <summary>
			/// Get element of the list. Beware of this as this is not a constant
			/// time operation like most operations on lists.
			/// </summary>
			/// <param name="index">List index to work with</param>
			public override A this[int index]
			{
				get
				{
					foreach (A element in this)
						if (index-- == 0) return element;
					throw new IndexOutOfRangeException();
				}
			}
		}

		#endregion
	}
}
