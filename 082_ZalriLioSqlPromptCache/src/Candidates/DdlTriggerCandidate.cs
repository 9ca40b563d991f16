/*
 * Represents a database-level trigger as a completion candidate. It supplies the trigger's icon, a
 * drop statement scoped ON DATABASE, and completion text for enabling or altering the trigger. The
 * create script is fetched from the owning database by trigger id and kept under a lock. GetScript
 * first asks a server-side scripter, which is built only for databases that report being on the
 * server. When that yields nothing, it falls back to the stored creation SQL.
 */
using System;
using System.Drawing;
using ZalriLio.SqlPrompt.Cache.Scripting;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;
using ZalriLio.SqlPrompt.Metadata.Scripting;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
    // Trigger Candidate

    internal class DdlTriggerCandidate : AlterCandidateBase, ITriggerCandidate
    {
        private readonly int _id;
        private readonly IDatabaseCandidate _ownerDatabase;
        private readonly object _createScriptLockObject = new object();
        /// <summary>
        /// Empty means the script has not been fetched yet; GetUnadornedCreateScript fills it on
        /// first use.
        /// </summary>
        private string _creationScript = string.Empty;

        public DdlTriggerCandidate(int id, string name, IDatabaseCandidate owner)
            : base(id, name, owner)
        {
            _id = id;
            _ownerDatabase = owner;
        }

        public override SqlPromptObjectType ObjectType => SqlPromptObjectType.Trigger;
        public override IDbObject Owner => _ownerDatabase;

        public override Image GetImage()
        {
            return ResourceCache<Icons>.GetBitmap("TriggerNormal");
        }


        public override IndexedCompletionFragment GetCompletionFragment(ICandidateCompleter completer, ICompletionContext context)
        {
            // When the node three levels above the current node is an enable-trigger statement,
            // the completer builds enable text. Every other context gets alter text for the
            // trigger. The creation SQL is passed as a delegate, so it is read only if the
            // completer calls it.
            if (context.Node.Parent.Parent.Parent.IsNamed("enabletrigger"))
                return completer.CompleteEnableDdlTrigger(context, base.GetCompletionFragment(completer, context));

            return completer.CompleteAlter(context, () => CreationSQL, base.GetCompletionFragment(completer, context), "altertrigger");
        }

        public override string GetUnadornedCreateScript()
        {
            lock (_createScriptLockObject)
            {
                // If the database returns an empty script, the field stays empty and the fetch is
                // tried again on the next call.
                if (_creationScript == string.Empty)
                {
                    _creationScript = _ownerDatabase.GetScriptForDatabaseTrigger(_id);
                }
                return _creationScript;
            }
        }
        public override string GetDropScript()
        {
            // The name is always force-escaped and no schema is added, because a database trigger
            // is dropped by its name plus ON DATABASE.
            return string.Format("DROP TRIGGER {0} ON DATABASE", IdentifierNameUtils.ForceEscapeName(Name));
        }

        public override IObjectScripter GetObjectScripter()
        {
            var connectionProvider = _ownerDatabase as IDatabaseConnectionProvider;

            // Only for databases on the server, otherwise the original script can be retrieved directly.
            if (connectionProvider != null && connectionProvider.IsDatabaseOnServer)
            {
                // The scripter gets the create-script method itself as a delegate, not a script
                // string.
                return Scripter.GetDdlTriggerScripter(connectionProvider, _id, GetUnadornedCreateScript);
            }
            return null;
        }

        protected override string GetScript(ScriptType scriptType)
        {
            string script = null;

            var objectScripter = GetObjectScripter();
            if(objectScripter != null)
            {
                script = objectScripter.ScriptObject(scriptType);
            }

            // A missing scripter and an empty result both lead into this fallback. Create returns
            // the creation SQL unchanged, Alter rewrites its CREATE into ALTER, and any other type
            // throws.
            if(string.IsNullOrEmpty(script))
            {
                switch(scriptType)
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
