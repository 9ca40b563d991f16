/*
 * Builds population-step queries that take no schema filter generator. Every Create method returns
 * a new instance from the Unfiltered namespace, passing only includeSysObjects or the schema
 * filter delegate where the method receives one. The class has no fields and no constructor, so
 * any two instances produce the same kinds of query.
 */
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Factories
{
	internal sealed class UnfilteredPopulationStepQueryFactory : IPopulationStepQueryFactory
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

		public IQuery<DataType> CreateDataTypeQuery()
		{
			return new DataTypeQuery();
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

		public IQuery<ServerRole> CreateServerRoleQuery()
		{
			// Server roles use ServerRoleQuery here, as in the 2005OrPdw factory, while the Azure
			// factory returns NoObjectsQuery<ServerRole>.
			return new ServerRoleQuery();
		}

		public IQuery<Route> CreateRouteQuery()
		{
			return new RouteQuery();
		}

		public IQuery<Schema> CreateSchemaQuery(System.Func<string> getSchemaFilterSql)
		{
			// The delegate is forwarded to SchemaQuery without being called here.
			return new SchemaQuery(getSchemaFilterSql);
		}

		public IQuery<Service> CreateServiceQuery()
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

		public IQuery<Synonym> CreateSynonymQuery()
		{
			// The synonym query types here are the same Unfiltered ones that the Azure factory
			// uses.
			return new SynonymQuery();
		}

		public IQuery<SynonymFullBaseType> CreateSynonymFullBaseTypesQuery()
		{
			return new SynonymBaseTypesQuery();
		}

		public IQuery<DatabaseObject> CreateObjectQuery(bool includeSysObjects)
		{
			// Objects are read through ObjectQueryExtendedProperties rather than the ObjectQuery
			// type the filtered factories use; includeSysObjects is forwarded unchanged.
			return new ObjectQueryExtendedProperties(includeSysObjects);
		}
	}
}
