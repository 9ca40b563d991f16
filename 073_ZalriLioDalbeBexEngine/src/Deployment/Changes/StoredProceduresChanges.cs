/*
 * Holds stored procedures to alter, drop, create and rebuild, plus a procedure-to-procedure
 * dictionary, and exposes four of these through IDatabaseObjectChanges<StoredProcedure>. Each
 * interface getter returns the live instance rather than a copy, so additions made through the
 * interface show up in the properties, and the reverse. ProceduresToAlter has no interface getter.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class StoredProceduresChanges : IDatabaseObjectChanges<StoredProcedure>
    {
        public StoredProceduresChanges(bool caseSensitive)
        {
            ProceduresToAlter = new StoredProcedures(caseSensitive);
            ProceduresToDrop = new StoredProcedures(caseSensitive);
            ProceduresToCreate = new StoredProcedures(caseSensitive);
            ProceduresToRebuild = new StoredProcedures(caseSensitive);

            StoredProcTargets = new Dictionary<StoredProcedure, StoredProcedure>();
        }

        public StoredProcedures ProceduresToAlter { get; private set; }
        public StoredProcedures ProceduresToDrop { get; private set; }
        public StoredProcedures ProceduresToCreate { get; private set; }
        public StoredProcedures ProceduresToRebuild { get; private set; }

        public Dictionary<StoredProcedure, StoredProcedure> StoredProcTargets { get; private set; }

        public KeyedCollection<StoredProcedure> GetObjectsToDrop()
        {
            return ProceduresToDrop;
        }

        public KeyedCollection<StoredProcedure> GetObjectsToCreate()
        {
            return ProceduresToCreate;
        }

        /// <summary>
        /// Returns only the rebuild set; the alter set can be reached only through
        /// ProceduresToAlter.
        /// </summary>
        public KeyedCollection<StoredProcedure> GetObjectsToRebuild()
        {
            return ProceduresToRebuild;
        }

        public Dictionary<StoredProcedure, StoredProcedure> GetTargets()
        {
            return StoredProcTargets;
        }
    }
}
