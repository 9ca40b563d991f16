/*
 * Immutable id and name, both set only in the constructor.
 */
namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects
{
	internal sealed class DatabaseRole
	{
		public int Id { get; }
		public string Name { get; }

		public DatabaseRole(int id, string name)
		{
			Id = id;
			Name = name;
		}
	}
}
