/*
 * Builds a second set of metadata queries behind the same factory interface as
 * FilteredPopulationStepQueryFactory, swapping many of them for classes with a 2000 suffix. Those
 * classes are constructed with no arguments, so the schema filter generator is not handed to them.
 * Triggers, parameters, descriptions, XML schema collections and synonyms still use the filtered
 * classes with the shared generator, and contracts, message types, routes and services use the
 * same unfiltered classes as the other factory.
 */
using System;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Factories;

// Inside the namespace, so the filtered queries come before the unfiltered ones of the same name.
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Filtered;

internal sealed class FilteredPopulationStepQueryFactory2000(ISchemaFilterGenerator schemaFilterGenerator) : IPopulationStepQueryFactory
{
    private readonly ISchemaFilterGenerator _schemaFilterGenerator = schemaFilterGenerator;

    public IQuery<string> CreateDefaultSchemaQuery() => new DefaultSchemaQuery2000();

    public IQuery<Trigger> CreateTriggerQuery() => new TriggerQuery(_schemaFilterGenerator);

    public IQuery<Column> CreateColumnQuery(bool includeSysObjects) => new ColumnQuery2000();

    /// <summary>
    /// Parameters keep the filtered query, so includeSysObjects still chooses between
    /// sys.parameters and sys.all_parameters here.
    /// </summary>
    public IQuery<Parameter> CreateParameterQuery(bool includeSysObjects) => new ParameterQuery(_schemaFilterGenerator, includeSysObjects);

    public IQuery<Index> CreateIndexQuery() => new IndexQuery2000();

    public IQuery<Description> CreateDescriptionQuery() => new DescriptionQuery(_schemaFilterGenerator);

    public IQuery<DataType> CreateDataTypeQuery() => new DataQueryType2000();

    public IQuery<LinkedDataType> CreateDataTypeLinkedServerQuery() => new DataTypeQueryLinkedServer2000();

    public IQuery<Contract> CreateContractQuery() => new ContractQuery();

    public IQuery<FileGroup> CreateFileGroupQuery() => new FileGroupQuery2000();

    public IQuery<MessageType> CreateMessageTypeQuery() => new MessageTypeQuery();

    public IQuery<DatabaseRole> CreateDatabaseRoleQuery() => new RoleQuery2000();

    /// <summary>
    /// Where the other factory returns ServerRoleQuery and DatabaseRoleQuery, this one builds
    /// NoObjectsQuery&lt;ServerRole&gt; and RoleQuery2000.
    /// </summary>
    public IQuery<ServerRole> CreateServerRoleQuery() => new NoObjectsQuery<ServerRole>();

    public IQuery<Route> CreateRouteQuery() => new RouteQuery();

    public IQuery<Schema> CreateSchemaQuery(Func<string> getSchemaFilterSql) => new SchemaQuery2000();

    public IQuery<Service> CreateServiceQuery() => new ServiceQuery();

    public IQuery<User> CreateUserQuery() => new UserQuery2000();

    public IQuery<XmlSchemaCollection> CreateXmlSchemaCollectionQuery() => new XmlSchemaCollectionQuery(_schemaFilterGenerator);

    public IQuery<ForeignKey> CreateForeignKeyQuery() => new ForeignKeyQuery2000();

    public IQuery<PrimaryKey> CreatePrimaryKeyQuery() => new PrimaryKeyQuery2000();

    public IQuery<Synonym> CreateSynonymQuery() => new SynonymQuery(_schemaFilterGenerator);

    /// <summary>
    /// Both synonym queries are the same filtered classes the other factory uses, each filtering
    /// sys.synonyms on the schema name.
    /// </summary>
    public IQuery<SynonymFullBaseType> CreateSynonymFullBaseTypesQuery() => new SynonymBaseTypesQuery(_schemaFilterGenerator);

    public IQuery<DatabaseObject> CreateObjectQuery(bool includeSysObjects) => new ObjectQuery2000();
}
