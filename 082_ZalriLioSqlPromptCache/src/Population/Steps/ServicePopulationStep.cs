/*
 * Loads the services of one database. The factory's service query runs on the supplied command,
 * and each returned row is wrapped in a ServiceCandidate carrying its id, its name and the owning
 * database candidate, then added to the shared services collection.
 */
using System.Data;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
    internal sealed class ServicePopulationStep : IDatabasePopulationStep
    {
	    private readonly IPopulationStepQueryFactory _queryFactory;
	    private readonly IDatabaseCandidate _databaseCandidate;
        private readonly ICandidateCollection<IServiceCandidate> _services;

	    public ServicePopulationStep(IPopulationStepQueryFactory queryFactory, IDatabaseCandidate databaseCandidate, ICandidateCollection<IServiceCandidate> services)
        {
            _queryFactory = queryFactory;
            _databaseCandidate = databaseCandidate;
            _services = services;
        }

        public string Name
        {
            get { return "services"; }
        }

        public long Populate(IDbCommand command)
        {
            var serviceQuery = _queryFactory.CreateServiceQuery();
            var services = serviceQuery.Execute(command);

            // No filtering or deduplication happens here, so any duplicate rows from the query are
            // all passed to the collection's Add.
            foreach (var service in services)
            {
                var serviceCandidate = new ServiceCandidate(service.Id,service.Name, _databaseCandidate);
                _services.Add(serviceCandidate);
            }

            // Returns the count of query rows, which is zero when the query returns none.
            return services.Count;
        }
    }
}
