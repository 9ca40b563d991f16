/*
 * Runs the contract query and adds one ContractCandidate per row to the shared contract
 * collection. Each candidate is tied to the given database by its service contract id and name.
 */
using System.Data;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
    internal sealed class ContractPopulationStep : IDatabasePopulationStep
    {
        private readonly IPopulationStepQueryFactory _queryFactory;
        private readonly IDatabaseCandidate _databaseCandidate;
        private readonly ICandidateCollection<IContractCandidate> _contracts;

        public ContractPopulationStep(IPopulationStepQueryFactory queryFactory, IDatabaseCandidate databaseCandidate, ICandidateCollection<IContractCandidate> contracts)
        {
            _queryFactory = queryFactory;
            _databaseCandidate = databaseCandidate;
            _contracts = contracts;
        }

        public string Name
        {
            get { return "contracts"; }
        }

        public long Populate(IDbCommand command)
        {
            // Rows are added as they arrive, with no check against entries already in the
            // collection.
            var result = _queryFactory.CreateContractQuery().Execute(command);
            foreach (var contract in result)
            {
                _contracts.Add(new ContractCandidate(contract.ServiceContractId, contract.Name, _databaseCandidate));
            }

            // DatabasePopulator logs this row count and records it as the step's rows.
            return result.Count;
        }
    }
}
