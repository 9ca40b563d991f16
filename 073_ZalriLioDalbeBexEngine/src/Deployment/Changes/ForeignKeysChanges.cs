/*
 * Holds foreign keys to drop and to create in ForeignKeys collections built with the caseSensitive
 * flag, and keys to alter as a plain list of ObjectToAlter entries.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class ForeignKeysChanges
    {
        public ForeignKeys ForeignKeysToDrop { get; private set; }
        public ForeignKeys ForeignKeysToCreate { get; private set; }

        private List<ObjectToAlter<ForeignKey>> foreignKeysToAlter;
        /// <summary>
        /// This is a read-only property over the backing field; the List keeps insertion order,
        /// accepts duplicates and has no case handling.
        /// </summary>
        public List<ObjectToAlter<ForeignKey>> ForeignKeysToAlter { get { return foreignKeysToAlter; }}

        public ForeignKeysChanges(bool caseSensitive)
        {
            ForeignKeysToDrop = new ForeignKeys(caseSensitive);
            ForeignKeysToCreate = new ForeignKeys(caseSensitive);

            foreignKeysToAlter = new List<ObjectToAlter<ForeignKey>>();
        }
    }
}
