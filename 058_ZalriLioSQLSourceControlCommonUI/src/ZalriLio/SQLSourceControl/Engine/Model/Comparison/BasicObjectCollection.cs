using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison
{
    /// <summary>
    /// The objects of the chosen changes, each once; names match with or without case as the
    /// comparison did (written from the callers).
    /// </summary>
    public sealed class BasicObjectCollection : IDatabaseObjectCollection
    {
        public BasicObjectCollection(IEnumerable<IDatabaseObjectIdDifference> differences, bool caseSensitive)
        {
            Func<string, string> key = name => caseSensitive ? name ?? string.Empty : (name ?? string.Empty).ToUpperInvariant();
            ObjectIds = differences.Select(d => d.DatabaseObjectId)
                .GroupBy(id => Tuple.Create(key(id.Owner), key(id.Name), id.ObjectType))
                .Select(group => group.First()).ToList();
        }

        public IEnumerable<DatabaseObjectId> ObjectIds { get; }

        public IEnumerable<ObjectType> ContainedObjectTypes => ObjectIds.Select(id => id.ObjectType).Distinct();

        /// <summary>
        /// Down to the object when there is one; several objects stop at the database.
        /// </summary>
        public BreadcrumbTrail GetBreadCrumbs(string databaseName) =>
            ObjectIds.Count() == 1 ? new BreadcrumbTrail(databaseName, ObjectIds.Single().ToString()) : new BreadcrumbTrail(databaseName);
    }
}
