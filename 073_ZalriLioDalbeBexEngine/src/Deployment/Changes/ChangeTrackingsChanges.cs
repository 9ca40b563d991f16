/*
 * Holds two sets of tables for change-tracking work; this holder takes no case flag, so each
 * HashSet matches entries by Table's own equality and keeps one copy of a repeated table.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class ChangeTrackingsChanges
    {
        public HashSet<Table> ChangeTrackingToDisable { get; private set; }
        public HashSet<Table> ChangeTrackingToAlter { get; private set; }

        public ChangeTrackingsChanges()
        {
            ChangeTrackingToDisable = new HashSet<Table>();
            ChangeTrackingToAlter = new HashSet<Table>();
        }
    }
}
