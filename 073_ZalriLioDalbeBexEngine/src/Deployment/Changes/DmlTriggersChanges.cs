/*
 * Groups DML triggers to drop, create and alter, a dictionary pairing triggers with triggers, and
 * a set of triggers marked as differing only in order; only the three Triggers collections get the
 * caseSensitive flag.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    /// <summary>
    /// The debugger shows the three counts, for example Create = 1 Drop = 1 Alter = 0.
    /// </summary>
    [DebuggerDisplay("DmlTriggersChanges Create = {TriggersToCreate.Count} Drop = {TriggersToDrop.Count} Alter = {TriggersToAlter.Count}")]
    public sealed class DmlTriggersChanges
    {
        public Triggers TriggersToDrop { get; private set; }
        public Triggers TriggersToCreate { get; private set; }
        public Triggers TriggersToAlter { get; private set; }

        public Dictionary<Trigger, Trigger> TriggerTargets { get; private set; }

        /// <summary>
        /// A HashSet keeps one entry per trigger by Trigger's own equality, so adding the same
        /// trigger twice has no effect.
        /// </summary>
        public HashSet<Trigger> TriggerOrderDifferenceOnly { get; private set; }

        public DmlTriggersChanges(bool caseSensitive)
        {
            TriggersToDrop = new Triggers(caseSensitive);
            TriggersToCreate = new Triggers(caseSensitive);
            TriggersToAlter = new Triggers(caseSensitive);
            TriggerTargets = new Dictionary<Trigger, Trigger>();
            TriggerOrderDifferenceOnly = new HashSet<Trigger>();
        }
    }
}
