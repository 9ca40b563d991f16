/*
 * Groups services to create, drop and alter in collections that share the caseSensitive flag, plus
 * a service-to-service dictionary built without it; private setters fix every reference at
 * construction.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class ServicesChanges
    {
        public Services ServicesToCreate { get; private set; }
        public Services ServicesToDrop { get; private set; }
        public Services ServicesToAlter { get; private set; }

        public Dictionary<Service, Service> ServiceTargets { get; private set; }


        public ServicesChanges(bool caseSensitive)
        {
            ServicesToCreate = new Services(caseSensitive);
            ServicesToDrop = new Services(caseSensitive);
            ServicesToAlter = new Services(caseSensitive);

            ServiceTargets = new Dictionary<Service, Service>();
        }
    }
}
