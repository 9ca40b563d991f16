using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.Usage.Client.Payload
{
    /// <summary>
    /// What one data source reports, in two forms: a short summary and a detailed form. A source
    /// made of child sources holds, under each child's key, the child's summary in the summary and
    /// the child's detailed form in the detailed one; a null child gives null under its key.
    /// </summary>
    public sealed class PayloadData
    {
        public object Summary { get; }

        public object Detailed { get; }

        public PayloadData(object summary, object detailed)
        {
            Summary = summary;
            Detailed = detailed;
        }

        public PayloadData(IDictionary<string, PayloadData> children)
            : this(children?.ToDictionary(child => child.Key, child => child.Value?.Summary),
                   children?.ToDictionary(child => child.Key, child => child.Value?.Detailed))
        {
        }
    }
}
