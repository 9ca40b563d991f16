/*
 * A collection whose Contains matches DatabaseObjectId items by their ID string rather than by
 * reference, scanning the items in order. Any other kind of value is passed to the base
 * collection's Contains.
 */
using System;
using App.Core;

namespace App.Dependencies
{
    internal class DatabaseObjectIdList : ObjectCollection
    {
        public override bool Contains(object @object)
        {
            if (!(@object is DatabaseObjectId))
            {
                return base.Contains(@object);
            }
            DatabaseObjectId objectId = (DatabaseObjectId)@object;
            foreach (DatabaseObjectId item in this)
            {
                if (item.Equals(objectId))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
