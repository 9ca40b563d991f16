/*
 * Gives the name of the current branch for the database now selected in the view. It returns a
 * name only when a bound database is found and its remote operations support a distributed VCS.
 */
using System;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.Vcs.Definitions.Interfaces;

namespace ZalriLio.SQLSourceControl.CommonUI
{
	internal sealed class CurrentBranchNameProvider
	{
		private readonly IBoundDatabaseGetter m_BoundDatabaseGetter;
		private readonly IRemoteVcsOperationsProvider m_RemoteVcsOperationsProvider;

		public CurrentBranchNameProvider(IBoundDatabaseGetter boundDatabaseGetter, IRemoteVcsOperationsProvider remoteVcsOperationsProvider)
		{
			if (boundDatabaseGetter == null)
			{
				throw new ArgumentNullException("boundDatabaseGetter");
			}
			if (remoteVcsOperationsProvider == null)
			{
				throw new ArgumentNullException("remoteVcsOperationsProvider");
			}
			m_BoundDatabaseGetter = boundDatabaseGetter;
			m_RemoteVcsOperationsProvider = remoteVcsOperationsProvider;
		}

		public string GetBranchName()
		{
			IBoundDatabase boundDatabase;
			if (m_BoundDatabaseGetter.TryGetCurrentBoundDatabase(out boundDatabase))
			{
				// The "as" cast yields null for a version control system without branch
				// operations, which drops through to the empty result.
				IDvcsRepositoryOperations dvcsRepositoryOperations = m_RemoteVcsOperationsProvider.GetRemoteVcsOperations(boundDatabase) as IDvcsRepositoryOperations;
				if (dvcsRepositoryOperations != null)
				{
					return dvcsRepositoryOperations.GetCurrentBranchName();
				}
			}
			// An empty string, not null, covers both no bound database and a VCS without branches,
			// so callers need no null check.
			return string.Empty;
		}
	}
}
