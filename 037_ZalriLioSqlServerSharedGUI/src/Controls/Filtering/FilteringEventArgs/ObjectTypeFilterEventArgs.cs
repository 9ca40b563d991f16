/*
 * Event data for an inclusion change: the object type description, possibly null, and whether that
 * type is now included. ObjectTypeOrNone maps a null description to ObjectType.None.
 */
using System;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlServer.SharedGUI.Controls.Filtering.FilteringEventArgs
{
    public class ObjectTypeFilterEventArgs : EventArgs
    {
        public ObjectTypeFilterEventArgs(IObjectTypeDescription objectTypeDescription, bool include)
        {
            ObjectTypeDescription = objectTypeDescription;
            Include = include;
        }

        public IObjectTypeDescription ObjectTypeDescription { get; }
        public bool Include { get; }

        public ObjectType ObjectTypeOrNone => ObjectTypeDescription?.ObjectType ?? ObjectType.None;
    }
}
