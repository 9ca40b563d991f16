/*
 * Represents a table and owns its child candidates. Columns, foreign keys, indexes, statistics,
 * triggers and constraints all go into one multi-type collection, whose case sensitivity follows
 * the owning database. The create script is produced on demand under a lock. It is taken from a
 * shared script cache by id, scripted from the server when the database is on one, or assembled
 * from the column list otherwise.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using ZalriLio.SqlPrompt.Cache.Scripting;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
    internal class TableCandidate : QualifiableCandidateBase, ITableCandidate
    {
        private readonly CandidateCollectionMultiType _children;
        private readonly ISchemaCandidate _owner;
        private readonly object _scriptLockObject = new object();

        /// <summary>
        /// Stores id of a cached script. Requires _scriptLockObject to be obtained before it can be read/updated.
        /// </summary>
        private uint _cachedCreationScriptId;

        public TableCandidate(string name, ISchemaCandidate schema)
            : this(name, schema, false)
        {
        }

        public TableCandidate(string name, ISchemaCandidate schema, bool systemFlag)
            : base(name)
        {
            _owner = schema;
            // If the schema's owner is not a database candidate, this cast fails; a null owner
            // fails on IsCaseSensitive instead.
            bool caseSensitive = ((ZalriLio.SqlPrompt.Metadata.CandidateInterfaces.IDatabaseCandidate)((IDbObject)_owner).Owner).IsCaseSensitive;
            _children = new CandidateCollectionMultiType(caseSensitive);
            HasSystemObjectFlag = systemFlag;
        }

        /// <summary>
        /// Gets the creation script of the table candidate.
        /// </summary>
        public string GetCreateScript(ICreationScriptCache scriptCache)
        {
            // The lock serialises the lookup and the update of _cachedCreationScriptId, so two
            // threads cannot both script the table and store different ids.
            lock (_scriptLockObject)
            {
                string createScriptSql = scriptCache.GetCachedScript(_cachedCreationScriptId);
                // Any null or empty result from the cache leads to regeneration.
                if (string.IsNullOrEmpty(createScriptSql))
                {
                    var databaseConnectionProvider = ((IDbObject) _owner).Owner as IDatabaseConnectionProvider;
                    if (databaseConnectionProvider != null && databaseConnectionProvider.IsDatabaseOnServer)
                    {
                        createScriptSql =
                            Scripter.GetTableScripter(databaseConnectionProvider, Owner.Name, Name)
                                .ScriptObject();
                        // Only server-generated scripts are stored in the cache, and the new id
                        // replaces any earlier one.
                        _cachedCreationScriptId = scriptCache.AddScript(createScriptSql);                        
                    }
                    else
                    {
                        // The fallback script is rebuilt on every call and never cached. For table
                        // Orders in schema dbo with columns Id and Name, it yields CREATE TABLE
                        // dbo.Orders, an opening bracket, and one tab-indented line per column in
                        // table order. Each column line holds the formatted type and a trailing
                        // comma, and the script closes with );.
                        var sb = new StringBuilder();

                        sb.Append("CREATE TABLE ");
                        sb.AppendLine(((ICandidate)Owner).Name + "." + Name);
                        sb.AppendLine("(");
                        foreach (var column in Columns.TableOrdered())
                        {
                            sb.AppendFormat("\t{0} {1},\n", ((ICandidate)column).Name, TypeFormatter.FormatDataType(column));
                        }

                        sb.AppendLine(");");

                        createScriptSql = sb.ToString();
                    }
                }

                return createScriptSql;
            }
        }


        /// <summary>
        /// A table's type name is just its unqualified name.
        /// </summary>
        public string TypeName => Name;

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.Table; }
        }

        public override IDbObject Owner
        {
            get { return _owner; }
        }

        public override ICandidateCollection Children
        {
            get { return _children; }
        }

        public IEnumerable<IForeignKey> ForeignKeys
        {
            get { return _children.Get<IForeignKey>(SqlPromptObjectType.ForeignKey); }
        }

        public override bool HasSystemObjectFlag { get; }

        public bool HasTriggers
        {
            get;
            set;
        }

        /// <summary>
        /// Returns a fresh list copy, so a caller enumerating it is not affected by later AddColumn
        /// calls.
        /// </summary>
        public IEnumerable<IColumnCandidate> Columns
        {
            get { return new List<IColumnCandidate>(_children.Get<IColumnCandidate>(SqlPromptObjectType.Column)); }
        }

        public void AddForeignKey(IForeignKey foreignKey)
        {
            _children.Add(foreignKey);
        }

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

        /// <summary>
        /// HasTriggers is set here but never cleared by this class; its public setter can also
        /// change it.
        /// </summary>
        public void AddTrigger(ITriggerCandidate triggerCandidate)
        {
            HasTriggers = true;
            _children.Add(triggerCandidate);
        }

        public void AddConstraint(IConstraintCandidate constraint)
        {
            _children.Add(constraint);
        }

        public override Image GetImage()
        {
            return ResourceCache<Icons>.GetBitmap("TableNormal");
        }

        public override ZalriLio.SqlPrompt.Metadata.CompletionFragment.IndexedCompletionFragment GetCompletionFragment(ZalriLio.SqlPrompt.Metadata.Engine.ICandidateCompleter completer, ZalriLio.SqlPrompt.Metadata.CompletionFragment.ICompletionContext context)
        {
            return completer.CompleteTable(this, context);
        }
    }
}
