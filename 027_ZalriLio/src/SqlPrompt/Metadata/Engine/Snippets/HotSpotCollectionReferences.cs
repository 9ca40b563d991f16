/*
 * Holds the ranges that a snippet placeholder refers to. The first range given is placed first and
 * the rest follow in descending Start order.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SqlPrompt.Metadata.Engine.Snippets
{
    public class HotSpotCollectionReferences
    {
        public string PlaceholderName { get; private set; }
        public IEnumerable<Range> References { get; private set; }

        public HotSpotCollectionReferences(string placeholderName, IEnumerable<Range> references)
        {
            {
                PlaceholderName = placeholderName;
                // Materialising the input first stops it from being enumerated more than once
                // below.
                references = references.ToList();
                var selectedRange = references.FirstOrDefault();
                // Descending order on a bool puts true first. For example, starts 3, 10, 7 come
                // out as 3, 10, 7, and any other range equal to the first also moves to the front.
                References = references.OrderByDescending(x => selectedRange.Equals(x)).ThenByDescending(x => x.Start).ToList();
            }
        }
    }
}
