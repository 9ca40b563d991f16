/*
 * Carries an object's server version, schema and name, fixed at construction, and rebuilds the
 * fully qualified name from schema and name on every read.
 */
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SqlPrompt.Cache.Scripting
{
    internal class SchemaObject
    {
        public ServerVersion ServerVersion { get; private set; }
        public string Schema { get; private set; }
        public string Name { get; private set; }
        public string FullyQualifiedName => IdentifierNameUtils.BuildFullyQualifiedName(Schema, Name);

        public SchemaObject(ServerVersion serverVersion, string schema, string name)
        {
            ServerVersion = serverVersion;
            Schema = schema;
            Name = name;
        }
    }
}
