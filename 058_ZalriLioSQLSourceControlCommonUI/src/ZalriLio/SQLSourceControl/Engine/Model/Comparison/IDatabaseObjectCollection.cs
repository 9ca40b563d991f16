using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison
{
    /// <summary>
    /// The database objects a node or a selection stands for, and the object types it contains.
    /// </summary>
    public interface IDatabaseObjectCollection
    {
        IEnumerable<DatabaseObjectId> ObjectIds { get; }

        IEnumerable<ObjectType> ContainedObjectTypes { get; }

        /// <summary>
        /// Where in the database these objects are, for the history window's title.
        /// </summary>
        BreadcrumbTrail GetBreadCrumbs(string databaseName);
    }
}
