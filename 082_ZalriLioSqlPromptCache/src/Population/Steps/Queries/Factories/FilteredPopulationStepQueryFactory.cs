/*
 * Builds the metadata query objects that population steps run, choosing the filtered variants that
 * narrow results by schema name. The single ISchemaFilterGenerator given to the constructor is
 * shared by every query that takes it. The default-schema, contract, file-group, message-type,
 * role, route, service and user queries are built without it. Every Create method returns a new
 * instance, so a qualifier set on one query does not carry over to another.
 */
using System;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Factories;

// Inside the namespace, so the filtered queries come before the unfiltered ones of the same name.
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Filtered;

internal sealed class FilteredPopulationStepQueryFactory(ISchemaFilterGenerator schemaFilterGenerator) : IPopulationStepQueryFactory
{
    private readonly ISchemaFilterGenerator _schemaFilterGenerator = schemaFilterGenerator;

    public IQuery<string> CreateDefaultSchemaQuery() => new DefaultSchemaQuery();

    public IQuery<Trigger> CreateTriggerQuery() => new TriggerQuery(_schemaFilterGenerator);

    /// <summary>
    /// includeSysObjects is passed through unchanged; in ParameterQuery, for example, true switches
    /// the views read to sys.all_parameters and sys.all_objects.
    /// </summary>
    public IQuery<Column> CreateColumnQuery(bool includeSysObjects) => new ColumnQuery(_schemaFilterGenerator, includeSysObjects);

    public IQuery<Parameter> CreateParameterQuery(bool includeSysObjects) => new ParameterQuery(_schemaFilterGenerator, includeSysObjects);

    public IQuery<Index> CreateIndexQuery() => new IndexQuery(_schemaFilterGenerator);

    public IQuery<Description> CreateDescriptionQuery() => new DescriptionQuery(_schemaFilterGenerator);

    public IQuery<DataType> CreateDataTypeQuery() => new DataTypeQuery(_schemaFilterGenerator);

    public IQuery<LinkedDataType> CreateDataTypeLinkedServerQuery() => new DataTypeQueryLinkedServer(_schemaFilterGenerator);

    public IQuery<Contract> CreateContractQuery() => new ContractQuery();

    public IQuery<FileGroup> CreateFileGroupQuery() => new FileGroupQuery();

    public IQuery<MessageType> CreateMessageTypeQuery() => new MessageTypeQuery();

    public IQuery<DatabaseRole> CreateDatabaseRoleQuery() => new DatabaseRoleQuery();
    public IQuery<ServerRole> CreateServerRoleQuery() => new ServerRoleQuery();

    public IQuery<Route> CreateRouteQuery() => new RouteQuery();

    /// <summary>
    /// SchemaQuery gets its filter SQL from the caller's delegate instead of the shared generator,
    /// so schemas can be filtered by a different rule than the other queries.
    /// </summary>
    public IQuery<Schema> CreateSchemaQuery(Func<string> getSchemaFilterSql) => new SchemaQuery(getSchemaFilterSql);

    public IQuery<Service> CreateServiceQuery() => new ServiceQuery();

    public IQuery<User> CreateUserQuery() => new UserQuery();

    public IQuery<XmlSchemaCollection> CreateXmlSchemaCollectionQuery() => new XmlSchemaCollectionQuery(_schemaFilterGenerator);

    public IQuery<ForeignKey> CreateForeignKeyQuery() => new ForeignKeyQuery(_schemaFilterGenerator);

    public IQuery<PrimaryKey> CreatePrimaryKeyQuery() => new PrimaryKeyQuery(_schemaFilterGenerator);

    public IQuery<Synonym> CreateSynonymQuery() => new SynonymQuery(_schemaFilterGenerator);

    public IQuery<SynonymFullBaseType> CreateSynonymFullBaseTypesQuery() => new SynonymBaseTypesQuery(_schemaFilterGenerator);

    /// <summary>
    /// Objects come from the extended-properties variant, which counts objects carrying a
    /// tools-support extended property as system objects alongside shipped ones.
    /// </summary>
    public IQuery<DatabaseObject> CreateObjectQuery(bool includeSysObjects) => new ObjectQueryExtendedProperties(_schemaFilterGenerator, includeSysObjects);
}
