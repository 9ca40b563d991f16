/*
 * Runs each dependency lookup on a thread-pool thread by handing the call to the wrapped provider.
 * GetDependencies therefore returns at once, and the onSuccess or onError callback is invoked
 * later on that worker thread rather than on the caller's thread.
 */
using System;
using System.Threading;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SQLPrompt.CommonUI.ProductIntegration.DependencyTracker
{
    internal sealed class AsyncDependenciesProvider : IDependenciesProvider
    {
        private readonly IDependenciesProvider _dependenciesProvider;

        public AsyncDependenciesProvider(IDependenciesProvider dependenciesProvider)
        {
            _dependenciesProvider = dependenciesProvider;
        }

        public void GetDependencies(ICandidate candidate, Action<string> onSuccess, Action onError)
        {
            ThreadPool.QueueUserWorkItem(_ => _dependenciesProvider.GetDependencies(candidate, onSuccess, onError));
        }
    }
}
