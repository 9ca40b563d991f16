/*
 * Holds one row from ObjectQuery. OwnerId is the schema id, SQLType is the type code, TableOwnerId
 * is parent_object_id, and IsSystemObject reflects is_ms_shipped.
 */
namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects
{
	internal sealed class DatabaseObject
	{
		public int Id { get; }
		public string Name { get; }
		public int OwnerId { get; }
		public string SQLType { get; }
		public int TableOwnerId { get; }
		public bool IsSystemObject { get; }

		public DatabaseObject(int id, string name, int ownerId, string sqlType, int tableOwnerId, bool isSystemObject)
		{
			Id = id;
			Name = name;
			OwnerId = ownerId;
			SQLType = sqlType;
			TableOwnerId = tableOwnerId;
			IsSystemObject = isSystemObject;
		}
	}
}
