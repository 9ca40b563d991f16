/*
 * Immutable route id and name, both set only in the constructor.
 */
namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects
{
	internal sealed class Route
	{
		public int Id { get; }
		public string Name { get; }

		public Route(int id, string name)
		{
			Id = id;
			Name = name;
		}
	}
}
