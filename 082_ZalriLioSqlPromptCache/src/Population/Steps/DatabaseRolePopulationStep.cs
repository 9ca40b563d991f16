/*
 * Adds a database role candidate for each role row except public. Each one is registered both in
 * the shared object map under its id and in the role collection.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
	/// <summary>
	/// Populates the database roles.
	/// </summary>
	sealed class DatabaseRolePopulationStep : IDatabasePopulationStep
	{
		public DatabaseRolePopulationStep(IPopulationStepQueryFactory queryFactory, IDictionary<int, IDbObject> objects, ICandidateCollection<IRoleCandidate> roles)
		{
			_queryFactory = queryFactory;
			_objects = objects;
			_roles = roles;
		}

		public string Name => "database roles";

		public long Populate(IDbCommand command)
		{
			var query = _queryFactory.CreateDatabaseRoleQuery();

			var ie = query.Execute(command);

			foreach (DatabaseRole databaseRole in ie)
			{
				// The string comparison is ordinal and case-sensitive, so only the exact name
				// public is skipped.
				if (databaseRole.Name == "public")
				{
					// There's no need to add this to the cache, as AddRoles.fsx 
					// adds it by default anyway
					continue;
				}
				var candidate = new DatabaseRoleCandidate(databaseRole.Name);

				// The indexer replaces any object already held under this id.
				_objects[databaseRole.Id] = candidate;
				_roles.Add(candidate);
			}

			// Counts the whole role collection, so roles it held before this step are included and
			// the skipped public row is not.
			return _roles.Count();
		}

		private readonly IPopulationStepQueryFactory _queryFactory;
		private readonly IDictionary<int, IDbObject> _objects;
		private readonly ICandidateCollection<IRoleCandidate> _roles;
	}
}
