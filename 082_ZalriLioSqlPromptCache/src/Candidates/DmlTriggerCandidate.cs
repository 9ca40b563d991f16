/*
 * Represents a trigger on a table as a completion candidate. It is qualified by the table's schema
 * and is also listed among that schema's candidates. Its create script is looked up by trigger id
 * from the database three owners up (table, schema, database) and is kept under a lock once
 * fetched. Drop text, enable or alter completion, and scripting follow the same path as the
 * database-level trigger: a server-side scripter when the database reports being on the server,
 * otherwise the stored creation SQL.
 */
using System;
using System.Drawing;
using ZalriLio.SqlPrompt.Cache.Scripting;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;
using ZalriLio.SqlPrompt.Metadata.Scripting;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
    // Trigger Candidate

    internal class DmlTriggerCandidate : AlterCandidateBase, IDmlTriggerCandidate
    {
        private readonly int _id;
        private readonly ITableCandidate _owner;

        public override ICandidate CandidateToQualifyWith
        {
            get
            {
                // The trigger is owned by a table, so the table's owner (the schema) is used for
                // qualifying. The base choice applies only when that owner is missing.
                if (OwnerCandidate != null && OwnerCandidate.OwnerCandidate != null)
                    return OwnerCandidate.OwnerCandidate;
                return base.CandidateToQualifyWith;
            }
        }

        private readonly object _createScriptLockObject = new object();
        private string _creationScript = string.Empty;

        public DmlTriggerCandidate(int id, string name, ITableCandidate owner)
            : base(id, name, owner)
        {
            _id = id;
            _owner = owner;
            ((ISchemaCandidate)_owner.Owner).Candidates.Add(this);
        }

        public override SqlPromptObjectType ObjectType => SqlPromptObjectType.Trigger;
        public override IDbObject Owner => _owner;

        public override Image GetImage()
        {
            return ResourceCache<Icons>.GetBitmap("TriggerNormal");
        }

        public override IndexedCompletionFragment GetCompletionFragment(ICandidateCompleter completer, ICompletionContext context)
        {
            // Unlike the database-level trigger, the enable path also passes this candidate to the
            // completer.
            if (context.Node.Parent.Parent.Parent.IsNamed("enabletrigger"))
                return completer.CompleteEnableDmlTrigger(context, base.GetCompletionFragment(completer, context), this);

            return completer.CompleteAlter(context, () => CreationSQL, base.GetCompletionFragment(completer, context), "altertrigger");
        }

        public override string GetUnadornedCreateScript()
        {
            lock (_createScriptLockObject)
            {
                if (_creationScript == string.Empty)
                {
                    // If any owner link is missing, or the top owner is not a database, the field
                    // stays empty and the lookup is retried on the next call.
                    if (Owner != null && Owner.Owner != null)
                    {
                        var dbCandidate = Owner.Owner.Owner as IDatabaseCandidate;
                        if (dbCandidate != null)
                        {
                            _creationScript = dbCandidate.GetScript(_id);
                        }
                    }
                }
                return _creationScript;
            }
        }
        public override string GetDropScript()
        {
            // The name is qualified with the schema, so a trigger trg on a table in schema Sales
            // is dropped by the name built from Sales and trg, not by its bare name.
            return string.Format("DROP TRIGGER {0}", IdentifierNameUtils.BuildFullyQualifiedName(CandidateToQualifyWith.Name, Name));
        }

        public override IObjectScripter GetObjectScripter()
        {
            IDatabaseConnectionProvider connectionProvider = null;
            if (Owner != null && Owner.Owner != null)
            {
                // The connection provider is the database three levels up; without a table and
                // schema owner, no scripter is returned.
                connectionProvider = Owner.Owner.Owner as IDatabaseConnectionProvider;
            }

            // Only for databases on the server, otherwise the original script can be retrieved directly.
            if (connectionProvider != null && connectionProvider.IsDatabaseOnServer)
            {
                return Scripter.GetTriggerScripter(connectionProvider, _id, GetUnadornedCreateScript);
            }
            return null;
        }

        protected override string GetScript(ScriptType scriptType)
        {
            string script = null;

            var objectScripter = GetObjectScripter();
            if (objectScripter != null)
            {
                script = objectScripter.ScriptObject(scriptType);
            }

            // Create uses the creation SQL, Alter converts it, and other script types throw when
            // no scripter result is available.
            if (string.IsNullOrEmpty(script))
            {
                switch (scriptType)
                {
                    case ScriptType.Create:
                        script = CreationSQL;
                        break;
                    case ScriptType.Alter:
                        script = SqlScriptAdjuster.ChangeCreateToAlter(CreationSQL);
                        break;
                    default:
                        throw new ArgumentException("Unexpxected value of ScriptType", nameof(scriptType));
                }
            }
            return script;
        }
    }
}
