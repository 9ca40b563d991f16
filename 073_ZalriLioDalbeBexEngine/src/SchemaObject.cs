namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// An object that lives in a schema: its Owner is the schema name and it is addressed as
    /// [schema].[name]. Extended properties hang off it at level 1.
    /// </summary>
    public abstract class SchemaObject : ScriptableDatabaseObject
    {
        internal SchemaObject()
        {
        }

        public override string FullyQualifiedName
        {
            get { return Utils.BuildFullyQualifiedName(Owner, Name); }
        }

        public global::ZalriLio.DalbeBex.Engine.ExtendedProperties ExtendedProperties { get; protected internal set; }
    }
}
