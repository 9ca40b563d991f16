/*
 * Turns a metadata candidate such as a column, parameter, alias, synonym, table, schema, database,
 * linked server or trigger into an Object Explorer name and connection, then asks the section
 * provider to select it. TrySelectInObjectExplorer normalises the object and finds its owner.
 * DoSelection then derives, in order, the connection properties, the database or linked-server
 * name, and the final IName. The synonym flag is read again in several helpers, so synonyms are
 * followed at each step. Owners that are '#' temporary tables or variables stop the selection
 * silently, except table-valued variables, which are replaced by their declared type.
 */
using System;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Shell;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Shell.ObjectExplorer;
using ZalriLio.SqlPrompt.Shell.ObjectExplorer.Names;
using ZalriLio.SQLPrompt.CommonUI.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.ObjectExplorer
{
  public sealed class DbObjectSelectionManager
  {
    /// <summary>
    /// When true, synonyms are replaced by the objects they point to before naming, so the target
    /// is selected rather than the synonym.
    /// </summary>
    private readonly bool _resolveSynonymSource;
    private readonly IObjectExplorerSectionProvider _objectExplorerSectionProvider;

    /// <summary>
    /// Convenience constructor that sends selections straight to the given shell Object Explorer
    /// through the default provider.
    /// </summary>
    public DbObjectSelectionManager(bool resolveSynonymSource, ZalriLio.SqlPrompt.Shell.ObjectExplorer.IObjectExplorer objectExplorer)
      : this(resolveSynonymSource, new DefaultObjectExplorerSectionProvider(objectExplorer))
    {
    }

    public DbObjectSelectionManager(bool resolveSynonymSource, IObjectExplorerSectionProvider objectExplorerSectionProvider)
    {
      this._resolveSynonymSource = resolveSynonymSource;
      this._objectExplorerSectionProvider = objectExplorerSectionProvider;
    }

    /// <summary>
    /// Only a null argument throws; every other object that cannot be named or owned simply leads
    /// to no selection.
    /// </summary>
    public void TrySelectInObjectExplorer(IDbObject objectToSelect)
    {
      if (objectToSelect == null)
      {
        throw new ArgumentNullException(nameof (objectToSelect));
      }
      objectToSelect = DbObjectSelectionManager.UnwrapColumnAlias(objectToSelect);
      if (this._resolveSynonymSource)
      {
        objectToSelect = DbObjectSelectionManager.ResolveSourceIfSynonym(objectToSelect);
      }
      IDbObject owner;
      // Unwrapping or synonym resolution can yield null, and an owner that cannot be found or is
      // rejected ends the call here.
      if (objectToSelect == null || !this.TryGetOwner(objectToSelect, out owner))
        return;
      this.DoSelection(objectToSelect, owner);
    }

    private static IDbObject UnwrapColumnAlias(IDbObject dbObject)
    {
      IScriptedColumnCandidate scriptedColumnCandidate = dbObject as IScriptedColumnCandidate;
      if (scriptedColumnCandidate == null)
      {
        return dbObject;
      }
      IDbObject innerObject = scriptedColumnCandidate.InnerObject;
      return innerObject;
    }

    /// <summary>
    /// The connection properties are computed first because the database name is built from their
    /// server and database.
    /// </summary>
    private void DoSelection(IDbObject objectToSelect, IDbObject owner)
    {
      ConnectionProperties connectionProperties = DbObjectSelectionManager.GetConnectionProperties(objectToSelect, owner);
      IDatabaseProviderName databaseNameFromCandidate = DbObjectSelectionManager.GetDatabaseNameFromCandidate(objectToSelect, owner, connectionProperties);
      IName name = this.CandidateToIName(objectToSelect, databaseNameFromCandidate);
      if (name == null)
        return;
      this._objectExplorerSectionProvider.Select(name, connectionProperties);
    }

    /// <summary>
    /// Databases and linked servers supply their own connection, while other objects use their
    /// owner's. For a column of a table variable declared as type dbo.T, the variable owner becomes
    /// T, and T is replaced by its schema dbo, whose connection is then used.
    /// </summary>
    private static ConnectionProperties GetConnectionProperties(IDbObject objectToSelect, IDbObject owner)
    {
      IDbObject candidate = owner;
      if (objectToSelect is IDatabaseCandidate || objectToSelect is ILinkedServerCandidate)
      {
        candidate = objectToSelect;
      }
      else if (owner is ITableValuedVariableCandidate valuedVariableCandidate)
      {
        candidate = (IDbObject) valuedVariableCandidate.VariableType;
      }
      if (candidate is ITableValuedDataTypeCandidate valuedDataTypeCandidate)
        candidate = (IDbObject) valuedDataTypeCandidate.Schema;
      return ((ICandidate) candidate).GetConnectionProperties();
    }

    /// <summary>
    /// The checks run in sequence and later ones overwrite the owner. Table-valued data types are
    /// their own owner, and table-valued variable owners are accepted as their declared type before
    /// the temporary-table and variable tests.
    /// </summary>
    private bool TryGetOwner(IDbObject candidate, out IDbObject owner)
    {
      owner = candidate.Owner;
      // A linked database without an owner is treated as owned by its linked server.
      if (owner == null && candidate is ILinkedDatabaseCandidate linkedDatabaseCandidate)
        owner = (IDbObject) linkedDatabaseCandidate.LinkedServerCandidate;
      if (candidate is ITableValuedDataTypeCandidate)
      {
        owner = candidate;
        return true;
      }
      if (candidate is IColumnCandidate columnCandidate)
        owner = this.GetColumnOwner(owner, columnCandidate);
      if (candidate is ITbvAliasCandidate tbvAliasCandidate)
        owner = DbObjectSelectionManager.GetAliasOwner(tbvAliasCandidate);
      if (owner is ITableValuedVariableCandidate valuedVariableCandidate)
      {
        owner = valuedVariableCandidate.VariableType;
        return true;
      }
      return owner != null && !DbObjectSelectionManager.IsTableTemporary(owner.Name) && !DbObjectSelectionManager.IsObjectAVariable((ICandidate) owner);
    }

    /// <summary>
    /// Prefers the column's own table or synonym over the given owner. It then applies alias,
    /// variable-type and optional synonym resolution, and returns null for a temporary table.
    /// </summary>
    private IDbObject GetColumnOwner(IDbObject owner, IColumnCandidate columnCandidate)
    {
      ITableDataType tableOwner = columnCandidate.TableOwner;
      if (tableOwner is ITableCandidate || tableOwner is ISynonymCandidate)
        owner = tableOwner as IDbObject;
      owner = this.ResolveAlias(owner);
      if (owner is ITableValuedVariableCandidate valuedVariableCandidate)
        owner = valuedVariableCandidate.VariableType;
      if (this._resolveSynonymSource)
        owner = DbObjectSelectionManager.ResolveSourceIfSynonym(owner);
      if (owner != null && !DbObjectSelectionManager.IsTableTemporary(owner.Name))
        return owner;
      return (IDbObject) null;
    }

    private static bool IsTableTemporary(string tableName)
    {
      // The single '#' prefix catches both local tables ("#t") and global tables ("##t").
      return tableName.StartsWith("#");
    }

    private static bool IsObjectAVariable(ICandidate obj)
    {
      switch (obj.ObjectType)
      {
        case SqlPromptObjectType.ScalarVariableCandidate:
        case SqlPromptObjectType.TableVariableCandidate:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Yields the alias's inner table when that is a table candidate, otherwise the inner object if
    /// it is a synonym, otherwise null.
    /// </summary>
    private static IDbObject GetAliasOwner(ITbvAliasCandidate tbvAliasCandidate)
    {
      ITableDataType innerTable = tbvAliasCandidate.InnerTable;
      IDbObject owner = innerTable as ITableCandidate;
      object obj = (object) owner;
      if (owner == null)
        obj = (object) (innerTable as ISynonymCandidate);
      return (IDbObject) obj;
    }

    /// <summary>
    /// Synonyms of data types are left as they are, and a synonym whose target cannot be found is
    /// kept. A null input returns null.
    /// </summary>
    private static IDbObject ResolveSourceIfSynonym(IDbObject owner)
    {
      if (owner is ISynonymCandidate synonym && synonym.SynonymType != SqlPromptObjectType.DataTypeCandidate)
      {
        ICandidate ownerCandidate = synonym.GetOwnerCandidate(true);
        if (ownerCandidate != null)
          owner = (IDbObject) ownerCandidate;
      }
      return owner;
    }

    /// <summary>
    /// Walks up the owner chain from the candidate, or from its owner if it has none. The first
    /// linked database or linked server found wraps the local name; for example, a column under a
    /// linked database on server L gives LinkedServerName(L, DatabaseName(server, database)). If
    /// the chain ends with no linked object, the plain DatabaseName is returned.
    /// </summary>
    private static IDatabaseProviderName GetDatabaseNameFromCandidate(
      ICandidate candidate,
      ICandidate owner,
      ConnectionProperties connectionProperties)
    {
      DatabaseName innerName = new DatabaseName(connectionProperties.Server, connectionProperties.Database);
      if (!candidate.HasOwner)
        candidate = owner;
      while (true)
      {
        if (candidate is ILinkedDatabaseCandidate linkedDatabaseCandidate)
          return (IDatabaseProviderName) new LinkedServerName(linkedDatabaseCandidate.LinkedServerCandidate.Name, innerName);
        if (candidate is ILinkedServerCandidate linkedServerCandidate)
          return (IDatabaseProviderName) new LinkedServerName(linkedServerCandidate.Name, innerName);
        candidate = candidate.OwnerCandidate;
        if (candidate == null)
          return (IDatabaseProviderName) innerName;
      }
    }

    /// <summary>
    /// Servers and databases map to the provider name itself and schemas to SchemaName. Columns,
    /// parameters and indexes become sub-object names through GetSubObjectName, which calls back
    /// here for their parent. Anything else becomes an ObjectName when ObjectTypeConverter knows
    /// its SSMS type, and null otherwise.
    /// </summary>
    private IName CandidateToIName(IDbObject dbObject, IDatabaseProviderName databaseProviderName)
    {
      if (dbObject is ILinkedServerCandidate)
        return (IName) databaseProviderName;
      if (dbObject is IDatabaseCandidate)
        return (IName) databaseProviderName;
      if (dbObject is ISchemaCandidate)
        return (IName) new SchemaName(databaseProviderName, dbObject.Name);
      if (dbObject is ITableValuedVariableCandidate valuedVariableCandidate)
        dbObject = (IDbObject) valuedVariableCandidate.VariableType;
      SysSubObjectType subType = DbObjectSelectionManager.GetSubObjectType(dbObject);
      if (subType != SysSubObjectType.Invalid)
        return this.GetSubObjectName(dbObject, databaseProviderName, subType);
      dbObject = this.ResolveAlias(dbObject);
      // The schema comes from the owner candidate, falling back to a table type's Schema when it
      // has no owner.
      string str = dbObject.OwnerCandidate?.Name;
      if (str == null && dbObject is ITableValuedDataTypeCandidate valuedDataTypeCandidate)
        str = valuedDataTypeCandidate.Schema.Name;
      if (dbObject is ITableCandidate && DbObjectSelectionManager.IsTableTemporary(dbObject.Name))
        return (IName) null;
      if (dbObject.ObjectType == SqlPromptObjectType.TriggerCandidate)
        return this.GetTriggerName(dbObject, databaseProviderName, str);
      SsmsObjectType? objectType = ObjectTypeConverter.GetObjectType(dbObject);
      return objectType.HasValue ? (IName) new ObjectName(dbObject.Name)
      {
        DatabaseProviderName = databaseProviderName,
        Type = (SsmsObjectType) objectType,
        Schema = str
      } : (IName) null;
    }

    /// <summary>
    /// Swaps an alias for its inner table, then optionally follows a synonym. A null input gives
    /// null.
    /// </summary>
    private IDbObject ResolveAlias(IDbObject dbObject)
    {
      if (dbObject is ITbvAliasCandidate tbvAliasCandidate)
        dbObject = tbvAliasCandidate.InnerTable as IDbObject;
      if (this._resolveSynonymSource)
        dbObject = DbObjectSelectionManager.ResolveSourceIfSynonym(dbObject);
      return dbObject;
    }

    /// <summary>
    /// Columns of a table-valued function select the function itself. Other sub-objects are
    /// parented to their owner's name, which is null if that name is not an ObjectName.
    /// </summary>
    private IName GetSubObjectName(
      IDbObject dbObject,
      IDatabaseProviderName connectionProperties,
      SysSubObjectType subType)
    {
      IDbObject owner = dbObject.Owner;
      if (owner == null)
        this.TryGetOwner(dbObject, out owner);
      owner = this.ResolveAlias(owner);
      if (dbObject is IColumnCandidate && owner is ITableValuedFunctionCandidate)
        return this.CandidateToIName(owner, connectionProperties);
      return (IName) new SubObjectName(connectionProperties, dbObject.Name, subType, this.CandidateToIName(owner, connectionProperties) as ObjectName);
    }

    /// <summary>
    /// When the owner's name equals the database name, the trigger is named under the database
    /// alone; otherwise it is parented to the object named from its Owner.
    /// </summary>
    private IName GetTriggerName(IDbObject dbObject, IDatabaseProviderName connectionProperties, string ownerName)
    {
      if (ownerName == connectionProperties.Database)
        return (IName) new TriggerName(connectionProperties, dbObject.Name);
      return (IName) new TriggerName(connectionProperties, dbObject.Name, this.CandidateToIName(dbObject.Owner, connectionProperties) as ObjectName);
    }

    /// <summary>
    /// Invalid marks an object that is not a sub-object, so CandidateToIName handles it as a whole
    /// object.
    /// </summary>
    private static SysSubObjectType GetSubObjectType(IDbObject inputObject)
    {
      switch (inputObject.ObjectType)
      {
        case SqlPromptObjectType.ColumnCandidate:
        case SqlPromptObjectType.TableValuedFunctionColumnCandidate:
          return SysSubObjectType.Column;
        case SqlPromptObjectType.StoredProcedureParameterCandidate:
        case SqlPromptObjectType.FunctionParameterCandidate:
          return SysSubObjectType.Parameter;
        case SqlPromptObjectType.IndexCandidate:
          return SysSubObjectType.Index;
        default:
          return SysSubObjectType.Invalid;
      }
    }
  }
}
