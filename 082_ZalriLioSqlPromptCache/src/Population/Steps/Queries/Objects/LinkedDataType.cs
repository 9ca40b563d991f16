/*
 * Holds one type row from DataTypeQueryLinkedServer; BaseType holds that row's system_type_id.
 */
namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects
{
	internal sealed class LinkedDataType
	{
		public int Id { get; }
		public string Name { get; }
		public int BaseType { get; }

		public LinkedDataType(int id, string name, int baseType)
		{
			Id = id;
			Name = name;
			BaseType = baseType;
		}
	}
}
