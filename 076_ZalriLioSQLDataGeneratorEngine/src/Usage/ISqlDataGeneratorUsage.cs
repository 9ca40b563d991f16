/*
 * Usage reporting hooks: a delegate taking a string and an object for feature usage, a reporter
 * for product usage events, and a callback that receives identifiable and non-identifiable details
 * after the licence state is checked.
 */
using System;
using ZalriLio.Usage.Client;
using System.Collections.Generic;

namespace ZalriLio.SQLDataGenerator.Engine.Usage
{
    public interface ISqlDataGeneratorUsage
    {
        Action<string, object> ReportFeatureUsageFunction { get; }
        void ReportProductUsage(SqlDataGeneratorProductUsageEventType usageEventType);
        void LicenceStateCheckedCallback(IDictionary<string, object> identifiableinformation, IDictionary<string, object> nonidentifiableinformation);
    }
}
