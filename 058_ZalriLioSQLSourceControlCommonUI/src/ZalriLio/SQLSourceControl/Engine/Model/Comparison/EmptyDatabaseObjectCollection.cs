using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison
{
    /// <summary>
    /// No objects: what a request to show a change set selects when nothing is chosen.
    /// </summary>
    public sealed class EmptyDatabaseObjectCollection : IDatabaseObjectCollection
    {
        public IEnumerable<DatabaseObjectId> ObjectIds => Enumerable.Empty<DatabaseObjectId>();

        public IEnumerable<ObjectType> ContainedObjectTypes => Enumerable.Empty<ObjectType>();

        public BreadcrumbTrail GetBreadCrumbs(string databaseName) => new BreadcrumbTrail(databaseName);
    }
}
