/*
 * Small helpers for the actions: a first-item projection and a single-item sequence over
 * enumerables, a target-side object reference for a schema difference, and one shared logger.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Shared.Utils.Logging;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class Utils
    {
        /// <summary>
        /// Applies the converter only to the first item; an empty sequence returns default(TProp)
        /// and never calls the converter.
        /// </summary>
        internal static TProp GetFirstItemProperty<T, TProp>(this IEnumerable<T> items, Converter<T, TProp> converter)
        {
            using (var item = items.GetEnumerator())
                if (item.MoveNext())
                    return converter(item.Current);
            return default(TProp);
        }

        /// <summary>
        /// Iterator, so the one-element sequence is produced lazily on enumeration.
        /// </summary>
        internal static IEnumerable<T> MakeEnumerable<T>(this T obj)
        {
            yield return obj;
        }

        /// <summary>
        /// Uses the target object when present; otherwise keeps the source's type and name but maps
        /// its schema.
        /// </summary>
        internal static ObjectReference GetTargetObjectReference(ISchemaObjectDifference difference, IObjectMapper mapper)
        {
            if (null != difference.ObjectInTarget)
            {
                return new ObjectReference(difference.ObjectInTarget);
            }
            ObjectReference source = new ObjectReference(difference.ObjectInSource);
            return new ObjectReference(source.ObjectType, mapper.GetMappedSchema(source.Schema), source.Name);
        }

        public static IMessageLogger Log { get; } = LogManager.GetLogger("Actions");
    }
}
