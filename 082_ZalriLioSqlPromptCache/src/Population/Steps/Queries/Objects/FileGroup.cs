/*
 * Immutable holder of a single name, set in the constructor.
 */
namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects
{
	internal sealed class FileGroup
	{
		public string Name { get; }

		public FileGroup(string name)
		{
			Name = name;
		}
	}
}
