/*
 * Holds the DDL triggers to create, drop and alter and a trigger-to-trigger map. All are empty on
 * construction and are filled by callers through the getter-only properties.
 */
using System.Collections.Generic;
using System.Diagnostics;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Shows the three set sizes in the debugger, so a quick look tells how much work is queued for
    /// DDL triggers.
    /// </summary>
    [DebuggerDisplay("DdlTriggersChanges Create = {DdlTriggersToCreate.Count} Drop = {DdlTriggersToDrop.Count} Alter = {DdlTriggersToAlter.Count}")]
    public sealed class DdlTriggersChanges
    {
        public DdlTriggersChanges(bool caseSensitive)
        {
            DdlTriggersToCreate = new DdlTriggers(caseSensitive);
            DdlTriggersToDrop = new DdlTriggers(caseSensitive);
            DdlTriggersToAlter = new DdlTriggers(caseSensitive);
            DdlTriggerTargets = new Dictionary<DdlTrigger, DdlTrigger>();
        }

        public DdlTriggers DdlTriggersToCreate { get; }
        public DdlTriggers DdlTriggersToDrop { get; }
        public DdlTriggers DdlTriggersToAlter { get; }
        public Dictionary<DdlTrigger, DdlTrigger> DdlTriggerTargets { get; }
    }
}
