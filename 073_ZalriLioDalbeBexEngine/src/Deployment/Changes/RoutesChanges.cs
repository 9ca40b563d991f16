/*
 * Holds routes to create, drop and alter, all built with one caseSensitive flag, plus a dictionary
 * pairing routes whose keys match by Route's own equality rather than by that flag.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class RoutesChanges
    {
        public Routes RoutesToCreate { get; private set; }
        public Routes RoutesToDrop { get; private set; }
        public Routes RoutesToAlter { get; private set; }

        public Dictionary<Route, Route> RouteTargets { get; private set; }

        public RoutesChanges(bool caseSensitive)
        {
            RoutesToCreate = new Routes(caseSensitive);
            RoutesToDrop = new Routes(caseSensitive);
            RoutesToAlter = new Routes(caseSensitive);

            RouteTargets = new Dictionary<Route, Route>();
        }
    }
}
