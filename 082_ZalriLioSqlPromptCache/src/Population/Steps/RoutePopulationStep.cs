/*
 * Runs the factory's route query on the given command and adds one RouteCandidate per returned row
 * to the shared route collection. Each candidate is owned by the database candidate passed to the
 * constructor.
 */
using System.Data;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
    internal sealed class RoutePopulationStep : IDatabasePopulationStep
    {
	    private readonly IPopulationStepQueryFactory _queryFactory;
	    private readonly IDatabaseCandidate _databaseCandidate;
	    private readonly ICandidateCollection<IRouteCandidate> _routes;

	    public RoutePopulationStep(IPopulationStepQueryFactory queryFactory, IDatabaseCandidate databaseCandidate, ICandidateCollection<IRouteCandidate> routes)
        {
            _queryFactory = queryFactory;
            _databaseCandidate = databaseCandidate;
            _routes = routes;
        }

        public string Name
        {
            get { return "routes"; }
        }

        public long Populate(IDbCommand command)
        {
            var routeQuery = _queryFactory.CreateRouteQuery();
            var routes = routeQuery.Execute(command);

            foreach (var route in routes)
            {
                var routeCandidate = new RouteCandidate(route.Id,route.Name,_databaseCandidate);
                _routes.Add(routeCandidate);
            }

            // Returns the number of query rows. Every row is passed to Add, so the count matches
            // the rows handed to the collection, and an empty result returns zero.
            return routes.Count;
        }
    }
}
