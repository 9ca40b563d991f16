using ObjectType = ZalriLio.DalbeBex.Engine.ObjectType;

namespace ZalriLio.SQLSourceControl.Engine.Model.Databases
{
    /// <summary>
    /// One object of a database, named by database, schema, name and type, as the object locking
    /// commands and queries take it.
    /// </summary>
    public sealed class SocDatabaseObject
    {
        public SocDatabaseObject(string databaseName, string schema, string name, ObjectType type)
        {
            DatabaseName = databaseName;
            Schema = schema;
            Name = name;
            Type = type;
        }

        public string DatabaseName { get; }

        public string Schema { get; }

        public string Name { get; }

        public ObjectType Type { get; }
    }
}
