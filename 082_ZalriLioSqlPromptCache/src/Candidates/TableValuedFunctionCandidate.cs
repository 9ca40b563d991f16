/*
 * Models a table-valued function in the cached metadata as a completion candidate whose parameters
 * and result columns share one child collection. Scripts come from a live server scripter when the
 * schema's database is a connection provider on a server. Otherwise they are derived from the
 * cached CreationSQL.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ZalriLio.SqlPrompt.Cache.Scripting;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;
using ZalriLio.SqlPrompt.Metadata.Scripting;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
  internal class TableValuedFunctionCandidate : AlterCandidateBase, ITableValuedFunctionCandidate
  {
    /// <summary>
    /// Holds both parameters and columns; the typed properties below filter it by object type.
    /// </summary>
    private readonly ICandidateCollection _children;
    private readonly ISchemaCandidate _owner;

    public TableValuedFunctionCandidate(int id, string name, ISchemaCandidate schemaCandidate)
      : base(id, name, schemaCandidate)
    {
      _owner = schemaCandidate;
      // The schema's owner must be an IDatabaseCandidate or this cast throws InvalidCastException;
      // its case-sensitivity setting configures the child collection.
      var isCaseSensitive = ((IDatabaseCandidate)_owner.Owner).IsCaseSensitive;
      _children = new CandidateCollectionMultiType(isCaseSensitive);
    }

    public override ICandidateCollection Children => _children;

    public override SqlPromptObjectType ObjectType => SqlPromptObjectType.TableValuedFunction;

    public string TypeName => Name;

    /// <summary>
    /// Each read builds a new list of the scalar and table-valued parameter children, so changes to
    /// the returned list never reach this candidate.
    /// </summary>
    public IList<IParameterCandidate> Parameters =>
      new List<IParameterCandidate>(_children.Get<IParameterCandidate>(SqlPromptObjectType.ScalarParameter, SqlPromptObjectType.TableValuedParameter));

    public void AddParameter(IParameterCandidate candidate)
    {
      _children.Add(candidate);
    }

    public IEnumerable<IColumnCandidate> Columns =>
      new List<IColumnCandidate>(_children.Get<IColumnCandidate>(SqlPromptObjectType.Column));

    public void AddColumn(IColumnCandidate columnCandidate)
    {
      _children.Add(columnCandidate);
    }

    public override IDbObject Owner => _owner;

    public override Image GetImage() => ResourceCache<Icons>.GetBitmap("TableFunctionNormal");

    /// <summary>
    /// CreationSQL is passed as a lambda, so it is read only if the completer invokes it; the
    /// function-completion fragment is built before CompleteAlter runs.
    /// </summary>
    public override IndexedCompletionFragment GetCompletionFragment(
      ICandidateCompleter completer, ICompletionContext context) =>
      completer.CompleteAlter(
        context,
        () => CreationSQL,
        completer.CompleteTableValuedFunction(this, context),
        "alterfunction");

    public override string GetDropScript() =>
      $"DROP FUNCTION {IdentifierNameUtils.BuildFullyQualifiedName(CandidateToQualifyWith.Name, Name)}";

    public override IObjectScripter GetObjectScripter()
    {
      // A null return here is what makes GetScript fall back to CreationSQL.
      if (_owner.Owner is IDatabaseConnectionProvider databaseConnectionProvider && databaseConnectionProvider.IsDatabaseOnServer)
      {
        return Scripter.GetFunctionScripter(databaseConnectionProvider, Owner.Name, Name, GetUnadornedCreateScript);
      }
      return null;
    }

    protected override string GetScript(ScriptType scriptType)
    {
      var scripter = GetObjectScripter();
      if (scripter != null)
        return scripter.ScriptObject(scriptType);
      // Without a scripter, Create returns CreationSQL unchanged, Alter rewrites it with
      // ChangeCreateToAlter, and any other ScriptType throws ArgumentException.
      switch (scriptType)
      {
        case ScriptType.Create:
          return CreationSQL;
        case ScriptType.Alter:
          return SqlScriptAdjuster.ChangeCreateToAlter(CreationSQL);
      }
      throw new ArgumentException(@"Unexpxected value of ScriptType", "scriptType");
    }
  }
}
