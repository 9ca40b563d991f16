using System.Collections.Generic;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase
{
    /// <summary>
    /// The compare link lists the links through the store it is given; the store the persistence
    /// module binds is the editable one, which lists them (written from the caller).
    /// </summary>
    public static class LinkedDatabaseStoreExtensions
    {
        public static IEnumerable<ILinkedDatabase> GetLinkedDatabases(this ILinkedDatabaseStore store)
        {
            return ((IEditableLinkedDatabaseStore)store).GetLinkedDatabases();
        }
    }
}
