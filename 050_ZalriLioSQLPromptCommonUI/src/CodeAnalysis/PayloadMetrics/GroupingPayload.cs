/*
 * Wraps one selected value, passed in as an issue code, into a usage-reporting payload whose
 * dictionary holds a single "selected_value" entry.
 */
using System.Collections.Generic;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.FeatureUsage;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.PayloadMetrics
{
    class GroupingPayload : IFeatureReportingPayload
    {
        private readonly string _selectedValue;

        public GroupingPayload(string issueCode)
        {
            _selectedValue = issueCode;
        }

        public IDictionary<string, object> ToDictionary()
        {
            return new Dictionary<string, object> { { "selected_value", _selectedValue } };
        }
    }
}
