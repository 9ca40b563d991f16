/*
 * Immutable server role id and name, both set only in the constructor.
 */
namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects
{
	internal sealed class ServerRole
	{
		public int Id { get; }
		public string Name { get; }

		public ServerRole(int id, string name)
		{
			Id = id;
			Name = name;
		}
	}
}
