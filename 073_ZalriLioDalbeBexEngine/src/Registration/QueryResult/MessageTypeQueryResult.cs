/*
 * Maps each message-type row into a MessageTypeQueryResult through QueryResult.CreateFrom, reading
 * all six columns with GetSafeValue by their lower-case names.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	public class MessageTypeQueryResult
	{
		/// <summary>
		/// Kept as the string the query returns; nothing in this class interprets it.
		/// </summary>
		public string Validation { get; set; }
		public string Owner { get; set; }
		public string Name { get; set; }
		public string Collectionname { get; set; }
		public string Collectionschema { get; set; }
		public int ID { get; set; }

		internal static IEnumerable<MessageTypeQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
		{
			return QueryResult.CreateFrom(status, resultSet, r => new MessageTypeQueryResult
				{
					Owner = r.GetSafeValue<string>("owner"),
					Name = r.GetSafeValue<string>("name"),
					Collectionname = r.GetSafeValue<string>("collectionname"),
					Collectionschema = r.GetSafeValue<string>("collectionschema"),
					ID = r.GetSafeValue<int>("id"),
					Validation = r.GetSafeValue<string>("validation")
				});
		}
	}
}
