using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine.Functional
{
	/// <summary>
	/// An immutable singly linked list: Cons puts an element in front in constant time and shares
	/// the rest, so the newest element is the head. All empty lists are the one Empty instance.
	/// </summary>
	public sealed class FList<A> : IEnumerable<A>
	{
		private static readonly FList<A> s_Empty = new FList<A>(default(A), null);

		private readonly A m_Head;
		private readonly FList<A> m_Tail;
		private readonly int m_Length;

		private FList(A head, FList<A> tail)
		{
			m_Head = head;
			m_Tail = tail;
			m_Length = tail == null ? 0 : tail.m_Length + 1;
		}

		public static FList<A> Empty
		{
			get { return s_Empty; }
		}

		public bool IsEmpty
		{
			get { return m_Tail == null; }
		}

		public int Length
		{
			get { return m_Length; }
		}

		public A Head
		{
			get { return m_Head; }
		}

		public FList<A> Tail
		{
			get { return m_Tail; }
		}

		public FList<A> Cons(A head)
		{
			return new FList<A>(head, this);
		}

		/// <summary>
		/// The element at the given position, counting from the head.
		/// </summary>
		public A this[int index]
		{
			get
			{
				FList<A> list = this;
				for (int i = 0; i < index && !list.IsEmpty; i++)
				{
					list = list.m_Tail;
				}
				if (index < 0 || list.IsEmpty)
				{
					throw new System.ArgumentOutOfRangeException("index");
				}
				return list.m_Head;
			}
		}

		/// <summary>
		/// True when both lists hold the same elements the same number of times, in any order.
		/// </summary>
		public bool UnorderedEquals(FList<A> other)
		{
			if (other.Length != Length)
			{
				return false;
			}
			List<A> remaining = new List<A>(other);
			foreach (A item in this)
			{
				if (!remaining.Remove(item))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The first count elements, in the same order.
		/// </summary>
		public FList<A> Take(int count)
		{
			if (count <= 0 || IsEmpty)
			{
				return s_Empty;
			}
			return m_Tail.Take(count - 1).Cons(m_Head);
		}

		public IEnumerator<A> GetEnumerator()
		{
			for (FList<A> list = this; !list.IsEmpty; list = list.m_Tail)
			{
				yield return list.m_Head;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
