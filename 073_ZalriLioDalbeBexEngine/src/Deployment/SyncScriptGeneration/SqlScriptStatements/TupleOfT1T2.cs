/*
 * Gives a two-item value holder equality, hashing and text built from both items, each compared
 * with its type's default comparer. The typed Equals can be reached only through IEquatable.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	class Tuple<T1, T2> : System.IEquatable<Tuple<T1, T2>>
	{
		readonly T1 m_Item1;
		readonly T2 m_Item2;

		public Tuple(T1 item1, T2 item2)
		{
			m_Item1 = item1;
			m_Item2 = item2;
		}

		protected T1 Item1 { get { return m_Item1; } }
		protected T2 Item2 { get { return m_Item2; } }

		static readonly EqualityComparer<T1> s_EqualityComparer1 = EqualityComparer<T1>.Default;
		static readonly EqualityComparer<T2> s_EqualityComparer2 = EqualityComparer<T2>.Default;
		bool System.IEquatable<Tuple<T1, T2>>.Equals(Tuple<T1, T2> other)
		{
			return EqualsImpl(other);
		}

		public override bool Equals(object obj)
		{
			return EqualsImpl(obj as Tuple<T1, T2>);
		}
		
		public override int GetHashCode()
		{
			// Multiplication binds before XOR, so item hashes 1 and 2 give 1*397 ^ 2 = 399. In an
			// unchecked context the multiply wraps, and a null item hashes to 0.
			return s_EqualityComparer1.GetHashCode(m_Item1) * 397 ^ s_EqualityComparer2.GetHashCode(m_Item2);
		}

		protected bool EqualsImpl(Tuple<T1, T2> other)
		{
			return other != null && s_EqualityComparer1.Equals(Item1, other.Item1) &&
				   s_EqualityComparer2.Equals(Item2, other.Item2);
		}

		public override string ToString()
		{
			// string.Concat writes a null item as an empty string, so ("a", null) prints "a|".
			return string.Concat(Item1, "|", Item2);
		}
	}
}
