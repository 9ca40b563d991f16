/*
 * Collects full-text stoplists to create, drop and alter, each built with the same caseSensitive
 * flag, plus a stoplist-to-stoplist dictionary whose keys match by FullTextStoplist's own
 * equality. Because the setters are private, callers can change contents but cannot replace a
 * collection.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class StoplistsChanges
    {
        public FullTextStoplists StoplistsToCreate { get; private set; }
        public FullTextStoplists StoplistsToDrop { get; private set; }
        public FullTextStoplists StoplistsToAlter { get; private set; }
        public Dictionary<FullTextStoplist, FullTextStoplist> StoplistTargets { get; private set; }

        public StoplistsChanges(bool caseSensitive)
        {
            StoplistsToCreate = new FullTextStoplists(caseSensitive);
            StoplistsToDrop = new FullTextStoplists(caseSensitive);
            StoplistsToAlter = new FullTextStoplists(caseSensitive);
            StoplistTargets = new Dictionary<FullTextStoplist, FullTextStoplist>();
        }
    }
}
