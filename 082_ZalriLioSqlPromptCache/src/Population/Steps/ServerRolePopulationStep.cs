using System.Collections.Generic;
using System.Data;
using System.Linq;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
    /// <summary>
    /// Loads server-level roles into the shared id-to-object map and the role collection.
    /// </summary>
    internal sealed class ServerRolePopulationStep : IDatabasePopulationStep
    {
        private readonly IPopulationStepQueryFactory _queryFactory;
        private readonly IDictionary<int, IDbObject> _objects;
        private readonly ICandidateCollection<IRoleCandidate> _roles;

        public ServerRolePopulationStep(
            IPopulationStepQueryFactory queryFactory,
            IDictionary<int, IDbObject> objects,
            ICandidateCollection<IRoleCandidate> roles
        )
        {
            _queryFactory = queryFactory;
            _objects = objects;
            _roles = roles;
        }

        public string Name => "server roles";

        public long Populate(IDbCommand command)
        {
            var roles = _queryFactory.CreateServerRoleQuery().Execute(command);

            foreach (var role in roles)
            {
                // ignore 'public'. It doesn't exist in the same way as all others. it is an abstraction.
                // E.g. You can't create a user that belongs to the 'public' role, membership is always inferred.
                // and you can do nothing explicit. We don't supprt ALTER ROLE correctly either due to this lifetime hack.
                if (role.Name != "public")
                {
                    var roleCandidate = new ServerRoleCandidate(role.Name);

                    // The indexer overwrites any existing entry with the same id instead of
                    // throwing.
                    _objects[role.Id] = roleCandidate;
                    _roles.Add(roleCandidate);
                }
            }

            // Counts the whole role collection, including entries added before this step, not only
            // the rows read here. Skipped 'public' rows are not counted.
            return _roles.Count();
        }
    }
}
