namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents the changes required to match a source and target collection of DatabaseObjects.
    /// </summary>
    /// <typeparam name="T">The type of the DatabaseObject</typeparam>
    internal interface IDatabaseObjectChanges<T> where T : IDatabaseObject
    {
        /// <summary>
        /// Returns all objects in target that require dropping.
        /// </summary>
        KeyedCollection<T> GetObjectsToDrop();

        /// <summary>
        /// Returns all objects that require creating in the target.
        /// </summary>
        KeyedCollection<T> GetObjectsToCreate();

        /// <summary>
        /// Returns all objects that require rebuilding in the target.
        /// </summary>
        KeyedCollection<T> GetObjectsToRebuild();

        /// <summary>
        /// Gets, for each compared object in source, the object in the target that corresponds to it.
        /// </summary>
        Dictionary<T, T> GetTargets();
    }
}
