/*
 * Wraps another IPopulationStepQueryFactory so that some of its queries are pointed at a linked
 * server. Every Create method first asks the inner factory for the query. The column, parameter,
 * linked-server data type, schema and object queries then get the stored LinkedServerQualifier
 * through SetLinkedServerQualifier before they are returned. All other queries come back exactly
 * as the inner factory built them. Whether a query is filtered therefore depends only on which
 * factory was wrapped.
 */
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Factories
{
	internal sealed class LinkedServerPopulationStepQueryFactory : IPopulationStepQueryFactory
	{
		/// <summary>
		/// Inner factory that decides which concrete query type, filtered or unfiltered, each call
		/// produces.
		/// </summary>
		private readonly IPopulationStepQueryFactory _populationStepQueryFactory;
		/// <summary>
		/// The single qualifier applied to all five qualified query kinds.
		/// </summary>
		private readonly LinkedServerQualifier _qualifier;

		public LinkedServerPopulationStepQueryFactory(IPopulationStepQueryFactory populationStepQueryFactory,
			LinkedServerQualifier qualifier)
		{
			_populationStepQueryFactory = populationStepQueryFactory;
			_qualifier = qualifier;
		}

		public IQuery<string> CreateDefaultSchemaQuery()
		{
			// Pass-through: the default schema, trigger, index, description, plain data type and
			// all remaining kinds except the five qualified ones get no qualifier.
			return _populationStepQueryFactory.CreateDefaultSchemaQuery();
		}

		public IQuery<Trigger> CreateTriggerQuery()
		{
			return _populationStepQueryFactory.CreateTriggerQuery();
		}

		public IQuery<Column> CreateColumnQuery(bool includeSysObjects)
		{
			var query = _populationStepQueryFactory.CreateColumnQuery(includeSysObjects);
			// The qualifier is set after creation and before the query leaves this method, so
			// callers only ever receive a column query that is already configured for the linked
			// server.
			query.SetLinkedServerQualifier(_qualifier);
			return query;
		}

		public IQuery<Parameter> CreateParameterQuery(bool includeSysObjects)
		{
			var query = _populationStepQueryFactory.CreateParameterQuery(includeSysObjects);
			query.SetLinkedServerQualifier(_qualifier);
			return query;
		}

		public IQuery<Index> CreateIndexQuery()
		{
			return _populationStepQueryFactory.CreateIndexQuery();
		}

		public IQuery<Description> CreateDescriptionQuery()
		{
			return _populationStepQueryFactory.CreateDescriptionQuery();
		}

		public IQuery<DataType> CreateDataTypeQuery()
		{
			return _populationStepQueryFactory.CreateDataTypeQuery();
		}

		public IQuery<LinkedDataType> CreateDataTypeLinkedServerQuery()
		{
			// Only this LinkedDataType query is qualified; CreateDataTypeQuery above returns the
			// inner factory's query untouched.
			var query = _populationStepQueryFactory.CreateDataTypeLinkedServerQuery();
			query.SetLinkedServerQualifier(_qualifier);
			return query;
		}

		public IQuery<Contract> CreateContractQuery()
		{
			return _populationStepQueryFactory.CreateContractQuery();
		}

		public IQuery<FileGroup> CreateFileGroupQuery()
		{
			return _populationStepQueryFactory.CreateFileGroupQuery();
		}

		public IQuery<MessageType> CreateMessageTypeQuery()
		{
			return _populationStepQueryFactory.CreateMessageTypeQuery();
		}

		public IQuery<DatabaseRole> CreateDatabaseRoleQuery()
		{
			return _populationStepQueryFactory.CreateDatabaseRoleQuery();
		}

		public IQuery<ServerRole> CreateServerRoleQuery()
		{
			return _populationStepQueryFactory.CreateServerRoleQuery();
		}

		public IQuery<Route> CreateRouteQuery()
		{
			return _populationStepQueryFactory.CreateRouteQuery();
		}

		public IQuery<Schema> CreateSchemaQuery(System.Func<string> getSchemaFilterSql)
		{
			// The schema filter delegate goes to the inner factory unchanged; only the returned
			// query gains the qualifier.
			var query = _populationStepQueryFactory.CreateSchemaQuery(getSchemaFilterSql);
			query.SetLinkedServerQualifier(_qualifier);
			return query;
		}

		public IQuery<Service> CreateServiceQuery()
		{
			return _populationStepQueryFactory.CreateServiceQuery();
		}

		public IQuery<User> CreateUserQuery()
		{
			return _populationStepQueryFactory.CreateUserQuery();
		}

		public IQuery<XmlSchemaCollection> CreateXmlSchemaCollectionQuery()
		{
			return _populationStepQueryFactory.CreateXmlSchemaCollectionQuery();
		}

		public IQuery<ForeignKey> CreateForeignKeyQuery()
		{
			return _populationStepQueryFactory.CreateForeignKeyQuery();
		}

		public IQuery<PrimaryKey> CreatePrimaryKeyQuery()
		{
			return _populationStepQueryFactory.CreatePrimaryKeyQuery();
		}

		public IQuery<Synonym> CreateSynonymQuery()
		{
			return _populationStepQueryFactory.CreateSynonymQuery();
		}

		public IQuery<SynonymFullBaseType> CreateSynonymFullBaseTypesQuery()
		{
			return _populationStepQueryFactory.CreateSynonymFullBaseTypesQuery();
		}

		public IQuery<DatabaseObject> CreateObjectQuery(bool includeSysObjects)
		{
			// includeSysObjects reaches the inner factory unchanged, and the qualifier is added
			// afterwards, as for columns and parameters.
			var query = _populationStepQueryFactory.CreateObjectQuery(includeSysObjects);
			query.SetLinkedServerQualifier(_qualifier);
			return query;
		}
	}
}
