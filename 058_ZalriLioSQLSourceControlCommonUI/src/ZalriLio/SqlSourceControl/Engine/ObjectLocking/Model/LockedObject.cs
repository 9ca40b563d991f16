using System;
using ZalriLio.SQLSourceControl.Engine.Model.Databases;

namespace ZalriLio.SqlSourceControl.Engine.ObjectLocking.Model
{
    /// <summary>
    /// One row of the server's LockedObjects table. ObjectType is the stored text, an ObjectType
    /// member name.
    /// </summary>
    public sealed class LockedObject
    {
        public LockedObject(string databaseName, string schemaName, string objectName, string objectType, string loginName, DateTimeOffset timeLocked)
        {
            DatabaseName = databaseName;
            SchemaName = schemaName;
            ObjectName = objectName;
            ObjectType = objectType;
            LoginName = loginName;
            TimeLocked = timeLocked;
        }

        public string DatabaseName { get; }

        public string SchemaName { get; }

        public string ObjectName { get; }

        public string ObjectType { get; }

        public string LoginName { get; }

        public DateTimeOffset TimeLocked { get; }

        public SocDatabaseObject ToDatabaseObject()
        {
            var type = (ZalriLio.DalbeBex.Engine.ObjectType) Enum.Parse(typeof(ZalriLio.DalbeBex.Engine.ObjectType), ObjectType);
            return new SocDatabaseObject(DatabaseName, SchemaName, ObjectName, type);
        }
    }
}
