/*
 * Returns the query objects used to populate an Azure database, making one new instance per call
 * with no shared state. It shares most query classes with the 2005/PDW factory, including
 * forwarding includeSysObjects and the schema filter delegate. It differs by using DataTypeQuery
 * for data types and by yielding no server roles.
 */
using System;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Factories
{
	internal sealed class UnfilteredPopulationStepQueryFactoryAzure : IPopulationStepQueryFactory
	{
		public IQuery<string> CreateDefaultSchemaQuery()
		{
			return new DefaultSchemaQuery();
		}

		public IQuery<Trigger> CreateTriggerQuery()
		{
			return new TriggerQuery();
		}

		/// <summary>
		/// includeSysObjects reaches ColumnQuery unchanged, and ParameterQuery and ObjectQuery
		/// below receive the same flag from their own callers.
		/// </summary>
		public IQuery<Column> CreateColumnQuery(bool includeSysObjects)
		{
			return new ColumnQuery(includeSysObjects);
		}

		public IQuery<Parameter> CreateParameterQuery(bool includeSysObjects)
		{
			return new ParameterQuery(includeSysObjects);
		}

		public IQuery<Index> CreateIndexQuery()
		{
			return new IndexQuery();
		}

		public IQuery<Description> CreateDescriptionQuery()
		{
			return new DescriptionQuery();
		}

		/// <summary>
		/// Plain DataTypeQuery is used here, while the 2005/PDW factory builds DataTypeQueryPdw and
		/// the 2000 factory uses its own 2000 class.
		/// </summary>
		public IQuery<DataType> CreateDataTypeQuery()
		{
			return new DataTypeQuery();
		}

		/// <summary>
		/// Linked-server data types use the same class as the 2005/PDW factory.
		/// </summary>
		public IQuery<LinkedDataType> CreateDataTypeLinkedServerQuery()
		{
			return new DataTypeQueryLinkedServer();
		}

		public IQuery<Contract> CreateContractQuery()
		{
			return new ContractQuery();
		}

		public IQuery<FileGroup> CreateFileGroupQuery()
		{
			return new FileGroupQuery();
		}

		public IQuery<MessageType> CreateMessageTypeQuery()
		{
			return new MessageTypeQuery();
		}

		public IQuery<DatabaseRole> CreateDatabaseRoleQuery()
		{
			return new DatabaseRoleQuery();
		}

		public IQuery<ServerRole> CreateServerRoleQuery()
		{
			// This query is not supported for Azure, don't get server roles.
			return new NoObjectsQuery<ServerRole>();
		}

		public IQuery<Route> CreateRouteQuery()
		{
			return new RouteQuery();
		}

		/// <summary>
		/// The filter is passed as a delegate, so this factory does not need the filter SQL to
		/// exist when it builds the query.
		/// </summary>
		public IQuery<Schema> CreateSchemaQuery(Func<string> getSchemaFilterSql)
		{
			return new SchemaQuery(getSchemaFilterSql);
		}

		public IQuery<Objects.Service> CreateServiceQuery()
		{
			return new ServiceQuery();
		}

		public IQuery<User> CreateUserQuery()
		{
			return new UserQuery();
		}

		public IQuery<XmlSchemaCollection> CreateXmlSchemaCollectionQuery()
		{
			return new XmlSchemaCollectionQuery();
		}

		public IQuery<ForeignKey> CreateForeignKeyQuery()
		{
			return new ForeignKeyQuery();
		}

		public IQuery<PrimaryKey> CreatePrimaryKeyQuery()
		{
			return new PrimaryKeyQuery();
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
		/// The object query takes the same includeSysObjects flag as the column and parameter
		/// queries.
		/// </summary>
		public IQuery<DatabaseObject> CreateObjectQuery(bool includeSysObjects)
		{
			return new ObjectQuery(includeSysObjects);
		}
	}
}
