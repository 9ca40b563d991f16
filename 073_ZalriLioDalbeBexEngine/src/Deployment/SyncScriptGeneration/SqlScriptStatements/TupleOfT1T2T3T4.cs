/*
 * Gives a four-item value holder equality, hashing and pipe-joined text built from all four items
 * in order. Each item is compared with its own type's default comparer, the typed Equals is
 * reached only through IEquatable, and the statement classes read the items through named
 * properties.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	class Tuple<T1, T2, T3, T4> : System.IEquatable<Tuple<T1, T2, T3, T4>>
	{
		readonly T1 m_Item1;
		readonly T2 m_Item2;
		readonly T3 m_Item3;
		readonly T4 m_Item4;

		public Tuple(T1 item1, T2 item2, T3 item3, T4 item4)
		{
			this.m_Item1 = item1;
			this.m_Item2 = item2;
			this.m_Item3 = item3;
			this.m_Item4 = item4;
		}

		/// <summary>
		/// These are protected, so only subclasses can read them, and the statement classes give
		/// them their own names.
		/// </summary>
		protected T1 Item1 { get { return m_Item1; } }
		protected T2 Item2 { get { return m_Item2; } }
		protected T3 Item3 { get { return m_Item3; } }
		protected T4 Item4 { get { return m_Item4; } }

		static readonly EqualityComparer<T1> s_EqualityComparer1 = EqualityComparer<T1>.Default;
		static readonly EqualityComparer<T2> s_EqualityComparer2 = EqualityComparer<T2>.Default;
		static readonly EqualityComparer<T3> s_EqualityComparer3 = EqualityComparer<T3>.Default;
		static readonly EqualityComparer<T4> s_EqualityComparer4 = EqualityComparer<T4>.Default;
		public override bool Equals(object obj)
		{
			return EqualsImpl(obj as Tuple<T1, T2, T3, T4>);
		}

		public override int GetHashCode()
		{
			// With item hashes 1, 2, 3 and 4 the running value goes 1, 399, 158400, then
			// 158400*397 ^ 4 = 62884804; a null item adds 0 at its step.
			int hash = EqualityComparer<T1>.Default.GetHashCode(m_Item1);
			hash = hash * 397 ^ EqualityComparer<T2>.Default.GetHashCode(m_Item2);
			hash = hash * 397 ^ EqualityComparer<T3>.Default.GetHashCode(m_Item3);
			hash = hash * 397 ^ EqualityComparer<T4>.Default.GetHashCode(m_Item4);
			return hash;
		}
		bool System.IEquatable<Tuple<T1, T2, T3, T4>>.Equals(Tuple<T1, T2, T3, T4> other)
		{
			return EqualsImpl(other);
		}

		/// <summary>
		/// A null other gives false; otherwise all four items must match, and reference-type items
		/// without their own equality are compared by reference.
		/// </summary>
		protected bool EqualsImpl(Tuple<T1, T2, T3, T4> other)
		{
			return other != null && s_EqualityComparer1.Equals(Item1, other.Item1) &&
				   s_EqualityComparer2.Equals(Item2, other.Item2) && s_EqualityComparer3.Equals(Item3, other.Item3) && s_EqualityComparer4.Equals(Item4, other.Item4);
		}

		public override string ToString()
		{
			// Items a, b, c and d print as "a|b|c|d".
			return string.Concat(Item1, "|", Item2, "|", Item3, "|", Item4);
		}
	}
}
