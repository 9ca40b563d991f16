/*
 * Gives a three-item value holder equality, hashing and text built from all three items in order.
 * Each item is compared with its own type's default comparer, and the typed Equals is reached only
 * through IEquatable.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	class Tuple<T1, T2, T3> : System.IEquatable<Tuple<T1, T2, T3>>
	{
		readonly T1 m_Item1;
		readonly T2 m_Item2;
		readonly T3 m_Item3;

		public Tuple(T1 item1, T2 item2, T3 item3)
		{
			this.m_Item1 = item1;
			this.m_Item2 = item2;
			this.m_Item3 = item3;
		}

		protected T1 Item1 { get { return m_Item1; } }
		protected T2 Item2 { get { return m_Item2; } }
		protected T3 Item3 { get { return m_Item3; } }

		static readonly EqualityComparer<T1> s_EqualityComparer1 = EqualityComparer<T1>.Default;
		static readonly EqualityComparer<T2> s_EqualityComparer2 = EqualityComparer<T2>.Default;
		static readonly EqualityComparer<T3> s_EqualityComparer3 = EqualityComparer<T3>.Default;
		public override bool Equals(object obj)
		{
			return EqualsImpl(obj as Tuple<T1, T2, T3>);
		}
		
		public override int GetHashCode()
		{
			// The items are folded in order: hashes 1, 2 and 3 give 1, then 399, then 399*397 ^ 3
			// = 158400, so the same values in another order usually hash differently.
			int hash = System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(m_Item1);
			hash = hash * 397 ^ System.Collections.Generic.EqualityComparer<T2>.Default.GetHashCode(m_Item2);
			hash = hash * 397 ^ System.Collections.Generic.EqualityComparer<T3>.Default.GetHashCode(m_Item3);
			return hash;
		}
		bool System.IEquatable<Tuple<T1, T2, T3>>.Equals(Tuple<T1, T2, T3> other)
		{
			return EqualsImpl(other);
		}
		/// <summary>
		/// All three items must match under their default comparers; a List or array item is
		/// compared by reference, not by content.
		/// </summary>
		protected bool EqualsImpl(Tuple<T1, T2, T3> other)
		{
			return other != null && s_EqualityComparer1.Equals(Item1, other.Item1) &&
				   s_EqualityComparer2.Equals(Item2, other.Item2) && s_EqualityComparer3.Equals(Item3, other.Item3);
		}

		public override string ToString()
		{
			// The items are joined with pipes, for example "a|b|c", and a null item prints as
			// empty.
			return string.Concat(Item1, "|", Item2, "|", Item3);
		}
	}
}
