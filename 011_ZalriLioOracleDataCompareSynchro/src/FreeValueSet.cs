using System;
using System.Collections.Generic;
using ZalriLio.Oracle.Common.Datatypes;

namespace ZalriLio.Oracle.DataCompare.Synchronization
{
	/// <summary>
	/// The values are managed according to their <see cref="Datatype" />.
	/// </summary>
	public class FreeValueSet : IEnumerable<IComparable>
	{
		private readonly Datatype m_Datatype;
		/// <summary>
		/// This holds the largest non-null value registered, or null if none has been registered.
		/// </summary>
		private IComparable m_MaxValue;

		public FreeValueSet(Datatype datatype)
		{
			m_Datatype = datatype;
		}

		public void RegisterUsedValue(IComparable value)
		{
			if (value == null)
				return;
			// Any negative CompareTo result (a larger value) replaces the maximum.
			if (m_MaxValue == null || m_MaxValue.CompareTo(value) < 0)
				m_MaxValue = value;
		}

		public IEnumerator<IComparable> GetEnumerator()
		{
			// Values start just after the largest used value. With none registered, the first step
			// begins from null.
			var nextValue = m_MaxValue;
			do
			{
				nextValue = DatatypeUtils.GetNextValue(nextValue, m_Datatype);
				yield return nextValue;
			} while (nextValue != null);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
