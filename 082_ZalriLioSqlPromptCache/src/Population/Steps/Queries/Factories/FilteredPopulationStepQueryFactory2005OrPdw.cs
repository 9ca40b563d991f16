/*
 * Builds the query object for each population step. The schema filter generator given at
 * construction goes to every Filtered query, and the Unfiltered queries are created without it.
 * Each Create call returns a new query instance and nothing is kept about it afterwards, so the
 * generator is the factory's only state. Callers reach this class through
 * IPopulationStepQueryFactory. It differs from the Azure factory in its data type, server role and
 * synonym queries.
 */
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Factories
{
	internal sealed class FilteredPopulationStepQueryFactory2005OrPdw : IPopulationStepQueryFactory
	{
		/// <summary>
		/// Set once in the constructor and passed to every Filtered query; the default schema,
		/// contract, file group, message type, role, route, schema, service and user queries never
		/// receive it.
		/// </summary>
		private readonly ISchemaFilterGenerator _schemaFilterGenerator;

		public FilteredPopulationStepQueryFactory2005OrPdw(ISchemaFilterGenerator schemaFilterGenerator)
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
			// Uses the 2005OrPdw-specific data type query, whereas the Azure factory builds
			// Filtered.DataTypeQuery here, so a change to one data type path does not reach the
			// other.
			return new Filtered.DataTypeQuery2005OrPdw(_schemaFilterGenerator);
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
			return new Unfiltered.ServerRoleQuery();
		}

		public IQuery<Route> CreateRouteQuery()
		{
			return new Unfiltered.RouteQuery();
		}

		/// <summary>
		/// The schema query comes from the Unfiltered namespace even in this filtered factory; its
		/// filter SQL comes from the caller's delegate, which this method forwards without calling.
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
			// Both synonym queries receive the generator here, whereas the Azure factory builds
			// their Unfiltered versions with no arguments.
			return new Filtered.SynonymQuery(_schemaFilterGenerator);
		}

		public IQuery<SynonymFullBaseType> CreateSynonymFullBaseTypesQuery()
		{
			return new Filtered.SynonymBaseTypesQuery(_schemaFilterGenerator);
		}

		public IQuery<DatabaseObject> CreateObjectQuery(bool includeSysObjects)
		{
			// includeSysObjects is forwarded unchanged, as in the column and parameter queries, so
			// the caller of each Create method decides whether system objects are included.
			return new Filtered.ObjectQuery(_schemaFilterGenerator, includeSysObjects);
		}
	}
}
