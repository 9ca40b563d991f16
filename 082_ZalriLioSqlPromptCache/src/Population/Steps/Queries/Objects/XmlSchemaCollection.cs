/*
 * Holds one row from XmlSchemaCollectionQuery: the collection id, its name and the id of the
 * schema it belongs to.
 */
namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects
{
	internal sealed class XmlSchemaCollection
	{
		public int Id { get; }
		public string Name { get; }
		public int SchemaId { get; }

		public XmlSchemaCollection(int id, string name, int schemaId)
		{
			Id = id;
			Name = name;
			SchemaId = schemaId;
		}
	}
}
