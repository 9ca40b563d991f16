/*
 * Returns the most recently used SOC repositories and records a newly used repository.
 */
using System.Collections.Generic;
using ZalriLio.Compare.CommonUI.Shared.Services.SOC;

namespace ZalriLio.SqlServer.SharedGUI.Services.MRU
{
    public interface ISOCRepoMRUListerService
    {
        IEnumerable<SOCRepo> GetMostRecentlyUsedRepos();
        void AddRecentlyUsedRepo(SOCRepo repo);
    }
}
