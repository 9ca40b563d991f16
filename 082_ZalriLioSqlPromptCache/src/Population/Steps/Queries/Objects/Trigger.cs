/*
 * Immutable trigger record with its id, owner id and name, all set in the constructor.
 */
namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects
{
	internal sealed class Trigger
	{
		public int Id { get; }
		public int OwnerId { get; }
		public string Name { get; }

		public Trigger(int id, int ownerId, string name)
		{
			Id = id;
			OwnerId = ownerId;
			Name = name;
		}
	}
}
