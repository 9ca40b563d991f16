using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The SQL keyword of an object's type, as DROP and ALTER statements write it.
    /// </summary>
    public static class SchemaObjectExtensions
    {
        public static string GetObjectTypeName(this ISchemaObject obj)
        {
            var type = new ObjectReference(obj).ObjectType;
            switch (type)
            {
                case ObjectType.PackageBody:
                    return "PACKAGE BODY";
                case ObjectType.MaterializedView:
                    return "MATERIALIZED VIEW";
                case ObjectType.MaterializedViewLog:
                    return "MATERIALIZED VIEW LOG";
                case ObjectType.PublicSynonym:
                    return "PUBLIC SYNONYM";
                case ObjectType.QueueTable:
                    return "QUEUE TABLE";
                default:
                    return type.ToString().ToUpperInvariant();
            }
        }

        /// <summary>
        /// Pairs each item with the object of the collection that has the item's schema and name,
        /// or with null (default) when the collection has none.
        /// </summary>
        public static IEnumerable<TResult> JoinJoinable<TOuter, TInner, TResult>(this IEnumerable<TOuter> outer, ISchemaObjectCollection<TInner> inner,
            Func<TOuter, string> schema, Func<TOuter, string> name, Func<TOuter, TInner, TResult> result)
        {
            return outer.Select(item =>
            {
                TInner match;
                inner.TryGetValue(schema(item), name(item), out match);
                return result(item, match);
            });
        }
    }
}
