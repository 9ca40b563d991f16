/*
 * Attaches description text to cached objects, parameters, columns, schemas and the database
 * itself. Each row's class id picks the target: 1 and 2 look up an object by major id, 3 a schema,
 * and 0 the database through a callback. The minor id then narrows class 1 to a column and class 2
 * to a parameter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
	sealed class DescriptionPopulationStep : IDatabasePopulationStep
	{
		public DescriptionPopulationStep(IPopulationStepQueryFactory queryFactory, IDictionary<int, IDbObject> objects, IDictionary<int, ISchemaCandidate> schemas, Action<string> setDatabaseDescription)
		{
			_objects = objects;
			_schemas = schemas;
			_setDatabaseDescription = setDatabaseDescription;
			_queryFactory = queryFactory;
		}

		public string Name => "descriptions";

		public long Populate(IDbCommand command)
		{
			var query = _queryFactory.CreateDescriptionQuery();

			var ie = query.Execute(command);

			foreach (Description result in ie)
			{
				// Failed object lookups fall through, and since neither 1 nor 2 equals 3 or 0,
				// such rows are dropped.
				if (result.ClassId == 1 || result.ClassId == 2)
				{
					if (_objects.TryGetValue(result.MajorId, out var obj))
					{
						if (result.ClassId == 2)
						{
							// The object must implement IParameterHolder, or the cast throws. Only
							// the first parameter whose order equals the minor id is set.
							foreach (IParameterCandidate parameterCandidate in ((IParameterHolder)obj).Parameters)
							{
								if (parameterCandidate.ParameterOrder == result.MinorId)
								{
									parameterCandidate.Description = result.Value;
									break;
								}
							}
						}
						else if (result.MinorId == 0)
						{
							obj.Description = result.Value;
						}
						else if (obj is ITableDataType tableDataType)
						{
							foreach (IColumnCandidate columnCandidate in tableDataType.Columns)
							{
								if (columnCandidate.ColumnIndex == result.MinorId)
								{
									columnCandidate.Description = result.Value;
									break;
								}
							}
						}
						// Skips the schema and database branches once an object has matched.
						continue;
					}
				}

				if (result.ClassId == 3 && _schemas.TryGetValue(result.MajorId, out var schemaCandidate))
				{
					schemaCandidate.Description = result.Value;
				}
				else if (result.ClassId == 0)
				{
					_setDatabaseDescription(result.Value);
				}
			}

			return ie.Count;
		}

		private readonly IDictionary<int, IDbObject> _objects;
		private readonly IDictionary<int, ISchemaCandidate> _schemas;
		private readonly Action<string> _setDatabaseDescription;
		private readonly IPopulationStepQueryFactory _queryFactory;
	}
}
