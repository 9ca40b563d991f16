/*
 * Wraps another mappings service and reuses that service's last task when an equivalent request
 * arrives outside a tab load or refresh. Both methods store the input and the task of each call
 * they forward, so a later GetMappings may return a task started by GetDefaultMappings. Each
 * forwarded call routes its progress through a new EventProgress, and callers that hit the cache
 * subscribe to that same object.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZalriLio.Compare.CommonUI.Shared.Services.Mappings;
using ZalriLio.Compare.CommonUI.Shared.Services.Progress;
using ZalriLio.Compare.CommonUI.Shared.ViewModels.Mappings;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Mappings;

namespace ZalriLio.SqlServer.SharedGUI.Services.Mappings
{
    public class CachedMappingsFromProjectService<T> : IMappingsFromProjectService<T>
    {
        private readonly IMappingsFromProjectService<T> m_Underlying;

        private MappingsInput m_LastInput;
        private Task<T> m_LastResult;
        private EventProgress<PercentDone> m_Progress;

        public CachedMappingsFromProjectService(IMappingsFromProjectService<T> underlying)
        {
            m_Underlying = underlying;
        }

        public Task<T> GetMappings(MappingsInput input, bool forceRefresh, IProgress<PercentDone> progress, CancellationToken cancel, bool loadingOrRefreshingTab = true)
        {
            // The cache is used only outside a tab load or refresh, for equivalent input, without
            // forceRefresh, and when the last task was not cancelled or faulted. IsEquivalent is false while
            // nothing is cached, so m_LastResult is not touched before it is set.
            if (!loadingOrRefreshingTab && (IsEquivalent(input, m_LastInput) && !forceRefresh && !m_LastResult.IsCanceled && !m_LastResult.IsFaulted))
            {
                // The new reporter joins the earlier ones on the running task's EventProgress, so
                // every caller sharing the task gets its reports. This call's cancel token is not
                // applied to the reused task.
                m_Progress.OnProgress += progress.Report;
                return m_LastResult;
            }
            m_Progress = new EventProgress<PercentDone>();
            m_Progress.OnProgress += progress.Report;
            // The underlying call always gets true for loadingOrRefreshingTab, whatever this
            // caller passed.
            m_LastResult = m_Underlying.GetMappings(input, forceRefresh, m_Progress, cancel, true);
            m_LastInput = input;
            return m_LastResult;
        }

        public Task<T> GetDefaultMappings(MappingsInput input, IProgress<PercentDone> progress, CancellationToken cancel, bool forceReregistration)
        {
            m_Progress = new EventProgress<PercentDone>();
            m_Progress.OnProgress += progress.Report;
            m_LastResult = m_Underlying.GetDefaultMappings(input, m_Progress, cancel, forceReregistration);
            m_LastInput = input;
            return m_LastResult;
        }
        /// <summary>
        /// Only case sensitivity, mapping options and the two data sources are compared; other
        /// MappingsInput members have no effect on reuse.
        /// </summary>
        private bool IsEquivalent(MappingsInput input, MappingsInput cachedInput)
        {
            if (cachedInput == null)
                return false;

            if (cachedInput.IsCaseSensitive != input.IsCaseSensitive)
                return false;

            if (cachedInput.MappingOptions != input.MappingOptions)
                return false;

            if (cachedInput.DataSource1.IsDifferentSource(input.DataSource1))
                return false;

            if (cachedInput.DataSource2.IsDifferentSource(input.DataSource2))
                return false;

            return true;
        }
    }
}
