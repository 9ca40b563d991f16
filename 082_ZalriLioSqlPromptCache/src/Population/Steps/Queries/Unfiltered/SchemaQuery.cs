/*
 * Loads schemas from sys.schemas into Schema entries. A function supplied by the caller provides
 * SQL that is appended after the FROM clause, and the optional linked-server qualifier goes in
 * front of sys.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	internal sealed class SchemaQuery : BaseQuery<Schema>
	{
		/// <summary>
		/// This delegate is called on every Execute, not once at construction. Its text is inserted
		/// verbatim, so it must be empty or a clause that is valid after FROM, such as a WHERE
		/// condition.
		/// </summary>
		private readonly Func<string> _getSchemaFilterSql;
		private LinkedServerQualifier _qualifier;

		public SchemaQuery(Func<string> getSchemaFilterSql)
		{
			_getSchemaFilterSql = getSchemaFilterSql;
		}

		/// <summary>
		/// Must be called before Execute for the qualifier to reach the generated SQL.
		/// </summary>
		public override void SetLinkedServerQualifier(LinkedServerQualifier qualifier)
		{
			_qualifier = qualifier;
		}

		public override ICollection<Schema> Execute(IDbCommand command)
		{
			// The filter is read before CommandText is set, so an exception from the delegate
			// leaves the command untouched.
			string schemaFilterSql = _getSchemaFilterSql();
			command.CommandText = $"\r\nSELECT\r\nname,\r\nschema_id\r\nFROM {_qualifier}sys.schemas\r\n{schemaFilterSql}";
			List<Schema> list = new List<Schema>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				int schemaIdOrdinal = dataReader.GetOrdinal("schema_id");
				int nameOrdinal = dataReader.GetOrdinal("name");
				while (dataReader.Read())
				{
					int schemaId = Convert.ToInt32(dataReader[schemaIdOrdinal]);
					string name = dataReader[nameOrdinal].ToString();
					Schema item = new Schema(schemaId, name);
					list.Add(item);
				}
			}
			return list;
		}
	}
}
