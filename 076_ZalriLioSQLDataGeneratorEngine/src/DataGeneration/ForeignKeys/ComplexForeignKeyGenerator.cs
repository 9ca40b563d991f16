/*
 * Streams candidate foreign key value tuples for a table. It opens a ComplexForeignKeyCache on the
 * session's connection and copies each row it reads into one record, whose columns are named after
 * the foreign key group's fields in order. Unique reports whether the fill method is Unique and
 * cannot be set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Utils;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.ForeignKeys
{
	public class ComplexForeignKeyGenerator : ITableGenerator, IUniqueableGenerator
	{
		private readonly ForeignKeyProperty m_ForeignKeyProperty;
		private readonly SDGTable m_SDGTable;

        public ComplexForeignKeyGenerator(SDGTable sdgTable, ForeignKeyProperty foreignKeyProperty)
        {
            m_SDGTable = sdgTable;
            m_ForeignKeyProperty = foreignKeyProperty;
        }


        #region Generator Members

        public IEnumerator<IDataRecord> GetEnumerator(GenerationSession session)
        {
            // Without connection properties nothing can be queried, so the enumeration ends at
            // once with no rows.
            if (session.ConnectionProperties == null)
				yield break;

			string[] columnNames = new string[m_ForeignKeyProperty.ForeignKeyGroup.Fields.Count];
			for ( int j = 0; j < m_ForeignKeyProperty.ForeignKeyGroup.Fields.Count; j++)
			{
				var field = m_ForeignKeyProperty.ForeignKeyGroup.Fields[j];
				columnNames[j] = field.Name;
			}

			// The same record instance is yielded on every step and refilled before the next, so
			// consumers must copy its values before advancing.
			var record = new SimpleDataRecord(columnNames);

			// The using block disposes the cache when the loop ends or when the caller disposes
			// the enumerator early.
			using (var reader = new ComplexForeignKeyCache(m_SDGTable, m_ForeignKeyProperty, session.ConnectionProperties))
			{
				while (reader.Read() == true)
				{
					for (int columnIndex = 0; columnIndex < record.FieldCount; columnIndex++)
						record.Values[columnIndex] = reader.GetValue(columnIndex); 
					yield return record;
				}
			}
		}

		#endregion

		#region IUniqueableGenerator Members

		public bool Unique
		{
			get { return m_ForeignKeyProperty.ForeignKeyFillMethod == ForeignKeyFillMethod.Unique; }
			set { throw new NotSupportedException(); }
		}

		#endregion

	}
}
