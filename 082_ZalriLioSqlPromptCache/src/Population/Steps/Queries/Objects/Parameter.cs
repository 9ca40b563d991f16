/*
 * Immutable parameter record holding id, name, owner id, type, length, precision, scale and an
 * output flag, all set in the constructor. Length, precision and scale are shorts, as in Column.
 */
namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects
{
	internal sealed class Parameter
	{
		public int Id { get; }
		public string Name { get; }
		public int OwnerId { get; }
		public int Type { get; }
		public short Length { get; }
		public short Precision { get; }
		public short Scale { get; }
		public bool IsOutput { get; }

		public Parameter(int id, string name, int ownerId, int type, short length, short precision, short scale, bool isOutput)
		{
			Id = id;
			Name = name;
			OwnerId = ownerId;
			Type = type;
			Length = length;
			Precision = precision;
			Scale = scale;
			IsOutput = isOutput;
		}
	}
}
