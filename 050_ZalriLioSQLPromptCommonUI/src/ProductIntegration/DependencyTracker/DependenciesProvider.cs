/*
 * Resolves a candidate's dependencies by turning a database object into a connection string and a
 * qualified name. Both are handed to the retriever, which reports through the same callbacks.
 * Candidates that are not database objects succeed at once with an empty result.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SQLPrompt.CommonUI.ProductIntegration.DependencyTracker
{
    internal sealed class DependenciesProvider : IDependenciesProvider
    {
        /// <summary>
        /// Passed to onSuccess when there is nothing to look up, so callers see success with an
        /// empty result rather than an error.
        /// </summary>
        public const string NoDependencies = "{}";

        private readonly IConnectionStringProvider _connectionStringProvider;
        private readonly ICandidateStringQualifier _candidateStringQualifier;
        private readonly IDependenciesRetriever _dependenciesRetriever;

        public DependenciesProvider(IConnectionStringProvider connectionStringProvider, ICandidateStringQualifier candidateStringQualifier, IDependenciesRetriever dependenciesRetriever)
        {
            _connectionStringProvider = connectionStringProvider;
            _candidateStringQualifier = candidateStringQualifier;
            _dependenciesRetriever = dependenciesRetriever;
        }

        public void GetDependencies(ICandidate candidate, Action<string> onSuccess, Action onError)
        {
            // Both strings are built on the calling thread before the retriever starts the
            // external process, so an exception here escapes to the caller instead of reaching
            // onError.
            if (candidate is ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces.IDbObject dbObject)
            {
                var connectionString = _connectionStringProvider.GetConnectionString(dbObject);
                var objectName = _candidateStringQualifier.GetQualifiedCandidate(dbObject);

                _dependenciesRetriever.GetDependencies(connectionString, objectName, onSuccess, onError);
            }
            else
            {
                onSuccess(NoDependencies);
            }
        }
    }
}
