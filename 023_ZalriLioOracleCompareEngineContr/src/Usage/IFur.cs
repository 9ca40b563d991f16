using System;
using System.Collections.Generic;

namespace ZalriLio.Oracle.Compare.EngineController.Shared.Usage
{
    /// <summary>
    /// Usage reporting that records events without identifying the user.
    /// </summary>
    public interface IFur
    {
        /// <summary>
        ///     Record that a feature has been used in a way that is not identifiable.
        /// </summary>
        void ReportFeatureUsage(FeatureUsageEventType eventType, FurPayload payload);

        /// <summary>
        ///     Record that the product has been used but not identifiable.
        /// </summary>
        void ReportProductUsage(ProductUsageEventType eventType);


        /// <summary>
        /// Report an exception with properties
        /// </summary>
        void ReportException(Exception exception, Dictionary<string, string> properties);

        /// <summary>
        /// Identifier sent with reports in place of any personal one.
        /// </summary>
        string NonIdentifyingUserId { get; }
    }
}
