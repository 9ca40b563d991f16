/*
 * Event data naming one object type description, which may be null. ObjectTypeOrNone maps a null
 * description to ObjectType.None, so handlers need no null check.
 */
using System;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlServer.SharedGUI.Controls.Filtering.FilteringEventArgs
{
    public class ObjectTypeEventArgs : EventArgs
    {
        public ObjectTypeEventArgs(IObjectTypeDescription objectTypeDescription)
        {
            ObjectTypeDescription = objectTypeDescription;
        }

        public IObjectTypeDescription ObjectTypeDescription { get; }
        public ObjectType ObjectTypeOrNone => ObjectTypeDescription?.ObjectType ?? ObjectType.None;
    }
}
