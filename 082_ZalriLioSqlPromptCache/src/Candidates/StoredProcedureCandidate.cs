/*
 * Describes a stored procedure for completion and scripting. It collects parameter candidates that
 * callers add, offers an ALTER completion built from its creation SQL, and produces DROP, CREATE
 * and ALTER scripts. Scripts come from a server-side scripter when the owning schema's parent is a
 * database on a server; otherwise they fall back to the stored creation SQL.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ZalriLio.SqlPrompt.Cache.Scripting;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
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
    internal class StoredProcedureCandidate : AlterCandidateBase, IStoredProcedureCandidate
    {
        private readonly ISchemaCandidate _owner;

        /// <summary>
        /// Filled only through AddParameter, in the order callers add them. It starts empty and is
        /// never replaced.
        /// </summary>
        public IList<IParameterCandidate> Parameters { get; } =
            new List<IParameterCandidate>();

        public StoredProcedureCandidate(int id, string name, ISchemaCandidate schemaCandidate, bool systemFlag)
            : base(id, name, schemaCandidate)
        {
            _owner = schemaCandidate;
            HasSystemObjectFlag = systemFlag;
        }

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.StoredProcedure; }
        }

        public override IDbObject Owner
        {
            get { return _owner; }
        }

        public void AddParameter(IParameterCandidate candidate)
        {
            Parameters.Add(candidate);
        }

        public override Image GetImage()
        {
            return ResourceCache<Icons>.GetBitmap("StoredProcedureNormal");
        }

        /// <summary>
        /// The creation SQL is passed as a delegate, so it is read only if the completer needs it.
        /// It goes in together with the ordinary procedure completion and the alterprocedure tag
        /// string.
        /// </summary>
        public override IndexedCompletionFragment GetCompletionFragment(ICandidateCompleter completer, ICompletionContext context)
        {
            return completer.CompleteAlter
                (context, () => CreationSQL,
                    completer.CompleteStoredProcedure(this, context),
                    "alterprocedure");
        }

        public override bool HasSystemObjectFlag { get; }

        public override string GetDropScript()
        {
            // The procedure name is qualified with the schema chosen by CandidateToQualifyWith,
            // joined by IdentifierNameUtils.
            return $"DROP PROCEDURE {IdentifierNameUtils.BuildFullyQualifiedName(CandidateToQualifyWith.Name, Name)}";
        }

        public override IObjectScripter GetObjectScripter()
        {
            // The schema's owner is cast to IDatabaseConnectionProvider. If it is not one, or its
            // database is not on a server, the method returns null and callers must use
            // CreationSQL instead.
            var databaseConnectionProvider = ((IDbObject) _owner).Owner as IDatabaseConnectionProvider;
            if (databaseConnectionProvider != null && databaseConnectionProvider.IsDatabaseOnServer)
            {
                return Scripter.GetStoredProcedureScripter(databaseConnectionProvider, Owner.Name, Name,
                    GetUnadornedCreateScript);
            }
            return null;
        }

        protected override string GetScript(ScriptType scriptType)
        {
            var scripter = GetObjectScripter();
            // A scripter takes precedence when one is available. Without one, Create returns
            // CreationSQL, Alter rewrites it through SqlScriptAdjuster, and any other ScriptType
            // throws.
            if (scripter != null)
            {
                return scripter.ScriptObject(scriptType);
            }
            switch (scriptType)
            {
                case ScriptType.Create:
                    return CreationSQL;
                case ScriptType.Alter:
                    return SqlScriptAdjuster.ChangeCreateToAlter(CreationSQL);
                default:
                    throw new ArgumentException("Unexpxected value of ScriptType", nameof(scriptType));
            }
        }
    }
}
