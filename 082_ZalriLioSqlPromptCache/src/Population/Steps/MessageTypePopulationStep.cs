/*
 * Creates a message type candidate for every row of the message type query and adds it to the
 * collection. Each candidate carries the row's id and name and is owned by the database candidate
 * given to the constructor.
 */
using System.Data;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
	sealed class MessageTypePopulationStep : IDatabasePopulationStep
	{
		public MessageTypePopulationStep(IPopulationStepQueryFactory queryFactory, IDatabaseCandidate databaseCandidate, ICandidateCollection<IMessageTypeCandidate> messageTypes)
		{
			_queryFactory = queryFactory;
			_databaseCandidate = databaseCandidate;
			_messageTypes = messageTypes;
		}

		public string Name => "message types";

		public long Populate(IDbCommand command)
		{
			var query = _queryFactory.CreateMessageTypeQuery();

			var ie = query.Execute(command);

			foreach (var messageType in ie)
			{
				var messageTypeCandidate = new MessageTypeCandidate(messageType.Id, messageType.Name, _databaseCandidate);
				_messageTypes.Add(messageTypeCandidate);
			}

			// Returns the row count, which equals the candidates added in this call since no row
			// is filtered.
			return ie.Count;
		}
		private readonly IPopulationStepQueryFactory _queryFactory;
		private readonly IDatabaseCandidate _databaseCandidate;
		private readonly ICandidateCollection<IMessageTypeCandidate> _messageTypes;
	}
}
