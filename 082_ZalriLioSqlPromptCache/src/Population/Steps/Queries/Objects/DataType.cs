/*
 * Holds one type row from DataTypeQuery or DataTypeQuery2005OrPdw. OwnerId is the schema id, and
 * TableTypeTableId is -1 when the type has no table type or that data was not queried.
 */
namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects
{
	internal sealed class DataType
	{
		public int Id { get; }
		public string Name { get; }
		public int OwnerId { get; }
		public int TableTypeTableId { get; }
		public bool IsTableValued { get; }
		public bool IsClrType { get; }

		public DataType(int id, string name, int ownerId, int tableTypeTableId, bool isTableValued, bool isClrType)
		{
			Id = id;
			Name = name;
			OwnerId = ownerId;
			TableTypeTableId = tableTypeTableId;
			IsTableValued = isTableValued;
			IsClrType = isClrType;
		}
	}
}
