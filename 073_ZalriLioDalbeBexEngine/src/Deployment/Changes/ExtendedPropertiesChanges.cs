/*
 * Groups extended properties to create, drop and alter, each built with the shared caseSensitive
 * flag, plus a dictionary keyed by property.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class ExtendedPropertiesChanges
    {
        public ExtendedProperties PropertiesToCreate { get; private set; }
        public ExtendedProperties PropertiesToDrop { get; private set; }
        public ExtendedProperties PropertiesToAlter { get; private set; }

        /// <summary>
        /// Values are ExtendedPropertyTarget rather than ExtendedProperty; the dictionary takes no
        /// case flag, so keys match by ExtendedProperty's own equality.
        /// </summary>
        public Dictionary<ExtendedProperty, ExtendedPropertyTarget> ExtPropTargets { get; private set; }

        public ExtendedPropertiesChanges(bool caseSensitive)
        {
            PropertiesToAlter = new ExtendedProperties(caseSensitive);
            PropertiesToDrop = new ExtendedProperties(caseSensitive);
            PropertiesToCreate = new ExtendedProperties(caseSensitive);
            ExtPropTargets= new Dictionary<ExtendedProperty, ExtendedPropertyTarget>();
        }
    }
}
