/*
 * Models a view as a completion candidate whose columns, indexes, statistics, triggers and
 * constraints share one child collection, and which completes like a table. Scripts come from a
 * server-side view scripter when one is available. Otherwise they come from the cached
 * CreationSQL.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ZalriLio.SqlPrompt.Cache.Annotation;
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
  internal class ViewCandidate : AlterCandidateBase, IViewCandidate
  {
    private readonly CandidateCollectionMultiType _children;
    private readonly ISchemaCandidate _owner;

    public ViewCandidate(int id, string name, ISchemaCandidate schema, bool systemFlag)
      : base(id, name, schema)
    {
      _owner = schema;
      // As for functions, the schema's owner must be an IDatabaseCandidate or the cast throws; its
      // case sensitivity configures the child collection.
      var isCaseSensitive = ((IDatabaseCandidate)_owner.Owner).IsCaseSensitive;
      _children = new CandidateCollectionMultiType(isCaseSensitive);
      HasSystemObjectFlag = systemFlag;
    }

    public override SqlPromptObjectType ObjectType => SqlPromptObjectType.View;
    /// <summary>
    /// Fixed at construction from the systemFlag argument and never changed afterwards.
    /// </summary>
    public override bool HasSystemObjectFlag { get; }

    public override IDbObject Owner => _owner;

    public string TypeName => Name;

    /// <summary>
    /// Unlike the table-valued function's Columns, this returns the collection's Get result
    /// directly rather than a new list.
    /// </summary>
    public IEnumerable<IColumnCandidate> Columns => _children.Get<IColumnCandidate>(SqlPromptObjectType.Column);

    /// <summary>
    /// Views carry no foreign keys here: this sequence is always empty, and AddForeignKey throws
    /// NotSupportedException.
    /// </summary>
    public IEnumerable<IForeignKey> ForeignKeys => Enumerable.Empty<IForeignKey>();

    public override ICandidateCollection Children => _children;

    /// <summary>
    /// AddTrigger sets this to true and nothing in this class clears it, though the public setter
    /// lets callers change it.
    /// </summary>
    public bool HasTriggers { get; set; }

    public void AddColumn(IColumnCandidate columnCandidate)
    {
      _children.Add(columnCandidate);
    }

    public void AddIndex(IIndexCandidate indexCandidate)
    {
      _children.Add(indexCandidate);
    }

    public void AddStatistic(IStatisticCandidate statisticCandidate)
    {
      _children.Add(statisticCandidate);
    }

    public void AddTrigger(ITriggerCandidate triggerCandidate)
    {
      HasTriggers = true;
      _children.Add(triggerCandidate);
    }

    public void AddConstraint(IConstraintCandidate constraint)
    {
      _children.Add(constraint);
    }

    public void AddForeignKey(IForeignKey c)
    {
      throw new NotSupportedException();
    }

    public override Image GetImage() => ResourceCache<Icons>.GetBitmap("ViewNormal");

    /// <summary>
    /// Completion reuses CompleteTable, so a view completes like a table; CreationSQL is read
    /// lazily through the lambda.
    /// </summary>
    public override IndexedCompletionFragment GetCompletionFragment(
      ICandidateCompleter completer, ICompletionContext context) =>
      completer.CompleteAlter(
        context,
        () => CreationSQL,
        completer.CompleteTable(this, context),
        "alterview");

    [Annotate(AnnotationType.Unused)]
    public override string GetDropScript() =>
      $"DROP VIEW {IdentifierNameUtils.BuildFullyQualifiedName(CandidateToQualifyWith.Name, Name)}";

    public override IObjectScripter GetObjectScripter()
    {
      // A null return means there is no server-side scripter, and GetScript then works from
      // CreationSQL.
      if (_owner.Owner is IDatabaseConnectionProvider databaseConnectionProvider && databaseConnectionProvider.IsDatabaseOnServer)
      {
        return Scripter.GetViewScripter(databaseConnectionProvider, Owner.Name, Name, GetUnadornedCreateScript);
      }
      return null;
    }

    protected override string GetScript(ScriptType scriptType)
    {
      var scripter = GetObjectScripter();
      if (scripter != null)
        return scripter.ScriptObject(scriptType);
      // Create returns CreationSQL, Alter converts it with ChangeCreateToAlter, and any other
      // value throws ArgumentException.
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
