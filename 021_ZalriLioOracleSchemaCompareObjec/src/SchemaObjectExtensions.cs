namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The SQL keyword of an object's type, as DROP and ALTER statements write it.
    /// </summary>
    public static class SchemaObjectExtensions
    {
        public static string GetObjectTypeName(this ISchemaObject obj)
        {
            var type = new ObjectReference(obj).ObjectType;
            switch (type)
            {
                case ObjectType.PackageBody:
                    return "PACKAGE BODY";
                case ObjectType.MaterializedView:
                    return "MATERIALIZED VIEW";
                case ObjectType.MaterializedViewLog:
                    return "MATERIALIZED VIEW LOG";
                case ObjectType.PublicSynonym:
                    return "PUBLIC SYNONYM";
                case ObjectType.QueueTable:
                    return "QUEUE TABLE";
                default:
                    return type.ToString().ToUpperInvariant();
            }
        }
    }
}
