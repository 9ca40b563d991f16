/*
 * Immutable pair of an id and a base type string, both set in the constructor.
 */
namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects
{
	internal sealed class SynonymFullBaseType
	{
		public int Id { get; }
		public string BaseType { get; }

		public SynonymFullBaseType(int id, string baseType)
		{
			Id = id;
			BaseType = baseType;
		}
	}
}
