/*
 * Disposable contract for reporting product and feature usage with optional payloads. It also
 * receives licence-state data split into identifiable and non-identifiable dictionaries, and runs
 * an operation under a success event type and a failure event type.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.Oracle.Compare.EngineController.Shared.Usage
{
    public interface IUsageHelper : IDisposable
    {
        void ReportProductAndFeatureUsage(ProductUsageEventType eventType, object payload = null);
        void ReportFeatureUsage(FeatureUsageEventType eventType, object payload = null);

        void LicenceStateCheckedCallback(IDictionary<string, object> identifiableinformation,
            IDictionary<string, object> nonidentifiableinformation);

        T RunOperationWithFur<T>(FeatureUsageEventType eventType, FeatureUsageEventType failedEventType, Func<ResultWithFurData<T>> operation);
    }
}
