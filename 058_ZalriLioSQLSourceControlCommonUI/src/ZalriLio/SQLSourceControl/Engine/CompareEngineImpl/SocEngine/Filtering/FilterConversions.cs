using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.Filters;

namespace ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.SocEngine.Filtering
{
    /// <summary>
    /// What the rule grid offers in its property and operator columns (written from the callers).
    /// </summary>
    internal static class FilterConversions
    {
        /// <summary>
        /// A schema is filtered by its name only; other object types by name or type.
        /// </summary>
        internal static IEnumerable<ObjectPropertyType> GetFilterableProperties(bool schemaType) =>
            schemaType
                ? new[] { ObjectPropertyType.ObjectName }
                : new[] { ObjectPropertyType.ObjectName, ObjectPropertyType.ObjectType };

        internal static IEnumerable<PropertyOperatorType> GetPropertyOperators() => PropertyOperatorType.All;
    }
}
