/*
 * Holds one row read by ColumnQuery: the column id within its object, OwnerId as that object's id,
 * the user type id, three flags and the length, precision and scale values as shorts.
 */
namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects
{
	internal sealed class Column
	{
		public int Id { get; }
		public string Name { get; }
		public int OwnerId { get; }
		public int Type { get; }
		public bool IsIdentity { get; }
		public bool IsComputed { get; }
		public bool IsNullable { get; }
		public short Length { get; }
		public short Precision { get; }
		public short Scale { get; }

		public Column(int id, string name, int ownerId, int type, bool isIdentity, bool isComputed, bool isNullable, short length, short precision, short scale)
		{
			Id = id;
			Name = name;
			OwnerId = ownerId;
			Type = type;
			IsIdentity = isIdentity;
			IsComputed = isComputed;
			IsNullable = isNullable;
			Length = length;
			Precision = precision;
			Scale = scale;
		}
	}
}
