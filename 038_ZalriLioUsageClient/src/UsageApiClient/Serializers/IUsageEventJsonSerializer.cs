/*
 * Converts a batch of usage events into one JSON string, with indentation optional.
 */
using System.Collections.Generic;

namespace ZalriLio.Usage.Client.UsageApiClient.Serializers
{
    internal interface IUsageEventJsonSerializer
    {
        string ConvertToJson(IEnumerable<UsageEvent> usageEvents, bool indented);
    }
}
