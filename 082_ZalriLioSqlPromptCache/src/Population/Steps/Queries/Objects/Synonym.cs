/*
 * Immutable synonym record holding its id, name, schema id and base name, all set in the
 * constructor.
 */
namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects
{
	internal sealed class Synonym
	{
		public int Id { get; }
		public string Name { get; }
		public int SchemaId { get; }
		public string BaseName { get; }

		public Synonym(int id, string name, int schemaId, string baseName)
		{
			Id = id;
			Name = name;
			SchemaId = schemaId;
			BaseName = baseName;
		}
	}
}
