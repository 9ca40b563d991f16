/*
 * Lists every column of every primary-key index in the current database as a PrimaryKey pairing
 * the column id with its table's object id. A composite key therefore yields one entry per column.
 * The join matches on both object_id and index_id, so only columns of the primary-key index itself
 * are kept.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	internal sealed class PrimaryKeyQuery : BaseQuery<PrimaryKey>
	{
		public override ICollection<PrimaryKey> Execute(IDbCommand command)
		{
			// No linked-server qualifier is applied, so this query reads the [sys] views of the
			// command's current database.
			command.CommandText = "\r\nSELECT\r\nic.column_id,\r\ni.object_id\r\nFROM [sys].indexes i\r\nINNER JOIN [sys].index_columns ic ON i.object_id = ic.object_id\r\n    AND i.index_id = ic.index_id\r\nWHERE is_primary_key = 1";
			List<PrimaryKey> list = new List<PrimaryKey>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				int columnIdOrdinal = dataReader.GetOrdinal("column_id");
				int objectIdOrdinal = dataReader.GetOrdinal("object_id");
				while (dataReader.Read())
				{
					int columnId = Convert.ToInt32(dataReader[columnIdOrdinal]);
					// object_id is unboxed straight to int, while column_id is converted.
					int parentId = (int)dataReader[objectIdOrdinal];
					PrimaryKey item = new PrimaryKey(columnId, parentId);
					list.Add(item);
				}
			}
			return list;
		}
	}
}
