/*
 * Immutable pair of a name and a service contract id, set only in the constructor.
 */
namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects
{
	internal sealed class Contract
	{
		public string Name { get; }
		public int ServiceContractId { get; }

		public Contract(string name, int serviceContractId)
		{
			Name = name;
			ServiceContractId = serviceContractId;
		}
	}
}
