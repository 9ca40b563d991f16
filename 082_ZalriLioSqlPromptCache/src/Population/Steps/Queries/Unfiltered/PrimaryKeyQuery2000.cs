/*
 * Produces one PrimaryKey per key column from the older catalog by joining dbo.sysindexes to
 * dbo.sysindexkeys on table id and index id. Indexes are chosen by a status bit rather than by a
 * flag column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	internal sealed class PrimaryKeyQuery2000 : BaseQuery<PrimaryKey>
	{
		public override ICollection<PrimaryKey> Execute(IDbCommand command)
		{
			// status & 2048 is nonzero only when that bit is set. For example, a status of 2066
			// (2048 + 18) passes, and a status of 18 does not.
			command.CommandText = "\r\nSELECT\r\nik.colid,\r\ni.id\r\nFROM [dbo].sysindexes i\r\nINNER JOIN [dbo].sysindexkeys ik ON i.id = ik.id\r\n    AND i.indid = ik.indid\r\nWHERE (i.status & 2048) != 0";
			List<PrimaryKey> list = new List<PrimaryKey>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				int colidOrdinal = dataReader.GetOrdinal("colid");
				int idOrdinal = dataReader.GetOrdinal("id");
				while (dataReader.Read())
				{
					int columnId = Convert.ToInt32(dataReader[colidOrdinal]);
					int parentId = (int)dataReader[idOrdinal];
					PrimaryKey item = new PrimaryKey(columnId, parentId);
					list.Add(item);
				}
			}
			return list;
		}
	}
}
