/*
 * Declares a factory of typed metadata queries and the query contract they share. Each IQuery<T>
 * runs on a caller-supplied IDbCommand and returns a collection of T. SetLinkedServerQualifier
 * lets a linked-server qualifier be given to a query before Execute.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries
{
  internal interface IPopulationStepQueryFactory
  {
    IQuery<string> CreateDefaultSchemaQuery();

    IQuery<Trigger> CreateTriggerQuery();

    /// <summary>
    /// Column, parameter and object queries take a flag that chooses whether system objects are
    /// included.
    /// </summary>
    IQuery<Column> CreateColumnQuery(bool includeSysObjects);

    IQuery<Parameter> CreateParameterQuery(bool includeSysObjects);

    IQuery<Index> CreateIndexQuery();

    IQuery<Description> CreateDescriptionQuery();

    IQuery<DataType> CreateDataTypeQuery();

    IQuery<LinkedDataType> CreateDataTypeLinkedServerQuery();

    IQuery<Contract> CreateContractQuery();

    IQuery<FileGroup> CreateFileGroupQuery();

    IQuery<MessageType> CreateMessageTypeQuery();

    IQuery<DatabaseRole> CreateDatabaseRoleQuery();

    IQuery<ServerRole> CreateServerRoleQuery();

    IQuery<Route> CreateRouteQuery();

    /// <summary>
    /// The schema filter SQL arrives as a delegate rather than a string, so the implementation
    /// decides when to produce it.
    /// </summary>
    IQuery<Schema> CreateSchemaQuery(Func<String> getSchemaFilterSql);

    IQuery<Service> CreateServiceQuery();

    IQuery<User> CreateUserQuery();

    IQuery<XmlSchemaCollection> CreateXmlSchemaCollectionQuery();

    IQuery<ForeignKey> CreateForeignKeyQuery();

    IQuery<PrimaryKey> CreatePrimaryKeyQuery();

    IQuery<Synonym> CreateSynonymQuery();

    IQuery<SynonymFullBaseType> CreateSynonymFullBaseTypesQuery();

    IQuery<DatabaseObject> CreateObjectQuery(bool includeSysObjects);
  }

  /// <summary>
  /// It has no access modifier, so this interface is internal to its assembly.
  /// </summary>
  interface IQuery<T>
  {
    ICollection<T> Execute(IDbCommand command);
    void SetLinkedServerQualifier(LinkedServerQualifier qualifier);
  }
}
