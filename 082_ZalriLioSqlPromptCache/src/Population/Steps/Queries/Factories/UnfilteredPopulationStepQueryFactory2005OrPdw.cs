/*
 * Supplies the query objects for the 2005-or-later and PDW variants, creating a fresh instance on
 * every call and holding no state. Unlike the 2000 factory, it forwards includeSysObjects to the
 * column, parameter and object queries, hands the schema filter delegate to SchemaQuery, and
 * returns a real ServerRoleQuery. It matches the Azure factory except for the data type and server
 * role queries.
 */
using System;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Factories
{
	internal sealed class UnfilteredPopulationStepQueryFactory2005OrPdw : IPopulationStepQueryFactory
	{
		public IQuery<string> CreateDefaultSchemaQuery()
		{
			return new DefaultSchemaQuery();
		}

		public IQuery<Trigger> CreateTriggerQuery()
		{
			return new TriggerQuery();
		}

		public IQuery<Column> CreateColumnQuery(bool includeSysObjects)
		{
			// The flag travels into the query, so the same factory yields different column queries
			// for true and false.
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
		/// The PDW data type query is used on this path, while the Azure factory returns plain
		/// DataTypeQuery here.
		/// </summary>
		public IQuery<DataType> CreateDataTypeQuery()
		{
			return new DataTypeQueryPdw();
		}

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

		/// <summary>
		/// Server roles are actually queried on this path, whereas both other factories return an
		/// empty NoObjectsQuery.
		/// </summary>
		public IQuery<ServerRole> CreateServerRoleQuery()
		{
			return new ServerRoleQuery();
		}

		public IQuery<Route> CreateRouteQuery()
		{
			return new RouteQuery();
		}

		/// <summary>
		/// The delegate is passed through uncalled, so when the filter SQL gets produced is up to
		/// SchemaQuery, not this factory.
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

		public IQuery<DatabaseObject> CreateObjectQuery(bool includeSysObjects)
		{
			return new ObjectQuery(includeSysObjects);
		}
	}
}
