/*
 * Collects each synonym's object id together with the base type that OBJECTPROPERTYEX reports for
 * it. Reading happens one row at a time inside a try block. A SqlException numbered 22 raised
 * while reading or converting is swallowed, and the loop goes on to the next Read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	internal sealed class SynonymBaseTypesQuery : BaseQuery<SynonymFullBaseType>
	{
		public override ICollection<SynonymFullBaseType> Execute(IDbCommand command)
		{
			command.CommandText = "\r\nSELECT\r\nobject_id,\r\nOBJECTPROPERTYEX(object_id, 'BaseType') AS base_type\r\nFROM [sys].[synonyms] WITH(NOLOCK)";
			List<SynonymFullBaseType> list = new List<SynonymFullBaseType>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				int objectIdOrdinal = dataReader.GetOrdinal("object_id");
				int baseTypeOrdinal = dataReader.GetOrdinal("base_type");
				// The loop ends only when Read returns false. Any exception other than
				// SqlException 22 propagates, and the using block disposes the reader.
				while (true)
				{
					try
					{
						if (!dataReader.Read())
						{
							break;
						}
						int parentId = Convert.ToInt32(dataReader[objectIdOrdinal]);
						// Convert.ToString turns a DBNull base type into an empty string rather
						// than throwing.
						string baseType = Convert.ToString(dataReader[baseTypeOrdinal]);
						SynonymFullBaseType item = new SynonymFullBaseType(parentId, baseType);
						list.Add(item);
					}
					catch (SqlException result) when (result.Number == 22)
					{
					}
				}
			}
			return list;
		}
	}
}
