/*
 * A cache that callers feed one row at a time through NextRow. Read first adds the pending row
 * while there is room. UsedValue then either puts the pending row into the chosen slot or, when it
 * is null or holds a null, removes that slot.
 */
using System.Data.SqlTypes;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.ForeignKeys;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.ForeignKeys
{
	internal class SimpleLocalForeignKeyCache : ForeignKeyCache
	{
		public SimpleLocalForeignKeyCache(ForeignKeyProperty foreignKeyProperty) : base(foreignKeyProperty)
		{
		}

        public object[] NextRow { get; set; }

		public void Add(object[] row)
		{
			m_Items.Add(row);
		}

		public override void UsedValue(int index)
		{
			if (!IsNull(NextRow))
			{
				m_Items[index] = NextRow;
			}
			else
			{
				m_Items.RemoveAt(index);
			}
		}

		public override bool Read()
		{
			if (!IsFull && !IsNull(NextRow))
			{
				m_Items.Add(NextRow);
				NextRow = null;
			}

			return base.Read();
		}

		/// <summary>
		/// A row counts as null if the array is null, or if any value is null, DBNull, or an
		/// INullable whose IsNull is true.
		/// </summary>
		private static bool IsNull(object[] vals)
		{
			if (vals == null)
			{
				return true;
			}

			foreach (var val in vals)
			{
				if (val == System.DBNull.Value || val == null) return true;
				var nullableValue = val as INullable;
				if (nullableValue != null && nullableValue.IsNull) return true;
			}

			return false;
		}

	}
}
