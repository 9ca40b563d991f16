/*
 * Holds indexes to drop and to create in Indexes collections built with the caseSensitive flag,
 * and indexes to alter as ObjectToAlter entries in a List.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class IndexesChanges
    {
        public Indexes IndexesToDrop { get; private set; }
        public Indexes IndexesToCreate { get; private set; }
        private List<ObjectToAlter<Index>> indexesToAlter;
        /// <summary>
        /// Exposes the backing list without a setter; the List keeps the order in which entries are
        /// added and allows duplicates.
        /// </summary>
        public List<ObjectToAlter<Index>> IndexesToAlter { get { return indexesToAlter; } }

        public IndexesChanges(bool caseSensitive)
        {
            IndexesToDrop = new Indexes(caseSensitive);
            IndexesToCreate = new Indexes(caseSensitive);
            
            indexesToAlter = new List<ObjectToAlter<Index>>();
        }
    }
}
