/*
 * Holds two booleans, Before and After, in read-only fields. It gives value equality and a
 * matching hash, so instances with the same flags compare and hash alike.
 */
using System;
using System.Runtime.Serialization;

namespace Format.Engine.Formatting.Options
{
	[Serializable]
	public sealed class BeforeAndAfter : IEquatable<BeforeAndAfter>
	{
		[DataMember]
		private readonly bool m_Before;
		[DataMember]
		private readonly bool m_After;

		public bool Before
		{
			get { return m_Before; }
		}

		public bool After
		{
			get { return m_After; }
		}

		/// <summary>
		/// Leaves both flags at their default, false.
		/// </summary>
		public BeforeAndAfter()
		{
		}

		public BeforeAndAfter(bool both)
		{
			m_Before = m_After = both;
		}

		public BeforeAndAfter(bool before, bool after)
		{
			m_Before = before;
			m_After = after;
		}

		public override string ToString()
		{
			return string.Format("{0} <-> {1}", Before, After);
		}

		public bool Equals(BeforeAndAfter other)
		{
			if (ReferenceEquals(other, null))
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			return m_Before == other.m_Before && m_After == other.m_After;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(obj, null))
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			// A BeforeAndAfter argument goes to the typed Equals, which compares both fields.
			return obj is BeforeAndAfter && Equals((BeforeAndAfter)obj);
		}

		public override int GetHashCode()
		{
			// bool hashes to 1 or 0, so (true, false) gives 397 and (false, true) gives 1, which
			// keeps swapped pairs apart.
			return (m_Before.GetHashCode() * 397) ^ m_After.GetHashCode();
		}
	}
}
