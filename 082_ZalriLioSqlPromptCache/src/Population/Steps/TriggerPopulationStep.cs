/*
 * Turns rows from the factory's trigger query into trigger candidates, split into database-level
 * DDL triggers and table-level DML triggers. The shared _objects map, keyed by object id, must
 * already hold the owning objects before Populate runs, because each trigger's OwnerId is looked
 * up there. An OwnerId of zero leaves the database candidate as the owner.
 */
using System;
using System.Collections.Generic;
using System.Data;
using log4net;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Core.Logging;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
	internal sealed class TriggerPopulationStep : IDatabasePopulationStep
	{
        private static readonly ILog s_Log = LogService.GetLogger(typeof(TriggerPopulationStep));
		private readonly ICandidateCollection<ITriggerCandidate> _databaseChildren;
		private readonly IPopulationStepQueryFactory _queryFactory;
		private readonly IDatabaseCandidate _databaseCandidate;

		/*
		 * _objects dictionary
		 * 
		 * Key = Dmo.id
		 * Value = Database Object
		 */
		private readonly IDictionary<int, IDbObject> _objects;

		public TriggerPopulationStep(IPopulationStepQueryFactory queryFactory, IDatabaseCandidate databaseCandidate, IDictionary<int, IDbObject> objects, ICandidateCollection<ITriggerCandidate> databaseTriggers)
		{
			_queryFactory = queryFactory;
			_databaseCandidate = databaseCandidate;
			_objects = objects;
			_databaseChildren = databaseTriggers;
		}

		public string Name
		{
			get { return "triggers"; }
		}

		public long Populate(IDbCommand command)
		{
			var triggerQuery = _queryFactory.CreateTriggerQuery();
			var triggers = triggerQuery.Execute(command);
			foreach (var trigger in triggers)
			{
				IDbObject owner = _databaseCandidate;

				// For example, OwnerId 0 skips the lookup and produces a DdlTriggerCandidate.
				// OwnerId 42, if absent from _objects, logs a warning and drops the trigger, but
				// that trigger is still counted in the return value.
				if (trigger.OwnerId != 0 && !_objects.TryGetValue(trigger.OwnerId, out owner))
				{
					var warningMessage = $"Could not find owner {trigger.OwnerId} for trigger {trigger.Name}";
                    s_Log.Warn(warningMessage);
					continue;
				}

				if (owner == _databaseCandidate)
				{
					_databaseChildren.Add(new DdlTriggerCandidate(trigger.Id, trigger.Name, _databaseCandidate));
					continue;
				}

				// Any owner other than the database is cast to a table candidate, and an owner of
				// another type throws InvalidCastException.
				var @object = (ITableCandidate)owner;
				@object.AddTrigger(new DmlTriggerCandidate(trigger.Id, trigger.Name, @object));
			}

			return triggers.Count;
		}
	}
}
