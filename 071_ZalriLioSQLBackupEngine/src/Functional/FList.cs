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
