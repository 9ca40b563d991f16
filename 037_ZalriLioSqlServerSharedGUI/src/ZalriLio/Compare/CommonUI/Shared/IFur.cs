using System;
using System.Threading.Tasks;
using ZalriLio.DalbeBex.Engine.Facts;

namespace ZalriLio.Compare.CommonUI.Shared
{
    /// <summary>
    /// Feature usage reporting that does not identify the user.
    /// </summary>
    public interface IFur
    {
        void ReportFeatureUsage(FeatureEventType eventType, FurPayload payload);

        /// <summary>
        /// Runs the operation; reports its payload and duration under eventType when it succeeds,
        /// or the exception's type under failedEventType when it fails, and then rethrows.
        /// </summary>
        Task<T> RunOperationWithFur<T>(FeatureEventType eventType, FeatureEventType failedEventType, Func<Task<ResultWithFurData<T>>> operation);
    }
}
