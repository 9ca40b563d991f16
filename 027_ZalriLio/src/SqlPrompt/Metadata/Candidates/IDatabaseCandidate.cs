/*
 * Declares a database in the metadata with a loading lifecycle made of Load, UnLoad, ReLoad and
 * IsLoaded, plus progress and finish events. It looks up scripts by object ID and exposes its
 * server, roles, users and columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Resources;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    public interface IDatabaseCandidate : IDbObject
    {
        void Load();
        bool IsLoaded { get; }

        bool IsCaseSensitive { get; }

        bool IsDatabaseOnServer { get; }
        IEnumerable ExpandIdentifier(QualifiedIdentifier identifier, SqlPromptObjectType type, bool caseSensitive, bool fullExpansion, bool fullColumnExpansion);

        string GetScript(int objectID);
        string GetScriptForDatabaseTrigger(int objectID);

        /// <summary>
        /// Columns are held in a trie keyed by string, where each entry is a list of column
        /// candidates.
        /// </summary>
        ITrie<IList<IColumnCandidate>> Columns { get; }

        event EventHandler<CacheEventArgs> LoadingFinished;
        event EventHandler<ProgressChangedEventArgs> LoadingProgress;
        void UnLoad();
        IServerCandidate ServerOwner { get; }
        ICandidateCollection<IRoleCandidate> Roles { get; }
        ICandidateCollection<IDatabaseUserCandidate> DatabaseUsers { get; }
        void AddTrigger(ITriggerCandidate triggerCandidate);
        void ReLoad();
    }
}
