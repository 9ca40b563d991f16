/*
 * Wraps another provider so that an exception thrown during the call is logged with the
 * candidate's name and reported through onError instead of reaching the caller. Exceptions raised
 * after the wrapped call returns, for example on another thread, are not caught here.
 */
using System;
using ZalriLio.SqlPrompt.Logging;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SQLPrompt.CommonUI.ProductIntegration.DependencyTracker
{
    internal sealed class ErrorHandlingDependenciesProvider : IDependenciesProvider
    {
        private readonly ILog _log;
        private readonly IDependenciesProvider _provider;

        public ErrorHandlingDependenciesProvider(ILog log, IDependenciesProvider provider)
        {
            _log = log;
            _provider = provider;
        }

        public void GetDependencies(ICandidate candidate, Action<string> onSuccess, Action onError)
        {
            try
            {
                _provider.GetDependencies(candidate, onSuccess, onError);
            }
            catch (Exception exception)
            {
                _log.Error(exception, "Error occurred fetching dependencies for " + candidate.Name);
                onError();
            }
        }
    }
}
