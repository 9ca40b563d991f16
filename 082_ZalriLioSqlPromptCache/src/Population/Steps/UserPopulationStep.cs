/*
 * Creates a DatabaseUserCandidate for each row of the factory's user query. Each one is registered
 * in the shared id-keyed object map, where other steps sharing that map can look it up by id, and
 * in the users collection.
 */
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
	internal sealed class UserPopulationStep : IDatabasePopulationStep
	{
		private readonly IPopulationStepQueryFactory _queryFactory;
		private readonly ICandidateCollection<IDatabaseUserCandidate> _users;
		private readonly IDictionary<int, IDbObject> _objects;

		public UserPopulationStep(IPopulationStepQueryFactory queryFactory, IDictionary<int, IDbObject> objects, ICandidateCollection<IDatabaseUserCandidate> users)
		{
			_queryFactory = queryFactory;
			_objects = objects;
			_users = users;
		}

		public string Name
		{
			get { return "users"; }
		}

		public long Populate(IDbCommand command)
		{
			var usersQuery = _queryFactory.CreateUserQuery();
			var users = usersQuery.Execute(command);

			foreach (var user in users)
			{
				var userCandidate = new DatabaseUserCandidate(user.Name);

				// Unlike Add, the indexer overwrites any entry already held for that id instead of
				// throwing, and the users collection still receives every candidate.
				_objects[user.Id] = userCandidate;
				_users.Add(userCandidate);
			}

			return users.Count;
		}
	}
}
