/*
 * Gives a one-item value holder equality, hashing and text based on its item, using the item
 * type's default comparer.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	class Tuple<T1> : System.IEquatable<Tuple<T1>>
	{
		readonly T1 m_Item1;

		public Tuple(T1 item1)
		{
			m_Item1 = item1;
		}

		protected T1 Item1 { get { return m_Item1; } }

		static readonly EqualityComparer<T1> s_EqualityComparer1 = EqualityComparer<T1>.Default;

		public override bool Equals(object obj)
		{
			return EqualsImpl(obj as Tuple<T1>);
		}

		public bool Equals(Tuple<T1> other)
		{
			return EqualsImpl(other);
		}
		
		public override int GetHashCode()
		{
			return s_EqualityComparer1.GetHashCode(m_Item1);
		}

		/// <summary>
		/// Accepts any instance typed as Tuple&lt;T1&gt;, derived types included, so two subclasses
		/// holding equal items compare equal unless they narrow the cast first.
		/// </summary>
		protected bool EqualsImpl(Tuple<T1> other)
		{
			return other != null && s_EqualityComparer1.Equals(Item1, other.Item1);
		}

		public override string ToString()
		{
			return Item1.ToString();
		}
	}
}
