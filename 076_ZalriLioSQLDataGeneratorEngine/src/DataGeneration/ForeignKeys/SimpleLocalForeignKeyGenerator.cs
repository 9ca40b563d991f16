/*
 * Supplies foreign-key values for a generated table by drawing them from rows that already exist
 * in that same table. The constructor maps each key column to a field index and builds a SELECT of
 * the referenced columns, skipping rows where any of them is NULL. Enumeration loads those rows
 * into a cache until the cache is full or the rows run out, then yields cached values one record
 * at a time. Unless a key column maps onto itself, the current output row's referenced values are
 * passed to the cache before each read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Utils;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.ForeignKeys
{
	internal class SimpleLocalForeignKeyGenerator : ITableGenerator, IDoNotRestartGenerator
	{
		/// <summary>
		/// Field indexes in the table for the referencing columns, kept in the same order as
		/// m_SourceColumn.
		/// </summary>
		readonly int[] m_DestinationColumn;
		readonly ForeignKeyProperty m_ForeignKeyProperty;
		readonly string m_LoadSQL;
		readonly SDGTable m_SDGTable;
		/// <summary>
		/// Set when any key column's referenced field index equals its referencing field index.
		/// </summary>
		readonly bool m_SelfReferncingFK;
		/// <summary>
		/// Field indexes for the referenced columns, one per key column, used to pick values out of
		/// session.OutputRow.
		/// </summary>
		readonly int[] m_SourceColumn;

		public SimpleLocalForeignKeyGenerator(SDGTable sdgTable, ForeignKeyProperty foreignKeyProperty)
		{
			m_SDGTable = sdgTable;
			m_ForeignKeyProperty = foreignKeyProperty;
			m_SourceColumn = new int[foreignKeyProperty.Fields.Count];
			m_DestinationColumn = new int[foreignKeyProperty.Fields.Count];

			// build the sql
			StringBuilder selectColumns = new StringBuilder();
			StringBuilder whereColumns = new StringBuilder();
			ForeignKey referencedFK = foreignKeyProperty.ForeignKeyGroup.ForeignKeys[0];

			// build up column list
			for (int i = 0; i < referencedFK.ReferencedFields.Count; i++)
			{
				int sourceColumnIndex = m_SDGTable.SDGFields.GetFieldIndex(referencedFK.ReferencedFields[i].Name);
				int destColumnIndex = m_SDGTable.SDGFields.GetFieldIndex(referencedFK.Fields[i].Name);
				m_SourceColumn[i] = sourceColumnIndex;
				m_DestinationColumn[i] = destColumnIndex;

				// Doubling "]" keeps a name containing that character valid inside a bracketed
				// T-SQL identifier.
				string quotedName = referencedFK.ReferencedFields[i].Name.Replace("]", "]]");

				// build up select query
				if (selectColumns.Length > 0)
					selectColumns.Append(", ");
				selectColumns.AppendFormat("[{0}]", quotedName);

				// For key columns A and B this yields " WHERE [A] IS NOT NULL AND [B] IS NOT
				// NULL".
				whereColumns.Append(whereColumns.Length == 0 ? " WHERE " : " AND ");
				whereColumns.AppendFormat("[{0}] IS NOT NULL", quotedName);
			}

			// construct load sql
			m_LoadSQL = String.Format("SELECT {0} FROM {1} {2}", selectColumns, m_SDGTable.FullyQualifiedName,
																whereColumns);

			// does this reference the same table ?
			for (int i = 0; i < m_SourceColumn.Length; i++)
			{
				if (m_SourceColumn[i] == m_DestinationColumn[i])
				{
					m_SelfReferncingFK = true;
					break;
				}
			}
		}

		public IEnumerator<IDataRecord> GetEnumerator(GenerationSession session)
		{
			// Without connection details nothing can be loaded, so the sequence is empty.
			if(session.ConnectionProperties == null)
				yield break;

			string[] columnNames = new string[m_ForeignKeyProperty.ForeignKeyGroup.Fields.Count];
			for (int i = 0; i < m_ForeignKeyProperty.ForeignKeyGroup.Fields.Count; i++)
			{
				Field field = m_ForeignKeyProperty.ForeignKeyGroup.Fields[i];
				columnNames[i] = field.Name;
			}

			// One record instance is reused and overwritten for every yield, so consumers must
			// copy values before advancing.
			SimpleDataRecord dataRecord = new SimpleDataRecord(columnNames);

			// create our cache
			using (SimpleLocalForeignKeyCache localForeignKeyCache = new SimpleLocalForeignKeyCache(m_ForeignKeyProperty))
			{
				using(SqlConnection sqlConnection = new SqlConnection(session.ConnectionProperties.ToString()))
				{
					sqlConnection.Open();
					using (SqlCommand sqlCommand = new SqlCommand(m_LoadSQL, sqlConnection))
					{
						// A timeout of zero lets the load query run without a time limit.
						sqlCommand.CommandTimeout = 0;
						using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
						{
							// load the source table
							while (!localForeignKeyCache.IsFull && sqlDataReader.Read())
							{
								object[] cachedRow = new object[m_ForeignKeyProperty.Fields.Count];
								for (int i = 0; i < cachedRow.Length; i++)
								{
									cachedRow[i] = sqlDataReader.GetValue(i);
								}
								localForeignKeyCache.Add(cachedRow);
							}
						}
					}
				}

				bool finished = false;
				while (!finished)
				{
					// do we have a local reference that we can set up ?
					if (!m_SelfReferncingFK)
					{
						// The referenced values of the row being generated are passed to the cache
						// before each read.
						object[] currentRow = new object[m_SourceColumn.Length];
						for (int i = 0; i < m_SourceColumn.Length; i++)
						{
							currentRow[i] = session.OutputRow[m_SourceColumn[i]];
						}
						localForeignKeyCache.NextRow = currentRow;
					}

					// get the next row
					finished = !localForeignKeyCache.Read();
					if (!finished)
					{
						// set the values in the row
						for (int i = 0; i < dataRecord.FieldCount; i++)
							dataRecord.Values[i] = localForeignKeyCache.GetValue(i);
						yield return dataRecord;
					}
				}
			}
		}
	}

	/// <summary>
	/// Literally a collection of <see cref="IndexField"/>.
	/// </summary>
	class UniqueColumns
	{
		/// <summary>
		/// Stores the given list as is, without copying it.
		/// </summary>
		public UniqueColumns(List<IndexField> indexFields)
		{
			Fields = indexFields;
		}

		public List<IndexField> Fields { get; }
	}
}
