/*
 * Immutable pair of an id and an owner id, both set in the constructor.
 */
namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects
{
	internal sealed class PrimaryKey
	{
		public int Id { get; }
		public int OwnerId { get; }

		public PrimaryKey(int id, int ownerId)
		{
			Id = id;
			OwnerId = ownerId;
		}
	}
}
