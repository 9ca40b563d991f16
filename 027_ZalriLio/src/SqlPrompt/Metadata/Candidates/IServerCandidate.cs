/*
 * Declares a server in the metadata: its databases, collations, linked servers, global variables,
 * version and grammar. It also declares refresh, data type handling and loading notifications.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Engine;
using System.Collections.Generic;
using System.ComponentModel;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    public interface IServerCandidate : IDbObject
    {
        ICandidateCollection<IDatabaseCandidate> Candidates { get; }
        ICandidateCollection<ICandidate> Collations { get; }
        ICandidateCollection<ICandidate> LinkedServers { get; }
        ICandidateCollection<IScalarVariableCandidate> GlobalVariables { get; }
        ServerType ServerType { get; }
        ISqlGrammar Grammar { get; }

        string ConnectionString { get; }
        bool IsCaseSensitive { get; }

        void Refresh();

        /// <summary>
        /// Receives data types keyed by an integer.
        /// </summary>
        void HandleTypes( IDictionary<int, IDataType> dataTypes );

        /// <summary>
        /// Returns a bool that reports the result of waiting for the master database.
        /// </summary>
        bool WaitForMasterDatabase();

        /// <summary>
        /// The three Do methods take a candidate sender and arguments of the same types as the
        /// three database loading events declared below.
        /// </summary>
        void DoLoadingFinished( ICandidate sender, CacheEventArgs args );

        void DoLoadingProgress( ICandidate sender, ProgressChangedEventArgs args );

        void DoLoadingStarted( ICandidate sender, EventArgs args );

        event EventHandler<EventArgs> DatabaseLoadStarted;
        event EventHandler<CacheEventArgs> DatabaseLoaded;
        event EventHandler<ProgressChangedEventArgs> DatabaseLoadingProgress;
    }
}
