/*
 * Holds one sys.stats row from IndexQuery; Id is the owning object's id, and IsStats is true when
 * no index backs the statistic.
 */
namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects
{
	internal sealed class Index
	{
		public int Id { get; }
		public string Name { get; }
		public bool IsStats { get; }

		public Index(int id, string name, bool isStats)
		{
			Id = id;
			Name = name;
			IsStats = isStats;
		}
	}
}
