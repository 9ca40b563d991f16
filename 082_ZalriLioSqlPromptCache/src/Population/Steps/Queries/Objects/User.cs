/*
 * Immutable user id and name, both set only in the constructor.
 */
namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects
{
	internal sealed class User
	{
		public int Id { get; }
		public string Name { get; }

		public User(int id, string name)
		{
			Id = id;
			Name = name;
		}
	}
}
