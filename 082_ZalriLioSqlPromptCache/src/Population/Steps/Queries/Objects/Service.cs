/*
 * Immutable service id and name, both set only in the constructor.
 */
namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects
{
	internal sealed class Service
	{
		public int Id { get; }
		public string Name { get; }

		public Service(int id, string name)
		{
			Id = id;
			Name = name;
		}
	}
}
