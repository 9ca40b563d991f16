using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.CommonUI.Events
{
    /// <summary>
    /// Objects were locked or unlocked; views that show their lock state (the object explorer
    /// icons) redraw them.
    /// </summary>
    internal sealed class ObjectLockStateChangedEvent
    {
        public ObjectLockStateChangedEvent(IEnumerable<DatabaseObjectId> objectIds)
        {
            ObjectIds = objectIds;
        }

        public IEnumerable<DatabaseObjectId> ObjectIds { get; }
    }
}
