using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Schemas asked for that the database does not have. The first argument is the kind of
    /// error the thrower reports (its callers pass this type).
    /// </summary>
    public sealed class SchemaNotFoundException : Exception
    {
        public SchemaNotFoundException(Type kind, string[] schemas)
            : base("Schema not found: " + string.Join(", ", schemas))
        {
            Schemas = schemas;
        }

        public string[] Schemas { get; }
    }
}
