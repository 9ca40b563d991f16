/*
 * Maps the data types of a linked server onto the scalar type candidates of the local master
 * database. A first pass matches each row by name in master's sys schema, or in dbo for Sql2000
 * and earlier. Rows with no match are held by their base type id and resolved in a second pass, so
 * they can point at types matched in the first pass. The map is then given to the server owner.
 */
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates.Datatypes;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
	internal sealed class DataTypePopulationStepLinkedServer : IDatabasePopulationStep
	{
		public DataTypePopulationStepLinkedServer(IPopulationStepQueryFactory queryFactory,
			IServerCandidate serverOwner, IDictionary<int,
			IDataType> dataTypes)
		{
			_queryFactory = queryFactory;
			_serverOwner = serverOwner;
			_dataTypes = dataTypes;
		}

		public string Name => "data types";

		public long Populate(IDbCommand command)
		{
			var query = _queryFactory.CreateDataTypeLinkedServerQuery();

			var results = query.Execute(command);
			var masterDb = (IDatabaseCandidate)_serverOwner.Children.Find("master");
			// gets the schema for retriving from master db
			var baseSchema = _serverOwner.ServerVersion > ServerVersion.Sql2000 ? masterDb.Children.Find("sys") as ISchemaCandidate : masterDb.Children.Find("dbo") as ISchemaCandidate;

			var baseTypeDict = new Dictionary<int, int>();
			
			foreach (LinkedDataType result in results)
			{
				// Add, unlike the indexer, throws if the id is already in the map.
				if (baseSchema?.Children.Find(result.Name) is ScalarDataTypeCandidate dataType)
					_dataTypes.Add(result.Id, dataType);
				else
				{
					baseTypeDict.Add(result.Id, result.BaseType);
				}
			}
			foreach (var keyValuePair in baseTypeDict)
			{
				// For example, a row with id 300 and base type 40 maps to whatever candidate id 40
				// got. If 40 is absent, it falls back to master's varbinary type. With no base
				// schema, the id stays unmapped.
				if (_dataTypes.TryGetValue(keyValuePair.Value, out var dataType))
				{
					_dataTypes[keyValuePair.Key] = dataType;
				}
				else
				{
					if (baseSchema != null)
						_dataTypes[keyValuePair.Key] = baseSchema.Children.Find("varbinary") as ScalarDataTypeCandidate;
				}
			}

			_serverOwner.HandleTypes(_dataTypes);

			return results.Count;
		}

		private readonly IPopulationStepQueryFactory _queryFactory;
		private readonly IServerCandidate _serverOwner;
		private readonly IDictionary<int, IDataType> _dataTypes;
	}
}
