/*
 * Serves foreign key rows picked at random from an in-memory list of candidate tuples, sized up to
 * MaxBuckets. The Random is seeded from the property's Seed, so a given seed and cache give the
 * same sequence. Each Read either repeats the current row, emits an all-DBNull row, or picks a
 * cached row and hands its index to the subclass's UsedValue. GetValue reads m_CurrentRow, so it
 * is only meaningful after Read has returned true.
 */
using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.ForeignKeys;
using ZalriLio.SQLDataGenerator.Engine.Utils;
using ZalriLio.SQLDataGenerator.Engine.Project;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.ForeignKeys
{
	internal abstract class ForeignKeyCache : DataReaderBase
	{
		protected readonly ForeignKeyProperty m_ForeignKeyProperty;
		protected readonly List<object[]> m_Items;
		protected readonly Random m_Random;
		protected object[] m_CurrentRow;
		protected int m_Limit;
		protected bool m_ProducedNull;
		protected int m_Repeats;

		protected ForeignKeyCache(ForeignKeyProperty foreignKeyProperty)
		{
			m_Limit = foreignKeyProperty.MaxBuckets;

			m_ForeignKeyProperty = foreignKeyProperty;

			m_Random = new Random(foreignKeyProperty.Seed);

			m_Items = new List<object[]>(m_Limit);

			// Starting at -1 makes the first Read in repeat mode draw a repeat count rather than
			// repeat a row that does not exist yet.
			m_Repeats = -1;
			m_ProducedNull = false;
		}

		public bool IsFull
		{
			get { return m_Items.Count >= m_Limit; }
		}

		public bool IsEmpty
		{
			get { return m_Items.Count == 0; }
		}

		public int MaxBuckets
		{
			get { return m_Limit; }
		}

		public abstract void UsedValue(int index); 
		
		public override bool Read()
		{
			if (m_ForeignKeyProperty.ForeignKeyFillMethod == ForeignKeyFillMethod.RepeatBetweenMinandMax)
			{
				if (m_Repeats <= 0)
				{
					var minRepeats = m_ForeignKeyProperty.MinRepeats;
					var maxRepeats = m_ForeignKeyProperty.MaxRepeats;

					if (minRepeats > maxRepeats)
					{
						minRepeats = m_ForeignKeyProperty.MaxRepeats;
						maxRepeats = m_ForeignKeyProperty.MinRepeats;
					}

					// Next's upper bound is exclusive. With Min 2 and Max 4 it returns 2 to 4, so
					// m_Repeats is 1 to 3 extra reads, and the row picked below appears 2 to 4
					// times in total. Swapped bounds are reordered above.
					m_Repeats = (m_Random.Next(minRepeats, maxRepeats + 1))-1;
				}
				else
				{
					// A repeat returns the row from the previous Read unchanged and does not touch
					// the cache or call UsedValue.
					m_Repeats--;
					return true;
				}
			}

			if (m_ForeignKeyProperty.NullsAllowed && m_ForeignKeyProperty.ForeignKeyGroup.Nullable)
			{
				// When the group has unique columns, only one null row is allowed, tracked by
				// m_ProducedNull.
				if (!m_ProducedNull || !m_ForeignKeyProperty.ForeignKeyGroup.HasUniqueColumns)
				{

					// A proportion of 1 always gives null; with 0.25, roughly one read in four
					// does.
					if (m_ForeignKeyProperty.NullProportion == 1 || Convert.ToSingle(m_Random.NextDouble()) < m_ForeignKeyProperty.NullProportion)
					{
						MakeCurrentRowNull();
						return true;
					}
				}
			}

			// An empty cache can still yield a null row if the null rules allow it. Otherwise
			// false ends the reading.
			if (m_Items.Count == 0)
			{
                if (!m_ProducedNull || !m_ForeignKeyProperty.ForeignKeyGroup.HasUniqueColumns)
				{
                    if (m_ForeignKeyProperty.ForeignKeyGroup.Nullable && m_ForeignKeyProperty.NullsAllowed)
                    {
                        MakeCurrentRowNull();
                        return true;
                    }
                }
				return false;
			}

			var next = m_Random.Next(0, m_Items.Count);
			m_CurrentRow = m_Items[next];

			UsedValue(next);

			return true;
		}

		private void MakeCurrentRowNull()
		{
			m_CurrentRow = new object[m_ForeignKeyProperty.Fields.Count];
			for (int i = 0; i < m_CurrentRow.Length; i++)
				m_CurrentRow[i] = DBNull.Value;

			// Setting the count to 0 makes the next Read draw a fresh repeat count, so a null row
			// is never repeated.
			m_Repeats = 0;
			m_ProducedNull = true;
		}

		public override string GetName(int i)
		{
			return m_ForeignKeyProperty.Fields[i];
		}

		public override int FieldCount
		{
			get { return m_ForeignKeyProperty.Fields.Count; }
		}

		public override object GetValue(int i)
		{
			return m_CurrentRow[i];
		}
	}
}
