/*
 * Turns the rows of the data type query into data type candidates and records each one in the
 * shared id-to-type map. For each row it first looks for an existing child of the owning schema by
 * name. Only when none is found does it build a new table-valued, CLR or scalar candidate and add
 * it to that schema. The map is then handed to the server owner, along with any entries it already
 * held.
 */
using System.Collections.Generic;
using System.Data;
using log4net;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Core.Logging;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates.Datatypes;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
	/// <summary>
	/// Populates the database data types.
	/// </summary>
	/// <remarks>
	/// Any data types retrieved that have T-SQL equivalents are ignored, since they'll already exist in the cache
	/// from the SQL version population step.
	/// </remarks>
	internal sealed class DataTypePopulationStep : IDatabasePopulationStep
	{
		public DataTypePopulationStep(IPopulationStepQueryFactory queryFactory, IServerCandidate serverOwner, IDictionary<int, IDataType> dataTypes, IDictionary<int, ISchemaCandidate> schemas)
		{
			_queryFactory = queryFactory;
			_serverOwner = serverOwner;
			_dataTypes = dataTypes;
			_schemas = schemas;
		}

		public string Name => "data types";

		public long Populate(IDbCommand command)
		{
			var query = _queryFactory.CreateDataTypeQuery();

			var results = query.Execute(command);

			foreach (DataType result in results)
			{
				IDataType dataType = null;
				// A row whose owner id is not among the schemas leaves schema null. The type is
				// still built and mapped below, but it is attached to no schema and a warning is
				// logged.
				_schemas.TryGetValue(result.OwnerId, out var schema);
				if (schema != null)
				{
					dataType = schema.Children.Find(result.Name, SqlPromptObjectType.Assembly) as IDataType ??
							   schema.Children.Find(result.Name, SqlPromptObjectType.DataType) as IDataType ??
							   schema.Children.Find(result.Name, SqlPromptObjectType.DataType) as IDataType;
				}

				if (dataType == null)
				{
					// Table-valued wins over CLR when both flags are set, because it is tested
					// first. Every other row becomes a scalar type.
					if (result.IsTableValued)
					{
						dataType = new TableValuedDataTypeCandidate(result.Name, schema, result.TableTypeTableId);
					}
					else if (result.IsClrType)
					{
						dataType = new ClrDataTypeCandidate(result.Name, schema);
					}
					else
					{
						dataType = new ScalarDataTypeCandidate(result.Name, schema);
					}

					if (schema != null)
					{
						schema.Candidates.Add((ICandidate)dataType);
					}
					else
					{
						var message = $"Could not find schema {result.OwnerId} for type {result.Name}";
						s_Log.Warn(message);
					}
				}

				// Indexer assignment, so a repeated id replaces the earlier mapping instead of
				// throwing.
				_dataTypes[result.Id] = dataType;
			}

			_serverOwner.HandleTypes(_dataTypes);

			// Counts query rows, not new candidates, so types reused from a schema still count.
			return results.Count;
		}

		private static readonly ILog s_Log = LogService.GetLogger(typeof(DataTypePopulationStep));

		private readonly IPopulationStepQueryFactory _queryFactory;
		private readonly IServerCandidate _serverOwner;
		private readonly IDictionary<int, IDataType> _dataTypes;
		private readonly IDictionary<int, ISchemaCandidate> _schemas;
	}
}
