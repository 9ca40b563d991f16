using System;
using System.Threading;
using System.Threading.Tasks;
using ZalriLio.Compare.CommonUI.Shared.Services.Progress;
using ZalriLio.Compare.CommonUI.Shared.ViewModels.Mappings;

namespace ZalriLio.Compare.CommonUI.Shared.Services.Mappings
{
    /// <summary>Works out the mappings of a project's two data sources.</summary>
    public interface IMappingsFromProjectService<T>
    {
        Task<T> GetMappings(MappingsInput input, bool forceRefresh, IProgress<PercentDone> progress, CancellationToken cancel, bool loadingOrRefreshingTab = true);

        Task<T> GetDefaultMappings(MappingsInput input, IProgress<PercentDone> progress, CancellationToken cancel, bool forceReregistration);
    }
}
