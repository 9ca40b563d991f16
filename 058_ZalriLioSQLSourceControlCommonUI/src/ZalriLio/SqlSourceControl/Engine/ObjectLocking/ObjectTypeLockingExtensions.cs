using ObjectType = ZalriLio.DalbeBex.Engine.ObjectType;

namespace ZalriLio.SqlSourceControl.Engine.ObjectLocking
{
    public static class ObjectTypeLockingExtensions
    {
        /// <summary>
        /// The locking DDL trigger matches a lock by database, schema and object name, so only
        /// objects that stand in a schema can be locked.
        /// </summary>
        public static bool IsLockable(this ObjectType type)
        {
            switch (type)
            {
                case ObjectType.UserTable:
                case ObjectType.View:
                case ObjectType.StoredProcedure:
                case ObjectType.Function:
                case ObjectType.Synonym:
                case ObjectType.Sequence:
                case ObjectType.UserDataType:
                case ObjectType.Rule:
                case ObjectType.XmlSchemaCollection:
                    return true;
                default:
                    return false;
            }
        }
    }
}
