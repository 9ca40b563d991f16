/*
 * Holds one column pair of a foreign key from ForeignKeyQuery: left is the referencing table and
 * column, right is the referenced table and column. Multi-column keys repeat the same Id.
 */
namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects
{
	internal sealed class ForeignKey
	{
		public int Id { get; }
		public int LeftTableId { get; }
		public int RightTableId { get; }
		public int LeftColumnId { get; }
		public int RightColumnId { get; }

		public ForeignKey(int id, int leftTableId, int rightTableId, int leftColumnId, int rightColumnId)
		{
			Id = id;
			LeftTableId = leftTableId;
			RightTableId = rightTableId;
			LeftColumnId = leftColumnId;
			RightColumnId = rightColumnId;
		}
	}
}
