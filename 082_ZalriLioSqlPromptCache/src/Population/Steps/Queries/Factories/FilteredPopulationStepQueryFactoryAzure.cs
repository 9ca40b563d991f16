/*
 * Builds population-step queries much as the 2005OrPdw factory does. The generator from the
 * constructor goes to each Filtered query, and the Unfiltered queries are created without it. It
 * departs from that factory in three places. The data type query is Filtered.DataTypeQuery rather
 * than the 2005OrPdw type. Server roles come from a NoObjectsQuery<ServerRole>. Both synonym
 * queries are Unfiltered types, so the generator is never passed to them. Each call returns a
 * fresh query, and the factory holds no state beyond the generator.
 */
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Factories
{
	internal sealed class FilteredPopulationStepQueryFactoryAzure : IPopulationStepQueryFactory
	{
		/// <summary>
		/// Set once in the constructor and shared by every Filtered query this factory creates; the
		/// synonym queries here do not receive it.
		/// </summary>
		private readonly ISchemaFilterGenerator _schemaFilterGenerator;

		public FilteredPopulationStepQueryFactoryAzure(ISchemaFilterGenerator schemaFilterGenerator)
		{
			_schemaFilterGenerator = schemaFilterGenerator;
		}

		public IQuery<string> CreateDefaultSchemaQuery()
		{
			return new Unfiltered.DefaultSchemaQuery();
		}

		public IQuery<Trigger> CreateTriggerQuery()
		{
			return new Filtered.TriggerQuery(_schemaFilterGenerator);
		}

		public IQuery<Column> CreateColumnQuery(bool includeSysObjects)
		{
			return new Filtered.ColumnQuery(_schemaFilterGenerator, includeSysObjects);
		}

		public IQuery<Parameter> CreateParameterQuery(bool includeSysObjects)
		{
			return new Filtered.ParameterQuery(_schemaFilterGenerator, includeSysObjects);
		}

		public IQuery<Index> CreateIndexQuery()
		{
			return new Filtered.IndexQuery(_schemaFilterGenerator);
		}

		public IQuery<Description> CreateDescriptionQuery()
		{
			return new Filtered.DescriptionQuery(_schemaFilterGenerator);
		}

		public IQuery<DataType> CreateDataTypeQuery()
		{
			// Picks DataTypeQuery instead of DataTypeQuery2005OrPdw; this is the one data type
			// difference between the two filtered factories, while the linked-server data type
			// query below is the same in both.
			return new ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Filtered.DataTypeQuery(_schemaFilterGenerator);
		}

		public IQuery<LinkedDataType> CreateDataTypeLinkedServerQuery()
		{
			return new Filtered.DataTypeQueryLinkedServer(_schemaFilterGenerator);
		}

		public IQuery<Contract> CreateContractQuery()
		{
			return new Unfiltered.ContractQuery();
		}

		public IQuery<FileGroup> CreateFileGroupQuery()
		{
			return new Unfiltered.FileGroupQuery();
		}

		public IQuery<MessageType> CreateMessageTypeQuery()
		{
			return new Unfiltered.MessageTypeQuery();
		}

		public IQuery<DatabaseRole> CreateDatabaseRoleQuery()
		{
			return new Unfiltered.DatabaseRoleQuery();
		}

		public IQuery<ServerRole> CreateServerRoleQuery()
		{
			// Returns NoObjectsQuery<ServerRole> in place of the Unfiltered.ServerRoleQuery that
			// the other two concrete factories build.
			return new NoObjectsQuery<ServerRole>();
		}

		public IQuery<Route> CreateRouteQuery()
		{
			return new Unfiltered.RouteQuery();
		}

		/// <summary>
		/// As in the other factories, the caller's schema filter delegate is handed to the query
		/// without being called here.
		/// </summary>
		public IQuery<Schema> CreateSchemaQuery(System.Func<string> getSchemaFilterSql)
		{
			return new Unfiltered.SchemaQuery(getSchemaFilterSql);
		}

		public IQuery<Service> CreateServiceQuery()
		{
			return new Unfiltered.ServiceQuery();
		}

		public IQuery<User> CreateUserQuery()
		{
			return new Unfiltered.UserQuery();
		}

		public IQuery<XmlSchemaCollection> CreateXmlSchemaCollectionQuery()
		{
			return new Filtered.XmlSchemaCollectionQuery(_schemaFilterGenerator);
		}

		public IQuery<ForeignKey> CreateForeignKeyQuery()
		{
			return new Filtered.ForeignKeyQuery(_schemaFilterGenerator);
		}

		public IQuery<PrimaryKey> CreatePrimaryKeyQuery()
		{
			return new Filtered.PrimaryKeyQuery(_schemaFilterGenerator);
		}

		public IQuery<Synonym> CreateSynonymQuery()
		{
			// Unlike the 2005OrPdw factory, both synonym queries are built from the Unfiltered
			// namespace with no generator argument.
			return new ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered.SynonymQuery();
		}

		public IQuery<SynonymFullBaseType> CreateSynonymFullBaseTypesQuery()
		{
			return new ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered.SynonymBaseTypesQuery();
		}

		public IQuery<DatabaseObject> CreateObjectQuery(bool includeSysObjects)
		{
			return new Filtered.ObjectQuery(_schemaFilterGenerator, includeSysObjects);
		}
	}
}
