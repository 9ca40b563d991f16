/*
 * Groups views to alter, drop, create and refresh, all four built with one caseSensitive flag,
 * plus a view-to-view dictionary built without it; only the constructor assigns these references,
 * so their contents can change but the instances never do.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class ViewsChanges
    {
        public Views ViewsToAlter { get; private set; }
        public Views ViewsToDrop { get; private set; }
        public Views ViewsToCreate { get; private set; }
        public Views ViewsToRefresh { get; private set; }

        public Dictionary<View, View> ViewTargets { get; private set; }

        public ViewsChanges(bool caseSensitive)
        {
            ViewsToAlter = new Views(caseSensitive);
            ViewsToDrop = new Views(caseSensitive);
            ViewsToCreate = new Views(caseSensitive);
            ViewsToRefresh = new Views(caseSensitive);

            ViewTargets = new Dictionary<View, View>();
        }
    }
}
