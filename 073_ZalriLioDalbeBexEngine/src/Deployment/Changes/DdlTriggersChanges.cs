/*
 * Groups DDL triggers to create, drop and alter, plus a trigger-to-trigger dictionary; all three
 * collections share the caseSensitive flag, while the dictionary matches keys by DdlTrigger's own
 * equality.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    /// <summary>
    /// The debugger evaluates these Count expressions to show text such as Create = 2 Drop = 0
    /// Alter = 1 instead of the type name.
    /// </summary>
    [DebuggerDisplay("DdlTriggersChanges Create = {DdlTriggersToCreate.Count} Drop = {DdlTriggersToDrop.Count} Alter = {DdlTriggersToAlter.Count}")]
    public sealed class DdlTriggersChanges
    {
        public DdlTriggers DdlTriggersToCreate { get; private set; }
        public DdlTriggers DdlTriggersToDrop { get; private set; }
        public DdlTriggers DdlTriggersToAlter { get; private set; }

        public Dictionary<DdlTrigger, DdlTrigger> DdlTriggerTargets { get; private set; }


        public DdlTriggersChanges(bool caseSensitive)
        {
            DdlTriggersToCreate = new DdlTriggers(caseSensitive);
            DdlTriggersToDrop = new DdlTriggers(caseSensitive);
            DdlTriggersToAlter = new DdlTriggers(caseSensitive);
            this.DdlTriggerTargets = new Dictionary<DdlTrigger, DdlTrigger>();
        }
    }
}
