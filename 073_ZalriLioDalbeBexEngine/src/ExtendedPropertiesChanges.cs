/*
 * Gathers extended properties to create, drop and alter, each collection built with the same
 * caseSensitive flag, plus a map from a property to an ExtendedPropertyTarget.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.DalbeBex.Engine
{
    public sealed class ExtendedPropertiesChanges
    {
        public ExtendedPropertiesChanges(bool caseSensitive)
        {
            PropertiesToAlter = new ExtendedProperties(caseSensitive);
            PropertiesToDrop = new ExtendedProperties(caseSensitive);
            PropertiesToCreate = new ExtendedProperties(caseSensitive);
            // Values here are ExtendedPropertyTarget rather than another ExtendedProperty; keys
            // use ExtendedProperty's default equality.
            ExtPropTargets = new Dictionary<ExtendedProperty, ExtendedPropertyTarget>();
        }

        public ExtendedProperties PropertiesToCreate { get; }
        public ExtendedProperties PropertiesToDrop { get; }
        public ExtendedProperties PropertiesToAlter { get; }
        public Dictionary<ExtendedProperty, ExtendedPropertyTarget> ExtPropTargets { get; }
    }
}
