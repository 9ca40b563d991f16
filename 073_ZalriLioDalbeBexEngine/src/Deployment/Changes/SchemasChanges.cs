/*
 * Groups schemas to create, drop and alter, each in a Schemas collection built with the
 * caseSensitive flag, plus a schema-to-schema dictionary that matches keys by Schema's own
 * equality instead.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class SchemasChanges
    {
        public Schemas SchemasToCreate { get; private set; }
        public Schemas SchemasToDrop { get; private set; }
        public Schemas SchemasToAlter { get; private set; }

        public Dictionary<Schema, Schema> SchemaTargets { get; private set; }


        public SchemasChanges(bool caseSensitive)
        {
            SchemasToCreate = new Schemas(caseSensitive);
            SchemasToDrop = new Schemas(caseSensitive);
            SchemasToAlter = new Schemas(caseSensitive);
            SchemaTargets = new Dictionary<Schema, Schema>();
        }
    }
}
