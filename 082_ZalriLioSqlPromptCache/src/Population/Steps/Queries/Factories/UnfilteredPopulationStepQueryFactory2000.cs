/*
 * Builds the query objects the population steps use for the 2000 variant of the server, making one
 * new instance per call and keeping no state between calls. Most methods return a 2000-specific
 * query class. Triggers, parameters, descriptions, contracts, message types, routes, services, XML
 * schema collections and synonyms reuse the same classes as the other factories. Server roles come
 * back as an empty NoObjectsQuery.
 */
using System;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Factories
{
	internal sealed class UnfilteredPopulationStepQueryFactory2000 : IPopulationStepQueryFactory
	{
		public IQuery<string> CreateDefaultSchemaQuery()
		{
			return new DefaultSchemaQuery2000();
		}

		public IQuery<Trigger> CreateTriggerQuery()
		{
			return new TriggerQuery();
		}

		/// <summary>
		/// includeSysObjects is not passed on here, so ColumnQuery2000 is built the same way
		/// whether the flag is true or false, unlike CreateParameterQuery below.
		/// </summary>
		public IQuery<Column> CreateColumnQuery(bool includeSysObjects)
		{
			return new ColumnQuery2000();
		}

		public IQuery<Parameter> CreateParameterQuery(bool includeSysObjects)
		{
			return new ParameterQuery(includeSysObjects);
		}

		public IQuery<Index> CreateIndexQuery()
		{
			return new IndexQuery2000();
		}

		public IQuery<Description> CreateDescriptionQuery()
		{
			return new DescriptionQuery();
		}

		public IQuery<DataType> CreateDataTypeQuery()
		{
			return new DataQueryType2000();
		}

		/// <summary>
		/// Linked-server data types use a 2000-specific class here, while the 2005/PDW and Azure
		/// factories share DataTypeQueryLinkedServer.
		/// </summary>
		public IQuery<LinkedDataType> CreateDataTypeLinkedServerQuery()
		{
			return new DataTypeQueryLinkedServer2000();
		}

		public IQuery<Contract> CreateContractQuery()
		{
			return new ContractQuery();
		}

		public IQuery<FileGroup> CreateFileGroupQuery()
		{
			return new FileGroupQuery2000();
		}

		public IQuery<MessageType> CreateMessageTypeQuery()
		{
			return new MessageTypeQuery();
		}

		public IQuery<DatabaseRole> CreateDatabaseRoleQuery()
		{
			return new RoleQuery2000();
		}

		public IQuery<ServerRole> CreateServerRoleQuery()
		{
			// This query is not supported for Azure and SQL Server 2000.
			return new NoObjectsQuery<ServerRole>();
		}

		public IQuery<Route> CreateRouteQuery()
		{
			return new RouteQuery();
		}

		/// <summary>
		/// The schema filter delegate is never invoked or stored, so SchemaQuery2000 gets no filter
		/// SQL from the caller.
		/// </summary>
		public IQuery<Schema> CreateSchemaQuery(Func<string> getSchemaFilterSql)
		{
			return new SchemaQuery2000();
		}

		public IQuery<Objects.Service> CreateServiceQuery()
		{
			return new ServiceQuery();
		}

		public IQuery<User> CreateUserQuery()
		{
			return new UserQuery2000();
		}

		public IQuery<XmlSchemaCollection> CreateXmlSchemaCollectionQuery()
		{
			return new XmlSchemaCollectionQuery();
		}

		public IQuery<ForeignKey> CreateForeignKeyQuery()
		{
			return new ForeignKeyQuery2000();
		}

		public IQuery<PrimaryKey> CreatePrimaryKeyQuery()
		{
			return new PrimaryKeyQuery2000();
		}

		public IQuery<Objects.Synonym> CreateSynonymQuery()
		{
			return new SynonymQuery();
		}

		public IQuery<SynonymFullBaseType> CreateSynonymFullBaseTypesQuery()
		{
			return new SynonymBaseTypesQuery();
		}

		/// <summary>
		/// As with columns, the includeSysObjects flag does not reach ObjectQuery2000, so the
		/// result is the same for either value.
		/// </summary>
		public IQuery<DatabaseObject> CreateObjectQuery(bool includeSysObjects)
		{
			return new ObjectQuery2000();
		}
	}
}
